using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 线段集合：Points 两两一段，每段画成边长 Thickness 的方杆（8 个顶点）
    /// </summary>
    public class MyLinesVisual3D : MyItemsVisual3D
    {
        private double thickness = 1;

        public double Thickness { get { return thickness; } set { thickness = value; Rebuild(); } }

        protected override MyItemsVisual3D CreateCopy()
        {
            return new MyLinesVisual3D { Thickness = thickness };
        }

        protected override void AddItems(MeshBuilder builder, Point3DCollection points)
        {
            for (int i = 0; i + 1 < points.Count; i += 2)
            {
                builder.AddPipe(points[i], points[i + 1], thickness);
            }
        }
    }
}
