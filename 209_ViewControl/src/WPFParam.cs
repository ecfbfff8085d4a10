/*
 * Wraps one hardware output channel's trigger settings as bindable properties for a WPF parameter
 * grid. CreateWPFChannel builds an instance with default values and then calls RefreshParam.
 * RefreshParam finds the channel's OutTrigParam entry whose output index matches the signal's data
 * index, and copies its fields into the properties. When the user edits a property,
 * ModifyOutTrigParam writes that one field back into the same OutTrigParam object, which lives
 * inside the HardChannel's measure info. ChangeChannelInfo then sends the HardChannel to the
 * hardware controller, so edits reach the device only after both calls.
 */
using Channel;
using Algorithm;
using Common;
using DisplayCommon;
using System.ComponentModel;
using ObdeVio;

namespace ViewControl
{
    public class WPFParam : INotifyPropertyChanged
    {
        /// <summary>
        /// 开出数据类型(DataType)：1为超限开出(同210的WaterPressChat)
        /// </summary>
        public enum enDataType
        {
            DT_BeyondRange = 1,
        }

        #region 成员变量
        /// <summary>
        /// Controller the instance was created with. ChangeChannelInfo uses it to reach the
        /// hardware layer.
        /// </summary>
        public IMainController m_MainController;
        #endregion

        #region 自带属性
        public HardChannel m_HardChannel { get; set; }
        public Signal Signal { get; set; }
        public bool IsOutput { get; set; }
        /// <summary>
        /// Parameterless so the object initializer in CreateWPFChannel and MemberwiseClone in Clone
        /// can build instances; every backing field starts at its type default except
        /// _IsCanModifyParam.
        /// </summary>
        public WPFParam()
        {

        }

        string _showName;
        public string ShowName
        {
            get { return _showName; }
            set
            {
                if (_showName != value)
                {
                    _showName = value;
                    OnPropertyChanged("ShowName");
                }
            }
        }

        string _channelName;
        public string ChannelName
        {
            get { return _channelName; }
            set
            {
                if (_channelName != value)
                {
                    _channelName = value;
                    OnPropertyChanged("ChannelName");
                }
            }
        }

        int _dataType;
        public int DataType
        {
            get { return _dataType; }
            set
            {
                if (_dataType != value)
                {
                    _dataType = value;
                    OnPropertyChanged("DataType");
                }
            }
        }

        int _dataIndex;
        public int DataIndex
        {
            get { return _dataIndex; }
            set
            {
                if (_dataIndex != value)
                {
                    _dataIndex = value;
                    OnPropertyChanged("DataIndex");
                }
            }
        }

        int _trigmode;
        public int Trigmode
        {
            get { return _trigmode; }
            set
            {
                if (_trigmode != value)
                {
                    _trigmode = value;
                    OnPropertyChanged("Trigmode");
                }
            }
        }

        float _KeepTime;
        public float KeepTime
        {
            get { return _KeepTime; }
            set
            {
                if (_KeepTime != value)
                {
                    _KeepTime = value;
                    OnPropertyChanged("KeepTime");
                }
            }
        }

        int _inputType;
        public int InputType
        {
            get { return _inputType; }
            set
            {
                if (_inputType != value)
                {
                    _inputType = value;
                    OnPropertyChanged("InputType");
                }
            }
        }

