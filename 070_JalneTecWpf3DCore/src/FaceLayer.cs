/*
 * Shows a mesh's faces in every attached Viewport3D. It builds one visual per viewport from a
 * shared face task, and hover and selection are passed to two child layers that use the same task.
 * Render and UnRender set canRender and then call Show or Hidden, which attach or detach the
 * cached per-viewport visuals. ChangeViewType matches the cache to the current viewport set, and
 * Transform disposes everything and renders again. Geometry edits go to the task, which updates
 * every visual through visualList; after each edit the child layers are cleared or updated so
 * hover and selection match the new geometry.
 */
using JalneTec.Wpf3D.Domain;
using HelixToolkit.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows;
using JalneTec.Wpf3D.Tasks;
using JalneTec.Wpf3D.Framework;

namespace JalneTec.Wpf3D.Core
{
    public class FaceLayer : VisualLayer
    {
        /// <summary>
        /// 全局（每个Viewport3D显示Mesh都是同一个）
        /// </summary>
        protected IFaceTask task;

        /// <summary>
        /// Material picked by the most recent Build call and given to the visual built then; it is
        /// frozen when possible and set to null by Dispose.
        /// </summary>
        protected Material material;


        /// <summary>
        /// 子层-FaceHoverLayer
        /// </summary>
        private FaceHoverLayer hoverLayer = new FaceHoverLayer();

        /// <summary>
        /// 子层-FaceSelectedLayer
        /// </summary>
        private FaceSelectedLayer selectedLayer = new FaceSelectedLayer();

        /// <summary>
        /// 每个Viewport3D本层的Visual3D（注意，外部传入的Visual3D.Children需要清理掉本层的visuals）
        /// </summary>
        protected Dictionary<Viewport3D, Visual3D> visuals = new Dictionary<Viewport3D, Visual3D>();

        /// <summary>
        /// 每个Viewport3D本层的Visual3D集合，用来给不同Task，在Visual3D子层重用
        /// </summary>
        protected List<Visual3D> visualList = new List<Visual3D>();

        /// <summary>
        /// The task comes from the IoC task factory and is passed to both child layers, so face
        /// geometry, hover and selection all use one task instance. Its selected colour is set
        /// here, before any Build reads it.
        /// </summary>
        public FaceLayer()
        {
            ITaskFactory factory = IocCreator.GetInstance().CreateTaskFactory();
            task = factory.CreateFaceTask();
            task.SelectedFaceColor = MaterialManager.MeshFaceSelectedColor;

            hoverLayer.Task = task;
            selectedLayer.Task = task;
        }

        /// <summary>
        /// 渲染
        /// </summary>
        public override void Render()
        {
            // canRender is set before Show because Show does nothing unless both canRender and
            // IsVisible are true.
            canRender = true;
            Show();
        }

        /// <summary>
        /// 不渲染
        /// </summary>
        public override void UnRender()
        {
            // Clearing canRender first lets the guard in Hidden pass even while IsVisible is still
            // true.
            canRender = false;
            Hidden();
        }

        /// <summary>
        /// 立即展现
        /// </summary>
        public void Show()
        {
            // Visuals are built once per viewport and cached. A later Show only re-attaches a
            // cached visual that was taken out of the viewport's children.
            if (IsVisible && canRender)
            {
                if (Viewports != null)
                {
                    Viewports.ForEach(F =>
                        {
                            if (!visuals.ContainsKey(F))
                            {
                                // Build reads MeshDomain without a null check, so the domain must
                                // be set before the first Show on a new viewport.
                                Visual3D v = Build();
                                visuals[F] = v;
                                visualList.Add(v);
                            }

                            Visual3D p = visuals[F];
                            // The Contains check stops the same visual from being added twice to
                            // one viewport.
                            if (p != null && !F.Children.Contains(p))
                            {
                                F.Children.Add(p);
                            }
                        });
                }
                // The selected child layer is shown here as well, but the hover layer is not;
                // hover faces appear only through HoverFace.
                selectedLayer.Show();
            }
        }

