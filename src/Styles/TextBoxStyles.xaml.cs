using System.Windows;

namespace Sydalin.DAM.Library.Styles
{
    /// <summary>
    /// Interaction logic for TextBoxStyles.xaml
    /// </summary>
    public partial class TextBoxStyles : ResourceDictionary
    {
    }
}
