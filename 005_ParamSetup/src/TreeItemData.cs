/*
 * Node of a check tree, holding child nodes in Items, a display name, a checked flag and an icon
 * path computed from the node type and the checks. Setting Name or IsCheck raises PropertyChanged,
 * and IsCheck also raises Icon so that bound images refresh. Nothing here links a child's change
 * to its parent; that is left to whoever listens to these events, as SelectChannelWindow does for
 * machine and signal nodes.
 */
namespace ParamSetup
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// 树型数据类
    /// </summary>
    public class TreeItemData : INotifyPropertyChanged
    {
        public ObservableCollection<TreeItemData> Items
        {
            get;
            set;
        }

        public TreeItemData()
        {
            // Items starts as an empty collection, so children can be added without a null check
            // unless a caller replaces it.
            Items = new ObservableCollection<TreeItemData>();
        }

        private string _Name;
        /// <summary>
        /// 显示名
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }

            set
            {
                this._Name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _IsCheck = false;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsCheck
        {
            get
            {
                return this._IsCheck;
            }

            set
            {
                // Notifications fire even when the value is unchanged, so reassigning a machine's
                // flag after a child changes still makes its Icon re-evaluate, even if the flag
                // stays true.
                this._IsCheck = value;
                OnPropertyChanged("IsCheck");
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// 信号选中Image
        /// </summary>
        private const string signalCheckImg = "signalCheck.png";

        /// <summary>
        /// 信号未选中Image
        /// </summary>
        private const string signalUnCheckImg = "signalUnCheck.png";

        /// <summary>
        /// 机器全部选中Image
        /// </summary>
        private const string machineAllCheckImg = "machineAllCheck.png";

        /// <summary>
        /// 机器没有选中Image
        /// </summary>
        private const string machineNoCheckImg = "machineNoCheck.png";

        /// <summary>
        /// 机器部分选中Image
        /// </summary>
        private const string machinePartCheckImg = "machinePartCheck.png";

        /// <summary>
        /// Pack URI prefix of a resource folder in the AnalogSetup assembly; each image name is
        /// appended to it.
        /// </summary>
        private const string RootName = "/AnalogSetup;component/Source/Images/";

        /// <summary>
        /// 选中图标
        /// </summary>
        public string Icon
        {
            get
            {
                // Any item type other than Machine or Signal gets just this folder path.
                string RealIcon = RootName;

                switch (this.m_TreeItemType)
                {
                    case TreeItemType.Machine://机器
                        if (this.IsCheck)
                        {
                            // A checked machine shows the full image only when it has children and
                            // every one of them is checked. With no children, or with any
                            // unchecked child, it shows the partial image; for example, two of
                            // three checked gives partial.
                            bool bIsAllcheck = false;
                            if (this.Items != null && this.Items.Count > 0)
                            {
                                bIsAllcheck = true;
                                foreach (TreeItemData item in this.Items)
                                {
                                    if (!item.IsCheck)
                                    {
                                        bIsAllcheck = false;
                                        break;
                                    }
                                }
                            }
                            if (bIsAllcheck)
                            {
                                RealIcon += machineAllCheckImg;
                            }
                            else
                            {
                                RealIcon += machinePartCheckImg;
                            }
                        }
                        else
                        {
                            // An unchecked machine shows the empty image regardless of its
                            // children.
                            RealIcon += machineNoCheckImg;
                        }
                        break;
                    case TreeItemType.Signal://信号
                        if (this.IsCheck)
                        {
                            RealIcon += signalCheckImg;
                        }
                        else
                        {
                            RealIcon += signalUnCheckImg;
                        }
                        break;
                }

                return RealIcon;
            }
        }

        /// <summary>
        /// 树项类型
        /// </summary>
        public TreeItemType m_TreeItemType
        {
            // Nothing raises a change notification for this property, so setting it after binding
            // does not refresh Icon.
            get;
            set;
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public TreeItemData m_Parent;

        /// <summary>
        /// 对应通道
        /// </summary>
        public WPFChannel m_WpfChannel;

        /// <summary>
        /// 属性值改变事件通知
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised; otherwise the handlers run synchronously on
            // the caller's thread before this method returns.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// 属性值改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
