/*
 * Handles mouse input in snapshot-vertex mode. A left click is classified against the scene and
 * reported through one of three snapshot callbacks on the Viewport3DEventManager, while mouse
 * movement is reported through VertexHovered. It owns a ToolTipEventManager and forwards
 * Decorator, AddHandlers, RemoveHandlers, AddViewport and RemoveViewport to it, so tooltip
 * hovering is switched on and off together with this mode. Handlers are attached to each
 * viewport's ObserverViewport, which is why they cast the sender to ObserverViewport3D.
 */
using System.Windows;
using System.Windows.Media;
using JalneTec.Wpf3D.Core;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Helper;
using JalneTec.Wpf3D.Framework;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Controls
{
    class SnapshotVertexEventManager : EventManager
    {
        /// <summary>
        /// Created with this instance and exposed so EventManagerCaller can subscribe to its
        /// tooltip events.
        /// </summary>
        ToolTipEventManager toolTipEventManager = new ToolTipEventManager();
        public ToolTipEventManager ToolTipEventManager
        {
            get
            {
                return toolTipEventManager;
            }
        }
        public override void Decorator(Viewport3DEventManager manager)
        {
            // The tooltip manager is given the same Viewport3DEventManager as this one, ahead of
            // the base call.
            toolTipEventManager.Decorator(manager);
            base.Decorator(manager);
        }
        public override void AddHandlers()
        {
            toolTipEventManager.AddHandlers();
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (var vp in viewportManager.Viewports)
                {
                    // Removing before adding keeps at most one subscription per viewport, so
                    // repeated AddHandlers calls, as when modes are switched back and forth, do
                    // not make a handler fire twice per event.
                    vp.ObserverViewport.PreviewMouseLeftButtonDown -= vp_PreviewMouseLeftButtonDown;
                    vp.ObserverViewport.PreviewMouseLeftButtonDown += vp_PreviewMouseLeftButtonDown;
                    vp.ObserverViewport.PreviewMouseMove -= vp_PreviewMouseMove;
                    vp.ObserverViewport.PreviewMouseMove += vp_PreviewMouseMove;
                }
            }
        }

        public override void RemoveHandlers()
        {
            toolTipEventManager.RemoveHandlers();
            // Does nothing when viewportManager or its viewport list is null.
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (var vp in viewportManager.Viewports)
                {
                    vp.ObserverViewport.PreviewMouseLeftButtonDown -= vp_PreviewMouseLeftButtonDown;
                    vp.ObserverViewport.PreviewMouseMove -= vp_PreviewMouseMove;
                }
            }
        }

        public override void AddViewport(System.Windows.Controls.Viewport3D v)
        {
            toolTipEventManager.AddViewport(v);
        }

        public override void RemoveViewport(System.Windows.Controls.Viewport3D v)
        {
            toolTipEventManager.RemoveViewport(v);
        }
        void vp_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ObserverViewport3D vv=  sender as ObserverViewport3D;
            var helixView = vv.Viewport;
            Point pp = e.GetPosition(helixView.Viewport);
            MeshObserverVisual3D targetMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;
            // One hit test at the click point is shared by all three checks below, which read the
            // same result in turn.
            var filterResult = VisualTreeHelper.HitTest(helixView, pp);
            var result1 = GetVertexHitTestInfo(filterResult,ref targetMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            // The checks run in priority order: a plain vertex hit, then a hovered vertex, then a
            // selected vertex. The first check that succeeds and has a callback assigned wins and
            // ends the handler. Example: if the vertex test succeeds but SnapshotVertexSelected is
            // null, control falls through to the hovered-vertex test.
            if (result1 && viewportManager != null && viewportManager.SnapshotVertexSelected != null)
            {
                RayGeometryEventArgs args= new RayGeometryEventArgs();
                args.VertexIndex1 = vertexIndex1;
                args.VertexIndex2 = vertexIndex2;
                args.VertexIndex3 = vertexIndex3;
                viewportManager.SnapshotVertexSelected(targetMesh, args);
                return;
            }

            if (GetHoveredVertexHitTestInfo(filterResult,ref targetMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3) && viewportManager != null && viewportManager.SnapshotHoveredVertexSelected != null)
            {
                RayGeometryEventArgs args = new RayGeometryEventArgs();
                args.VertexIndex1 = vertexIndex1;
                args.VertexIndex2 = vertexIndex2;
                args.VertexIndex3 = vertexIndex3;
                viewportManager.SnapshotHoveredVertexSelected(targetMesh, args);
                return;
            }
            // Last case, so it needs no return.
            if (GetSelectedVertexHitTestInfo(filterResult, ref targetMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3))
            {
                if (viewportManager != null && viewportManager.SnapshotSelectedVertexSelected != null)
                {
                    RayGeometryEventArgs args = new RayGeometryEventArgs();
                    args.VertexIndex1 = vertexIndex1;
                    args.VertexIndex2 = vertexIndex2;
                    args.VertexIndex3 = vertexIndex3;
                    viewportManager.SnapshotSelectedVertexSelected(targetMesh, args);
                }
            }
        }

        void vp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D v =  sender as ObserverViewport3D;
            var helixView = v.Viewport;
            Point pp = e.GetPosition(helixView.Viewport);
            MeshObserverVisual3D targetMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;

            // Uses the overload that hit-tests the viewport at the point directly rather than a
            // precomputed result, and reports every successful hit to VertexHovered without
            // remembering the previous vertex.
            if (GetVertexHitTestInfo(helixView.Viewport, pp, ref targetMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3) && viewportManager != null && viewportManager.VertexHovered != null)
            {
                RayGeometryEventArgs args = new RayGeometryEventArgs();
                args.VertexIndex1 = vertexIndex1;
                args.VertexIndex2 = vertexIndex2;
                args.VertexIndex3 = vertexIndex3;
                viewportManager.VertexHovered(targetMesh, args);
            }
        }
    }
}
