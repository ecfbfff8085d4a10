/*
 * Draws a mesh's vertices as one visual per viewport and sends hover and selection work to two
 * sub-layers that share its vertex task. Show builds visuals lazily and keeps them in a
 * per-viewport dictionary and a list that is handed to the task on every build. Hidden takes them
 * out of the viewports but keeps them, while Dispose takes them out and forgets them, so the next
 * Show builds new ones. Render and UnRender set canRender; Show acts only when the layer is
 * visible and renderable, and Hidden only when it is not. Setting Viewports or MeshDomain passes
 * the same values to both sub-layers.
 */
namespace JalneTec.Wpf3D.Core
{
    using System.Collections.Generic;
    using System.Windows.Media.Media3D;
    using JalneTec.Wpf3D.Domain;
    using JalneTec.Wpf3D.Framework;
    using JalneTec.Wpf3D.Tasks;
    using System;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using System.Collections;

    public class VertexLayer : VisualLayer
    {
        /// <summary>
        /// The hover and selected layers get the same task in the constructor, so all three work on
        /// one vertex task.
        /// </summary>
        private VertexHoverLayer hoverLayer = new VertexHoverLayer();
        private VertexSelectedLayer selectedLayer = new VertexSelectedLayer();

        protected IVertexTask task;

        protected Material material;
        /// <summary>
        /// When true, builds pass the data, measure and vertex colors to the task instead of one
        /// plain color, and hovering takes the varied path.
        /// </summary>
        private bool isVaried;

        protected Dictionary<Viewport3D, Visual3D> visuals = new Dictionary<Viewport3D, Visual3D>();
        /// <summary>
        /// Holds the same visuals as the dictionary in creation order; it is given to the task as
        /// task.Visuals before each build.
        /// </summary>
        protected List<Visual3D> visualList = new List<Visual3D>();

        public VertexLayer()
        {
            var factory = IocCreator.GetInstance().CreateTaskFactory();
            task = factory.CreateVertexTask();
            hoverLayer.Task = task;
            selectedLayer.Task = task;
        }

        public override void Render()
        {
            canRender = true;
           
            Show();
        }

        public override void UnRender()
        {
            canRender = false;
            Hidden();
        }

        public void Show()
        {
            // The visual is created on the first Show for a viewport and reused afterwards; the
            // Contains check keeps a repeated Show from adding it twice.
            if (IsVisible && canRender)
            {
                if (viewports != null)
                {
                    viewports.ForEach(F =>
                    {
                        if (!visuals.ContainsKey(F))
                        {
                            var visual = Build();
                            visuals[F] = visual;
                            visualList.Add(visual);
                        }

                        var v = visuals[F];
                        if (v != null)
                        {
                            if (!F.Children.Contains(v))
                            {
                                F.Children.Add(v);
                            }
                        }
                    });
                }

                selectedLayer.Show();
            }
        }

        public void Hidden()
        {
            // Runs only after UnRender or when the layer is invisible, so a visible, rendering
            // layer is not hidden. Visuals stay in the dictionary so a later Show can put them
            // back without rebuilding.
            if (!IsVisible || !canRender)
            {
                if (viewports != null)
                {
                    viewports.ForEach(F =>
                    {
                        if (visuals.ContainsKey(F))
                        {
                            var v = visuals[F];
                            if (F.Children.Contains(v))
                            {
                                F.Children.Remove(v);
                            }
                        }
                    });
                }

                hoverLayer.ClearHoverVertexes();
                selectedLayer.Hidden();
            }
        }

