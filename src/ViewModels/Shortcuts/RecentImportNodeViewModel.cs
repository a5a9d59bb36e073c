/*
 * Shortcut node for one recent import that removes itself when its model raises
 * RecentImportNodeRemoved. The removal is queued on the dispatcher and goes through the overridden
 * Delete, which asks the parent to delete this child.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.Extensions;
  using Sydalin.DAM.Core.Models.Nodes;

  internal class RecentImportNodeViewModel : ShortcutNodeViewModel
  {
    private readonly IDispatcher _dispatcher;

    public RecentImportNodeViewModel(RecentImportNodeModel recentImportModel, NodeViewModel parent, IDispatcher dispatcher) : base(recentImportModel, parent, dispatcher)
    {
      _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
      recentImportModel.RecentImportNodeRemoved += OnNodeRemoved;
    }

    protected override void Delete()
    {
      Parent.DeleteChildNode(this);
    }

    private void OnNodeRemoved()
    {
      _dispatcher.InvokeAsync(Delete);
    }
  }
}
