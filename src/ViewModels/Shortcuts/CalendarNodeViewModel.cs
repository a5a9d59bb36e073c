/*
 * Wraps a catalog node as a selectable tree node that builds view models for its descendants and
 * stays in step with its model. AddChildren creates a CalendarNodeViewModel for each model, fills
 * that node's subtree from a safe copy of its model's children, and only then adds it here, so
 * whole subtrees are built depth first before they are attached. ChildrenAdded and NodeRemoved
 * from the model are handled through the dispatcher. Dropping items, context menus and collection
 * creation are all turned off for these nodes.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Windows;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.Extensions;
  using Common.Infrastructure.MenuItems;
  using Core.EventArgs;
  using Sydalin.DAM.Core.Models.Nodes;

  internal class CalendarNodeViewModel : NodeViewModel
  {
    private readonly IDispatcher _dispatcher;

    public CalendarNodeViewModel(CatalogNodeModel calendarModel, NodeViewModel parent, IDispatcher dispatcher)
      : base(calendarModel, parent)
    {
      _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));

      Model.NodeRemoved += ModelOnNodeRemoved;
      Model.ChildrenAdded += ModelOnChildrenAdded;
    }

    protected override ICollectionView GetChildrenCollectionView()
    {
      var view = base.GetChildrenCollectionView();
      // Ascending by Id, the opposite of the descending sort used by the shortcut roots that host
      // these nodes.
      var descriptor = new SortDescription(nameof(Id), ListSortDirection.Ascending);
      view.SortDescriptions.Add(descriptor);

      return view;
    }

    private void ModelOnChildrenAdded(IEnumerable<CatalogNodeModel> nodeModels)
    {
      _dispatcher.InvokeAsync(()=> AddChildren(nodeModels));
    }

    private void ModelOnNodeRemoved(NodeRemovedArgs args)
    {
      // Removal from the parent is queued, but unsubscribing runs at once. No further model events
      // reach this node, even before the queued removal runs.
      _dispatcher.InvokeAsync(()=> Parent.RemoveChild(this, args.RefreshImagesCount));
      UnsubscribeModelEvents();
    }

    protected override void UnsubscribeModelEvents()
    {
      base.UnsubscribeModelEvents();

      Model.NodeRemoved -= ModelOnNodeRemoved;
      Model.ChildrenAdded -= ModelOnChildrenAdded;
    }

    public override bool IsSelectable => true;
    public override bool CanCreateCollection => false;

    internal override void PopulateWithChildNodes(NodeViewModel parentNode) { }
    protected override bool CanItemsDroppedCommandExecute(IDataObject data) => false;
    protected override void ItemsDroppedCommandExecute(IDataObject data) { }
    protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems() => null;

    public void AddChildren(IEnumerable<CatalogNodeModel> models)
    {
      foreach( var catalogNodeModel in models )
      {
        var calendarNodeViewModel = new CalendarNodeViewModel( catalogNodeModel, this, _dispatcher );
        var safeCopy = calendarNodeViewModel.Model.Children.GetSafeCopy();
        calendarNodeViewModel.AddChildren( safeCopy );
        AddChild( calendarNodeViewModel, false );
      }
    }
  }
}
