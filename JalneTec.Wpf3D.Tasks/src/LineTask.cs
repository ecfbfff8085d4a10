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
    /// 线层任务：所有线画在一个 MyLinesVisual3D 里，第 i 段就是本次构建的第 i 条线
    /// </summary>
    public class LineTask : MeshTask<Line3D>, ILineTask
    {
        private List<Line3D> builtLines = new List<Line3D>();

        protected override ObservableCollection<Line3D> Items { get { return Domain == null || Domain.Line == null ? null : Domain.Line.Lines; } }

        protected override HashSet<string> NodeIds { get { return Domain == null || Domain.Line == null ? null : Domain.Line.NodeIds; } }

        protected override string KeyOf(Line3D item) { return item.Id; }

        protected override IEnumerable<string> NodesOf(Line3D item) { return item.LineVertexes ?? Enumerable.Empty<string>(); }

        /// <summary>
        /// 线宽取网格尺寸的 1/400，悬停、选中时加倍以盖住原线
        /// </summary>
        private double Thickness { get { return Scale / 400 * (IsHovered || IsSelected ? 2 : 1); } }

        public Visual3D Build2(Color color)
        {
            MyLinesVisual3D visual = new MyLinesVisual3D();
            visual.Color = color;
            visual.Thickness = Thickness;
            visual.Points = GetPoints(null);
            return visual;
        }

        private Point3DCollection GetPoints(IDictionary<string, Point3D> moved)
        {
            Point3DCollection points = new Point3DCollection();
            builtLines = new List<Line3D>();
            if (Items == null)
                return points;
            foreach (Line3D line in Items)
            {
                if (line.LineVertexes == null || line.LineVertexes.Count < 2)
                    continue;
                Point3D? p1 = GetPoint(line.LineVertexes[0], moved);
                Point3D? p2 = GetPoint(line.LineVertexes[1], moved);
                if (p1 == null || p2 == null)
                    continue;
                points.Add(p1.Value);
                points.Add(p2.Value);
                builtLines.Add(line);
            }
            return points;
        }

        public Line3D GetLineByVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            int i = MyLinesVisual3D.ItemIndex(vertexIndex1);
            return i >= 0 && i < builtLines.Count ? builtLines[i] : null;
        }

        public IEnumerable<Point3D> GetLinePositions(Viewport3D vp, Line3D line)
        {
            List<Point3D> ps = new List<Point3D>();
            if (line != null && line.LineVertexes != null)
            {
                foreach (var id in line.LineVertexes)
                {
                    Point3D? p = GetPoint(id, null);
                    if (p != null)
                        ps.Add(p.Value);
                }
            }
            return ps;
        }

        public new IEnumerable<Line3D> Remove(IEnumerable<Line3D> lines)
        {
            return base.Remove(lines);
        }

        protected override void Refresh(IDictionary<string, Point3D> moved)
        {
            if (Domain == null)
                return;
            ForEachVisual<MyLinesVisual3D>(F => F.Points = GetPoints(moved));
        }
    }
}
