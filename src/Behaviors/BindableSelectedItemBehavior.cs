/*
 * Connects a WPF TreeView's selection to a bindable SelectedItem dependency property. When the
 * tree's selection changes, the behavior clears IsSelected on the old library item. It then copies
 * the new item into SelectedItem unless that item is a library item that is not selectable.
 * Whenever SelectedItem changes, either from the tree or from a binding, the new value's ancestor
 * nodes are expanded.
 */
using Sydalin.DAM.Library.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Sydalin.DAM.Library.Behaviors
{
    public class BindableSelectedItemBehavior : Behavior<TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior), 
                new UIPropertyMetadata(null, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// This runs on every change of SelectedItem, including the ones made by
        /// OnTreeViewSelectedItemChanged. Values that are not ILibraryTreeViewItem, including null,
        /// are ignored here.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (e.NewValue as ILibraryTreeViewItem)?.ExpandParentNodes();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // AssociatedObject can already be null while detaching, so the unsubscribe is guarded.
            if (AssociatedObject != null)
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var oldItem = e.OldValue as ILibraryTreeViewItem;
            if (oldItem != null)
            {
                oldItem.IsSelected = false;
            }
            
            var newItem = e.NewValue as ILibraryTreeViewItem;
            // A null selection passes through, which clears the bound value. A non-selectable
            // library item, such as a root node, leaves SelectedItem at its previous value even
            // though the old item was just deselected.
            if (newItem == null || newItem.IsSelectable)
            {
                this.SelectedItem = e.NewValue;
            }
        }
    }
}
