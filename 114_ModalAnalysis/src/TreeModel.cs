/*
 * Base for check-tree nodes: IsDownDirection marks whether a pending check change travels down to
 * children (true), up to the parent (false), or both (null, set by user changes).
 */
using ObdeVio;

namespace ModalAnalysis
{
    public class TreeModel:NotifyPropertyChanged
    {
        /// <summary>
        /// 通知上下级的任务
        /// </summary>
        public bool? IsDownDirection
        {
            get;
            set;
        }
        /// <summary>
        /// Nodes start expanded; the BaseTunnel and MacModel constructors set this to collapsed.
        /// </summary>
        protected bool isExpanded = true;
        /// <summary>
        /// 是否被展开
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }
    }
}
