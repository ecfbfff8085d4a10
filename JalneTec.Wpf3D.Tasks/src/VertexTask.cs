using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;

namespace JalneTec.Wpf3D.Tasks
{
    /// <summary>
    /// 顶点层任务：可见顶点画成 MyPointsVisual3D 中的小立方体，第 i 个立方体是本次构建的第 i 个顶点。
    /// 分组着色时分三组（Tag 为 "0"、"1"、"2"），各组单独编号
    /// </summary>
    public class VertexTask : MeshTask<Vertex3D>, IVertexTask
    {
        private List<Vertex3D> builtVertexes = new List<Vertex3D>();
        private readonly List<Vertex3D>[] groups = { new List<Vertex3D>(), new List<Vertex3D>(), new List<Vertex3D>() };

        protected override ObservableCollection<Vertex3D> Items { get { return Domain == null || Domain.Vertex == null ? null : Domain.Vertex.Vertexes; } }

        protected override HashSet<string> NodeIds { get { return Domain == null || Domain.Vertex == null ? null : Domain.Vertex.NodeIds; } }

        protected override string KeyOf(Vertex3D item) { return item.Id; }

        protected override IEnumerable<string> NodesOf(Vertex3D item) { return new[] { item.Id }; }

        /// <summary>
        /// 点的边长取网格尺寸的 1/100，悬停、选中时放大以盖住原点
        /// </summary>
        private double Size { get { return Scale / 100 * (IsHovered || IsSelected ? 1.5 : 1); } }

        private IEnumerable<Vertex3D> Visibles { get { return Items == null ? Enumerable.Empty<Vertex3D>() : Items.Where(F => F.Visible); } }

        public Visual3D Build2(Color color)
        {
            builtVertexes = Visibles.Where(F => GetPoint(F.Id, null) != null).ToList();
            MyPointsVisual3D visual = new MyPointsVisual3D();
            visual.Color = color;
            visual.Size = Size;
            visual.Points = GetPoints(builtVertexes, null);
            return visual;
        }

        public void Build(ModelVisual3D visual3D, Color[] colors)
        {
            for (int g = 0; g < groups.Length; g++)
            {
                groups[g].Clear();
            }
            foreach (var v in Visibles.Where(F => GetPoint(F.Id, null) != null))
            {
                groups[GroupOf(v)].Add(v);
            }
            visual3D.Children.Clear();
            for (int g = 0; g < groups.Length && g < colors.Length; g++)
            {
                MyPointsVisual3D visual = new MyPointsVisual3D();
                visual.Tag = g.ToString();
                visual.Color = colors[g];
                visual.Size = Size;
                visual.Points = GetPoints(groups[g], null);
                visual.ParentVisual = visual3D;
                visual3D.Children.Add(visual);
            }
        }

        /// <summary>
        /// 0：测点已有数据；1：有测点号；2：其余
        /// </summary>
        private int GroupOf(Vertex3D v)
        {
            MeasureIndex3D m = Domain.MeasureIndex == null ? null : Domain.MeasureIndex.MeasureIndexes.FirstOrDefault(F => F.Id == v.Id);
            if (m != null && !string.IsNullOrEmpty(m.MeasureIndex))
                return m.HasData ? 0 : 1;
            return 2;
        }

        private Point3DCollection GetPoints(IEnumerable<Vertex3D> vs, IDictionary<string, Point3D> moved)
        {
            return new Point3DCollection(vs.Select(F => GetPoint(F.Id, moved)).Where(F => F != null).Select(F => F.Value));
        }

        public Vertex3D GetVertexByVertexes(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            int i = MyPointsVisual3D.ItemIndex(vertexIndex1);
            return i >= 0 && i < builtVertexes.Count ? builtVertexes[i] : null;
        }

        public Vertex3D GetVariedVertexByVertexes(int vertexIndex1, int vertexIndex2, int vertexIndex3, string visualid)
        {
            int g;
            if (!int.TryParse(visualid, out g) || g < 0 || g >= groups.Length)
                return GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
            int i = MyPointsVisual3D.ItemIndex(vertexIndex1);
            return i >= 0 && i < groups[g].Count ? groups[g][i] : null;
        }

        /// <summary>
        /// 这个坐标上画着的可见顶点的位置（隐藏的点不在其中）
        /// </summary>
        public IEnumerable<Point3D> GetVertexPositions(Viewport3D vp, Point3D p)
        {
            return Visibles.Select(F => GetPoint(F.Id, null)).Where(F => F == p).Select(F => F.Value).ToList();
        }

        public void RebuildGeometry()
        {
            Refresh(null);
        }

        protected override void Refresh(IDictionary<string, Point3D> moved)
        {
            if (Domain == null)
                return;
            List<Vertex3D> visibles = Visibles.Where(F => GetPoint(F.Id, null) != null).ToList();
            ForEachVisual<MyPointsVisual3D>(F =>
            {
                int g;
                if (int.TryParse(F.Tag, out g) && g >= 0 && g < groups.Length)
                {
                    groups[g] = visibles.Where(V => GroupOf(V) == g).ToList();
                    F.Points = GetPoints(groups[g], moved);
                }
                else
                {
                    builtVertexes = visibles;
                    F.Points = GetPoints(visibles, moved);
                }
            });
        }
    }
}
