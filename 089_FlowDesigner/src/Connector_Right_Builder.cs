/*
 * Routes from a right-side start to a free end, returning null otherwise so the chain moves on.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 构建连接线。
    /// 右连规则：
    /// 1. 开始端点为右连定，结束端点为空
    /// </summary>
    class Connector_Right_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            if (start != null && start.Position == Position.Right && end == null)
            {
                List<Point> points = new List<Point>();
                // Position == Position.Right  && End == null
                points.Add(startPoint);
                // End to the left: the line first leaves 30 to the right, e.g. (100,50) to (40,80)
                // gives (130,50), (130,80), (40,80).
                if (startPoint.X > endPoint.X)
                {
                    Point middlePoint1 = new Point(startPoint.X + DefaultWidth, startPoint.Y);
                    points.Add(middlePoint1);

                    Point middlePoint2 = new Point(startPoint.X + DefaultWidth, endPoint.Y);
                    points.Add(middlePoint2);
                }
                else
                {
                    // Otherwise a single elbow at the end's X: (100,50) to (200,80) gives
                    // (200,50), (200,80).
                    Point middlePoint = new Point(endPoint.X, startPoint.Y);
                    points.Add(middlePoint);
                }

                points.Add(endPoint);
                return points;
            }
            return null;
        }
    }
}
