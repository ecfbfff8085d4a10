/*
 * Routes mouse and key input on each observer viewport to face-level callbacks on the shared
 * Viewport3DEventManager, and runs a face-joining mode plus rectangle selection. A left press
 * first tests for a vertex, and the callback's result switches joining on or off. It then walks a
 * face chain of select, hovered-select, deselect and clear-all, and starts a selection rectangle
 * if joining is off. Moves report vertex and face hover, stream 3D cursor positions while joining,
 * and otherwise select faces by the dragged rectangle. Escape cancels joining and release ends the
 * rectangle, and Decorator must run first because it sets viewportManager.
 */
using JalneTec.Wpf3D.Core;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Controls
{
    /// <summary>
    /// 面的鼠标事件管理器
    /// </summary>
    partial class FaceEventManager : EventManager
    {
        /// <summary>
        /// Shared by all viewports; its Canvas is reassigned to the pressed viewport's canvas on
        /// each press that starts a selection.
        /// </summary>
        RectSelectEvent rectSelectEvent = new RectSelectEvent();

        /// <summary>
        /// 是否在拼接面
        /// </summary>
        bool isConcatingFace = false;

        /// <summary>
        /// Receives its Decorator, AddHandlers, RemoveHandlers, AddViewport and RemoveViewport
        /// calls through this class, so it is attached and detached together with the face
        /// handlers.
        /// </summary>
        ToolTipEventManager toolTipEventManager = new ToolTipEventManager();

        /// <summary>
        /// 提示框事件管理器
        /// </summary>
        public ToolTipEventManager ToolTipEventManager
        {
            get { return toolTipEventManager; }
        }

        /// <summary>
        /// 工具提示也增加事件处理器
        /// </summary>
        /// <param name="manager"></param>
        public override void Decorator(Viewport3DEventManager manager)
        {
            // The tooltip manager is decorated first; base.Decorator then stores manager in
            // viewportManager and calls this class's AddHandlers, which calls
            // ToolTipEventManager.AddHandlers again.
            toolTipEventManager.Decorator(manager);
            base.Decorator(manager);
        }

        /// <summary>
        /// 增加事件到各个子视图的鼠标事件
        /// </summary>
        public override void AddHandlers()
        {
            ToolTipEventManager.AddHandlers();

            // Without a prior Decorator call viewportManager is null and only the tooltip handlers
            // are attached.
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in viewportManager.Viewports)
                {
                    // Each handler is detached before it is attached, so repeated AddHandlers
                    // calls leave a single subscription per viewport; the removal matches because
                    // delegates to the same method on the same instance compare equal.
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                    viewport.ObserverViewport.PreviewKeyUp -= new System.Windows.Input.KeyEventHandler(vp_PreviewKeyUp);
                    viewport.ObserverViewport.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(vp_PreviewKeyUp);
                }
            }
        }

        /// <summary>
        /// 从各个子视图的鼠标事件中移除相应的事件
        /// </summary>
        public override void RemoveHandlers()
        {
            ToolTipEventManager.RemoveHandlers();

            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in viewportManager.Viewports)
                {
                    // Detaches the same four handlers AddHandlers attaches, including the key
                    // handler; removing one that is not attached does nothing.
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewKeyUp -= new System.Windows.Input.KeyEventHandler(vp_PreviewKeyUp);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                }
            }
        }

        public override void AddViewport(System.Windows.Controls.Viewport3D v)
        {
            // Only the tooltip manager reacts to a single added viewport; the face handlers reach
            // a viewport only through AddHandlers iterating viewportManager.Viewports.
            ToolTipEventManager.AddViewport(v);
        }

        public override void RemoveViewport(System.Windows.Controls.Viewport3D v)
        {
            ToolTipEventManager.RemoveViewport(v);
        }

        void vp_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            // Vertex testing runs before the face chain and before the rectangle check, so a press
            // that turns joining on through the vertex callback also suppresses the selection
            // rectangle for that same press.
            HitTestVertexMouseDown(sender, e);
            HitTestFaceMouseDown(sender, e);

            // isConcatingFace is assigned only when a join-vertex callback is invoked, so a press
            // on empty space keeps whatever joining state the previous press or Escape left.
            if (!isConcatingFace)
            {
                rectSelectEvent.Canvas = vp.Canvas;
                rectSelectEvent.MouseLeftButtonDown(screenPostition);
            }
        }

        void vp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Order per move: vertex hover, face hover, join update, then rectangle selection,
            // which is skipped while joining.
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            HitTestVertexMouseMove(sender, e);
            HitTestFaceMouseMove(sender, e);

            JoinFaceMove(sender, e);

            if (!isConcatingFace)
            {
                // A rectangle comes back only between a press that started selection and the
                // release, and only once a canvas was set; the rectangle from the press point to
                // the cursor is resent on every move, so the face selection follows the drag.
                var arg = rectSelectEvent.MouseMove(screenPostition);
                if (arg != null)
                {
                    var a = new RectGeometryEventArgs();
                    a.SelectRect = arg.Value;
                    viewportManager.SelectFacesByRect(viewport.Viewport, a);
                }
            }
        }

        void vp_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // The manager is notified before the flag is cleared; other keys are ignored.
            if (e.Key == Key.Escape)
            {
                CancelJoinFace();
                isConcatingFace = false;
            }
        }

        void vp_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the rectangle and removes it from the canvas; the joining flag is left as it
            // is.
            rectSelectEvent.MouseLeftButtonUp();
        }

        void HitTestVertexMouseDown(object sender, MouseEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            MeshObserverVisual3D selMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // An exact vertex hit is tried first and, failing that, a hovered vertex; the value
            // the invoked callback returns becomes the joining flag. A hit whose
            // JoinFaceVertexSelected is null also falls to the hovered branch, because the null
            // check is part of the same condition.
            bool hit = GetVertexHitTestInfo(viewport.Viewport, screenPostition, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            if (hit &&
                viewportManager != null && viewportManager.JoinFaceVertexSelected != null)
            {
                var arg = new JoinVertexEventArgs();
                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                isConcatingFace = viewportManager.JoinFaceVertexSelected(selMesh, arg);
            }
            else
            {
                var hitTestResult = VisualTreeHelper.HitTest(viewport, screenPostition);
                bool isHovered = GetHoveredVertexHitTestInfo(viewport.Viewport, screenPostition, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                if (isHovered &&
                    viewportManager != null && viewportManager.HoveredJoinFaceVertexSelected != null)
                {
                    var arg = new JoinVertexEventArgs();
                    arg.VertexIndex1 = vertexIndex1;
                    arg.VertexIndex2 = vertexIndex2;
                    arg.VertexIndex3 = vertexIndex3;
                    isConcatingFace = viewportManager.HoveredJoinFaceVertexSelected(selMesh, arg);
                }
            }
        }

        void HitTestVertexMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            MeshObserverVisual3D selMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // A direct vertex hit reports hover; otherwise MeshVertexHoveredCancelled runs only
            // when the hovered-vertex test also fails, so a position that passes that test leaves
            // the hover state unchanged.
            bool hit = GetVertexHitTestInfo(viewport.Viewport, screenPostition, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            if (hit &&
                viewportManager != null && viewportManager.VertexHovered != null)
            {
                var arg = new RayGeometryEventArgs();
                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                viewportManager.VertexHovered(selMesh, arg);
            }
            else
            {
                bool isHovered = GetHoveredVertexHitTestInfo(viewport.Viewport, screenPostition, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                if (!isHovered && viewportManager.MeshVertexHoveredCancelled != null)
                    viewportManager.MeshVertexHoveredCancelled();
            }
        }

        void JoinFaceMove(object sender, MouseEventArgs e)
        {
            // Outside joining mode moves do nothing here; inside it, each move converts the cursor
            // to a 3D point and sends it as Position with a null sender.
            if (isConcatingFace)
            {
                ObserverViewport3D vp = sender as ObserverViewport3D;
                HelixViewport3D viewport = vp.Viewport;
                Point screenPostition = e.GetPosition(viewport.Viewport);

                Point3D? p = Transform2DTo3DHelper.Transform(viewport.Viewport, screenPostition);
                // No update is sent when Transform yields no point.
                if (p.HasValue)
                {
                    Point3D pos = p.Value;
                    // The call is made only when UpdateJoinFace is set.
                    if (viewportManager != null && viewportManager.UpdateJoinFace != null)
                    {
                        var arg = new JoinVertexEventArgs();
                        arg.Position = pos;
                        viewportManager.UpdateJoinFace(null, arg);
                    }
                }
            }
        }

        void CancelJoinFace()
        {
            // Both sender and args are null, so the manager's handler receives no details about
            // which face or vertex was being joined.
            if (viewportManager != null && viewportManager.CancelJoinFace != null)
            {
                viewportManager.CancelJoinFace(null, null);
            }
        }

        void HitTestFaceMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            MeshObserverVisual3D selMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // A direct face hit reports hover; otherwise the hover is cancelled only when the
            // hovered-face test on the same position also fails.
            bool hit = GetFaceHitTestInfo(viewport.Viewport, screenPostition, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            if (hit && viewportManager != null && viewportManager.FaceHovered != null)
            {
                var arg = new RayGeometryEventArgs();
                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                viewportManager.FaceHovered(selMesh, arg);
            }
            else
            {
                var hitTestResult = VisualTreeHelper.HitTest(viewport, screenPostition);
                bool isHovered = GetHoveredFaceHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                if (!isHovered && viewportManager.MeshFaceHoveredCancelled != null)
                    viewportManager.MeshFaceHoveredCancelled();
            }
        }

        void HitTestFaceMouseDown(object sender, MouseEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            MeshObserverVisual3D selMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // One hit test result is shared by the three fallbacks below, so each stage judges the
            // same element under the cursor.
            var hitTestResult = VisualTreeHelper.HitTest(viewport, screenPostition);
            bool hit = GetFaceHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            // Chain for a press: a face hit selects, else a hovered face is selected, else an
            // already-selected face is deselected, else every face selection is cleared. Each
            // stage also needs its delegate set; a null delegate passes the press on to the next
            // stage.
            if (hit &&
                viewportManager != null && viewportManager.FaceSelected != null)
            {
                var arg = new RayGeometryEventArgs();
                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                // Holding either Ctrl key marks the request as multi-select; every stage computes
                // the flag the same way.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    arg.IsMultiSelected = true;
                viewportManager.FaceSelected(selMesh, arg);
            }
            else
            {
                bool isHovered = GetHoveredFaceHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                if (isHovered &&
                    viewportManager != null && viewportManager.HoveredFaceSelected != null)
                {
                    var arg = new RayGeometryEventArgs();
                    arg.VertexIndex1 = vertexIndex1;
                    arg.VertexIndex2 = vertexIndex2;
                    arg.VertexIndex3 = vertexIndex3;
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        arg.IsMultiSelected = true;
                    viewportManager.HoveredFaceSelected(selMesh, arg);
                }
                else
                {
                    bool isSelected = GetSelectedFaceHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                    if (isSelected &&
                        viewportManager != null && viewportManager.SelectedFaceCanceled != null)
                    {
                        var arg = new RayGeometryEventArgs();
                        arg.VertexIndex1 = vertexIndex1;
                        arg.VertexIndex2 = vertexIndex2;
                        arg.VertexIndex3 = vertexIndex3;
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                            arg.IsMultiSelected = true;
                        viewportManager.SelectedFaceCanceled(selMesh, arg);
                    }
                    else
                        viewportManager.CancelSelectedFaces();
                }
            }
        }
    }
}
