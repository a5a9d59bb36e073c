/*
 * Four IComparer implementations for sorting tree node view models: by caption under the current
 * culture, by Id ascending, by Id descending (operands swapped), and shortcut nodes by their Order
 * value.
 */
using System;
using System.Collections.Generic;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Library.ViewModels;
using Sydalin.DAM.Library.ViewModels.Shortcuts;

namespace Sydalin.DAM.Library.NodeComparators
{
    public class CatalogNodeByCaptionComparer : IComparer<NodeViewModel>
    {
        public int Compare(NodeViewModel x, NodeViewModel y)
        {
            if (x != null && y != null)
            {
                return String.Compare(x.Caption, y.Caption, StringComparison.CurrentCulture);
            }

            // If either argument is null, the result is -1, so x sorts before y.
            return -1;
        }
    }

    public class CatalogNodeByIdAscendingComparer : IComparer<NodeViewModel>
    {
        public int Compare(NodeViewModel x, NodeViewModel y)
        {
            if (x != null && y != null)
            {
                return x.Id.CompareTo(y.Id);
            }

            return -1;
        }
    }

    public class CatalogNodeByIdDescendingComparer : IComparer<NodeViewModel>
    {
        public int Compare(NodeViewModel x, NodeViewModel y)
        {
            if (x != null && y != null)
            {
                // Operands are swapped, so for Ids 3 and 7 the result is positive and 7 sorts
                // first.
                return y.Id.CompareTo(x.Id);
            }

            return -1;
        }
    }

    public class ShortcutNodeComparer : IComparer<NodeViewModel>
    {
        public int Compare(NodeViewModel x, NodeViewModel y)
        {
            // The Order comparison applies only when both nodes are shortcut view models; any
            // other pair returns -1.
            if (x is ShortcutNodeViewModel xShortcut && y is ShortcutNodeViewModel yShortcut)
            {
                return xShortcut.Order.CompareTo(yShortcut.Order);
            }

            return -1;
        }
    }
}
