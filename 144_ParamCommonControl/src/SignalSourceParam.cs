/*
 * Holds the editable parameters of one signal source for WPF binding: waveform type, amplitude,
 * phase, frequencies, sweep settings, rise and fall times, feedback and the A/B pair. Most setters
 * raise PropertyChanged. The *Tip properties return localized text from MultiLanguage, chosen by
 * WareType, SweptType, the hardware channel's instrument type and m_nAnalogSignalChnVersion.
 * Setters of those driving values raise the matching tip names so the labels refresh. The
 * StartFrequency/EndFrequency and LowFreq/HighFreq pairs refuse values that would invert their
 * range unless IsInit is true. Static helpers map a TextBox event sender back to its bound
 * instance and its text, and round a float by property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using Display;

namespace ParamCommonControl
{
    public class SignalSourceParam : INotifyPropertyChanged
    {
        /// <summary>
        /// While true, the setters of StartFrequency, EndFrequency, LowFreq and HighFreq accept any
        /// value. While false, they keep the old value whenever the new one would make the lower
        /// bound reach or pass the upper. Setting this flag raises no notification.
        /// </summary>
        private bool _IsInit = false;
        public bool IsInit
        {
            get
            {
                return _IsInit;
            }
            set
            {
                this._IsInit = value;
            }
        }
        public ChannelGroup m_ChannelGroup;
        /// <summary>
        /// 硬件控制对象
        /// </summary>
        public IHardWareCtrl m_HardWareUser { get; set; }
        /// <summary>
        /// 数据控制
        /// </summary>
        public HardChannel m_HardChannel { get; set; }
        /// <summary>
        /// 数据控制
        /// </summary>
        public Signal Signal { get; set; }
        public bool IsAll { get; set; }
        /// <summary>
        /// 参数选择之前的通道号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 记录之前的通道状态
        /// </summary>
        public Channel_Key CurrentInfo { get; set; }
        /// <summary>
        /// 波形类型List
        /// </summary>
        public List<string> ChannelTypeList { get; set; }
        /// <summary>
        /// 扫频方式下拉框数据
        /// </summary>
        public List<string> SweptWayList { get; set; }

        public List<WPFCustomChannel> WPFChannelList { get; set; }


        private string sweptUnit = null;
        /// <summary>
        /// 扫频速率单位
        /// </summary>
        public string SweptUnit
        {
            // Derived from StrSweptType: "Hz/s" when it equals LINE, otherwise "oct/min",
            // including when StrSweptType is null. The change for this name is raised by
            // StrSweptType's setter.
            get
            {
                if (LINE.Equals(StrSweptType))
                {
                    return "Hz/s";
                }
                else
                {
                    return "oct/min";
                }
            }
            set
            {
                sweptUnit = value;
            }
        }

        /// <summary>
        /// Selects the text of FrequencyTip, StartFrequencyTip and EndFrequencyTip. Values 0, 1 and
        /// 2 each have their own label, and any other value falls to a shared default. As a plain
        /// field, changing it raises no notification.
        /// </summary>
        public int m_nAnalogSignalChnVersion = 0;

        private string _strSweptType = null;
        /// <summary>
        /// 扫频方式（线性）
        /// </summary>
        public string StrSweptType
        {
            get
            {
                return _strSweptType;
            }
            // Work is done only on a real change. SweptType comes from comparing the new text with
            // LINE: equal gives 0, and anything else, null included, gives 1. SweptUnit and
            // SweptRateTip are raised as well because both read these values; SweptType raises its
            // own change through its setter.
            set
            {
                if (_strSweptType != value)
                {
                    _strSweptType = value;
                    if (_strSweptType == LINE)
                    {
                        SweptType = 0;
                    }
                    else
                    {
                        SweptType = 1;
                    }
                    OnPropertyChanged("SweptUnit");
                    OnPropertyChanged("StrSweptType");
                    OnPropertyChanged("SweptRateTip");
                }
            }
        }

        /// <summary>
        /// 波形类型（正弦波）
        /// </summary>
        private int _wareType;
        public int WareType
        {
            get
            {
                return _wareType;
            }
            // On a real change this also raises every tip whose text reads WareType, so their
            // labels follow the waveform. FrequencyTip, PhasicTip, UpTimeTip and DownTimeTip do
            // not read WareType and are not raised.
            set
            {
                if (_wareType != value)
                {
                    _wareType = value;
                    OnPropertyChanged("WareType");
                    OnPropertyChanged("BreadthTip");
                    OnPropertyChanged("HoldSpaceTip");
                    OnPropertyChanged("PeriodTip");
                    OnPropertyChanged("StartFrequencyTip");
                    OnPropertyChanged("EndFrequencyTip");
                }
            }
        }

        private string _channelType = null;
        /// <summary>
        /// 变量类型 xls-100
        /// </summary>
        public string ChannelType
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
                    OnPropertyChanged("ChannelType");
                }
            }
        }

        private float _breadth;
        /// <summary>
        /// 幅值(0.000)
        /// </summary>
        public float Breadth
        {
            get
            {
                return _breadth;
            }
            // The change is raised even when the value is equal, so bound targets re-read it on
            // every assignment. Phasic, HoldSpace, Frequency, SweptRate and Period follow the same
            // pattern.
            set
            {
                if (_breadth != value)
                {
                    _breadth = value;
                }
                OnPropertyChanged("Breadth");
            }
        }

        private float _phasic;
        /// <summary>
        /// 相位(0.000)
        /// </summary>
        public float Phasic
        {
            get
            {
                return _phasic;
            }
            set
            {
                if (_phasic != value)
                {
                    _phasic = value;
                }
                OnPropertyChanged("Phasic");
            }
        }

        /// <summary>
        /// 上下升降时间(0.0/0.00/0.000)
        /// </summary>
        public List<string> UpDownTimeList { get; set; }

        private float _holdSpace;
        /// <summary>
        /// 保持宽度1.0
        /// </summary>
        public float HoldSpace
        {
            get
            {
                return _holdSpace;
            }
            set
            {
                if (_holdSpace != value)
                {
                    _holdSpace = value;
                }
                OnPropertyChanged("HoldSpace");
            }
        }

        private float _frequency;
        /// <summary>
        /// 频率
        /// </summary>
        public float Frequency
        {
            get
            {
                return _frequency;
            }
            // Not checked against StartFrequency or EndFrequency; only those two and
            // LowFreq/HighFreq enforce an order.
            set
            {
                if (_frequency != value)
                {
                    _frequency = value;
                }
                OnPropertyChanged("Frequency");
            }
        }

        private float _StartFrequency;
        public float StartFrequency
        {
            get
            {
                return _StartFrequency;
            }
            // Unless WareType is RANDOM_TYPE or IsInit is true, a start at or above the current
            // end is dropped, and the old start is stored again. The change is still raised, so
            // the bound box shows the kept value. Example: with end 100, setting 150 or 100 keeps
            // the old start, while 80 is stored.
            set
            {
                if (WareType != (int)CHANNEL_SIGNAL_TYPE.RANDOM_TYPE && !IsInit && _EndFrequency <= value)
                {
                    value = _StartFrequency;
                }
                _StartFrequency = value;
                this.OnPropertyChanged("StartFrequency");
            }
        }
        private float _EndFrequency;
        /// <summary>
        /// 终止频率
        /// </summary>
        public float EndFrequency
        {
            get
            {
                return _EndFrequency;
            }
            // Mirror of StartFrequency: an end at or below the current start keeps the old end. To
            // move both bounds past each other while IsInit is false, assign them in an order that
            // keeps start below end at every step. Example: to go from 10–100 to 200–500, set the
            // end to 500 first, then the start to 200; doing it the other way round rejects the
            // start.
            set
            {
                if (WareType != (int)CHANNEL_SIGNAL_TYPE.RANDOM_TYPE && !IsInit && _StartFrequency >= value)
                {
                    value = _EndFrequency;
                }
                _EndFrequency = value;
                this.OnPropertyChanged("EndFrequency");
            }
        }

        private float _sweptRate;
        /// <summary>
        /// 扫频速率
        /// </summary>
        public float SweptRate
        {
            get
            {
                return _sweptRate;
            }
            set
            {
                if (_sweptRate != value)
                {
                    _sweptRate = value;
                }
                OnPropertyChanged("SweptRate");
            }
        }
        private bool _isUseSweptTime;
        /// <summary>
        /// 是否使用扫频时间
        /// </summary>
        public bool IsUseSweptTime
        {
            get
            {
                return _isUseSweptTime;
            }
            set
            {
                if (_isUseSweptTime != value)
                {
                    _isUseSweptTime = value;
                    OnPropertyChanged("IsUseSweptTime");
                }
            }
        }

        private float _sweptTime;
        /// <summary>
        /// 扫频时间
        /// </summary>
        public float SweptTime
        {
            get
            {
                return _sweptTime;
            }
            // Zero and negative values are not stored. When they differ from the current value,
            // the change is still raised, so the bound control re-reads the kept time. Example:
            // with current 10, setting -5 leaves 10 and notifies, and setting 10 again does
            // nothing.
            set
            {
                if (_sweptTime != value)
                {
                    if (value > 0)//小于0的直接不理会
                    {
                        _sweptTime = value;
                    }
                    OnPropertyChanged("SweptTime");
                }
            }
        }
        private int _sweptType;
        /// <summary>
        /// 扫频速率类型(线性，指数)，用于保存参数和新增复制参数用的,0为线性，1为指数
        /// </summary>
        public int SweptType
        {
            get
            {
                return _sweptType;
            }
            // StrSweptType's setter writes this as 0 when its text equals LINE and 1 otherwise.
            // Setting it directly leaves StrSweptType unchanged and raises neither SweptUnit nor
            // SweptRateTip, although SweptRateTip reads this value.
            set
            {
                if (_sweptType != value)
                {
                    _sweptType = value;
                    OnPropertyChanged("SweptType");
                }
            }
        }

        private float _period;
        /// <summary>
        /// 周期
        /// </summary>
        public float Period
        {
            get
            {
                return _period;
            }
            set
            {
                if (_period != value)
                {
                    _period = value;
                }
                OnPropertyChanged("Period");
            }
        }
        /// <summary>
        /// 运行序列号
        /// </summary>
        private string _RunSerialNum = null;
        /// <summary>
        /// 运行序列号
        /// </summary>
        public string RunSerialNum
        {
            get
            {
                return _RunSerialNum;
            }
            set
            {
                if (_RunSerialNum != value)
                {
                    _RunSerialNum = value;
                    OnPropertyChanged("RunSerialNum");
                }
            }
        }
        /// <summary>
        /// 信号编号
        /// </summary>
        private string _SignalSerialNum = null;
        /// <summary>
        /// 信号编号
        /// </summary>
        public string SignalSerialNum
        {
            get
            {
                return _SignalSerialNum;
            }
            set
            {
                if (_SignalSerialNum != value)
                {
                    _SignalSerialNum = value;
                    OnPropertyChanged("SignalSerialNum");
                }
            }
        }

        private float _upTime;
        /// <summary>
        /// 上升时间
        /// </summary>
        public float UpTime
        {
            get
            {
                return _upTime;
            }
            set
            {
                if (_upTime != value)
                {
                    _upTime = value;
                    OnPropertyChanged("UpTime");
                }
            }
        }

        private float _downTime;
        /// <summary>
        /// 下降时间
        /// </summary>
        public float DownTime
        {
            get
            {
                return _downTime;
            }
            set
            {
                if (_downTime != value)
                {
                    _downTime = value;
                    OnPropertyChanged("DownTime");
                }
            }
        }
        /// <summary>
        /// Built once per instance by splitting a localized text on commas. There is no setter, so
        /// callers can only change this list in place.
        /// </summary>
        private List<string> upTimeList = ObdeVio.MultiLanguage.GetText(7655).Split(',').ToList();
        /// <summary>
        /// 上升下降时间列表
        /// </summary>
        public List<string> UpTimeList
        {
            get
            {
                return upTimeList;
            }
        }
        private bool _isAllowChangeFreq;
        /// <summary>
        /// 是否开启变频
        /// </summary>
        public bool IsAllowChangeFreq
        {
            get
            {
                return _isAllowChangeFreq;
            }
            set
            {
                if (_isAllowChangeFreq != value)
                {
                    _isAllowChangeFreq = value;
                    OnPropertyChanged("IsAllowChangeFreq");
                }
            }
        }

        private float _LowFreq;
        /// <summary>
        ///  低频
        /// </summary>
        public float LowFreq
        {
            get
            {
                return _LowFreq;
            }
            // Same rule as StartFrequency, but applied for every waveform type. While IsInit is
            // false, a low at or above HighFreq keeps the old low, and the change is raised either
            // way.
            set
            {
                if (!IsInit && _HighFreq <= value)
                {
                    value = _LowFreq;
                }
                _LowFreq = value;
                this.OnPropertyChanged("LowFreq");
            }
        }

        private float _HighFreq;
        /// <summary>
        /// 高频
        /// </summary>
        public float HighFreq
        {
            get
            {
                return _HighFreq;
            }
            // While IsInit is false, a high at or below LowFreq keeps the old high. Example: with
            // low 5, setting the high to 5 keeps the old high, and setting it to 6 stores 6.
            set
            {
                if (!IsInit && _LowFreq >= value)
                {
                    value = _HighFreq;
                }
                _HighFreq = value;
                this.OnPropertyChanged("HighFreq");
            }
        }

        private int _signalStatus;
        /// <summary>
        /// 信号显示状态
        /// </summary>
        public int SignalStatus
        {
            get
            {
                return _signalStatus;
            }
            // SignalStatus, IsChecked, IsSave, FeedBack, RefChannel, RefValue, RefRange, A and B
            // raise their change on every assignment, whether the value differs or not.
            set
            {
                _signalStatus = value;
                OnPropertyChanged("SignalStatus");
            }
        }

        private bool _isChecked;
        /// <summary>
        /// 是否选中改变状态
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        private bool _isSave;
        /// <summary>
        /// 是否存盘
        /// </summary>
        public bool IsSave
        {
            get
            {
                return this._isSave;
            }
            set
            {
                this._isSave = value;
                this.OnPropertyChanged("IsSave");
            }
        }
        private Color _color;
        /// <summary>
        /// '显示颜色的(A...)'维护。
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

        public string _channelName = null;
        /// <summary>
        /// 通道名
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
            }
        }

        /// <summary>
        /// 信号明细
        /// </summary>
        private string _signalDetail = null;
        public string SignalDetail
        {
            get
            {
                return _signalDetail;
            }
            // On a real change the text is also pushed to the attached Signal through
            // SetSignalDetail. With no Signal attached, only this property holds it. Assigning the
            // same text skips both the push and the notification.
            set
            {
                if (_signalDetail != value)
                {
                    _signalDetail = value;

                    if (Signal != null)
                    {
                        Signal.SetSignalDetail(_signalDetail);
                    }
                    OnPropertyChanged("SignalDetail");
                }
            }
        }

        private string _measureTypep = null;
        /// <summary>
        /// 测量类型
        /// </summary>
        public string MeasureType
        {
            get
            {
                return _measureTypep;
            }
            set
            {
                if (_measureTypep != value)
                {
                    _measureTypep = value;
                    OnPropertyChanged("MeasureType");
                }
            }
        }

        /// <summary>
        /// 上升时间
        /// </summary>
        public string UpTimeTip
        {
            // UpTimeTip, DownTimeTip and PhasicTip return fixed localized labels that read no
            // state, so no setter needs to raise them.
            get
            {
                return ObdeVio.MultiLanguage.GetText(7649);
            }
        }

        /// <summary>
        /// 下降时间
        /// </summary>
        public string DownTimeTip
        {
            get
            {
                return ObdeVio.MultiLanguage.GetText(7650);
            }
        }

        /// <summary>
        /// 幅值提示
        /// </summary>
        public string BreadthTip
        {
            // Chooses among four localized labels with two tests: whether the hardware channel's
            // instrument type is ZCF_ELECTRO_DYNAMIC, and whether WareType is STEP_TYPE.
            // m_HardChannel is dereferenced on every read, so it must be assigned before a binding
            // reads this. WareType's setter raises this name.
            get
            {
                string breadthTip = "";
                if (m_HardChannel.m_nInstrumentType == (int)ZCF_WarmType.ZCF_ELECTRO_DYNAMIC)
                {
                    if (WareType == (int)CHANNEL_SIGNAL_TYPE.STEP_TYPE)
                    {
                        breadthTip = ObdeVio.MultiLanguage.GetText(7656);//阶跃值
                    }
                    else
                    {
                        breadthTip = ObdeVio.MultiLanguage.GetText(7657);//目标峰值
                    }
                }
                else
                {
                    if (WareType == (int)CHANNEL_SIGNAL_TYPE.STEP_TYPE)
                    {
                        breadthTip = ObdeVio.MultiLanguage.GetText(7634);//阶跃
                    }
                    else
                    {
                        breadthTip = ObdeVio.MultiLanguage.GetText(7635);//幅值
                    }
                }
                return breadthTip;
            }
        }

        /// <summary>
        /// 保持宽度提示
        /// </summary>
        public string HoldSpaceTip
        {
            // Only TOGGLE_TYPE, WAVE_TRAIN and BURST_RANDOM have a label here; every other
            // waveform gets an empty string.
            get
            {
                string holdSpaceTip = "";
                if (WareType == (int)CHANNEL_SIGNAL_TYPE.TOGGLE_TYPE)
                {
                    holdSpaceTip = ObdeVio.MultiLanguage.GetText(7636);//保持宽度
                }
                else if (WareType == (int)CHANNEL_SIGNAL_TYPE.WAVE_TRAIN)
                {
                    holdSpaceTip = ObdeVio.MultiLanguage.GetText(7637);//间隔
                }
                else if (WareType == (int)CHANNEL_SIGNAL_TYPE.BURST_RANDOM)
                {
                    holdSpaceTip = ObdeVio.MultiLanguage.GetText(7638);//波列间隔
                }

                return holdSpaceTip;
            }
        }
        /// <summary>
        /// 扫频速率提示
        /// </summary>
        public string SweptRateTip
        {
            // Labels by SweptType: 0 and 1 each have a text, and any other value gives an empty
            // string.
            get
            {
                string sweptRateTip = "";
                if (SweptType == 0)
                {
                    sweptRateTip = ObdeVio.MultiLanguage.GetText(7639);//线性
                }
                else if (SweptType == 1)
                {
                    sweptRateTip = ObdeVio.MultiLanguage.GetText(7640);//指数
                }

                return sweptRateTip;
            }
        }
        /// <summary>
        /// 相位提示
        /// </summary>
        public string PhasicTip
        {
            get
            {
                return ObdeVio.MultiLanguage.GetText(7641);
            }
        }
        /// <summary>
        /// 周期提示
        /// </summary>
        public string PeriodTip
        {
            // DIVERGENT_SINE gets its own label, and every other waveform shares the second one.
            get
            {
                if (WareType == (int)CHANNEL_SIGNAL_TYPE.DIVERGENT_SINE)
                {
                    return ObdeVio.MultiLanguage.GetText(7651);
                }
                else
                {
                    return ObdeVio.MultiLanguage.GetText(7642);
                }
            }
        }
        /// <summary>
        /// 频率
        /// </summary>
        public string FrequencyTip
        {
            // Picks a label by m_nAnalogSignalChnVersion: 0, 1 and 2 each map to a text, and any
            // other value, negatives included, falls to the last one. Nothing in this class raises
            // this name.
            get
            {
                if (m_nAnalogSignalChnVersion == 0)
                {
                    return ObdeVio.MultiLanguage.GetText(7643);
                }
                else if (m_nAnalogSignalChnVersion == 1)
                {
                    return ObdeVio.MultiLanguage.GetText(7644);
                }
                else if (m_nAnalogSignalChnVersion == 2)
                {
                    return ObdeVio.MultiLanguage.GetText(7658);//f0
                }
                else
                {
                    return ObdeVio.MultiLanguage.GetText(7645);
                }
            }
        }
        /// <summary>
        /// 起始频率
        /// </summary>
        public string StartFrequencyTip
        {
            // RANDOM_TYPE is checked before the version and gets its own label; otherwise the
            // choice matches FrequencyTip.
            get
            {
                if (WareType == (int)CHANNEL_SIGNAL_TYPE.RANDOM_TYPE)
                {
                    return ObdeVio.MultiLanguage.GetText(7652);
                }
                else if (m_nAnalogSignalChnVersion == 0)
                {
                    return ObdeVio.MultiLanguage.GetText(7643);
                }
                else if (m_nAnalogSignalChnVersion == 1)
                {
                    return ObdeVio.MultiLanguage.GetText(7644);
                }
                else if (m_nAnalogSignalChnVersion == 2)
                {
                    return ObdeVio.MultiLanguage.GetText(7658);//f0
                }
                else
                {
                    return ObdeVio.MultiLanguage.GetText(7645);
                }
            }
        }
        /// <summary>
        /// 终止频率
        /// </summary>
        public string EndFrequencyTip
        {
            // Uses the same selection as StartFrequencyTip, so start and end show the same label
            // for a given state.
            get
            {
                if (WareType == (int)CHANNEL_SIGNAL_TYPE.RANDOM_TYPE)
                {
                    return ObdeVio.MultiLanguage.GetText(7652);
                }
                else if (m_nAnalogSignalChnVersion == 0)
                {
                    return ObdeVio.MultiLanguage.GetText(7643);
                }
                else if (m_nAnalogSignalChnVersion == 1)
                {
                    return ObdeVio.MultiLanguage.GetText(7644);
                }
                else if (m_nAnalogSignalChnVersion == 2)
                {
                    return ObdeVio.MultiLanguage.GetText(7658);//f0
                }
                else
                {
                    return ObdeVio.MultiLanguage.GetText(7645);
                }
            }
        }

        /// <summary>
        /// 配置
        /// </summary>
        public string Setup { get; set; }

        private string _RunName = null;
        /// <summary>
        /// 运行名称
        /// </summary>
        public string RunName
        {
            get
            {
                return _RunName;
            }
            // An equal value returns early and skips both notifications. RunSerialAndSignalName is
            // raised too because it concatenates RunName.
            set
            {
                if (_RunName == value)
                {
                    return;
                }

                _RunName = value;
                OnPropertyChanged("RunName");
                OnPropertyChanged("RunSerialAndSignalName");
            }
        }

        private string _signalName = null;
        /// <summary>
        /// 信号名称
        /// </summary>
        public string SignalName
        {
            get
            {
                return _signalName;
            }
            // Also raises RunSerialAndSignalName, which embeds this name.
            set
            {
                if (_signalName != value)
                {
                    _signalName = value;
                    OnPropertyChanged("SignalName");
                    OnPropertyChanged("RunSerialAndSignalName");
                }
            }
        }

        public string RunSerialAndSignalName
        {
            // Joins RunName and SignalName with a backslash, and leaves the separator out when
            // SignalName is null or empty. Examples: "Run1" and "S2" give "Run1\S2"; "Run1" with
            // an empty name gives "Run1"; a null RunName with "S2" gives "\S2", since appending
            // null adds nothing.
            get
            {
                string tmpStr = "";
                tmpStr += this.RunName;
                if (!string.IsNullOrEmpty(SignalName))
                {
                    tmpStr += "\\" + this.SignalName;
                }
                return tmpStr;
            }
        }

        private bool _FeedBack;
        /// <summary>
        /// 反馈
        /// </summary>
        public bool FeedBack
        {
            get { return _FeedBack; }
            set
            {
                _FeedBack = value;
                OnPropertyChanged("FeedBack");
            }
        }

        private string _RefChannel;
        /// <summary>
        /// 反馈通道
        /// </summary>
        public string RefChannel
        {
            get { return _RefChannel; }
            set
            {
                _RefChannel = value;
                OnPropertyChanged("RefChannel");
            }
        }
        /// <summary>
        /// Created empty by the constructor, so it is not null unless a caller assigns null.
        /// </summary>
        public List<string> RefChannels { get; set; }

        private float _RefValue;
        /// <summary>
        /// 反馈值
        /// </summary>
        public float RefValue
        {
            get { return _RefValue; }
            set
            {
                _RefValue = value;
                OnPropertyChanged("RefValue");
            }
        }

        private float _RefRange;
        /// <summary>
        /// 反馈范围
        /// </summary>
        public float RefRange
        {
            get { return _RefRange; }
            set
            {
                _RefRange = value;
                OnPropertyChanged("RefRange");
            }
        }
        private bool _IsSweptDirectionVisible;
        public bool IsSweptDirectionVisible
        {
            get
            {
                return _IsSweptDirectionVisible;
            }
            set
            {
                if (_IsSweptDirectionVisible != value)
                {
                    _IsSweptDirectionVisible = value;
                    OnPropertyChanged("IsSweptDirectionVisible");
                }
            }
        }
        private string _SweptDirection;
        /// <summary>
        /// 扫频方向
        /// </summary>
        public string SweptDirection
        {
            get
            {
                return _SweptDirection;
            }
            set
            {
                if (_SweptDirection != value)
                {
                    _SweptDirection = value;
                    OnPropertyChanged("SweptDirection");
                }
            }
        }
        /// <summary>
        /// 扫频方向List
        /// </summary>
        public List<string> ListSweptDirection { get; set; }
        private float _A = 1.0f;
        /// <summary>
        /// A
        /// </summary>
        public float A {
            get { return _A; }
            set
            {
                this._A = value;
                this.OnPropertyChanged("A");
            }
        }

        private float _B = 0.0f;
        /// <summary>
        ///B
        /// </summary>
        public float B {
            get {
                return _B;
            }
            set
            {
                this._B = value;
                this.OnPropertyChanged("B");
            }
        }

        private WPFCustomChannel _CustomSignal;
        public WPFCustomChannel CustomSignal
        {
            get
            {
                return this._CustomSignal;
            }
            // Besides its own name, this raises B, so bindings on B re-read it when the custom
            // channel is replaced. The value of B is not changed here.
            set
            {
                this._CustomSignal = value;
                this.OnPropertyChanged("CustomSignal");
                this.OnPropertyChanged("B");
            }
        }
        private bool _IsCanModifyParam = true;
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

        /// <summary>
        /// Only RefChannels is created here. ChannelTypeList, SweptWayList, WPFChannelList,
        /// UpDownTimeList and ListSweptDirection stay null until a caller assigns them. _A and _B
        /// are written through their fields, so no PropertyChanged is raised during construction.
        /// </summary>
        public SignalSourceParam()
        {
            this.RefChannels = new List<string>();
            this._A = 1.0f;
            this._B = 0.0f;
        }
        /// <summary>
        /// Channel对象clone
        /// </summary>
        /// <param name="channel"></param>
        public void Clone(SignalSourceParam channel)
        {
            // Copies MeasureType through its setter, so a differing value raises MeasureType on
            // this instance; a null argument throws.
            this.MeasureType = channel.MeasureType;
        }
        /// <summary>
        /// 获得测量对象通过TextBox控件
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public static SignalSourceParam GetWPFChannel(object sender, out float fltVal, out bool isRightValue)
        {
            // The outputs start as 0 and false, so every return path leaves them defined. Returns
            // null when sender is not a TextBox; otherwise returns its DataContext as
            // SignalSourceParam, or null if it is another type. isRightValue is true only for
            // non-empty text that float.TryParse accepts under the current culture. Example:
            // "12.5" gives 12.5 and true, and "abc" gives 0 and false.
            fltVal = 0;
            SignalSourceParam id = null;
            isRightValue = false;
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            if (tb == null)
            {
                return id;
            }
            id = tb.DataContext as SignalSourceParam;
            string updateStr = tb.Text;

            if (!string.IsNullOrEmpty(updateStr) && float.TryParse(updateStr, out fltVal))
            {
                isRightValue = true;
            }
            return id;
        }
        /// <summary>
        /// 获得测量对象通过TextBox控件
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public static SignalSourceParam GetWPFChannel(object sender, out string str)
        {
            // Returns null without reading DataContext when sender is not a TextBox or its text is
            // null or empty, and str stays the empty string. Otherwise str receives the raw,
            // unparsed text and the DataContext is returned as SignalSourceParam.
            str = "";
            SignalSourceParam id = null;
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            if (tb == null)
            {
                return id;
            }
            string updateStr = tb.Text;
            if (string.IsNullOrEmpty(updateStr))
            {
                return id;
            }
            str = updateStr;
            id = tb.DataContext as SignalSourceParam;
            return id;
        }
        /// <summary>
        /// Read once, when the type is first used. StrSweptType and SweptUnit compare against it,
        /// so StrSweptType must hold exactly this text to select SweptType 0 and the "Hz/s" unit.
        /// </summary>
        public static string LINE = ObdeVio.MultiLanguage.GetText(1661);

        /// <summary>
        /// 将float转化为double类型，并且删减位数不是Frist等相关属性
        /// </summary>
        /// <param name="flt"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static double ToDouble(float flt, int count)
        {
            return ExtFun.ToDouble(ExtFun.ToStringEx(flt, count, "f"));
        }
        /// <summary>
        /// 通过属性名和值获取相应的float值
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="fltVal"></param>
        /// <returns></returns>
        public static double ToDoubleByPropertyName(string propertyName, float fltVal)
        {
            double doubleVal = 0;
            switch (propertyName)
            {
                case "HoldSpace"://保持宽度
                    doubleVal = ToDouble(fltVal, 1);
                    break;
                case "Period"://周期
                    doubleVal = ToDouble(fltVal, 3);
                    break;
                case "Frequency"://频率
                    doubleVal = ToDouble(fltVal, 2);
                    break;
                case "StartFrequency"://起始频率
                    doubleVal = ToDouble(fltVal, 2);
                    break;
                case "EndFrequency"://终止频率
                    doubleVal = ToDouble(fltVal, 2);
                    break;
                case "SweptRate"://扫频速率
                    doubleVal = ToDouble(fltVal, 2);
                    break;
                case "UpTime":
                case "DownTime":
                    doubleVal = ToDouble(fltVal, 3);
                    break;
                default:
                    break;
            }
            return doubleVal;
        }
        #region INotifyPropertyChanged 成员
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="name"></param>
        private void OnPropertyChanged(string name)
        {
            // Does nothing when no handler is subscribed; it is private, so only this class raises
            // changes.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
