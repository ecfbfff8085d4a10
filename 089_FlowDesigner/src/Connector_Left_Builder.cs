/*
 * Routes from a left-side start to a free end, returning null otherwise so the chain moves on.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 构建连接线。
    /// 左连规则：
    /// 1. 开始端点为左连定，结束端点为空
    /// </summary>
    class Connector_Left_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            if (start != null && start.Position == Position.Left && end == null)
            {
                List<Point> points = new List<Point>();
                // Position == Postion.Left  && End == null
                points.Add(startPoint);
                // End to the left: a single elbow at the end's X, e.g. (100,50) to (40,80) gives
                // (100,50), (40,50), (40,80).
                if (startPoint.X > endPoint.X)
                {
                    Point middlePoint = new Point(endPoint.X, startPoint.Y);
                    points.Add(middlePoint);
                }
                else
                {
                    // Otherwise the line first leaves 30 to the left: (100,50) to (200,80) gives
                    // (100,50), (70,50), (70,80), (200,80).
                    Point middlePoint1 = new Point(startPoint.X - DefaultWidth, startPoint.Y);
                    points.Add(middlePoint1);

                    Point middlePoint2 = new Point(startPoint.X - DefaultWidth, endPoint.Y);
                    points.Add(middlePoint2);
                }

                points.Add(endPoint);
                return points;
            }
            return null;
        }
    }
}
