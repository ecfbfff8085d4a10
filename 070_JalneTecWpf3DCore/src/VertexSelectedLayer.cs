/*
 * Keeps the set of selected vertices of a mesh and shows them, in the vertex-selected colour, in
 * every viewport of a shared collection. Vertices are found from three vertex indices, either by
 * the externally assigned Task or by an internal task created on construction, and are stored in
 * Vertex.Vertexes of a private copy of the mesh domain. Each change rebuilds the display: earlier
 * visuals are removed, and only if a vertex is selected is one visual built by the internal task,
 * with a wrapped clone added to each viewport and recorded per viewport for later removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Tasks;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace JalneTec.Wpf3D.Core
{
    internal class VertexSelectedLayer
    {
        /// <summary>
        /// Assigned through Task; SelectVertex and SnapshotVertex use it to resolve vertices from
        /// indices.
        /// </summary>
        protected IVertexTask task;
        /// <summary>
        /// 临时任务
        /// </summary>
        protected IVertexTask vertexTask;
        /// <summary> 
        /// viewports
        /// </summary>
        protected ObservableCollection<Viewport3D> viewports;
        /// <summary>
        /// One wrapper visual per viewport from the latest rebuild, kept so ClearVisuals can take
        /// exactly those out again.
        /// </summary>
        public Dictionary<Viewport3D, Visual3D> selectedVisuals = new Dictionary<Viewport3D, Visual3D>();
        /// <summary>
        /// Holds the selection in Vertex.Vertexes; it is replaced by a cleared copy when MeshDomain
        /// gets a different domain.
        /// </summary>
        protected Mesh3DDomain meshDomain = new Mesh3DDomain();
        #region 构造方法
        public VertexSelectedLayer()
        {
            // The internal task builds the display and resolves vertices for GetVertexByVertexes
            // and CancelSelectedVertex.
            vertexTask = IocCreator.GetInstance().CreateTaskFactory().CreateVertexTask();
            vertexTask.IsSelected = true;
        }
        #endregion
        #region 公共方法
        public Vertex3D SelectVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Returns null and changes nothing unless both Task and Viewports are set.
            if (this.task != null && Viewports != null)
            {
                Vertex3D v = task.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
                // The vertex is activated and the display rebuilt even if it was already selected,
                // but it is never stored twice.
                v.SetActive(true);
                if (!meshDomain.Vertex.Vertexes.Contains(v))
                {
                    meshDomain.Vertex.Vertexes.Add(v);
                }
                RebuildVertexlayer(vertexTask);
                return v;
            }
            return null;
        }
        public Vertex3D SnapshotVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            if (this.task != null && Viewports != null)
            {
                // Looks the vertex up without activating or storing it, so the selection and
                // display stay as they are.
                Vertex3D v = task.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
                return v;
            }
            return null;
        }
        #endregion
        #region IVertexLayer members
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
        public string Id
        {
            get;
            set;
        }
        public Mesh3DDomain MeshDomain
        {
            get
            {
                return meshDomain;
            }
            set
            {
                // Re-assigning the current instance keeps the selection; a different domain is
                // cloned, keeps the given Positions and PositionDict, and starts with no selected
                // vertices.
                if (meshDomain != value)
                {
                    meshDomain = value.Clone() as Mesh3DDomain;
                    meshDomain.Positions = value.Positions;
                    meshDomain.PositionDict = value.PositionDict;
                    meshDomain.Vertex.Vertexes.Clear();
                }
            }
        }
        public ObservableCollection<Viewport3D> Viewports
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
        public void SelectVertex(Vertex3D v)
        {
            // Unlike the index overload, no Task or Viewports check is made, and a vertex that is
            // already selected causes no rebuild.
            v.SetActive(true);
            if (!meshDomain.Vertex.Vertexes.Contains(v))
            {
                meshDomain.Vertex.Vertexes.Add(v);
                vertexTask.Domain = meshDomain;
                RebuildVertexlayer(vertexTask);
            }
        }

        public void UnselectVertex(Vertex3D v)
        {
            // The stored vertex is matched by Id rather than by reference, so a vertex object
            // resolved again from indices still removes the stored one; only the first match is
            // removed.
            v.IsActive = false;
            Vertex3D v1= meshDomain.Vertex.Vertexes.FirstOrDefault(F => {
                return F.Id == v.Id;
            });
            if (v1 != null)
            {
                meshDomain.Vertex.Vertexes.Remove(v1);
                RebuildVertexlayer(vertexTask);
            }
        }
        private void RebuildVertexlayer(IVertexTask pointTask)
        {
            ClearVisuals();
            if (Viewports != null)
            {
                // With nothing selected no visual is built, so after the clearing above the
                // viewports show no selection.
                if (meshDomain.Vertex.Vertexes != null && meshDomain.Vertex.Vertexes.Count > 0)
                {
                    pointTask.Domain = meshDomain;
                    // Each viewport gets its own clone of the one built visual, since a WPF
                    // Visual3D can have only one parent.
                    Visual3D vBuild = pointTask.Build2(MaterialManager.VertexSelectedColor);
                    Viewports.ForEach(F =>
                    {
                        VertexSelectedObserverVisual3D v = new VertexSelectedObserverVisual3D();
                        v.Id = Id;
                        var meshView = vBuild as IMeshVisual3D;
                        meshView.ParentVisual = v;
                        v.Children.Clear();
                        v.Children.Add(meshView.Clone());
                        F.Children.Add(v);
                        selectedVisuals[F] = v;
                    });
                }
            }
        }
        public Vertex3D GetVertexByVertexes(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Binds the internal task to the selection domain before the lookup, so the result
            // comes from the current MeshDomain.
            vertexTask.Domain = MeshDomain;
            return vertexTask.GetVertexByVertexes(vertexIndex1, vertexIndex2, vertexIndex3);
        }
        public void ClearVisuals()
        {
            if (selectedVisuals != null)
            {
                // Only wrappers still in their viewport are removed; the map is emptied either
                // way.
                foreach (var v in selectedVisuals)
                {
                    if (v.Key.Children.Contains(v.Value))
                    {
                        v.Key.Children.Remove(v.Value);
                    }
                }
                selectedVisuals.Clear();
            }
        }
        public void ClearSelectedVertexes(IEnumerable<Vertex3D> vs)
        {
            // A null sequence is ignored without a rebuild; otherwise the given vertices found by
            // Contains are removed and the display is rebuilt once.
            if (vs != null)
            {
                foreach (var v in vs)
                {
                    if (meshDomain.Vertex.Vertexes.Contains(v))
                    {
                        meshDomain.Vertex.Vertexes.Remove(v);
                    }
                }
                RebuildVertexlayer(vertexTask);
            }
         }
        public void ClearSelectedVertexes()
        {
              ClearVisuals();
            // Copies the selection first because the overload removes from Vertex.Vertexes while
            // iterating over what it is given.
            ClearSelectedVertexes(new List<Vertex3D>(meshDomain.Vertex.Vertexes));
        }
        private void ClearSelectedPositionCollection()
        {
            meshDomain.Vertex.Vertexes.Clear();
        }
        public void Dispose()
        {
            // The rebuild inside ClearSelectedVertexes finds no vertices and builds nothing, so no
            // visual remains afterwards.
            ClearSelectedVertexes();
        }
        #endregion

        #region Mesh3DInnerObserver members
        public void Update(Position3D p)
        {
            // Any position change redraws the whole selection from meshDomain.
            RebuildVertexlayer(vertexTask);
        }
        public void Show()
        {
            RebuildVertexlayer(vertexTask);
        }
        public void Hidden()
        {
            // Hides the display while keeping the selection, which Show draws again.
            ClearVisuals();
        }
        #endregion

        public void ChangeViewType()
        {
            // Entries for viewports no longer in Viewports are collected and removed after the
            // loop, because a Dictionary cannot change while it is enumerated.
            List<KeyValuePair<Viewport3D, Visual3D>> tempList = new List<KeyValuePair<Viewport3D, Visual3D>>();
            if (Viewports != null && selectedVisuals != null)
            {
                foreach (var item in selectedVisuals)
                {
                    if (!Viewports.Contains(item.Key))
                    {
                        if (item.Key.Children.Contains(item.Value))
                        {
                            item.Key.Children.Remove(item.Value);
                        }
                        tempList.Add(item);
                    }
                }
                foreach (var item in tempList)
                {
                    if (selectedVisuals.ContainsKey(item.Key))
                    {
                        selectedVisuals.Remove(item.Key);
                    }
                }
            }
            // Rebuilds on the current Viewports, replacing every remaining wrapper; with Viewports
            // null it only clears.
            RebuildVertexlayer(vertexTask);
        }

        public void CancelSelectedVertex(int vertex1, int vertex2, int vertex3)
        {
            // The lookup uses whatever Domain vertexTask last received, and UnselectVertex then
            // matches the result by Id.
            if (vertexTask != null)
            {
                Vertex3D v = vertexTask.GetVertexByVertexes(vertex1, vertex2, vertex3);
                UnselectVertex(v);
            }
        }
    }
}
