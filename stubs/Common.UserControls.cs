// Stand-in for the maker's Common.UserControls library: the adorner that shows a see-through
// picture of a dragged element.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.UserControls.Controls
{
    public class DragAdorner : Adorner
    {
        private readonly AdornerLayer _layer;
        private readonly Rectangle _picture;
        private readonly UIElement _draggedElement;
        private Point _origin;
        private double _offsetTop;

        private DragAdorner(UIElement adornedElement, UIElement draggedElement, AdornerLayer layer)
            : base(adornedElement)
        {
            _layer = layer;
            _draggedElement = draggedElement;
            _picture = new Rectangle
            {
                Width = draggedElement.RenderSize.Width,
                Height = draggedElement.RenderSize.Height,
                Fill = new VisualBrush(draggedElement),
                Opacity = 0.5
            };
            IsHitTestVisible = false;
            AddVisualChild(_picture);
        }

        public double OffsetTop
        {
            get => _offsetTop;
            set
            {
                _offsetTop = value;
                _layer?.Update();
            }
        }

        protected override int VisualChildrenCount => 1;

        public static DragAdorner CreateAdorner(UIElement adornedElement, UIElement draggedElement)
        {
            var layer = AdornerLayer.GetAdornerLayer(adornedElement);
            var adorner = new DragAdorner(adornedElement, draggedElement, layer);
            layer?.Add(adorner);
            return adorner;
        }

        public void RemoveSelf() => _layer?.Remove(this);

        protected override Visual GetVisualChild(int index) => _picture;

        protected override Size MeasureOverride(Size constraint)
        {
            _picture.Measure(constraint);
            return _picture.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _picture.Arrange(new Rect(_picture.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            // The dragged row moves while the tree scrolls; once it has left the tree, the picture
            // stays where the row was last seen.
            if (_draggedElement.IsDescendantOf(AdornedElement))
            {
                _origin = _draggedElement.TranslatePoint(new Point(), AdornedElement);
            }

            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_origin.X, _origin.Y + _offsetTop));
            return result;
        }
    }
}
