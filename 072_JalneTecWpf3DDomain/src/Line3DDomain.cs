/*
 * Holds a mesh's lines together with their drawing color, an associated mesh domain and a set of
 * node ids used when lines are joined; Clone produces a copy with its own line and id collections.
 */
#region NameSpace Reference
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Collections.ObjectModel;
using ObdeVio;
#endregion
namespace JalneTec.Wpf3D.Domain
{
    public class Line3DDomain : NotifyPropertyChanged, ICloneable
    {
        // 线集合
        #region Properties -- 线集合
        private ObservableCollection<Line3D> lines = new ObservableCollection<Line3D>();
        public ObservableCollection<Line3D> Lines
        {
            get { return lines; }
            set
            {
                lines = value;
                OnPropertyChanged("Lines");
            }
        }
        #endregion
        #region Method -- 线集合复制

        /// <summary>
        /// Each line is copied through Line3D.Clone and NodeIds goes into a new HashSet, so
        /// changing the copy's collections leaves the source alone; MeshDomain is not copied.
        /// </summary>
        public object Clone()
        {
            var clone = new Line3DDomain();
            clone.Color = this.Color;
            if (lines != null)
            {
                clone.Lines = new ObservableCollection<Line3D>(from F in lines select F.Clone() as Line3D);
            }
            if (nodeIds != null)
            {
                clone.NodeIds = new HashSet<string>(this.NodeIds);
            }
            return clone;

        }
        #endregion
        
        // 颜色
        #region color -- 颜色
        private Color color = AuthQuery.Is3DSupportConfigColor ? Colors.Red : Colors.Black;

        /// <summary>
        /// 颜色
        /// </summary>
        public System.Windows.Media.Color Color
        {
            // The default is red when AuthQuery.Is3DSupportConfigColor is true at construction,
            // otherwise black.
            get { return color; }
            set
            {
                // Color and MeshDomain store a new value without raising PropertyChanged, unlike
                // Lines and NodeIds.
                if (this.color != value)
                {
                    this.color = value;
                }
            }
        }
        #endregion
        // 网格数据域
        #region meshDomain -- 网格数据域
        private Mesh3DDomain meshDomain;
        /// <summary>
        /// 网格数据域
        /// </summary>
        public Mesh3DDomain MeshDomain
        {
            get { return meshDomain; }
            set
            {
                if (meshDomain != value)
                {
                    meshDomain = value;
                }
            }
        }
        #endregion
        #region Property -- id集合，用于处理线的连接
        /// <summary>
        /// A set, so adding an id already present has no effect; the setter replaces the reference
        /// without copying it.
        /// </summary>
        private HashSet<String> nodeIds = new HashSet<string>();

        public HashSet<String> NodeIds
        {
            get { return nodeIds; }
            set
            {
                nodeIds = value;
                OnPropertyChanged("NodeIds");
            }
        }
        #endregion

    }
}
