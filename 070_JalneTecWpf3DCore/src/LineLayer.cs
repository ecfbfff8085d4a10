/*
 * Shows a mesh's lines as one LineObserverVisual3D container per viewport and routes line editing,
 * hovering and selection to a line task and two helper layers. Render and UnRender set canRender
 * and then call Show or Hidden, which add or remove the containers kept in visuals. ChangeViewType
 * reconciles that dictionary when the viewport collection changes. Build asks the task for a line
 * visual in a given color and places it inside a container, which is how SelectMesh and
 * UnselectedMesh recolor lines without replacing the containers. The MeshDomain and Viewports
 * setters pass their values on to the hover and selection layers, and all three share the task
 * created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Tasks;
using JalneTec.Wpf3D.Framework;
using System.Collections.ObjectModel;

namespace JalneTec.Wpf3D.Core
{
    public class LineLayer : VisualLayer
    {
        protected ILineTask task;
        protected Material material;
        /// <summary>
        /// visuals pairs each viewport with its container. visualList holds the same containers and
        /// is handed to the task on every build.
        /// </summary>
        protected Dictionary<Viewport3D, Visual3D> visuals = new Dictionary<Viewport3D, Visual3D>();
        protected List<Visual3D> visualList = new List<Visual3D>();
        LineHoverLayer hoverLayer = new LineHoverLayer();
        LineSelectedLayer selectedLayer = new LineSelectedLayer();

        /// <summary>
        /// 构造函数
        /// </summary>
        public LineLayer()
            : base()
        {
            ITaskFactory taskFactory = IocCreator.GetInstance().CreateTaskFactory();
            task = taskFactory.CreateLineTask();
            hoverLayer.Task = task;
            selectedLayer.Task = task;
        }

        public override void Render()
        {
            this.canRender = true;
            Show();
        }

        public override void UnRender()
        {
            this.canRender = false;
            Hidden();
        }

        public void Show()
        {
            if (this.IsVisible && this.canRender)
            {
                if (Viewports != null)
                    //网格层需要把所有需要显示的视口都给显示出来
                    Viewports.ForEach(F =>
                    {
                        // A container is built only the first time a viewport is seen. Later calls
                        // reuse it and only re-add it if it was removed.
                        if (!visuals.ContainsKey(F))
                        {
                            Visual3D visual = Build();
                            visuals[F] = visual;
                            visualList.Add(visual);
                        }

                        Visual3D u = visuals[F];

                        if (u != null && !F.Children.Contains(u))
                        {
                            F.Children.Add(u);//当前3D视图里没有的才加进去               
                        }
                    });
                //加选择网格
                selectedLayer.Show();
            }
        }

        public void Hidden()
        {
            // Hiding happens only when the layer is invisible or not allowed to render, so calling
            // Hidden on a visible, rendered layer does nothing.
            if (!this.IsVisible || !this.canRender)
            {
                if (Viewports != null)
                    //不显示网格的时候需要把全部视口里的网格都隐藏起来
                    Viewports.ForEach(F =>
                    {
                        if (visuals.ContainsKey(F))
                        {
                            Visual3D u = visuals[F];
                            if (F.Children.Contains(u))
                                F.Children.Remove(u);
                        }
                    });
                hoverLayer.ClearHoverLines();
                //清除选择网格
                selectedLayer.Hidden();
            }
        }

        public override void ChangeViewType()
        {
            if (!this.canRender || !this.IsVisible)
                return;
            // Stale entries are collected first and removed afterwards, because the dictionary
            // cannot be changed while it is being enumerated.
            List<KeyValuePair<Viewport3D, Visual3D>> tmp = new List<KeyValuePair<Viewport3D, Visual3D>>();
            if (Viewports != null && visuals != null)
            {
                //找出所有一个视图都没有但是visuals里有的的元素，并从visuals里删除
                foreach (var item in visuals)
                {
                    if (!Viewports.Contains(item.Key))
                    {
                        if (item.Key.Children.Contains(item.Value))//更改对象前先把视口上的visual都remove。
                            item.Key.Children.Remove(item.Value);
                        tmp.Add(item);
                    }
                }
                //把visuals里与视口不对应的清除掉（网格可能被移动了视口）
                foreach (var item in tmp)
                {
                    if (visuals.ContainsKey(item.Key))
                    {
                        visuals.Remove(item.Key);
                        visualList.Remove(item.Value);
                    }
                }
                //检查所有显示网格的视口，如果没有对应的visual就添加（比如把节点网格移动到新的显示框架上了）
                foreach (var item in Viewports)
                {
                    // Example: visuals holds A and B, and Viewports now holds B and C. A's visual
                    // is removed from A and dropped, B's is kept, and a new container is built and
                    // added to C.
                    if (!visuals.ContainsKey(item))
                    {
                        Visual3D visual = Build();
                        item.Children.Add(visual);
                        visuals.Add(item, visual);
                        visualList.Add(visual);
                    }
                }
                // Build draws new containers in the normal line color, so this pass reapplies the
                // selected or normal color to every container according to the mesh's active
                // state.
                if (MeshDomain != null && MeshDomain.IsActive)
                    SelectMesh();
                else
                    UnselectedMesh();
            }
            hoverLayer.ClearHoverLines();
            selectedLayer.ChangeViewType();
        }

        public override void Transform()
        {
            // Rebuilds from scratch. RemoveLayer disposes all containers and both helper layers,
            // and Render then recreates a container per viewport if rendering is allowed.
            this.RemoveLayer();
            if (this.canRender)
                this.Render();
        }

        public override Visual3D Build()
        {
            LineObserverVisual3D visual3D = new LineObserverVisual3D();
            Build(visual3D, MeshDomain.Line.Color);
            return visual3D;
        }

        private void Build(LineObserverVisual3D visual3D, System.Windows.Media.Color color)
        {
            if (visual3D == null)
                return;
            // The same task instance is also given to the hover and selection layers, so its
            // domain and visual list are reassigned before every build.
            task.Domain = MeshDomain;
            task.Visuals = visualList;
            Visual3D visual = task.Build2(color);
            IMeshVisual3D meshVisual3D = visual as IMeshVisual3D;
            meshVisual3D.ParentVisual = visual3D;
            //一个不变的容器LineObserverVisual3D里显示变化了网格
            visual3D.Children.Clear();
            visual3D.Children.Add(visual);
            visual3D.Id = MeshDomain.Id;
        }

        public override void RemoveLayer()
        {
            Dispose();
        }

        /// <summary>
        /// 线任务
        /// </summary>
        public ILineTask Task
        {
            get { return task; }
        }

        public override void SelectMesh()
        {
            if (visuals != null)
                foreach (Visual3D vis in visuals.Values)
                {
                    Build(vis as LineObserverVisual3D, MaterialManager.MeshLineSelectedColor);
                }
        }

        /// <summary>
        /// 增加线
        /// </summary>
        public Line3D AddLine()
        {
            Line3D line3D = new Line3D();
            // The default line joins the domain's first two positions, so the domain needs at
            // least two positions.
            line3D.Index = GetNextLineIndex();
            line3D.LineVertexes = new ObservableCollection<string>();
            line3D.LineVertexes.Add(MeshDomain.Positions[0].Id);
            line3D.LineVertexes.Add(MeshDomain.Positions[1].Id);
            line3D.ParentMeshDomain = MeshDomain;
            AddLines(new Line3D[] { line3D });
            return line3D;
        }

        /// <summary>
        /// 增加线
        /// </summary>
        /// <param name="lineVertex1"></param>
        /// <param name="lineVertex2"></param>
        public Line3D AddLine(Vertex3D lineVertex1, Vertex3D lineVertex2)
        {
            Line3D line3D = new Line3D();
            line3D.ParentMeshDomain = meshDomain;
            line3D.Index = GetNextLineIndex();
            line3D.LineVertexes = new ObservableCollection<string>();
            line3D.LineVertexes.Add(lineVertex1.Id);
            line3D.LineVertexes.Add(lineVertex2.Id);

            task.Add(new Line3D[] { line3D });
            return line3D;
        }

        public override void BeginAnimation(IList<Position3D> positions)
        {
            // Animation is forwarded only while the layer can render and is visible; otherwise the
            // positions are ignored.
            if (this.canRender && this.isVisible)
            {
                task.Domain = MeshDomain;
                task.Animation(positions);
            }
        }

        public void HoverLine(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            hoverLayer.HoverLine(vertexIndex1, vertexIndex2, vertexIndex3);
        }

        public Line3D SelectLine(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            Line3D line = task.GetLineByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
            selectedLayer.SelectLine(line);
            return line;
        }

        public Line3D SelectHoveredLine(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Looks the line up through the hover layer, which was given the same task, then
            // selects it.
            Line3D line = hoverLayer.GetLineByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
            selectedLayer.SelectLine(line);
            return line;
        }

        //把数据层绑定到某框架管理器
        public override Mesh3DDomain MeshDomain
        {
            get
            {
                return base.MeshDomain;
            }
            set
            {
                // The hover and selection layers get the domain and its id. A null domain is
                // stored here but not passed on.
                base.MeshDomain = value;
                if (value != null)
                {
                    hoverLayer.Id = value.Id;
                    hoverLayer.MeshDomain = value;
                    selectedLayer.Id = value.Id;
                    selectedLayer.MeshDomain = value;
                }
            }
        }

        //把节点显示视口绑定
        public override ObservableCollection<Viewport3D> Viewports
        {
            get
            {
                return base.Viewports;
            }
            set
            {
                base.Viewports = value;
                hoverLayer.Viewports = value;
                selectedLayer.Viewports = value;
            }
        }

        public override void Dispose()
        {
            // Each container is removed only from the viewport it was added to. Both collections
            // are emptied, so a later Show builds new containers.
            material = null;
            if (visuals != null)
            {
                foreach (var item in visuals)
                {
                    //视口里只remove自己显示的网格
                    if (item.Key.Children.Contains(item.Value))
                        item.Key.Children.Remove(item.Value);
                }
                visuals.Clear();
                visualList.Clear();
            }

            hoverLayer.Dispose();
            selectedLayer.Dispose();
        }

        public IEnumerable<Line3D> UpdatePoint(Position3D p)
        {
            // After the task updates the point, any hover highlight is cleared and the selection
            // layer is told the position changed. The lines returned by the task are passed back.
            IEnumerable<Line3D> l = task.UpdatePoint(p);
            hoverLayer.ClearHoverLines();
            selectedLayer.Update(p);
            return l;
        }

        public IEnumerable<Line3D> AddPoints(IEnumerable<Position3D> ps)
        {
            return task.AddPoints(ps);
        }

        public IEnumerable<Line3D> RemovePoints(IEnumerable<Position3D> ps)
        {
            IEnumerable<Line3D> line3Ds = new List<Line3D>();
            // Lines the task reports as removed along with the points are also taken out of
            // selection and hover.
            line3Ds = task.RemovePoints(ps);
            CancelSelections(line3Ds);
            return line3Ds;
        }

        public IEnumerable<Line3D> AddLines(IEnumerable<Line3D> lines)
        {
            return task.Add(lines);
        }

        /// <summary>
        /// 刷新线
        /// </summary>
        /// <param name="line"></param>
        public IEnumerable<Line3D> UpdateLine(Line3D line)
        {
            IEnumerable<Line3D> result = new List<Line3D>();
            // A line with the same Id must already exist in the domain. It receives a copy of the
            // new vertex list before the task and both helper layers refresh.
            Line3D line1 = MeshDomain.Line.Lines.FirstOrDefault(F => F.Id == line.Id);
            line1.LineVertexes = new ObservableCollection<string>(line.LineVertexes);
            result = task.Update(line);
            hoverLayer.Update(line);
            selectedLayer.Update(line);
            return result;
        }

        /// <summary>
        /// 删除线
        /// </summary>
        /// <param name="lines"></param>
        public IEnumerable<Line3D> RemoveLines(IEnumerable<Line3D> lines)
        {
            IEnumerable<Line3D> result = new List<Line3D>();
            result = task.Remove(lines);
            // The lines passed in are cleared from selection, not the task's result.
            CancelSelections(lines);
            return result;
        }

        public void SelectLine(Line3D line)
        {
            selectedLayer.SelectLine(line);
        }

        public void UnselectLine(Line3D line)
        {
            selectedLayer.UnselectLine(line);
        }

        public void CancelSelections(IEnumerable<Line3D> lines)
        {
            selectedLayer.ClearSelectedLines(lines);
            hoverLayer.ClearHoverLines();
            hoverLayer.ClearVisuals();
        }

        public void UnselectedMesh()
        {
            if (visuals != null)
                foreach (Visual3D vis in visuals.Values)
                {
                    Build(vis as LineObserverVisual3D, MeshDomain.Line.Color);
                }
        }

        /// <summary>
        /// 取消某一条线
        /// </summary>
        public void CancelSelectedLine(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // In single-select mode every line is deactivated, the layer is rebuilt, and the
            // method returns without calling the selection layer. In multi-select mode only the
            // line under the given vertexes is cancelled.
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Line.Lines)
                {
                    item.SetActive(false);
                }
                this.Transform();
                return;
            }
            selectedLayer.CancelSelectedLine(vertex1, vertex2, vertex3);
        }

        public void ClearSelections()
        {
            hoverLayer.ClearHoverLines();
            selectedLayer.ClearSelectedLines();
        }

        /// <summary>
        /// 获取线编号
        /// </summary>
        /// <returns></returns>
        private int GetNextLineIndex()
        {
            //线个数0
            if (MeshDomain.Line.Lines.Count == 0)
                return 1;

            // Returns the smallest positive index not in use, scanning up to the maximum plus one,
            // so gaps left by deleted lines are reused. Example: indexes 1, 2 and 4 give a maximum
            // of 4; 3 is the first missing index and is returned. With 1, 2 and 3, the scan
            // reaches 4 and returns it.
            int Lines_count = MeshDomain.Line.Lines.Max(F => F.Index);
            for (int i = 1; i <= Lines_count + 1; i++)
            {
                Line3D node = MeshDomain.Line.Lines.FirstOrDefault(F => F.Index == i);
                if (node == null)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 选择某一条线
        /// </summary>
        public void OneLineSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // Unless multi-selecting, all lines are deactivated and the layer rebuilt first. Then
            // the line under the vertexes is selected; unlike CancelSelectedLine, both paths reach
            // the selection layer.
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Line.Lines)
                {
                    item.SetActive(false);
                }
                this.Transform();
            }

            selectedLayer.SelectLine(vertex1, vertex2, vertex3);
        }

        public void OneHoveredLineSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // Follows the same steps as OneLineSelected, including looking the line up through the
            // selection layer rather than the hover layer.
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Line.Lines)
                {
                    item.SetActive(false);
                }
                this.Transform();
            }
            selectedLayer.SelectLine(vertex1, vertex2, vertex3);
        }

        public void CancelHovers()
        {
            hoverLayer.ClearHoverLines();
        }

        public IEnumerable<Point3D> GetPositions(Viewport3D vp, Line3D l)
        {
            return task.GetLinePositions(vp, l);
        }
    }
}
