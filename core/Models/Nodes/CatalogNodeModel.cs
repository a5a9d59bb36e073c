/*
 * The base node of the catalog tree. Each node keeps its parent, an ordered child list and its own
 * image list, and raises the events that views follow for selection, renaming, visibility, removal
 * and count changes. The base versions count only the node's own images, refuse drops and renames,
 * and ignore bindings; subclasses override these. AddChild and MoveTo set Parent together with the
 * child lists, while Detach leaves Parent set. Count refreshes are sent along GetBranch, so
 * ancestors update as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.ResultArgs;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A node of the catalog tree. Events are raised on the thread that made the change.
    /// </summary>
    public abstract class CatalogNodeModel
    {
        /// <summary>
        /// A counter for generated ids, shared by all node types; Interlocked.Increment keeps each
        /// generated id distinct even when nodes are made on several threads.
        /// </summary>
        private static long _lastId;

        /// <summary>
        /// An id of 0 takes the next one from the counter, so a later node has a higher id.
        /// </summary>
        protected CatalogNodeModel(NodeManager manager, string name, long id = 0)
        {
            Manager = manager;
            Name = name;
            Id = id == 0 ? Interlocked.Increment(ref _lastId) : id;
        }

        public event Action NodeSelected;
        public event Action ImagesCountUpdated;
        public event Action<string> NodeRenameOperationStarted;
        public event Action NodeRenameStarted;
        public event Action<string> NodeRenamed;
        public event Action<CatalogNodeModel> ParentChanged;
        public event Action<bool> VisibilityChanged;
        public event Action<NodeRemovedArgs> NodeRemoved;
        public event Action<IEnumerable<CatalogNodeModel>> ChildrenAdded;
        public event Action<IReadOnlyCollection<IDAMImageModel>> GalleryImagesRemoved;

        public long Id { get; }

        public virtual string Name { get; protected set; }

        public abstract NodeTypeEnum NodeType { get; }

        public CatalogNodeModel Parent { get; private set; }

        public bool IsParentRoot => Parent?.IsRoot ?? false;

        public bool IsVisible { get; private set; } = true;

        public bool CanBeHidden { get; internal set; }

        public bool IsSelected { get; internal set; }

        public IReadOnlyList<CatalogNodeModel> Children => ChildList;

        public virtual IReadOnlyCollection<IDAMImageModel> Images => ImageList;

        internal bool IsRoot { get; set; }

        internal NodeManager Manager { get; }

        internal List<CatalogNodeModel> ChildList { get; } = new List<CatalogNodeModel>();

        internal List<IDAMImageModel> ImageList { get; } = new List<IDAMImageModel>();

        internal UserShortcutNodeModel Shortcut { get; set; }

        public virtual int GetImagesCount() => ImageList.Count;

        public virtual bool GetIsDropAllowed() => false;

        public void ChangeVisibility(bool isVisible)
        {
            // Showing is always allowed, and hiding is allowed only when CanBeHidden is set. A
            // refused hide changes nothing and raises no event.
            if (CanBeHidden || isVisible)
            {
                IsVisible = isVisible;
                VisibilityChanged?.Invoke(isVisible);
            }
        }

        public void StartEditName() => NodeRenameStarted?.Invoke();

        /// <summary>
        /// A blank or unchanged name changes nothing. NodeRenamed is raised either way, with the
        /// name now in force.
        /// </summary>
        public async Task<RenameResultArgs> RenameAsync(string name)
        {
            // The short-circuit order matters: TryRenameAsync, with any disk work a subclass does,
            // runs only for a non-blank name that differs from the current one.
            bool isRenamed = !string.IsNullOrWhiteSpace(name) && name != Name && await TryRenameAsync(name);
            NodeRenamed?.Invoke(Name);
            return new RenameResultArgs(isRenamed);
        }

        public void Select() => Manager.NodeNavigator.SetCurrentNode(this, true);

        public void NavigateAllPhotosCollection() => Manager.GetSmartFilterModel(DefaultSmartFiltersEnum.AllPhotos).Select();

        public void Remove()
        {
            Detach();
            // Parent is read after Detach, which works because Detach keeps it; the former parent
            // and all its ancestors refresh their counts.
            NodeManager.RaiseImagesCountUpdated(Parent.GetBranch());
        }

        public void AddToShortcuts(FavoriteAlias place) => Manager.Favorites.AddShortcut(this, place);

        public void RemoveFromShortcuts()
        {
            var shortcut = this as UserShortcutNodeModel ?? Shortcut;
            if (shortcut != null)
            {
                Manager.Favorites.RemoveShortcut(shortcut);
            }
        }

        public virtual Task BindImagesToNodeAsync(IReadOnlyCollection<IDAMImageModel> images) => Task.CompletedTask;

        public virtual void CreateChildNode()
        {
        }

        public void RaiseGalleryImagesRemoved(IReadOnlyCollection<IDAMImageModel> images) => GalleryImagesRemoved?.Invoke(images);

        protected virtual Task<bool> TryRenameAsync(string name) => Task.FromResult(false);

        /// <summary>
        /// Adds the node's own images to each child's GetImagesCount, which recurses through
        /// subclasses that use this too. For example, 3 own images and children reporting 2 and 5
        /// give 10.
        /// </summary>
        protected int GetImagesCountWithChildren() => ImageList.Count + ChildList.Sum(child => child.GetImagesCount());

        protected void RaiseNodeRenameOperationStarted(string name) => NodeRenameOperationStarted?.Invoke(name);

        protected void MoveTo(CatalogNodeModel parent)
        {
            // The node leaves the old list before AddChild sets the new Parent, so it is never
            // listed under both parents.
            Parent.ChildList.Remove(this);
            parent.AddChild(this);
            ParentChanged?.Invoke(parent);
        }

        internal void AddChild(CatalogNodeModel child)
        {
            child.Parent = this;
            ChildList.Add(child);
        }

        /// <summary>
        /// Takes the node out of its parent and drops the shortcuts of its subtree. Parent stays
        /// set, so that listeners can still tell where the node was.
        /// </summary>
        internal void Detach()
        {
            Parent.ChildList.Remove(this);
            // Covers this node and every descendant, so that no shortcut is left pointing into a
            // removed subtree.
            foreach (var node in GetSubtree())
            {
                node.RemoveFromShortcuts();
            }

            // Count refreshes are left to the caller, as Remove and
            // FolderNodeModel.RemoveFromCatalog do after this.
            NodeRemoved?.Invoke(new NodeRemovedArgs(true));
        }

        internal bool AddImages(IEnumerable<IDAMImageModel> images)
        {
            // Seeding the set with the images already held makes held.Add true only for new ones,
            // which also drops duplicates within the input. For example, holding {a, b} and adding
            // [b, c, c] appends only c and returns true.
            var held = new HashSet<IDAMImageModel>(ImageList);
            int count = ImageList.Count;
            ImageList.AddRange(images.Where(held.Add));
            return ImageList.Count > count;
        }

        internal bool RemoveImages(ISet<IDAMImageModel> images) => ImageList.RemoveAll(images.Contains) > 0;

        /// <summary>
        /// A pre-order walk: the node first, then each child's subtree in ChildList order. It is
        /// evaluated lazily, as enumeration proceeds.
        /// </summary>
        internal IEnumerable<CatalogNodeModel> GetSubtree() => ChildList.SelectMany(child => child.GetSubtree()).Prepend(this);

        /// <summary>
        /// The node and its ancestors.
        /// </summary>
        internal IEnumerable<CatalogNodeModel> GetBranch()
        {
            // Follows Parent links up to a node whose Parent is null. A detached node still yields
            // its former ancestors.
            for (var node = this; node != null; node = node.Parent)
            {
                yield return node;
            }
        }

        internal void RaiseNodeSelected() => NodeSelected?.Invoke();

        internal void RaiseImagesCountUpdated() => ImagesCountUpdated?.Invoke();

        internal void RaiseChildrenAdded(IEnumerable<CatalogNodeModel> children) => ChildrenAdded?.Invoke(children);
    }
}
