/*
 * Builds and holds the three root branches of the library tree, Shortcuts, Albums and Folders, and
 * mirrors node selection between the tree and LibraryModel. When the node manager raises
 * RootNodesInitialized, the whole root collection is rebuilt on the dispatcher. Selection flows
 * two ways: the model's SelectedNodeChanged marks a view model selected and stores it, while
 * SelectCurrentNodeCommand pushes the stored view model's node back into the model and records an
 * analytics event. RefreshSelectedNodeCommand sets IsSelected on the stored node again.
 */
using System;
using System.Collections.ObjectModel;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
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
    public class LibraryViewModel : ObservableItem
    {
        #region Fields

        private readonly INodeManager _nodeManager;
        private readonly IDispatcher _dispatcher;

        private LibraryModel _model;
        private ObservableCollection<NodeViewModel> _rootItemsCollection;
        private NodeViewModel _selectedNodeViewModel;
        private RootRefFolderViewModel _refRootFolderViewModel;
        private RootCollectionNodeViewModel _rootCollectionNodeViewModel;
        private DelegateCommand _selectCurrentNodeCommand;
        private DelegateCommand _refreshSelectedNodeCommand;

        #endregion
        
        public DelegateCommand SelectCurrentNodeCommand =>
            _selectCurrentNodeCommand ?? (_selectCurrentNodeCommand = new DelegateCommand(SelectCurrentNodeCommandExecute));
        public ObservableCollection<NodeViewModel> RootItemsCollection
        {
            get => _rootItemsCollection;
            set
            {
                _rootItemsCollection = value;
                RaisePropertyChanged(nameof(RootItemsCollection));
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when a different view model is assigned, so assigning the
        /// same node twice notifies once.
        /// </summary>
        public NodeViewModel SelectedNodeViewModel
        {
            get => _selectedNodeViewModel;
            set
            {
                if (_selectedNodeViewModel != value)
                {
                    _selectedNodeViewModel = value;
                    RaisePropertyChanged(nameof(SelectedNodeViewModel));
                } 
            }
        }

        public DelegateCommand RefreshSelectedNodeCommand =>
            _refreshSelectedNodeCommand ?? (_refreshSelectedNodeCommand = new DelegateCommand(RefreshSelectedNodeCommandExecute));

        public LibraryViewModel(INodeManager nodeManager, IDispatcher dispatcher, IEventAggregator eventAggregator)
        {
            _nodeManager = nodeManager;
            _dispatcher = dispatcher;

            Init(eventAggregator);
        }

        #region private methods

        /// <summary>
        /// Runs through the dispatcher so RootItemsCollection, which the view binds, changes on the
        /// dispatcher's thread whatever thread raised the event. With no root folder the rebuild is
        /// skipped and any existing items stay.
        /// </summary>
        private void OnRootItemsInitialized()
        {
            _dispatcher.Invoke(() =>
            {
                if (_model.RootFolder != null) 
                {
                    FillRootItemsCollection();
                }
            });
        }

        /// <summary>
        /// Order matters: the collection exists and _model is built before RootNodesInitialized is
        /// subscribed, because the handler reads _model.RootFolder and clears RootItemsCollection.
        /// </summary>
        private void Init(IEventAggregator eventAggregator)
        {
            RootItemsCollection = new ObservableCollection<NodeViewModel>();

            _model = new LibraryModel(_nodeManager, eventAggregator);
            _model.SelectedNodeChanged += OnSelectedNodeChanged;

            _nodeManager.RootNodesInitialized += OnRootItemsInitialized;
        }

        /// <summary>
        /// Each smart filter becomes a child of the Shortcuts root in the order of the calls below,
        /// nine children from AllPhotos to LostEdits. The root's caption, set from its own model
        /// name in CreateNodeViewModel, is replaced with the translated "Shortcuts".
        /// </summary>
        private RootFavoritesNodeViewModel CreateFavoritesRootNode()
        {
            string favoritesName = TranslatorExtension.Translate("Shortcuts");

            RootFavoritesNodeViewModel rootFolder = CreateNodeViewModel<RootFavoritesNodeViewModel>(null, DefaultSmartFiltersEnum.Shortcuts);
            rootFolder.Caption = favoritesName;
            rootFolder.IsExpanded = true;

            CreateNodeViewModel<AllPhotosNodeViewModel>(rootFolder, DefaultSmartFiltersEnum.AllPhotos);
            CreateNodeViewModel<OnThisDayViewModel>(rootFolder, DefaultSmartFiltersEnum.OnThisDay);
            CreateNodeViewModel<SearchNodeViewModel>(rootFolder, DefaultSmartFiltersEnum.Search);
            CreateNodeViewModel<TrashFolderViewModel>(rootFolder, DefaultSmartFiltersEnum.LRTrash);
            CreateNodeViewModel<PickedFolderViewModel>(rootFolder, DefaultSmartFiltersEnum.SFPicked);
            CreateNodeViewModel<RecentAddedFolderViewModel>(rootFolder, DefaultSmartFiltersEnum.RecentAdded);
            CreateNodeViewModel<RecentEditsFolderViewModel>(rootFolder, DefaultSmartFiltersEnum.RecentEdits);
            CreateNodeViewModel<OpenedImagesViewModel>(rootFolder, DefaultSmartFiltersEnum.OpenInSydalin);
            CreateNodeViewModel<LostEditsViewModel>(rootFolder, DefaultSmartFiltersEnum.LostEdits);
            return rootFolder;
        }

        /// <summary>
        /// Instantiates T by reflection with the arguments smart filter model, parent and
        /// dispatcher, so every T used here needs a public constructor accepting them in that order
        /// or Activator throws. A null parent leaves the node unattached, which is how the
        /// Shortcuts root itself is made.
        /// </summary>
        private T CreateNodeViewModel<T>(NodeViewModel parent, DefaultSmartFiltersEnum type) where T : NodeViewModel
        {
            var smartFilterNodeModel = _model.CreateSmartFilterModel(type);
            T node = Activator.CreateInstance(typeof(T), smartFilterNodeModel, parent, _dispatcher) as T;
            node.Caption = TranslatorExtension.Translate(smartFilterNodeModel.Name);
            parent?.AddChild(node, false);

            return node;
        }

        /// <summary>
        /// Sets IsSelected on the node before storing it, so the tree shows the selection the model
        /// reported.
        /// </summary>
        private void OnSelectedNodeChanged(NodeViewModel nodeViewModel)
        {
            nodeViewModel.IsSelected = true;
            SelectedNodeViewModel = nodeViewModel;
        }

        /// <summary>
        /// Rebuilds from scratch on every call; the stored selection is cleared because the old
        /// view models are discarded. The roots appear in the tree as Shortcuts, Albums, Folders.
        /// </summary>
        private void FillRootItemsCollection()
        {
            RootItemsCollection.Clear();

            SelectedNodeViewModel = null;

            RootFavoritesNodeViewModel rootSmartFilterFolder = CreateFavoritesRootNode();
            RootItemsCollection.Add(rootSmartFilterFolder);

            _rootCollectionNodeViewModel = CreateRootCollectionViewModel(_model.RootCollection);
            RootItemsCollection.Add(_rootCollectionNodeViewModel);

            _refRootFolderViewModel = CreateRootFolderViewModel(_model.RootFolder);
            RootItemsCollection.Add(_refRootFolderViewModel);
        }

        /// <summary>
        /// Hands the view model's node to LibraryModel as the selection and sends a
        /// Library_ClickNode analytics event with its node type; a null view model does nothing.
        /// </summary>
        private void SelectCurrentNode(NodeViewModel viewModel)
        {
            if (viewModel != null)
            {
                CatalogNodeModel node = viewModel.Model;
                _model.SetSelectedNode(node);

                Analytics.SendAsync(AnalyticsEventsEnum.Library_ClickNode, node.NodeType, "");
            }
        }

        /// <summary>
        /// Does nothing when no node is stored as selected.
        /// </summary>
        private void RefreshSelectedNodeCommandExecute()
        {
            if (SelectedNodeViewModel != null)
            {
                SelectedNodeViewModel.IsSelected = true; 
            }
        }

        /// <summary>
        /// Unlike the Albums root, the Folders root has its children created here explicitly before
        /// it is expanded.
        /// </summary>
        private RootRefFolderViewModel CreateRootFolderViewModel(FolderNodeModel rootFolderModel)
        {
            string rootFolderCaption = TranslatorExtension.Translate("Folders");

            RootRefFolderViewModel rootFolder = new RootRefFolderViewModel(_dispatcher, rootFolderModel, rootFolderCaption);
            rootFolder.CreateChildren();
            rootFolder.IsExpanded = true;

            return rootFolder;
        }

        private RootCollectionNodeViewModel CreateRootCollectionViewModel(CollectionNodeModel rootCollectionModel)
        { 
            string rootCollectionCaption = TranslatorExtension.Translate("Albums");
            RootCollectionNodeViewModel rootCollection = new RootCollectionNodeViewModel(rootCollectionModel, rootCollectionCaption);
            rootCollection.IsExpanded = true;

            return rootCollection;
        }

        private void SelectCurrentNodeCommandExecute()
        {
            NodeViewModel node = SelectedNodeViewModel;
            if (node != null)
            {
                SelectCurrentNode(node);
            }
        }
        #endregion
    }
}
