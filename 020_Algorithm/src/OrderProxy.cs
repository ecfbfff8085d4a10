/*
 * Presents the order groups of an Analysis as a bindable collection with a current selection. On
 * first read, Groups keeps the entries of analysis.Groups that are OrderGroup with GroupType 14
 * and caches them. CurrentGroup falls back to the first of them when unset. Both setters raise
 * change notifications for bound views.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ObdeVio;


namespace Algorithm
{

    /// <summary>
    /// 分析功能
    /// </summary>
    public class OrderProxy : NotifyPropertyChanged
    {
        // 主分析功能
        private Analysis analysis;

        public OrderProxy(Analysis m_analysis)
        {
            analysis = m_analysis;
        }

        // 能跟踪阶次分析
        private ObservableCollection<OrderGroup> groups;
        public ObservableCollection<OrderGroup> Groups
        {
            get
            {
                // 初始化时查找所有阶次分析组
                if (groups == null)
                {
                    // Built once and cached; later changes to analysis.Groups appear only if
                    // Groups is reassigned.
                    groups = FindGroup();
                }

                return groups;
            }
            set
            {
                groups = value;
                OnPropertyChanged("Groups");
            }
        }

        /// 当前主阶次分析组
        private OrderGroup currentGroup;
        public OrderGroup CurrentGroup
        {
            get
            {
                // 如果没有主阶次分析组
                if (currentGroup == null && Groups != null && Groups.Count > 0)
                {
                    // The fallback is stored without raising CurrentGroup, so it stays even if
                    // Groups is replaced later.
                    currentGroup = Groups[0];
                }

                return currentGroup;
            }
            set
            {
                currentGroup = value;
                OnPropertyChanged("CurrentGroup");
            }
        }

        private ObservableCollection<OrderGroup> FindGroup()
        {
            // Enumeration casts every element to Group, so an entry of another type throws here.
            var groups = from Group F in analysis.Groups where F is OrderGroup where F.GroupType == 14 select F;
            var temp = new ObservableCollection<OrderGroup>();
            foreach (var F in groups)
            {
                var o = F as OrderGroup;
                if (o != null)
                {
                    temp.Add(o);
                }
            }

            OnPropertyChanged("Groups");
            return temp;
        }
    }
}
