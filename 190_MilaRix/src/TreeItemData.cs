/*
 * Tree node model for a WPF tree of projects and runs. Each node holds a name, a check flag, an
 * expand flag, child nodes, a parent link and a free tag object. Property setters raise
 * PropertyChanged so bound controls refresh. Icon is computed from the node type and the check
 * flag into an image path under RootName.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MilaRix
{
    public class TreeItemData : INotifyPropertyChanged
    {
        private const string TestCheckImg = "TestCheckImg.png";
        private const string TestUnCheckImg = "TestUnCheckImg.png";
        private const string ProjectAllCheckImg = "ProjectAllCheckImg.png";
        private const string ProjectNotAllCheckImg = "ProjectNotAllCheckImg.png";
        /// <summary>
        /// Pack URI prefix for the image folder of the VesselDataModule assembly; Icon appends one
        /// of the four file names to it.
        /// </summary>
        private const string RootName = "/VesselDataModule;component/Source/Images/";
        public ObservableCollection<TreeItemData> Items { get; set; }
        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value;
            OnPropertyChanged("Name");
            }
        }
        private bool _IsCheck;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsCheck
        {
            get { return _IsCheck; }
            set
            {
                _IsCheck = value;
                OnPropertyChanged("IsCheck");
                // Icon has no setter and no field of its own, so raising its change here is what
                // makes a bound image switch when the check flag changes.
                OnPropertyChanged("Icon");
            }
        }
        /// <summary>
        /// 图片
        /// </summary>
        public string Icon
        {
            get
            {
                string icon = "";
                // Example: a Run node with IsCheck true yields RootName plus TestCheckImg.png, and
                // an unchecked Project node yields the ProjectNotAllCheckImg.png path.
                switch (this.TreeItemType)
                {
                    case TreeItemType.Project:
                        if (_IsCheck)
                        {
                            icon = RootName + ProjectAllCheckImg;
                        }
                        else
                        {
                            icon = RootName + ProjectNotAllCheckImg;
                        }
                        break;
                    case TreeItemType.Run:
                        if (_IsCheck)
                        {
                            icon = RootName + TestCheckImg;
                        }
                        else
                        {
                            icon = RootName + TestUnCheckImg;
                        }
                        break;
                    // A value outside Project and Run leaves the icon as an empty string.
                    default:
                        break;

                }
                return icon;
            }
        }
        /// <summary>
        /// 节点的类型：工程或试验
        /// </summary>
        public TreeItemType TreeItemType { get; set; }
        public TreeItemData()
        {
            // Items is created here, so a newly constructed node has an empty child collection
            // ready for binding.
            Items = new ObservableCollection<TreeItemData>();
        }
        /// <summary>
        /// The parent link and the tag are plain fields with no change notification, so setting
        /// them does not update any binding.
        /// </summary>
        public TreeItemData m_Parent = null;
        public object m_Tag;
        private bool _IsExpand;
        public bool IsExpand
        {
            get { return _IsExpand; }
            set { _IsExpand = value;
            OnPropertyChanged("IsExpand");
            }
        }


        #region INotifyPropertyChanged 成员

         public event PropertyChangedEventHandler PropertyChanged;
         public void OnPropertyChanged(string propertyName)
         {
             // Nothing is raised when no handler is attached; the null check avoids a
             // NullReferenceException.
             if (PropertyChanged != null)
             {
                 PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
             }
         }
        #endregion

    }
}
