using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// Connector Right Builder.
    /// </summary>
    class Connector_Right_Builder : ConnectorBuilder
    {
        /// <summary>
        /// Create connector.
        /// </summary>
        /// <param name="start">The start endpoint.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="end">The end endpoint.</param>
        /// <param name="endPoint">The end point.</param>
        /// <returns>The connector points.</returns>
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            List<Point> ps = new List<Point>();

            if (start != null && start.Position == Position.Right && end == null)
            {
                ps.Add(startPoint);

                if (startPoint.X < endPoint.X)
                {
                    var p = new Point(endPoint.X, startPoint.Y);
                    ps.Add(p);
                }
                else
                {
                    var p1 = new Point(startPoint.X + 30, startPoint.Y);
                    ps.Add(p1);

                    var p2 = new Point(startPoint.X + 30, endPoint.Y);
                    ps.Add(p2);
                }

                ps.Add(endPoint);
                return ps;
            }
            else
            {
                return null;
            }
        }
    }
}
