/*
 * Describes one checkable entry in a bound list, with its child entries held in Speeds. Name and
 * IsCheck raise PropertyChanged only when the value actually changes, and GetCheckSpeeds collects
 * the checked children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace ViewControl
{
    public class WpfInfo : INotifyPropertyChanged
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private bool _IsCheck;
        public bool IsCheck
        {
            get { return _IsCheck; }
            set
            {
                if (_IsCheck != value)
                {
                    _IsCheck = value;
                    OnPropertyChanged("IsCheck");
                }
            }
        }
        public WpfInfo Parent { get; set; }
        /// <summary>
        /// A public field, so replacing the whole collection raises no change notification.
        /// </summary>
        public ObservableCollection<WpfInfo> Speeds;
        public LineInfo m_LineInfo;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WpfInfo()
        {
            Speeds = new ObservableCollection<WpfInfo>();
        }

        /// <summary>
        /// 获取用户选择的速度
        /// </summary>
        public List<WpfInfo> GetCheckSpeeds()
        {
            if (Speeds == null || Speeds.Count == 0)
            {
                return new List<WpfInfo>();
            }
            // Returns a new list of the children whose IsCheck is true at the moment of the call;
            // later check changes do not update it.
            return Speeds.Where(s => s.IsCheck).ToList() ;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 修改属性通知
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
