using System;
using System.Linq;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// The Shortcuts root. Its children are the fixed filters and the user shortcuts, placed by Order.
    /// </summary>
    public class RootFavoritesNodeModel : SmartFilterNodeModel
    {
        internal RootFavoritesNodeModel(NodeManager manager)
            : base(manager, DefaultSmartFiltersEnum.Shortcuts, "Shortcuts")
        {
            IsRoot = true;
        }

        public event Action<UserShortcutNodeModel> ShortcutAdded;
        public event Action<CatalogNodeModel> ShortcutRemoved;
        public event Action ChildrenOrderChanged;

        /// <summary>
        /// A node has at most one user shortcut. It goes just before the place's shortcut, or last
        /// with no place; a shortcut that exists already moves there.
        /// </summary>
        internal void AddShortcut(CatalogNodeModel node, FavoriteAlias place)
        {
            var shortcut = node as UserShortcutNodeModel ?? node.Shortcut;
            var orders = ChildList.OfType<SmartFilterNodeModel>().Where(child => child != shortcut).Select(child => child.Order).ToList();
            float order = place == null
                ? orders.DefaultIfEmpty(0).Max() + 1
                : (orders.Where(other => other < place.Order).DefaultIfEmpty(0).Max() + place.Order) / 2;

            if (shortcut != null)
            {
                shortcut.Order = order;
                ChildrenOrderChanged?.Invoke();
                return;
            }

            shortcut = new UserShortcutNodeModel(Manager, node) { Order = order };
            node.Shortcut = shortcut;
            AddChild(shortcut);
            ShortcutAdded?.Invoke(shortcut);
        }

        internal void RemoveShortcut(UserShortcutNodeModel shortcut)
        {
            ChildList.Remove(shortcut);
            shortcut.OriginalModel.Shortcut = null;
            ShortcutRemoved?.Invoke(shortcut);
        }
    }
}
