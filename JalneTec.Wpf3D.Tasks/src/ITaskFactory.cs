using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Tasks
{
    /// <summary>
    /// 每个渲染层的任务：持有当前网格领域对象和本层的可视物件，负责构建几何体并维护本层的领域集合
    /// </summary>
    public interface IMeshTask<T>
    {
        Mesh3DDomain Domain { get; set; }

        List<Visual3D> Visuals { get; set; }

        /// <summary>
        /// 以动画途中的坐标（按 Id）重画本层的可视物件，领域数据不变
        /// </summary>
        void Animation(IList<Position3D> positions);

        IEnumerable<T> UpdatePoint(Position3D p);

        IEnumerable<T> AddPoints(IEnumerable<Position3D> ps);

        IEnumerable<T> RemovePoints(IEnumerable<Position3D> ps);

        IEnumerable<T> Add(IEnumerable<T> items);

        IEnumerable<T> Update(T item);
    }

    public interface IFaceTask : IMeshTask<Face3D>
    {
        Color SelectedFaceColor { get; set; }

        Geometry3D Build();

        Face3D GetFaceByVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3);

        IEnumerable<Face3D> RemoveLines(IEnumerable<Line3D> lines);

        IEnumerable<Face3D> Remove(IEnumerable<Face3D> faces);
    }

    public interface ILineTask : IMeshTask<Line3D>
    {
        bool IsHovered { get; set; }

        bool IsSelected { get; set; }

        Visual3D Build2(Color color);

        Line3D GetLineByVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3);

        IEnumerable<Point3D> GetLinePositions(Viewport3D vp, Line3D line);

        IEnumerable<Line3D> Remove(IEnumerable<Line3D> lines);
    }

    public interface IVertexTask : IMeshTask<Vertex3D>
    {
        bool IsHovered { get; set; }

        bool IsSelected { get; set; }

        Visual3D Build2(Color color);

        /// <summary>
        /// 分组着色：colors 依次为有数据的测点、有测点号的点、其余顶点的颜色
        /// </summary>
        void Build(ModelVisual3D visual3D, Color[] colors);

        Vertex3D GetVertexByVertexes(int vertexIndex1, int vertexIndex2, int vertexIndex3);

        Vertex3D GetVariedVertexByVertexes(int vertexIndex1, int vertexIndex2, int vertexIndex3, string visualid);

        IEnumerable<Point3D> GetVertexPositions(Viewport3D vp, Point3D p);

        void RebuildGeometry();
    }

    public interface IMeasureIndexTask : IMeshTask<MeasureIndex3D>
    {
        Visual3D Build2();
    }

    public interface INodeIndexTask : IMeshTask<NodeIndex3D>
    {
        Visual3D Build2();
    }

    public interface IVertexAxisTask : IMeshTask<VertexAxis3D>
    {
        Visual3D Build2();
    }

    public interface ITaskFactory
    {
        IFaceTask CreateFaceTask();

        ILineTask CreateLineTask();

        IVertexTask CreateVertexTask();

        IVertexAxisTask CreateVertexAxisTask();

        IMeasureIndexTask CreateMeasureNodeIndexTask();

        INodeIndexTask CreateNodeIndexTask();
    }

    public class TaskFactory : ITaskFactory
    {
        public IFaceTask CreateFaceTask() { return new FaceTask(); }

        public ILineTask CreateLineTask() { return new LineTask(); }

        public IVertexTask CreateVertexTask() { return new VertexTask(); }

        public IVertexAxisTask CreateVertexAxisTask() { return new VertexAxisTask(); }

        public IMeasureIndexTask CreateMeasureNodeIndexTask() { return new MeasureIndexTask(); }

        public INodeIndexTask CreateNodeIndexTask() { return new NodeIndexTask(); }
    }
}
