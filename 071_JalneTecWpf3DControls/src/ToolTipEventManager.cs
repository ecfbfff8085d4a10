/*
 * Shows a tooltip for the mesh vertex under the mouse and reports hover and hover-cancel to the
 * Viewport3DEventManager. On each mouse move over an ObserverViewport it hit-tests for a vertex
 * and asks the MeshVertexHovered callback which ObserverVertex3D was hit, through
 * args.ReturnValue. It raises ShowToolTip with localized text only when that vertex differs from
 * the one shown last. When no hovered vertex is found it clears that memory and raises
 * HideToolTip, and when neither test hits it also calls MeshVertexHoveredCancelled.
 */
using System.Windows;
using System;
using System.Windows.Input;
using ObdeVio;
using JalneTec.Wpf3D.Helper;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Framework;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Controls
{
    class ToolTipEventManager:EventManager
    {
        public event Action<Point, string> ShowToolTip;
        public event Action HideToolTip;
        public override void AddHandlers()
        {
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (var vp in viewportManager.Viewports)
                {
                    // Removing first keeps one subscription per viewport however often AddHandlers
                    // runs.
                    vp.ObserverViewport.PreviewMouseMove -= vp_PreviewMouseMove;
                    vp.ObserverViewport.PreviewMouseMove += vp_PreviewMouseMove;
                }
            }
        }

        public override void RemoveHandlers()
        {
            if (viewportManager != null && viewportManager.Viewports != null)
            {
                foreach (var vp in viewportManager.Viewports)
                {
                    vp.ObserverViewport.PreviewMouseMove -= vp_PreviewMouseMove;
                }
            }
        }

        public override void AddViewport(System.Windows.Controls.Viewport3D v)
        {
        }

        public override void RemoveViewport(System.Windows.Controls.Viewport3D v)
        {
        }
        void vp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ObserverViewport3D v = sender as ObserverViewport3D;
            var helixView = v.Viewport;
            Point pp = e.GetPosition(helixView.Viewport);
            HitTestVertexMouseMove(sender,e);

        }
        /// <summary>
        /// The last vertex a tooltip was raised for; it stops ShowToolTip from firing on every move
        /// over the same vertex, and it is reset when no hovered vertex is found. Example: moving
        /// across vertex A shows A once, moving to empty space clears it, and returning to A shows
        /// it again.
        /// </summary>
        ObserverVertex3D previousVertex;
        void HitTestVertexMouseMove(object sender,MouseEventArgs e)
        {
            ObserverViewport3D v = sender as ObserverViewport3D;
            var helixView = v.Viewport;
            Point pp = e.GetPosition(helixView.Viewport);
            MeshObserverVisual3D targetMesh = null;
            int vertexIndex1 = 0;
            int vertexIndex2 = 0;
            int vertexIndex3 = 0;
            string tag = null;
            var result1 = GetVertexHitTestInfo(helixView.Viewport, pp, ref targetMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3, ref tag);
            if (result1 && viewportManager != null && viewportManager.MeshVertexHovered != null)
            {
                RayGeometryEventArgs args = new RayGeometryEventArgs();
                args.VertexIndex1 = vertexIndex1;
                args.VertexIndex2 = vertexIndex2;
                args.VertexIndex3 = vertexIndex3;
                args.Tag = tag;
                viewportManager.MeshVertexHovered(targetMesh, args);
                // The vertex is read back from ReturnValue, which the MeshVertexHovered handler
                // may set; if that is not an ObserverVertex3D, newOne is null and no tooltip is
                // shown.
                var newOne = args.ReturnValue as ObserverVertex3D;
                // When the same vertex is still hit, control falls through to the checks below
                // instead of returning, so the tooltip is not raised again.
                if (previousVertex != args.ReturnValue && newOne!=null)
                {
                    if (ShowToolTip != null)
                    {
                        // Starts from the default label; MeasureIndex.HasData takes precedence,
                        // and otherwise a non-blank MeasureIndex string selects the hand-input
                        // label.
                        string measureType = MultiLanguage.GetText(LangKeyDefine.Debris.CheckType_Measurement);
                        if (newOne.MeasureIndex.HasData)
                        {
                            measureType = MultiLanguage.GetText(LangKeyDefine.Debris.CheckType_MeasuredAndHandInput);
                        }
                        else if (!string.IsNullOrWhiteSpace(newOne.MeasureIndex.MeasureIndex))
                        {
                            measureType = MultiLanguage.GetText(LangKeyDefine.Debris.CheckType_HandInput);
                        }
                        // The localized template receives, in order, the node index, the measure
                        // index, X, Y and Z each passed through ToStringEx(3, "f"), and the
                        // measurement-type label.
                        string tt = string.Format(MultiLanguage.GetText(LangKeyDefine.Debris.MeshVertexTip), 
                            newOne.NodeIndex.NodeIndex, 
                            newOne.MeasureIndex.MeasureIndex,
                            newOne.Position.X.ToStringEx(3, "f"), 
                            newOne.Position.Y.ToStringEx(3, "f"), 
                            newOne.Position.Z.ToStringEx(3, "f"),
                            measureType);

                        ShowToolTip(pp, tt);
                    }
                    previousVertex = newOne;
                    return;
                }
            }
            bool result2 = GetHoveredVertexHitTestInfo(helixView.Viewport, pp, ref targetMesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
            if (!result2)
            {
                previousVertex = null;
                if (HideToolTip != null)
                {
                    HideToolTip();
                }
            }
            // Cancellation fires only when both the vertex test and the hovered-vertex test failed
            // on this move.
            if (!result1 && !result2 && viewportManager.MeshVertexHoveredCancelled != null)
            {
                viewportManager.MeshVertexHoveredCancelled();
            }
        }
    }
}
