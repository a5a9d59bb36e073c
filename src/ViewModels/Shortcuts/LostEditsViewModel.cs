/*
 * Smart-filter shortcut that is hidden while it holds no images. After each image-count refresh it
 * raises an IsVisible change so bindings read the new visibility.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
    using Common.Infrastructure.ApplicationEnvironment;
    using Sydalin.DAM.Core.Models.Nodes;

    internal class LostEditsViewModel : ShortcutNodeViewModel
    {
        public LostEditsViewModel(SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher) : base(model, parent, dispatcher)
        {
        }

        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            this.RaisePropertyChanged(nameof(IsVisible));
        }

        public override bool HideIfEmpty { get; } = true;
    }
}
