/*
 * Event argument types for the viewport manager's callbacks: one carries the three vertex indices
 * of a picked triangle plus a Ctrl multi-select flag, the other a 3D translation offset.
 */
using System.Windows.Controls;
using System.Windows;
using JalneTec.Wpf3D.Core;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Controls
{
    public class RayGeometryEventArgs:ViewportEventArgs
    {
        /// <summary>
        /// 点击选中的索引
        /// </summary>
        public int VertexIndex1 { get; set; }
        public int VertexIndex2 { get; set; }
        public int VertexIndex3 { get; set; }

        public bool IsMultiSelected { get; set; }
    }

    public class TranslationEventArgs : ViewportEventArgs
    {
        public Vector3D Offset { set; get; }
    }
}
