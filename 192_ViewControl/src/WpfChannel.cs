/*
 * Row model for one output IO signal, bound by MainPanel's grid. Its setters raise PropertyChanged
 * so the signal name, ellipse brush, button brush and button text update on screen.
 * CreateWPFChannel builds a row from a signal and its hardware channel and finds the matching
 * output trigger parameter. GetIOValue reads the signal's latest buffered value. SetIOValue turns
 * that value and the alarm status into green, blue or red brushes and one of two texts.
 * SetCurrentValue does the same from a bit read directly from hardware, without the alarm check.
 */
namespace ViewControl
{
    #region 引用命名空间
    using System.ComponentModel;
    using System.Windows.Media;
    using Channel;
    #endregion
    /// <summary>
    /// 触发通道
    /// </summary>
    public class WpfChannel : INotifyPropertyChanged
    {
        #region 成员
        /// <summary>
        /// 主控制接口
        /// </summary>
        public Common.IMainController m_MainController;

        /// <summary>
        /// 硬件对象
        /// </summary>
        public Channel.HardChannel m_HardChannel { get; set; }
        /// <summary>
        /// 触发通道参数
        /// </summary>
        public Channel.OutTrigParam m_OutTrigParam;

        /// <summary>
        /// Backing fields for the bound properties. _SignalName is also written directly in
        /// CreateWPFChannel and RefreshParam, without raising PropertyChanged.
        /// </summary>
        private Algorithm.Signal _SelectSignal;
        private string _SignalName;
        private Brush _EllipseBrush;
        private Brush _ButtonBrush;
        private string _ButtonText;
        private int _dataIndex;
        #endregion
        #region GO High 和 GO Low 图标

        // 构造时初始化对象
        private Brush HighLevelBrush = Brushes.Green;
        /// <summary>
        /// Green marks a high bit. Blue marks a low bit, and also a non-output signal's button. Red
        /// marks an alarm, on the ellipse only.
        /// </summary>
        private Brush LowLevelBrush = Brushes.Blue;
        private Brush AlarmBrush = Brushes.Red;
        #endregion

