/*
 * Smart-filter shortcut hidden while it holds no images. It returns null for its context menu, so
 * it never offers the base Hide item.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.ObjectModel;
  using Common.Infrastructure.MenuItems;
  using Sydalin.DAM.Core.Models.Nodes;
  using Common.Infrastructure.ApplicationEnvironment;

  internal class SearchNodeViewModel : ShortcutNodeViewModel
  {
    public override bool HideIfEmpty { get; } = true;

    public SearchNodeViewModel( SmartFilterNodeModel searchQueryNodeModel, NodeViewModel parent, IDispatcher dispatcher ) : base(searchQueryNodeModel, parent, dispatcher)
    {
    }

    protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
    {
      return null;
    }
  }
}
