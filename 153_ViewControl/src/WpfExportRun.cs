/*
 * Holds one checkable row that pairs a run name with an internal table ID, for WPF binding through
 * INotifyPropertyChanged. Only IsChecked raises PropertyChanged, so bound controls are not
 * refreshed when RunName or TableID change after construction.
 */
using Common;
using Display;
using System.ComponentModel;
using System.Windows;

namespace ViewControl
{
    internal class WpfExportRun : System.ComponentModel.INotifyPropertyChanged
    {
        #region 构造
        public WpfExportRun(string runName, int id, bool isCheck = true)
        {
            TableID = id;
            RunName = runName;
            // Sets the backing field directly, so construction raises no PropertyChanged; rows
            // start checked unless isCheck is false.
            _IsChecked = isCheck;
        }
        #endregion
        #region 属性
        /// <summary>
        /// 面向过程服务内部id
        /// </summary>
        public int TableID
        {
            get;
            set;
        }

        /// <summary>
        /// 数据采集工程名
        /// </summary>
        public string RunName
        {
            get;
            set;
        }
        private bool _IsChecked;//新增checkbox的监测变量
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // The notification fires on every set, even when the value is unchanged.
                _IsChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 通知绑定的属性发生变化
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void OnPropertyChanged(string propertyName)
        {
            // When there are no subscribers, the notification is skipped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region 事件
        //须实现此接口，将属性暴露出去，让绑定的控件获取到属性变化的相关信息
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
