/*
 * Routes between two right-side anchors, always leaving the start rightwards; returns null for
 * other position pairs.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    class Connector_Right_Right_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            // 右连右
            if (start != null && start.Position == Position.Right && end != null && end.Position == Position.Right)
            {
                List<Point> points = new List<Point>();

                points.Add(startPoint);

                // x相同，纵向布局
                if (startPoint.X == endPoint.X)
                {
                    // Same X: a bracket 30 to the right, e.g. (100,50) to (100,150) gives
                    // (130,50), (130,150) before the end. Identical points also take this branch.
                    Point middlePoint1 = new Point(startPoint.X+DefaultWidth, startPoint.Y);
                    points.Add(middlePoint1);

                    Point middlePoint2 = new Point(middlePoint1.X, endPoint.Y);
                    points.Add(middlePoint2);
                }
                // y相同，横向布局
                else if (startPoint.Y == endPoint.Y)
                {
                    // Same Y: one point 30 right of the start, then straight to the end.
                    Point middlePoint = new Point(startPoint.X+DefaultWidth, startPoint.Y);
                    points.Add(middlePoint);
                }
                else
                {
                    Point middlePoint1;
                    Point middlePoint2;

                    // 开始点的X在结束点右方
                    if (startPoint.X > endPoint.X)
                    {
                        // Start right of end: the leg runs at start.X + 30, so (200,50) to
                        // (100,120) gives (230,50), (230,120), (100,120).
                        middlePoint1 = new Point(startPoint.X + DefaultWidth, startPoint.Y);
                        points.Add(middlePoint1);

                        middlePoint2 = new Point(middlePoint1.X, endPoint.Y);
                        points.Add(middlePoint2);
                    }
                    else
                    {
                        // Start left of end: the leg runs 30 right of the end, so both anchors are
                        // passed on their right: (100,50) to (200,120) gives (230,50), (230,120),
                        // (200,120).
                        middlePoint1 = new Point(endPoint.X + DefaultWidth, startPoint.Y);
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
