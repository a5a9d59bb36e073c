/*
 * Wraps a catalog node model as a tree item for the library view. The constructor runs Init, which
 * subscribes to the model's events and copies its name, visibility and selection into bindable
 * properties. Commands are created on first read and forward to the model. Model events then keep
 * the view model in step. Selection is published on the shared event aggregator. A parent owns its
 * children's list and picks a new selection when a selected child is deleted. Derived classes
 * supply the context menu, child population and drop handling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Prism.Commands;
using Prism.Events;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.ResultArgs;
using Sydalin.DAM.Library.Events;
using Sydalin.DAM.Library.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.MVVM.DataModels;
using DBCoreWinWrapper;

namespace Sydalin.DAM.Library.ViewModels
{
	/// <summary>
	/// Init runs inside this base constructor, so any override it reaches
	/// (GetChildrenCollectionView) runs before a derived constructor body has set its own fields.
	/// </summary>
	public abstract class NodeViewModel : ObservableItem, ILibraryTreeViewItem
	{
		private bool _isVisible = true;
		private bool _isSelected;
		private bool _isExpanded;
		private bool _isAccessible;
		private string _caption;
		private bool _isCaptionEditing;
		private int _imagesCount;
		/// <summary>
		/// Mutable backing list; callers only see it through the read-only Children wrapper, so
		/// adds and removes must go through AddChild, RemoveChild or DeleteChildNode.
		/// </summary>
		protected readonly ObservableCollection<NodeViewModel> _children;

		private ObservableCollection<ICommonMenuItem> _contextMenuItems;
		private DelegateCommand<string> _categoryNameChangeCommand;
		private DelegateCommand _deleteFolderCommand;
		private DelegateCommand _changeIsExpandedPropertyCommand;
		private DelegateCommand _renameNodeCommand;
		private DelegateCommand<DragEventArgs> _itemsDroppedCommand;
		private bool _isDropAllowed;
		private DelegateCommand _addToShortcutsCommand;
		private bool _isContextMenuVisible;

		public virtual bool IsRoot => false;
		protected NodeCommandManager NodeCommands { get; private set; }

		public DelegateCommand<string> CategoryNameChangeCommand
			=> _categoryNameChangeCommand ??= new DelegateCommand<string>(ChangeCategoryNameCommandExecute);

		/// <summary>
		/// Built lazily by the derived class; RefreshMenuItemsCollection clears the cache so the
		/// next read rebuilds it.
		/// </summary>
		public ObservableCollection<ICommonMenuItem> ContextMenuItems
			=> _contextMenuItems ??= GetContextMenuItems();

		public DelegateCommand DeleteFolderCommand =>
			_deleteFolderCommand ??= new DelegateCommand(DeleteNodeCommandExecute);

		protected DelegateCommand RenameNodeCommand
			=> _renameNodeCommand ??= new DelegateCommand(RenameNodeCommandExecute, RenameNodeCommandCanExecute);

		protected DelegateCommand AddToShortcutsCommand => _addToShortcutsCommand ??= new DelegateCommand(AddToShortcutsExecute);

		public DelegateCommand<DragEventArgs> ItemsDroppedCommand
			=> _itemsDroppedCommand ??= new DelegateCommand<DragEventArgs>(ItemsDroppedCommandExecute);

		public DelegateCommand ChangeIsExpandedPropertyCommand
			=> _changeIsExpandedPropertyCommand ??= new DelegateCommand(ChangeIsExpandedPropertyCommandExecute);

		public CatalogNodeModel Model { get; }

		protected NodeViewModel Parent { get; set; }

		public bool NodeIsEmpty => ImagesCount == 0;

		public bool CanBeHidden => Model?.CanBeHidden ?? false;

		public virtual bool IsVisible
		{
			get => _isVisible;

			// The non-short-circuit OR means showing (value true) is always allowed, while hiding
			// needs CanBeHidden; e.g. CanBeHidden false with value false is ignored.
			set
			{
				if (_isVisible != value && CanBeHidden | value)
				{
					_isVisible = value;
					RaisePropertyChanged(nameof(IsVisible));
					VisibilityChanged?.Invoke(value);
				}
			}
		}

		public int ImagesCount
		{
			// Queries the model on every read and keeps no cached count; RefreshImagesCount only
			// raises change notifications so bindings read it again.
			get
			{
				_imagesCount = Model?.GetImagesCount() ?? 0;
				return _imagesCount;
			}
		}

		public bool IsCaptionEditing
		{
			get => _isCaptionEditing;

			set
			{
				_isCaptionEditing = value;
				RaisePropertyChanged(nameof(IsCaptionEditing));
			}
		}

		public event Action<bool> VisibilityChanged;

		public ICollectionView ChildrenCollectionView { get; private set; }

		public ReadOnlyObservableCollection<NodeViewModel> Children { get; }

		public long Id => Model.Id;

		public string Name => Model.Name;

		public string Caption
		{
			get => _caption;
			set
			{
				if (_caption != value)
				{
					_caption = value;
					RaisePropertyChanged(nameof(Caption));
				}
			}
		}

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				// Writes are silently ignored on nodes whose IsSelectable is false.
				if (_isSelected != value && IsSelectable)
				{
					_isSelected = value;
					RaisePropertyChanged(nameof(IsSelected));
				}
			}
		}

		public virtual bool IsSelectable => true;

		public virtual bool CanCreateCollection => true;

		public bool IsAccessible
		{
			get => _isAccessible;
			protected set
			{
				_isAccessible = value;
				RaisePropertyChanged(nameof(IsAccessible));
			}
		}

		public bool IsDropAllowed
		{
			get => _isDropAllowed;
			protected set
			{
				if (_isDropAllowed != value)
				{
					_isDropAllowed = value;
					RaisePropertyChanged(nameof(IsDropAllowed));
				}
			}
		}

		public bool IsExpanded
		{
			get => _isExpanded;

			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					RaisePropertyChanged(nameof(IsExpanded));
				}
			}
		}

		public bool IsContextMenuVisible
		{
			get => _isContextMenuVisible;
			set
			{
				if (_isContextMenuVisible != value)
				{
					_isContextMenuVisible = value;
					RaisePropertyChanged(nameof(IsContextMenuVisible));
				}
			}
		}

		public bool IsParentRoot => Model.IsParentRoot;

		protected NodeViewModel(CatalogNodeModel model, NodeViewModel parent)
		{
			// IsDropAllowed is read from the parameter because Model is not assigned until the
			// next line; Model and Parent must be set before Init, which dereferences Model.
			IsAccessible = true;
			IsDropAllowed = model.GetIsDropAllowed();
			Model = model;
			Parent = parent;
			_children = new ObservableCollection<NodeViewModel>();
			Children = new ReadOnlyObservableCollection<NodeViewModel>(_children);

			Init();
		}

		private void Init()
		{
			// NodeCommands comes from the global mediator container and is used later by
			// DeleteChildNode to select a sibling.
			var damMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
			NodeCommands = damMediator.NodeCommands;

			SubscribeModelEvents();

			ChildrenCollectionView = GetChildrenCollectionView();
			Caption = Model.Name;
			IsVisible = Model.IsVisible;

			// A model that starts out selected publishes the selection events during construction.
			if (!IsSelected && Model.IsSelected)
			{
				Select();
			}
		}

		private void SubscribeModelEvents()
		{
			Model.NodeSelected += OnNodeSelected;
			Model.ImagesCountUpdated += OnImagesCountUpdated;
			// Both the rename-start and rename-done events feed the same handler, so Caption
			// follows the name at each stage.
			Model.NodeRenameOperationStarted += OnNodeNameChanged;
			Model.NodeRenameStarted += OnNodeRenameStarted;
			Model.NodeRenamed += OnNodeNameChanged;
			Model.ParentChanged += OnParentChanged;
			Model.VisibilityChanged += OnVisibilityChanged;
		}

		protected virtual void UnsubscribeModelEvents()
		{
			Model.NodeSelected -= OnNodeSelected;
			Model.ImagesCountUpdated -= OnImagesCountUpdated;
			Model.NodeRenameOperationStarted -= OnNodeNameChanged;
			Model.NodeRenameStarted -= OnNodeRenameStarted;
			Model.NodeRenamed -= OnNodeNameChanged;
			Model.ParentChanged -= OnParentChanged;
			Model.VisibilityChanged -= OnVisibilityChanged;
		}

		private void OnNodeSelected() => Select();

		protected virtual ICollectionView GetChildrenCollectionView()
		{
			return CollectionViewSource.GetDefaultView(Children);
		}

		protected void OnNodeNameChanged(string name)
		{
			Caption = name;
		}

		protected virtual void OnParentChanged(CatalogNodeModel newParentNodeModel)
		{
			RefreshImagesCount();
		}

		protected virtual void OnVisibilityChanged(bool isVisible)
		{
			if (IsVisible != isVisible)
			{
				IsVisible = isVisible;
			}
		}

        /// <summary>
        /// Expands every ancestor but leaves this node's own IsExpanded unchanged.
        /// </summary>
        public void ExpandParentNodes() => Parent?.ExpandNode();

		private void ExpandNode()
		{
			IsExpanded = true;
			Parent?.ExpandNode();
		}

		public void Show() => ChangeVisibility(true);

		public void Hide() => ChangeVisibility(false);

		/// <summary>
		/// Only asks the model to change; IsVisible itself is updated when the model raises
		/// VisibilityChanged, which OnVisibilityChanged handles.
		/// </summary>
		private void ChangeVisibility(bool isVisible)
		{
			if (IsVisible != isVisible)
			{
				Model.ChangeVisibility(isVisible);
			}
		}

		/// <summary>
		/// Detaches from the parent's list first, so the parent can choose a replacement selection,
		/// then removes the model.
		/// </summary>
		protected virtual void Delete()
		{
			Parent?.DeleteChildNode(this);
			Model.Remove();
		}

		private void OnImagesCountUpdated() => RefreshImagesCount();

		private void RaiseGalleryImagesRemoved(IReadOnlyCollection<IDAMImageModel> imageModels)
		{
			if (IsSelected)
			{
				Model.RaiseGalleryImagesRemoved(imageModels);
			}
			else
			{
				Parent?.RaiseGalleryImagesRemoved(imageModels);
			}
		}

		private void Select()
		{
			// Publishes both this view model and its model, so listeners of either event learn of
			// the new selection.
			Logics.EventContainer.EventInstance.EventAggregator.GetEvent<SelectedFolderViewModelChanged>().Publish(this);
			Logics.EventContainer.EventInstance.EventAggregator.GetEvent<SelectedNodeModelChanged>().Publish(Model);
		}

		internal void DeleteChildNode(NodeViewModel nodeViewModel)
		{
			int childNodeIndex = _children.IndexOf(nodeViewModel);
			if (childNodeIndex >= 0)
			{
				int childNodesCount = _children.Count;
				// A selected child with siblings hands selection to the next sibling, or to the
				// previous one when it is last; e.g. with 3 children, deleting selected index 2
				// gives nextIndex 3, which equals the count, so index 1 is selected.
				if (nodeViewModel.IsSelected && childNodesCount > 1)
				{
					int nextIndex = childNodeIndex + 1;
					if (nextIndex == childNodesCount)
					{
						nextIndex = childNodeIndex - 1;
					}
					var next = _children[nextIndex];
					next.IsSelected = true;
					NodeCommands.SelectNode.Execute(next.Model);
				}
				else if (nodeViewModel.IsSelected && IsRoot && childNodesCount == 1)
				{
					//when the last child node was deleted
					Model.NavigateAllPhotosCollection();
				}

				// A node not found in the list (index -1) leaves the list and selection untouched.
				_children.Remove(nodeViewModel);
			}
		}

		public virtual void AddChild(NodeViewModel viewModel, bool refreshImagesCount)
		{
			_children.Add(viewModel);
			if (refreshImagesCount)
			{
				RefreshImagesCount();
			}
		}

		public void RemoveChild(NodeViewModel viewModel, bool refreshImagesCount)
		{
			// The refresh happens only when something was actually removed.
			if (_children.Remove(viewModel) && refreshImagesCount)
			{
				RefreshImagesCount();
			}
		}

		protected virtual void RefreshImagesCount()
		{
			RaisePropertyChanged(nameof(ImagesCount));
			RaisePropertyChanged(nameof(NodeIsEmpty));
		}

		private void DeleteNodeCommandExecute() => Delete();

		private void ChangeIsExpandedPropertyCommandExecute() => IsExpanded = !IsExpanded;

		protected void RenameNodeCommandExecute() => Model.StartEditName();

		private void AddToShortcutsExecute() => Model.AddToShortcuts(null);

		protected virtual bool RenameNodeCommandCanExecute() => true;

		protected void RefreshMenuItemsCollection()
		{
			// Dropping the cache and raising the change makes bindings read ContextMenuItems
			// again, which rebuilds it through GetContextMenuItems.
			_contextMenuItems = null;
			RaisePropertyChanged(nameof(ContextMenuItems));
		}

		protected abstract ObservableCollection<ICommonMenuItem> GetContextMenuItems();

		internal abstract void PopulateWithChildNodes(NodeViewModel parentNode);

		private void ChangeCategoryNameCommandExecute(string newName)
		{
			// Leaves edit mode at once and starts the rename without awaiting it; Caption changes
			// when the model raises NodeRenamed.
			IsCaptionEditing = false;
			Model.RenameAsync(newName?.Trim()).DontAwait();
		}

		/// <summary>
		/// Opens the caption editor when the model reports a rename start, as
		/// RenameNodeCommandExecute triggers through StartEditName.
		/// </summary>
		private void OnNodeRenameStarted() => IsCaptionEditing = true;

		private void ItemsDroppedCommandExecute(DragEventArgs arg)
		{
			// Drops without data are ignored; otherwise the derived check runs before the derived
			// handler.
			if (arg.Data != null && CanItemsDroppedCommandExecute(arg.Data))
			{
				ItemsDroppedCommandExecute(arg.Data);
			}
		}

		protected abstract bool CanItemsDroppedCommandExecute(IDataObject data);

		protected abstract void ItemsDroppedCommandExecute(IDataObject data);
	}
}