        int _outputType;
        public int OutputType
        {
            get { return _outputType; }
            set
            {
                if (_outputType != value)
                {
                    _outputType = value;
                    OnPropertyChanged("OutputType");
                }
            }
        }
        string _value;
        /// <summary>
        /// 掩码值
        /// </summary>
        public string Value
        {
            // Unlike the other setters, this one raises PropertyChanged on every assignment, even
            // when the new string equals the old one.
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        string _channelType;
        public string ChnType
        {
            get { return _channelType; }
            set
            {
                if (_channelType != value)
                {
                    _channelType = value;
                    OnPropertyChanged("ChnType");
                }
            }
        }

        private int _RefChn1;

        public int RefChn1
        {
            get { return _RefChn1; }
            set
            {
                if (_RefChn1 != value)
                {
                    _RefChn1 = value;
                    OnPropertyChanged("RefChn1");

                }
            }
        }

        private float _RefUpValue1;

        public float RefUpValue1
        {
            get { return _RefUpValue1; }
            set
            {
                if (_RefUpValue1 != value)
                {
                    _RefUpValue1 = value;
                    OnPropertyChanged("RefUpValue1");

                }
            }
        }

        private float _RefLowValue1;

        public float RefLowValue1
        {
            get { return _RefLowValue1; }
            set
            {
                if (_RefLowValue1 != value)
                {
                    _RefLowValue1 = value;
                    OnPropertyChanged("RefLowValue1");

                }
            }
        }

        private float _AlarmValue1;

        public float AlarmValue1
        {
            get { return _AlarmValue1; }
            set
            {
                if (_AlarmValue1 != value)
                {
                    _AlarmValue1 = value;
                    OnPropertyChanged("AlarmValue1");

                }
            }
        }

        private int _RefChn2;

        public int RefChn2
        {
            get { return _RefChn2; }
            set
            {
                if (_RefChn2 != value)
                {
                    _RefChn2 = value;
                    OnPropertyChanged("RefChn2");

                }
            }
        }

        private float _RefUpValue2;

        public float RefUpValue2
        {
            get { return _RefUpValue2; }
            set
            {
                if (_RefUpValue2 != value)
                {
                    _RefUpValue2 = value;
                    OnPropertyChanged("RefUpValue2");

                }
            }
        }

        private float _RefLowValue2;

        public float RefLowValue2
        {
            get { return _RefLowValue2; }
            set
            {
                if (_RefLowValue2 != value)
                {
                    _RefLowValue2 = value;
                    OnPropertyChanged("RefLowValue2");

                }
            }
        }

        private float _AlarmValue2;

        public float AlarmValue2
        {
            get { return _AlarmValue2; }
            set
            {
                if (_AlarmValue2 != value)
                {
                    _AlarmValue2 = value;
                    OnPropertyChanged("AlarmValue2");

                }
            }
        }

        /// <summary>
        /// Defaults to true; CreateWPFChannel overwrites it from the controller's permission and
        /// lock state.
        /// </summary>
        private bool _IsCanModifyParam = true;

        public bool IsCanModifyParam
        {
            get { return _IsCanModifyParam; }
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
        #region 构造函数
        //通道列表文件所有配置字段
        public static WPFParam CreateWPFChannel(IMainController iMainController, HardChannel hard, Signal signal, Group group)
        {
            // Editing is allowed only when the controller permits parameter changes and the
            // channel is not locked; e.g. permitted but locked gives false.
            bool IsCanModifyParam = iMainController.IsCSCanModifyParam() && !iMainController.IsChannelLock();
            // The signal must be an IOBaseSignal: both this cast and the IsOutput cast below would
            // yield null otherwise, and the calls on them would throw.
            IOBaseSignal paramin = signal as IOBaseSignal;
            // DataType 0, KeepTime 1000, Trigmode 0 and OutputType 1 are placeholders;
            // RefreshParam replaces them when a matching trigger entry exists. PropertyChanged
            // fires here with no subscribers yet.
            WPFParam isChn = new WPFParam()
            {
                m_MainController = iMainController,
                Signal = signal,
                m_HardChannel = hard,
                m_Group = group,
                DataType = 0,
                KeepTime = 1000,
                IsCanModifyParam = IsCanModifyParam,
                IsOutput = (signal as IOBaseSignal).IsOutSignal(),
                DataIndex = signal.GetDataIndex(),
                Trigmode = 0,
                OutputType = 1,
                ShowName = paramin.GetShowName(),
            };
            isChn.RefreshParam();
            return isChn;
        }
        #endregion

        /// <summary>
        /// Reference to an entry of the channel's IOChnParam.m_TrigParam list, not a copy, so
        /// writes through it change the channel's own settings.
        /// </summary>
        public OutTrigParam m_OutTrigParam;
        public Group m_Group;

        /// <summary>
        /// Reloads every bound property from the signal and the channel's trigger entry. It can be
        /// called again to discard unsaved edits, but it does not clear m_OutTrigParam first.
        /// </summary>
        public void RefreshParam()
        {
            ChannelName = Signal.GetName();
            int colorARGB = Signal.GetColor();
            System.Drawing.Color System_Drawing_color = System.Drawing.Color.FromArgb(colorARGB);
            // m_MeasureInfo must be an IOChnParam; any other type makes ioParam null and the loop
            // throws.
            IOChnParam ioParam = m_HardChannel.m_MeasureInfo as IOChnParam;
            // The first entry whose m_nOutIndex equals the signal's data index wins; later
            // duplicates are ignored.
            foreach (var pair in ioParam.m_TrigParam)
            {
                if (pair.m_nOutIndex == Signal.GetDataIndex())
                {
                    m_OutTrigParam = pair;
                    break;
                }
            }
            // Null only if no entry has ever matched; then the trigger and alarm properties keep
            // their current values.
            if (m_OutTrigParam != null)
            {
                this.DataType = m_OutTrigParam.m_nDataType;
                this.KeepTime = m_OutTrigParam.m_fltKeepTime;
                this.Trigmode = m_OutTrigParam.m_nTrigMode;
                // The bool is mapped to the 1/0 scheme of OutputType, the reverse of the mapping
                // in ModifyOutTrigParam.
                this.OutputType = m_OutTrigParam.m_bTrigOutOne ? 1 : 0;
                // m_lstAlarmInfo is indexed by AlarmCon. It must hold entries at both the Falref
                // and UnFau positions.
                RefChn1 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_nChannelID;
                RefUpValue1 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_fltRefUpValue;
                RefLowValue1 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_fltRefLowValue;
                AlarmValue1 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_fltAlarmValue;
                RefChn2 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_nChannelID;
                RefUpValue2 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_fltRefUpValue;
                RefLowValue2 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_fltRefLowValue;
                AlarmValue2 = m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_fltAlarmValue;
            }

        }
        /// <summary>
        /// Copies a single property, chosen by type, back into m_OutTrigParam. RefreshParam must
        /// have found a matching entry first, or every handled case throws on null. The
        /// signal-level cases and the default case change nothing.
        /// </summary>
        public void ModifyOutTrigParam(ParamType type, bool IsIOSignal = false)
        {
            switch (type)
            {
                case ParamType.DataType:
                    // DataType and TrigMode go through setter methods, while the other fields are
                    // assigned directly.
                    m_OutTrigParam.SetDataType(DataType);
                    break;
                case ParamType.KeepTime:
                    m_OutTrigParam.m_fltKeepTime = KeepTime;
                    break;
                case ParamType.TrigMode:
                    m_OutTrigParam.SetTrigMode(Trigmode);
                    break;
                case ParamType.OutputType:
                    // Only 1 means true; 0 or any other value stores false.
                    m_OutTrigParam.m_bTrigOutOne = OutputType == 1;
                    break;
                case ParamType.RefChn1:
                    // The alarm cases index m_lstAlarmInfo by AlarmCon exactly as RefreshParam
                    // reads it, so set 1 maps to Falref and set 2 to UnFau.
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_nChannelID = RefChn1;
                    break;
                case ParamType.RefUpValue1:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_fltRefUpValue = RefUpValue1;
                    break;
                case ParamType.RefLowValue1:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_fltRefLowValue = RefLowValue1;
                    break;
                case ParamType.AlarmValue1:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.Falref].m_fltAlarmValue = AlarmValue1;
                    break;
                case ParamType.RefChn2:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_nChannelID = RefChn2;
                    break;
                case ParamType.RefUpValue2:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_fltRefUpValue = RefUpValue2;
                    break;
                case ParamType.RefLowValue2:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_fltRefLowValue = RefLowValue2;
                    break;
                case ParamType.AlarmValue2:
                    m_OutTrigParam.m_lstAlarmInfo[(int)AlarmCon.UnFau].m_fltAlarmValue = AlarmValue2;
                    break;
                case ParamType.SignalType:
                    break;
                case ParamType.SignalSerial:
                    break;
                case ParamType.TriggerLevel:
                    break;
                case ParamType.SignalStatus:
                    break;
                case ParamType.ChannelID:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sends only this channel, as a one-element list, to the hardware controller. Call it
        /// after ModifyOutTrigParam, because the edited OutTrigParam is part of this HardChannel.
        /// </summary>
        public void ChangeChannelInfo()
        {
            m_MainController.GetHardWareCtrl().ChangeChannelInfo(new System.Collections.Generic.List<HardChannel>() { m_HardChannel });
        }
        //浅克隆
        public WPFParam Clone()
        {
            // The clone shares Signal, m_HardChannel, m_Group, m_OutTrigParam and m_MainController
            // with the original, so ModifyOutTrigParam on either instance changes the same trigger
            // entry. The PropertyChanged delegate is copied too, so existing subscribers also
            // receive the clone's notifications.
            WPFParam o = this.MemberwiseClone() as WPFParam;
            return o;
        }

        #region 通知事件
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed in must match the property's exact name, or bound views will not
        /// refresh.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
