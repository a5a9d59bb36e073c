/*
 * Contract the tree behaviors use for selection, selectability and expanding a node's ancestors.
 */
namespace Sydalin.DAM.Library.Interfaces
{
    public interface ILibraryTreeViewItem
    {
        bool IsRoot { get; }
        bool IsSelected { get; set; }
        bool IsSelectable { get; }
        bool IsExpanded { get; set; }
        void ExpandParentNodes();
    }
}