        /// <summary>
        /// Brings the visuals in line with the current Viewports: visuals of viewports that are
        /// gone are detached and dropped, new viewports get a fresh visual, and then every visual
        /// is rebuilt with either the selected color or the normal colors, based on
        /// MeshDomain.IsActive.
        /// </summary>
        public override void ChangeViewType()
        {
            if (!canRender || !IsVisible) return;

            List<KeyValuePair<Viewport3D, Visual3D>> removeList = new List<KeyValuePair<Viewport3D, Visual3D>>();

            if (Viewports != null && visuals != null)
            {
                foreach (var item in visuals)
                {
                    if (!Viewports.Contains(item.Key))
                    {
                        if (item.Key.Children.Contains(item.Value))
                        {
                            item.Key.Children.Remove(item.Value);
                        }

                        removeList.Add(item);
                    }
                }

                // Removal runs in a second loop because the dictionary cannot be changed while the
                // loop above is enumerating it.
                foreach (var item in removeList) //remove nonexisting item
                {
                    if (visuals.ContainsKey(item.Key))
                    {
                        visuals.Remove(item.Key);
                        visualList.Remove(item.Value);
                    }
                }

                foreach (var item in Viewports)
                {
                    if (!visuals.ContainsKey(item))
                    {
                        var v = Build();
                        item.Children.Add(v);
                        visuals.Add(item, v);
                        visualList.Add(v);
                    }
                }

                if (MeshDomain != null && MeshDomain.IsActive)
                {
                    SelectMesh();
                }
                else
                {
                    UnselectedMesh();
                }
            }

            hoverLayer.ClearHoverVertexes();
            selectedLayer.ChangeViewType();
        }

        /// <summary>
        /// Tears the whole layer down through Dispose and, if rendering is on, builds it again from
        /// the current domain.
        /// </summary>
        public override void Transform()
        {
            RemoveLayer();
            if (canRender)
            {
                Render();
            }
        }

        public override Visual3D Build()
        {
            var visual3D = new VertexObserverVisual3D();
            Build(visual3D);
            return visual3D;
        }

        /// <summary>
        /// Replaces the children of the container with a single visual that task.Build2 makes in
        /// the given color and links back through ParentVisual. The task object's domain and visual
        /// list are reset first because one task serves every visual.
        /// </summary>
        private void Build(VertexObserverVisual3D visual3D, Color color)
        {
            if (visual3D == null) return;

            task.Domain = MeshDomain;
            task.Visuals = visualList;
            var v = task.Build2(color);

            IMeshVisual3D meshVisual3D = v as IMeshVisual3D;
            meshVisual3D.ParentVisual = visual3D;

            visual3D.Children.Clear();
            visual3D.Children.Add(v);
            visual3D.Id = MeshDomain.Id;
        }

        /// <summary>
        /// Varied mode passes three colors in the order data, measure, vertex color; otherwise it
        /// builds in the vertex color. Both paths leave visual3D.Id equal to the mesh id.
        /// </summary>
        private void Build(VertexObserverVisual3D visual3D)
        {
            if (visual3D == null) return;

            task.Domain = MeshDomain;
            task.Visuals = visualList;

            if (isVaried)
            {
                Color[] colors = { MaterialManager.VertexDataColor, MaterialManager.VertexMeasureColor, MeshDomain.Vertex.Color };
                task.Build(visual3D, colors);
            }
            else
            {
                Build(visual3D, MeshDomain.Vertex.Color);
            }

            visual3D.Id = MeshDomain.Id;
        }
        public override void RemoveLayer()
        {
            Dispose();
        }

        public IVertexTask Task
        {
            get
            {
                return task;
            }
        }

        /// <summary>
        /// A visual that is not a VertexObserverVisual3D becomes null through the cast, and the
        /// null check in Build skips it.
        /// </summary>
        public override void SelectMesh()
        {
            if (visuals != null)
            {
                foreach (var item in visuals.Values)
                {
                    Build(item as VertexObserverVisual3D, MaterialManager.MeshVertexSelectedColor);
                }
            }
        }
        public void UnselectedMesh()
        {
            if (visuals != null)
            {
                foreach (var item in visuals.Values)
                {
                    Build(item as VertexObserverVisual3D);
                }
            }
        }

        /// <summary>
        /// Checks the isVisible field rather than IsVisible.
        /// </summary>
        public override void BeginAnimation(IList<Position3D> positions)
        {
            if (canRender && isVisible)
            {
                task.Domain = MeshDomain;
                task.Animation(positions);
            }
        }

