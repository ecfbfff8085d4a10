/*
 * Places a projection camera on a sphere around a point and builds small test meshes. AutoFit
 * takes a scene's bounds, finds its centre and largest side, and hands them to UpdateCamera.
 * UpdateCamera converts the radius and two angles into an offset through Cartesian, sets the
 * camera at that offset and aims it back at the centre. The remaining methods return a subdivided
 * cube, a cube with eight shared corners, and a square textured with text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace ModalAnalysis.Views
{
    class View3DUtility
    {
        /// <summary>
        /// Bounds of 4 × 2 × 1 at the origin with zoom 2 give centre (2, 1, 0.5) and radius 8. With
        /// zoom 2 the distance always exceeds the box's half-diagonal, so the camera sits outside
        /// the bounds.
        /// </summary>
        public void AutoFit(ProjectionCamera camera, Rect3D sceneBounds, double zoom = 2, DirectionalLight light = null)
        {
            var c = FindCenter(sceneBounds);
            var r = FindMaxSize(sceneBounds) * zoom;
            UpdateCamera(camera, c, r,
                theta: DefaultTheta,
                phi: DefaultPhi,
                light: light);
        }

        /// <summary>
        /// These are radians, and the trailing comments give the same angles in degrees.
        /// </summary>
        public const double DefaultTheta = -1.1780972450961724; // -67.5
        public const double DefaultPhi = 1.0471975511965976; // 60

        /// <summary>
        /// 更新相机视角
        /// </summary>
        /// <param name="camera">相机</param>
        /// <param name="location">视线起始点</param>
        /// <param name="r">距离</param>
        /// <param name="theta">pi</param>
        /// <param name="phi">pi</param>
        public void UpdateCamera(ProjectionCamera camera, Point3D location, double r, double theta, double phi, DirectionalLight light = null)
        {
            // The look direction is the negated offset, so the camera faces location. A light
            // passed in shines along the same line, head-on from the camera.
            var p = Cartesian(r, theta, phi);
            camera.Position = new Point3D(p.X + location.X, p.Y + location.Y, p.Z + location.Z);
            var vector = new Vector3D(-p.X, -p.Y, -p.Z);
            vector.Normalize();
            camera.LookDirection = vector;

            if (light != null)
            {
                var v = new Vector3D(vector.X, vector.Y, vector.Z);
                light.Direction = v;
            }
        }


        public Point3D FindCenter(Rect3D cube)
        {
            return new Point3D(cube.X + cube.SizeX / 2, cube.Y + cube.SizeY / 2, cube.Z + cube.SizeZ / 2);
        }

        public double FindMaxSize(Rect3D cube)
        {
            var m = cube.SizeX > cube.SizeY ? cube.SizeX : cube.SizeY;
            m = m > cube.SizeZ ? m : cube.SizeZ;
            return m;
        }

        /// <summary>
        /// Converts spherical to Cartesian coordinates with Y up: phi is measured from +Y, and
        /// theta turns around it from +Z toward +X. The default angles with r = 1 give about
        /// (−0.80, 0.50, 0.33), which is above the target, toward −X and +Z.
        /// </summary>
        public Point3D Cartesian(double r, double theta, double phi)
        {
            var z = r * Math.Sin(phi) * Math.Cos(theta);
            var x = r * Math.Sin(theta) * Math.Sin(phi);
            var y = r * Math.Cos(phi);
            return new Point3D(x, y, z);
        }

        public GeometryModel3D CreateCube(Point3D location, Size3D size)
        {
            // With one cell per face, the result has the 30 vertices and five faces that Cube
            // builds.
            var cube1 = new Cube(location, size.X, size.Y, size.Z);
            return cube1.Geometry;
        }

        public GeometryModel3D CreateCube2(Point3D location, Size3D size)
        {
            var cube = new GeometryModel3D();
            var geo = new MeshGeometry3D();
            var points = new Point3DCollection();
            var indexes = new Int32Collection();
            // Corners 0–3 lie at the minimum Y and corners 4–7 at the maximum Y, in the same order
            // around X and Z, so corner n + 4 sits directly above corner n.
            points.Add(new Point3D(location.X, location.Y, location.Z));
            points.Add(new Point3D(location.X, location.Y, location.Z + size.Z));
            points.Add(new Point3D(location.X + size.X, location.Y, location.Z + size.Z));
            points.Add(new Point3D(location.X + size.X, location.Y, location.Z));
            points.Add(new Point3D(location.X, location.Y + size.Y, location.Z));
            points.Add(new Point3D(location.X, location.Y + size.Y, location.Z + size.Z));
            points.Add(new Point3D(location.X + size.X, location.Y + size.Y, location.Z + size.Z));
            points.Add(new Point3D(location.X + size.X, location.Y + size.Y, location.Z));
            // Twelve triangles cover the six sides, two each: minimum Y, maximum Y, maximum Z,
            // minimum Z, minimum X and maximum X. Sharing corners keeps the mesh at eight
            // positions, and no texture coordinates are set.
            indexes.Add(0);
            indexes.Add(1);
            indexes.Add(2);
            indexes.Add(2);
            indexes.Add(3);
            indexes.Add(0);
            indexes.Add(4);
            indexes.Add(5);
            indexes.Add(6);
            indexes.Add(6);
            indexes.Add(7);
            indexes.Add(4);
            indexes.Add(1);
            indexes.Add(2);
            indexes.Add(5);
            indexes.Add(2);
            indexes.Add(6);
            indexes.Add(5);
            indexes.Add(0);
            indexes.Add(4);
            indexes.Add(3);
            indexes.Add(3);
            indexes.Add(4);
            indexes.Add(7);
            indexes.Add(0);
            indexes.Add(1);
            indexes.Add(4);
            indexes.Add(1);
            indexes.Add(5);
            indexes.Add(4);
            indexes.Add(3);
            indexes.Add(6);
            indexes.Add(2);
            indexes.Add(6);
            indexes.Add(3);
            indexes.Add(7);

            geo.Positions = points;
            geo.TriangleIndices = indexes;
            cube.Geometry = geo;
            cube.Material = new DiffuseMaterial(new SolidColorBrush(Colors.Silver));
            cube.BackMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Red));
            return cube;
        }

        public GeometryModel3D GetTextObject(string text)
        {
            var Figure = new GeometryModel3D();
            var geo = new MeshGeometry3D();
            var points = new Point3DCollection();
            var indexes = new Int32Collection();
            // Two triangles make a 10 × 10 square in the Z = 0 plane, and with no TriangleIndices
            // WPF takes the positions three at a time. The texture coordinates put V = 1 at Y = 0,
            // so the text is drawn upright.
            points.Add(new Point3D(0, 0, 0));
            points.Add(new Point3D(10, 0, 0));
            points.Add(new Point3D(0, 10, 0));
            points.Add(new Point3D(10, 0, 0));
            points.Add(new Point3D(10, 10, 0));
            points.Add(new Point3D(0, 10, 0));
            geo.Positions = points;
            geo.TextureCoordinates = PointCollection.Parse("0,1 1,1 0,0 1,1 1,0 0,0");
            Figure.Geometry = geo;
            Figure.BackMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Black));
            var Txt = new TextBlock();
            Txt.Text = text;
            Txt.Background = Brushes.Black;
            Txt.Foreground = Brushes.Red;
            Txt.Width = 10;
            Txt.Height = 10;
            // The TextBlock is never added to a visual tree, so it is measured and arranged by
            // hand to give the VisualBrush a laid-out visual to paint.
            Txt.Measure(new Size(1000, 1000));
            Txt.Arrange(new Rect(Txt.DesiredSize));
            var aa = new VisualBrush();
            aa.Visual = Txt;
            Figure.Material = new DiffuseMaterial(aa);
            return Figure;
        }
    }
}
