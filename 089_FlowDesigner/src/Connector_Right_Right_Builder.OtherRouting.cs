/*
 * Builds a polyline connector when both the start and end Position are Left; any other combination
 * gives null.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    class Connector_Right_Right_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            if (start != null
                && start.Position == Position.Left
                && end != null
                && end.Position == Position.Left)
            {
                List<Point> points = new List<Point>();
                points.Add(startPoint);

                // 上下折线
                if (startPoint.X > endPoint.X)
                {
                    // When the start lies right of the end, the path runs to 30 units left of the
                    // end and then vertically: (200,100)→(50,40) yields (20,100),(20,40),(50,40).
                    Point tmp = new Point(endPoint.X - 30, startPoint.Y);
                    points.Add(tmp);

                    tmp = new Point(endPoint.X - 30, endPoint.Y);
                    points.Add(tmp);
                }
                else
                {
                    // Otherwise a single corner sits at the start's X and the end's Y:
                    // (50,100)→(200,40) yields (50,40),(200,40).
                    Point tmp = new Point(startPoint.X, endPoint.Y);
                    points.Add(tmp);
                }

                points.Add(endPoint);

                return points;
            }

            return null;
        }
    }
}
