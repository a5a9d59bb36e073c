/*
 * Shortcut whose children are RecentImportNodeViewModel nodes, one for each RecentImportNodeModel
 * among its model's children; child models of other types are skipped. The constructor subscribes
 * to ChildrenAdded and then fills from the current children. Later additions are built on the
 * dispatcher. Children sort by Id descending. No NodeRemoved handler is attached here, so the
 * ChildrenAdded subscription stays for the life of the node.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.Extensions;
  using Sydalin.DAM.Core.Models.Nodes;

  internal class RecentAddedFolderViewModel : ShortcutNodeViewModel
  {
    private readonly IDispatcher _dispatcher;

    public RecentAddedFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher) : base(smartFilterModel, parent, dispatcher)
    {
      _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
      Init(smartFilterModel);
    }

    private void Init( SmartFilterNodeModel smartFilterModel )
    {
      smartFilterModel.ChildrenAdded += OnChildrenAdded;
      PopulateWithChildNodes( this );
    }

    internal override void PopulateWithChildNodes( NodeViewModel parentNode )
    {
      // Reads the given node's model children; the constructor passes this node itself.
      AddChildViewModels( parentNode.Model.Children, parentNode );
    }

    protected override ICollectionView GetChildrenCollectionView()
    {
      var view = base.GetChildrenCollectionView();
      var descriptor = new SortDescription(nameof(Id), ListSortDirection.Descending);
      view.SortDescriptions.Add(descriptor);

      return view;
    }

    private void OnChildrenAdded( IEnumerable<CatalogNodeModel> newChildren )
    {
      _dispatcher.InvokeAsync( () => AddChildViewModels( newChildren, this ) );
    }

    private void AddChildViewModels( IEnumerable<CatalogNodeModel> newChildren, NodeViewModel parentNode )
    {
      // OfType drops every child model that is not a RecentImportNodeModel.
      foreach( var recentImportModel in newChildren.OfType<RecentImportNodeModel>() )
      {
        var nodeViewModel = new RecentImportNodeViewModel( recentImportModel, parentNode, _dispatcher );
        AddChild( nodeViewModel, false );
      }
    }
  }
}
