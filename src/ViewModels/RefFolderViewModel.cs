/*
 * Presents a catalog folder as a tree node and keeps it in step with its folder model. The folder
 * model's add, remove, parent and accessibility events are handled on the UI dispatcher. Those
 * handlers add, remove or move child view models there. Children are built recursively through
 * TryAddChildFolderViewModel, which skips duplicates and folders being moved to the trash. The
 * context menu depends on whether the folder path is accessible and whether the folder sits
 * directly under the root. Drag and drop either binds dropped images to this folder or moves a
 * dropped folder under this one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Prism.Commands;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Library.DragAndDrop;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using DBCoreWinWrapper;

namespace Sydalin.DAM.Library.ViewModels
{
	public class RefFolderViewModel : NodeViewModel
	{
		private readonly IDispatcher _dispatcher;

		private DelegateCommand _removeFromCatalogCommand;
		private DelegateCommand _showInExplorerCommand;
		private DelegateCommand _newSubfolderCommand;
		private DelegateCommand _locateFolderCommand;

		#region MenuItems to ContextMenu
		private ICommonMenuItem _importImagesToThisFolder;
		private ICommonMenuItem _newSubfolderCommonMenuItem;
		private ICommonMenuItem _addToFavoritesCommonMenuItem;
		private ICommonMenuItem _showInExplorerCommonMenuItem;
		private ICommonMenuItem _renameCommonMenuItem;
		private ICommonMenuItem _removeFromCatalogCommonMenuItem;
		private ICommonMenuItem _locateFolderCommonMenuItem;
		private ICommonMenuItem _deleteForeverCommonMenuItem;
        private DelegateCommand _deleteForeverCommand;
		#endregion

		private readonly IDAMCommandMediatorContainer _damMediatorContainer;

		public override bool IsSelectable => true;

		public override bool CanCreateCollection => false;

		public DelegateCommand RemoveFromCatalogCommand
			=> _removeFromCatalogCommand ??= new DelegateCommand(RemoveFromCatalogCommandExecute);

		public DelegateCommand LocateFolderCommand
			=> _locateFolderCommand ??= new DelegateCommand(LocateFolderCommandExecute);

		public DelegateCommand ShowInExplorerCommand => _showInExplorerCommand ??= new DelegateCommand(ShowInExplorerCommandExecute);

		protected DelegateCommand NewSubfolderCommand
			=> _newSubfolderCommand ??= new DelegateCommand(NewSubfolderCommandExecute);

        public DelegateCommand DeleteForeverCommand 
            => _deleteForeverCommand ??= new DelegateCommand(DeleteForeverCommandExecute);

        #region ctor

        /// <summary>
        /// The base constructor has already run Init by the time these folder-specific
        /// subscriptions are made.
        /// </summary>
        internal RefFolderViewModel(FolderNodeModel folderModel, NodeViewModel parent, IDispatcher dispatcher)
			: base(folderModel, parent)
		{
			_dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));

			folderModel.NodeRemoved += OnFolderRemoved;
			folderModel.FolderAdded += OnSubfolderAdded;
			folderModel.AllowDropChanged += OnAllowDropChanged;
			folderModel.FolderPathModel.PathAccessibleChanged += OnPathAccessibleChanged;

			// Overrides the base constructor's default of true with the path model's current
			// state.
			IsAccessible = folderModel.FolderPathModel.IsAccessible;
			_damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();			
		}
		#endregion

		private void OnAllowDropChanged(bool dropAllowed) => IsDropAllowed = dropAllowed;

		private void OnPathAccessibleChanged(bool isAccessible)
		{
			IsAccessible = isAccessible;
			// The menu depends on IsAccessible, so it must be rebuilt whenever accessibility
			// changes.
			RefreshMenuItemsCollection();
		}

		private void OnFolderRemoved(NodeRemovedArgs args)
		{
			// Unsubscribes first so no later model event reaches this detached view model.
			UnsubscribeModelEvents();
			
			if(IsParentRoot)
			{
				// Top-level folders go through Delete, which lets the root move the selection;
				// nested ones are simply removed from their parent, refreshing counts only if the
				// removal args ask for it.
				_dispatcher.InvokeAsync(Delete);
			}
			else
			{
				_dispatcher.InvokeAsync(() => { Parent.RemoveChild(this, args.RefreshImagesCount); });
			}
		}

		/// <summary>
		/// Unlike the base version, the model is not asked to remove itself here; only the parent's
		/// list is updated.
		/// </summary>
		protected override void Delete()
		{
            Parent?.DeleteChildNode(this);
        }

		protected override void UnsubscribeModelEvents()
		{
			base.UnsubscribeModelEvents();

			var folderModel = GetFolderModel();

			// A model that is not a FolderNodeModel yields null here, and then only the base
			// events are removed.
			if (folderModel != null)
			{
				folderModel.NodeRemoved -= OnFolderRemoved;
				folderModel.FolderAdded -= OnSubfolderAdded;
				folderModel.AllowDropChanged -= OnAllowDropChanged;
				folderModel.FolderPathModel.PathAccessibleChanged -= OnPathAccessibleChanged;
			}
		}

		protected override void OnParentChanged(CatalogNodeModel newParentNodeModel)
		{
			_dispatcher.InvokeAsync(() =>
			{
				// Acts only when the current parent view model no longer wraps the new parent
				// model; the node then leaves the old parent with a count refresh and refreshes
				// its own count.
				if(Parent.Model != newParentNodeModel)
				{
					Parent.RemoveChild(this, true);
					base.OnParentChanged(newParentNodeModel);
				}
			});
		}

		internal override void PopulateWithChildNodes(NodeViewModel parentFolder)
		{
			// Works on a copy of the model's children and keeps only folders; each added child
			// populates its own subtree in turn, so the whole folder tree is built recursively.
			var childFolders = parentFolder.Model.Children.GetSafeCopy().OfType<FolderNodeModel>();
			foreach (var folderModel in childFolders)
			{
				TryAddChildFolderViewModel(folderModel, parentFolder, false, out var _);
			}
		}

		protected override ICollectionView GetChildrenCollectionView()
		{
			// Runs during the base constructor; the children are shown sorted by Caption in
			// ascending order.
			var collectionView = base.GetChildrenCollectionView();
			var sortCaption = new SortDescription(nameof(Caption), ListSortDirection.Ascending);
			collectionView.SortDescriptions.Add(sortCaption);
			return collectionView;
		}

		protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
		{
			var menuItems = new ObservableCollection<ICommonMenuItem>();

			// Menu items are cached in fields and reused across rebuilds; only the collection
			// holding them is new each time.
			_removeFromCatalogCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("Remove from Catalog"), RemoveFromCatalogCommand);

			if (IsAccessible)
			{
				// If folder path accessible
				_importImagesToThisFolder ??= new MenuSelectableItem(TranslatorExtension.Translate("Import Images to This Folder…"),
					_damMediatorContainer.NodeCommands.ImportImages.ToDelegateCommand(GetFolderModel()));
				_newSubfolderCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("New Subfolder..."), NewSubfolderCommand);
				_showInExplorerCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("Show in Explorer"), ShowInExplorerCommand);
				_renameCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("Rename..."), RenameNodeCommand);
				_deleteForeverCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("Delete Forever"), DeleteForeverCommand);
				_addToFavoritesCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("Add to Shortcuts"), AddToShortcutsCommand);

				// A single separator instance is added at several positions.
				var menuSeparator = new MenuSeparator();

				menuItems.Add(_importImagesToThisFolder);
				menuItems.Add(menuSeparator);
				menuItems.Add(_newSubfolderCommonMenuItem);
				menuItems.Add(menuSeparator);
				menuItems.Add(_showInExplorerCommonMenuItem);
				menuItems.Add(menuSeparator);
				menuItems.Add(_renameCommonMenuItem);
				// Removing from the catalog is offered only for folders directly under the root.
				if (IsParentRoot)
				{
					menuItems.Add(_removeFromCatalogCommonMenuItem);
				}
				menuItems.Add(_deleteForeverCommonMenuItem);
				menuItems.Add(menuSeparator);
				menuItems.Add(_addToFavoritesCommonMenuItem);
			}
			else
			{
				if (IsParentRoot)
				{
					// If folder in root and path isnt exist
					_locateFolderCommonMenuItem ??= new MenuSelectableItem(TranslatorExtension.Translate("Locate Folder"), LocateFolderCommand);
					menuItems.Add(_removeFromCatalogCommonMenuItem);
					menuItems.Add(_locateFolderCommonMenuItem);
				}
				else
				{
					// An inaccessible nested folder gets no context menu at all.
					menuItems = null;
				}
			}

			return menuItems;
		}

		protected override bool RenameNodeCommandCanExecute() => IsAccessible;

		private void OnSubfolderAdded(FolderNodeModel folderModel)
		{
			_dispatcher.InvokeAsync(() => TryAddChildFolderViewModel(folderModel, this, true, out var _));
		}

		private bool TryAddChildFolderViewModel(FolderNodeModel folderModel, NodeViewModel parent, bool refreshImagesCount,
												out RefFolderViewModel addedFolderViewModel)
		{
			addedFolderViewModel = null;

			// Returns false without adding when the folder is being moved to the trash or a child
			// with the same Id already exists, so repeated add events do not create duplicates.
			if (folderModel.CurrentFileSystemOperation == Core.Enums.FileSystemOperationEnum.MoveToTrash ||
				parent.Children.Any(x => x.Id == folderModel.Id))
			{
				return false;
			}

			addedFolderViewModel = new RefFolderViewModel(folderModel, parent, _dispatcher);
			addedFolderViewModel.PopulateWithChildNodes(addedFolderViewModel);
			// Adds to this instance's list; callers pass this as parent, so the child lands under
			// the node it was created for.
			AddChild(addedFolderViewModel, refreshImagesCount);

			return true;
		}

		protected override async void ItemsDroppedCommandExecute(IDataObject data)
		{
            if (!IsAccessible)
            {
                return;
            }
            // Dropped images are bound to this folder's node, and nothing else is tried.
            if (data.TryGetData<IEnumerable<IDAMImageModel>>(out var imageModels))
			{
				await Model.BindImagesToNodeAsync(imageModels.ToList()).ConfigureAwait(false);
				return;
			}

			if (data.TryGetData(out RefFolderViewModel source) && source.Model is FolderNodeModel sourceModel)
			{
				var destination = this;
				// Dropping a folder onto itself does nothing.
				if (source == destination)
				{
					return;
				}

				// The source leaves its old parent before the move is attempted; on failure it is
				// put back with a count refresh.
				source.Parent.RemoveChild(source, false);

				// ConfigureAwait(true) resumes on the captured context, which the following
				// collection changes on view models rely on.
				if (await sourceModel.MoveToAsync(Model).ConfigureAwait(true))
				{
					source.MoveTo(destination);
				}
				else
				{
					source.Parent.AddChild(source, true);
				}

				// The moved folder is selected whether or not the move succeeded.
				sourceModel.Select();
			}
		}

		protected override bool CanItemsDroppedCommandExecute(IDataObject data) =>
			data.GetDataPresent(typeof(IEnumerable<IDAMImageModel>)) ||
			data.GetDataPresent(typeof(RefFolderViewModel)) && CanDropFolder(data);

		private bool CanDropFolder(IDataObject data) =>
			data.TryGetData(out RefFolderViewModel viewModel) && !viewModel.IsParentRoot;

		private void RemoveFromCatalogCommandExecute()
		{
			GetFolderModel()?.RemoveFromCatalog();
		}

        private void DeleteForeverCommandExecute()
        {
            GetFolderModel()?.DeleteFolder();
        }

		private void ShowInExplorerCommandExecute()
		{
			GetFolderModel().ShowInExplorer();
		}

		private void NewSubfolderCommandExecute()
		{
			GetFolderModel().CreateSubfolder();
		}

		private void LocateFolderCommandExecute()
		{
			GetFolderModel().LocateFolder();
		}

		/// <summary>
		/// Expands the destination and adds this node there before leaving the old parent; during a
		/// drop the old parent has already removed it, so that second removal finds nothing and
		/// raises no refresh.
		/// </summary>
		private void MoveTo(RefFolderViewModel destination)
		{
			destination.IsExpanded = true;
			destination.AddChild(this, false);
			Parent.RemoveChild(this, false);
			Parent = destination;
		}

		/// <summary>
		/// Null when the model is not a FolderNodeModel; the show, new-subfolder and locate
		/// handlers call it without a null check.
		/// </summary>
		private FolderNodeModel GetFolderModel() => Model as FolderNodeModel;
	}
}
