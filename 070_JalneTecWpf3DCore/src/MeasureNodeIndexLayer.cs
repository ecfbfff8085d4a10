/*
 * Displays, in each 3D viewport of the layer, the Visual3D that an IMeasureIndexTask builds; the
 * task comes from the IoC factory. Render and UnRender set canRender and then attach or detach the
 * cached visuals. ChangeViewType brings the cache in line with the current viewport set. Transform
 * and RemoveLayer discard the cache, so the next Render rebuilds from MeshDomain. The visuals
 * dictionary maps each viewport to its visual, visualList holds the same visuals, and visualList
 * is handed to the task on every Build. Point and index edits are forwarded to the task unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Tasks;
using System.Windows.Media;
namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 顯示變形前的點
    /// </summary>
    /// <remarks>
    /// 顯示方式是顯示小球
    /// </remarks>
    public class MeasureNodeIndexLayer : VisualLayer
    {
        /// <summary>
        /// 執行緒
        /// </summary>
        protected IMeasureIndexTask task;

        /// <summary>
        /// 在每個3D視埠內的可視物件
        /// </summary>
        protected Dictionary<Viewport3D, Visual3D> visuals = new Dictionary<Viewport3D, Visual3D>();
        /// <summary>
        /// 所有3D視埠內的可視物件
        /// </summary>
        protected List<Visual3D> visualList = new List<Visual3D>();
        public MeasureNodeIndexLayer()
        {
            // The task is created once per layer, and every later call goes to that same instance,
            // so the IoC factory must be usable before a layer is constructed.
            ITaskFactory taskCreator = IocCreator.GetInstance().CreateTaskFactory();
            task = taskCreator.CreateMeasureNodeIndexTask();
        }

        /// <summary>
        /// 顯示物件
        /// </summary>
        public override void Render()
        {
            // canRender is set before Show, because Show does nothing unless both canRender and
            // IsVisible hold.
            canRender = true;
            Show();
        }

        /// <summary>
        /// 隱藏物件
        /// </summary>
        public override void UnRender()
        {
            // canRender is cleared first so that Hidden's check passes even while IsVisible is
            // true; if these two lines were swapped, the visuals would stay attached.
            canRender = false;
            Hidden();
        }

        /// <summary>
        /// 顯示
        /// </summary>
        public void Show()
        {
            if (IsVisible && canRender)
            {
                if (viewports != null)
                {
                    viewports.ForEach(F =>
                    {
                        // Visuals are built lazily, once per viewport, and later Show calls reuse
                        // the cached one. A MeshDomain change therefore appears only after
                        // Transform or Dispose clears the cache.
                        if (!visuals.ContainsKey(F))
                        {
                            // Build runs before the new visual is added to visualList, so the task
                            // sees only the visuals of viewports handled earlier.
                            var visual = Build();
                            visuals[F] = visual;
                            visualList.Add(visual);
                        }
                        var v = visuals[F];
                        // The Contains check stops a repeated Show from adding the same visual to
                        // Children twice; a null Build result stays cached and is never attached.
                        if (v != null && !F.Children.Contains(v))
                        {
                            F.Children.Add(v);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 隱藏
        /// </summary>
        public void Hidden()
        {
            // Hidden only detaches the visuals; they stay in visuals and visualList and come back
            // on the next Show.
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
            }
        }

        public override void ChangeViewType()
        {
            if (!canRender || !IsVisible)
            {
                return;
            }

            // Entries for viewports that are gone are collected first and removed after the loop,
            // because a Dictionary cannot be changed while it is being enumerated.
            List<KeyValuePair<Viewport3D, Visual3D>> removeItems = new List<KeyValuePair<Viewport3D, Visual3D>>();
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
                        removeItems.Add(item);
                    }
                }
                foreach (var item in removeItems)
                {
                    if (visuals.ContainsKey(item.Key))
                    {
                        visuals.Remove(item.Key);
                        visualList.Remove(item.Value);
                    }
                }
                Visual3D visual;
                // Viewports added since the last sync get a fresh visual, which is attached right
                // away without a Contains check.
                foreach (var item in Viewports)
                {
                    if (!visuals.ContainsKey(item))
                    {
                        visual = Build();
                        item.Children.Add(visual);
                        visuals.Add(item, visual);
                        visualList.Add(visual);
                    }
                }
            }
        }

        /// <summary>
        /// 根據 Mesh3DDomain 轉換到 Visual3D
        /// </summary>
        public override void Transform()
        {
            // Everything is cleared first, and the layer re-renders only when canRender is true;
            // otherwise it stays empty until Render is called.
            RemoveLayer();
            if (canRender)
            {
                Render();
            }
        }

        /// <summary>
        /// 建立3D可視物件
        /// </summary>
        /// <returns></returns>
        public override Visual3D  Build()
        {
            // Domain and Visuals are set on the shared task just before Build2, so each build uses
            // the current MeshDomain and visual list.
            task.Domain = this.MeshDomain;
            task.Visuals = visualList;
            Visual3D visual = task.Build2();
            return visual;
        }
 
        /// <summary>
        /// 移除顯示物件
        /// </summary>
        public override void RemoveLayer()
        {
            Dispose();
        }

        /// <summary>
        /// 執行緒
        /// </summary>
        public IMeasureIndexTask Task { get { return task; } }


        public override Mesh3DDomain MeshDomain
        {
            get
            {
                return base.MeshDomain;
            }
            set
            {
                // A null value is stored in the base but is not passed to the task here; the next
                // Build copies MeshDomain to the task regardless.
                base.MeshDomain = value;
                if (value != null)
                {
                    task.Domain = MeshDomain;
                }
            }
        }
        /// <summary>
        /// 釋放記憶體
        /// </summary>
        public override void Dispose()
        {
            // Dispose detaches and forgets every visual but keeps the viewport list, so a later
            // Show can build them again.
            if (visuals != null)
            {
                foreach (var item in  visuals)
                {
                    if (item.Key.Children.Contains(item.Value))
                    {
                        item.Key.Children.Remove(item.Value);
                    }
                }
                visuals.Clear();
                visualList.Clear();
            }
        }

        /// <summary>
        /// 選取物件
        /// </summary>
        public override void SelectMesh()
        {
        }

        /// <summary>
        /// 初始動畫設定
        /// </summary>
        /// <param name="ps"></param>
        public override void BeginAnimation(IList<Position3D> ps)
        {
            if (canRender && isVisible)
            {
                task.Animation(ps);
            }
        }

        /// <summary>
        /// 更新座標值
        /// </summary>
        /// <param name="p"></param>
        public void UpdatePoint(Position3D p)
        {
            task.UpdatePoint(p);
        }

        /// <summary>
        /// 在模型內追加點
        /// </summary>
        /// <param name="ps"></param>
        public void AddPoints(IEnumerable<Position3D> ps)
        {
            task.AddPoints(ps);
        }

        /// <summary>
        /// 移除模型內的點
        /// </summary>
        /// <param name="ps"></param>
        public IEnumerable<MeasureIndex3D> RemovePoints(IEnumerable<Position3D> ps)
        {
            IEnumerable<MeasureIndex3D> ms = new List<MeasureIndex3D>();
            // The empty list is replaced by the task's result, which is returned as the task gave
            // it.
            ms = task.RemovePoints(ps);
            return ms;
        }

        /// <summary>
        /// 取消選取
        /// </summary>
        public void UnselectedMesh()
        {
        }
        public void UpdateIndex(MeasureIndex3D measureIndex3D)
        {
            
            // The index is handed to the task with no checks in this layer.
            task.Update(measureIndex3D);
        }
        /// <summary>
        /// Measure更新
        /// </summary>
        /// <param name="ms"></param>
        public void AddIndexes(IEnumerable<MeasureIndex3D> ms)
        {
            task.Add(ms);
        }
    }
}
