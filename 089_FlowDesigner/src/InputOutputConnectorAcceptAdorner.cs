/*
 * Draws two connector accept points beside an adorned element, one on its left edge and one on its
 * right. The constructor builds a transparent Grid per side through CreateNode, which also adds it
 * to the visual collection. ArrangeOverride then places each Grid as a strip just outside the
 * element, and the two visual-child overrides expose that collection to WPF so the strips render
 * and receive input.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FlowDesigner
{
    /// <summary>
    /// Plain holder pairing a location with its connector point type.
    /// </summary>
    public class ConnectorPoint
    {
        public System.Windows.Point Point { get; set; }
        public ConnectorPointType PointType { get; set; }
    }

    public class InputOutputConnectorAcceptAdorner : Adorner
    {
        #region Static Fields

        /// <summary>
        /// Edge length of each accept point; each strip is twice this wide and overhangs the
        /// element by this much above and below.
        /// </summary>
        private const int Thickness = 8;

        #endregion

        #region Member Fields

        private System.Windows.Media.VisualCollection visualChildren;

        /// <summary>
        /// Index 0 is the left strip and index 1 the right; ArrangeOverride relies on that order.
        /// </summary>
        private Grid[] connectorNodes; // 2 only

        private FrameworkElement element; // Adorned element

        #endregion

        #region Constructors
        public InputOutputConnectorAcceptAdorner(UIElement adornedElement)

            : base(adornedElement) {
            this.element = adornedElement as FrameworkElement;
            this.visualChildren = new System.Windows.Media.VisualCollection(this);
            this.connectorNodes = new Grid[2];
            this.connectorNodes[0] = this.CreateNode(Position.Left);
            this.connectorNodes[1] = this.CreateNode(Position.Right);
        }
        #endregion

        #region Overriding Methods

        protected override Size ArrangeOverride(Size finalSize) {
            double x, y;
            x = AdornedElement.DesiredSize.Width;
            y = AdornedElement.DesiredSize.Height;
            // With Thickness 8 and an element 100 by 40, the left strip is Rect(-16, -8, 16, 56):
            // wholly left of the element, overhanging 8 above and below.
            this.connectorNodes[0].Arrange(new Rect(-Thickness * 2, -Thickness, Thickness * 2, y + Thickness * 2));
            // The right strip starts at the element's width, e.g. Rect(100, -8, 16, 56) for the
            // same element.
            this.connectorNodes[1].Arrange(new Rect(x, -Thickness, Thickness * 2, y + Thickness * 2));
            return finalSize;
        }


        #endregion

        #region Private Methods

        private Grid CreateNode(Position p) {
            Grid node = new Grid();
            // A transparent rather than null background lets the whole strip, not only the point,
            // take mouse input.
            node.Background = Brushes.Transparent;
            ConnectorAcceptPoint connectorAcceptPoint = new ConnectorAcceptPoint();
            connectorAcceptPoint.Width = Thickness;
            connectorAcceptPoint.Height = Thickness;
            connectorAcceptPoint.Position = p;
            node.Children.Add(connectorAcceptPoint);
            if (p == Position.Left) {
                connectorAcceptPoint.HorizontalAlignment = HorizontalAlignment.Right;
                // Right-aligned with a right margin of -4 (8 / 2 in integer division), the 8-wide
                // point hangs 4 past the strip, centring it on the element's left edge.
                connectorAcceptPoint.Margin = new Thickness(0, 0, -Thickness / 2, 0);
            } else if (p == Position.Right) {
                connectorAcceptPoint.HorizontalAlignment = HorizontalAlignment.Left;
                // Mirror of the left case, centring the point on the element's right edge.
                connectorAcceptPoint.Margin = new Thickness(-Thickness / 2, 0, 0, 0);
            }

            this.visualChildren.Add(node);
            return node;
        }


        protected override int VisualChildrenCount {
            get {
                return this.visualChildren.Count;
            }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index) {
            return this.visualChildren[index];
        }

        #endregion
    }
}
