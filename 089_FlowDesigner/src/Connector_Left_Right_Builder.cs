/*
 * Routes from a left-side start to a right-side end; returns null for other position pairs so the
 * chain moves on.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    class Connector_Left_Right_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            // 左连右
            if (start != null && start.Position == Position.Left && end != null && end.Position == Position.Right)
            {
                List<Point> points = new List<Point>();

                points.Add(startPoint);

                // x相同，纵向布局
                if (startPoint.X == endPoint.X)
                {
                    // Same X: a bracket 30 to the left, e.g. (100,50) to (100,150) gives (70,50),
                    // (70,150) before the end. Identical points also take this branch.
                    Point middlePoint1 = new Point(startPoint.X-DefaultWidth, startPoint.Y);
                    points.Add(middlePoint1);
                    
                    Point middlePoint2 = new Point(middlePoint1.X, endPoint.Y);
                    points.Add(middlePoint2);
                }
                // y相同，横向布局
                else if (startPoint.Y == endPoint.Y)
                {
                    // Same Y: one point 30 left of the start, then straight to the end.
                    Point middlePoint = new Point(startPoint.X-DefaultWidth, startPoint.Y);
                    points.Add(middlePoint);
                }
                else
                {
                    Point middlePoint1;
                    Point middlePoint2;

                    // 开始点的X在结束点右方
                    if (startPoint.X > endPoint.X)
                    {
                        // Start right of end: the vertical leg runs 30 left of the start, so
                        // (200,50) to (100,120) gives (170,50), (170,120), (100,120), reaching the
                        // end from its right.
                        middlePoint1 = new Point(startPoint.X - DefaultWidth, startPoint.Y);
                        points.Add(middlePoint1);

                        middlePoint2 = new Point(middlePoint1.X, endPoint.Y);
                        points.Add(middlePoint2);
                    }
                    else
                    {
                        // The vertical leg is halfway between the two X values.
                        middlePoint1 = new Point((endPoint.X + startPoint.X) / 2, startPoint.Y);
                        points.Add(middlePoint1);

                        middlePoint2 = new Point(middlePoint1.X, endPoint.Y);
                        points.Add(middlePoint2);
                    }
                }
                points.Add(endPoint);
                return points;
            }
            return null;
        }
    }
}
