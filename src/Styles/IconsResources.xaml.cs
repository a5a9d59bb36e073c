using System.Windows;

namespace Sydalin.DAM.Library.Styles
{
    /// <summary>
    /// Interaction logic for IconsResources.xaml
    /// </summary>
    public partial class IconsResources : ResourceDictionary
    {
    }
}
