/*
 * Base view model for the library tree. It wraps an INodeManager in a LibraryModel and, when the
 * manager raises RootNodesInitialized, rebuilds RootItemsCollection on the dispatcher as three
 * roots: a favorites folder of smart-filter shortcuts, the albums root and the folders root.
 * Selection is handled in two ways. SelectCurrentNodeCommand passes the selected view model's
 * model to LibraryModel and sends an analytics event, while LibraryModel's SelectedNodeChanged
 * event marks the node selected and stores it in SelectedNodeViewModel.
 * IsOnlySampleImagesInCatalog is recomputed during Init, on every root initialization and after
 * every rebuild.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;
using Common.Web.Helpers;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Library.Models;
using Sydalin.DAM.Library.ViewModels.Root;
using Sydalin.DAM.Library.ViewModels.Shortcuts;
using Prism.Commands;
using Prism.Events;

namespace Sydalin.DAM.Library.ViewModels
{
    /// <summary>
    /// The base class for the library's view models.
    /// </summary>
    public abstract class LibraryViewModelBase : ObservableItem
    {
        private readonly INodeManager _nodeManager;

        private readonly IDispatcher _dispatcher;

        private ObservableCollection<NodeViewModel> _rootItemsCollection;

        private NodeViewModel _selectedNodeViewModel;

        private INavigationLogger _navigationLogger;

        /// <summary>
        /// Set only by FillRootItemsCollection, so it stays null until the first rebuild, and each
        /// rebuild replaces it.
        /// </summary>
        protected RootRefFolderViewModel _refRootFolderViewModel;

        protected RootCollectionNodeViewModel _rootCollectionNodeViewModel;

        /// <summary>
        /// Created in Init. Its RootFolder and RootCollection feed the tree, and its
        /// SelectedNodeChanged event drives SelectedNodeViewModel.
        /// </summary>
        protected LibraryModel _model;

        private bool _isOnlySampleImagesInCatalog;

        private DelegateCommand _selectCurrentNodeCommand;

        private DelegateCommand _refreshSelectedNodeCommand;

        private DelegateCommand _loadedCommand;

        /// <summary>
        /// The sub-class must fill the collection derived from it.
        /// </summary>
        /// <param name="nodeManager">Node Manager.</param>
        /// <param name="dispatcher">Dispatcher</param>
        /// <param name="eventAggregator">Event Aggregator</param>
        /// <param name="commonSettings">Common Settings</param>
        protected LibraryViewModelBase(INodeManager nodeManager, IDispatcher dispatcher, IEventAggregator eventAggregator, ICommonSettings commonSettings)
        {
            // Both fields must be assigned before Init, because Init builds the LibraryModel from
            // _nodeManager and subscribes to its event.
            _nodeManager = nodeManager;
            _dispatcher = dispatcher;

            Init(eventAggregator);
        }

        #region public properties

        /// <summary>
        /// Each command is created on first access and then cached, so a binding always gets the
        /// same instance.
        /// </summary>
        public DelegateCommand SelectCurrentNodeCommand =>
            _selectCurrentNodeCommand ?? (_selectCurrentNodeCommand =
                    new DelegateCommand(SelectCurrentNodeCommandExecute));

        public DelegateCommand RefreshSelectedNodeCommand =>
            _refreshSelectedNodeCommand ?? (_refreshSelectedNodeCommand =
                    new DelegateCommand(RefreshSelectedNodeCommandExecute));

        public DelegateCommand LoadedCommand =>
            _loadedCommand ?? (_loadedCommand =
                    new DelegateCommand(OnLoaded));

        public ObservableCollection<NodeViewModel> RootItemsCollection
        {
            get => _rootItemsCollection;
            set => SetProperty(ref _rootItemsCollection, value);
        }

        public NodeViewModel SelectedNodeViewModel
        {
            get => _selectedNodeViewModel;
            set => SetProperty(ref _selectedNodeViewModel, value);
        }

        public bool IsOnlySampleImagesInCatalog
        {
            get => _isOnlySampleImagesInCatalog;
            set => SetProperty(ref _isOnlySampleImagesInCatalog, value);
        }
        #endregion

        #region private / protected methods | functions

        /// <summary>
        /// Raised when root items in library model are ready
        /// </summary>
        private void OnRootItemsInitialized()
        {
            // Runs before the dispatcher hop, so the sample-only flag is recomputed on the raising
            // thread.
            CheckIsOnlySampleImagesInCatalog();

            // Invoke runs the rebuild on the dispatcher. It is skipped while the model has no root
            // folder, and the current tree is then kept.
            _dispatcher.Invoke(() =>
                {
                    if (_model.RootFolder != null)
                    {
                        FillRootItemsCollection();
                    }
                }
            );
        }

        private void Init(IEventAggregator eventAggregator)
        {
            // The collection is created before the node manager subscription, so a rebuild
            // triggered by the event always has a collection to clear.
            RootItemsCollection = new ObservableCollection<NodeViewModel>();

            _model = new LibraryModel(_nodeManager, eventAggregator);
            _model.SelectedNodeChanged += OnSelectedNodeChanged;

            _nodeManager.RootNodesInitialized += OnRootItemsInitialized;

            _navigationLogger = LoggersFactory.CreateNavigationLogger();

            CheckIsOnlySampleImagesInCatalog();
        }

        /// <summary>
        /// Create shortcuts
        /// </summary>
        protected RootFavoritesNodeViewModel CreateFavoritesRootNode()
        {
            // create shortcut ({favorites-folder} that contain special smart filters)
            string favoritesCaption = TranslatorExtension.Translate("Shortcuts");
            // The favorites root gets a null parent, so it is not attached anywhere here. Its
            // translated caption replaces the one set from the smart-filter name, and the caller
            // adds it to RootItemsCollection.
            RootFavoritesNodeViewModel favoritesFolderViewModel =
                CreateNodeViewModel<RootFavoritesNodeViewModel>(null, DefaultSmartFiltersEnum.Favorites);
            favoritesFolderViewModel.Caption = favoritesCaption;
            favoritesFolderViewModel.IsExpanded = true;

            // Each shortcut below is created with the favorites folder as parent and attached to
            // it through AddChild(child, false) inside CreateNodeViewModel.
            CreateNodeViewModel<AllPhotosNodeViewModel>(favoritesFolderViewModel,
                DefaultSmartFiltersEnum.AllPhotos);

            CreateNodeViewModel<OnThisDayViewModel>(favoritesFolderViewModel, DefaultSmartFiltersEnum.OnThisDay);
            CreateNodeViewModel<SearchNodeViewModel>(favoritesFolderViewModel, DefaultSmartFiltersEnum.RecentlySearched);

            CreateNodeViewModel<TrashFolderViewModel>(favoritesFolderViewModel, DefaultSmartFiltersEnum.Trashed);
            CreateNodeViewModel<TutorialFolderViewModel>(favoritesFolderViewModel, DefaultSmartFiltersEnum.Tutorial);
            CreateNodeViewModel<PickedFolderViewModel>(favoritesFolderViewModel,
                DefaultSmartFiltersEnum.Picked);
            CreateNodeViewModel<RecentAddedFolderViewModel>(favoritesFolderViewModel,
                DefaultSmartFiltersEnum.RecentAdded);
            CreateNodeViewModel<RecentEditsFolderViewModel>(favoritesFolderViewModel,
                DefaultSmartFiltersEnum.RecentEdits);
            CreateNodeViewModel<OpenedImagesViewModel>(favoritesFolderViewModel,
                DefaultSmartFiltersEnum.OpenedImages);
            CreateNodeViewModel<LostEditsViewModel>(favoritesFolderViewModel,
                DefaultSmartFiltersEnum.LostEdits);

            return favoritesFolderViewModel;
        }

        /// <summary>
        /// Builds a smart-filter model for the given type and constructs T by reflection with the
        /// arguments (model, parent, dispatcher). T must have a matching public constructor, or
        /// Activator.CreateInstance throws. The caption comes from the translated model name. A
        /// null parent creates a detached node.
        /// </summary>
        private T CreateNodeViewModel<T>(NodeViewModel parent, DefaultSmartFiltersEnum type)
            where T : NodeViewModel
        {
            SmartFilterNodeModel smartFilterModel = _model.CreateSmartFilterModel(type);
            T nodeViewModel = Activator.CreateInstance(typeof(T), smartFilterModel,
                parent, _dispatcher) as T;
            // Debug.Assert is checked only in debug builds.
            Debug.Assert(nodeViewModel != null, nameof(nodeViewModel) + " != null");
            nodeViewModel.Caption = TranslatorExtension.Translate(smartFilterModel.Name);
            parent?.AddChild(nodeViewModel, false);
            return nodeViewModel;
        }

        private void OnSelectedNodeChanged(NodeViewModel nodeViewModel)
        {
            // The argument is dereferenced without a check, so the event must not pass null.
            // IsSelected is set before the property changes.
            nodeViewModel.IsSelected = true;
            SelectedNodeViewModel = nodeViewModel;
        }

        protected virtual void FillRootItemsCollection()
        {
            // The old root view models are dropped, so the selection is cleared too, rather than
            // pointing at a node that is no longer in the tree.
            RootItemsCollection.Clear();
            SelectedNodeViewModel = null;

            RootFavoritesNodeViewModel favoritesFolderViewModel = CreateFavoritesRootNode();
            RootItemsCollection.Add(favoritesFolderViewModel);

            // Add order fixes the root order in the tree: favorites first, then albums, then
            // folders.
            _rootCollectionNodeViewModel = CreateRootCollectionViewModel(_model.RootCollection);
            RootItemsCollection.Add(_rootCollectionNodeViewModel);

            _refRootFolderViewModel = CreateRootFolderViewModel(_model.RootFolder);
            RootItemsCollection.Add(_refRootFolderViewModel);

            // Recomputed after every rebuild, so the flag matches the catalog the tree shows.
            CheckIsOnlySampleImagesInCatalog();
        }

        protected void CheckIsOnlySampleImagesInCatalog()
        {
            // The flag is the negation. If the manager reports any non-sample image, the flag is
            // false.
            IsOnlySampleImagesInCatalog = !_nodeManager.IsAnyNonSampleImages();
        }

        private void SelectCurrentNode(NodeViewModel viewModel)
        {
            if (viewModel != null)
            {
                // The underlying model, not the view model, is passed to LibraryModel and
                // analytics.
                var model = viewModel.Model;
                _model.SetSelectedNode(model);
                SendAnalytics(model);
            }
        }

        private void RefreshSelectedNodeCommandExecute()
        {
            // forcibly updating SelectedNodeViewModel
            // view models of nodes are optimized and not have properties notifications for speed
            // so then we need to change something (IsSelected, etc.) we force change view adapter data
            if (SelectedNodeViewModel != null)
            {
                SelectedNodeViewModel.IsSelected = true;
            }
        }

        private void OnLoaded()
        {
            // Ends the navigation timing for the Library panel when the view's Loaded command
            // fires.
            _navigationLogger.End(NavigationToViewRightPanelEnum.Library);
        }

        #endregion

        #region Root Viewmodels creators

        protected RootRefFolderViewModel CreateRootFolderViewModel(FolderNodeModel rootFolderModel)
        {
            var rootFolderCaption = TranslatorExtension.Translate("Folders");
            // Folder children are created eagerly and the root is expanded. The albums root below
            // is only constructed and expanded.
            var viewModel = new RootRefFolderViewModel(_dispatcher, rootFolderModel, rootFolderCaption);
            viewModel.CreateChildren();

            viewModel.IsExpanded = true;
            return viewModel;
        }

        protected RootCollectionNodeViewModel CreateRootCollectionViewModel(CollectionNodeModel rootCollectionModel)
        {
            var rootCollectionCaption = TranslatorExtension.Translate("Albums");
            return new RootCollectionNodeViewModel(rootCollectionModel, rootCollectionCaption) { IsExpanded = true };
        }

        private void SelectCurrentNodeCommandExecute()
        {
            // The property is read once into a local, so the null check and the call use the same
            // instance.
            var viewModel = SelectedNodeViewModel;
            if (viewModel != null)
            {
                SelectCurrentNode(viewModel);
            }
        }

        /// <summary>
        /// Maps a node to an analytics label in two steps. First, a smart-filter type is checked,
        /// for example Picked gives "Favorites". Types not listed there, such as AllPhotos, give
        /// null and fall through to the node-type mapping. There a Folder node gives "Folders", and
        /// any unlisted type gives "Smart Filter". The label is sent as a SelectAlbumType event.
        /// </summary>
        private static void SendAnalytics(CatalogNodeModel nodeModel)
        {
            string analyticsStr = null;
            if (nodeModel is SmartFilterNodeModel filterNode)
            {
                analyticsStr = filterNode.SmartFilterType switch
                {
                    DefaultSmartFiltersEnum.Trashed => "Trash",
                    DefaultSmartFiltersEnum.Picked => "Favorites",
                    DefaultSmartFiltersEnum.RecentAdded => "Recently Added",
                    DefaultSmartFiltersEnum.RecentEdits => "Recently Edited",
                    DefaultSmartFiltersEnum.Tutorial => "Tutorial",
                    _ => null
                };
            }

            if (analyticsStr == null)
            {
                analyticsStr = nodeModel.NodeType switch
                {
                    NodeTypeEnum.Folder => "Folders",
                    NodeTypeEnum.Collection => "Albums",
                    NodeTypeEnum.Calendar => "Calendar",
                    NodeTypeEnum.OpenedImages => "Single Image Edits",
                    NodeTypeEnum.RecentAdded => "Recently Added",
                    NodeTypeEnum.RecentEdits => "Recently Edited",
                    NodeTypeEnum.LostEdits => "Lost Edits",
                    NodeTypeEnum.OnThisDay => "On This Day",
                    NodeTypeEnum.RecentlySearched => "Recently Searched",
                    _ => "Smart Filter"
                };
            }
            Analytics.Send(AnalyticsEventsEnum.SelectAlbumType, analyticsStr);
        }

        #endregion
    }
}
