#region NameSpaceReferences
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
#endregion
namespace JalneTec.Wpf3D.Domain
{
    #region class Meshelement -- 网格接口，实现了对网格中点，线，面的操作，包括显示，隐藏，选中，移动，插值等功能
    /// <summary>
    /// 网格接口，实现了对网格中点，线，面的操作，包括显示，隐藏，选中，移动，插值等功能
    /// </summary>
    /// <remarks></remarks>
    public abstract class MeshElement : INotifyPropertyChanged
    {
        // MeshElement -- 网格元素抽象基类
        #region 获得插值点参考点个数
        private readonly Int32[] refCounts = new Int32[] { 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// Number of nearest measured points each interpolated vertex uses. AutoInsertValue lowers
        /// it to the number of measured points available. It does nothing unless the result lies
        /// between 1 and 6.
        /// </summary>
        private Int32 insertionRefCount = 6;

        /// <summary>
        /// Choices offered for InsertionRefCount. 6 is the largest count AutoInsertValue accepts.
        /// </summary>
        public Int32[] RefCounts
        {
            get { return refCounts; }
        }

        public Int32 InsertionRefCount
        {
            get { return insertionRefCount; }
            set
            {
                // Notifies only on an actual change. The setter does no range check;
                // AutoInsertValue enforces 1 to 6.
                if (value != insertionRefCount)
                {
                    insertionRefCount = value;
                    NotifyPropertyChanged("InsertionRefCount");
                }
            }
        }

        #endregion

        #region 插值预处理
        /// <summary>
        /// Reference points are the vertexes that carry a non-empty measure index. Vertexes must
        /// not be null here. The result keeps the order of Vertexes.
        /// </summary>
        private List<ObserverVertex3D> GetInsertionRefPoints()
        {
            var insertionRefPoints = new List<ObserverVertex3D>(Vertexes.Count);
            foreach (var item in Vertexes)
            {
                String mesaureIndex = Mesh3DDomainEx.GetMeasureIndex(MeshDomain, item.Vertex);
                if (!String.IsNullOrEmpty(mesaureIndex))
                {
                    insertionRefPoints.Add(item);
                }
            }
            return insertionRefPoints;
        }

        /// <summary>
        /// Vertexes without a measure index, which are the ones that get interpolated. A new
        /// collection is built on every read, so adding or removing items here does not change
        /// Vertexes. Returns null when Vertexes is null.
        /// </summary>
        public ObservableCollection<ObserverVertex3D> OutputVertexes
        {
            get
            {
                if (Vertexes == null)
                    return null;
                var outputVertexes = new ObservableCollection<ObserverVertex3D>();
                foreach (ObserverVertex3D vertex in Vertexes)
                {
                    String mesaureIndex = Mesh3DDomainEx.GetMeasureIndex(MeshDomain, vertex.Vertex);
                    if (String.IsNullOrEmpty(mesaureIndex))
                        outputVertexes.Add(vertex);
                }

                return outputVertexes;
            }
        }

        /// <summary>
        /// 节点自动插值
        /// </summary>
        /// <remarks>C1 = a1 * c1 + a2 * c11 + a3 * c12 + a4 * c2 + a5 * c21 + a6 * c22
        /// a1 + a2 + a3 + a4 + a5 + a6 = 1</remarks>
        public void AutoInsertValue()
        {
            // Gives every unmeasured vertex one expression, used for X, Y and Z alike. The
            // expression is a weighted sum over the vertex's nearest measured points.
            var insertionRefPoints = GetInsertionRefPoints().ToArray();
            // Clamping goes through the property, so listeners see the reduced count. With no
            // measured points the count becomes 0, and the next check stops the run before any
            // expression changes.
            if (insertionRefPoints.Length < InsertionRefCount)
                InsertionRefCount = insertionRefPoints.Length;
            // Also stops a run when a count above 6 was set through InsertionRefCount.
            if (insertionRefCount < 1 || insertionRefCount > 6)
                return;

            // One builder serves all vertexes and is cleared for each one.
            var sb = new StringBuilder();
            foreach (var vertex in OutputVertexes)
            {
                PrepareInsertionParameters(vertex.Vertex, insertionRefPoints, insertionRefCount);
                sb.Clear();
                for (int i = 0; i < insertionRefCount; i++)
                {
                    // Each term is a weight with two decimals followed by a measure index. For
                    // example, weights 0.67 and 0.33 with measure indexes 3 and 7 give
                    // "0.67*C3D+0.33*C7D". Because of rounding, the printed weights need not add
                    // up to 1: three equal weights print as 0.33 each, totalling 0.99. The decimal
                    // separator follows the current culture.
                    sb.AppendFormat("{0:N2}*C{1}D+", vertex.Vertex.InsertionA[i], vertex.Vertex.InsertionMI[i]);
                }
                // Drops the trailing '+'. At least one term was appended, since the count is at
                // least 1.
                sb.Remove(sb.Length - 1, 1);
                vertex.Vertex.ExpressionX = vertex.Vertex.ExpressionY = vertex.Vertex.ExpressionZ = sb.ToString();
            }
            sb = null;
            // OutputVertexes is rebuilt on every read, so this tells bindings to read it again.
            NotifyPropertyChanged("OutputVertexes");
        }


        /// <summary>
        /// Measure index of one reference point, paired with its distance to the vertex being
        /// interpolated.
        /// </summary>
        internal struct MS
        {
            public string MesureIndex { get; set; }
            public double Distance { get; set; }
        }

        /// <summary>
        /// Sorts nearest first. Equal distances never compare as equal, so the order among equally
        /// distant points is not fixed.
        /// </summary>
        private int CompareByDistance(MS a, MS b)
        {
            return a.Distance < b.Distance ? -1 : 1;
        }
        /// <summary>
        /// Picks the maxCount reference points nearest to vec. Their measure indexes go into
        /// InsertionMI and their normalized inverse-distance weights into InsertionA, both of
        /// length maxCount. maxCount must not exceed inputItems.Length, or reading ms past its end
        /// throws.
        /// </summary>
        private void PrepareInsertionParameters(Vertex3D vec, ObserverVertex3D[] inputItems, int maxCount)
        {
            var ms = new MS[inputItems.Length];
            var distances = new double[maxCount];

            // 预处理数据
            for (int i = 0; i < inputItems.Length; i++)
            {
                // Straight-line distance in 3D between the two positions.
                ms[i].Distance = Math.Abs((inputItems[i].Vertex.Position.Point3D - vec.Position.Point3D).Length);
                ms[i].MesureIndex = Mesh3DDomainEx.GetMeasureIndex(MeshDomain, inputItems[i].Vertex);
            }

            // 执行排序
            Array.Sort(ms, new Comparison<MS>(CompareByDistance));

            // 获得距离最近点
            vec.InsertionMI = new String[maxCount];
            // Taken after sorting, so entry 0 is the nearest point and InsertionMI lines up with
            // InsertionA by position.
            for (int i = 0; i < maxCount; i++)
            {
                vec.InsertionMI[i] = ms[i].MesureIndex;
                distances[i] = ms[i].Distance;
            }

            // 距离倒数
            var invDistances = new double[maxCount];
            double invDistanceTotal = 0;
            for (int i = 0; i < maxCount; i++)
            {
                // A reference point at distance 0 gets weight 0 instead of causing a division by
                // zero.
                invDistances[i] = (0 == distances[i]) ? 0 : (1 / distances[i]);
                invDistanceTotal += invDistances[i];
            }

            // 系数分配
            vec.InsertionA = new Double[maxCount];
            // The weights add up to 1. Example: distances 1 and 2 give inverses 1 and 0.5, total
            // 1.5, so the weights are 0.667 and 0.333. If every chosen point lies at distance 0,
            // the total is 0 and all weights are 0.
            for (int i = 0; i < maxCount; i++)
                vec.InsertionA[i] = (0 == invDistanceTotal) ? 0 : (invDistances[i] / invDistanceTotal);
        }
        #endregion

        // 基类
        #region Properties -- 标识，网格数据域,网格数据源域和画矩形视口

        // 标识
        protected String id = String.Empty;
        /// <summary>
        /// Read-only here. Only subclasses set it, through the protected field; it stays empty
        /// until they do.
        /// </summary>
        public String Id
        {
            get { return id; }
        }

        // 区域
        protected ObservableCollection<Viewport3D> viewports;
        public ObservableCollection<Viewport3D> Viewports
        {
            get { return viewports; }
        }

        /// <summary>
        /// vps must not be null. The passed collection itself is kept, so later additions to it
        /// show up in Viewports.
        /// </summary>
        public MeshElement(ObservableCollection<Viewport3D> vps)
        {
            if (vps == null)
                throw new ArgumentNullException();
            viewports = vps;
        }

        #endregion
        // 抽象成员
        #region Properties -- 网格数据域，网格数据源域
        /// <summary>
        /// 网格数据域
        /// </summary>
        public abstract Mesh3DDomain MeshDomain { get; set; }
        /// <summary>
        /// 网格数据源域
        /// </summary>
        public abstract Mesh3DDomain MeshSourceDomain { get; protected set; }
        #endregion

        #region 与网格域绑定事件声明

        /// <summary>
        /// Subclasses raise these when the bound mesh domain changes. Handlers get the old and new
        /// value in StateArgs.
        /// </summary>
        public abstract event StateChangedHandler FaceUpdated;

        public abstract event StateChangedHandler LineUpdated;

        public abstract event StateChangedHandler VertexUpdated;


        public abstract event StateChangedHandler PositionUpdated;

        public abstract event StateChangedHandler MeasureIndexUpdated;

        public abstract event StateChangedHandler MeshCenterUpdated;

        public abstract event StateChangedHandler MeshRotateUpdated;

        public abstract event StateChangedHandler VertexAxisUpdated;

        public abstract event StateChangedHandler CoordinateSystemChanged;

        public abstract event Action PropertyValueChanged;

        public abstract void VisibleChanged();
        #endregion

        #region Properties -- 数据域相关

        /// <summary>
        /// Interpolation reads this collection. A vertex counts as measured when
        /// Mesh3DDomainEx.GetMeasureIndex returns a non-empty string for it.
        /// </summary>
        public abstract ObservableCollection<ObserverVertex3D> Vertexes { get; }

        #endregion

        #region Method -- 渲染网格的点，线，面，编号
        /// <summary>
        /// 渲染网格线
        /// </summary>
        /// <remarks></remarks>
        public abstract void RenderLines();

        /// <summary>
        /// 渲染网格点
        /// </summary>
        /// <remarks></remarks>
        public abstract void RenderVertexes();

        /// <summary>
        /// 渲染网格面
        /// </summary>
        /// <remarks></remarks>
        public abstract void RenderFaces();

        /// <summary>
        /// 渲染网格节点编号
        /// </summary>
        /// <remarks></remarks>
        public abstract void RenderNodeIndexes();
        /// <summary>
        /// 渲染网格测量编号
        /// </summary>
        /// <remarks></remarks>
        public abstract void RenderMeasureIndexes();
        /// <summary>
        /// 渲染网格点坐标轴
        /// </summary>
        /// <remarks></remarks>
        public abstract void RenderVertexAxises();
        #endregion

        #region Method -- 不渲染网格的点，线，面，编号

        /// <summary>
        /// 停止渲染网格线
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnRenderLines();

        /// <summary>
        /// 停止渲染网格点
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnRenderVertexes();

        /// <summary>
        /// 停止渲染网格面
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnRenderFaces();

        /// <summary>
        /// 停止渲染网格节点编号
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnRenderNodeIndexes();

        /// <summary>
        /// 停止渲染网格测量编号
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnRenderMeasureIndexes();

        /// <summary>
        /// 停止渲染网格点坐标轴
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnRenderVertexAxises();
        #endregion

        #region 渲染，不渲染变化的点
        /// <summary>
        /// 渲染变化的点
        /// </summary>
        public abstract void RenderVertexVaried();
        /// <summary>
        /// 停止渲染变化的点
        /// </summary>
        public abstract void UnRenderVertexVaried();
        #endregion

        #region Properties -- 颜色的修改
        /// <summary>
        /// 线颜色
        /// </summary>
        public abstract System.Windows.Media.Color LineColor
        {
            get;
            set;
        }
        /// <summary>
        /// 面颜色
        /// </summary>
        public abstract System.Windows.Media.Color FaceColor
        {
            get;
            set;
        }
        #endregion

        #region Method -- 网格点，线，面增删

        /// <summary>
        /// 增加点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public abstract object AddObserverVertex(double x, double y, double z);

        /// <summary>
        /// 更新某个顶点
        /// </summary>
        /// <param name="v"></param>
        /// <remarks></remarks>
        public abstract void UpdateObserverVertex(ObserverVertex3D v);

        /// <summary>
        /// 删除顶点
        /// </summary>
        /// <param name="vs"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public abstract object RemoveObserverVertexes(IEnumerable<ObserverVertex3D> vs);

        /// <summary>
        /// 增加顶点组
        /// </summary>
        /// <param name="vs"></param>
        /// <remarks></remarks>
        public abstract void AddObserverVertexes(IEnumerable<ObserverVertex3D> vs);


        /// <summary>
        /// 标准状态下增加线条线性操作
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public abstract Line3D AddLine();

        /// <summary>
        /// 增加线条组
        /// </summary>
        /// <param name="lines"></param>
        /// <remarks></remarks>
        public abstract void AddLines(IEnumerable<Line3D> lines);

        /// <summary>
        /// 增加线条组
        /// </summary>
        /// <param name="lines">线条组</param>
        /// <param name="generateIndex">是否需要生成索引</param>
        /// <remarks></remarks>
        public abstract void AddLines(IEnumerable<Line3D> lines, Boolean generateIndex);


        /// <summary>
        /// 更新某一条线
        /// </summary>
        /// <param name="line"></param>
        /// <remarks></remarks>
        public abstract void UpdateLine(Line3D line);



        /// <summary>
        /// 删除线条组
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public abstract object RemoveLines(IEnumerable<Line3D> lines);


        /// <summary>
        /// 标准状态下增加面片线性操作
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public abstract Face3D AddFace();

        /// <summary>
        /// 增加面片组
        /// </summary>
        /// <param name="faces"></param>
        /// <remarks></remarks>
        public abstract void AddFaces(IEnumerable<Face3D> faces);

        /// <summary>
        /// 增加面片组
        /// </summary>
        /// <param name="addedFaces">面片组</param>
        /// <param name="generateIndex">是否需要生成索引</param>
        /// <remarks></remarks>
        public abstract void AddFaces(IEnumerable<Face3D> addedFaces, Boolean generateIndex);


        /// <summary>
        /// 更新某一个面片
        /// </summary>
        /// <param name="face"></param>
        /// <remarks></remarks>
        public abstract void UpdateFace(Face3D face);

        /// <summary>
        /// 删除面片组
        /// </summary>
        /// <param name="faces"></param>
        /// <remarks></remarks>
        public abstract void RemoveFaces(IEnumerable<Face3D> faces);
        #endregion

        #region Method -- 清除网格
        /// <summary>
        /// 清除网格
        /// </summary>
        /// <remarks></remarks>
        public abstract void RemoveMesh();
        #endregion

        #region Method -- 增删，修改变化的点
        /// <summary>
        /// 增加变化的点
        /// </summary>
        /// <param name="ps"></param>
        public abstract void AddPoints(IEnumerable<Position3D> ps);
        /// <summary>
        /// 修改变化的点
        /// </summary>
        /// <param name="p"></param>
        public abstract void UpdatePoint(Position3D p);
        /// <summary>
        /// 删除变化的点
        /// </summary>
        /// <param name="ps"></param>
        public abstract void RemovePoints(IEnumerable<Position3D> ps);
        #endregion

        #region 增加网格数据
        public abstract void AddVertexes(IEnumerable<Vertex3D> vs);
        public abstract void AddNodeIndexes(IEnumerable<NodeIndex3D> ns);
        public abstract void UpdateNodeIndexes(IEnumerable<NodeIndex3D> indexes);
        public abstract void AddMeasureIndexes(IEnumerable<MeasureIndex3D> ms);
        public abstract void AddVertexAxises(IEnumerable<VertexAxis3D> vs);

        #endregion

        #region 更新变化点数据、更新网格信息
        public abstract void UpdateMeasureIndex(MeasureIndex3D m);
        public abstract void UpdateVertexAxis(VertexAxis3D v);
        public abstract void ChangedViewType();
        #endregion

        #region Method -- 网格转置、中心移动及旋转，线、面动态变化
        /// <summary>
        /// 网格转置
        /// </summary>
        /// <remarks></remarks>
        public abstract void TransformMesh();

        /// <summary>
        /// 网格被选中
        /// </summary>
        /// <remarks></remarks>
        public abstract void SelectMesh();
        /// <summary>
        ///  网格取消选择
        /// </summary>
        /// <remarks></remarks>
        public abstract void UnselectMesh();
        /// <summary>
        /// 取消网格中选中的线
        /// </summary>
        /// <remarks></remarks>
        public abstract void CancelSelectedLines();

        /// <summary>
        /// 动态变化开始
        /// </summary> 
        /// <param name="positions"></param>
        /// <remarks></remarks>
        public abstract void BeginAnimation(IList<Position3D> positions);

        /// <summary>
        /// 动态变化终止
        /// </summary>
        /// <remarks></remarks>
        public abstract void EndAnimation();
        #endregion

        #region Method -- 选择，取消选择，连接操作
        /// <summary>
        /// 网格点悬停
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="id"></param>
        /// <remarks></remarks>
        public abstract object HoverVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3, String id = null);
        /// <summary>
        /// 选择网格点
        /// </summary>
        /// <param name="v"></param>
        /// <remarks></remarks>
        public abstract void SelectVertex(Vertex3D v);
        /// <summary>
        /// 取消选中网格点
        /// </summary>
        /// <param name="v"></param>
        /// <remarks></remarks>
        public abstract void UnselectVertex(Vertex3D v);
        /// <summary>
        /// 选择网格线
        /// </summary>
        /// <param name="line"></param>
        /// <remarks></remarks>
        public abstract void SelectLine(Line3D line);
        /// <summary>
        /// 取消选中网格线
        /// </summary>
        /// <param name="line"></param>
        /// <remarks></remarks>
        public abstract void UnselectLine(Line3D line);
        /// <summary>
        /// 选择网格面
        /// </summary>
        /// <param name="f"></param>
        /// <remarks></remarks>
        public abstract void SelectFace(Face3D f);
        /// <summary>
        /// 取消选中网格面
        /// </summary>
        /// <param name="f"></param>
        /// <remarks></remarks>
        public abstract void UnselectFace(Face3D f);
        /// <summary>
        /// 线连接
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public abstract Boolean JoinLineVertexSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, ref Line3D line);
        /// <summary>
        /// 连接线中的引导线
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        public abstract Boolean HoveredJoinLineVertexSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, ref Line3D line);
        /// <summary>
        /// 面连接
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="faces"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        public abstract Boolean JoinFaceVertexSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, ref List<Face3D> faces, ref List<Line3D> lines);

        /// <summary>
        /// 面连接中引导面
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="faces"></param>
        /// <param name="lines"></param>
        public abstract Boolean HoveredJoinFaceVertexSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, ref List<Face3D> faces, ref List<Line3D> lines);
        /// <summary>
        /// 引导线移动，变化
        /// </summary>
        /// <param name="point3D"></param>
        public abstract void UpdateJoinLine(Point3D point3D);
        /// <summary>
        /// 引导线取消
        /// </summary>
        public abstract void CancelJoinLine();
        /// <summary>
        /// 引导面移动，变化
        /// </summary>
        /// <param name="point3D"></param>
        public abstract void UpdateJoinFace(Point3D point3D);
        /// <summary>
        /// 引导面取消
        /// </summary>
        public abstract void CancelJoinFace();

        #endregion

        #region 网格边，面的选择，取消选择
        /// <summary>
        /// 网格中某一边悬停状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void HoverLine(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格中选择某一边
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void SelectLine(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格悬停状态中某一边被选择
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void SelectHoveredLine(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格中某一面处于悬停状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void HoverFace(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格悬停状态中某一面被选中
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void SelectHoveredFace(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格中某一面处于被选择状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void SelectFace(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 取消网格中某一面
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void CancelSelectedFace(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);
        /// <summary>
        /// 取消选中的面片
        /// </summary>
        public abstract void CancelSelectedFaces();
        /// <summary>
        /// 取消网格线
        /// </summary>
        public abstract void CancelAllSelectedLines();
        /// <summary>
        /// 取消选中的网格点
        /// </summary>
        public abstract void CancelSelectedVertexes();
        /// <summary>
        /// 取消网格点的悬停状态
        /// </summary>
        public abstract void VertexHoveredCancelled();
        /// <summary>
        /// 取消网格线的悬停状态
        /// </summary>
        public abstract void LineHoveredCancelled();
        /// <summary>
        /// 取消面片的悬停状态
        /// </summary>
        public abstract void FaceHoveredCancelled();
        /// <summary>
        /// 某一面变为选择状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void OneFaceSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);
        /// <summary>
        /// 悬停状态中某一面被选中
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void OneHoveredFaceSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);

        /// <summary>
        /// 某一线变为选择状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void OneLineSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);
        /// <summary>
        /// 某一悬停状态中某线被选中
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void OneHoveredLineSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);

        /// <summary>
        /// 某一点变为选择状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void OneVertexSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);
        /// <summary>
        /// 悬停状态中某一点被选中
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void OneHoveredVertexSelected(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);
        /// <summary>
        /// 取消网格线
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void CancelSelectedLine(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);
        /// <summary>
        /// 网格中某一点处于选择状态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void SelectVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格悬停状态中某一点被选中
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public abstract void SelectHoveredVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格中取消选中的点
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <param name="isMultiSelected"></param>
        public abstract void CancelSelectedVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3, Boolean isMultiSelected);

        /// <summary>
        /// 网格是否为激活状态
        /// </summary>
        public abstract Boolean isActive { get; }

        /// <summary>
        /// 清除网格选择状态
        /// </summary>
        public abstract void ClearSelections();
        /// <summary>
        /// 网格中某一点的空间位置
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <returns></returns>
        public abstract Point3D SnapshotSelectVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格悬停状态中某一点的空间位置
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <returns></returns>
        public abstract Point3D SnapshotSelectHoveredVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 网格选择状态中某一点的空间位置
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        /// <returns></returns>
        public abstract Point3D SnapshotSelectSelectedVertex(Int32 vertex1, Int32 vertex2, Int32 vertex3);
        /// <summary>
        /// 选中的点
        /// </summary>
        public abstract ObservableCollection<ObserverVertex3D> SelectedVertexes { get; }

        /// <summary>
        /// 选中的线
        /// </summary>
        public abstract ObservableCollection<Line3D> SelectedLines { get; }

        /// <summary>
        /// 选中的面
        /// </summary>
        public abstract ObservableCollection<Face3D> SelectedFaces { get; }

        /// <summary>
        /// 通过矩形来选择点
        /// </summary>
        /// <param name="vp"></param>
        /// <param name="rect"></param>
        public abstract void SelectVertexesByRect(Viewport3D vp, Rect rect);
        /// <summary>
        /// 通过矩形来选择线
        /// </summary>
        /// <param name="vp"></param>
        /// <param name="rect"></param>
        public abstract void SelectLinesByRect(Viewport3D vp, Rect rect);
        /// <summary>
        /// 通过矩形来选择面
        /// </summary>
        /// <param name="vp"></param>
        /// <param name="rect"></param>
        public abstract void SelectFacesByRect(Viewport3D vp, Rect rect);
        #endregion

        #region part INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so code outside the class can announce a change to a named property. Does
        /// nothing when there are no subscribers.
        /// </summary>
        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
    #endregion
}
