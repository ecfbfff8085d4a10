using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace FlowDesigner
{
    /// <summary>
    /// Input output connector adorner.
    /// </summary>
    public class InputOutputConnectorAdorner : Adorner
    {
        /// <summary>
        /// Thickness.
        /// </summary>
        private const int Thickness = 10;

        /// <summary>
        /// Visual collection.
        /// </summary>
        private VisualCollection visualChildren;

        /// <summary>
        /// The connector nodes.
        /// </summary>
        private Grid[] connectorNodes;

        /// <summary>
        /// The element.
        /// </summary>
        private FrameworkElement element;

        /// <summary>
        /// Position selected delegate.
        /// </summary>
        private Action<Position> ad;

        /// <summary>
        /// Occurs when [position selected].
        /// </summary>
        public event Action<Position> PositionSelected
        {
            // The event is stored in a private delegate field so that the null check and
            // invocation stay within this class.
            add { this.ad += value; }
            remove { this.ad -= value; }
        }

        /// <summary>
        /// Initializes a new instance of the InputOutputConnectorAdorner class.
        /// </summary>
        /// <param name="adornedElement">The adorned element.</param>
        public InputOutputConnectorAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            this.element = adornedElement as FrameworkElement;
            this.visualChildren = new VisualCollection(this);
            // Only left and right nodes are created; top and bottom are never offered as
            // connection points here.
            this.connectorNodes = new Grid[2];
            this.connectorNodes[0] = this.CreateNode(Position.Left);
            this.connectorNodes[1] = this.CreateNode(Position.Right);
        }

        /// <summary>
        /// Override visual children count.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return this.visualChildren.Count;
            }
        }

        /// <summary>
        /// Override arrange.
        /// </summary>
        /// <param name="finalSize">The size</param>
        /// <returns>The size.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double w = this.AdornedElement.DesiredSize.Width;
            double h = this.AdornedElement.DesiredSize.Height;

            // Each node strip is 20 units wide and sits just outside the element, extending 10
            // units above and below it. For example, h=50 gives a strip 70 high starting at y=-10.
            this.connectorNodes[0].Arrange(new Rect(-20, -10, 20, h + 20));
            this.connectorNodes[1].Arrange(new Rect(w, -10, 20, h + 20));

            return finalSize;
        }

        /// <summary>
        /// Create node.
        /// </summary>
        private Grid CreateNode(Position p)
        {
            Grid g = new Grid();
            // A transparent background, rather than none, makes the whole strip respond to hit
            // testing, not just the small node.
            g.Background = Brushes.Transparent;

            ConnectorNode node = new ConnectorNode()
            {
                Width = InputOutputConnectorAdorner.Thickness,
                Height = InputOutputConnectorAdorner.Thickness,
                Position = p
            };

            node.PreviewMouseDown += this.ConnectorNode_PreviewMouseDown;

            g.Children.Add(node);
            this.visualChildren.Add(g);

            return g;
        }

        /// <summary>
        /// Connector node preview mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ConnectorNode_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ConnectorNode node = sender as ConnectorNode;
            if (node != null && this.ad != null)
            {
                // Only the node's Position is passed on, and subscribers decide what to do with
                // it.
                this.ad(node.Position);
            }
        }

        /// <summary>
        /// Override get visual child.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The visual.</returns>
        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }
    }
}
