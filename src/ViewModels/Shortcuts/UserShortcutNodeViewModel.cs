/*
 * Shortcut that stands for another catalog node. It follows the original model's renames and
 * image-count updates and offers a single Remove from Shortcuts menu item. Running that command
 * removes the model from shortcuts and detaches the events of both the shortcut model and the
 * original model.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System.Collections.ObjectModel;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.MenuItems;
  using Common.Localizer.Helpers;
  using Common.MVVM.DataModels;
  using Sydalin.DAM.Core.Models.Nodes;
  using Prism.Commands;

  internal class UserShortcutNodeViewModel : ShortcutNodeViewModel
  {
    /// <summary>
    /// Kept so that unsubscribing uses the same instance that was subscribed.
    /// </summary>
    private readonly CatalogNodeModel _originalModel;
    public UserShortcutNodeViewModel( UserShortcutNodeModel model, NodeViewModel parent, IDispatcher dispatcher) : base(model, parent, dispatcher)
    {
      _originalModel = model.OriginalModel;
      SubscribeOriginalModelEvents( _originalModel );
    }

    protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
    {
      // The command and item are created anew on each call, unlike the base's cached Hide item, so
      // this menu has no Hide entry.
      var removeFromShortcutsCommand = new DelegateCommand( RemoveFromShortcutsCommandExecute );
      var removeFromShortcutsItem = new MenuSelectableItem( "Remove from Shortcuts".Translate(), removeFromShortcutsCommand );
      return new ObservableCollection<ICommonMenuItem>()
             {
               removeFromShortcutsItem
             };
    }

    private void SubscribeOriginalModelEvents( CatalogNodeModel model )
    {
      model.NodeRenamed += OnNodeNameChanged;
      model.ImagesCountUpdated += OriginalModelOnImagesCountUpdated;
    }

    private void UnsubscribeOriginalModelEvents( CatalogNodeModel model )
    {
      model.NodeRenamed -= OnNodeNameChanged;
      model.ImagesCountUpdated -= OriginalModelOnImagesCountUpdated;
    }

    private void OriginalModelOnImagesCountUpdated()
    {
      RefreshImagesCount();
    }
    
    private void RemoveFromShortcutsCommandExecute()
    {
      Model.RemoveFromShortcuts();
      UnsubscribeModelEvents();
      UnsubscribeOriginalModelEvents( _originalModel );
    }
  }
}
