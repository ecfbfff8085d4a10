/*
 * Switches which hit-test manager listens to the shared viewports and relays tooltip requests from
 * those managers to its own ShowToolTip and HideToolTip events. Every single-mode Detector* method
 * first detaches the current manager through UnDetector. It then either creates its manager and
 * calls Decorator with the Viewport3DEventManager given to the constructor, or calls AddHandlers
 * on the one it already built, and finally records it in currentEventManager. Managers are created
 * lazily and reused, so switching modes detaches and reattaches handlers rather than rebuilding
 * objects. The tooltip manager is switched on and off separately and is untouched by UnDetector.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using JalneTec.Wpf3D.Core;
namespace JalneTec.Wpf3D.Controls
{
    /// <summary>
    /// Adds a 3D Position to the hit data carried by RayGeometryEventArgs.
    /// </summary>
    public class JoinVertexEventArgs:RayGeometryEventArgs
    {
        public System.Windows.Media.Media3D.Point3D Position { get; set; }
    }
    public class EventManagerCaller
    {
        public event Action<Point, string> ShowToolTip;
        public event Action HideToolTip;
        /// <summary>
        /// Every manager built here is decorated with this same instance, so they all share its
        /// viewports and callback fields.
        /// </summary>
        Viewport3DEventManager viewportMananger;
        MeshEventManager meshManager;

        LineEventManager lineManager;
        FaceEventManager faceManager;
        VertexEventManager pointManager;
        SnapshotVertexEventManager snapshotVertexMananger;

        ToolTipEventManager toolTipEventManager;
        /// <summary>
        /// The manager whose handlers UnDetector removes; each single-mode Detector* method sets
        /// it, while DetectorMeshAndVertex and DetectorToolTip leave it unchanged.
        /// </summary>
        EventManager currentEventManager;
        /// <summary>
        /// Holds the manager that was current when DetectorSnapshotVertex ran, so DetectorObject3D
        /// can reattach it; if nothing was saved, DetectorObject3D builds a VertexEventManager
        /// here.
        /// </summary>
        EventManager object3DEventManager;
        public EventManagerCaller(Viewport3DEventManager vm)
        {
            viewportMananger = vm;
        }
        /// <summary>
        /// Attaches mesh and vertex picking together without detaching the current manager or
        /// changing currentEventManager, so a later UnDetector removes neither set of handlers
        /// unless one of them happens to be current.
        /// </summary>
        public void DetectorMeshAndVertex()
        {
            if (meshManager == null)
            {
                meshManager = new MeshEventManager();
                meshManager.Decorator(viewportMananger);
            }
            else
            {
                meshManager.AddHandlers();
            }
            if (pointManager == null)
            {
                pointManager = new VertexEventManager();
                pointManager.Decorator(viewportMananger);
                // The relays are subscribed only in the creation branch, and AddHandlers on later
                // calls leaves them in place, so each manager's tooltip events reach this class
                // once.
                pointManager.ToolTipEventManager.ShowToolTip += toolTipEventManager_ShowToolTip;
                pointManager.ToolTipEventManager.HideToolTip += toolTipEventManager_HideToolTip;
            }
            else
            {
                pointManager.AddHandlers();
            }
        }
        public void DetectorMesh()
        {
            // Detaching first keeps the previous mode's handlers from reacting to the same mouse
            // events as the new mode.
            UnDetector();
            if (meshManager == null)
            {
                meshManager = new MeshEventManager();
                meshManager.Decorator(viewportMananger);
            }
            else
            {
                meshManager.AddHandlers();
            }
            currentEventManager = meshManager;
        }

        public void DetectorFace()
        {
            UnDetector();
            if (faceManager == null)
            {
                faceManager = new FaceEventManager();
                faceManager.Decorator(viewportMananger);
                faceManager.ToolTipEventManager.ShowToolTip += toolTipEventManager_ShowToolTip;
                faceManager.ToolTipEventManager.HideToolTip += toolTipEventManager_HideToolTip;
            }
            else
            {
                faceManager.AddHandlers();
            }
            currentEventManager = faceManager;
        }
        public void DetectorLine()
        {
            UnDetector();
            if (lineManager == null)
            {
                lineManager = new LineEventManager();
                lineManager.Decorator(viewportMananger);
                lineManager.ToolTipEventManager.ShowToolTip += toolTipEventManager_ShowToolTip;
                lineManager.ToolTipEventManager.HideToolTip += toolTipEventManager_HideToolTip;
            }
            else
            {
                lineManager.AddHandlers();
            }
            currentEventManager = lineManager;
        }

        public void DetectorVertex()
        {
            UnDetector();
            if (pointManager == null)
            {
                pointManager = new VertexEventManager();
                pointManager.Decorator(viewportMananger);
                pointManager.ToolTipEventManager.ShowToolTip += toolTipEventManager_ShowToolTip;
                pointManager.ToolTipEventManager.HideToolTip += toolTipEventManager_HideToolTip;
            }
            else
            {
                pointManager.AddHandlers();
            }
            currentEventManager = pointManager;
        }

        public void DetectorSnapshotVertex()
        {
            // Saved before UnDetector runs so the mode to return to is still known. Example: after
            // DetectorFace then DetectorSnapshotVertex, object3DEventManager is faceManager, and
            // DetectorObject3D reattaches face picking.
            object3DEventManager = currentEventManager;
            UnDetector();
            if (snapshotVertexMananger == null)
            {
                snapshotVertexMananger = new SnapshotVertexEventManager();
                snapshotVertexMananger.Decorator(viewportMananger);
                snapshotVertexMananger.ToolTipEventManager.ShowToolTip += toolTipEventManager_ShowToolTip;
                snapshotVertexMananger.ToolTipEventManager.HideToolTip += toolTipEventManager_HideToolTip;
            }
            else
            {
                snapshotVertexMananger.AddHandlers();
            }
            currentEventManager = snapshotVertexMananger;
        } 

        public void DetectorObject3D()
        {
            UnDetector();
            if (object3DEventManager == null)
            {
                object3DEventManager = new VertexEventManager();
                object3DEventManager.Decorator(viewportMananger);
            }
            else
            {
                // Reuses the saved manager, so its handlers come back without another Decorator
                // call.
                object3DEventManager.AddHandlers();
            }
            currentEventManager = object3DEventManager;
        }

        /// <summary>
        /// Independent of currentEventManager: UnDetector leaves this manager attached, and only
        /// UnDetectorToolTip detaches it.
        /// </summary>
        public void DetectorToolTip()
        {
            if (toolTipEventManager == null)
            {
                toolTipEventManager = new ToolTipEventManager();
                toolTipEventManager.Decorator(viewportMananger);
                toolTipEventManager.ShowToolTip += toolTipEventManager_ShowToolTip;
                toolTipEventManager.HideToolTip += toolTipEventManager_HideToolTip;
            }
            else
            {
                toolTipEventManager.AddHandlers();
            }
        }
        public void UnDetectorToolTip()
        {
            if (toolTipEventManager != null)
            {
                toolTipEventManager.RemoveHandlers();
            }
        }
        /// <summary>
        /// Calls Decorator again on the current manager instead of AddHandlers; does nothing if no
        /// mode has been chosen yet.
        /// </summary>
        public void Detector()
        {
            if (currentEventManager != null)
            {
                currentEventManager.Decorator(viewportMananger);
            }
        }
        public void UnDetector()
        {
            if (currentEventManager != null)
            {
                currentEventManager.RemoveHandlers();
            }
        }

        /// <summary>
        /// Forwards to the public event; the null check covers the case where nobody has
        /// subscribed.
        /// </summary>
        void toolTipEventManager_HideToolTip()
        {
            if (HideToolTip != null)
            {
                HideToolTip();
            }
        }

        /// <summary>
        /// Forwards point and text unchanged to the public event, and only if it has subscribers.
        /// </summary>
        void toolTipEventManager_ShowToolTip(Point arg1, string arg2)
        {
            if (ShowToolTip != null)
            {
                ShowToolTip(arg1, arg2);
            }
        }
    }
}
