using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;

namespace JalneTec.Wpf3D.Tasks
{
    /// <summary>
    /// 各层任务的共同部分：本层领域集合的增删改，以及按当前（或动画途中）坐标重画本层可视物件
    /// </summary>
    public abstract class MeshTask<T> : IMeshTask<T> where T : class
    {
        public Mesh3DDomain Domain { get; set; }

        public List<Visual3D> Visuals { get; set; }

        public bool IsHovered { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// 本层在领域中的集合
        /// </summary>
        protected abstract ObservableCollection<T> Items { get; }

        protected abstract HashSet<string> NodeIds { get; }

        protected abstract string KeyOf(T item);

        /// <summary>
        /// 该项用到的节点（Position3D）Id
        /// </summary>
        protected abstract IEnumerable<string> NodesOf(T item);

        /// <summary>
        /// 按 moved（为 null 时用领域坐标）重画 Visuals 中本层的物件
        /// </summary>
        protected abstract void Refresh(IDictionary<string, Point3D> moved);

        public void Animation(IList<Position3D> positions)
        {
            Dictionary<string, Point3D> moved = new Dictionary<string, Point3D>();
            foreach (var p in positions)
            {
                moved[p.Id] = p.Point3D;
            }
            Refresh(moved);
        }

        public IEnumerable<T> UpdatePoint(Position3D p)
        {
            List<T> updated = Items == null ? new List<T>() : Items.Where(F => NodesOf(F).Contains(p.Id)).ToList();
            Refresh(null);
            return updated;
        }

        public IEnumerable<T> AddPoints(IEnumerable<Position3D> ps)
        {
            if (NodeIds != null)
            {
                foreach (var p in ps)
                {
                    NodeIds.Add(p.Id);
                }
            }
            return new List<T>();
        }

        public IEnumerable<T> RemovePoints(IEnumerable<Position3D> ps)
        {
            HashSet<string> ids = new HashSet<string>(ps.Select(F => F.Id));
            List<T> removed = Items == null ? new List<T>() : Items.Where(F => NodesOf(F).Any(ids.Contains)).ToList();
            foreach (var item in removed)
            {
                Items.Remove(item);
            }
            if (NodeIds != null)
            {
                NodeIds.ExceptWith(ids);
            }
            Refresh(null);
            return removed;
        }

        public IEnumerable<T> Add(IEnumerable<T> items)
        {
            List<T> added = new List<T>();
            foreach (var item in items)
            {
                if (item != null && !Items.Any(F => KeyOf(F) == KeyOf(item)))
                {
                    Items.Add(item);
                    added.Add(item);
                }
            }
            Refresh(null);
            return added;
        }

        public IEnumerable<T> Update(T item)
        {
            List<T> updated = Items.Where(F => KeyOf(F) == KeyOf(item)).ToList();
            Refresh(null);
            return updated;
        }

        protected IEnumerable<T> Remove(IEnumerable<T> items)
        {
            HashSet<string> keys = new HashSet<string>(items.Select(KeyOf));
            List<T> removed = Items.Where(F => keys.Contains(KeyOf(F))).ToList();
            foreach (var item in removed)
            {
                Items.Remove(item);
            }
            Refresh(null);
            return removed;
        }

        /// <summary>
        /// 节点坐标：动画途中优先用 moved 中的坐标，否则用领域中的坐标；找不到时为 null
        /// </summary>
        protected Point3D? GetPoint(string id, IDictionary<string, Point3D> moved)
        {
            Point3D p;
            if (moved != null && moved.TryGetValue(id, out p))
                return p;
            // 按 Id 的查找表在 Positions 换了集合或数量变了时重建
            ObservableCollection<Position3D> ps = Domain.Positions;
            if (positionCache == null || !ReferenceEquals(cachedPositions, ps) || cachedCount != ps.Count)
            {
                positionCache = new Dictionary<string, Position3D>();
                foreach (var item in ps)
                {
                    if (!positionCache.ContainsKey(item.Id))
                        positionCache[item.Id] = item;
                }
                cachedPositions = ps;
                cachedCount = ps.Count;
            }
            Position3D position;
            if (!positionCache.TryGetValue(id, out position) && Domain.PositionDict != null)
                Domain.PositionDict.TryGetValue(id, out position);
            return position == null ? null : position.Point3D;
        }

        private Dictionary<string, Position3D> positionCache;
        private ObservableCollection<Position3D> cachedPositions;
        private int cachedCount;

        /// <summary>
        /// 网格包围盒对角线长度，用来定点和线的大小；没有点时为 1
        /// </summary>
        protected double Scale
        {
            get
            {
                if (Domain == null || Domain.Positions == null || Domain.Positions.Count < 2)
                    return 1;
                double minX = Domain.Positions.Min(F => F.X), maxX = Domain.Positions.Max(F => F.X);
                double minY = Domain.Positions.Min(F => F.Y), maxY = Domain.Positions.Max(F => F.Y);
                double minZ = Domain.Positions.Min(F => F.Z), maxZ = Domain.Positions.Max(F => F.Z);
                double d = new Vector3D(maxX - minX, maxY - minY, maxZ - minZ).Length;
                return d > 0 ? d : 1;
            }
        }

        /// <summary>
        /// 依次访问 Visuals 里（含子物件）的每个可视物件
        /// </summary>
        protected void ForEachVisual<V>(System.Action<V> action) where V : Visual3D
        {
            if (Visuals == null)
                return;
            foreach (var v in Visuals.ToList())
            {
                Visit(v, action);
            }
        }

        private static void Visit<V>(Visual3D v, System.Action<V> action) where V : Visual3D
        {
            if (v is V)
            {
                action((V)v);
                return;
            }
            ModelVisual3D mv = v as ModelVisual3D;
            if (mv != null)
            {
                foreach (Visual3D child in mv.Children.ToList())
                {
                    Visit(child, action);
                }
            }
        }
    }
}
