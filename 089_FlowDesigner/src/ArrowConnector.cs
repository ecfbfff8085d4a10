/*
 * Draws a flow connector as a black polyline ending in an arrowhead, and saves and restores its
 * two ends as a small XML fragment. Update asks ConnectorUtil for the route between
 * Start/StartPoint and End/EndPoint, stores it as key points in m_points, and rebuilds the Path
 * shown as Content. Export writes the endpoint positions, activity IDs and coordinates; Import
 * reads them back, creating endpoint objects on demand, but does not call Update. Deletion goes
 * through the canvas's CoreService, so DesingerCanvas must be set before the context menu is used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;

namespace FlowDesigner
{
    /// <summary>
    /// 箭头
    /// </summary>
    public class ArrowConnector : Connector
    {
        public ArrowConnector()
            : base()
        {
            // Each new connector, clones included, gets a fresh 32-digit hex ID from the "N"
            // format.
            ActivityID = Guid.NewGuid().ToString("N");

            // The context menu holds a single item whose localized header comes from
            // MultiLanguage; clicking it asks CoreService to remove this connector.
            this.ContextMenu = new ContextMenu();
            MenuItem miDelete = new MenuItem();
            miDelete.Header = ObdeVio.MultiLanguage.GetText(1146);
            this.ContextMenu.Items.Add(miDelete);

            miDelete.Click += new RoutedEventHandler(miDelete_Click);
        }

        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            // The connector does not remove itself; the request goes to the canvas's CoreService,
            // so DesingerCanvas must not be null here.
            DesingerCanvas.CoreService.NotifyDeleteConnector(this);
        }

        #region Connector 成员

        public override void Update()
        {
            // The path is created once and reused; later calls only replace its Data.
            if (m_path == null)
            {
                m_path = new Path();
                m_path.Stroke = Brushes.Black;
                m_path.StrokeThickness = 2;
            }

            // Without a start endpoint no route is computed and Content is left as it was.
            if (Start == null)
            {
                // 开始端点不能为null
                return;
            }

            // The builder chain ends in a straight-line rule, so a list of at least two points
            // comes back; every point is stored as a Key point, replacing the previous route.
            List<Point> point = ConnectorUtil.CreateConnector(Start, StartPoint, End, EndPoint);
            if (point != null)
            {
                m_points.Clear();
                foreach (Point p in point)
                {
                    ConnectorPoint cp = new ConnectorPoint();
                    cp.Point = p;
                    cp.PointType = ConnectorPointType.Key;
                    m_points.Add(cp);
                }
            }

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();

            if (m_points != null)
            {
                
                // Each Key point becomes a straight segment and each Cross point a 1×1 arc; the
                // first segment runs to the start point itself and so has zero length.
                if (m_points.Count > 1)
                {
                    pathFigure.StartPoint = m_points[0].Point;
                    foreach (ConnectorPoint cp in m_points)
                    {
                        if (cp.PointType == ConnectorPointType.Key)
                        {
                            LineSegment lineSegment = new LineSegment();
                            lineSegment.IsStroked = true;
                            lineSegment.Point = cp.Point;
                            pathFigure.Segments.Add(lineSegment);
                        }
                        else if (cp.PointType == ConnectorPointType.Cross)
                        {
                            ArcSegment arcSegment = new ArcSegment();
                            arcSegment.IsSmoothJoin = true;
                            arcSegment.IsStroked = true;
                            arcSegment.Point = cp.Point;
                            arcSegment.Size = new Size(1, 1);
                            pathFigure.Segments.Add(arcSegment);
                        }
                    }
                }

                // The arrowhead is drawn only when the last leg points right (same Y, X
                // increasing): from tip (200,80) the path continues to (196,76), (196,84), back to
                // the tip and up to (196,76), a triangle 4 units deep. Any other final direction
                // gets no head. This step reads the last two points, so it expects at least two.
                Point body = m_points[m_points.Count - 1].Point;
                Vector v = body - m_points[m_points.Count - 2].Point;
                int d = 4;
                if (v.Y == 0 && v.X > 0)
                {
                    // 右
                    PolyLineSegment polyLineSegment = new PolyLineSegment();
                    polyLineSegment.IsStroked = true;
                    polyLineSegment.Points = new PointCollection(new Point[] { new Point(body.X-d, body.Y-d), new Point(body.X - d, body.Y + d), body, new Point(body.X - d, body.Y - d) });
                    pathFigure.Segments.Add(polyLineSegment);
                }

            pathGeometry.Figures.Add(pathFigure);
            }
            m_path.Data = pathGeometry;
            this.Content = m_path;
        }
        
        /// <summary>
        /// The copy gets its own ActivityID from the constructor; the initializer sets only the two
        /// endpoints and their coordinates, so DesingerCanvas, FactoryID and strategies are not set
        /// here and nothing is drawn until Update runs.
        /// </summary>
        public override object Clone()
        {
            return new ArrowConnector()
            {
                Start = Start,
                End = End,
                StartPoint = this.StartPoint,
                EndPoint = this.EndPoint
            };
        }

        /// <summary>
        /// Builds a &lt;Content&gt; fragment; the position and ID elements appear only for non-null
        /// endpoints, while both coordinate pairs are always written with invariant culture, e.g.
        /// &lt;StartPoint&gt;100.5,50&lt;/StartPoint&gt;, so a decimal separator never clashes with
        /// the comma between X and Y.
        /// </summary>
        public override string Export()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<Content>");
            if (Start != null)
            {
                builder.AppendFormat("<{0}>{1}</{0}>", "StartPosition", (int)Start.Position);
                builder.AppendFormat("<{0}>{1}</{0}>", "StartID", StartActivityID);
            }
            builder.AppendFormat(CultureInfo.InvariantCulture, "<{0}>{1},{2}</{0}>", "StartPoint", StartPoint.X, StartPoint.Y);
            if (End != null)
            {
                builder.AppendFormat("<{0}>{1}</{0}>", "EndPosition", (int)End.Position);
                builder.AppendFormat("<{0}>{1}</{0}>", "EndID", EndActivityID);
            }
            builder.AppendFormat(CultureInfo.InvariantCulture, "<{0}>{1},{2}</{0}>", "EndPoint", this.EndPoint.X, EndPoint.Y);
            builder.Append("</Content>");
            return builder.ToString();
        }

        /// <summary>
        /// Reads the children of the root element in any order and ignores unknown names. Because
        /// Export always writes StartPoint and EndPoint, importing its output always creates both
        /// Start and End, even where they were null when exported. A point with fewer than two
        /// comma-separated parts, or non-numeric text, makes the index or Convert throw.
        /// </summary>
        public override void Import(string item)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(item);
            foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
            {
                switch (node.Name)
                {
                    case "StartPosition":
                        EnsureStartIsCreated();
                        Start.Position = (Position)Convert.ToInt32(node.InnerText);
                        break;
                    case "StartID":
                        EnsureStartIsCreated();
                        StartActivityID = node.InnerText;
                        break;
                    case "StartPoint":
                        EnsureStartIsCreated();
                        string[] startString = node.InnerText.Split(',');
                        this.StartPoint = new Point(Convert.ToDouble(startString[0], CultureInfo.InvariantCulture), Convert.ToDouble(startString[1], CultureInfo.InvariantCulture));
                        break;
                    case "EndPosition":
                        EnsureEndIsCreated();
                        End.Position = (Position)Convert.ToInt32(node.InnerText);
                        break;
                    case "EndID":
                        EnsureEndIsCreated();
                        EndActivityID = node.InnerText;
                        break;
                    case "EndPoint":
                        EnsureEndIsCreated();
                        string[] endString = node.InnerText.Split(',');
                        this.EndPoint = new Point(Convert.ToDouble(endString[0], CultureInfo.InvariantCulture), Convert.ToDouble(endString[1], CultureInfo.InvariantCulture));
                        break;
                }
            }
        }

        /// <summary>
        /// Creates an empty endpoint only when none exists, so later tags keep filling the same
        /// object.
        /// </summary>
        private void EnsureStartIsCreated()
        {
            if (Start == null)
            {
                Start = new ConnectorEndpoint();
            }
        }

        private void EnsureEndIsCreated()
        {
            if (End == null)
            {
                End = new ConnectorEndpoint();
            }
        }

        #endregion

        /// <summary>
        /// Does not capture the mouse itself: it hands the connector to the first
        /// InputOutputResizingConnectorStrategy among its strategies, which the arrow factory adds,
        /// and does nothing when there is none.
        /// </summary>
        public override void CaptureMouse()
        {
            Strategy strategy = Strategies.FirstOrDefault(r => r is InputOutputResizingConnectorStrategy);
            if (strategy != null)
            {
                InputOutputResizingConnectorStrategy s = strategy as InputOutputResizingConnectorStrategy;
                s.OnResizingConnector(this);
            }
        }
    }
}
