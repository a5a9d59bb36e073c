/*
 * Tutorial shortcut node that hides itself when empty and raises IsVisible after each image-count
 * refresh, so bound views re-check its visibility.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
    internal class TutorialFolderViewModel : ShortcutNodeViewModel
    {
        public override bool HideIfEmpty => true;

        public TutorialFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher) :
            base(smartFilterModel, parent, dispatcher)
        {
        }

        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            RaisePropertyChanged("IsVisible");
        }
    }
}
