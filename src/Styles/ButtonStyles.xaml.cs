using System.Windows;

namespace Sydalin.DAM.Library.Styles
{
    /// <summary>
    /// Interaction logic for ButtonStyles.xaml
    /// </summary>
    public partial class ButtonStyles : ResourceDictionary
    {
    }
}