        /// <summary>
        /// 立即隐藏
        /// </summary>
        public void Hidden()
        {
            // Runs only when the layer is hidden or rendering is off. Visuals stay in the cache,
            // so a later Show re-attaches them without building them again.
            if (!IsVisible || !canRender)
            {
                if (Viewports != null)
                {
                    Viewports.ForEach(F =>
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
                // Hover faces are discarded, not hidden, so they do not come back on the next
                // Show.
                hoverLayer.ClearHoverFaces();
                selectedLayer.Hidden();
            }
        }

        /// <summary>
        /// 立即更换为另外一种视图
        /// </summary>
        public override void ChangeViewType()
        {
            if (!canRender || !IsVisible)
            {
                return;
            }
            // Stale entries are gathered in kk first because a Dictionary cannot be changed while
            // it is being enumerated.
            List<KeyValuePair<Viewport3D, Visual3D>> kk = new List<KeyValuePair<Viewport3D, Visual3D>>();
            if (Viewports != null && visuals != null)
            {
                //删除掉不包含的视图
                foreach (var kv in visuals)
                {
                    if (!Viewports.Contains(kv.Key))
                    {
                        if (kv.Key.Children.Contains(kv.Value))
                        {
                            kv.Key.Children.Remove(kv.Value);
                        }
                        kk.Add(kv);
                    }
                }
                foreach (var k in kk)
                {
                    if (visuals.ContainsKey(k.Key))
                    {
                        visuals.Remove(k.Key);
                        // The removed visual is also taken out of visualList, so the task no
                        // longer updates it.
                        visualList.Remove(k.Value);
                    }
                }
                //添加新视图中没有的Viewport3D
                foreach (Viewport3D key in Viewports)
                {
                    // A viewport new to the layer gets a newly built visual, which is added
                    // directly because that viewport cannot hold it yet.
                    if (!visuals.ContainsKey(key))
                    {
                        Visual3D d = Build();
                        key.Children.Add(d);
                        visuals.Add(key, d);
                        visualList.Add(d);
                    }
                }
                // Every cached visual, including the ones just built, is recoloured from the
                // domain's active state. This replaces the material Build chose, including a
                // ContourMaterial.
                if (MeshDomain != null && MeshDomain.IsActive)
                {
                    SelectMesh();
                }
                else
                {
                    UnselectedMesh();
                }
            }
            // Hover is cleared, and the selected layer matches its own visuals to the new viewport
            // set.
            hoverLayer.ClearHoverFaces();
            selectedLayer.ChangeViewType();
        }

        /// <summary>
        /// 拆到模型后，需要重新构造视图
        /// </summary>
        public override void Transform()
        {
            // Dispose empties the visual cache, so Render builds every visual again from the
            // current domain. Dispose leaves canRender unchanged, so a layer that was not
            // rendering stays empty.
            RemoveLayer();
            if (canRender)
            {
                Render();
            }
        }

        public override ObservableCollection<Viewport3D> Viewports
        {
            get
            {
                return base.Viewports;
            }
            set
            {
                // The same collection is passed to both child layers so their visuals go to the
                // same viewports as this layer's.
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
            set
            {
                base.MeshDomain = value;
                // A null domain is stored on this layer but not passed on, so the child layers
                // keep their earlier domain and Id.
                if (value != null)
                {
                    hoverLayer.Id = value.Id;
                    hoverLayer.MeshDomain = value;

                    selectedLayer.Id = value.Id;
                    selectedLayer.MeshDomain = value;
                }
            }
        }

        public IFaceTask Task
        {
            get { return task; }
        }

        /// <summary>
        /// Builds one viewport's visual. The material comes from the domain and the geometry from
        /// the shared task, which is also given visualList so that its later edits reach every
        /// viewport's visual.
        /// </summary>
        public override Visual3D Build()
        {
            GeometryModel3D mesh = new GeometryModel3D();
            MeshGeometry3D mg = new MeshGeometry3D();

            task.Domain = MeshDomain;
            task.Visuals = this.visualList;

            // Material rule: a ContourMaterial on the domain takes priority; without one, an
            // active mesh uses the task's selected colour and an inactive mesh uses its face
            // colour.
            if (!MeshDomain.IsActive && MeshDomain.ContourMaterial == null)
            {
                material = MaterialHelper.CreateMaterial(MeshDomain.Face.Color);
            }
            else if (MeshDomain.IsActive && MeshDomain.ContourMaterial == null)
            {
                material = MaterialHelper.CreateMaterial(task.SelectedFaceColor);
            }
            else if (MeshDomain.ContourMaterial != null)
            {
                material = MeshDomain.ContourMaterial;
            }
            // Freezing makes the material read-only, so the same instance can be given to both
            // faces of the model.
            if (material.CanFreeze)
            {
                material.Freeze();
            }

            // The empty MeshGeometry3D created above is replaced by the task's result, and the
            // as-cast yields null if the task returns other geometry.
            mg = task.Build() as MeshGeometry3D;

            mesh.Material = material;
            mesh.BackMaterial = material;
            mesh.Geometry = mg;

            FaceObserverVisual3D face = new FaceObserverVisual3D();
            // If no mesh geometry was produced, an empty FaceObserverVisual3D with no content or
            // Id is still returned and cached for the viewport.
            if (mg != null)
            {
                face.Id = MeshDomain.Id;
                face.Content = mesh;
            }
            return face;
        }

        /// <summary>
        /// 移除一个渲染曾
        /// </summary>
        public override void RemoveLayer()
        {
            Dispose();
        }

        /// <summary>
        /// 得到Model3D
        /// </summary>
        /// <param name="visual"></param>
        /// <returns></returns>
        private GeometryModel3D GetModel3D(Visual3D visual)
        {
            // The direct cast throws if the visual is not a ModelVisual3D, and the as-cast yields
            // null if its content is not a GeometryModel3D.
            return ((ModelVisual3D)visual).Content as GeometryModel3D;
        }

        /// <summary>
        /// 将脸对应所有子层选中
        /// </summary>
        public override void SelectMesh()
        {
            // Gives each cached visual a new frozen diffuse material in the selected colour, on
            // front and back, replacing what Build assigned.
            if (visuals != null)
            {
                foreach (Visual3D visual in visuals.Values)
                {
                    var g = GetModel3D(visual);

                    Material mt = new DiffuseMaterial(new SolidColorBrush(MaterialManager.MeshFaceSelectedColor));
                    mt.Freeze();
                    g.Material = mt;
                    g.BackMaterial = mt;
                }
            }
        }

        public override void Dispose()
        {
            // Detaches each cached visual from its viewport, empties both caches and disposes both
            // child layers. The collections are only cleared, not dropped, so the layer can be
            // rendered again afterwards.
            material = null;
            if (visuals != null)
            {
                foreach (var kv in visuals)
                {
                    if (kv.Key.Children.Contains(kv.Value))
                    {
                        kv.Key.Children.Remove(kv.Value);
                    }
                }
                visuals.Clear();
                visualList.Clear();
            }
            hoverLayer.Dispose();
            selectedLayer.Dispose();
        }


        /// <summary>
        /// 开始直接播放动画（Position3D中须记录动画途中三维坐标）
        /// 支持胖表面
        /// </summary>
        public override void BeginAnimation(IList<Position3D> positions)
        {
            // Animation runs only while the layer renders and is visible. The domain is assigned
            // again first so the task animates the current mesh.
            if (canRender && isVisible)
            {
                task.Domain = MeshDomain;
                task.Animation(positions);
            }
        }

        #region 几何体更新api

        public IEnumerable<Face3D> UpdatePoint(Position3D p)
        {
            // The task returns the faces touched by the moved point. Hover is cleared because the
            // move can reshape the whole face, and the selected layer follows the same point.
            var f = task.UpdatePoint(p);
            //Point点更新影响整个脸，需要清空
            hoverLayer.ClearHoverFaces();

            selectedLayer.Update(p);
            return f;
        }

        public IEnumerable<Face3D> AddPoints(IEnumerable<Position3D> ps)
        {
            return task.AddPoints(ps);
        }

        public IEnumerable<Face3D> RemovePoints(IEnumerable<Position3D> positions)
        {
            IEnumerable<Face3D> fs = new List<Face3D>();
            fs = task.RemovePoints(positions);
            // Selections and hovers are cancelled for the faces the task reports as removed along
            // with the points.
            CancelSelections(fs);
            return fs;
        }

        public IEnumerable<Face3D> RemoveLines(IEnumerable<Line3D> lines)
        {
            return task.RemoveLines(lines);
        }

        public IEnumerable<Face3D> AddFaces(IEnumerable<Face3D> faces)
        {
            return task.Add(faces);
        }

        public void SelectFace(Face3D f)
        {
            selectedLayer.SelectFace(f);
        }

        public void UnselectFace(Face3D f)
        {
            selectedLayer.UnselectFace(f);
        }

        public IEnumerable<Face3D> UpdateFace(Face3D face)
        {
            IEnumerable<Face3D> fs = new List<Face3D>();
            // Looks up the domain's face that has the same Id and copies the new triangle indices
            // into it. The task and both child layers are then updated from that domain face, not
            // from the argument. Without a domain or face, an empty list is returned.
            if (MeshDomain != null && MeshDomain.Face != null)
            {
                Face3D ff = MeshDomain.Face.Faces.FirstOrDefault(F => F.Id == face.Id);
                ff.TriangleIndices = new ObservableCollection<string>(face.TriangleIndices);
                fs = task.Update(ff);
                hoverLayer.Update(ff);
                selectedLayer.Update(ff);
            }
            return fs;
        }

        public IEnumerable<Face3D> RemoveFaces(IEnumerable<Face3D> faces)
        {
            IEnumerable<Face3D> fs = new List<Face3D>();
            fs = task.Remove(faces);
            // Selections are cleared for the faces that were asked for, whereas RemovePoints
            // clears the faces the task returned.
            CancelSelections(faces);
            return fs;
        }

        public void CancelSelections(IEnumerable<Face3D> faces)
        {
            selectedLayer.ClearSelectedFaces(faces);
            hoverLayer.ClearHoverFaces();
        }

        public void UnselectedMesh()
        {
            if (visuals != null)
            {
                foreach (Visual3D visual in visuals.Values)
                {
                    var g = GetModel3D(visual);

                    // Resets each cached visual to the domain's face colour on front and back, so
                    // MeshDomain.Face must be set.
                    Material mt = new DiffuseMaterial(new SolidColorBrush(MeshDomain.Face.Color));
                    if (mt.CanFreeze)
                    {
                        mt.Freeze();
                    }
                    g.Material = mt;
                    g.BackMaterial = mt;
                }
            }
        }

        #endregion

        #region 处理HoverLayer需要逻辑
        /// <summary>
        /// 设置一个脸为Hover状态（DragHover是特殊Over状态）
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public void HoverFace(int vertex1, int vertex2, int vertex3)
        {
            // Passes the triangle's three vertex indices to the hover child layer.
            hoverLayer.HoverFace(vertex1, vertex2, vertex3);
        }

        #endregion

        #region 处理SelectedLayer

        /// <summary>
        /// 设置一个脸选择态
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public void SelectFace(int vertex1, int vertex2, int vertex3)
        {
            selectedLayer.SelectFace(vertex1, vertex2, vertex3);
        }

        public void CancelSelectedFace(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // Without multi-select, every face in the domain is deactivated and the layer is
            // rebuilt through Transform, and the method returns without using the vertex indices.
            // With multi-select, only this face is cancelled in the selected layer.
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Face.Faces)
                {
                    item.SetActive(false);
                }
                Transform();
                return;
            }

            selectedLayer.CancelSelectedFace(vertex1, vertex2, vertex3);
        }

        /// <summary>
        /// 取消所有Hover，Select脸
        /// </summary>
        public void ClearSelections()
        {
            hoverLayer.ClearHoverFaces();
            selectedLayer.ClearSelectedFaces();
        }

        /// <summary>
        /// 单选（清除同层上，包括其他Viewport3D中已经被Select的脸）
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public void OneFaceSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // In single-select mode, all domain faces are deactivated and the layer is rebuilt
            // before the given face is selected. In multi-select mode the face is added without
            // that reset.
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Face.Faces)
                {
                    item.SetActive(false);
                }
                Transform();
            }
            //处理这张脸能选择的情况
            selectedLayer.SelectFace(vertex1, vertex2, vertex3);
        }

        public void OneHoveredFaceSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // Follows the same steps as OneFaceSelected: reset and rebuild when not
            // multi-selecting, then select the face by its vertex indices.
            if (!isMultiSelected)
            {
                foreach (var item in MeshDomain.Face.Faces)
                {
                    item.SetActive(false);
                }
                Transform();
            }
            //处理这张脸能选择的情况
            selectedLayer.SelectFace(vertex1, vertex2, vertex3);
        }

        #endregion

        /// <summary>
        /// 点击空白处时，取消Hover
        /// </summary>
        public void CancelHovers()
        {
            // Only hover is cleared; selected faces are kept.
            hoverLayer.ClearHoverFaces();
        }
    }
}
