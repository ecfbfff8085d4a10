/*
 * Check-box row for the signal selection dialog. It wraps a SignalInfo and raises PropertyChanged
 * when its checked state changes, so changes made in code show up in the list.
 */
using System;
using System.ComponentModel;
using Algorithm;

namespace GalnoDor
{
    /// <summary>
    /// Wpf的信号
    /// </summary>
    class WpfSignal:INotifyPropertyChanged
    {
        private SignalInfo _SignalInfo;
        private Boolean _IsChecked;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="signalInfo">信号信息</param>
        public WpfSignal(SignalInfo signalInfo)
        {
            _SignalInfo = signalInfo;
            // The name is assigned once, so giving signalInfo a different Name later does not
            // change SignalName.
            SignalName = signalInfo.Name;
        }

        /// <summary>
        /// 信号信息
        /// </summary>
        public SignalInfo SignalInfo
        {
            get { return _SignalInfo; }
        }

        /// <summary>
        /// 信号名字
        /// </summary>
        public string SignalName
        {
            get;set;
        }
        /// <summary>
        /// 选中状态
        /// </summary>
        public Boolean IsChecked
        {
            get { return _IsChecked; }
            set { 
                _IsChecked = value;
                // Raised on every set, even when the value is unchanged, so select-all refreshes
                // every bound box.
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>事件和事件方法
        /// 
        /// </summary>
        /// <param name="propertyName">属性名</param>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
