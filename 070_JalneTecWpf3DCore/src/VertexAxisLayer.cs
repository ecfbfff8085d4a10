/*
 * Shows a mesh's vertex axes in every attached Viewport3D. One visual is built per viewport
 * through a shared vertex-axis task and then cached. Render and UnRender set canRender and then
 * call Show or Hidden, which attach or detach the cached visuals. ChangeViewType matches the cache
 * to the current viewport set, and Transform disposes everything and builds it again. Point and
 * vertex-axis edits go straight to the task, which was given visualList during Build and so can
 * reach each viewport's visual.
 */
using JalneTec.Wpf3D.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using HelixToolkit.Wpf;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Tasks;

namespace JalneTec.Wpf3D.Core
{
    public class VertexAxisLayer : VisualLayer
    {
        /// <summary>
        /// 全局（每个Viewport3D显示Mesh都是同一个）
        /// </summary>
        protected IVertexAxisTask task;

        /// <summary>
        /// 每个Viewport3D本层的Visual3D（注意，外部传入的Visual3D.Children需要清理掉本层的visuals）
        /// </summary>
        protected Dictionary<Viewport3D, Visual3D> visuals = new Dictionary<Viewport3D, Visual3D>();

        /// <summary>
        /// 每个Viewport3D本层的Visual3D集合，用来给不同Task，在Visual3D子层重用
        /// </summary>
        protected List<Visual3D> visualList = new List<Visual3D>();

        /// <summary>
        /// The task is created through the IoC task factory; its Domain is set later through
        /// MeshDomain or Build.
        /// </summary>
        public VertexAxisLayer()
        {
            ITaskFactory factory = IocCreator.GetInstance().CreateTaskFactory();
            task = factory.CreateVertexAxisTask();
        }

        /// <summary>
        /// 渲染
        /// </summary>
        public override void Render()
        {
            // canRender is set first because Show does nothing unless canRender and IsVisible are
            // both true.
            canRender = true;
            Show();
        }

        public override void UnRender()
        {
            canRender = false;
            Hidden();
        }

        /// <summary>
        /// 立即展现
        /// </summary>
        public void Show()
        {
            // Each viewport gets its visual built once and cached. Later calls only re-attach a
            // visual that was taken out of the viewport's children.
            if (IsVisible && canRender && Viewports != null)
            {
                Viewports.ForEach(F =>
                {
                    if (!visuals.ContainsKey(F))
                    {
                        Visual3D v = Build();
                        visuals[F] = v;
                        visualList.Add(v);
                    }

                    Visual3D p = visuals[F];
                    if (p != null && !F.Children.Contains(p))
                    {
                        F.Children.Add(p);
                    }
                });
            }
        }

        /// <summary>
        /// 立即隐藏
        /// </summary>
        public void Hidden()
        {
            // Runs only when the layer is hidden or rendering is off. Visuals are detached but
            // stay cached, so Show can re-attach them without building them again.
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
            // Entries for viewports no longer attached are gathered in kk and removed afterwards,
            // because the dictionary cannot change while it is being enumerated. They are also
            // taken out of visualList so the task stops updating them.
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
                        visualList.Remove(k.Value);
                    }
                }
                //添加新视图中没有的Viewport3D
                foreach (Viewport3D key in Viewports)
                {
                    // A viewport new to the layer gets a newly built visual that is added straight
                    // to its children.
                    if (!visuals.ContainsKey(key))
                    {
                        Visual3D d = Build();
                        key.Children.Add(d);
                        visuals.Add(key, d);
                        visualList.Add(d);
                    }
                }
            }

        }

        /// <summary>
        /// 拆到模型后，需要重新构造视图
        /// </summary>
        public override void Transform()
        {
            // Dispose empties the caches, so Render builds all visuals again from the current
            // domain; a layer with canRender false stays empty.
            RemoveLayer();
            if (canRender)
            {
                Render();
            }
        }

        /// <summary>
        /// The domain and the shared visualList are given to the task before Build2, so the
        /// returned visual matches the current mesh and later task edits reach it.
        /// </summary>
        public override Visual3D Build()
        {
            task.Domain = MeshDomain;
            task.Visuals = this.visualList;
            Visual3D va = task.Build2();
            return va;
        }
        /// <summary>
        /// 移除一个渲染曾
        /// </summary>
        public override void RemoveLayer()
        {
            Dispose();
        }

        public IVertexAxisTask Task
        {
            get { return task; }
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
                // A null domain is stored but not passed on, so the task keeps its earlier domain.
                if (value != null)
                {
                    task.Domain = MeshDomain;
                }
            }
        }

        public override void Dispose()
        {
            // Detaches each cached visual from its viewport, then empties both caches so that the
            // next Show or ChangeViewType builds them again.
            if (visuals != null)
            {
                foreach (var kv in visuals)
                {
                    if (kv.Key.Children.Contains(kv.Value))
                    {
                        kv.Key.Children.Remove(kv.Value);
                    }
                }
            }
            visuals.Clear();
            visualList.Clear();

        }

        public override void SelectMesh()
        {
        }

        #region 几何体更新api
        /// <summary>
        /// 开始直接播放动画（Position3D中须记录动画途中三维坐标）
        /// 支持VertexAxis 和 Point同步动画
        /// </summary>
        public override void BeginAnimation(IList<Position3D> positions)
        {
            // Animation is started only while the layer renders and is visible.
            if (canRender && isVisible)
            {
                task.Animation(positions);
            }
        }

        public void UpdatePoint(Position3D p)
        {
            // The task applies the point change to the visuals it was given in Build.
            task.UpdatePoint(p);
        }

        public void AddPoints(IEnumerable<Position3D> ps)
        {
            task.AddPoints(ps);
        }

        public IEnumerable<VertexAxis3D> RemovePoints(IEnumerable<Position3D> ps)
        {
            IEnumerable<VertexAxis3D> vas = new List<VertexAxis3D>();
            // Returns the vertex axes the task reports as removed with the given points.
            vas = task.RemovePoints(ps);
            return vas;
        }



        public void UnselectedMesh()
        {
        }

        public void UpdateVertexAxis(VertexAxis3D va)
        {
            // Updates the axis through the task, which applies the change to every viewport's
            // visual.
            task.Update(va);
        }


        public void AddVertexAxises(IEnumerable<VertexAxis3D> ns)
        {
            task.Add(ns);
        }
        #endregion


    }


}
