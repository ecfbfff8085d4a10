using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Framework;

namespace JalneTec.Wpf3D.Controls
{
    /// <summary>
    /// 命中测试：判断射线命中的三角形属于哪一层（顶点、线、面，及其悬停、选中层），
    /// 给出该层的容器（带网格 Id）和命中三角形的三个顶点序号。
    /// 以 HitTestResult 为参数的只看最前面的命中；以视口和点为参数的沿射线找第一个属于该层的命中。
    /// </summary>
    abstract partial class EventManager
    {
        protected bool GetVertexHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<VertexObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetVertexHitTestInfo(Viewport3D vp, Point p, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            string tag = null;
            return GetHitTestInfo<VertexObserverVisual3D>(vp, p, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3, ref tag);
        }

        /// <summary>
        /// tag 为命中的点组的 Tag（分组着色时标出是哪一组）
        /// </summary>
        protected bool GetVertexHitTestInfo(Viewport3D vp, Point p, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3, ref string tag)
        {
            return GetHitTestInfo<VertexObserverVisual3D>(vp, p, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3, ref tag);
        }

        protected bool GetHoveredVertexHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<VertexHoverObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetHoveredVertexHitTestInfo(Viewport3D vp, Point p, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            string tag = null;
            return GetHitTestInfo<VertexHoverObserverVisual3D>(vp, p, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3, ref tag);
        }

        protected bool GetSelectedVertexHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<VertexSelectedObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetLineHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<LineObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetHoveredLineHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<LineHoverObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetSelectedLineHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<LineSelectedObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetFaceHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<FaceObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetFaceHitTestInfo(Viewport3D vp, Point p, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            string tag = null;
            return GetHitTestInfo<FaceObserverVisual3D>(vp, p, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3, ref tag);
        }

        protected bool GetHoveredFaceHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<FaceHoverObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        protected bool GetSelectedFaceHitTestInfo(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3)
        {
            return GetHitTestInfo<FaceSelectedObserverVisual3D>(result, ref mesh, ref vertexIndex1, ref vertexIndex2, ref vertexIndex3);
        }

        private static bool GetHitTestInfo<T>(HitTestResult result, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3) where T : MeshObserverVisual3D
        {
            RayMeshGeometry3DHitTestResult rayHit = result as RayMeshGeometry3DHitTestResult;
            T layer = rayHit == null ? null : FindLayer<T>(rayHit.VisualHit);
            if (layer == null)
                return false;
            mesh = layer;
            vertexIndex1 = rayHit.VertexIndex1;
            vertexIndex2 = rayHit.VertexIndex2;
            vertexIndex3 = rayHit.VertexIndex3;
            return true;
        }

        private static bool GetHitTestInfo<T>(Viewport3D vp, Point p, ref MeshObserverVisual3D mesh, ref int vertexIndex1, ref int vertexIndex2, ref int vertexIndex3, ref string tag) where T : MeshObserverVisual3D
        {
            RayMeshGeometry3DHitTestResult found = null;
            T layer = null;
            VisualTreeHelper.HitTest(vp, null, r =>
            {
                RayMeshGeometry3DHitTestResult rayHit = r as RayMeshGeometry3DHitTestResult;
                layer = rayHit == null ? null : FindLayer<T>(rayHit.VisualHit);
                if (layer == null)
                    return HitTestResultBehavior.Continue;
                found = rayHit;
                return HitTestResultBehavior.Stop;
            }, new PointHitTestParameters(p));
            if (found == null)
                return false;
            mesh = layer;
            vertexIndex1 = found.VertexIndex1;
            vertexIndex2 = found.VertexIndex2;
            vertexIndex3 = found.VertexIndex3;
            MyPointsVisual3D points = found.VisualHit as MyPointsVisual3D;
            tag = points == null ? null : points.Tag;
            return true;
        }

        /// <summary>
        /// 从命中的物件往上找该层的容器：任务构建的物件经 ParentVisual，其余经可视树
        /// </summary>
        private static T FindLayer<T>(Visual3D v) where T : MeshObserverVisual3D
        {
            while (v != null)
            {
                if (v.GetType() == typeof(T))
                    return (T)v;
                IMeshVisual3D mv = v as IMeshVisual3D;
                v = mv != null && mv.ParentVisual != null ? mv.ParentVisual : VisualTreeHelper.GetParent(v) as Visual3D;
            }
            return null;
        }
    }
}