        /// <summary>
        /// The mesh positions are copied into the hover layer's domain first, so the hover lookup
        /// works on the current positions. In varied mode visualid goes to HoverVariedVertex;
        /// otherwise it is ignored.
        /// </summary>
        public object HoverVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3, string visualid=null)
        {
            hoverLayer.MeshDomain.Positions = MeshDomain.Positions;

            if (isVaried)
            {
              return hoverLayer.HoverVariedVertex(vertexIndex1, vertexIndex2, vertexIndex3 ,visualid);
            }
            else
            {
                return hoverLayer.HoverVertex(vertexIndex1, vertexIndex2, vertexIndex3);
            }

        }


        public void HoverVertex(Vertex3D v)
        {
            hoverLayer.MeshDomain.Positions = MeshDomain.Positions;
            hoverLayer.HoverVertex(v);
        }

        public Vertex3D SelectVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {

            selectedLayer.MeshDomain.Positions = MeshDomain.Positions;
            return selectedLayer.SelectVertex(vertexIndex1,vertexIndex2,vertexIndex3);
        }
        /// <summary>
        /// Unlike SelectVertex, this does not copy the mesh positions into the selected layer
        /// before selecting.
        /// </summary>
        public Vertex3D SelectVertexByRect(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            return selectedLayer.SelectVertex(vertexIndex1, vertexIndex2, vertexIndex3);
        }

        public Vertex3D GetVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
        

            var v= task.GetVertexByVertexes(vertexIndex1,vertexIndex2,vertexIndex3);

