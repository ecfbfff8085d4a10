/*
 * Bindable pair of a Signal and a display name. Setting SignalName raises PropertyChanged only
 * when the new text differs, so bound views refresh just on real changes. Assigning Signal raises
 * no notification.
 */
using Algorithm;
using System.ComponentModel;

namespace ViewControl
{
    class WpfInput:INotifyPropertyChanged
    {

        private string _SignalName;

        /// <summary>
        /// 该输入对应的通道信息
        /// </summary>
        public Signal Signal { get; set; }

        /// <summary>
        /// 通道名
        /// </summary>
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                if (_SignalName != value)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }        

        #region INotifyPropertyChanged
         
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler is attached, which is the case until a binding
        /// subscribes.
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
