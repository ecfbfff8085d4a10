/*
 * Shows the latest hovered vertex as a highlight in every viewport. A hover call resolves a
 * vertex, replaces the vertex list of a private mesh-domain copy with just that vertex, and
 * rebuilds: old visuals are removed, vertexTask builds one visual in the hover colour, and each
 * viewport gets its own wrapper holding a clone of it, tracked in hoverVisuals. Index lookups for
 * hovering go through the externally assigned task. ClearHoverVertexes and Dispose remove both the
 * visuals and the stored vertex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;
using JalneTec.Wpf3D.Tasks;

namespace JalneTec.Wpf3D.Core
{
    class VertexHoverLayer : IDisposable
    {
        #region Fields
        /// <summary>
        /// Set from outside; HoverVertex and HoverVariedVertex with index triples call it directly,
        /// so they throw if it is unset.
        /// </summary>
        protected IVertexTask task;
        Mesh3DDomain meshDomain = new Mesh3DDomain();
        /// <summary>
        /// Created per layer with IsHovered set; builds the visuals and answers
        /// GetVertexByVertexes.
        /// </summary>
        IVertexTask vertexTask;
        protected ObservableCollection<Viewport3D> viewports;
       //记录各个视图的对象
        public Dictionary<Viewport3D, Visual3D> hoverVisuals = new Dictionary<Viewport3D, Visual3D>();

        #endregion

        #region Constructors
        public VertexHoverLayer()
        {
            vertexTask = IocCreator.GetInstance().CreateTaskFactory().CreateVertexTask();
            vertexTask.IsHovered = true;
        }

        #endregion

        #region 事件处理函数
        /// <summary>
        /// 根据index显示顶点并返回该顶点
        /// </summary>
        /// <param name="vertexIndex1"></param>
        /// <param name="vertexIndex2"></param>
        /// <param name="vertexIndex3"></param>
        /// <returns></returns>
        public object HoverVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Returns the found vertex so the caller can use it after it has been shown.
            var f = this.task.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);

            this.HoverVertex(f);

            return f;
        }
        //找到第二层的顶点也显示
        public object HoverVariedVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3,string visualid=null)
        {
            // visualid goes to the task unchanged and may be null.
            var f = this.task.GetVariedVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3, visualid);

            this.HoverVertex(f);

            return f;
        }

        /// <summary>
        /// 根据顶点信息显示顶点
        /// </summary>
        /// <param name="v"></param>
        public void HoverVertex(Vertex3D v)
        {
            // Clearing first keeps only the latest vertex, so moving the hover replaces the
            // highlight instead of adding to it.
            ClearVertexes();

            this.meshDomain.Vertex.Vertexes.Add(v);

            RebuildVertexlayer(this.vertexTask);
        }

        /// <summary>
        /// 重建顶点构件
        /// </summary>
        /// <param name="vertexTask"></param>
        private void RebuildVertexlayer(IVertexTask vertexTask)
        {
            ClearVisuals();

            // Without viewports the old visuals are still cleared, but nothing is built and the
            // task's Domain is left as it was.
            if (this.Viewports != null)
            {

                vertexTask.Domain = this.meshDomain;

                // Built once per rebuild; each viewport gets a clone because a Visual3D can belong
                // to only one parent.
                Visual3D vBuild = vertexTask.Build2(MaterialManager.VertexHoverColor);

                this.Viewports.ForEach(F =>
                {
                    var visual = new VertexHoverObserverVisual3D();
                    visual.Id = this.Id;
                    var foov = vBuild as IMeshVisual3D;

                    // ParentVisual is set on the built visual to this viewport's wrapper before it
                    // is cloned.
                    foov.ParentVisual = visual;

                    visual.Children.Clear();
                    visual.Children.Add(foov.Clone());
                    F.Children.Add(visual);
                    // Overwrites any earlier entry for this viewport so ClearVisuals removes
                    // exactly the current wrapper.
                    this.hoverVisuals[F] = visual;

                });
            }

        }
        #endregion

        #region Properties
        /// <summary>
        /// 当前的Task
        /// </summary>
        public IVertexTask Task
        {
            get
            {
                return task;
            }
            set
            {
                task = value;
            }
        }

        /// <summary>
        /// 当前的网格数据
        /// </summary>
        public Mesh3DDomain MeshDomain
        {
            get
            {
                return this.meshDomain;
            }
            set
            {
                if (meshDomain != value)
                {
                    // Works on a copy that shares Positions and PositionDict with value and starts
                    // with no vertices. value must not be null when it differs from the current
                    // domain, since Clone is called on it.
                    this.meshDomain = value.Clone() as Mesh3DDomain;

                    this.meshDomain.Positions = value.Positions;
                    this.meshDomain.PositionDict = value.PositionDict;

                    this.meshDomain.Vertex.Vertexes.Clear();
                }

            }
        }

        public string Id { get; set; }

        /// <summary>
        /// Viewport
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Viewport3D> Viewports
        {
            get
            {
                return viewports;
            }
            set
            {
                viewports = value;
            }
        }

        #endregion

        #region Public Methods
        public Vertex3D GetVertexByVertexes(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Points vertexTask at the current copy first, since MeshDomain may have replaced it
            // since the last rebuild.
            this.vertexTask.Domain = this.MeshDomain;
            return this.vertexTask.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
        }
        /// <summary>
        /// 清除高亮显示的顶点构件
        /// </summary>
        public void ClearVisuals()
        {

            if (hoverVisuals != null)
            {
                foreach (var item in this.hoverVisuals)
                {
                    if (item.Key.Children.Contains(item.Value))
                    {
                        item.Key.Children.Remove(item.Value);
                    }
                }
                this.hoverVisuals.Clear();
            }

        }

        public void ClearHoverVertexes()
        {
            this.ClearVisuals();
            this.ClearVertexes();
        }
        /// <summary>
        /// 清除高亮显示的顶点实例
        /// </summary>
        private void ClearVertexes()
        {
            this.meshDomain.Vertex.Vertexes.Clear();
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {

            // Removes the wrappers from every viewport and forgets the stored vertex.
            this.ClearHoverVertexes();
        }

        #endregion

        public void Update(Vertex3D v)
        {

            // The changed vertex goes to the task before the redraw so the new visual reflects it.
            this.vertexTask.Update(v);
            this.RebuildVertexlayer(this.vertexTask);

        }
    }
}
