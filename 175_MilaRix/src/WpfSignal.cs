/*
 * Wraps a time signal for the export list so a view can bind to its name and check state.
 * ShockManager.GetCheckedSignal filters on IsChecked, and m_Signal is matched by reference to find
 * the signal's sensor parameter.
 */
using System.ComponentModel;

namespace MilaRix
{
    public class WpfSignal : INotifyPropertyChanged
    {
        public Algorithm.Signal m_Signal;

        private string _SignalName;

        private bool _IsChecked;

        //构造函数
        public WpfSignal(Algorithm.Signal signal)
        {
            m_Signal = signal;
            // A null signal is allowed and gets the localized text 818 as its display name.
            if (signal == null)
            {
                _SignalName = ObdeVio.MultiLanguage.GetText(818);
            }
            else
            {
                _SignalName = signal.GetName();
            }
            _IsChecked = false;
        }

        /// <summary>
        /// 信号名
        /// </summary>
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        /// <summary>
        /// 是否选定
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                // Notification is raised only on an actual change, so setting the same value again
                // does not trigger bound handlers.
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        //实现INotifyPropertyChanged接口PropertyChanged方法
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
