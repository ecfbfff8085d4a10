// Stand-in for DHModeling.Toolkit.ArrowVisual3D (Helix Toolkit based 3D library, not served by any registry):
// a shaft of Diameter from Point1 towards Point2 ending in a cone head three diameters long.
using System.Windows;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public class ArrowVisual3D : MeshElement3D
    {
        private const int ThetaDiv = 12;

        public static readonly DependencyProperty DiameterProperty = DependencyProperty.Register("Diameter", typeof(double), typeof(ArrowVisual3D), new UIPropertyMetadata(1.0, GeometryChanged));
        public static readonly DependencyProperty Point1Property = DependencyProperty.Register("Point1", typeof(Point3D), typeof(ArrowVisual3D), new UIPropertyMetadata(new Point3D(0, 0, 0), GeometryChanged));
        public static readonly DependencyProperty Point2Property = DependencyProperty.Register("Point2", typeof(Point3D), typeof(ArrowVisual3D), new UIPropertyMetadata(new Point3D(0, 0, 10), GeometryChanged));

        public ArrowVisual3D()
        {
            UpdateModel();
        }

        public double Diameter
        {
            get { return (double)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        public Point3D Point1
        {
            get { return (Point3D)GetValue(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public Point3D Point2
        {
            get { return (Point3D)GetValue(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        protected override MeshGeometry3D Tessellate()
        {
            MeshBuilder builder = new MeshBuilder();
            Vector3D dir = Point2 - Point1;
            double headLength = Diameter * 3;
            if (dir.Length > headLength)
            {
                dir.Normalize();
                Point3D headBase = Point2 - dir * headLength;
                builder.AddPipe(Point1, headBase, 0, Diameter, ThetaDiv);
                builder.AddCone(headBase, Point2, Diameter, ThetaDiv);
            }
            else
            {
                builder.AddCone(Point1, Point2, Diameter, ThetaDiv);
            }
            return builder.ToMesh(true);
        }
    }
}
