/*
 * Adds nothing to HierarchicalCategoryControlBase except loading its XAML markup through
 * InitializeComponent in the constructor.
 */
namespace Sydalin.DAM.Library.Controls
{
    /// <summary>
    /// Interaction logic for HierarchicalCategoryControl.xaml
    /// </summary>
    public partial class HierarchicalCategoryControl : HierarchicalCategoryControlBase
    {
        public HierarchicalCategoryControl()
        {
            InitializeComponent();
        }
    }
}
