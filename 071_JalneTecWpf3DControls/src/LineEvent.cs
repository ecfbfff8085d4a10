/*
 * Turns mouse and keyboard input on each observer viewport into line editing actions: hovering and
 * selecting lines or vertices, dragging a rubber-band rectangle to select lines, and drawing a
 * join line from a picked vertex to the cursor. LineEventManager hooks preview handlers on every
 * viewport's ObserverViewport, runs hit tests on each press and move, and reports the results
 * through delegates on the shared viewport manager. The isConcatingLine flag is set from what the
 * join-vertex callbacks return on a press. While it is set, mouse moves update the join line
 * instead of the rectangle selection, until Escape cancels it. A nested ToolTipEventManager
 * receives every lifecycle call this manager gets.
 */
using JalneTec.Wpf3D.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;
using System.Windows.Media.Media3D;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Controls
{
    internal class LineEventManager : EventManager
    {
        /// <summary>
        /// Holds the rubber-band state across press, move and release; its Canvas is reassigned on
        /// each press to the canvas of the viewport that was clicked.
        /// </summary>
        RectSelectEvent rectSelectEvent = new RectSelectEvent();
        /// <summary>
        /// Receives the same Decorator, handler and viewport calls as this manager, so tooltips
        /// follow the same viewports.
        /// </summary>
        ToolTipEventManager toolTipEventManager = new ToolTipEventManager();
        /// <summary>
        /// True while a join line is being drawn. Only the bool returned by JoinLineVertexSelected
        /// or HoveredJoinLineVertexSelected on a press sets it, and only CancelJoinLine clears it.
        /// While it is true, rectangle selection is neither started nor extended.
        /// </summary>
        bool isConcatingLine = false;

        public ToolTipEventManager ToolTipEventManager
        {
            get { return this.toolTipEventManager; }
        }

        /// <summary>
        /// Passes the viewport manager to the nested tooltip manager first, then to the base
        /// implementation.
        /// </summary>
        public override void Decorator(Viewport3DEventManager manager)
        {
            this.toolTipEventManager.Decorator(manager);
            base.Decorator(manager);
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling AddHandlers more than once leaves
        /// a single subscription per event rather than handlers that fire twice.
        /// </summary>
        public override void AddHandlers()
        {
            this.toolTipEventManager.AddHandlers();

            // With no manager or no viewports, only the tooltip handlers are attached.
            if (this.viewportManager != null && this.viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in this.viewportManager.Viewports)
                {
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseMove += new MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                    viewport.ObserverViewport.PreviewKeyUp -= new KeyEventHandler(vp_PreviewKeyUp);
                    viewport.ObserverViewport.PreviewKeyUp += new KeyEventHandler(vp_PreviewKeyUp);
                }
            }
        }

        /// <summary>
        /// Mirrors AddHandlers; the order of the removals has no effect.
        /// </summary>
        public override void RemoveHandlers()
        {
            this.toolTipEventManager.RemoveHandlers();

            if (this.viewportManager != null && this.viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in this.viewportManager.Viewports)
                {
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewKeyUp -= new KeyEventHandler(vp_PreviewKeyUp);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                }
            }
        }

        /// <summary>
        /// Only the tooltip manager tracks single viewports here; this class attaches its own
        /// handlers to the viewports listed by viewportManager in AddHandlers.
        /// </summary>
        public override void AddViewport(Viewport3D v)
        {
            this.toolTipEventManager.AddViewport(v);
        }

        public override void RemoveViewport(Viewport3D v)
        {
            this.toolTipEventManager.RemoveViewport(v);
        }

        /// <summary>
        /// The vertex hit test runs before the line hit test because only the vertex test can set
        /// isConcatingLine, and that flag must be current before the rubber band check below.
        /// </summary>
        private void vp_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ObserverViewport3D o3d = sender as ObserverViewport3D;
            HelixViewport3D vp = o3d.Viewport;

            // Positions are taken relative to the inner Viewport3D, the same space used by the hit
            // tests and the selection rectangle.
            Point p = e.GetPosition(vp.Viewport);

            this.HitTestVertexMouseDown(sender, e);
            this.HitTestLineMouseDown(sender, e);

            // If the flag is still true from an earlier press that hit no vertex, this press does
            // not start a rubber band either.
            if (!this.isConcatingLine)
            {
                this.rectSelectEvent.Canvas = o3d.Canvas;
                this.rectSelectEvent.MouseLeftButtonDown(p);
            }
        }

        /// <summary>
        /// Each move runs the hover hit tests first, then moves the join line end, then extends the
        /// rubber band.
        /// </summary>
        private void vp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D o3d = sender as ObserverViewport3D;
            HelixViewport3D vp = o3d.Viewport;

            Point p = e.GetPosition(vp.Viewport);

            this.HitTestVertexMouseMove(sender, e);
            this.HitTestLineMouseMove(sender, e);

            this.JoinLineMove(sender, e);

            if (!this.isConcatingLine)
            {
                // A non-null rect triggers SelectLinesByRect on every move while dragging, so the
                // selection follows the rectangle as it grows or shrinks.
                Rect? rect = this.rectSelectEvent.MouseMove(p);

                if (rect != null)
                {
                    RectGeometryEventArgs args = new RectGeometryEventArgs();

                    args.SelectRect = rect.Value;
                    this.viewportManager.SelectLinesByRect(vp.Viewport, args);
                }
            }
        }

        /// <summary>
        /// Only Escape is acted on, and e.Handled is not set, so other handlers still see the key.
        /// </summary>
        private void vp_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    this.CancelJoinLine();
                    break;
            }
        }

        /// <summary>
        /// Releasing the button only ends the rubber band; isConcatingLine is untouched, so a join
        /// line outlasts the press that started it.
        /// </summary>
        private void vp_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.rectSelectEvent.MouseLeftButtonUp();
        }

        /// <summary>
        /// A direct vertex hit reports VertexHovered with three indices. Failing that, a hit on an
        /// already hovered vertex keeps the hover, and MeshVertexHoveredCancelled fires only when
        /// neither test finds anything.
        /// </summary>
        private void HitTestVertexMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D o3d = sender as ObserverViewport3D;
            HelixViewport3D vp = o3d.Viewport;

            Point p = e.GetPosition(vp.Viewport);

            MeshObserverVisual3D model3d = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // The three indices and model3d are filled by ref; if nothing is hit they keep their
            // starting values of zero and null.
            bool isVertex = this.GetVertexHitTestInfo(vp.Viewport, p, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

            if (isVertex && this.viewportManager != null && this.viewportManager.VertexHovered != null)
            {
                RayGeometryEventArgs arg = new RayGeometryEventArgs();

                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                this.viewportManager.VertexHovered(model3d, arg);
            }
            else
            {
                // The results of this second test are not passed on; only its bool decides whether
                // the hover is cancelled.
                bool isHoverVertex = this.GetHoveredVertexHitTestInfo(vp.Viewport, p, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

                if (!isHoverVertex)
                    if (this.viewportManager.MeshVertexHoveredCancelled != null)
                        this.viewportManager.MeshVertexHoveredCancelled();
            }
        }

        /// <summary>
        /// A plain vertex hit asks JoinLineVertexSelected whether to start joining, and its answer
        /// becomes isConcatingLine. Failing that, a hovered vertex hit asks
        /// HoveredJoinLineVertexSelected. If neither test hits, isConcatingLine keeps its previous
        /// value.
        /// </summary>
        private void HitTestVertexMouseDown(object sender, MouseEventArgs e)
        {
            ObserverViewport3D o3d = sender as ObserverViewport3D;
            HelixViewport3D vp = o3d.Viewport;

            Point p = e.GetPosition(vp.Viewport);

            MeshObserverVisual3D model3d = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            bool isVertex = this.GetVertexHitTestInfo(vp.Viewport, p, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

            if (isVertex && this.viewportManager != null && this.viewportManager.JoinLineVertexSelected != null)
            {
                JoinVertexEventArgs arg = new JoinVertexEventArgs();

                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                this.isConcatingLine = this.viewportManager.JoinLineVertexSelected(model3d, arg);
            }
            else
            {
                bool isHoveredVertex = this.GetHoveredVertexHitTestInfo(vp.Viewport, p, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

                if (isHoveredVertex && this.viewportManager != null && this.viewportManager.HoveredJoinLineVertexSelected != null)
                {
                    JoinVertexEventArgs arg = new JoinVertexEventArgs();

                    arg.VertexIndex1 = vertexIndex1;
                    arg.VertexIndex2 = vertexIndex2;
                    arg.VertexIndex3 = vertexIndex3;
                    this.isConcatingLine = this.viewportManager.HoveredJoinLineVertexSelected(model3d, arg);
                }
            }
        }

        /// <summary>
        /// A single VisualTreeHelper hit test result is shared by the line test and the
        /// hovered-line test, so the tree is walked once per move.
        /// </summary>
        private void HitTestLineMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D o3d = sender as ObserverViewport3D;
            HelixViewport3D vp = o3d.Viewport;

            Point p = e.GetPosition(vp.Viewport);

            MeshObserverVisual3D model3d = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            HitTestResult result = VisualTreeHelper.HitTest(vp, p);

            bool isLine = this.GetLineHitTestInfo(result, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

            if (isLine && this.viewportManager != null && this.viewportManager.LineHovered != null)
            {
                RayGeometryEventArgs arg = new RayGeometryEventArgs();

                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                this.viewportManager.LineHovered(model3d, arg);
            }
            else
            {
                // As with vertices, only the bool from the hovered-line test matters; it keeps the
                // hover alive without re-reporting it.
                bool isHoverVertex = this.GetHoveredLineHitTestInfo(result, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

                if (!isHoverVertex)
                    if (this.viewportManager.MeshLineHoveredCancelled != null)
                        this.viewportManager.MeshLineHoveredCancelled();
            }
        }

        /// <summary>
        /// A line hit reports a selection, and a hit on an already selected line reports
        /// SelectedLineCanceled. Any other press clears all selected lines, so a press on empty
        /// space deselects everything.
        /// </summary>
        private void HitTestLineMouseDown(object sender, MouseEventArgs e)
        {
            ObserverViewport3D o3d = sender as ObserverViewport3D;
            HelixViewport3D vp = o3d.Viewport;

            Point p = e.GetPosition(vp.Viewport);

            MeshObserverVisual3D model3d = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            HitTestResult result = VisualTreeHelper.HitTest(vp, p);

            bool isLine = this.GetLineHitTestInfo(result, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

            if (isLine && this.viewportManager != null && this.viewportManager.HoveredLineSelected != null)
            {
                RayGeometryEventArgs arg = new RayGeometryEventArgs();

                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;

                // Ctrl is read from the live keyboard state when the press is handled; either Ctrl
                // key marks the selection as additive.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    arg.IsMultiSelected = true;

                this.viewportManager.LineSelected(model3d, arg);
            }
            else
            {
                bool isVertex = this.GetSelectedLineHitTestInfo(result, ref model3d, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);

                if (isVertex && this.viewportManager != null && this.viewportManager.SelectedLineCanceled != null)
                {
                    RayGeometryEventArgs arg = new RayGeometryEventArgs();

                    arg.VertexIndex1 = vertexIndex1;
                    arg.VertexIndex2 = vertexIndex2;
                    arg.VertexIndex3 = vertexIndex3;

                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        arg.IsMultiSelected = true;

                    this.viewportManager.SelectedLineCanceled(model3d, arg);
                }
                else
                {
                    // This branch also runs when the press hit a vertex, since the vertex test
                    // above does not stop line handling.
                    this.viewportManager.CancelSelectedLines();
                }
            }
        }

        /// <summary>
        /// While joining, the cursor is projected into 3D and sent to UpdateJoinLine with a null
        /// sender; only Position is set in the event args.
        /// </summary>
        private void JoinLineMove(object sender, MouseEventArgs e)
        {
            if (this.isConcatingLine)
            {
                ObserverViewport3D o3d = sender as ObserverViewport3D;
                HelixViewport3D vp = o3d.Viewport;

                Point p = e.GetPosition(vp.Viewport);

                Point3D? p3d = Transform2DTo3DHelper.Transform(vp.Viewport, p);

                // When the projection yields null, no update is sent for this move.
                if (p3d != null)
                {
                    Point3D p3 = p3d.Value;

                    if (this.viewportManager != null && this.viewportManager.UpdateJoinLine != null)
                    {
                        JoinVertexEventArgs arg = new JoinVertexEventArgs();

                        arg.Position = p3;
                        this.viewportManager.UpdateJoinLine(null, arg);
                    }
                }
            }
        }

        /// <summary>
        /// isConcatingLine is cleared only when a CancelJoinLine callback exists; without one,
        /// Escape leaves join mode on and rectangle selection stays off.
        /// </summary>
        private void CancelJoinLine()
        {
            if (this.viewportManager != null && this.viewportManager.CancelJoinLine != null)
            {
                this.viewportManager.CancelJoinLine(null, null);
                this.isConcatingLine = false;
            }
        }
    }

    /// <summary>
    /// The returned bool decides whether join-line drawing starts.
    /// </summary>
    public delegate bool JoinVertexEventHandler(object sender, JoinVertexEventArgs e);

    /// <summary>
    /// Carries the viewport together with its selection rectangle.
    /// </summary>
    public delegate void RectSelectEventHandler(Viewport3D vp, RectGeometryEventArgs e);

    public delegate void ViewportEventHandler(object sender, ViewportEventArgs e);

    public delegate void TranslationEventHandler(object sender, TranslationEventArgs e);

    public class RectGeometryEventArgs : ViewportEventArgs
    {
        /// <summary>
        /// Given in the 2D coordinates of the inner Viewport3D, as built from the mouse positions
        /// in vp_PreviewMouseMove.
        /// </summary>
        public Rect SelectRect
        {
            get;
            set;
        }
    }
}
