/*
 * A checkable context-menu entry that shows or hides one shortcut. Its command calls Hide or Show
 * depending on the current state. The check mark is not set by the command itself; it follows the
 * view model's VisibilityChanged event, so it stays correct however the visibility was changed.
 */
using Common.MVVM.DataModels;
using Sydalin.DAM.Library.ViewModels.Shortcuts;
using Prism.Commands;

namespace Sydalin.DAM.Library.ContextMenu
{
    internal class ShortcutVisibilityContextMenuItem : MenuSelectableItem
    {
        private readonly ShortcutNodeViewModel _viewModel;

        public ShortcutVisibilityContextMenuItem(ShortcutNodeViewModel viewModel)
        {
            // A null view model fails at construction, with the parameter name as the message.
            _viewModel = viewModel ?? throw new System.NullReferenceException(nameof(viewModel));

            Name = viewModel.Name;
            Command = new DelegateCommand(ShortcutShowHideExecute);

            // The subscription ties this item to the view model's event for as long as the view
            // model holds it.
            viewModel.VisibilityChanged += OnVisibilityChanged;
            IsChecked = viewModel.IsVisible;
        }

        private void ShortcutShowHideExecute()
        {
            if (_viewModel.IsVisible)
            {
                _viewModel.Hide();
            }
            else
            {
                _viewModel.Show();
            }
        }

        private void OnVisibilityChanged(bool isVisible)
        {
            IsChecked = isVisible;
        }
    }
}
