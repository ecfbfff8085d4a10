/*
 * Holds one channel's display row: its record, output and statistic names, the source signal and a
 * collection of StatValue entries. CreateWpfRecord fills the names and the signal and leaves the
 * value collection empty. SetDefautlValues resets every entry's text to "0". The three name
 * properties notify only on real changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
    public class WpfRecord : INotifyPropertyChanged
    {
        private string _RecordName;
        public string RecordName
        {
            get { return _RecordName; }
            set
            {
                if (_RecordName != value)
                {
                    _RecordName = value;
                    OnPropertyChanged("RecordName");
                }
            }
        }
        private string __OutPutName;
        public string OutPutName
        {
            get { return __OutPutName; }
            set
            {
                if (__OutPutName != value)
                {
                    __OutPutName = value;
                    OnPropertyChanged("OutPutName");
                }
            }
        }
        private string _StatName;
        public string StatName
        {
            get { return _StatName; }
            set
            {
                if (_StatName != value)
                {
                    _StatName = value;
                    OnPropertyChanged("StatName");
                }
            }
        }//统计值
        /// <summary>
        /// Read from WpfValues on each get, and it raises no PropertyChanged of its own, so a bound
        /// view sees a new count only when it reads the property again.
        /// </summary>
        public int SpeedCount
        {
            get { return WpfValues.Count; }
        }
        public ObservableCollection<StatValue> WpfValues { get; set; }
        public Signal m_SourceSignal;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WpfRecord()
        {
            WpfValues = new ObservableCollection<StatValue>();
        }

        /// <summary>
        /// 设置默认数据
        /// </summary>
        public void SetDefautlValues()
        {
            if (WpfValues == null || WpfValues.Count == 0)
            {
                return;
            }
            foreach (StatValue stat in WpfValues)
            {
                // Each entry's m_fltVal is set to the text "0", not left at a number or emptied.
                stat.m_fltVal = "0";
            }
        }

        /// <summary>
        /// 创建Record的函数
        /// </summary>
        public static WpfRecord CreateWpfRecord(Signal signal, string channelName, string outPutStr, string statStr)
        {
            // A new record has no listeners yet, so the setters below raise PropertyChanged with
            // no handler attached.
            WpfRecord record = new WpfRecord();
            record.m_SourceSignal = signal;
            record.RecordName = channelName;
            record.OutPutName = outPutStr;            
            record.StatName = statStr;
            return record;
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
