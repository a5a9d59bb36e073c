/*
 * Top-level favorites node whose children are shortcut view models. They are shown through the
 * default collection view, sorted by Order. Children come only from model events, because
 * PopulateWithChildNodes does nothing. ShortcutAdded is run through the dispatcher and creates a
 * UserShortcutNodeViewModel. ShortcutRemoved removes the view model that wraps the removed model.
 * ChildrenOrderChanged re-sorts the view. The context menu offers one visibility toggle per
 * hideable shortcut. Dropping a folder or an album view model adds that node to the shortcuts.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sydalin.DAM.Core.Models.Nodes;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Library.ViewModels.Shortcuts;
using Sydalin.DAM.Library.ContextMenu;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Extensions;
using System.Windows.Data;
using System.Windows;
using Sydalin.DAM.Library.DragAndDrop;
using Sydalin.DAM.Library.Events;

namespace Sydalin.DAM.Library.ViewModels.Root
{
    public class RootFavoritesNodeViewModel : RootNodeViewModel
    {
        /// <summary>
        /// Dispatcher through which shortcut additions from the model are run; it is also handed to
        /// each new shortcut view model.
        /// </summary>
        private readonly IDispatcher _dispatcher;

        public override bool AddButtonIsVisible => true;

        public RootFavoritesNodeViewModel(RootFavoritesNodeModel model, NodeViewModel parent, IDispatcher dispatcher)
            : base(model)
        {
            // The other constructor takes the dispatcher of the thread that creates the node.
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            Init(model);
        }

        public RootFavoritesNodeViewModel(RootFavoritesNodeModel model)
            : base(model)
        {
            _dispatcher = new ApplicationDispatcher(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            Init(model);
        }

        protected override ICollectionView GetChildrenCollectionView()
        {
            // Sorting uses a property named Order on the child view models. Changed Order values
            // take effect only when the view is refreshed, which OnChildrenOrderChanged does.
            var orderPropertySortDescription = new SortDescription("Order", ListSortDirection.Ascending);
            // GetDefaultView returns the shared default view of Children, so bindings made
            // directly to Children also see this sort.
            var itemsSourceCollectionView = CollectionViewSource.GetDefaultView(Children);
            itemsSourceCollectionView.SortDescriptions.Add(orderPropertySortDescription);
            return itemsSourceCollectionView;
        }

        protected override void AddChildNodeCommandExecute()
        {
        }

        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            // Built anew on each call from the current children; only shortcuts with CanBeHidden
            // get an entry.
            var items = Children
                .OfType<ShortcutNodeViewModel>()
                .Where(x => x.CanBeHidden)
                .Select(viewModel => new ShortcutVisibilityContextMenuItem(viewModel));
            return new ObservableCollection<ICommonMenuItem>(items);
        }

        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
            //do nothing
        }

        /// <summary>
        /// Appends to the backing _children list; the displayed order comes from the sorted view,
        /// not from the insertion order.
        /// </summary>
        public override void AddChild(NodeViewModel viewModel, bool refreshImagesCount)
        {
            _children.Add(viewModel);

            if (refreshImagesCount)
            {
                RefreshImagesCount();
            }
        }

        private void Init(RootFavoritesNodeModel nodeModel)
        {
            nodeModel.ShortcutRemoved += OnShortcutRemoved;
            nodeModel.ShortcutAdded += OnShortcutAdded;
            nodeModel.ChildrenOrderChanged += OnChildrenOrderChanged;
        }

        private void OnChildrenOrderChanged()
        {
            ChildrenCollectionView.Refresh();
        }

        private void OnShortcutRemoved(CatalogNodeModel model)
        {
            // Finds the child view model that wraps the removed model, comparing with ==.
            var viewModel = Children.FirstOrDefault(x => x.Model == model);
            RemoveChild(viewModel, true);
        }

        private void OnShortcutAdded(UserShortcutNodeModel model)
        {
            // The view model is created and added asynchronously through the dispatcher, so it
            // appears after this handler returns.
            _dispatcher.InvokeAsync(() =>
            {
                var child = new UserShortcutNodeViewModel(model, this, _dispatcher);
                AddChild(child, true);
            });
        }

        private void OnAlbumShortcutAdded(CollectionNodeModel model)
        {
            var child = new CollectionViewModel(model, this);
            AddChild(child, true);
        }

        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
            // The alias is null unless this node's model is a SmartFilterNodeModel; it is passed
            // to AddToShortcuts unchanged.
            var favoriteAlias = (Model as SmartFilterNodeModel)?.GetFavoriteAlias();
            
            // The two checks are independent, so a data object that carries both types would add
            // both nodes to the shortcuts.
            if (data.TryGetData(out RefFolderViewModel folder))
            {
                folder.Model.AddToShortcuts(favoriteAlias);
            }
            
            if (data.TryGetData(out CollectionViewModel collection))
            {
                collection.Model.AddToShortcuts(favoriteAlias);
            }
        }

        protected override bool CanItemsDroppedCommandExecute(IDataObject data)
        {
            // Replaces the root default of refusing drops. Drops are accepted only for the two
            // view model types that ItemsDroppedCommandExecute reads.
            return data.GetDataPresent(typeof(CollectionViewModel)) || data.GetDataPresent(typeof(RefFolderViewModel));
        }
    }
}
