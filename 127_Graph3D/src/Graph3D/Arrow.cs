using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Graph3D
{
    /// <summary>
    /// 参考坐标轴箭头：从原点指向Terminal，箭杆占全长4/5，其余为四棱锥箭头
    /// </summary>
    public class Arrow : ModelBase
    {
        public static readonly DependencyProperty TerminalProperty = DependencyProperty.Register("Terminal", typeof(Point3D), typeof(Arrow),
            new PropertyMetadata(new Point3D(0, 0, 1), new PropertyChangedCallback(PropertyChanged)));

        /// <summary>
        /// 箭杆粗细
        /// </summary>
        private const double ShaftWidth = 0.4;

        public Point3D Terminal
        {
            get { return (Point3D)GetValue(TerminalProperty); }
            set { SetValue(TerminalProperty, value); }
        }

        public Arrow()
        {
            // ModelBase只在Points变化时重建网格，这里用一个点触发首次构建
            Points = new Point3DCollection { new Point3D() };
        }

        protected override void Triangulate(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures)
        {
            Vector3D dir = Terminal - new Point3D();
            if (dir.Length == 0)
                return;
            // 与箭头方向垂直的两个单位向量
            Vector3D side = Vector3D.CrossProduct(dir, new Vector3D(0, 0, 1));
            if (side.Length == 0)
                side = Vector3D.CrossProduct(dir, new Vector3D(0, 1, 0));
            side.Normalize();
            Vector3D up = Vector3D.CrossProduct(side, dir);
            up.Normalize();

            Point3D neck = new Point3D() + dir * 0.8;
            AddSection(vertices, new Point3D(), side, up, ShaftWidth / 2);
            AddSection(vertices, neck, side, up, ShaftWidth / 2);
            AddSection(vertices, neck, side, up, ShaftWidth * 1.5);
            vertices.Add(Terminal);
            // 箭杆四个侧面
            for (int i = 0; i < 4; i++)
            {
                int j = (i + 1) % 4;
                AddTriangle(indices, i, j, 4 + j);
                AddTriangle(indices, i, 4 + j, 4 + i);
            }
            // 箭头底面与四个斜面
            AddTriangle(indices, 8, 10, 9);
            AddTriangle(indices, 8, 11, 10);
            for (int i = 0; i < 4; i++)
                AddTriangle(indices, 8 + i, 8 + (i + 1) % 4, 12);
        }

        private static void AddSection(Point3DCollection vertices, Point3D center, Vector3D side, Vector3D up, double half)
        {
            vertices.Add(center + (side + up) * half);
            vertices.Add(center + (-side + up) * half);
            vertices.Add(center + (-side - up) * half);
            vertices.Add(center + (side - up) * half);
        }

        private static void AddTriangle(Int32Collection indices, int a, int b, int c)
        {
            indices.Add(a);
            indices.Add(b);
            indices.Add(c);
        }
    }
}
