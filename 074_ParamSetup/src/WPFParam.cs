/*
 * Wraps one IO signal as a bindable view-model for an input/output settings screen, pairing a
 * software signal with the hardware channel that carries it. CreateWPFChannel builds an instance
 * with default settings and then calls RefreshParam. RefreshParam copies name, unit, colour and
 * coordinate range from the signal. When the channel's IO parameters hold a trigger entry for the
 * signal's data index, it also overwrites the defaults with that entry's values. Edits made
 * through the properties stay local until ModifyOutTrigParam is called with a ParamType, which
 * writes that one property back into the shared trigger entry, while the non-automatic setters
 * raise PropertyChanged so bound controls update.
 */
using System.ComponentModel;
using System.Windows.Media;


using Common;


 
namespace ParamSetup
{
    /// <summary>
    /// Implements INotifyPropertyChanged so WPF bindings refresh when a setter changes a value;
    /// instances are built through CreateWPFChannel, which runs RefreshParam before returning.
    /// </summary>
    public class WPFParam :INotifyPropertyChanged
    {
        public IMainController m_MainController; 

        /// <summary>
        /// Starts true, but CreateWPFChannel replaces it with the controller's answer: editing is
        /// allowed only when parameter changes are permitted and the channel is not locked.
        /// </summary>
        private bool _IsCanModifyParam = true;

        #region 成员变量
        private int _signalStatus; //信号状态
        private Color _color; //颜色
        private string _showName; //信号别名
        private string _channelName; //信号名
        private string _signalDetail; //信号类型
        private string _DataUnit; //单位 
        private int _dataType; //数据类型
        private int _dataIndex; //IO 行号
        private int _SignalType;// 信号类型
        private string _SignalSerial; // 信号通道
        private int _trigmode; //触发方式
        private float _KeepTime; // 保持时间
        private float _TriggerLevel; //触发水平
        /// <summary>
        /// Both type fields start at 0; CreateWPFChannel sets OutputType to 1, and RefreshParam may
        /// replace it from the trigger entry.
        /// </summary>
        private int _inputType = 0; // 开入类型
        private int _outputType = 0; // 开出类型
        private float _maxValue; // 最大值
        private float _minValue; // 最小值

        private string _value;//实时值
        private int _DWCtrlStatus; // 动作控制
        private string _channelType;//开入/出
        private int _channelID;//通道
         
        /// <summary>
        /// Set by RefreshParam on every call, whether or not a trigger entry matched: true only
        /// when the channel's m_nIOOutTrigByMac equals 1.
        /// </summary>
        public bool IsIOOutTrigByMac;//是否是开出联动设备

        #region IsAlarmResponse
        /// <summary>
        /// Loaded from the trigger entry by RefreshParam and written back by ModifyOutTrigParam
        /// with ParamType.IsAlarmResponse; as a plain field it raises no change notification.
        /// </summary>
        public bool IsAlarmResponse;//开出联动RMV
        #endregion

        public  Algorithm.Group m_Group; //父算法
         
        /// <summary>
        /// Points at an entry inside the hardware channel's IO parameters rather than a copy, so
        /// ModifyOutTrigParam changes that shared entry. Stays null until RefreshParam finds a
        /// match.
        /// </summary>
        public Channel.OutTrigParam m_OutTrigParam;  //开出参数
        #endregion
  
        #region 属性
        /// <summary>
        /// Its m_MeasureInfo is read as a Channel.IOChnParam by RefreshParam to find this signal's
        /// trigger entries.
        /// </summary>
        public Channel.HardChannel m_HardChannel { get; set; } //保存硬件信号量
        public Algorithm.Signal Signal { get; set; } //保存软件信号量

        /// <summary>
        /// IO输出信号的ID
        /// </summary>
        public string ID { get; set; } //ID 才用 1-1 装置.通道，不是SignalID 和 DataIndex   

