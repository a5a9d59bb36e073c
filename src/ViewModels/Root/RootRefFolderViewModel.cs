/*
 * Top-level folders node. CreateChildren builds the initial tree of RefFolderViewModels
 * recursively, and model events keep it current. FolderAdded is run through the dispatcher, adds a
 * fully populated folder with a count refresh, and skips folders whose Id is already present.
 * ChildrenAdded adds direct view models without their subtrees, without an Id check and without a
 * count refresh. The add command asks the model for a new folder and sends an analytics event. The
 * dispatcher is passed to every folder view model created here.
 */
using Sydalin.DAM.Core.Models.Nodes;
using System.Linq;
using System.Collections.ObjectModel;
using Common.Infrastructure.MenuItems;
using Prism.Commands;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using System.Collections.Generic;
using Common.Infrastructure.Extensions;
using Common.Web.Helpers;
using System.Windows;

namespace Sydalin.DAM.Library.ViewModels.Root
{
    internal class RootRefFolderViewModel : RootNodeViewModel
    {
        private readonly IDispatcher _dispatcher;

        public override bool AddButtonIsVisible => true;

        public RootRefFolderViewModel(IDispatcher dispatcher, FolderNodeModel folderModel, string caption)
            : base(folderModel)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            Caption = caption;

            folderModel.FolderAdded += OnSubfolderAdded;
            folderModel.ChildrenAdded += OnChildrenAdded;
        }

        /// <summary>
        /// The constructor does not fill the tree, so this must be called to show the existing
        /// folders.
        /// </summary>
        public void CreateChildren()
        {
            PopulateWithChildNodes(this);
        }

        protected override void AddChildNodeCommandExecute()
        {
            Model.CreateChildNode();

            // The analytics call is not awaited; the command returns before it completes.
            Analytics.SendAsync(Common.Infrastructure.Logics.Special.AnalyticsEventsEnum.CreateNewFolder, null, "");
        }

        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            return new ObservableCollection<ICommonMenuItem>
            {
                new MenuSelectableItem("Add Folder".Translate(), AddChildNodeCommand)
            };
        }

        /// <summary>
        /// Each child fills its own subtree before it is added, and the children are always added
        /// to this node, whichever parentFolder supplies the models.
        /// </summary>
        internal override void PopulateWithChildNodes(NodeViewModel parentFolder)
        {
            IEnumerable<FolderNodeModel> childFolders = parentFolder.Model.Children.OfType<FolderNodeModel>();

            foreach (var node in childFolders)
            {
                RefFolderViewModel childNodeViewModel = new RefFolderViewModel(node, parentFolder, _dispatcher);
                childNodeViewModel.PopulateWithChildNodes(childNodeViewModel);
                AddChild(childNodeViewModel, false);
            }
        }

        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
            
        }

        /// <summary>
        /// Adds the folder view models directly on the calling thread, without the Id check that
        /// OnSubfolderAdded performs.
        /// </summary>
        private void OnChildrenAdded(IEnumerable<CatalogNodeModel> newSubfolders)
        {
            AddSubfolderViewModels(newSubfolders);
        }

        private void AddSubfolderViewModels(IEnumerable<CatalogNodeModel> subfolders)
        {
            var folders = subfolders.OfType<FolderNodeModel>();

            foreach (var folderModel in folders)
            {
                var viewModel = new RefFolderViewModel(folderModel, this, _dispatcher);
                AddChild(viewModel, false);
            }
        }

        private void OnSubfolderAdded(FolderNodeModel folderModel)
        {
            // The folder is added asynchronously through the dispatcher, after this handler
            // returns.
            _dispatcher.InvokeAsync(() =>
            {
                AddChildFolderViewModel(folderModel, this);
            });
        }

        private void AddChildFolderViewModel(FolderNodeModel folderModel, NodeViewModel parent)
        {
            // A folder whose Id already matches one of the parent's children is ignored, so
            // repeated notices for the same folder add only one view model.
            var containsItem = parent.Children.Any(x => x.Id == folderModel.Id);
            if (containsItem)
            {
                return;
            }

            RefFolderViewModel childViewModel = new RefFolderViewModel(folderModel, parent, _dispatcher);
            childViewModel.PopulateWithChildNodes(childViewModel);
            AddChild(childViewModel, true);
        }
    }
}
