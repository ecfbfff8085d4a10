// Written for ModalAnalysis: the axis lines of the MAC view. No part holds this 3D line visual; it draws each pair
// of Points as one straight segment, a thin black square prism 0.1 wide.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ModalAnalysis.Views
{
    public class ScreenSpaceLines3D : ModelVisual3D
    {
        private readonly Point3DCollection points = new Point3DCollection();
        private const double thickness = 0.1;

        public ScreenSpaceLines3D()
        {
            points.Changed += delegate { Rebuild(); };
        }

        /// <summary>Segment ends: points 0-1 are the first segment, 2-3 the second, ...</summary>
        public Point3DCollection Points
        {
            get { return points; }
        }

        private void Rebuild()
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            for (int i = 0; i + 1 < points.Count; i += 2)
            {
                AddSegment(mesh, points[i], points[i + 1]);
            }
            Content = new GeometryModel3D(mesh, new DiffuseMaterial(new SolidColorBrush(Colors.Black)));
        }

        private void AddSegment(MeshGeometry3D mesh, Point3D a, Point3D b)
        {
            Vector3D dir = b - a;
            if (dir.Length == 0)
            {
                return;
            }
            dir.Normalize();
            Vector3D side = Vector3D.CrossProduct(dir, new Vector3D(0, 1, 0));
            if (side.Length < 1e-6)
            {
                side = Vector3D.CrossProduct(dir, new Vector3D(1, 0, 0));
            }
            side.Normalize();
            Vector3D up = Vector3D.CrossProduct(side, dir);
            side *= thickness / 2;
            up *= thickness / 2;
            Vector3D[] corners = { side + up, -side + up, -side - up, side - up };
            int start = mesh.Positions.Count;
            foreach (Vector3D c in corners)
            {
                mesh.Positions.Add(a + c);
                mesh.Positions.Add(b + c);
            }
            for (int k = 0; k < 4; k++)
            {
                int p0 = start + 2 * k, p1 = start + 2 * ((k + 1) % 4);
                // both windings, so each face shows from either side
                int[] tri = { p0, p0 + 1, p1 + 1, p0, p1 + 1, p1, p0, p1 + 1, p0 + 1, p0, p1, p1 + 1 };
                foreach (int t in tri)
                {
                    mesh.TriangleIndices.Add(t);
                }
            }
        }
    }
}
