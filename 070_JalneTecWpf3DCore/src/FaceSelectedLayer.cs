/*
 * Keeps a set of selected mesh faces and draws them as one highlight model in every viewport of
 * Viewports. Each selection change edits the Faces of a private copy of the mesh domain, then
 * RebuildFacelayer removes the old visuals and, if any faces remain, builds one geometry through
 * faceTask and adds a fresh visual per viewport, tracked in selectedVisuals. The externally
 * assigned task is used only for the vertex lookup in the toggling SelectFace. Hidden removes the
 * visuals but keeps the selection, so Show can draw it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using ObdeVio;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;
using JalneTec.Wpf3D.Tasks;

namespace JalneTec.Wpf3D.Core
{
    class FaceSelectedLayer
    {
        #region Fields
        /// <summary>
        /// Assigned from outside through Task; SelectFace(int, int, int) returns null while it is
        /// unset.
        /// </summary>
        protected IFaceTask task;
        /// <summary>
        /// Created once per layer; builds the highlight geometry from meshDomain and resolves faces
        /// for CancelSelectedFace.
        /// </summary>
        protected IFaceTask faceTask;
        protected ObservableCollection<Viewport3D> viewports;
        /// <summary>
        /// Holds the one highlight visual this layer added to each viewport, so ClearVisuals can
        /// take exactly those out again.
        /// </summary>
        public Dictionary<Viewport3D, System.Windows.Media.Media3D.Visual3D> selectedVisuals = new Dictionary<Viewport3D, System.Windows.Media.Media3D.Visual3D>();

        protected Mesh3DDomain meshDomain = new Mesh3DDomain();

        #endregion

        #region Constructors
        public FaceSelectedLayer()
        {

            faceTask = IocCreator.GetInstance().CreateTaskFactory().CreateFaceTask();

            faceTask.SelectedFaceColor = MaterialManager.MeshFaceSelectedColor;

        }

        #endregion

        #region Properties
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }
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
                    // Works on a copy that still shares Positions and PositionDict with the given
                    // domain, and empties its faces so a newly assigned domain starts with nothing
                    // selected. value must not be null when it differs from the current domain,
                    // since Clone is called on it.
                    this.meshDomain = value.Clone() as Mesh3DDomain;

                    this.meshDomain.Positions = value.Positions;
                    this.meshDomain.PositionDict = value.PositionDict;

                    this.meshDomain.Face.Faces.Clear();
                }

            }
        }

        #endregion

        #region Public Methods

        public Face3D SelectFace(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Toggles selection: the first call with a vertex triple marks the face active and
            // adds it, and a second call with the same triple marks it inactive and removes it.
            // The face is returned either way.
            if (this.task != null && this.Viewports != null)
            {
                var face = this.task.GetFaceByVertex(vertexIndex1, vertexIndex2, vertexIndex3);

                if (!face.IsActive)
                {
                    face.IsActive = true;

                    if (!this.meshDomain.Face.Faces.Contains(face))
                    {
                        this.meshDomain.Face.Faces.Add(face);

                        this.RebuildFacelayer(faceTask);
                    }
                }
                else
                {
                    face.IsActive = false;
                    // Removal matches by Id, so an entry with the same Id is removed even if it is
                    // a different Face3D instance from the one the lookup returned.
                    var face2 = this.meshDomain.Face.Faces.FirstOrDefault(F => F.Id == face.Id);
                    if (face2 != null && this.meshDomain.Face.Faces.Contains(face2))
                    {
                        this.meshDomain.Face.Faces.Remove(face2);

                        this.RebuildFacelayer(faceTask);
                    }
                }
                return face;
            }

            return null;

        }

        public IFaceTask Task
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

        public void SelectFace(Face3D p)
        {
            p.IsActive = true;

            // Adds and redraws only when p is not already in Faces; selecting it again only sets
            // IsActive.
            if (!this.meshDomain.Face.Faces.Contains(p))
            {
                this.meshDomain.Face.Faces.Add(p);

                this.RebuildFacelayer(faceTask);
            }
        }

        /// <summary>
        /// 取消选择面
        /// </summary>
        public void UnselectFace(Face3D p)
        {
            p.IsActive = false;
            if (this.meshDomain.Face.Faces.Contains(p))
            {
                this.meshDomain.Face.Faces.Remove(p);
                this.RebuildFacelayer(faceTask);
            }
        }

        public void SelectOnlyOneFace(Face3D p)
        {
            p.IsActive = true;
            // Clears without redrawing; SelectFace then finds p absent, adds it and rebuilds, so
            // the single redraw shows only p.
            this.ClearSelectedFaceCollection();
            this.SelectFace(p);
        }

        #region 私有方法

        /// <summary>
        /// 重建面构件
        /// </summary>
        /// <param name="faceTask"></param>
        private void RebuildFacelayer(IFaceTask faceTask)
        {
            //清除已选择面构件
            this.ClearVisuals();

            // The task is pointed at the current copy on every rebuild, because MeshDomain may
            // have replaced it since the last build.
            faceTask.Domain = this.meshDomain;

            // With no faces left nothing is built, so removing the last face leaves the viewports
            // cleared.
            if (this.meshDomain.Face.Faces.Count > 0)
            {
                var geo = faceTask.Build();

                // The drawn material is FaceSelectedMaterial, separate from the SelectedFaceColor
                // given to faceTask in the constructor. It is also used as BackMaterial so faces
                // show from both sides.
                var material = MaterialManager.FaceSelectedMaterial;
                this.Viewports.ForEach(F =>
                {
                    // A separate visual and model is made for each viewport because a Visual3D can
                    // be a child of only one parent; the geometry and material objects are shared.
                    var v = new FaceSelectedObserverVisual3D();
                    v.Id = this.Id;
                    v.Content = new GeometryModel3D()
                    {
                        Geometry = geo,
                        Material = material,
                        BackMaterial = material
                    };

                    F.Children.Add(v);
                    // Overwrites any earlier entry for this viewport, keeping one tracked visual
                    // per viewport.
                    this.selectedVisuals[F] = v;
                });
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 清除高亮显示的面构件
        /// </summary>
        public void ClearVisuals()
        {

            if (selectedVisuals != null)
            {
                foreach (var item in this.selectedVisuals)
                {
                    // Only visuals still present are removed, so a viewport whose children changed
                    // elsewhere is skipped; the map is emptied regardless.
                    if (item.Key.Children.Contains(item.Value))
                    {
                        item.Key.Children.Remove(item.Value);
                    }
                }
                this.selectedVisuals.Clear();
            }

        }
        /// <summary>
        /// 清除已选择面
        /// </summary>
        public void ClearSelectedFaces(IEnumerable<Face3D> faces)
        {
            if (faces != null)
            {
                foreach (var face in faces)
                {
                    var f = this.meshDomain.Face.Faces.FirstOrDefault(F => F.Id == face.Id);
                    if (f != null)
                    {
                        this.meshDomain.Face.Faces.Remove(f);
                    }
                }

                // Redraws whenever faces is non-null, even if no Id matched.
                this.RebuildFacelayer(faceTask);
            }
        }

        public void ClearSelectedFaces()
        {
            // Passes a copy so removing entries from Faces does not change the sequence being
            // enumerated.
            ClearSelectedFaces(new List<Face3D>(this.meshDomain.Face.Faces));
        }

        private void ClearSelectedFaceCollection()
        {
            this.meshDomain.Face.Faces.Clear();
        }
        #endregion

        public void Dispose()
        {
            this.ClearVisuals();
            // ClearSelectedFaces rebuilds with no faces, which only clears visuals, so nothing
            // from this layer stays on screen.
            this.ClearSelectedFaces();
        }

        public void Update(Face3D face)
        {
            // The changed face goes to faceTask first so the rebuilt geometry reflects it.
            this.faceTask.Update(face);
            this.RebuildFacelayer(faceTask);
        }

        public void Show()
        {
            this.RebuildFacelayer(faceTask);
        }

        public void Hidden()
        {
            this.ClearVisuals();
        }

        /// <summary>
        /// 一维到二维，或反过来
        /// </summary>
        public void ChangeViewType()
        {
            // Entries for viewports no longer in Viewports are collected first and removed
            // afterwards, because a Dictionary cannot be changed while it is being enumerated.
            var removeItems = new List<KeyValuePair<Viewport3D, Visual3D>>();
            if (this.Viewports != null && this.selectedVisuals != null)
            {
                foreach (var v in this.selectedVisuals)
                {
                    if (!this.Viewports.Contains(v.Key))
                    {
                        if (v.Key.Children.Contains(v.Value))
                        {
                            v.Key.Children.Remove(v.Value);
                        }
                        removeItems.Add(v);
                    }

                }

                foreach (var item in removeItems)
                {
                    if (this.selectedVisuals.ContainsKey(item.Key))
                    {
                        this.selectedVisuals.Remove(item.Key);
                    }

                }
            }

            // The rebuild then clears the remaining visuals and draws one for each current
            // viewport.
            this.RebuildFacelayer(faceTask);
        }


        public void CancelSelectedFace(int vertex1, int vertex2, int vertex3)
        {
            var face = this.faceTask.GetFaceByVertex(vertex1, vertex2, vertex3);

            this.UnselectFace(face);
        }

        public void Update(Position3D p)
        {

            // p is not used; the layer is rebuilt from the current domain, whose Positions are
            // shared with the domain that was assigned.
            this.RebuildFacelayer(this.faceTask);
        }
    }
}
