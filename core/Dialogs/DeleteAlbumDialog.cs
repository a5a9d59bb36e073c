/*
 * Asks the user to confirm deleting an album, and returns true only when Yes is chosen.
 */
using System.Windows;

namespace Sydalin.DAM.Core.Dialogs
{
    public class DeleteAlbumDialog
    {
        public bool ConfirmDeleteAlbum()
        {
            return MessageBox.Show("Delete this album?", "Delete Album", MessageBoxButton.YesNo, MessageBoxImage.Question)
                   == MessageBoxResult.Yes;
        }
    }
}
