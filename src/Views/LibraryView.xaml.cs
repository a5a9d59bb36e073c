using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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

        private void OnTreeViewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (LibraryViewModel) DataContext;
            viewModel.RefreshSelectedNodeCommand.Execute(null);
            viewModel.SelectCurrentNodeCommand.Execute(null);
        }

        private void OnCaptionTextBoxIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (TextBox) sender;
            if (textBox.IsVisible)
            {
                // A refused rename leaves Caption as it was and raises nothing, so the box would
                // still hold the refused text.
                textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void OnCaptionTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ChangeCaption((TextBox) sender);
            }
        }

        private void OnCaptionTextBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) => ChangeCaption((TextBox) sender);

        /// <summary>
        /// The box closes once the command has run, and loses focus after that, so the command
        /// runs once.
        /// </summary>
        private static void ChangeCaption(TextBox textBox)
        {
            var node = (NodeViewModel) textBox.DataContext;
            if (node.IsCaptionEditing)
            {
                node.CategoryNameChangeCommand.Execute(textBox.Text);
            }
        }
    }
}
