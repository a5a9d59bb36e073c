/*
 * Smart-filter shortcut hidden while it holds no images. After each base image-count refresh it
 * raises an IsVisible change so bindings pick up the new visibility.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
    using Common.Infrastructure.ApplicationEnvironment;
    using Sydalin.DAM.Core.Models.Nodes;

    internal class PickedFolderViewModel : ShortcutNodeViewModel
    {
        public override bool HideIfEmpty { get; } = true;

        public PickedFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher) : base(smartFilterModel, parent, dispatcher)
        {
        }

        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            this.RaisePropertyChanged(nameof(IsVisible));
        }
    }
}
