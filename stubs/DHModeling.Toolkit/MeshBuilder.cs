// Stand-in for DHModeling.Toolkit.MeshBuilder (Helix Toolkit based 3D library, not served by any registry):
// builds triangle meshes from quads, pipes and rectangular point grids.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public class MeshBuilder
    {
        private readonly Point3DCollection positions = new Point3DCollection();
        private readonly PointCollection textureCoordinates = new PointCollection();
        private readonly Int32Collection triangleIndices = new Int32Collection();

        public Point3DCollection Positions { get { return positions; } }

        public PointCollection TextureCoordinates { get { return textureCoordinates; } }

        public Int32Collection TriangleIndices { get { return triangleIndices; } }

        /// <summary>Adds a quad p0-p1-p2-p3 (counter-clockwise seen from the front) as two triangles.</summary>
        public void AddQuad(Point3D p0, Point3D p1, Point3D p2, Point3D p3)
        {
            int i0 = positions.Count;
            positions.Add(p0);
            positions.Add(p1);
            positions.Add(p2);
            positions.Add(p3);
            textureCoordinates.Add(new Point(0, 1));
            textureCoordinates.Add(new Point(1, 1));
            textureCoordinates.Add(new Point(1, 0));
            textureCoordinates.Add(new Point(0, 0));
            AddTriangle(i0, i0 + 1, i0 + 2);
            AddTriangle(i0, i0 + 2, i0 + 3);
        }

        /// <summary>
        /// Adds a tube from point1 to point2 with the given outer diameter, divided into thetaDiv sides.
        /// The inner wall is added when innerDiameter is greater than 0.
        /// </summary>
        public void AddPipe(Point3D point1, Point3D point2, double innerDiameter, double diameter, int thetaDiv)
        {
            Vector3D dir = point2 - point1;
            if (dir.Length == 0 || thetaDiv < 3)
            {
                return;
            }
            dir.Normalize();
            Vector3D u = FindPerpendicular(dir);
            Vector3D v = Vector3D.CrossProduct(dir, u);
            AddTube(point1, point2, u, v, diameter / 2, thetaDiv, false);
            if (innerDiameter > 0)
            {
                AddTube(point1, point2, u, v, innerDiameter / 2, thetaDiv, true);
            }
        }

        /// <summary>
        /// Connects points laid out row by row, columns points per row, into a grid of triangles.
        /// Vertex i of the mesh is points[i].
        /// </summary>
        public void AddRectangularMesh(IList<Point3D> points, int columns)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            int rows = points.Count / columns;
            int i0 = positions.Count;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    positions.Add(points[r * columns + c]);
                    textureCoordinates.Add(new Point(columns > 1 ? (double)c / (columns - 1) : 0, rows > 1 ? (double)r / (rows - 1) : 0));
                }
            }
            for (int r = 0; r < rows - 1; r++)
            {
                for (int c = 0; c < columns - 1; c++)
                {
                    int a = i0 + r * columns + c;
                    int b = a + columns;
                    AddTriangle(a, a + 1, b + 1);
                    AddTriangle(a, b + 1, b);
                }
            }
        }

        /// <summary>Creates the mesh; frozen when freeze is true.</summary>
        public MeshGeometry3D ToMesh(bool freeze = false)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            mesh.Positions = positions.Clone();
            mesh.TextureCoordinates = textureCoordinates.Clone();
            mesh.TriangleIndices = triangleIndices.Clone();
            if (freeze)
            {
                mesh.Freeze();
            }
            return mesh;
        }

        /// <summary>Adds a cone from a disc of baseRadius at origin to the tip at top.</summary>
        internal void AddCone(Point3D origin, Point3D top, double baseRadius, int thetaDiv)
        {
            Vector3D dir = top - origin;
            if (dir.Length == 0 || thetaDiv < 3)
            {
                return;
            }
            dir.Normalize();
            Vector3D u = FindPerpendicular(dir);
            Vector3D v = Vector3D.CrossProduct(dir, u);
            for (int i = 0; i < thetaDiv; i++)
            {
                double t0 = 2 * Math.PI * i / thetaDiv;
                double t1 = 2 * Math.PI * (i + 1) / thetaDiv;
                Point3D b0 = origin + baseRadius * (Math.Cos(t0) * u + Math.Sin(t0) * v);
                Point3D b1 = origin + baseRadius * (Math.Cos(t1) * u + Math.Sin(t1) * v);
                int i0 = positions.Count;
                positions.Add(b0);
                positions.Add(b1);
                positions.Add(top);
                positions.Add(origin);
                textureCoordinates.Add(new Point((double)i / thetaDiv, 1));
                textureCoordinates.Add(new Point((double)(i + 1) / thetaDiv, 1));
                textureCoordinates.Add(new Point((i + 0.5) / thetaDiv, 0));
                textureCoordinates.Add(new Point((i + 0.5) / thetaDiv, 1));
                AddTriangle(i0, i0 + 1, i0 + 2);
                AddTriangle(i0 + 1, i0, i0 + 3);
            }
        }

        private void AddTriangle(int a, int b, int c)
        {
            triangleIndices.Add(a);
            triangleIndices.Add(b);
            triangleIndices.Add(c);
        }

        private void AddTube(Point3D point1, Point3D point2, Vector3D u, Vector3D v, double radius, int thetaDiv, bool inward)
        {
            for (int i = 0; i < thetaDiv; i++)
            {
                double t0 = 2 * Math.PI * i / thetaDiv;
                double t1 = 2 * Math.PI * (i + 1) / thetaDiv;
                Vector3D n0 = radius * (Math.Cos(t0) * u + Math.Sin(t0) * v);
                Vector3D n1 = radius * (Math.Cos(t1) * u + Math.Sin(t1) * v);
                if (inward)
                {
                    AddQuad(point1 + n1, point2 + n1, point2 + n0, point1 + n0);
                }
                else
                {
                    AddQuad(point1 + n0, point1 + n1, point2 + n1, point2 + n0);
                }
            }
        }

        private static Vector3D FindPerpendicular(Vector3D n)
        {
            Vector3D u = Vector3D.CrossProduct(n, new Vector3D(0, 0, 1));
            if (u.Length < 1e-6)
            {
                u = Vector3D.CrossProduct(n, new Vector3D(1, 0, 0));
            }
            u.Normalize();
            return u;
        }
    }
}
