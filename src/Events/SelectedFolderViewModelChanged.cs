/*
 * Prism pub-sub event that carries the newly selected node view model.
 */
using Sydalin.DAM.Library.ViewModels;
using Prism.Events;

namespace Sydalin.DAM.Library.Events
{
    internal class SelectedFolderViewModelChanged : PubSubEvent<NodeViewModel>
    {
        public SelectedFolderViewModelChanged()
        {
        }
    }
}
