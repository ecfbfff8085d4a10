// Stand-in for DHModeling.Toolkit.RectangleVisual3D (Helix Toolkit based 3D library, not served by any registry):
// a flat rectangle around Origin, Length along LengthDirection and Width across it, facing Normal.
using System.Windows;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public class RectangleVisual3D : MeshElement3D
    {
        public static readonly DependencyProperty OriginProperty = DependencyProperty.Register("Origin", typeof(Point3D), typeof(RectangleVisual3D), new UIPropertyMetadata(new Point3D(), GeometryChanged));
        public static readonly DependencyProperty LengthDirectionProperty = DependencyProperty.Register("LengthDirection", typeof(Vector3D), typeof(RectangleVisual3D), new UIPropertyMetadata(new Vector3D(1, 0, 0), GeometryChanged));
        public static readonly DependencyProperty NormalProperty = DependencyProperty.Register("Normal", typeof(Vector3D), typeof(RectangleVisual3D), new UIPropertyMetadata(new Vector3D(0, 0, 1), GeometryChanged));
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double), typeof(RectangleVisual3D), new UIPropertyMetadata(10.0, GeometryChanged));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(RectangleVisual3D), new UIPropertyMetadata(10.0, GeometryChanged));

        public RectangleVisual3D()
        {
            UpdateModel();
        }

        public Point3D Origin
        {
            get { return (Point3D)GetValue(OriginProperty); }
            set { SetValue(OriginProperty, value); }
        }

        public Vector3D LengthDirection
        {
            get { return (Vector3D)GetValue(LengthDirectionProperty); }
            set { SetValue(LengthDirectionProperty, value); }
        }

        public Vector3D Normal
        {
            get { return (Vector3D)GetValue(NormalProperty); }
            set { SetValue(NormalProperty, value); }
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

        protected override MeshGeometry3D Tessellate()
        {
            Vector3D l = LengthDirection;
            l.Normalize();
            Vector3D w = Vector3D.CrossProduct(Normal, l);
            w.Normalize();
            l *= Length / 2;
            w *= Width / 2;
            MeshBuilder builder = new MeshBuilder();
            builder.AddQuad(Origin - l - w, Origin + l - w, Origin + l + w, Origin - l + w);
            return builder.ToMesh(true);
        }
    }
}
