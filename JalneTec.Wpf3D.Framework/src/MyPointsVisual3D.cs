using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 点集合：每个点画成边长 Size 的小立方体（8 个顶点）；Tag 标出这是哪一组点
    /// </summary>
    public class MyPointsVisual3D : ModelVisual3D, IMeshVisual3D
    {
        public const int PositionsPerItem = 8;

        private readonly GeometryModel3D model = new GeometryModel3D();
        private Point3DCollection points;
        private Color color = Colors.Black;
        private double size = 4;

        public MyPointsVisual3D()
        {
            Content = model;
            Points = new Point3DCollection();
        }

        public Point3DCollection Points
        {
            get { return points; }
            set
            {
                if (points != null)
                    points.Changed -= Points_Changed;
                points = value ?? new Point3DCollection();
                points.Changed += Points_Changed;
                Rebuild();
            }
        }

        public Color Color { get { return color; } set { color = value; Rebuild(); } }

        public double Size { get { return size; } set { size = value; Rebuild(); } }

        public string Tag { get; set; }

        public Visual3D ParentVisual { get; set; }

        /// <summary>
        /// 由命中三角形的顶点序号求出是第几个点
        /// </summary>
        public static int ItemIndex(int vertexIndex)
        {
            return vertexIndex / PositionsPerItem;
        }

        public Visual3D Clone()
        {
            MyPointsVisual3D v = new MyPointsVisual3D();
            v.Points = points.Clone();
            v.Color = color;
            v.Size = size;
            v.Tag = Tag;
            v.ParentVisual = ParentVisual;
            return v;
        }

        private void Points_Changed(object sender, System.EventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            if (points == null)
                return;
            MeshBuilder builder = new MeshBuilder(true, false);
            foreach (Point3D p in points)
            {
                builder.AddBox(p, size, size, size);
            }
            Material m = new DiffuseMaterial(new SolidColorBrush(color));
            model.Geometry = builder.ToMesh(false);
            model.Material = m;
            model.BackMaterial = m;
        }
    }
}
