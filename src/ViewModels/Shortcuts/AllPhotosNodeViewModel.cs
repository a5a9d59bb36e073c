/*
 * Builds the child tree of a smart-filter shortcut by wrapping each of its model's children in a
 * CalendarNodeViewModel, and each of those builds its own subtree recursively. The constructor
 * first adds view models for the model's current Children and then subscribes to ChildrenAdded and
 * NodeRemoved. Later additions are built through the dispatcher, and NodeRemoved only detaches
 * both handlers. Children are sorted by Id, descending.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.Extensions;
  using Sydalin.DAM.Core.Models.Nodes;

  internal class AllPhotosNodeViewModel : ShortcutNodeViewModel
  {
    private readonly IDispatcher _dispatcher;

    public AllPhotosNodeViewModel( SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher )
      : base( model, parent, dispatcher )
    {
      // Null-checked copy of the dispatcher; the base constructor stores the same dispatcher in
      // Dispatcher without checking it.
      _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));

      Init(model);
    }

    protected override ICollectionView GetChildrenCollectionView()
    {
      var view = base.GetChildrenCollectionView();
      var descriptor = new SortDescription(nameof(Id), ListSortDirection.Descending);
      view.SortDescriptions.Add(descriptor);

      return view;
    }

    private void Init( CatalogNodeModel model )
    {
      AddChildViewModels( Model.Children );

      model.ChildrenAdded += ModelOnChildrenAdded;
      model.NodeRemoved += ModelOnNodeRemoved;
    }

    private void ModelOnNodeRemoved(Core.EventArgs.NodeRemovedArgs args)
    {
      Model.ChildrenAdded -= ModelOnChildrenAdded;
      Model.NodeRemoved -= ModelOnNodeRemoved;
    }

    private void ModelOnChildrenAdded( IEnumerable<CatalogNodeModel> nodeModels )
    {
      // Queues the add on the dispatcher, so child view models are built and attached on the
      // dispatcher's thread rather than on the thread that raised ChildrenAdded.
      _dispatcher.InvokeAsync( () => AddChildViewModels( nodeModels ) );
    }

    internal override void PopulateWithChildNodes( NodeViewModel parentNode ) { }

    private void AddChildViewModels( IEnumerable<CatalogNodeModel> catalogNodeModels )
    {
      foreach( var catalogNodeModel in catalogNodeModels )
      {
        var nodeViewModel = new CalendarNodeViewModel( catalogNodeModel, this, _dispatcher );
        AddChild( nodeViewModel, false );

        // The node is attached to this parent before its own subtree is filled from a safe copy of
        // its model's Children.
        var safeCopy = nodeViewModel.Model.Children.GetSafeCopy();
        nodeViewModel.AddChildren( safeCopy );
      }
    }
  }
}
