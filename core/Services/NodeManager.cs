/*
 * Builds and holds the catalog. Initialize reads the JSON file, loads each listed folder from
 * disk, and rebuilds the albums from their stored paths. Smart filters are made on first request
 * and then kept, each filled from the catalog's image set at that time. AddToCatalog and
 * RemoveFromCatalog keep that set, the filters already made and the albums in step. They collect
 * every node whose count changed, so that each one raises ImagesCountUpdated once. AllPhotos and
 * OnThisDay group their images into year, month and day nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Common.Core.Helpers;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Services
{
    /// <summary>
    /// Holds the catalog read from its file: the roots, the smart filters and the catalog's images.
    /// Changes stay in memory. Images that enter or leave the catalog are added to, or removed from,
    /// the filters and albums here.
    /// </summary>
    public class NodeManager : INodeManager
    {
        /// <summary>
        /// Thirty days in seconds: 30 × 24 × 60 × 60 = 2,592,000.
        /// </summary>
        private const double RecentEditsSeconds = 30 * 24 * 60 * 60;

        private static readonly Dictionary<DefaultSmartFiltersEnum, string> SmartFilterNames = new Dictionary<DefaultSmartFiltersEnum, string>
        {
            [DefaultSmartFiltersEnum.AllPhotos] = "All Photos",
            [DefaultSmartFiltersEnum.OnThisDay] = "On This Day",
            [DefaultSmartFiltersEnum.Search] = "Search",
            [DefaultSmartFiltersEnum.LRTrash] = "Trash",
            [DefaultSmartFiltersEnum.SFPicked] = "Picked",
            [DefaultSmartFiltersEnum.RecentAdded] = "Recently Added",
            [DefaultSmartFiltersEnum.RecentEdits] = "Recent Edits",
            [DefaultSmartFiltersEnum.OpenInSydalin] = "Opened Images",
            [DefaultSmartFiltersEnum.LostEdits] = "Lost Edits"
        };

        /// <summary>
        /// Groups made under Recent Edits. AddToSmartFilter adds recent images only to the Recent
        /// Edits node itself, not to these groups.
        /// </summary>
        private static readonly (string Identifier, string Name)[] RecentEditsGroups =
        {
            ("recent_edits_today", "Today"),
            ("recent_edits_yesterday", "Yesterday"),
            ("recent_edits_week", "Last 7 Days"),
            ("recent_edits_month", "Last 30 Days")
        };

        private readonly string _catalogPath;
        private readonly Dictionary<DefaultSmartFiltersEnum, SmartFilterNodeModel> _smartFilters = new Dictionary<DefaultSmartFiltersEnum, SmartFilterNodeModel>();
        /// <summary>
        /// Each catalog image once; a newly made filter is filled from this set.
        /// </summary>
        private readonly HashSet<IDAMImageModel> _catalogImages = new HashSet<IDAMImageModel>();

        public NodeManager(string catalogPath)
        {
            _catalogPath = catalogPath;
            RootFolder = new FolderNodeModel(this, null) { IsRoot = true };
            RootCollection = new CollectionNodeModel(this, "Albums") { IsRoot = true };
        }

        public event Action RootNodesInitialized;

        public FolderNodeModel RootFolder { get; }

        public CollectionNodeModel RootCollection { get; }

        public NodeNavigator NodeNavigator { get; } = new NodeNavigator();

        internal RootFavoritesNodeModel Favorites => (RootFavoritesNodeModel) GetSmartFilterModel(DefaultSmartFiltersEnum.Shortcuts);

        /// <summary>
        /// The folder tree is read before RootNodesInitialized, because the Folders root builds its
        /// children at once. The albums follow level by level, each level announced on its parent.
        /// </summary>
        public void Initialize()
        {
            var catalog = JsonSerializer.Deserialize<CatalogFile>(File.ReadAllText(_catalogPath));
            // A path already in the tree, compared without regard to case, is skipped. A repeated
            // entry, or a folder already read as the subfolder of an earlier one, is therefore not
            // loaded twice.
            foreach (var path in catalog.Folders.Where(path => FindFolder(path) == null))
            {
                var folder = new FolderNodeModel(this, path);
                RootFolder.AddChild(folder);
                _catalogImages.UnionWith(folder.ReadFromDisk());
            }

            RootNodesInitialized?.Invoke();

            // Album entries store file paths, and this index maps them back to the shared image
            // objects without regard to case. TryAdd keeps the first image when two have the same
            // path.
            var imagesByPath = new Dictionary<string, DAMImageModel>(StringComparer.OrdinalIgnoreCase);
            foreach (DAMImageModel image in _catalogImages)
            {
                imagesByPath.TryAdd(image.FilePath, image);
            }

            // Breadth-first: each pass builds all albums of one depth, and their child entries
            // form the next pass. A parent is therefore announced with its children before any
            // grandchildren exist.
            var level = new List<(CatalogNodeModel Parent, List<CatalogFile.AlbumEntry> Entries)> { (RootCollection, catalog.Albums) };
            // Ends after a pass that made no album, since every album adds one entry list,
            // possibly empty, to the next pass.
            while (level.Count > 0)
            {
                var nextLevel = new List<(CatalogNodeModel Parent, List<CatalogFile.AlbumEntry> Entries)>();
                foreach (var (parent, entries) in level)
                {
                    var albums = new List<CatalogNodeModel>();
                    foreach (var entry in entries)
                    {
                        var album = new CollectionNodeModel(this, entry.Name);
                        // Paths that match no loaded image are dropped, so an album keeps only
                        // images that were read from a listed folder.
                        album.AddImages(entry.Images.Where(imagesByPath.ContainsKey).Select(path => imagesByPath[path]));
                        parent.AddChild(album);
                        albums.Add(album);
                        nextLevel.Add((album, entry.Albums));
                    }

                    parent.RaiseChildrenAdded(albums);
                }

                level = nextLevel;
            }
        }

        /// <summary>
        /// Each filter is made once, holding what the catalog has for it then. The fixed filters are
        /// listed under Shortcuts in the order in which they are first asked for.
        /// </summary>
        public SmartFilterNodeModel GetSmartFilterModel(DefaultSmartFiltersEnum type)
        {
            if (_smartFilters.TryGetValue(type, out var filter))
            {
                return filter;
            }

            // Shortcuts is the root that holds the other filters, so it is not ordered, not
            // filled, and not added under itself.
            if (type == DefaultSmartFiltersEnum.Shortcuts)
            {
                filter = new RootFavoritesNodeModel(this);
                _smartFilters.Add(type, filter);
                return filter;
            }

            // Fixed filters can be hidden; user shortcuts and the Shortcuts root cannot.
            filter = new SmartFilterNodeModel(this, type, SmartFilterNames[type]) { CanBeHidden = true };
            _smartFilters.Add(type, filter);
            // Counts the filters made so far apart from Shortcuts, this one included. The first
            // fixed filter gets 1, the second 2, and so on.
            filter.Order = _smartFilters.Keys.Count(key => key != DefaultSmartFiltersEnum.Shortcuts);
            Favorites.AddChild(filter);
            if (type == DefaultSmartFiltersEnum.RecentEdits)
            {
                foreach (var (identifier, name) in RecentEditsGroups)
                {
                    filter.AddChild(new SmartFilterNodeModel(this, type, name, identifier));
                }
            }

            // The changed list is thrown away, so filling a new filter raises no
            // ImagesCountUpdated. New calendar nodes are still announced through ChildrenAdded.
            AddToSmartFilter(filter, _catalogImages.ToList(), false, new List<CatalogNodeModel>());
            return filter;
        }

        internal static void RaiseImagesCountUpdated(IEnumerable<CatalogNodeModel> nodes)
        {
            foreach (var node in nodes.Distinct().ToList())
            {
                node.RaiseImagesCountUpdated();
            }
        }

        internal FolderNodeModel FindFolder(string path)
        {
            return RootFolder.GetSubtree().OfType<FolderNodeModel>()
                .FirstOrDefault(folder => string.Equals(folder.FolderPathModel.Path, path, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The changed nodes, and every filter node whose count changed, raise ImagesCountUpdated.
        /// </summary>
        internal void AddToCatalog(IReadOnlyCollection<IDAMImageModel> images, bool isImport, IEnumerable<CatalogNodeModel> changedNodes)
        {
            _catalogImages.UnionWith(images);
            var changed = changedNodes.ToList();
            foreach (var filter in _smartFilters.Values.ToList())
            {
                AddToSmartFilter(filter, images, isImport, changed);
            }

            RaiseImagesCountUpdated(changed);
        }

        /// <summary>
        /// Takes the images out of the filters and albums. A calendar node or an import that becomes
        /// empty is detached.
        /// </summary>
        internal void RemoveFromCatalog(IReadOnlyCollection<IDAMImageModel> images, IEnumerable<CatalogNodeModel> changedNodes)
        {
            var removed = new HashSet<IDAMImageModel>(images);
            _catalogImages.ExceptWith(removed);
            var changed = changedNodes.ToList();
            // Visits every node under Shortcuts and Albums; folders are left to the caller. ToList
            // is needed because Detach changes child lists during the loop.
            foreach (var node in new CatalogNodeModel[] { Favorites, RootCollection }.SelectMany(root => root.GetSubtree()).ToList())
            {
                if (!node.RemoveImages(removed))
                {
                    continue;
                }

                // An emptied calendar or import node is detached rather than refreshed. For
                // example, removing the only image of a day detaches that day node, while the
                // month above it, which still has other images, is refreshed because it lost the
                // image too.
                if (node.ImageList.Count == 0 && (node is CalendarNodeModel || node is RecentImportNodeModel))
                {
                    node.Detach();
                    (node as RecentImportNodeModel)?.RaiseRecentImportNodeRemoved();
                }
                else
                {
                    changed.AddRange(node.GetBranch());
                }
            }

            RaiseImagesCountUpdated(changed);
        }

        private void AddToSmartFilter(SmartFilterNodeModel filter, IReadOnlyCollection<IDAMImageModel> images, bool isImport, List<CatalogNodeModel> changed)
        {
            // Read once per call, so On This Day compares images against the date at the time they
            // are added.
            var today = DateTime.Today;
            var datedImages = images.OfType<DAMImageModel>();
            switch (filter.SmartFilterType)
            {
                case DefaultSmartFiltersEnum.AllPhotos:
                    AddToCalendar(filter, datedImages.ToList(), 0, 3, false, changed);
                    break;
                case DefaultSmartFiltersEnum.OnThisDay:
                    // Images from an earlier year on today's month and day, filed by year only
                    // (depth 1). An image from the current year on the same day is left out.
                    var onThisDay = datedImages.Where(image => image.Date.Month == today.Month && image.Date.Day == today.Day && image.Date.Year < today.Year);
                    AddToCalendar(filter, onThisDay.ToList(), 0, 1, false, changed);
                    break;
                case DefaultSmartFiltersEnum.RecentEdits:
                    long now = DateTimeHelper.GetUnixTimeSeconds(DateTime.Now);
                    // Compares the file's last write time with the current clock. An image written
                    // 10 days ago (864,000 s) is included; one written 31 days ago is not.
                    if (filter.AddImages(images.Where(image => now - image.LastEditTimestamp < RecentEditsSeconds)))
                    {
                        changed.Add(filter);
                    }
                    break;
                // Only a non-empty import makes a node. Filling a new filter and LocateFolder both
                // pass isImport false, so they add nothing here.
                case DefaultSmartFiltersEnum.RecentAdded when isImport && images.Count > 0:
                    // Named by the current time in the culture's short general format ("g").
                    var import = new RecentImportNodeModel(this, DateTime.Now.ToString("g"));
                    import.AddImages(images);
                    filter.AddChild(import);
                    filter.AddImages(images);
                    changed.Add(filter);
                    filter.RaiseChildrenAdded(new[] { import });
                    break;
            }
        }

        /// <summary>
        /// Files the images into the node and into its calendar levels, year, month and day, down to
        /// depth levels. A new level is announced only where it is the topmost new one, and by then
        /// it holds the levels below it.
        /// </summary>
        private void AddToCalendar(CatalogNodeModel node, IReadOnlyCollection<DAMImageModel> images, int level, int depth, bool isNew, List<CatalogNodeModel> changed)
        {
            // A new node is not marked changed, because it reaches listeners through ChildrenAdded
            // on its topmost new ancestor.
            if (node.AddImages(images) && !isNew)
            {
                changed.Add(node);
            }

            // With depth 3, level 0 groups by year under the filter, level 1 by yyyyMM under each
            // year, and level 2 by yyyyMMdd under each month. Level 3 only adds the images to the
            // day node.
            if (level == depth)
            {
                return;
            }

            var newNodes = new List<CatalogNodeModel>();
            foreach (var group in images.GroupBy(image => CalendarNodeModel.GetId(image.Date, level)))
            {
                var child = node.ChildList.FirstOrDefault(calendarNode => calendarNode.Id == group.Key);
                if (child == null)
                {
                    child = new CalendarNodeModel(this, group.First().Date, level);
                    node.AddChild(child);
                    newNodes.Add(child);
                }

                // isNew is passed down, so nodes below a new one are neither marked changed nor
                // announced on their own.
                AddToCalendar(child, group.ToList(), level + 1, depth, isNew || newNodes.Contains(child), changed);
            }

            if (!isNew && newNodes.Count > 0)
            {
                node.RaiseChildrenAdded(newNodes);
            }
        }
    }
}
