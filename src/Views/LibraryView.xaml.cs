using System.Windows.Controls;
using Sydalin.DAM.Library.ViewModels;

namespace Sydalin.DAM.Library.Views
{
    /// <summary>
    /// Interaction logic for LibraryView.xaml
    /// </summary>
    public partial class LibraryView : UserControl
    {
        public LibraryView(LibraryViewModel viewModel)
        {
            InitializeComponent();

            // The view model comes in through the constructor, so the view never creates its own
            // data context.
            DataContext = viewModel;
        }
    }
}