        #region 属性
        /// <summary>
        /// 选中信号
        /// </summary>
        public Algorithm.Signal SelectSignal
        {
            get { return _SelectSignal; }
            // Caches the new signal's name and raises change for both SignalName and SelectSignal,
            // so picking a new signal in the drop-down renames the row.
            set
            {
                _SelectSignal = value;
                _SignalName = _SelectSignal.GetName();
                OnPropertyChanged("SignalName");
                OnPropertyChanged("SelectSignal");
            }
        }
        /// <summary>
        /// 信号名称
        /// </summary>
        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; OnPropertyChanged("SignalName"); }
        }

        /// <summary>
        /// 椭圆
        /// </summary>
        public Brush EllipseBrush
        {
            get { return _EllipseBrush; }
            set
            {
                _EllipseBrush = value;
                OnPropertyChanged("EllipseBrush");
            }
        }

        /// <summary>
        /// 按钮
        /// </summary>
        public Brush ButtonBrush
        {
            get { return _ButtonBrush; }
            set
            {
                _ButtonBrush = value;
                OnPropertyChanged("ButtonBrush");
            }
        }

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string ButtonText
        {
            get { return _ButtonText; }
            set
            {
                _ButtonText = value;
                OnPropertyChanged("ButtonText");
            }
        }
        /// <summary>
        /// 数据发生变化
        /// </summary>
        public int DataIndex
        {
            get
            { return _dataIndex; }
            set
            {
                // Raises change only when the index actually differs.
                if (_dataIndex != value)
                {
                    _dataIndex = value;
                    OnPropertyChanged("DataIndex");
                }
            }
        }
        #endregion

        #region 创建
        /// <summary>
        /// 创建WPF通道
        /// </summary>
        /// <param name="iMainController">主控制接口</param>
        /// <param name="hard">HardChannel硬件对象</param>
        /// <param name="signal">Signal</param>
        /// <returns>WPF通道</returns>
        public static WpfChannel CreateWPFChannel(Common.IMainController iMainController, Channel.HardChannel hard,
                                                  Algorithm.Signal signal)
        {
            if (iMainController.IsCSCanModifyParam())
            {
                iMainController.IsChannelLock();
            }
            WpfChannel channel = new WpfChannel();
            channel.m_MainController = iMainController;
            // SelectSignal is set before m_HardChannel, and RefreshParam runs last because it
            // needs both.
            channel.SelectSignal = signal;
            channel._SignalName = signal.GetName();
            channel.m_HardChannel = hard;
            // Taken from the signal's data index, which MainPanel uses as the bit position in the
            // machine channel's word.
            channel.DataIndex = signal.GetDataIndex();          
            channel.RefreshParam();
            return channel;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 刷新所有参数
        /// </summary>
        public void RefreshParam()
        {         
            _SignalName = SelectSignal.GetName();
            // Expects the hardware channel's measure info to be IO channel parameters.
            IOChnParam IOChn = m_HardChannel.m_MeasureInfo as IOChnParam;
            foreach (OutTrigParam param in IOChn.m_TrigParam)
            {
                // Picks the first trigger parameter whose output index equals the signal's data
                // index. With no match, m_OutTrigParam keeps its old value, which is null for a
                // new row.
                if (param.m_nOutIndex == SelectSignal.GetDataIndex())
                {
                    this.m_OutTrigParam = param;
                    break;
                }
            }
        }
        /// <summary>
        /// 获取当前IO值
        /// </summary>
        /// <returns>IO值</returns>
        public float GetIOValue()
        {
            float curVal = 0.0f;
            // Time-serial signals read from their buffer, and statistic signals return their last
            // stored value. Any other signal gives 0.
            if (SelectSignal.IsTimeSerial())
            {
                long nEnd = SelectSignal.GetSerialBufferEndPos();
                // An empty buffer (end position 0) leaves the value at 0.
                if (nEnd > 0)
                {
                    float[] data = null;
                    float[] time = null;
                    long temp = SelectSignal.ReadSerialDataFromBuffer(0, nEnd - 1, 1, ref data, ref time, false);
                    if (temp > 0)
                    {
                        // Takes the first value the read returns.
                        curVal = data[0];
                    }
                }
            }
            else if (SelectSignal.IsStatSerial())//链表
            {
                curVal = SelectSignal.GetLastStatBufferValue();
            }           
            return curVal;
        }
      
       
        /// <summary>
        /// 设置IO值
        /// </summary>
        public void SetIOValue()
        {
            Algorithm.IOBaseSignal sou = SelectSignal as Algorithm.IOBaseSignal;
            // Non-output signals only get the low button brush and text. Their ellipse keeps
            // whatever brush it already had.
            if (sou == null || !sou.IsOutSignal())
            {
                ButtonBrush = LowLevelBrush;
                ButtonText = ObdeVio.MultiLanguage.GetText(51298);
                return;
            }
            object pVal;
            SelectSignal.GetParamValue("GetIOAlarmStatus", null, out pVal);
            // The alarm status comes back from GetParamValue boxed as a bool.
            bool bAlarm = (bool)pVal;
            float curVal = GetIOValue();
            if (sou != null)
            {
                // An alarm colours only the ellipse red, while the button still shows the level.
                // For example, an alarm with value 1 gives a red ellipse and a green button with
                // text 51299.
                if (bAlarm)
                {
                    EllipseBrush = AlarmBrush;
                }
                else
                {
                    if (curVal==0)
                    {
                        EllipseBrush = LowLevelBrush;
                    }
                    else
                    {
                        EllipseBrush = HighLevelBrush;
                    }
                }            
                // Any nonzero value counts as high, so 0.5 is shown as high.
                if (curVal == 0)
                {
                    ButtonBrush = LowLevelBrush;
                    ButtonText = ObdeVio.MultiLanguage.GetText(51298);
                }
                else
                {
                    ButtonBrush = HighLevelBrush;
                    ButtonText = ObdeVio.MultiLanguage.GetText(51299);
                }
            }
        }
        /// <summary>
        /// 设置当前值
        /// </summary>
        /// <param name="val"></param>
        public void SetCurrentValue(int val)
        {
            // Called from the timer with a single extracted bit. Unlike SetIOValue it never shows
            // the alarm colour, so a poll can replace red with green or blue.
            if (val == 0)
            {
                EllipseBrush = LowLevelBrush;
                ButtonBrush = LowLevelBrush;
                ButtonText = ObdeVio.MultiLanguage.GetText(51298);     
            }
            else
            {
                EllipseBrush = HighLevelBrush;
                ButtonBrush = HighLevelBrush;
                ButtonText = ObdeVio.MultiLanguage.GetText(51299);   
            }
        }
        #endregion

        #region 事件定义
        /// <summary>
        /// 属性发生改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性发生改变
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // With no listeners attached, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
