/*
 * Row object for an alarm list that tells bindings when any of its four values changes. Each
 * property setter stores the new value and raises PropertyChanged with that property's name. The
 * constructor writes the fields directly, so building a row raises no event.
 */
using Algorithm;
using System;
using System.ComponentModel;

namespace ViewControl
{
    /// <summary>
    /// 实现 INotifyPropertyChanged 接口,即 PropertyChanged 事件
    /// 通过 OnPropertyChanged 方法激发 PropertyChanged,以通知绑定更新
    /// </summary>
    class WpfAlarm : INotifyPropertyChanged
    {
        public WpfAlarm(long index, string channelName, float alarmValue, string alarmTime)
        {
            this._Index = index;
            this._ChannelName = channelName;
            this._AlarmValue = alarmValue;
            this._AlarmTime = alarmTime;
        }

        #region 字段
        private long _Index;
        private string _ChannelName;
        private float _AlarmValue;
        private string _AlarmTime;

        #endregion

        #region 属性
        /// <summary>
        /// Each setter raises the event on every assignment, even when the value is unchanged.
        /// </summary>
        public long Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        public string ChannelName
        {
            get { return _ChannelName; }
            set
            {
                _ChannelName = value;
                OnPropertyChanged("ChannelName");
            }
        }

        public float AlarmValue
        {
            get { return _AlarmValue; }
            set
            {
                _AlarmValue = value;
                OnPropertyChanged("AlarmValue");
            }
        }

        public string AlarmTime
        {
            get { return _AlarmTime; }
            set
            {
                _AlarmTime = value;
                OnPropertyChanged("AlarmTime");
            }
        }
        #endregion

        #region 工具
        /// <summary>
        /// 实现INotifyPropertyChanged接口，添加事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 添加允许外部调用的OnPropertyChanged方法
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised. The name is sent as given, so it must match a
            // property name for a binding to refresh.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
