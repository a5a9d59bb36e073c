using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Library.ViewModels;

namespace Sydalin.DAM.Library.Styles
{
    /// <summary>
    /// Interaction logic for TreeViewStyle.xaml
    /// </summary>
    public partial class TreeViewStyle : ResourceDictionary
    {
        /// <summary>
        /// The innermost item runs the drop, which then goes no further up the tree.
        /// </summary>
        private void OnTreeViewItemDrop(object sender, DragEventArgs e)
        {
            ((NodeViewModel) ((TreeViewItem) sender).DataContext).ItemsDroppedCommand.Execute(e);
            e.Handled = true;
        }
    }
}
