using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;

namespace JalneTec.Wpf3D.Tasks
{
    /// <summary>
    /// 任务构建的整块模型物件，复制时连同模型一起复制
    /// </summary>
    public class TaskVisual3D : ModelVisual3D, IMeshVisual3D
    {
        public Visual3D ParentVisual { get; set; }

        public Visual3D Clone()
        {
            return new TaskVisual3D { Content = Content == null ? null : Content.Clone(), ParentVisual = ParentVisual };
        }
    }

    /// <summary>
    /// 以节点为单位、画成一整块模型的层（节点号、测点号、局部坐标轴）
    /// </summary>
    public abstract class ModelTask<T> : MeshTask<T> where T : class
    {
        protected abstract Model3D BuildContent(IDictionary<string, Point3D> moved);

        public Visual3D Build2()
        {
            return new TaskVisual3D { Content = BuildContent(null) };
        }

        protected override void Refresh(IDictionary<string, Point3D> moved)
        {
            if (Domain == null)
                return;
            ForEachVisual<TaskVisual3D>(F => F.Content = BuildContent(moved));
        }

        /// <summary>
        /// 在点的右上方放一块贴着文字的矩形（位于 XY 平面，朝 +Z）
        /// </summary>
        protected void AddLabel(Model3DGroup group, Point3D p, string text, Color color)
        {
            double h = Scale / 60;
            double w = h * 0.6 * text.Length;
            Point3D o = p + new Vector3D(h / 2, h / 2, 0);
            MeshGeometry3D mesh = new MeshGeometry3D();
            mesh.Positions = new Point3DCollection { o, o + new Vector3D(w, 0, 0), o + new Vector3D(w, h, 0), o + new Vector3D(0, h, 0) };
            mesh.TextureCoordinates = new PointCollection { new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) };
            mesh.TriangleIndices = new Int32Collection { 0, 1, 2, 2, 3, 0 };
            TextBlock tb = new TextBlock { Text = text, Foreground = new SolidColorBrush(color) };
            Material m = new DiffuseMaterial(new VisualBrush(tb));
            group.Children.Add(new GeometryModel3D(mesh, m) { BackMaterial = m });
        }
    }

    public class MeasureIndexTask : ModelTask<MeasureIndex3D>, IMeasureIndexTask
    {
        protected override ObservableCollection<MeasureIndex3D> Items { get { return Domain == null || Domain.MeasureIndex == null ? null : Domain.MeasureIndex.MeasureIndexes; } }

        protected override HashSet<string> NodeIds { get { return Domain == null || Domain.MeasureIndex == null ? null : Domain.MeasureIndex.NodeIds; } }

        protected override string KeyOf(MeasureIndex3D item) { return item.Id; }

        protected override IEnumerable<string> NodesOf(MeasureIndex3D item) { return new[] { item.Id }; }

        /// <summary>
        /// 只标出有测点号的节点
        /// </summary>
        protected override Model3D BuildContent(IDictionary<string, Point3D> moved)
        {
            Model3DGroup group = new Model3DGroup();
            if (Items != null)
            {
                foreach (var m in Items.Where(F => !string.IsNullOrEmpty(F.MeasureIndex)))
                {
                    Point3D? p = GetPoint(m.Id, moved);
                    if (p != null)
                        AddLabel(group, p.Value, m.MeasureIndex, Colors.Blue);
                }
            }
            return group;
        }
    }

    public class NodeIndexTask : ModelTask<NodeIndex3D>, INodeIndexTask
    {
        protected override ObservableCollection<NodeIndex3D> Items { get { return Domain == null || Domain.NodeIndex == null ? null : Domain.NodeIndex.NodeIndexes; } }

        protected override HashSet<string> NodeIds { get { return Domain == null || Domain.NodeIndex == null ? null : Domain.NodeIndex.NodeIds; } }

        protected override string KeyOf(NodeIndex3D item) { return item.Id; }

        protected override IEnumerable<string> NodesOf(NodeIndex3D item) { return new[] { item.Id }; }

        protected override Model3D BuildContent(IDictionary<string, Point3D> moved)
        {
            Model3DGroup group = new Model3DGroup();
            if (Items != null)
            {
                foreach (var n in Items.Where(F => !string.IsNullOrEmpty(F.NodeIndex)))
                {
                    Point3D? p = GetPoint(n.Id, moved);
                    if (p != null)
                        AddLabel(group, p.Value, n.NodeIndex, Colors.Black);
                }
            }
            return group;
        }
    }

    /// <summary>
    /// 局部坐标轴：每个节点画 X（红）、Y（绿）、Z（蓝）三支箭头，先绕 X、再绕 Y、再绕 Z 转过 ThetaX/Y/Z 度
    /// </summary>
    public class VertexAxisTask : ModelTask<VertexAxis3D>, IVertexAxisTask
    {
        protected override ObservableCollection<VertexAxis3D> Items { get { return Domain == null || Domain.VertexAxis == null ? null : Domain.VertexAxis.VertexAxises; } }

        protected override HashSet<string> NodeIds { get { return Domain == null || Domain.VertexAxis == null ? null : Domain.VertexAxis.NodeIds; } }

        protected override string KeyOf(VertexAxis3D item) { return item.Id; }

        protected override IEnumerable<string> NodesOf(VertexAxis3D item) { return new[] { item.Id }; }

        public static Matrix3D GetRotation(VertexAxis3D a)
        {
            Matrix3D m = Matrix3D.Identity;
            m.Rotate(new Quaternion(new Vector3D(1, 0, 0), a.ThetaX));
            m.Rotate(new Quaternion(new Vector3D(0, 1, 0), a.ThetaY));
            m.Rotate(new Quaternion(new Vector3D(0, 0, 1), a.ThetaZ));
            return m;
        }

        protected override Model3D BuildContent(IDictionary<string, Point3D> moved)
        {
            Model3DGroup group = new Model3DGroup();
            if (Items == null)
                return group;
            double length = Scale / 20;
            Vector3D[] axes = { new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 1) };
            Color[] colors = { Colors.Red, Colors.Green, Colors.Blue };
            MeshBuilder[] builders = { new MeshBuilder(true, false), new MeshBuilder(true, false), new MeshBuilder(true, false) };
            foreach (var a in Items)
            {
                Point3D? p = GetPoint(a.Id, moved);
                if (p == null)
                    continue;
                Matrix3D m = GetRotation(a);
                for (int i = 0; i < 3; i++)
                {
                    builders[i].AddArrow(p.Value, p.Value + m.Transform(axes[i]) * length, length / 20, 3, 6);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                Material mt = new DiffuseMaterial(new SolidColorBrush(colors[i]));
                group.Children.Add(new GeometryModel3D(builders[i].ToMesh(false), mt));
            }
            return group;
        }
    }
}
