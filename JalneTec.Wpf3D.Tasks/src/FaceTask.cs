using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Tasks
{
    /// <summary>
    /// 面层任务：每个面画成一个三角形，三个顶点各占一个位置（第 i 个面占位置 3i..3i+2），
    /// 所以命中三角形的顶点序号除以 3 就是面在本次构建中的序号
    /// </summary>
    public class FaceTask : MeshTask<Face3D>, IFaceTask
    {
        private List<Face3D> builtFaces = new List<Face3D>();

        public Color SelectedFaceColor { get; set; }

        protected override ObservableCollection<Face3D> Items { get { return Domain == null || Domain.Face == null ? null : Domain.Face.Faces; } }

        protected override HashSet<string> NodeIds { get { return Domain == null || Domain.Face == null ? null : Domain.Face.NodeIds; } }

        protected override string KeyOf(Face3D item) { return item.Id; }

        protected override IEnumerable<string> NodesOf(Face3D item) { return item.TriangleIndices ?? Enumerable.Empty<string>(); }

        public Geometry3D Build()
        {
            return Build(null);
        }

        private MeshGeometry3D Build(IDictionary<string, Point3D> moved)
        {
            MeshGeometry3D mg = new MeshGeometry3D();
            builtFaces = new List<Face3D>();
            if (Items == null)
                return mg;
            Point3DCollection positions = new Point3DCollection();
            Int32Collection indices = new Int32Collection();
            PointCollection textures = new PointCollection();
            // 云图：纹理坐标与领域的 Positions 一一对应
            bool textured = Domain.TextureCoordinates != null && Domain.TextureCoordinates.Count > 0 && Domain.TextureCoordinates.Count == Domain.Positions.Count;
            Dictionary<string, int> order = new Dictionary<string, int>();
            for (int i = 0; textured && i < Domain.Positions.Count; i++)
            {
                if (!order.ContainsKey(Domain.Positions[i].Id))
                    order[Domain.Positions[i].Id] = i;
            }
            foreach (Face3D face in Items)
            {
                if (face.TriangleIndices == null || face.TriangleIndices.Count < 3)
                    continue;
                Point3D?[] ps = face.TriangleIndices.Take(3).Select(F => GetPoint(F, moved)).ToArray();
                if (ps.Any(F => F == null))
                    continue;
                for (int j = 0; j < 3; j++)
                {
                    indices.Add(positions.Count);
                    positions.Add(ps[j].Value);
                    if (textured)
                    {
                        int k;
                        textures.Add(order.TryGetValue(face.TriangleIndices[j], out k) ? Domain.TextureCoordinates[k] : new Point(0, 0));
                    }
                }
                builtFaces.Add(face);
            }
            mg.Positions = positions;
            mg.TriangleIndices = indices;
            if (textured)
                mg.TextureCoordinates = textures;
            return mg;
        }

        public Face3D GetFaceByVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            int i = vertexIndex1 / 3;
            return i >= 0 && i < builtFaces.Count ? builtFaces[i] : null;
        }

        /// <summary>
        /// 删掉以这些线为边的面
        /// </summary>
        public IEnumerable<Face3D> RemoveLines(IEnumerable<Line3D> lines)
        {
            List<Face3D> faces = Items.Where(F => lines.Any(L => L.LineVertexes != null && L.LineVertexes.Count == 2 && F.TriangleIndices != null && L.LineVertexes.All(F.TriangleIndices.Contains))).ToList();
            return Remove(faces);
        }

        public new IEnumerable<Face3D> Remove(IEnumerable<Face3D> faces)
        {
            return base.Remove(faces);
        }

        protected override void Refresh(IDictionary<string, Point3D> moved)
        {
            if (Domain == null)
                return;
            ForEachVisual<ModelVisual3D>(F =>
            {
                GeometryModel3D g = F.Content as GeometryModel3D;
                if (g != null)
                {
                    g.Geometry = Build(moved);
                }
            });
        }
    }
}
