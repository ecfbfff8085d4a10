// 缺失的类型，按调用方(SignalTreeNodeModel、ModalDataViewModel、DataService)写出
using System.Collections.ObjectModel;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 信号树的节点：名称、子节点与勾选状态。勾选一个节点时其子节点随之勾选或取消
    /// </summary>
    public class TreeNodeModel : NotifyPropertyChanged
    {
        private string m_Name;
        private bool m_IsChecked;
        private readonly ObservableCollection<TreeNodeModel> m_Children = new ObservableCollection<TreeNodeModel>();

        public virtual string Name
        {
            get { return m_Name; }
            set
            {
                if (m_Name != value)
                {
                    m_Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<TreeNodeModel> Children
        {
            get { return m_Children; }
        }

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                if (m_IsChecked != value)
                {
                    m_IsChecked = value;
                    foreach (var child in m_Children)
                    {
                        child.IsChecked = value;
                    }
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
