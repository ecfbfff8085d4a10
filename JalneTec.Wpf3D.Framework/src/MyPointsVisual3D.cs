using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 点集合：每个点画成边长 Size 的小立方体（8 个顶点）；Tag 标出这是哪一组点
    /// </summary>
    public class MyPointsVisual3D : MyItemsVisual3D
    {
        private double size = 4;

        public double Size { get { return size; } set { size = value; Rebuild(); } }

        public string Tag { get; set; }

        protected override MyItemsVisual3D CreateCopy()
        {
            return new MyPointsVisual3D { Size = size, Tag = Tag };
        }

        protected override void AddItems(MeshBuilder builder, Point3DCollection points)
        {
            foreach (Point3D p in points)
            {
                builder.AddBox(p, size, size, size);
            }
        }
    }
}
