/*
 * Common base for shortcut tree nodes that wrap a SmartFilterNodeModel. It adds to the base node
 * an IsVisible that can also hide empty nodes, an Order read from the model, and a context menu
 * with a cached Hide item when CanBeHidden is true. Dropped folders, collections or user shortcuts
 * are added to this shortcut's favorite alias. Children show through the default collection view
 * with no sort, and subclasses add their own sort descriptions to it.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Data;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.MenuItems;
  using Common.Localizer.Helpers;
  using Common.MVVM.DataModels;
  using DragAndDrop;
  using Sydalin.DAM.Core.Models.Nodes;
  using Prism.Commands;

  internal abstract class ShortcutNodeViewModel : NodeViewModel
  {
    private ICommonMenuItem _hideCommonMenuItem;
    private DelegateCommand _hideCommand;
    protected IDispatcher Dispatcher { get; }
    /// <summary>
    /// Subclasses override this to true to hide the node while it has no images.
    /// </summary>
    public virtual bool HideIfEmpty { get; } = false;
    /// <summary>
    /// A shortcut that hides while empty is not shown while it holds no images, whatever its shown
    /// or hidden state.
    /// </summary>
    public override bool IsVisible
    {
      get => !( HideIfEmpty && NodeIsEmpty ) && base.IsVisible;
      set => base.IsVisible = value;
    }
    /// <summary>
    /// Zero when Model is not a SmartFilterNodeModel, because GetModel then returns null.
    /// </summary>
    public float Order => GetModel()?.Order ?? 0.0f;

    /// <summary>
    /// Created on first access and then reused; whether it can run follows CanBeHidden.
    /// </summary>
    public DelegateCommand HideCommand => _hideCommand ?? (_hideCommand = new DelegateCommand( HideCommandExecute, HideCommandCanExecute ));

    protected override void ItemsDroppedCommandExecute( IDataObject data )
    {
      var favoriteAlias = GetModel().GetFavoriteAlias();

      // The three checks run independently, so a data object carrying several of these types adds
      // each one.
      if( data.TryGetData<RefFolderViewModel>( out var folderViewModel ) )
      {
        folderViewModel.Model.AddToShortcuts( favoriteAlias );
      }

      if( data.TryGetData<CollectionViewModel>( out var collectionViewModel ) )
      {
        collectionViewModel.Model.AddToShortcuts( favoriteAlias );
      }

      if( data.TryGetData<UserShortcutNodeViewModel>( out var shortcutNode ))
      {
        shortcutNode.Model.AddToShortcuts( favoriteAlias );
      }
    }
    
    protected ShortcutNodeViewModel(SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher) : base(model, parent)
    {
      Dispatcher = dispatcher;
    }

    protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
    {
      if( CanBeHidden )
        return GetHideShortcutContextMenu();
      return null;
    }

    internal override void PopulateWithChildNodes( NodeViewModel parentNode )
    {
    }

    protected override ICollectionView GetChildrenCollectionView()
    {
      // The default view is shared by every caller of GetDefaultView for this Children collection.
      // Sort descriptions that overrides add to it therefore apply to every binding that uses the
      // default view.
      return CollectionViewSource.GetDefaultView(Children);
    }

    private SmartFilterNodeModel GetModel()
    {
      return Model as SmartFilterNodeModel;
    }

    protected override bool CanItemsDroppedCommandExecute( IDataObject data )
    {
      return data.GetDataPresent( typeof(CollectionViewModel) ) ||
             data.GetDataPresent( typeof(RefFolderViewModel) ) ||
             data.GetDataPresent( typeof(UserShortcutNodeViewModel) );
    }

    protected virtual ICommonMenuItem GetHideMenuItem()
    {
      // The item is built once and reused, while the menu collection around it is new on each
      // call.
      return _hideCommonMenuItem ?? ( _hideCommonMenuItem = new MenuSelectableItem( "Hide".Translate(), HideCommand ) );
    }

    private bool HideCommandCanExecute() => CanBeHidden;

    private void HideCommandExecute()
    {
      Hide();
    }

    private ObservableCollection<ICommonMenuItem> GetHideShortcutContextMenu()
    {
      return new ObservableCollection<ICommonMenuItem>()
             {
               GetHideMenuItem()
             };
    }
  }
}