        /// <summary>
        /// IO输入输出的标志
        /// </summary>
        public bool IsOutput { get; set; }
        /// <summary>
        /// 信号状态
        /// </summary>
        public int SignalStatus
        {

            get
            {
                return _signalStatus;
            }
            set
            {

                // 1 means in use and 0 unused, matching the trigger entry's m_bUsed flag as mapped
                // in RefreshParam and ModifyOutTrigParam.
                if (_signalStatus != value)
                {
                    _signalStatus = value;
                    OnPropertyChanged("SignalStatus");

                }
                return;
            }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }

            }
        }
        /// <summary>
        /// 信号别名
        /// </summary>
        public string ShowName
        {
            get
            {
                return _showName;
            }
            set
            {
                if (_showName != value)
                {
                    _showName = value;
                    OnPropertyChanged("ShowName");
                }
                return;
            }
        }
        /// <summary>
        /// 信号名
        /// </summary>
        public string ChannelName
        {
            get
            {
                return _channelName;
            }
            set
            {

                if (_channelName != value)
                {
                    _channelName = value;
                    OnPropertyChanged("ChannelName");
                }
                return;
            }
        }
        /// <summary>
        /// 信号类型
        /// </summary>
        public string SignalDetail
        {
            get
            {
                return _signalDetail;
            }
            set
            {

                if (_signalDetail != value)
                {
                    _signalDetail = value;
                    OnPropertyChanged("SignalDetail");
                }
                return;
            }
        }

        /// <summary>
        /// 单位
        /// </summary>      
        public string DataUnit
        {
            get
            {
                return _DataUnit;
            }

            set
            {
                // Unlike most setters here, this one raises PropertyChanged even when the unit is
                // unchanged, so every RefreshParam call notifies it.
                _DataUnit = value;
                OnPropertyChanged("DataUnit");

            }

        }

        /// <summary>
        /// IO开入开出的数据类型0V  1高点平  2低电平
        /// </summary>
        public int DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                if (_dataType != value)
                {
                    _dataType = value;
                    OnPropertyChanged("DataType");

                }

            }


        }

        /// <summary>
        /// IO 行号
        /// </summary>
        public int DataIndex
        {
            get
            {

                return _dataIndex;
            }
            set
            {

                if (_dataIndex != value)
                {
                    _dataIndex = value;
                    OnPropertyChanged("DataIndex");
                }
                return;
            }
        }
        /// <summary>
        /// 信号类型
        /// </summary>
        public int SignalType
        {

            get
            {
                return _SignalType;
            }
            set
            {
                if (_SignalType != value)
                {
                    _SignalType = value;
                    OnPropertyChanged("SignalType");
                }
                return;
            }
        }

        /// <summary>
        /// 信号通道
        /// </summary>
        public string SignalSerial
        {
            get
            {
                return _SignalSerial;
            }
            set
            {
                if (_SignalSerial != value)
                {
                    _SignalSerial = value;
                    OnPropertyChanged("SignalSerial");
                }
                return;
            }
        }
        /// <summary>
        /// 触发方式
        /// </summary>
        public int Trigmode
        {
            get
            {

                return _trigmode;
            }
            set
            {
                if (_trigmode != value)
                {
                    _trigmode = value;
                    OnPropertyChanged("Trigmode");

                }

                return;
            }
        }
        /// <summary>
        /// 保持时间
        /// </summary>
        public float KeepTime
        {
            get
            {
                return _KeepTime;
            }
            set
            {
                if (_KeepTime != value)
                {
                    _KeepTime = value;
                    OnPropertyChanged("KeepTime");

                }

                return;
            }
        }
        /// <summary>
        /// 触发水平
        /// </summary>
        public float TriggerLevel
        {
            get
            {
                return _TriggerLevel;
            }
            set
            {
                if (_TriggerLevel != value)
                {
                    _TriggerLevel = value;
                    OnPropertyChanged("TriggerLevel");

                }
                return;
            }
        }
        /// <summary>
        /// 开入类型
        /// </summary>
        public int InputType
        {
            get
            {
                return _inputType;
            }
            set
            {
                if (_inputType != value)
                {
                    _inputType = value;
                    OnPropertyChanged("InputType");

                }

            }
        }
        /// <summary>
        /// 开出类型
        /// </summary>
        public int OutputType
        {
            get
            {
                return _outputType;
            }
            set
            {
                if (_outputType != value)
                {
                    _outputType = value;
                    OnPropertyChanged("OutputType");
                }
            }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public float MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                // Accepted only when the value differs and lies strictly above the current
                // minimum; otherwise it is silently dropped. With minimum 5, setting 5 or 3 leaves
                // the maximum as it was, so the range can never become empty or reversed. Both
                // names are raised so a bound pair of inputs re-reads together.
                if (_maxValue != value && MinValue < value)
                {
                    _maxValue = value;
                    OnPropertyChanged("MaxValue");
                    OnPropertyChanged("MinValue");
                }

            }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public float MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                // Mirror of the MaxValue rule: the minimum must be strictly below the current
                // maximum, so with maximum 10 a value of 10 or 12 is ignored.
                if (_minValue != value && value < MaxValue)
                {

                    _minValue = value;
                    OnPropertyChanged("MinValue");
                    OnPropertyChanged("MaxValue");

                }
                return;
            }
        }

        /// <summary>
        /// 实时值
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Always notifies, even for an unchanged reading, so each live update reaches the
                // binding.
                _value = value;
                OnPropertyChanged("Value");

            }
        }
        /// <summary>
        /// 动作控制
        /// </summary>
        public int DWCtrlStatus
        {
            get
            {
                return _DWCtrlStatus;
            }
            set
            {
                // Holds 1 or 0 after RefreshParam; for inputs it also picks the ChnType text
                // there, and ModifyOutTrigParam stores it as true only when it equals 1.
                if (_DWCtrlStatus != value)
                {
                    _DWCtrlStatus = value;
                    OnPropertyChanged("DWCtrlStatus");
                }
            }
        }
        /// <summary>
        /// 开入/出
        /// </summary>
        public string ChnType
        {
            get
            {
                return _channelType;
            }
            set
            {
                if (_channelType != value)
                {
                    _channelType = value;
                    OnPropertyChanged("ChnType");
                }
                return;
            }
        }

        /// <summary>
        /// 通道
        /// </summary>
        public int ChannelID
        {
            get
            {
                return _channelID;
            }
            set
            {
                if (_channelID != value)
                {
                    _channelID = value;
                    OnPropertyChanged("ChannelID");

                }
                return;
            }
        }

        /// <summary>
        /// 是否可以修改开出开出参数
        /// </summary>
        public bool IsCanModifyParam
        {
            get
            {
                return _IsCanModifyParam;
            }
            set
            {

                if (_IsCanModifyParam != value)
                {

                    _IsCanModifyParam = value;

                    OnPropertyChanged("IsCanModifyParam");

                }
            }
        }
        #endregion


        #region 静态方法
        /// <summary>
        /// 初始化界面显示信号，包括开入开出用于frmIO界面
        /// </summary>
        static public WPFParam CreateWPFChannel(IMainController iMainController,
                                                            Channel.HardChannel hard,//初始化界面显示信号的硬件信号量
                                                            Algorithm.Signal signal,//初始化界面显示信号的软件信号量
                                                            Algorithm.Group group)//初始化界面显示信号的父算法
        {
            // 判断界面是否可以修改开出开出参数：允许修改界面开出参数 且 通道未闭锁
            bool canModify = iMainController.IsCSCanModifyParam() && !iMainController.IsChannelLock();

            // The signal is expected to be an IOBaseSignal, since ShowName and IsOutput are both
            // read through that type.
            Algorithm.IOBaseSignal ioSignal = signal as Algorithm.IOBaseSignal;

            // Initializer assignments run in the order written and go through the setters, but no
            // handler can be attached yet, so they only store values. These defaults last unless
            // RefreshParam finds a trigger entry. ID is one-based and pads the channel part to two
            // digits: machine 0, channel 4 gives "1-05"; machine 2, channel 11 gives "3-12".
            var paraIO = new WPFParam()
            {

                m_MainController = iMainController,
                //硬软件信号量赋值
                Signal = signal,
                m_HardChannel = hard,
                //开入开出IO界面 ID显示 用于通讯
                ID = string.Format((hard.m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}"
                , (hard.m_nMachineID + 1), (hard.m_nMacChnID + 1)),
                m_Group = group,
                DataType = 0,
                KeepTime = 1000f,
                TriggerLevel = 2.5f,
                IsCanModifyParam = canModify,
                //判断是IO输入还是输出
                IsOutput = (signal as Algorithm.IOBaseSignal).IsOutSignal(),
                DataIndex = signal.GetDataIndex(),
                //开出IO默认的触发方式为边沿
                Trigmode = 0,
                //开出IO默认的保持输出为单次，开入IO默认的为0
                OutputType = 1,
                //动作控制默认为有效
                DWCtrlStatus = 1,
                //信号状态默认为有效
                SignalStatus = 1,
                ShowName = ioSignal.GetShowName(),
                ChannelID = signal.GetMacChnID()
            };


            //刷新显示数据
            paraIO.RefreshParam();

            // RefreshParam has already run, so the returned object reflects the hardware trigger
            // entry when one exists.
            return paraIO;
        }
        #endregion

        /// <summary>
        /// Can be called again to pull current values from Signal and m_HardChannel; setters notify
        /// only where a value changed, apart from DataUnit.
        /// </summary>
        public void RefreshParam()
        {   
            SignalDetail = Signal.GetSignalDetail();//信号类型
            DataUnit = Signal.GetUnit();//单位 
            ChannelName = Signal.GetName();//信号名

            int nSignalColor = Signal.GetColor();
            // FromArgb(int) splits the integer as 0xAARRGGBB, so 0xFFFF0000 gives alpha 255, red
            // 255, green 0, blue 0; those bytes are then copied into a WPF colour. A zero top byte
            // yields a fully transparent colour.
            System.Drawing.Color drawColor = System.Drawing.Color.FromArgb(nSignalColor);
            Color = System.Windows.Media.Color.FromArgb(drawColor.A, drawColor.R, drawColor.G, drawColor.B);

            // The maximum must be assigned before the minimum because each setter checks against
            // the other. For example, going from 0..10 to 20..30, max 30 passes (0 < 30) and then
            // min 20 passes (20 < 30). Setting the minimum first would drop 20, since it is not
            // below 10. Going to a range below the old one, the first maximum is refused, so it is
            // set once more after the minimum.
            MaxValue = (float)Signal.GetMaxCoordValue();//最大值
            MinValue = (float)Signal.GetMinCoordValue();//最小值
            MaxValue = (float)Signal.GetMaxCoordValue();


            // 硬件信号量获取开入开出参数
            var ioChnParam = m_HardChannel.m_MeasureInfo as Channel.IOChnParam;

            // Takes the first trigger entry whose m_nOutIndex equals the signal's data index. The
            // field is not cleared first, so on a repeat call with no match the entry found
            // earlier stays in place.
            foreach (var trigParam in ioChnParam.m_TrigParam)
            {
                if (trigParam.m_nOutIndex == Signal.GetDataIndex())
                {
                    m_OutTrigParam = trigParam;//开出参数                        
                    break;
                }
            }

            // Without a match, the defaults from CreateWPFChannel remain. Only the first alarm
            // entry supplies signal type, serial, trigger level and channel ID.
            if (null != m_OutTrigParam)
            {
                DataType = m_OutTrigParam.m_nDataType;//dowBin情况下的数据类型
                SignalType = m_OutTrigParam.m_lstAlarmInfo[0].m_nSignalType;//信号类型
                SignalSerial = m_OutTrigParam.m_lstAlarmInfo[0].m_SignalSerial; //信号通道                    
                KeepTime = m_OutTrigParam.m_fltKeepTime;//保持时间
                TriggerLevel = m_OutTrigParam.m_lstAlarmInfo[0].m_fltTriggerLevel;//触发水平 
                Trigmode = m_OutTrigParam.m_nTrigMode;////开入的保持方式 0 1
                // A set single-shot flag maps to 1 and a cleared one to 0, the same mapping
                // ModifyOutTrigParam reverses.
                OutputType = (m_OutTrigParam.m_bTrigOutOne ? 1 : 0);//开出的保持方式  
                DWCtrlStatus = m_OutTrigParam.m_DWCtrlStatus ? 1 : 0;
                SignalStatus = m_OutTrigParam.m_bUsed ? 1 : 0;
                ChannelID = m_OutTrigParam.m_lstAlarmInfo[0].m_nChannelID;

                IsAlarmResponse = m_OutTrigParam.m_bAlarmRespone;
            }
            IsIOOutTrigByMac = (ioChnParam.m_nIOOutTrigByMac == 1);

            // Only inputs get a ChnType text, chosen by DWCtrlStatus: 0 picks text 38591, any
            // other value picks 38592.
            if (!IsOutput)
            {
                ChnType = DWCtrlStatus == 0 ?ObdeVio.MultiLanguage.GetText(38591)
                                                                 : ObdeVio.MultiLanguage.GetText(38592);
            }

        }

        #region 修改开出参数 保存最新参数变动到硬件信号量 IO
         
        /// <summary>
        /// 修改开出参数
        /// </summary>
        public void ModifyOutTrigParam(ParamType type,bool IsIOSignal = false)
        {
            ParamType paType = type;
            // Writes a single wrapper property back into m_OutTrigParam, the reverse of
            // RefreshParam, so it relies on RefreshParam having found a trigger entry first. Types
            // not listed fall to default and change nothing.
            switch (paType)
            {
                case ParamType.DataType:
                    // Data type and trigger mode go through the entry's setter methods rather than
                    // direct field writes.
                    m_OutTrigParam.SetDataType(DataType);
                    break;
                case ParamType.SignalType:
                    m_OutTrigParam.m_lstAlarmInfo[0].m_nSignalType = SignalType;
                    break;
                case ParamType.SignalSerial:
                    m_OutTrigParam.m_lstAlarmInfo[0].m_SignalSerial = SignalSerial;
                    break;
                case ParamType.KeepTime:
                    m_OutTrigParam.m_fltKeepTime = KeepTime;
                    break;
                case ParamType.TriggerLevel:
                    // When IsIOSignal is true the stored trigger level is taken from InputType,
                    // converted from int to float, instead of TriggerLevel; for example InputType
                    // 1 is stored as 1.0.
                    if(IsIOSignal)
                    {
                        m_OutTrigParam.m_lstAlarmInfo[0].m_fltTriggerLevel = InputType;
                    }
                    else
                    {
                        m_OutTrigParam.m_lstAlarmInfo[0].m_fltTriggerLevel = TriggerLevel;
                    }
                    break;
                case ParamType.TrigMode:
                    m_OutTrigParam.SetTrigMode(Trigmode);
                    break;
                case ParamType.OutputType:
                    // Integer flags become booleans by comparing with 1, so any value other than
                    // 1, such as 2 or -1, stores false; the same holds for the next two cases.
                    m_OutTrigParam.m_bTrigOutOne = (OutputType == 1);
                    break;
                case ParamType.DWCtrlStatus:
                    m_OutTrigParam.m_DWCtrlStatus = (DWCtrlStatus == 1);
                    break;
                case ParamType.SignalStatus:
                    m_OutTrigParam.m_bUsed = (SignalStatus == 1);
                    break;
                case ParamType.ChannelID:
                    m_OutTrigParam.m_lstAlarmInfo[0].m_nChannelID = ChannelID;
                    break;
                case ParamType.IsAlarmResponse:
                    m_OutTrigParam.m_bAlarmRespone = IsAlarmResponse;
                    break;
                default:
                    break;

            }
        }
        #endregion

        #region clone
        /// <summary>
        /// MemberwiseClone copies fields only: Signal, m_HardChannel, m_Group and m_OutTrigParam
        /// are shared with the original, so ModifyOutTrigParam on the copy changes the same trigger
        /// entry. The PropertyChanged handler list is copied too, so existing subscribers also hear
        /// the copy's changes, with the copy as sender.
        /// </summary>
        public WPFParam Clone()
        {
            //浅拷贝返回一个新对象。
            var wpfparam = MemberwiseClone() as WPFParam; 
            return wpfparam;
        }
        #endregion

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性改变
        /// </summary>
        /// <param name="name">属性名</param>
        private void OnPropertyChanged(string name)
        {
            //如果绑定了事件
            if (PropertyChanged != null)
            {
                //触发事件
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
