/*
 * Lets the user drag a tree node's view model out of a TreeView with WPF drag and drop. A floating
 * DragAdorner copy of the item follows the pointer, and the tree scrolls while the pointer is near
 * its top or bottom edge. Mouse-down arms the drag and records the press point and the scroll
 * offset. A mouse move beyond the system drag distance starts the drag. Drag-over events then use
 * both recorded values to place the adorner, so it stays under the pointer even after the tree has
 * scrolled.
 */
using Common.MVVM.Helper;
using Common.UserControls.Controls;
using Sydalin.DAM.Library.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Input;
using System.Windows.Media;

namespace Sydalin.DAM.Library.Behaviors
{
    public class TreeViewItemsReorderBehavior : Behavior<TreeView>
    {
        /// <summary>
        /// Band, in pixels from the top or bottom edge, in which drag-over scrolls the tree.
        /// </summary>
        private const double ScrollingTolerancePixels = 60;
        /// <summary>
        /// Distance scrolled on each drag-over event while the pointer is inside that band.
        /// </summary>
        private const double ScrollingOffsetPixels = 20;
        private Point _dragStartPoint;
        private bool _drag;
        private double _dragStartVerticalOffset;

        private DragAdorner _dragAdorner;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseMove += DraggingElementPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += DraggingElementPreviewMouseDown;
            AssociatedObject.PreviewMouseLeftButtonUp += DraggingElementPreviewMouseUp;
            // PreviewDragOver fires repeatedly while dragging over the tree, so holding the
            // pointer near an edge keeps scrolling 20 pixels per event.
            AssociatedObject.PreviewDragOver += ListDragOver;
        }

        private void DraggingElementPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            InitDrag(AssociatedObject, e);
        }

        private void DraggingElementPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _drag = false;
        }

        private void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            BeginDrag(e);
        }

        /// <summary>
        /// Arms a drag only while the left button is down and the tree contains a ScrollViewer.
        /// Without a ScrollViewer the start point is updated but _drag is not set, so no drag can
        /// start.
        /// </summary>
        private void InitDrag(TreeView parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            _dragStartPoint = e.GetPosition(parent);

            ScrollViewer scroll = parent.FindChild<ScrollViewer>();
            if (scroll == null)
            {
                return;
            }

            _dragStartVerticalOffset = scroll.VerticalOffset;
            _drag = true;
        }

        private void BeginDrag(MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !_drag)
            {
                return;
            }

            // A move within the system's drag distance of the press is still a click.
            Point position = e.GetPosition(AssociatedObject);
            if (Math.Abs(position.X - _dragStartPoint.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _dragStartPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            // The nearest Border above the element under the pointer supplies the node; its
            // DataContext must be a NodeViewModel for a drag to start.
            Border sourceItem = UIHelper.FindParent<Border>(e.OriginalSource as Visual);

            NodeViewModel item = sourceItem?.DataContext as NodeViewModel;
            // Nodes being renamed and nodes that are not accessible cannot be dragged.
            if (item != null && !item.IsCaptionEditing && item.IsAccessible)
            {
                // Re-records the start point and scroll offset at the moment the drag starts, so
                // the adorner's offset begins near zero rather than at the distance moved since
                // the press.
                InitDrag(AssociatedObject, e);

                _dragAdorner = DragAdorner.CreateAdorner(AssociatedObject, sourceItem);

                // The data is keyed by the item's runtime type, so receivers must ask for that
                // exact type, as TryGetData<T> and GetDataPresent do.
                DataObject dragData = new DataObject(item.GetType(), item);
                // DoDragDrop blocks until the drop completes or is cancelled, so the adorner is
                // removed only after the drag has ended.
                DragDrop.DoDragDrop(sourceItem, dragData, DragDropEffects.Move);
                
                _dragAdorner.RemoveSelf();
            }

            // Cleared after the first move beyond the drag distance, and on mouse-up, so a new drag
            // needs another mouse-down.
            _drag = false;
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            FrameworkElement list = sender as FrameworkElement;
            if (list == null)
            {
                return;
            }

            Point foundPoint = args.GetPosition(list);
            var dragOverPointPositionY = foundPoint.Y;

            var scrollDiff = 0.0;

            var listScrollViewer = list.FindChild<ScrollViewer>();
            if (listScrollViewer != null)
            {
                // For example, with a list 400 pixels tall, Y = 30 scrolls up by 20 and Y = 350
                // (above 340) scrolls down by 20. Anything in between does not scroll.
                if (dragOverPointPositionY < ScrollingTolerancePixels)
                {
                    listScrollViewer.ScrollToVerticalOffset(listScrollViewer.VerticalOffset - ScrollingOffsetPixels);
                }
                else if (dragOverPointPositionY > list.ActualHeight - ScrollingTolerancePixels)
                {
                    listScrollViewer.ScrollToVerticalOffset(listScrollViewer.VerticalOffset + ScrollingOffsetPixels);
                }

                // scrollDiff is how far the content has scrolled since the drag started. It is
                // positive when the tree has scrolled down.
                scrollDiff = listScrollViewer.VerticalOffset - _dragStartVerticalOffset;
            }

            if (_dragAdorner != null)
            {
                // For example, if the drag started at Y = 100, the pointer is now at 150 and the
                // tree has scrolled 40 down, OffsetTop becomes 150 − 100 + 40 = 90.
                _dragAdorner.OffsetTop = dragOverPointPositionY - _dragStartPoint.Y + scrollDiff;
            }
        }
    }
}
