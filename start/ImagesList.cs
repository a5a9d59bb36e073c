/*
 * Lists, by file name, the images of each node that SelectedNodeModelChanged announces, keeping
 * each image model in its item's Tag. While the left button is held over the list, it starts a
 * move drag of the selected images' models.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Events;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Start
{
    /// <summary>
    /// The host's list of the selected node's images, by file name. Selected images can be dragged
    /// onto a folder or an album.
    /// </summary>
    public class ImagesList : ListBox
    {
        public ImagesList(IEventAggregator eventAggregator)
        {
            SelectionMode = SelectionMode.Extended;
            eventAggregator.GetEvent<SelectedNodeModelChanged>().Subscribe(ShowImages);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed && SelectedItems.Count > 0)
            {
                // The cast relies on ShowImages having put each image model in its item's Tag.
                var images = SelectedItems.Cast<ListBoxItem>().Select(item => (IDAMImageModel) item.Tag).ToList();
                DragDrop.DoDragDrop(this, new DataObject(typeof(IEnumerable<IDAMImageModel>), images), DragDropEffects.Move);
            }
        }

        private void ShowImages(CatalogNodeModel node)
        {
            // Images of any type other than DAMImageModel are skipped, since only that type's
            // FilePath gives the shown name.
            ItemsSource = node.Images.OfType<DAMImageModel>()
                .Select(image => new ListBoxItem { Content = Path.GetFileName(image.FilePath), Tag = image })
                .ToList();
        }
    }
}
