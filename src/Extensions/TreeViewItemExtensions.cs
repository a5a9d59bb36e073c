/*
 * Computes how deeply a TreeViewItem is nested by walking up the visual tree, one item level at a
 * time. A top-level item has depth 0. The item must sit under a TreeView in the visual tree for
 * the upward walk to stop.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Sydalin.DAM.Library.Extensions
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            var depth = 0;
            TreeViewItem parent;

            // The break means the loop body runs at most once; the depth is one more than the
            // parent item's depth, found by recursion. For example, item → TreeViewItem → TreeView
            // gives 0 + 1 = 1.
            while ((parent = GetParent(item)) != null)
            {
                depth = parent.GetDepth() + 1;
                break;
            }

            return depth;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);

            // Skips the visuals between item levels, such as presenters and panels, until an item
            // or the TreeView itself is reached. Reaching the TreeView yields null, which ends the
            // recursion.
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
