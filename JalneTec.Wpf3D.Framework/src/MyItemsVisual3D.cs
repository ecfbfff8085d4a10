using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 由 Points 生成的一组网格项（每项 8 个顶点），单色；Points 改变时重建网格
    /// </summary>
    public abstract class MyItemsVisual3D : ModelVisual3D, IMeshVisual3D
    {
        public const int PositionsPerItem = 8;

        private readonly GeometryModel3D model = new GeometryModel3D();
        private Point3DCollection points;
        private Color color = Colors.Black;

        protected MyItemsVisual3D()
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

        public Visual3D ParentVisual { get; set; }

        /// <summary>
        /// 由命中三角形的顶点序号求出是第几项
        /// </summary>
        public static int ItemIndex(int vertexIndex)
        {
            return vertexIndex / PositionsPerItem;
        }

        public Visual3D Clone()
        {
            MyItemsVisual3D v = CreateCopy();
            v.Points = points.Clone();
            v.Color = color;
            v.ParentVisual = ParentVisual;
            return v;
        }

        /// <summary>
        /// 新建一个同类、同尺寸设置的对象（点与颜色由 Clone 复制）
        /// </summary>
        protected abstract MyItemsVisual3D CreateCopy();

        protected abstract void AddItems(MeshBuilder builder, Point3DCollection points);

        private void Points_Changed(object sender, System.EventArgs e)
        {
            Rebuild();
        }

        protected void Rebuild()
        {
            if (points == null)
                return;
            MeshBuilder builder = new MeshBuilder(true, false);
            AddItems(builder, points);
            Material m = new DiffuseMaterial(new SolidColorBrush(color));
            model.Geometry = builder.ToMesh(false);
            model.Material = m;
            model.BackMaterial = m;
        }
    }
}
