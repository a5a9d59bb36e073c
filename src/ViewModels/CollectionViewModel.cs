/*
 * Represents an album node in the library tree and keeps its child album view models in step with
 * the node model. Construction subscribes to the model's CollectionCreated and ChildrenAdded
 * events, and existing children are built recursively through PopulateWithChildNodes. The commands
 * create a child album through the model, delete after a confirmation dialog, and bind dropped
 * images to the album. A newly created album is selected and opened for caption editing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Sydalin.DAM.Core.Dialogs;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Services;
using Sydalin.DAM.Library.DragAndDrop;
using Prism.Commands;

namespace Sydalin.DAM.Library.ViewModels
{
    public class CollectionViewModel : NodeViewModel
    {
        #region Fields

        private DelegateCommand _createCollectionCommand;
        private DelegateCommand _deleteCollectionCommand;

        #endregion

        /// <summary>
        /// Created on first read and reused afterwards; the create command asks CanCreateCollection
        /// each time its availability is queried.
        /// </summary>
        public DelegateCommand CreateCollectionCommand => 
            _createCollectionCommand ??
            (_createCollectionCommand = new DelegateCommand(CreateCollectionCommandExecute, CanExecuteCreateCollection));
        public DelegateCommand DeleteCollectionCommand =>
            _deleteCollectionCommand ??
            (_deleteCollectionCommand = new DelegateCommand(DeleteCollectionCommandExecute));

        internal CollectionViewModel(CollectionNodeModel collectionModel, NodeViewModel parent) : base(collectionModel, parent)
        {
            Init(collectionModel);
        }

        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            return new ObservableCollection<ICommonMenuItem>
            {
                new MenuSelectableItem(TranslatorExtension.Translate("Rename"), RenameNodeCommand),
                new MenuSelectableItem(TranslatorExtension.Translate("Delete Album"), DeleteCollectionCommand),
                new MenuSelectableItem(TranslatorExtension.Translate("Add to Shortcuts"), AddToShortcutsCommand)
            };
        }

        /// <summary>
        /// Builds view models depth-first for every CollectionNodeModel child of parentNode's
        /// model, filling each child's own subtree before adding it; children of other node types
        /// are skipped. Callers pass the view model itself as parentNode.
        /// </summary>
        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
            foreach (var childNodeModel in parentNode.Model.Children.OfType<CollectionNodeModel>())
            {
                var collectionViewModel = new CollectionViewModel(childNodeModel, parentNode);
                collectionViewModel.PopulateWithChildNodes(collectionViewModel);

                AddChild(collectionViewModel, false);
            }
        }

        /// <summary>
        /// Without these subscriptions, albums added to the model after construction would get no
        /// view model.
        /// </summary>
        private void Init(CollectionNodeModel collectionModel)
        {
            collectionModel.CollectionCreated += OnCollectionAdded;
            collectionModel.ChildrenAdded += OnChildrenAdded;
        }

        private void OnChildrenAdded(IEnumerable<CatalogNodeModel> newChildren)
        {
            AddChildViewModels(newChildren);
        }

        /// <summary>
        /// Unlike OnCollectionAdded, these children are added without their own subtrees being
        /// built.
        /// </summary>
        private void AddChildViewModels(IEnumerable<CatalogNodeModel> children)
        {
            foreach (var childNodeModel in children.OfType<CollectionNodeModel>())
            {
                var collectionViewModel = new CollectionViewModel(childNodeModel, this);
                AddChild(collectionViewModel, false);
            }
        }

        /// <summary>
        /// The new album is added with true as AddChild's second argument, where the bulk paths
        /// pass false. It is then selected through NodeCommands and put straight into caption
        /// editing so it can be named.
        /// </summary>
        private void OnCollectionAdded(CollectionNodeModel collectionModel)
        {
            CollectionViewModel collectionViewModel = CreateChildCollectionViewModel(collectionModel);
            AddChild(collectionViewModel, true);

            NodeCommands.SelectNode.Execute(collectionModel);
            collectionViewModel.IsCaptionEditing = true;
        }

        private CollectionViewModel CreateChildCollectionViewModel(CollectionNodeModel collectionModel)
        {
            CollectionViewModel collectionViewModel = new CollectionViewModel(collectionModel, this);
            collectionViewModel.PopulateWithChildNodes(collectionViewModel);

            return collectionViewModel;
        }

        /// <summary>
        /// Adds no view model itself; a child appears only when the model raises one of the events
        /// subscribed in Init.
        /// </summary>
        private void CreateCollectionCommandExecute()
        {
            Model.CreateChildNode();
        }

        /// <summary>
        /// Nothing is deleted unless the dialog confirms.
        /// </summary>
        private void DeleteCollectionCommandExecute()
        {
            if (new DeleteAlbumDialog().ConfirmDeleteAlbum())
            {
                Delete();
            }
        }

        private bool CanExecuteCreateCollection()
        {
            return CanCreateCollection;
        }

        /// <summary>
        /// Only a payload holding IEnumerable&lt;IDAMImageModel&gt; is acted on, and other data is
        /// ignored. The binding task is started without being awaited, so the drop returns before
        /// binding finishes.
        /// </summary>
        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
            if (data.TryGetData(out IEnumerable<IDAMImageModel> photos))
            {
#pragma warning disable 4014
                Model.BindImagesToNodeAsync(photos.ToList());
#pragma warning restore 4014
            }
        }

        protected override bool CanItemsDroppedCommandExecute(IDataObject data)
        {
            return data.GetDataPresent(typeof(IEnumerable<IDAMImageModel>));
        }
    }
}