            return v;

        }
        public Vertex3D GetHoveredVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {


            var v = hoverLayer.GetVertexByVertexes (vertexIndex1, vertexIndex2, vertexIndex3);

            return v;

        }


        /// <summary>
        /// Without multi-select every vertex is deactivated and the layer is rebuilt through
        /// Transform, so only the given vertex is cancelled when multi-select is on.
        /// </summary>
        public void CancelSelectedPoint(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Vertex.Vertexes)
                {
                    item.SetActive(false);
                }
                Transform();
                return;
            }

            selectedLayer.CancelSelectedVertex(vertex1,vertex2,vertex3);
        }

        public void SelectVertex(Vertex3D v)
        {
            selectedLayer.MeshDomain.Positions = MeshDomain.Positions;
            selectedLayer.SelectVertex(v);
        }

        public void UnselectVertex(Vertex3D v)
        {
            selectedLayer.MeshDomain.Positions = MeshDomain.Positions;
            selectedLayer.UnselectVertex(v);
        }

        public Vertex3D SelectHoveredVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            var v = hoverLayer.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
            selectedLayer.MeshDomain.Positions = MeshDomain.Positions;
            selectedLayer.SelectVertex(v);
            return v;
        }

        public Vertex3D SelectSelectedVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {

            var v = selectedLayer.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
            selectedLayer.MeshDomain.Positions = MeshDomain.Positions;
            selectedLayer.SelectVertex(v);
            return v;
        }

        public Vertex3D SnapshotVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            hoverLayer.MeshDomain.Positions = MeshDomain.Positions;
            return selectedLayer.SnapshotVertex( vertexIndex1,  vertexIndex2,  vertexIndex3);
        }

        public Vertex3D SnapshotHoveredVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {

            var v = hoverLayer.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
            return v;
        }
        public Vertex3D SnapshotSelectedVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            
            var v = selectedLayer.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
            return v;
        }


        /// <summary>
        /// Setting the viewports passes them on to both sub-layers, so all three layers draw into
        /// the same viewports.
        /// </summary>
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
        public override Mesh3DDomain MeshDomain
        {
            get
            {
                return base.MeshDomain;
            }
            // A null domain is stored on this layer only; the sub-layers keep their previous
            // domain and id.
            set
            {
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

        /// <summary>
        /// The vertex's selection and every hover are cleared before the task rebuilds its
        /// geometry.
        /// </summary>
        public void VisibleChanged(Vertex3D v)
        {
            CancelSelections(new List<Vertex3D>() { v });

            if (task != null)
            {
               task.RebuildGeometry();
            }
        }
        public void CancelSelections(IEnumerable<Vertex3D> vs)
        {
            selectedLayer.ClearSelectedVertexes(vs);
            hoverLayer.ClearHoverVertexes();
            hoverLayer.ClearVisuals();
        }
        /// <summary>
        /// Detaches each visual from its viewport and empties both collections, then disposes both
        /// sub-layers. canRender is left as it was, so a later Show builds new visuals.
        /// </summary>
        public override void Dispose()
        {
            material = null;

            if (visuals != null)
            {
                foreach (var item in visuals)
                {
                    if (item.Key.Children.Contains(item.Value))
                    {
                        item.Key.Children.Remove(item.Value);
                    }
                }

                visuals.Clear();
                visualList.Clear();
            }

            hoverLayer.Dispose();
            selectedLayer.Dispose();
        }

        /// <summary>
        /// 增加顶点
        /// </summary>
        /// <param name="ps"></param>
        public IEnumerable<Vertex3D> AddPoints(IEnumerable<Position3D> ps)
        {
            return task.AddPoints(ps);
        }

        /// <summary>
        /// After the task updates the point, the selected layer gets the current positions and the
        /// same update, and all hover highlights are cleared.
        /// </summary>
        public IEnumerable<Vertex3D> UpdatePoint(Position3D p)
        {
            var updates= task.UpdatePoint(p);

            selectedLayer.MeshDomain.Positions = MeshDomain.Positions;
            selectedLayer.Update(p);

            hoverLayer.ClearHoverVertexes();

            return updates;
        }

        /// <summary>
        /// Every vertex the task reports as removed has its selection cleared, and all hovers are
        /// cleared as well.
        /// </summary>
        public IEnumerable<Vertex3D> RemovePoints(IEnumerable<Position3D> ps)
        {
            IEnumerable<Vertex3D> removes = new List<Vertex3D>();
            removes =task.RemovePoints(ps);
            CancelSelections(removes);

            return removes;


        }

        public IEnumerable<Vertex3D> AddVertexes(IEnumerable<Vertex3D> vs)
        {
           return task.Add(vs);
        }


        public IEnumerable<Vertex3D> UpdateVertex(Vertex3D v)
        {
            return task.Update(v);
        }

        public void ClearSelections()
        {
            hoverLayer.ClearHoverVertexes();
            selectedLayer.ClearSelectedVertexes();
        }


        /// <summary>
        /// Dispose drops every visual so that Show builds them again in varied mode; nothing
        /// appears unless the layer is visible and renderable.
        /// </summary>
        public void RenderVaried()
        {
            isVaried = true;
            Dispose();
            Show();
        }

        public void UnRenderVaried()
        {
            isVaried = false;
            Dispose();
            Show();
        }

        /// <summary>
        /// Without multi-select every vertex is deactivated and the layer is rebuilt before the new
        /// vertex is selected, so it ends up as the only selection.
        /// </summary>
        public void OneVertexSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Vertex.Vertexes)
                {
                    item.SetActive(false);
                }
                Transform();
            }

            SelectVertex(vertex1, vertex2, vertex3);
        }

        public void CancelHovers()
        {
            hoverLayer.ClearHoverVertexes();
        }

        public void OneHoveredVertexSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // The hovered vertex is looked up before Transform, which disposes the hover layer
            // through Dispose. It is selected again after the rebuild.
            if (!isMultiSelected)
            {
                var v=SelectHoveredVertex(vertex1, vertex2, vertex3);
                foreach (var item in MeshDomain.Vertex.Vertexes)
                {
                    item.SetActive(false);
                }
                Transform();
                SelectVertex(v);

                return;
            }

            SelectHoveredVertex(vertex1, vertex2, vertex3);
        }

        /// <summary>
        /// Returns whatever vertex positions the task finds for the viewport and point.
        /// </summary>
        public IEnumerable<Point3D> GetPositions(Viewport3D vp, Point3D pPosition)
        {
            return task.GetVertexPositions( vp, pPosition);
        }
    }
}
