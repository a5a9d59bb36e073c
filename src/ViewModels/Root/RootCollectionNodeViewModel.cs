/*
 * Top-level albums node. It builds its tree of CollectionViewModels from the model's children and
 * keeps the tree current from the model's events. ChildrenAdded adds direct view models only,
 * without their subtrees and without a count refresh. CollectionCreated adds a fully populated
 * album, refreshes the counts, selects the album, puts it into caption editing and expands the
 * root. The add button and the single Create Album menu entry both run AddChildNodeCommand, which
 * asks the model to create a child.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Sydalin.DAM.Core.Models.Nodes;
using Common.Infrastructure.MenuItems;
using Prism.Commands;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;

namespace Sydalin.DAM.Library.ViewModels.Root
{
    public class RootCollectionNodeViewModel : RootNodeViewModel
    {
        public override bool AddButtonIsVisible => true;

        public RootCollectionNodeViewModel(CollectionNodeModel collectionModel, string caption)
            : base(collectionModel)
        {
            Caption = caption;
            collectionModel.CollectionCreated += OnCollectionCreated;
            collectionModel.ChildrenAdded += OnChildrenAdded;
        }

        protected override void AddChildNodeCommandExecute()
        {
            Model.CreateChildNode();
        }

        private void OnChildrenAdded(IEnumerable<CatalogNodeModel> newChildren)
        {
            AddChildCollectionViewModels(newChildren);
        }

        private void AddChildCollectionViewModels(IEnumerable<CatalogNodeModel> children)
        {
            // Children that are not collections are ignored.
            var collectionNodes = children.OfType<CollectionNodeModel>();

            foreach (var nodeModel in collectionNodes)
            {
                var viewModel = new CollectionViewModel(nodeModel, this);
                // These view models are added without filling their own children, and the image
                // count is not refreshed.
                AddChild(viewModel, false);
            }
        }

        private void OnCollectionCreated(CollectionNodeModel collectionModel)
        {
            var viewModel = CreateChildCollectionViewModel(collectionModel);
            AddChild(viewModel, true);

            // The new album is selected, put into caption editing so the user can rename it right
            // away, and the root is expanded so the album is visible.
            NodeCommands.SelectNode.Execute(collectionModel);
            viewModel.IsCaptionEditing = true;
            IsExpanded = true;
        }

        private CollectionViewModel CreateChildCollectionViewModel(CollectionNodeModel collectionModel)
        {
            var collectionViewModel = new CollectionViewModel(collectionModel, this);
            // Fills the new album's whole subtree from its model before it is added to this node.
            collectionViewModel.PopulateWithChildNodes(collectionViewModel);
            return collectionViewModel;
        }
        
        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            return new ObservableCollection<ICommonMenuItem>
            {
                new MenuSelectableItem("Create Album".Translate(), AddChildNodeCommand)
            };
        }

        /// <summary>
        /// Each child's subtree is filled through the child's own PopulateWithChildNodes before the
        /// child is added. parentNode supplies the models and the parent reference, but the
        /// children are always added to this node.
        /// </summary>
        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
            IEnumerable<CollectionNodeModel> childCollections = parentNode.Model.Children.OfType<CollectionNodeModel>();

            foreach (var node in childCollections)
            {
                CollectionViewModel childNodeViewModel = new CollectionViewModel(node, parentNode);
                childNodeViewModel.PopulateWithChildNodes(childNodeViewModel);
                AddChild(childNodeViewModel, false);
            }
        }

        /// <summary>
        /// Drops do nothing here, and RootNodeViewModel already refuses drops on root nodes.
        /// </summary>
        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
            
        }
    }
}
