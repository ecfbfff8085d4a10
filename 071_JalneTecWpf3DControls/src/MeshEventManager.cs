/*
 * Lets the user drag a mesh in a viewport. A left press on a MeshObserverVisual3D reports it as
 * selected and records the 3D start point, each move with the button held reports the 3D offset
 * since the previous point, and release reports the finished move and resets. canMove, srcPosition
 * and moveMesh carry the drag between the three handlers, which reach viewports only through
 * AddHandlers.
 */
using JalneTec.Wpf3D.Core;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Controls
{
    class MeshEventManager:EventManager
    {
        /// <summary>
        /// canMove and moveMesh are set by a press on a mesh and cleared by any release; moves act
        /// only while canMove is true.
        /// </summary>
        bool canMove = false;
        Point3D srcPosition;
        MeshObserverVisual3D moveMesh;

        /// <summary>
        /// 增加事件到各个子视图的鼠标事件
        /// </summary>
        public override void AddHandlers()
        {
            // Detaching first keeps a single subscription per viewport when AddHandlers is called
            // more than once.
            RemoveHandlers();
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in viewportManager.Viewports)
                {
                    // Mouse-down, move and button-up are all attached here; RemoveHandlers
                    // detaches all three.
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                }
            }
        }

        /// <summary>
        /// 从各个子视图的鼠标事件中移除相应的事件
        /// </summary>
        public override void RemoveHandlers()
        {
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (MeshViewport3D viewport in viewportManager.Viewports)
                {
                    viewport.ObserverViewport.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonDown);
                    viewport.ObserverViewport.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(vp_PreviewMouseMove);
                    viewport.ObserverViewport.PreviewMouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(vp_PreviewMouseLeftButtonUp);
                }
            }
        }

        /// <summary>
        /// Nothing happens per viewport; handlers reach viewports only through AddHandlers.
        /// </summary>
        public override void AddViewport(System.Windows.Controls.Viewport3D v)
        {
            ;
        }

        public override void RemoveViewport(System.Windows.Controls.Viewport3D v)
        {
            ;
        }

        void vp_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ObserverViewport3D vp = sender as ObserverViewport3D;

            HelixViewport3D viewport = vp.Viewport;
            var screenPostition = e.GetPosition(viewport.Viewport);
            var hitTestResult = System.Windows.Media.VisualTreeHelper.HitTest(viewport.Viewport, screenPostition);

            // Only a hit whose visual is a MeshObserverVisual3D starts a drag; a press elsewhere
            // starts nothing.
            if (hitTestResult != null && hitTestResult.VisualHit != null)
            {
                var m = hitTestResult.VisualHit as MeshObserverVisual3D;
                if (m != null)
                {
                    if (viewportManager != null && viewportManager.MeshSelected != null)
                        viewportManager.MeshSelected(m, new ViewportEventArgs());
                    
                    moveMesh = m;
                    canMove = true;
                    // The start point is stored through the callback, and the first offset is
                    // measured from it.
                    new Transform2DTo3DHelper().To3D(viewport.Viewport, e.GetPosition(viewport), (f) => { srcPosition = f; });
                }
            }
        }

        void vp_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The final notification carries the mesh and no offset of its own; offsets were
            // already delivered move by move through PreviewMeshTranslated.
            if (viewportManager != null && viewportManager.MeshTranslated != null && moveMesh != null)
            {
                var arg = new TranslationEventArgs();
                viewportManager.MeshTranslated(moveMesh, arg);
            }

            // Reset runs on every release, even when no drag was in progress.
            canMove = false;
            moveMesh = null;
        }

        void vp_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Both must hold: a drag started on a mesh and the left button is still down.
            if (canMove && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ObserverViewport3D vp = sender as ObserverViewport3D;
                HelixViewport3D viewport = vp.Viewport;
                new Transform2DTo3DHelper().To3D(viewport.Viewport, e.GetPosition(viewport), (f) =>
                {
                    if (viewportManager != null && viewportManager.PreviewMeshTranslated != null && moveMesh != null)
                    {
                        var arg = new TranslationEventArgs();
                        // Offsets are incremental: with srcPosition (1,0,0) and f (1.5,0.2,0) the
                        // offset is (0.5,0.2,0) and srcPosition becomes f, so the next move is
                        // measured from (1.5,0.2,0).
                        arg.Offset = f - srcPosition;
                        viewportManager.PreviewMeshTranslated(moveMesh, arg);
                        srcPosition = f;
                    }
                });
            }
        }
    }
}
