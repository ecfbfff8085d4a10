using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FlowDesigner
{
    /// <summary>
    /// Connector drag adorner.
    /// </summary>
    public class ConnectorDragAdorner : Adorner
    {
        /// <summary>
        /// The visual brush.
        /// </summary>
        private Brush m_vbrush;

        /// <summary>
        /// The location.
        /// </summary>
        private Point m_location;

        /// <summary>
        /// The offset.
        /// </summary>
        private Point m_offset;

        /// <summary>
        /// The connector.
        /// </summary>
        private Connector m_connector;

        /// <summary>
        /// Initializes a new instance of the ConnectorDragAdorner class.
        /// </summary>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="offset">The offset.</param>
        public ConnectorDragAdorner(UIElement adornedElement, Point offset)
            : base(adornedElement)
        {
            this.m_offset = offset;
            this.m_connector = adornedElement as Connector;
            // The VisualBrush draws a live copy of the connector's path at half opacity instead of
            // a second connector.
            this.m_vbrush = new VisualBrush(this.m_connector.Path);
            this.m_vbrush.Opacity = 0.5;
            // The endpoints are captured when the adorner is created and are not updated while it
            // is dragged.
            this.StartPoint = this.m_connector.StartPoint;
            this.EndPoint = this.m_connector.EndPoint;
            this.Start = this.m_connector.Start;
            this.End = this.m_connector.End;
        }

        /// <summary>
        /// Update position.
        /// </summary>
        /// <param name="location">The location.</param>
        public void UpdatePosition(Point location)
        {
            this.m_location = location;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Gets the start point.
        /// </summary>
        public Point StartPoint { get; private set; }

        /// <summary>
        /// Gets the end point.
        /// </summary>
        public Point EndPoint { get; private set; }

        /// <summary>
        /// Gets the start endpoint.
        /// </summary>
        public ConnectorEndpoint Start { get; private set; }

        /// <summary>
        /// Gets the end endpoint.
        /// </summary>
        public ConnectorEndpoint End { get; private set; }

        /// <summary>
        /// On render.
        /// </summary>
        /// <param name="dc">The draw context.</param>
        protected override void OnRender(DrawingContext dc)
        {
            Point loc = this.m_location;
            // The offset is subtracted so the grab point stays under the cursor. For example,
            // location (200,150) with offset (20,10) draws at (180,140).
            loc.Offset(-this.m_offset.X, -this.m_offset.Y);
            dc.DrawRectangle(this.m_vbrush, null, new Rect(loc, this.m_connector.Path.RenderSize));
        }
    }
}
