// Stands in for HelixToolkit.Wpf.MeshBuilder: collects triangles and turns them into a MeshGeometry3D.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class MeshBuilder
    {
        private readonly Point3DCollection positions = new Point3DCollection();
        private readonly Int32Collection triangleIndices = new Int32Collection();
        private readonly Vector3DCollection normals;
        private readonly PointCollection textureCoordinates;

        public MeshBuilder(bool generateNormals, bool generateTextureCoordinates)
        {
            if (generateNormals)
                normals = new Vector3DCollection();
            if (generateTextureCoordinates)
                textureCoordinates = new PointCollection();
        }

        public Point3DCollection Positions { get { return positions; } }

        public Int32Collection TriangleIndices { get { return triangleIndices; } }

        /// <summary>
        /// 加一个三角形，三个顶点各自独立（平面法线）
        /// </summary>
        public void AddTriangle(Point3D p0, Point3D p1, Point3D p2)
        {
            int i0 = positions.Count;
            positions.Add(p0);
            positions.Add(p1);
            positions.Add(p2);
            if (normals != null)
            {
                Vector3D n = Vector3D.CrossProduct(p1 - p0, p2 - p0);
                if (n.LengthSquared > 0)
                    n.Normalize();
                normals.Add(n);
                normals.Add(n);
                normals.Add(n);
            }
            if (textureCoordinates != null)
            {
                textureCoordinates.Add(new Point(0, 0));
                textureCoordinates.Add(new Point(1, 0));
                textureCoordinates.Add(new Point(0, 1));
            }
            triangleIndices.Add(i0);
            triangleIndices.Add(i0 + 1);
            triangleIndices.Add(i0 + 2);
        }

        /// <summary>
        /// 加一个轴对齐的立方体：8 个顶点，12 个三角形
        /// </summary>
        public void AddBox(Point3D center, double xlength, double ylength, double zlength)
        {
            int i0 = positions.Count;
            double dx = xlength / 2, dy = ylength / 2, dz = zlength / 2;
            for (int i = 0; i < 8; i++)
            {
                Point3D p = new Point3D(center.X + ((i & 1) == 0 ? -dx : dx), center.Y + ((i & 2) == 0 ? -dy : dy), center.Z + ((i & 4) == 0 ? -dz : dz));
                AddVertex(p, p - center);
            }
            AddBoxFaces(i0);
        }

        /// <summary>
        /// 加一根方截面的杆，从 p1 到 p2，边长 diameter：8 个顶点
        /// </summary>
        public void AddPipe(Point3D p1, Point3D p2, double diameter)
        {
            Vector3D axis = p2 - p1;
            Vector3D u, v;
            GetPerpendiculars(axis, out u, out v);
            u *= diameter / 2;
            v *= diameter / 2;
            int i0 = positions.Count;
            for (int i = 0; i < 8; i++)
            {
                Vector3D off = ((i & 1) == 0 ? -u : u) + ((i & 2) == 0 ? -v : v);
                AddVertex(((i & 4) == 0 ? p1 : p2) + off, off);
            }
            AddBoxFaces(i0);
        }

        /// <summary>
        /// 加一个箭头：圆柱杆加圆锥头，thetaDiv 为圆周分段数
        /// </summary>
        public void AddArrow(Point3D point1, Point3D point2, double diameter, double headLength, int thetaDiv)
        {
            Vector3D dir = point2 - point1;
            double length = dir.Length;
            if (length <= 0 || thetaDiv < 3)
                return;
            dir.Normalize();
            double head = Math.Min(headLength * diameter, length);
            Point3D neck = point2 - dir * head;
            Vector3D u, v;
            GetPerpendiculars(dir, out u, out v);
            double r = diameter / 2;
            int i0 = positions.Count;
            for (int i = 0; i < thetaDiv; i++)
            {
                double t = 2 * Math.PI * i / thetaDiv;
                Vector3D radial = u * Math.Cos(t) + v * Math.Sin(t);
                AddVertex(point1 + radial * r, radial);
                AddVertex(neck + radial * r, radial);
                AddVertex(neck + radial * diameter, radial);
            }
            AddVertex(point2, dir);
            int tip = positions.Count - 1;
            for (int i = 0; i < thetaDiv; i++)
            {
                int a = i0 + 3 * i, b = i0 + 3 * ((i + 1) % thetaDiv);
                AddQuad(a, b, b + 1, a + 1);
                AddQuad(a + 1, b + 1, b + 2, a + 2);
                triangleIndices.Add(a + 2);
                triangleIndices.Add(b + 2);
                triangleIndices.Add(tip);
            }
        }

        public MeshGeometry3D ToMesh(bool freeze)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            mesh.Positions = positions.Clone();
            mesh.TriangleIndices = triangleIndices.Clone();
            if (normals != null && normals.Count == positions.Count)
                mesh.Normals = normals.Clone();
            if (textureCoordinates != null && textureCoordinates.Count == positions.Count)
                mesh.TextureCoordinates = textureCoordinates.Clone();
            if (freeze)
                mesh.Freeze();
            return mesh;
        }

        private void AddVertex(Point3D p, Vector3D n)
        {
            positions.Add(p);
            if (normals != null)
            {
                if (n.LengthSquared > 0)
                    n.Normalize();
                normals.Add(n);
            }
            if (textureCoordinates != null)
                textureCoordinates.Add(new Point(0, 0));
        }

        private void AddQuad(int a, int b, int c, int d)
        {
            triangleIndices.Add(a);
            triangleIndices.Add(b);
            triangleIndices.Add(c);
            triangleIndices.Add(c);
            triangleIndices.Add(d);
            triangleIndices.Add(a);
        }

        // 顶点按位编号：bit0 = x/u，bit1 = y/v，bit2 = z/轴向
        private void AddBoxFaces(int i0)
        {
            AddQuad(i0 + 0, i0 + 2, i0 + 3, i0 + 1);
            AddQuad(i0 + 4, i0 + 5, i0 + 7, i0 + 6);
            AddQuad(i0 + 0, i0 + 1, i0 + 5, i0 + 4);
            AddQuad(i0 + 2, i0 + 6, i0 + 7, i0 + 3);
            AddQuad(i0 + 0, i0 + 4, i0 + 6, i0 + 2);
            AddQuad(i0 + 1, i0 + 3, i0 + 7, i0 + 5);
        }

        private static void GetPerpendiculars(Vector3D axis, out Vector3D u, out Vector3D v)
        {
            // 取轴上分量最小的坐标方向作种子，叉乘得两个垂直方向
            Vector3D seed;
            if (Math.Abs(axis.X) <= Math.Abs(axis.Y) && Math.Abs(axis.X) <= Math.Abs(axis.Z))
                seed = new Vector3D(1, 0, 0);
            else if (Math.Abs(axis.Y) <= Math.Abs(axis.Z))
                seed = new Vector3D(0, 1, 0);
            else
                seed = new Vector3D(0, 0, 1);
            u = Vector3D.CrossProduct(axis, seed);
            if (u.LengthSquared == 0)
                u = new Vector3D(1, 0, 0);
            u.Normalize();
            v = Vector3D.CrossProduct(axis, u);
            if (v.LengthSquared == 0)
                v = new Vector3D(0, 1, 0);
            v.Normalize();
        }
    }
}
