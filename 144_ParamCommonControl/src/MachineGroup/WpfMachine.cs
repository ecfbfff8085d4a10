/*
 * A checkable machine entry with a notifying IsChecked flag; WpfGroup listens to that flag to add
 * or remove the machine's ID from its selection.
 */
using System.ComponentModel;

namespace ParamCommonControl.MachineGroup
{
    /// <summary>
    /// WPF的机器类
    /// </summary>
    class WpfMachine : INotifyPropertyChanged
    {
        public WpfMachine(int machineId, bool isCheck)
        {
            MachineId = machineId;
            // The field is set directly, so construction raises no IsChecked notification.
            _IsChecked = isCheck;
        }

        /// <summary>
        /// 机器ID
        /// </summary>
        public int MachineId { get; set; }

        private bool _IsChecked = false;
        /// <summary>
        /// 指示该机器是否处于选中状态
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged, so each UI
                // toggle reaches listeners.
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 触发属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
