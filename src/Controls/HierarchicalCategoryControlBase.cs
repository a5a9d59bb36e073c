/*
 * Base WPF user control that holds two Path shapes as dependency properties, IconPath and
 * ExpandedIconPath. Both default to null and are read and written through the CLR wrappers below
 * via GetValue and SetValue, so they can be set from XAML, styles or bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Sydalin.DAM.Library.Controls
{
    public class HierarchicalCategoryControlBase : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty IconPathProperty = DependencyProperty.Register(
            "IconPath", typeof(Path), typeof(HierarchicalCategoryControl), new PropertyMetadata(null)
        );

        public static readonly DependencyProperty ExpandedIconPathProperty = DependencyProperty.Register(
            "ExpandedIconPath", typeof(Path), typeof(HierarchicalCategoryControl), new PropertyMetadata(null)
        );

        #endregion

        #region Properties

        public Path IconPath
        {
            get { return (Path) GetValue(IconPathProperty); }
            set { SetValue(IconPathProperty, value); }
        }

        public Path ExpandedIconPath
        {
            get { return (Path) GetValue(ExpandedIconPathProperty); }
            set { SetValue(ExpandedIconPathProperty, value); }
        }

        #endregion
    }
}
