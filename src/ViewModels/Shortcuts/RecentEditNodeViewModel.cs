/*
 * Child node of the recent-edits folder that refreshes its image count each time its smart-filter
 * model raises ImagesCountUpdated.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
    using Common.Infrastructure.ApplicationEnvironment;
    using Sydalin.DAM.Core.Models.Nodes;

    internal class RecentEditNodeViewModel : ShortcutNodeViewModel
    {
        public RecentEditNodeViewModel(SmartFilterNodeModel recentEditModel, NodeViewModel parent, IDispatcher dispatcher) : base(recentEditModel, parent, dispatcher)
        {
            recentEditModel.ImagesCountUpdated += OnImagesCountUpdated;
        }

        private void OnImagesCountUpdated()
        {
            RefreshImagesCount();
        }
    }
}
