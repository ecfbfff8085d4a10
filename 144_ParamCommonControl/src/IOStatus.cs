/*
 * Bindable model for one IO cell in a DataGrid, holding its name, display index, serial number,
 * row and column, direction and on/off status. Only SignalStatus raises notifications: a real
 * change fires PropertyChanged and then StatusChanged.
 */
using System;
using ObdeVio;

namespace ParamCommonControl
{
    public class IOStatus:NotifyPropertyChanged
    {
        /// <summary>
        /// 通知状态发生改变
        /// </summary>
        public event Action<IOStatus> StatusChanged;
        /// <summary>
        /// 标识IO输出失效还是有效
        /// </summary>
        private bool _SignalStatus;
        public bool SignalStatus
        {
            get { return _SignalStatus; }
            set 
            {
                // Assigning the same value returns early, so neither PropertyChanged nor
                // StatusChanged fires on repeated sets.
                if (_SignalStatus == value)
                    return;
                _SignalStatus = value;
                OnPropertyChanged("SignalStatus");
                if (StatusChanged != null)
                    StatusChanged(this);
            }
        }
        /// <summary>
        /// 界面上显示的IO信号索引
        /// </summary>
        public string DisplaySignalIndex { get; set; }
        /// <summary>
        /// IO信号的名称，比如8_IO3
        /// </summary>
        public  string SignalName { get; set; }
        public string SignalSerialNum { get; set; }
        /// <summary>
        /// 本IO的所在DataGrid的列索引
        /// </summary>
        public int ColumnIndex { get; set; }
        /// <summary>
        /// 本IO的所在DataGrid的行索引
        /// </summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// IO信号是输出信号
        /// </summary>
        public bool IsOutPut { get; set; }
    }
}
