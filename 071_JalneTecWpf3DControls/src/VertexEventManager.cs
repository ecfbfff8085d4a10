/*
 * Routes mouse input on each observer viewport to vertex-level callbacks on the shared
 * Viewport3DEventManager and runs rectangle selection of vertices. A press tries, in order,
 * selecting a hit vertex, selecting a hovered vertex and deselecting an already-selected vertex.
 * Only when none applies does it clear the vertex selection and start a selection rectangle. Moves
 * report vertex hover and, while a rectangle is active, select the vertices inside it, and release
 * ends the rectangle. Decorator must run first, since it sets viewportManager and then calls
 * AddHandlers.
 */
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Controls
{
    partial class VertexEventManager: EventManager
    {
        /// <summary>
        /// Unlike the face manager, the rectangle here starts only after every vertex stage of a
        /// press has declined the press.
        /// </summary>
        RectSelectEvent rectSelectEvent = new RectSelectEvent();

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
            // The tooltip manager is decorated first; base.Decorator then stores manager and calls
            // this class's AddHandlers, which calls ToolTipEventManager.AddHandlers again.
            toolTipEventManager.Decorator(manager);
            base.Decorator(manager);
        }

        /// <summary>
        /// 增加事件到各个子视图的鼠标事件
        /// </summary>
        public override void AddHandlers()
        {
            ToolTipEventManager.AddHandlers();

            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in viewportManager.Viewports)
                {
                    // Each handler is detached before it is attached so repeated AddHandlers calls
                    // leave one subscription per viewport.
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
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
                    // Mirrors the three handlers AddHandlers attaches; this manager has no key
                    // handler.
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                }
            }
        }

        public override void AddViewport(System.Windows.Controls.Viewport3D v)
        {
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

            MeshObserverVisual3D selMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // One hit test result feeds all three vertex stages below.
            var hitTestResult = VisualTreeHelper.HitTest(viewport, screenPostition);
            bool hit = GetVertexHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            // A vertex hit counts only when VertexSelected is set; otherwise the press falls to
            // the hovered stage, and likewise on down the chain.
            if (hit &&
                viewportManager != null && viewportManager.VertexSelected != null)
            {
                var arg = new RayGeometryEventArgs();
                arg.VertexIndex1 = vertexIndex1;
                arg.VertexIndex2 = vertexIndex2;
                arg.VertexIndex3 = vertexIndex3;
                // Holding either Ctrl key marks the request as multi-select in each stage.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    arg.IsMultiSelected = true;
                viewportManager.VertexSelected(selMesh, arg);
            }
            else
            {
                bool isHovered = GetHoveredVertexHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                if (isHovered &&
                    viewportManager != null && viewportManager.HoveredVertexSelected != null)
                {
                    var arg = new RayGeometryEventArgs();
                    arg.VertexIndex1 = vertexIndex1;
                    arg.VertexIndex2 = vertexIndex2;
                    arg.VertexIndex3 = vertexIndex3;
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        arg.IsMultiSelected = true;
                    viewportManager.HoveredVertexSelected(selMesh, arg);
                }
                else 
                {
                    bool isSelected = GetSelectedVertexHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                    if (isSelected &&
                        viewportManager != null && viewportManager.SelectedVertexCanceled != null)
                    {
                        var arg = new RayGeometryEventArgs();
                        arg.VertexIndex1 = vertexIndex1;
                        arg.VertexIndex2 = vertexIndex2;
                        arg.VertexIndex3 = vertexIndex3;
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                            arg.IsMultiSelected = true;
                        viewportManager.SelectedVertexCanceled(selMesh, arg);
                    }
                    else
                    {
                        // Reached when no stage applied: the pressed viewport's canvas becomes the
                        // drawing surface, the rectangle starts at the press point, the manager
                        // may prepare with the viewport, and the vertex selection is cleared.
                        rectSelectEvent.Canvas = vp.Canvas;
                        rectSelectEvent.MouseLeftButtonDown(screenPostition);
                        // IsRectSelectMode is always true right after MouseLeftButtonDown, so only
                        // the delegate check decides whether PrepareRectSelect runs.
                        if (rectSelectEvent.IsRectSelectMode && viewportManager != null && viewportManager.PrepareRectSelect != null)
                            viewportManager.PrepareRectSelect(vp);
                        viewportManager.CancelSelectedVertexes();
                    }
                }
            }
        }

        void vp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;
            HelixViewport3D viewport = vp.Viewport;
            Point screenPostition = e.GetPosition(viewport.Viewport);

            MeshObserverVisual3D selMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // A direct vertex hit reports hover; otherwise the hover is cancelled only when the
            // hovered-vertex test also fails.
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
                var hitTestResult = VisualTreeHelper.HitTest(viewport, screenPostition);

                bool isHovered = GetHoveredVertexHitTestInfo(hitTestResult, ref selMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
                if (!isHovered && viewportManager.MeshVertexHoveredCancelled != null)
                    viewportManager.MeshVertexHoveredCancelled();
            }

            // Runs after the hover step on every move; a rectangle comes back only during a drag
            // that began at the fallback stage of a press, so SelectVertexesByRect is re-run with
            // the current rectangle on each move.
            var arg1 = rectSelectEvent.MouseMove(screenPostition);
            if (arg1 != null)
            {
                var a = new RectGeometryEventArgs();
                a.SelectRect = arg1.Value;
                viewportManager.SelectVertexesByRect(viewport.Viewport, a);
            }
        }

        void vp_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Removes the drawn rectangle; later moves return null until a press reaches the
            // fallback stage again.
            rectSelectEvent.MouseLeftButtonUp();
        }
    }
}
