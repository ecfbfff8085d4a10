using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 线段集合：Points 两两一段，每段画成边长 Thickness 的方杆（8 个顶点）
    /// </summary>
    public class MyLinesVisual3D : ModelVisual3D, IMeshVisual3D
    {
        public const int PositionsPerItem = 8;

        private readonly GeometryModel3D model = new GeometryModel3D();
        private Point3DCollection points;
        private Color color = Colors.Black;
        private double thickness = 1;

        public MyLinesVisual3D()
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

        public double Thickness { get { return thickness; } set { thickness = value; Rebuild(); } }

        public Visual3D ParentVisual { get; set; }

        /// <summary>
        /// 由命中三角形的顶点序号求出是第几段
        /// </summary>
        public static int ItemIndex(int vertexIndex)
        {
            return vertexIndex / PositionsPerItem;
        }

        public Visual3D Clone()
        {
            MyLinesVisual3D v = new MyLinesVisual3D();
            v.Points = points.Clone();
            v.Color = color;
            v.Thickness = thickness;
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
            for (int i = 0; i + 1 < points.Count; i += 2)
            {
                builder.AddPipe(points[i], points[i + 1], thickness);
            }
            Material m = new DiffuseMaterial(new SolidColorBrush(color));
            model.Geometry = builder.ToMesh(false);
            model.Material = m;
            model.BackMaterial = m;
        }
    }
}
