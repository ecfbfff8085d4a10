/*
 * Holds the viewports shared by the picking managers together with the callback fields those
 * managers invoke, so the host learns here about hovers, selections, translations and rectangle
 * selections. Each callback is a public delegate field: the host assigns handlers directly, and
 * the managers shown check for null before calling. The constructor stores the given sequence
 * itself, so managers enumerate whatever it yields at the moment they attach or detach handlers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Helper;
using JalneTec.Wpf3D.Core;

namespace JalneTec.Wpf3D.Controls
{
    public class Viewport3DEventManager
    {
        IEnumerable<MeshViewport3D> viewports { get; set; }
        /// <summary>
        /// protected internal lets code in this assembly and derived types read or replace the
        /// viewport sequence without exposing it publicly.
        /// </summary>
        protected internal IEnumerable<MeshViewport3D> Viewports
        {
            get
            {
                return viewports;
            }
            set
            {
                viewports = value;
            }
        }
        public Viewport3DEventManager(IEnumerable<MeshViewport3D> vps)
        {
            viewports = vps;
        }

        #region 界面
        public ViewportEventHandler MeshSelected;
        public TranslationEventHandler PreviewMeshTranslated;
        public TranslationEventHandler MeshTranslated;

        public System.Action<ObserverViewport3D> PrepareRectSelect;

        public JoinVertexEventHandler JoinLineVertexSelected;
        public JoinVertexEventHandler HoveredJoinLineVertexSelected;
        public ViewportEventHandler LineHovered;
        public ViewportEventHandler LineSelected;
        public ViewportEventHandler HoveredLineSelected;
        public ViewportEventHandler SelectedLineCanceled;
        public JoinVertexEventHandler UpdateJoinLine;
        public JoinVertexEventHandler CancelJoinLine;
        public RectSelectEventHandler SelectLinesByRect;
        public System.Action CancelSelectedLines;
        public System.Action MeshLineHoveredCancelled;
        /// <summary>
        /// Raised by SnapshotVertexEventManager on every mouse move that hits a vertex, with no
        /// check for repeats.
        /// </summary>
        public ViewportEventHandler VertexHovered;
        public ViewportEventHandler VertexSelected;
        public ViewportEventHandler HoveredVertexSelected;
        public ViewportEventHandler SelectedVertexCanceled;
        public RectSelectEventHandler SelectVertexesByRect;
        /// <summary>
        /// Invoked by ToolTipEventManager, which then reads args.ReturnValue as the
        /// ObserverVertex3D to describe; if a handler leaves it unset, no tooltip appears.
        /// </summary>
        public ViewportEventHandler MeshVertexHovered;
        public System.Action CancelSelectedVertexes;
        public System.Action MeshVertexHoveredCancelled;
        public JoinVertexEventHandler JoinFaceVertexSelected;
        public JoinVertexEventHandler HoveredJoinFaceVertexSelected;
        public ViewportEventHandler FaceHovered;
        public ViewportEventHandler FaceSelected;
        public ViewportEventHandler HoveredFaceSelected;
        public ViewportEventHandler SelectedFaceCanceled;
        public JoinVertexEventHandler UpdateJoinFace;
        public JoinVertexEventHandler CancelJoinFace;
        public RectSelectEventHandler SelectFacesByRect;
        public System.Action CancelSelectedFaces;
        public System.Action MeshFaceHoveredCancelled;

        #region ////////////采点分析
        /// <summary>
        /// On a left click, SnapshotVertexEventManager raises at most one of these three, tried in
        /// the order listed.
        /// </summary>
        public ViewportEventHandler SnapshotVertexSelected;
        public ViewportEventHandler SnapshotHoveredVertexSelected;
        public ViewportEventHandler SnapshotSelectedVertexSelected;
        #endregion ////////////采点分析

        #endregion 界面
    }
}
