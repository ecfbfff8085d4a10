/*
 * Binding model for choosing a signal in a WPF view, with a header, a candidate list, the selected
 * signal and an averaged-versus-real-time output mode. IsAvg and IsRealTime share one flag, and
 * setters raise PropertyChanged so bound controls refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Algorithm.YBData
{
    public class WpfYBDataSignal : INotifyPropertyChanged
    {
        Signal _SelectSignal;
        
        bool m_IsAvg = false;

        /// <summary>
        /// 数据变化
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public string Header { get; set; }
        public Signal SelectSignal
        {
            get { return _SelectSignal; }
            set { _SelectSignal = value; OnPropertyChanged("SelectSignal"); }
        }
        public List<Signal> SelectSignals { get; set; }

        /// <summary>
        /// 是否平均值输出
        /// </summary>
        public bool IsAvg
        {
            get { return m_IsAvg; }
            set { m_IsAvg = value; OnPropertyChanged("IsAvg"); }
        }

        /// <summary>
        /// 是否实时输出
        /// </summary>
        public bool IsRealTime
        {
            get { return !m_IsAvg; }
            // IsRealTime is the inverse of the same flag, so setting it raises the "IsAvg"
            // notification; a binding on IsRealTime itself gets no "IsRealTime" event.
            set { m_IsAvg = !value; OnPropertyChanged("IsAvg"); }
        }
        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The null check covers the case where no handler has subscribed, which would
            // otherwise throw when the event is invoked.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public WpfYBDataSignal()
        {
            SelectSignals = new List<Signal>();
        }
    }
}
