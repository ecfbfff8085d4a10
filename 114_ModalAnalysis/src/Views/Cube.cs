/*
 * Builds a WPF mesh for an axis-aligned box whose faces are split into a grid of cells, and each
 * cell becomes two triangles through GeometryUtility.TriangulateRectangle. Width, Height and Depth
 * are divided by Slices, Stacks and Slivers to give the cell size along X, Y and Z. Five faces are
 * built: at the minimum and maximum Z, the minimum and maximum X, and the maximum Y, with no face
 * generated at Origin.Y. Vertices are not shared between cells, so each cell adds six positions,
 * six indices and six texture coordinates.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ModalAnalysis.Views
{
    class Cube
    {
        public Point3D Origin { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Depth { get; set; }

        /// <summary>
        /// Slices divides Width along X, Stacks divides Height along Y and Slivers divides Depth
        /// along Z, and each defaults to one cell per face edge.
        /// </summary>
        public int Slices { get; set; }
        public int Stacks { get; set; }
        public int Slivers { get; set; }
        public Cube(Point3D origin, double width, double height, double depth,
            int slices = 1, int stacks = 1, int slivers = 1)
        {
            Origin = origin;
            Width = width;
            Height = height;
            Depth = depth;
            Slices = slices;
            Stacks = stacks;
            Slivers = slivers;
        }

        /// <summary>
        /// A new model is built on every get. The vertex count is 6 × (2·Slices·Stacks +
        /// 2·Stacks·Slivers + Slices·Slivers), so the defaults of 1, 1, 1 give 30 vertices and 10
        /// triangles.
        /// </summary>
        public GeometryModel3D Geometry
        {
            get
            {
                var model = new GeometryModel3D();
                var mesh = new MeshGeometry3D();
                var vertices = new Point3DCollection();
                var indices = new Int32Collection();
                var textures = new PointCollection();
                // A count of zero gives an infinite step, but each step is used only inside loops
                // bounded by its own count, so those faces are skipped. Width 2 with Slices 2
                // gives sx = 1, with cells spanning X 0–1 and 1–2 from the origin.
                double sx = Width / Slices;
                double sy = Height / Stacks;
                double sz = Depth / Slivers;

                Point3D point = new Point3D();
                // This is the face at Origin.Z. Loop z steps along X by sx and loop x steps along
                // Y by sy. With this corner order the triangles wind counter-clockwise as seen
                // from −Z, so their front side faces out of the box.
                for (int z = 0; z < Slices; z++)
                {
                    for (int x = 0; x < Stacks; x++)
                    {
                        point.X = Origin.X + (sx * z);
                        point.Y = Origin.Y + (sy * x);
                        point.Z = Origin.Z;

                        var left_top = new Point3D(point.X + sx, point.Y + sy, point.Z);
                        var right_top = new Point3D(point.X, point.Y + sy, point.Z);
                        var left_bottom = new Point3D(point.X + sx, point.Y, point.Z);
                        var right_bottom = new Point3D(point.X, point.Y, point.Z);
                        GeometryUtility.TriangulateRectangle(
                            left_top, right_top, left_bottom, right_bottom,
                            vertices, indices, textures);
                    }
                }

                // The face at Origin.Z + Depth uses the same cells with the corners mirrored, so
                // its front side faces +Z, away from the box.
                for (int z = 0; z < Slices; z++)
                {
                    for (int x = 0; x < Stacks; x++)
                    {
                        point.X = Origin.X + (sx * z);
                        point.Y = Origin.Y + (sy * x);
                        point.Z = Origin.Z + Depth;

                        var right_top = new Point3D(point.X, point.Y + sy, point.Z);
                        var left_top = new Point3D(point.X + sx, point.Y + sy, point.Z);
                        var right_bottom = new Point3D(point.X, point.Y, point.Z);
                        var left_bottom = new Point3D(point.X + sx, point.Y, point.Z);

                        GeometryUtility.TriangulateRectangle(
                            right_top, left_top, right_bottom, left_bottom,
                            vertices, indices, textures);
                    }
                }

                // The face at Origin.X is split by Stacks along Y and Slivers along Z, and its
                // corner order makes the front side face −X.
                for (int x = 0; x < Stacks; x++)
                {
                    for (int y = 0; y < Slivers; y++)
                    {
                        point.X = Origin.X;
                        point.Y = Origin.Y + (sy * x);
                        point.Z = Origin.Z + (sz * y);

                        var left_top = new Point3D(point.X, point.Y + sy, point.Z);
                        var right_top = new Point3D(point.X, point.Y + sy, point.Z + sz);
                        var right_bottom = new Point3D(point.X, point.Y, point.Z);
                        var left_bottom = new Point3D(point.X, point.Y, point.Z + sz);

                        GeometryUtility.TriangulateRectangle(
                            left_top, right_top, right_bottom, left_bottom,
                            vertices, indices, textures);
                    }
                }

                // The face at Origin.X + Width uses the mirrored order, so its front side faces
                // +X.
                for (int x = 0; x < Stacks; x++)
                {
                    for (int y = 0; y < Slivers; y++)
                    {
                        point.X = Origin.X + Width;
                        point.Y = Origin.Y + (sy * x);
                        point.Z = Origin.Z + (sz * y);

                        var right_top = new Point3D(point.X, point.Y + sy, point.Z + sz);
                        var left_top = new Point3D(point.X, point.Y + sy, point.Z);
                        var right_bottom = new Point3D(point.X, point.Y, point.Z + sz);
                        var left_bottom = new Point3D(point.X, point.Y, point.Z);

                        GeometryUtility.TriangulateRectangle(
                            right_top, left_top, right_bottom, left_bottom,
                            vertices, indices, textures);
                    }
                }

                // The face at Origin.Y + Height is split by Slices along X and Slivers along Z,
                // with its front side toward +Y.
                for (int x = 0; x < Slices; x++)
                {
                    for (int y = 0; y < Slivers; y++)
                    {
                        point.X = Origin.X + (sx * x);
                        point.Y = Origin.Y + Height;
                        point.Z = Origin.Z + (sz * y);

                        var left_top = new Point3D(point.X, point.Y, point.Z);
                        var right_top = new Point3D(point.X + sx, point.Y, point.Z);
                        var left_bottom = new Point3D(point.X, point.Y, point.Z + sz);
                        var right_bottom = new Point3D(point.X + sx, point.Y, point.Z + sz);

                        GeometryUtility.TriangulateRectangle(
                            left_top, right_top, left_bottom, right_bottom,
                            vertices, indices, textures);
                    }
                }
                mesh.Positions = vertices;
                mesh.TriangleIndices = indices;
                mesh.TextureCoordinates = textures;
                model.Geometry = mesh;
                // Every built face winds outward, so Silver shows on the outside and the Blue back
                // material shows on sides seen from inside the box.
                model.Material = new DiffuseMaterial(new SolidColorBrush(Colors.Silver));
                model.BackMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Blue));
                return model;
            }
        }
    }
}
