/*
 * Holds the editable output-trigger settings of one IO signal as bindable properties for a WPF
 * view, and writes edits back to the trigger record. CreateWPFChannel sets defaults, then
 * RefreshParam finds the signal's OutTrigParam in the hardware channel's measure info and copies
 * its values over those defaults. After a property is edited, ModifyOutTrigParam copies that one
 * value into the shared trigger record, and ChangeChannelInfo passes the hardware channel to the
 * hardware controller. Each backing-field setter raises PropertyChanged only when the value
 * changes, except Value, which raises it on every write.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using Channel;
using System.Windows;
using Algorithm;
using Display;

namespace ViewControl
{
    public class WPFParam : INotifyPropertyChanged
    {
        public IMainController m_MainController;
        /// <summary>
        /// Source of the trigger records read by RefreshParam, and the object handed to the
        /// hardware controller by ChangeChannelInfo.
        /// </summary>
        public HardChannel m_HardChannel { get; set; }
        public Algorithm.Signal Signal { get; set; }
        /// <summary>
        /// Plain auto-property, set from the signal at creation; it raises no change notification.
        /// </summary>
        public bool IsOutput { get; set; }
        private string _showName;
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
        private string _channelName;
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
        private int _dataType;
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
        private int _dataIndex;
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

        private int _trigmode;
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

        private float _KeepTime;
        public float KeepTime
        {
            get { return _KeepTime; }
            set
            {
                // Float comparison is exact, so any different value, however small the difference,
                // raises the event.
                if (_KeepTime != value)
                {
                    _KeepTime = value;
                    OnPropertyChanged("KeepTime");
                }
            }
        }
        private int _inputType;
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
        private int _outputType;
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
        /// <summary>
        /// Unlike the other setters, assigning Value raises PropertyChanged even when the text is
        /// the same, so bound views refresh on every write.
        /// </summary>
        private string _value;
        public string Value
        {
            get { return _value; }
            set
            {

                _value = value;
                OnPropertyChanged("Value");
            }
        }
        private string _channelType;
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
        /// <summary>
        /// Starts true; CreateWPFChannel replaces it with the controller's permission and lock
        /// state.
        /// </summary>
        private bool _IsCanModifyParam = true;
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
        public Algorithm.Group m_Group;
        public OutTrigParam m_OutTrigParam;
        /// <summary>
        /// Builds a view item for one signal: the initializer sets defaults, then RefreshParam
        /// overwrites them from the matching trigger record if there is one. The signal has to be
        /// an IOBaseSignal, because IsOutSignal and GetShowName are called through that cast.
        /// </summary>
        public static WPFParam CreateWPFChannel(IMainController iMainController, HardChannel hard, Algorithm.Signal signal, Algorithm.Group group)
        {
            // Editing is allowed only when the controller permits parameter changes and the
            // channel is not locked; both conditions must hold.
            bool iscanmodifyparam = iMainController.IsCSCanModifyParam() && !iMainController.IsChannelLock();
            IOBaseSignal iosignal = signal as IOBaseSignal;
            WPFParam chn = new WPFParam()
            {
                m_MainController = iMainController,
                Signal = signal,
                m_HardChannel = hard,
                m_Group = group,
                DataType = 0,
                KeepTime = 1000,
                IsCanModifyParam = iscanmodifyparam,
                IsOutput = (signal as IOBaseSignal).IsOutSignal(),
                DataIndex = signal.GetDataIndex(),
                Trigmode = 0,
                OutputType = 1,
                ShowName = iosignal.GetShowName(),
            };
            // Runs after the initializer so that a found trigger record overrides the defaults;
            // for example, KeepTime 1000 becomes the record's keep time.
            chn.RefreshParam();
            return chn;
        }
        /// <summary>
        /// Reloads the channel name, then gets the trigger record whose output index equals the
        /// signal's data index from the hardware channel's IOChnParam. The measure info has to be
        /// an IOChnParam for the loop to run.
        /// </summary>
        public void RefreshParam()
        {
            ChannelName = Signal.GetName();
            System.Drawing.Color.FromArgb(Signal.GetColor());
            IOChnParam iochnparam = m_HardChannel.m_MeasureInfo as IOChnParam;
            // Takes the first record with a matching output index and stops, so any later
            // duplicates are ignored.
            foreach (OutTrigParam trig in iochnparam.m_TrigParam)
            {
                if (trig.m_nOutIndex == Signal.GetDataIndex())
                {
                    m_OutTrigParam = trig;
                    break;

                }
            }
            // With no match, the properties keep their current values, and m_OutTrigParam keeps
            // whatever it held before (null on a fresh instance).
            if (m_OutTrigParam != null)
            {
                DataType = m_OutTrigParam.m_nDataType;
                KeepTime = m_OutTrigParam.m_fltKeepTime;

                Trigmode = m_OutTrigParam.m_nTrigMode;
                // A true flag maps to 1 and false to 0; ModifyOutTrigParam maps back with
                // OutputType == 1.
                OutputType = m_OutTrigParam.m_bTrigOutOne ? 1 : 0;
                // Only alarm entries 1 and 2 are mirrored, as reference set 1 and set 2, so the
                // record's alarm list needs at least three entries. Entry 0 is not read here.
                RefChn1 = m_OutTrigParam.m_lstAlarmInfo[1].m_nChannelID;
                RefUpValue1 = m_OutTrigParam.m_lstAlarmInfo[1].m_fltRefUpValue;
                RefLowValue1 = m_OutTrigParam.m_lstAlarmInfo[1].m_fltRefLowValue;
                AlarmValue1 = m_OutTrigParam.m_lstAlarmInfo[1].m_fltAlarmValue;
                RefChn2 = m_OutTrigParam.m_lstAlarmInfo[2].m_nChannelID;
                RefUpValue2 = m_OutTrigParam.m_lstAlarmInfo[2].m_fltRefUpValue;
                RefLowValue2 = m_OutTrigParam.m_lstAlarmInfo[2].m_fltRefLowValue;
                AlarmValue2 = m_OutTrigParam.m_lstAlarmInfo[2].m_fltAlarmValue;
            }

        }
        /// <summary>
        /// Copies one property, chosen by type, from this object into the shared trigger record;
        /// any other ParamType value changes nothing. RefreshParam must already have found
        /// m_OutTrigParam, otherwise every handled case dereferences null.
        /// </summary>
        public void ModifyOutTrigParam(ParamType type, bool IsIOSignal = false)
        {

            switch (type)
            {
                case ParamType.DataType:
                    // Data type and trigger mode go through the record's setters, while the other
                    // fields are assigned directly.
                    m_OutTrigParam.SetDataType(DataType);
                    break;
                case ParamType.KeepTime:
                    m_OutTrigParam.m_fltKeepTime = KeepTime;
                    break;
                case ParamType.TrigMode:
                    m_OutTrigParam.SetTrigMode(Trigmode);
                    break;
                case ParamType.OutputType:
                    // Any OutputType other than 1 clears the flag; for example, 0 and 2 both store
                    // false.
                    m_OutTrigParam.m_bTrigOutOne = OutputType == 1;
                    break;
                case ParamType.RefChn1:
                    m_OutTrigParam.m_lstAlarmInfo[1].m_nChannelID = RefChn1;
                    break;
                case ParamType.RefUpValue1:
                    m_OutTrigParam.m_lstAlarmInfo[1].m_fltRefUpValue = RefUpValue1;
                    break;
                case ParamType.RefLowValue1:
                    m_OutTrigParam.m_lstAlarmInfo[1].m_fltRefLowValue = RefLowValue1;
                    break;
                case ParamType.AlarmValue1:
                    m_OutTrigParam.m_lstAlarmInfo[1].m_fltAlarmValue = AlarmValue1;
                    break;
                case ParamType.RefChn2:
                    m_OutTrigParam.m_lstAlarmInfo[2].m_nChannelID = RefChn2;
                    break;
                case ParamType.RefUpValue2:
                    m_OutTrigParam.m_lstAlarmInfo[2].m_fltRefUpValue = RefUpValue2;
                    break;
                case ParamType.RefLowValue2:
                    m_OutTrigParam.m_lstAlarmInfo[2].m_fltRefLowValue = RefLowValue2;
                    break;
                case ParamType.AlarmValue2:
                    m_OutTrigParam.m_lstAlarmInfo[2].m_fltAlarmValue = AlarmValue2;
                    break;
            }
        }
        /// <summary>
        /// Sends this item's hardware channel, wrapped in a one-element list, to the hardware
        /// controller. The trigger record edited by ModifyOutTrigParam came from this channel's
        /// measure info, so the channel carries those edits.
        /// </summary>
        public void ChangeChannelInfo()
        {
            m_MainController.GetHardWareCtrl().ChangeChannelInfo(new List<HardChannel>() { m_HardChannel });
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name when a handler is attached; the name must
        /// match the property name for bindings to update.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Shallow copy: the clone shares Signal, m_HardChannel, m_OutTrigParam, m_Group and the
        /// controller, so ModifyOutTrigParam on a clone edits the same trigger record. The
        /// PropertyChanged handlers attached at copy time are carried over as well.
        /// </summary>
        public WPFParam Clone()
        {
            WPFParam param = this.MemberwiseClone() as WPFParam;
            return param;
        }
    }
}
