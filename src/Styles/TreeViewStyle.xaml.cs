using System.Windows;

namespace Sydalin.DAM.Library.Styles
{
    /// <summary>
    /// Interaction logic for TreeViewStyle.xaml
    /// </summary>
    public partial class TreeViewStyle : ResourceDictionary
    {
    }
}
