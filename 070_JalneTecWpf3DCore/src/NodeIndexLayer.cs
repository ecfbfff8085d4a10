using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Tasks;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 显示节点号；与 MeasureNodeIndexLayer 同样每个 Viewport3D 一个可视物件，由节点号任务构建
    /// </summary>
    public class NodeIndexLayer : VisualLayer
    {
        protected INodeIndexTask task;

        protected Dictionary<Viewport3D, Visual3D> visuals = new Dictionary<Viewport3D, Visual3D>();

        protected List<Visual3D> visualList = new List<Visual3D>();

        public NodeIndexLayer()
        {
            task = IocCreator.GetInstance().CreateTaskFactory().CreateNodeIndexTask();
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
            if (IsVisible && canRender && viewports != null)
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
                    if (v != null && !F.Children.Contains(v))
                    {
                        F.Children.Add(v);
                    }
                });
            }
        }

        public void Hidden()
        {
            if ((!IsVisible || !canRender) && viewports != null)
            {
                viewports.ForEach(F =>
                {
                    Visual3D v;
                    if (visuals.TryGetValue(F, out v) && F.Children.Contains(v))
                    {
                        F.Children.Remove(v);
                    }
                });
            }
        }

        public override void ChangeViewType()
        {
            if (!canRender || !IsVisible || Viewports == null)
            {
                return;
            }
            foreach (var item in visuals.Where(F => !Viewports.Contains(F.Key)).ToList())
            {
                if (item.Key.Children.Contains(item.Value))
                {
                    item.Key.Children.Remove(item.Value);
                }
                visuals.Remove(item.Key);
                visualList.Remove(item.Value);
            }
            foreach (var item in Viewports.Where(F => !visuals.ContainsKey(F)).ToList())
            {
                Visual3D visual = Build();
                item.Children.Add(visual);
                visuals.Add(item, visual);
                visualList.Add(visual);
            }
        }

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
            task.Domain = MeshDomain;
            task.Visuals = visualList;
            return task.Build2();
        }

        public override void RemoveLayer()
        {
            Dispose();
        }

        public override Mesh3DDomain MeshDomain
        {
            get { return base.MeshDomain; }
            set
            {
                base.MeshDomain = value;
                if (value != null)
                {
                    task.Domain = MeshDomain;
                }
            }
        }

        public override void Dispose()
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

        public override void SelectMesh()
        {
        }

        public void UnselectedMesh()
        {
        }

        public override void BeginAnimation(IList<Position3D> ps)
        {
            if (canRender && isVisible)
            {
                task.Animation(ps);
            }
        }

        public void UpdatePoint(Position3D p)
        {
            task.UpdatePoint(p);
        }

        public void AddPoints(IEnumerable<Position3D> ps)
        {
            task.AddPoints(ps);
        }

        public IEnumerable<NodeIndex3D> RemovePoints(IEnumerable<Position3D> ps)
        {
            return task.RemovePoints(ps);
        }

        public void AddIndexes(IEnumerable<NodeIndex3D> ns)
        {
            task.Add(ns);
        }

        public void UpdateIndex(NodeIndex3D nodeIndex)
        {
            task.Update(nodeIndex);
        }

        public void UpdateIndexes(IEnumerable<NodeIndex3D> indexes)
        {
            foreach (var n in indexes)
            {
                task.Update(n);
            }
        }
    }
}
