/*
 * Routes from a right-side start to a left-side end: it always leaves the start 30 to the right,
 * then either goes straight to the end's height or, when there is no room for both 30-unit stubs,
 * moves to 60 above the end and enters it from 30 on its left.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    class Connector_Right_Left_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            // 右连左
            if (start != null && start.Position == Position.Right && end != null && end.Position == Position.Left)
            {
                List<Point> points = new List<Point>();

                points.Add(startPoint);

                Point middlePoint1 = new Point(startPoint.X+DefaultWidth, startPoint.Y);
                points.Add(middlePoint1);
                // When the gap is under 60, the route steps up to 60 above the end's Y: (100,50)
                // to (120,200) gives (100,50), (130,50), (130,140), (90,140), (90,200), (120,200). Otherwise
                // there is one vertical leg: (100,50) to (300,120) gives (100,50), (130,50),
                // (130,120), (300,120).
                if (startPoint.X + DefaultWidth > endPoint.X - DefaultWidth)
                {
                    // Four-turn detour; its middle horizontal leg sits at end.Y - 60 whichever
                    // side of the start that falls on.
                    Point middlePoint2 = new Point(middlePoint1.X, endPoint.Y - DefaultHeight);
                    points.Add(middlePoint2);

                    Point middlePoint3 = new Point(endPoint.X - DefaultWidth, middlePoint2.Y);
                    points.Add(middlePoint3);

                    Point middlePoint4 = new Point(middlePoint3.X, endPoint.Y);
                    points.Add(middlePoint4);
                }
                else
                {
                    Point middlePoint2 = new Point(middlePoint1.X, endPoint.Y);
                    points.Add(middlePoint2);
                }

                points.Add(endPoint);
                return points;
            }
            return null;
        }
    }
}
