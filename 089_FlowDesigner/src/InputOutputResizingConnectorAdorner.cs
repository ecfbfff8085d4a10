/*
 * Shows drag handles over a connector's route points and lets the user re-drag either end. While
 * an end handle is dragged the other end stays fixed, a dashed preview route from it to the mouse
 * is drawn through ConnectorUtil, and CoreService may snap the mouse pointer onto an activity
 * anchor. On release the dragged coordinate is written to the connector, CoreService is told, the
 * connector redraws and DragCompleted is raised. All handles and the preview live in one inner
 * Canvas, the adorner's only visual child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FlowDesigner
{
    public class InputOutputResizingConnectorAdorner : Adorner
    {
        VisualCollection m_visualChildren;
        List<ResizePoint> m_resizePoints;
        Connector m_connector;
        Path m_virtualPath;
        /// <summary>
        /// Fixed end of the drag, its coordinates and endpoint, used as the route start for the
        /// preview.
        /// </summary>
        Point m_startPosition;
        ConnectorEndpoint m_startEndpoint;
        Canvas m_canvas;
        /// <summary>
        /// True when the End handle is dragged, false for the Start handle; decides which
        /// coordinate the drag's completion writes.
        /// </summary>
        bool m_isEndpointOfEnd;

        public event Action<InputOutputResizingConnectorAdorner, Connector> DragCompleted;

        /// <summary>
        /// Takes the connector's points as they are now; handles are built only here and do not
        /// follow later route changes.
        /// </summary>
        public InputOutputResizingConnectorAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            m_connector = adornedElement as Connector;
            m_visualChildren = new VisualCollection(this);
            m_resizePoints = new List<ResizePoint>();
            m_canvas = new Canvas();
            m_virtualPath = new Path();
            m_virtualPath.Stroke = Brushes.Black;
            m_virtualPath.StrokeThickness = 1;
            m_virtualPath.StrokeDashArray = new DoubleCollection(new double[] { 4, 4 });

            if (m_connector != null && m_connector.Points != null)
            {
                for (int i = 0; i < m_connector.Points.Count; i++)
                {
                    // First and last points get endpoint handles; between them even indices become
                    // breakpoints and odd ones middlepoints, so four points give endpoint, middle,
                    // break, endpoint. Only endpoint handles react to the end of a drag.
                    if (i == 0 || i == m_connector.Points.Count - 1)
                    {
                        ResizeEndpoint endpoint = new ResizeEndpoint();
                        endpoint.Center = m_connector.Points[i].Point;
                        endpoint.Index = i;
                        endpoint.DragStarted += Endpoint_DragStarted;
                        endpoint.DragDelta += Endpoint_DragDelta;
                        endpoint.DragCompleted += Endpoint_DragCompleted;
                        m_resizePoints.Add(endpoint);
                        if (i == 0)
                        {
                            endpoint.IsEnd = false;
                            endpoint.Endpoint = m_connector.Start;
                        }
                        else
                        {
                            endpoint.IsEnd = true;
                            endpoint.Endpoint = m_connector.End;
                        }
                    }
                    else if (i % 2 == 0)
                    {
                        ResizeBreakpoint breakpoint = new ResizeBreakpoint();
                        breakpoint.Center = m_connector.Points[i].Point;
                        breakpoint.Index = i;
                        breakpoint.DragStarted += Breakpoint_DragStarted;
                        breakpoint.DragDelta += Breakpoint_DragDelta;
                        m_resizePoints.Add(breakpoint);
                    }
                    else
                    {
                        ResizeMiddlepoint middlepoint = new ResizeMiddlepoint();
                        middlepoint.Center = m_connector.Points[i].Point;
                        middlepoint.Index = i;
                        middlepoint.DragStarted += Middlepoint_DragStarted;
                        middlepoint.DragDelta += Middlepoint_DragDelta;
                        m_resizePoints.Add(middlepoint);
                    }
                }
            }

            if (m_resizePoints.Count > 0)
            {
                foreach (ResizePoint point in m_resizePoints)
                {
                    // Handles are centred on their points by offsetting half their width and
                    // height.
                    Canvas.SetLeft(point, point.Center.X - point.Width / 2);
                    Canvas.SetTop(point, point.Center.Y - point.Height / 2);
                    m_canvas.Children.Add(point);
                }
            }

            // The preview path is added after the handles, so it draws above them.
            m_canvas.Children.Add(m_virtualPath);
            m_visualChildren.Add(m_canvas);
        }

        public void StartResizing()
        {
            // Starts an end drag from code: the last handle is always an endpoint handle, the End
            // one when there are at least two points; it takes the mouse capture and the opposite
            // end is fixed.
            ResizeEndpoint endpoint = m_resizePoints[m_resizePoints.Count - 1] as ResizeEndpoint;
            endpoint.CaptureMouse();
            ResizingEndpoint(endpoint);
        }

        private void ResizingEndpoint(ResizeEndpoint endpoint)
        {
            m_isEndpointOfEnd = endpoint.IsEnd;
            // Finds the endpoint handles other than the dragged one; only when exactly one remains
            // does it become the fixed end, otherwise the previous fixed end is kept.
            List<ResizePoint> list = m_resizePoints.Where(r => r is ResizeEndpoint).Except<ResizePoint>(new ResizePoint[] { endpoint }).ToList<ResizePoint>();
            if (list.Count == 1)
            {
                m_startPosition = list[0].Center;
                m_startEndpoint = (list[0] as ResizeEndpoint).Endpoint;
            }
        }

        private void Breakpoint_DragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void Breakpoint_DragDelta(object sender, DragDeltaEventArgs e)
        {
        }

        private void Endpoint_DragStarted(object sender, DragStartedEventArgs e)
        {
            ResizeEndpoint endpoint = (ResizeEndpoint)sender;
            ResizingEndpoint(endpoint);
        }

        private void Endpoint_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Reads the current mouse position on the canvas rather than the drag delta, so a
            // pointer moved by snapping is picked up.
            Point endPoint = m_connector.DesingerCanvas.GetMousePosition();
            // draw virtual line
            List<Point> connector = ConnectorUtil.CreateConnector(m_startEndpoint, m_startPosition, null, endPoint);
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            // The preview is routed from the fixed end to a free end, so it follows the fixed
            // end's rule even when the Start handle is the one dragged; every point, the first
            // included, becomes a line segment.
            if (connector != null && connector.Count > 1)
            {
                pathFigure.StartPoint = connector[0];
                foreach (Point point in connector)
                {
                    LineSegment lineSegment = new LineSegment();
                    lineSegment.IsStroked = true;
                    lineSegment.Point = point;
                    pathFigure.Segments.Add(lineSegment);
                }
            }
            pathGeometry.Figures.Add(pathFigure);
            m_virtualPath.Data = pathGeometry;

            // 磁性吸附
            m_connector.DesingerCanvas.CoreService.OnCorrectingConnector(m_connector, endPoint);
            // After CoreService is told of the move it is asked for an endpoint to snap to; for a
            // non-null result the anchor is converted through the canvas and the mouse pointer
            // moved onto it, so the next reading lands on the anchor.
            ConnectorEndpoint newEndpoint = m_connector.DesingerCanvas.CoreService.OnCorrectingMousePosition(m_connector, endPoint);
            if (newEndpoint != null)
            {
                Point p = newEndpoint.Activity.GetPoint(newEndpoint.Position);
                Point point = m_connector.DesingerCanvas.GetMousePosition(p);
                m_connector.DesingerCanvas.SetMousePosition(point);
            }
        }

        private void Endpoint_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // 更新位置
            Point endPoint = m_connector.DesingerCanvas.GetMousePosition();
            // The released mouse position becomes the new coordinate of whichever end was dragged;
            // this method changes only the coordinate, not the endpoint object.
            if (m_isEndpointOfEnd)
            {
                m_connector.EndPoint = endPoint;
            }
            else
            {
                m_connector.StartPoint = endPoint;
            }
            // CoreService hears of the corrected end before Update redraws, and listeners get
            // DragCompleted last.
            m_connector.DesingerCanvas.CoreService.OnCorrectedConnector(m_connector, endPoint, m_isEndpointOfEnd);
            m_connector.Update();

            if (DragCompleted != null)
            {
                DragCompleted(this, m_connector);
            }
        }

        private void Middlepoint_DragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void Middlepoint_DragDelta(object sender, DragDeltaEventArgs e)
        {
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The inner canvas is sized to the designer canvas rather than finalSize, because
            // handle positions are designer-canvas coordinates.
            double width = this.m_connector.DesingerCanvas.DesiredSize.Width;
            double height = this.m_connector.DesingerCanvas.DesiredSize.Height;
            this.m_canvas.Arrange(new Rect(0.0, 0.0, width, height));
            return finalSize;
        }

        /// <summary>
        /// Exposing the inner canvas as the single visual child is what lets WPF render and
        /// hit-test the handles and preview.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return m_visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return m_visualChildren[index];
        }
    }
}
