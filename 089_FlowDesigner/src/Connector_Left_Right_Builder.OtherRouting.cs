/*
 * Routes a connector from a Left start endpoint to a Right end endpoint as a right-angled
 * polyline; any other pair of sides gives null.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    class Connector_Left_Right_Builder : ConnectorBuilder
    {
        /// <summary>
        /// The path first leaves the start point 30 units to the left. When the start lies right of
        /// the end, one vertical leg reaches the end's height: (200,100)→(50,40) yields
        /// (170,100),(170,40),(50,40).
        /// </summary>
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            if (start != null 
                && start.Position == Position.Left 
                && end != null 
                && end.Position == Position.Right)
            {
                List<Point> points = new List<Point>();
                points.Add(startPoint);

                // 上下折线
                if (startPoint.X > endPoint.X)
                {
                    Point tmp = new Point(startPoint.X - 30, startPoint.Y);
                    points.Add(tmp);

                    tmp = new Point(startPoint.X - 30, endPoint.Y);
                    points.Add(tmp);
                }
                else
                {
                    // Otherwise the path loops 60 units below the start and comes back 30 units
                    // right of the end: (50,100)→(200,40) yields
                    // (20,100),(20,160),(230,160),(230,40),(200,40).
                    Point tmp = new Point(startPoint.X - 30, startPoint.Y);
                    points.Add(tmp);

                    tmp = new Point(startPoint.X - 30, startPoint.Y + 60);
                    points.Add(tmp);

                    tmp = new Point(endPoint.X + 30, startPoint.Y + 60);
                    points.Add(tmp);

                    tmp = new Point(endPoint.X + 30, endPoint.Y);
                    points.Add(tmp);
                }

                points.Add(endPoint);

                return points;
            }

            return null;
        }
    }
}
