/*
 * Shortcut whose children are CalendarNodeViewModel subtrees built from its smart-filter model,
 * and which hides while it holds no images. The constructor adds view models for the model's
 * current children and subscribes to ChildrenAdded and NodeRemoved. Added children are built on
 * the dispatcher, and NodeRemoved only detaches both handlers. Children sort by Id descending, and
 * each image-count refresh raises an IsVisible change.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.Extensions;
  using Sydalin.DAM.Core.Models.Nodes;
  using Sydalin.DAM.Core.EventArgs;

  internal class OnThisDayViewModel : ShortcutNodeViewModel
  {
    private readonly IDispatcher _dispatcher;
    public override bool HideIfEmpty { get; } = true;

    public OnThisDayViewModel( SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher ) : base(smartFilterModel, parent, dispatcher)
    {
      _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
      Init(smartFilterModel);
    }

    private void Init( CatalogNodeModel model )
    {
      AddChildViewModels( Model.Children );

      model.ChildrenAdded += ModelOnChildrenAdded;
      model.NodeRemoved += ModelOnNodeRemoved;
    }

    protected override ICollectionView GetChildrenCollectionView()
    {
      var view = base.GetChildrenCollectionView();
      var descriptor = new SortDescription(nameof(Id), ListSortDirection.Descending );
      view.SortDescriptions.Add( descriptor );

      return view;
    }

    private void AddChildViewModels( IEnumerable<CatalogNodeModel> catalogNodeModels )
    {
      foreach( var catalogNodeModel in catalogNodeModels )
      {
        var nodeViewModel = new CalendarNodeViewModel( catalogNodeModel, this, _dispatcher );
        // The node is attached before its subtree is filled, the reverse of
        // CalendarNodeViewModel.AddChildren. AddChild's second argument is true here, unlike in
        // AllPhotosNodeViewModel.
        AddChild( nodeViewModel, true );

        var safeCopy = nodeViewModel.Model.Children.GetSafeCopy();
        nodeViewModel.AddChildren( safeCopy );
      }
    }

    private void ModelOnNodeRemoved( NodeRemovedArgs args )
    {
      Model.ChildrenAdded -= ModelOnChildrenAdded;
      Model.NodeRemoved -= ModelOnNodeRemoved;
    }

    private void ModelOnChildrenAdded( IEnumerable<CatalogNodeModel> nodeModels )
    {
      _dispatcher.InvokeAsync( () => AddChildViewModels( nodeModels ) );
    }

    protected override void RefreshImagesCount()
    {
      base.RefreshImagesCount();
      this.RaisePropertyChanged( nameof( IsVisible ) );
    }
  }
}
