// Stand-in for DHModeling.Toolkit.BoxVisual3D (Helix Toolkit based 3D library, not served by any registry):
// a box of Length (X) by Width (Y) by Height (Z) around Center.
using System.Windows;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public class BoxVisual3D : MeshElement3D
    {
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point3D), typeof(BoxVisual3D), new UIPropertyMetadata(new Point3D(), GeometryChanged));
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double), typeof(BoxVisual3D), new UIPropertyMetadata(1.0, GeometryChanged));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(BoxVisual3D), new UIPropertyMetadata(1.0, GeometryChanged));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(BoxVisual3D), new UIPropertyMetadata(1.0, GeometryChanged));

        public BoxVisual3D()
        {
            UpdateModel();
        }

        public Point3D Center
        {
            get { return (Point3D)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        protected override MeshGeometry3D Tessellate()
        {
            double x = Length / 2, y = Width / 2, z = Height / 2;
            Point3D c = Center;
            Point3D[] p =
            {
                new Point3D(c.X - x, c.Y - y, c.Z - z), new Point3D(c.X + x, c.Y - y, c.Z - z),
                new Point3D(c.X + x, c.Y + y, c.Z - z), new Point3D(c.X - x, c.Y + y, c.Z - z),
                new Point3D(c.X - x, c.Y - y, c.Z + z), new Point3D(c.X + x, c.Y - y, c.Z + z),
                new Point3D(c.X + x, c.Y + y, c.Z + z), new Point3D(c.X - x, c.Y + y, c.Z + z),
            };
            MeshBuilder builder = new MeshBuilder();
            builder.AddQuad(p[3], p[2], p[1], p[0]); //底
            builder.AddQuad(p[4], p[5], p[6], p[7]); //顶
            builder.AddQuad(p[0], p[1], p[5], p[4]); //前
            builder.AddQuad(p[2], p[3], p[7], p[6]); //后
            builder.AddQuad(p[1], p[2], p[6], p[5]); //右
            builder.AddQuad(p[3], p[0], p[4], p[7]); //左
            return builder.ToMesh(true);
        }
    }
}
