/*
 * Backs one row of the rennelia and pulse-counter setup screen. CreateWPFRennelia builds a wrapper
 * for a hardware channel and a signal, and SetParam binds it to the main controller and the
 * channel's group. RefreshParam then copies the ID, range, unit, name, color, meterage and sensor
 * type into properties that raise PropertyChanged. RefreshSensorInfo sorts the channel into a
 * RenneliaType, and each Modify method uses that value to send an edit to the hardware parameter
 * store, to the Signal, or to the SignalBaseParam inside a stop and restart of sampling. SetParam
 * must run before RefreshParam or any Modify method, because they read the fields it fills.
 */
using ParamSetupCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
namespace ParamSetupCommon.Rennelia
{
    /// <summary>
    /// View model for one rennelia or pulse-counter measurement on the setup screen. A wrapper with a
    /// SignalBaseParam edits a single signal of a torque channel. One without it stands for the
    /// whole hardware channel, and ModifyChannelStatus relies on that split.
    /// </summary>
    public class WPFRennelia : INotifyPropertyChanged
    {
        /// <summary>
        /// Online channel manager stored by SetParam; ModifyDetail uses it to check a whole-channel
        /// detail before writing it.
        /// </summary>
        public Channel.GroupChannelManage m_GroupChannelManage;
        public Common.IMainController m_MainController;
        /// <summary>
        /// Group that holds m_HardChannel, found by SetParam; RefreshSensorInfo asks it whether the
        /// channel is split into several signals.
        /// </summary>
        private Channel.ChannelGroup m_ChannelGroup;

        /// <summary>
        /// Hardware controller taken from the main controller in SetParam; RefreshParam reads input
        /// mode and upload frequency through it, and the Modify methods and ModifyChannelStatus
        /// write through it.
        /// </summary>
        public Common.IHardWareCtrl m_HardWareUser
        {
            get;
            set;
        }
        public WPFRennelia channel
        {
            get
            {
                return this;
            }
        }
        public Channel.HardChannel m_HardChannel
        {
            get;
            set;
        }
        public Algorithm.Signal Signal
        {
            get;
            set;
        }
        public string ID
        {
            get;
            set;
        }
        /// <summary>
        /// Fixed by the constructor. Besides whole-channel rows, it is also null for a torque
        /// signal whose index lay past the end of m_ChnParams, and such a row is then handled as a
        /// whole channel by ModifyChannelStatus.
        /// </summary>
        public Channel.SignalBaseParam SignalBaseParam
        {
            get;
            set;
        }
        private int _signalStatus;
        /// <summary>
        /// Set by RefreshParam to 1 when the signal reports its status on and to 0 otherwise; the
        /// setter notifies only when the value changes.
        /// </summary>
        public int SignalStatus
        {
            get
            {
                return _signalStatus;

            }
            set
            {
                if (_signalStatus != value)
                {
                    _signalStatus = value;
                    OnPropertyChanged("SignalStatus");
                }

            }
        }

        private bool _isChecked;
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is the same, unlike most
        /// setters in this class.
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
        private System.Windows.Media.Color _color;
        /// <summary>
        /// WPF form of the packed integer color that RefreshParam reads from the signal;
        /// ModifyColor takes the packed integer form instead.
        /// </summary>
        public System.Windows.Media.Color Color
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
        public string _channelName;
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
        private float _maxShowScale;
        /// <summary>
        /// Upper display range taken from the signal's maximum coordinate. It notifies on every
        /// assignment and is overwritten by RefreshParam and by each CoordinateChanged event.
        /// </summary>
        public float MaxShowScale
        {
            get
            {
                return _maxShowScale;
            }
            set
            {

                _maxShowScale = value;
                OnPropertyChanged("MaxShowScale");

            }
        }

        private float _minShowScale;
        public float MinShowScale
        {
            get
            {
                return _minShowScale;
            }
            set
            {
                _minShowScale = value;
                OnPropertyChanged("MinShowScale");
            }
        }
        private string _dataUnit;
        /// <summary>
        /// A change of unit also notifies ShowRand and UpRand, because ShowRand is built from the
        /// full range and this unit.
        /// </summary>
        public string DataUnit
        {
            get
            {
                return _dataUnit;
            }
            set
            {
                if (_dataUnit != value)
                {
                    _dataUnit = value;
                    OnPropertyChanged("DataUnit");
                    OnPropertyChanged("ShowRand");
                    OnPropertyChanged("UpRand");
                }
            }
        }

        /// <summary>
        /// Full range followed directly by the unit with no separator. For example, FullRand "100"
        /// and DataUnit "mm" give "100mm", and a null part formats as empty.
        /// </summary>
        public string ShowRand
        {
            get
            {
                return string.Format("{0}{1}", _fullRand, _dataUnit);
            }
        }
        private string _fullRand;
        /// <summary>
        /// Text form of the hardware channel's m_fltFullValue, set by RefreshParam; a change also
        /// notifies ShowRand and UpRand.
        /// </summary>
        public string FullRand
        {
            get
            {
                return _fullRand;
            }
            set
            {
                if (_fullRand != value)
                {
                    _fullRand = value;
                    OnPropertyChanged("FullRand");
                    OnPropertyChanged("ShowRand");
                    OnPropertyChanged("UpRand");
                }
            }
        }

        private string _inputMode;
        public string InputMode
        {
            get
            {
                return _inputMode;
            }
            set
            {
                if (_inputMode != value)
                {
                    _inputMode = value;
                    OnPropertyChanged("InputMode");
                }
            }
        }
        public string _upFreq;
        public string UpFreq
        {
            get
            {
                return _upFreq;
            }
            set
            {
                if (_upFreq != value)
                {
                    _upFreq = value;
                    OnPropertyChanged("UpFreq");
                }
            }
        }
        private string _signalDetail;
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
            }
        }
        private double _ceiling;
        public double Ceiling
        {
            get
            {
                return _ceiling;
            }
            set
            {
                if (_ceiling != value)
                {
                    _ceiling = value;
                    OnPropertyChanged("Ceiling");
                }
            }
        }
        private double _floor;
        public double Floor
        {
            get
            {
                return _floor;
            }
            set
            {
                if (_floor != value)
                {
                    _floor = value;
                    OnPropertyChanged("Floor");
                }
            }
        }

        private bool _isFresh;
        public bool IsFresh
        {
            get
            {
                return _isFresh;
            }
            set
            {
                if (_isFresh != value)
                {
                    _isFresh = value;
                    OnPropertyChanged("IsFresh");
                }
            }
        }

        private bool _isVerFresh;
        public bool IsVerFresh
        {
            get
            {
                return _isVerFresh;
            }
            set
            {
                if (_isVerFresh != value)
                {
                    _isVerFresh = value;
                    OnPropertyChanged("IsVerFresh");
                }
            }
        }
        private double _average;
        public double Average
        {
            get
            {
                return _average;
            }
            set
            {
                if (_average != value)
                {
                    _average = value;
                    OnPropertyChanged("Average");
                }
            }
        }
        private double _virtual;
        public double Virtual
        {
            get
            {
                return _virtual;
            }
            set
            {
                if (_virtual != value)
                {
                    _virtual = value;
                    OnPropertyChanged("Virtual");
                }
            }
        }
        private string _measureTypep;
        /// <summary>
        /// Display name of the channel's measure type, looked up in IniCfgQuery by RefreshParam.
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
        private string _meterage;
        public string Meterage
        {
            get
            {
                return _meterage;
            }
            set
            {
                if (_meterage != value)
                {
                    _meterage = value;
                    OnPropertyChanged("Meterage");
                }
            }
        }
        private List<string> _meterageList;
        /// <summary>
        /// Choices for Meterage. A rennelia sensor type gets the measure type's whole list; any
        /// other type gets a one-item list that holds only the current meterage.
        /// </summary>
        public List<string> MeterageList
        {
            get
            {
                return _meterageList;
            }
            set
            {
                if (_meterageList != value)
                {
                    _meterageList = value;
                    OnPropertyChanged("MeterageList");
                }
            }
        }
        /// <summary>
        /// Starts true and is recomputed by SetParam from GetIsCanModifyParam; RefreshParam
        /// combines it with the sensor type to set IsMeterageEnable.
        /// </summary>
        private bool _IsCanModifyParam=true;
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
        #region Sensor type
        private string _SensorType;
        public string SensorType
        {
            get { return _SensorType; }
            set
            {
                if (_SensorType != value)
                {
                    _SensorType = value;
                    OnPropertyChanged("SensorType");
                }

            }
        }
        /// <summary>
        /// Localized names of the sensor types this channel may switch to. The constructor creates
        /// it empty, and RefreshSensorInfo clears and refills the same instance.
        /// </summary>
        public ObservableCollection<string> SensorTypeList 
        { get; set; }
        /// <summary>
        /// Enum form of SensorType, derived from the displayed text at the end of
        /// RefreshSensorInfo; it has no public setter.
        /// </summary>
        private SensorTypeEnum _SensorTypeEnum;
        public SensorTypeEnum SensorTypeEnum
        {
            get { return _SensorTypeEnum; }
        }
        private bool _IsMeterageEnable;
        /// <summary>
        /// Set at the end of RefreshParam. It is true only for a rennelia sensor type when
        /// parameters may be modified.
        /// </summary>
        public bool IsMeterageEnable
        {
            get { return _IsMeterageEnable; }
            set
            {
                if (_IsMeterageEnable != value)
                {
                    _IsMeterageEnable = value;
                    OnPropertyChanged("IsMeterageEnable");
                }

            }
        }
        /// <summary>
        /// Localized label text fetched in SetParam.
        /// </summary>
        public string Setup
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Route for edits, chosen by RefreshSensorInfo. It keeps its default until that method
        /// runs, and measure info of another kind leaves it unchanged.
        /// </summary>
        private RenneliaType m_RenneliaType;
        /// <summary>
        /// Stores the per-signal parameters, which may be null; all other state is filled later by
        /// SetParam.
        /// </summary>
        public WPFRennelia(Channel.SignalBaseParam signalBaseParam)
        {
            this.SensorTypeList = new ObservableCollection<string>();
            SignalBaseParam = signalBaseParam;
        }
        /// <summary>
        /// Handler attached in SetParam. It copies the signal's new coordinate range into the two
        /// scale properties, without the near-zero replacement that RefreshParam applies.
        /// </summary>
        private void signal_CoordinateChanged(object sender, Algorithm.SignalEventArgs e)
        {
            Algorithm.Signal s = sender as Algorithm.Signal;
            MaxShowScale = (float)s.GetMaxCoordValue();

            MinShowScale = (float)s.GetMinCoordValue();
        }
        /// <summary>
        /// Returns false when the signal is null or no group holds the channel; nothing is stored
        /// and no handler is attached in that case. Otherwise it stores the controllers, the
        /// manager and the group before calling RefreshParam, because RefreshParam and
        /// RefreshSensorInfo read every one of them.
        /// </summary>
        public bool SetParam(Common.IMainController mainController, Common.IAnalysisTime m_AnalysisTime, Channel.HardChannel hard, Algorithm.Signal signal)
        {
            Channel.GroupChannelManage manage = mainController.GetOnLineGroupChannelManage();
            Channel.ChannelGroup group = manage.GetChannelGroup(hard);
            if (signal == null || group == null)
            {
                return false;
            }
            m_HardChannel = hard;
            Signal = signal;
            m_MainController = mainController;
            m_HardWareUser = mainController.GetHardWareCtrl();
            m_GroupChannelManage = manage;
            m_ChannelGroup = group;
            IsCanModifyParam = WPFRennelia.GetIsCanModifyParam(mainController);
            Setup = ObdeVio.MultiLanguage.GetText(410);
            // Removed again by Dispose; until then each coordinate change updates MaxShowScale and
            // MinShowScale.
            signal.CoordinateChanged += new EventHandler<Algorithm.SignalEventArgs>(signal_CoordinateChanged);
            RefreshParam();
            return true;
        }


        /// <summary>
        /// Factory that returns false with ch null when the measure info is neither RenneliaChnParam
        /// nor PulseCounterChnParam. Only a torque sensor type gets a SignalBaseParam, picked from
        /// m_ChnParams by the signal's type, and an index past the array end leaves it null. ch is
        /// still set when SetParam fails, so the return value decides whether it is usable.
        /// </summary>
        public static bool CreateWPFRennelia(Common.IMainController mainController, Common.IAnalysisTime m_AnalysisTime, Channel.HardChannel hard
            , Algorithm.Signal signal, out WPFRennelia ch)
        {
            Channel.MeasureInfo measureInfo = hard.m_MeasureInfo;
            if (measureInfo is Channel.RenneliaChnParam)
            {
                Channel.RenneliaChnParam renneliaParam = hard.m_MeasureInfo as Channel.RenneliaChnParam;
                if (renneliaParam.m_nSensorType == (int)SensorTypeEnum.Torgue)
                {
                    // The slot in m_ChnParams comes from the signal type. A null array or one too
                    // short for the index leaves param null, and the row then acts as a
                    // whole-channel row.
                    int index = Channel.PulseCounterChnParam.GetIndex(signal.GetSignalType());
                    Channel.SignalBaseParam param = null;
                    if (renneliaParam.m_ChnParams != null && renneliaParam.m_ChnParams.Length > index)
                    {
                        param = renneliaParam.m_ChnParams[index];
                    }
                    ch = new WPFRennelia(param);
                }
                else
                {
                    // A rennelia channel whose sensor type is not torque is wrapped as a whole
                    // channel, with no per-signal parameters.
                    ch = new WPFRennelia(null);
                }
            }
            else if (measureInfo is Channel.PulseCounterChnParam)
            {
                Channel.PulseCounterChnParam renneliaParam = measureInfo as Channel.PulseCounterChnParam;
                if (renneliaParam.GetSensorType() == (int)SensorTypeEnum.Torgue)
                {
                    // This uses the same index mapping and bounds check as the rennelia branch,
                    // applied to the pulse counter's m_ChnParams.
                    int index = Channel.PulseCounterChnParam.GetIndex(signal.GetSignalType());
                    Channel.SignalBaseParam param = null;
                    if (renneliaParam.m_ChnParams != null && renneliaParam.m_ChnParams.Length > index)
                    {
                        param = renneliaParam.m_ChnParams[index];
                    }
                    ch = new WPFRennelia(param);
                }
                else
                {
                    ch = new WPFRennelia(null);
                }

            }
            else
            {
                // Any other measure info gets no wrapper, and the method returns false without
                // calling SetParam.
                ch = null;
            }
            if (ch != null)
            {
                return ch.SetParam(mainController, m_AnalysisTime, hard, signal);
            }
            return false;
        }

        /// <summary>
        /// True only when the channel isn't locked, the main controller allows parameter changes
        /// and DHUserMgr's current user may modify parameters; if any one of these fails, the
        /// result is false.
        /// </summary>
        public static bool GetIsCanModifyParam(Common.IMainController mainController)
        {
            bool b = false;
            if (!mainController.IsChannelLock()
                && mainController.IsCSCanModifyParam()
                 && Algorithm.DHUserMgr.Instance.IsCanModifyParam)
            {
                b = true;
            }
            return b;
        }

        public void RefreshParam()
        {
            // This must run first. It sets _SensorTypeEnum, which the meterage branch and
            // IsMeterageEnable read further down.
            RefreshSensorInfo();
            Channel.HardChannel m_HardChannel = this.m_HardChannel;
            Algorithm.Signal signal = this.Signal;
            // Machine and channel numbers are shown one-based, and only the channel is padded to
            // two digits. For example, machine 0 with channel 3 gives "1-04", and channel 11 gives
            // "1-12".
            ID = string.Format(
                    m_HardChannel.m_nMacChnID + 1 > 9 ? "{0}-{1}" : "{0}-0{1}"
                    , m_HardChannel.m_nMachineID + 1, m_HardChannel.m_nMacChnID + 1);
            // An extra speed input used as a channel takes its number from the group's own
            // numbering instead; if no group is found, the ID built above stays.
            if (m_HardChannel.IsExtraSpeedAsChn())
            {
                Channel.ChannelGroup group
                        = m_MainController.GetOnLineGroupChannelManage().GetChannelGroup(m_HardChannel);
                if (group != null)
                {
                    int extraSpeedAsChnID = group.GetExtraSpeedAsChnID(m_HardChannel);
                    ID = string.Format(
                            extraSpeedAsChnID + 1 > 9 ? "{0}-{1}" : "{0}-0{1}"
                            , m_HardChannel.m_nMachineID + 1, extraSpeedAsChnID + 1);
                }
            }

            // The on/off status is stored as the integer 1 or 0.
            SignalStatus = Signal.IsSignalStatusON() ? 1 : 0;
            FullRand = m_HardChannel.m_fltFullValue.ToString();

            MaxShowScale = (float)signal.GetMaxCoordValue();
            MinShowScale = (float)signal.GetMinCoordValue();
            // Any maximum below 1e-10, including zero or a negative value, is replaced by a range
            // of 1 to 1. For example, a maximum of 0 and a minimum of -5 both become 1.
            if (MaxShowScale < 1.0e-10)
            {
                MaxShowScale = 1;
                MinShowScale = 1;
            }

            SignalDetail = Signal.GetSignalDetail();


            DataUnit = m_HardChannel.GetUnit();

            // Input mode and upload frequency are read as strings from the hardware controller's
            // parameter store, under the keys passed here.
            InputMode = m_HardWareUser.GetParamValue(m_HardChannel, 12);
         
            UpFreq = m_HardWareUser.GetParamValue(m_HardChannel, 10);


            MeasureType = Channel.IniCfgQuery.GetMeasureTypeName(
                   m_HardChannel.MeasureType);

            ChannelName = signal.GetName();

            // The signal stores its color as a packed ARGB integer. System.Drawing.Color.FromArgb
            // unpacks it into bytes for the WPF Color, so 0xFF0000FF gives A 255, R 0, G 0 and B
            // 255.
            int temp = signal.GetColor();
            System.Drawing.Color cr = System.Drawing.Color.FromArgb(temp);

            Color = System.Windows.Media.Color.FromArgb(cr.A, cr.R, cr.G, cr.B);


            // Only a rennelia sensor type offers a choice of meterage from the measure type's list.
            // Other types show just the signal's own meterage as a one-item list.
            if (_SensorTypeEnum == SensorTypeEnum.Rennelia)
            {
                // This branch reads the meterage type from the hardware channel, while the else
                // branch reads it from the signal.
                Meterage = Channel.IniCfgQuery.
                            GetMeasureMeterageName(m_HardChannel.m_nMeterageType);

                // MeterageList notifies only when the returned list is a different reference from
                // the one it holds.
                MeterageList = Channel.IniCfgQuery.GetMeterageByMeasureType(
                            m_HardChannel.MeasureType);
            }
            else
            {
                // A new list is built on every refresh, so the reference check in MeterageList's
                // setter always sees a change and notifies.
                string s = Channel.IniCfgQuery.GetMeasureMeterageName(signal.GetMeterageType());
                Meterage = s;
                List<string> lst = new List<string>();
                lst.Add(s);
                MeterageList = lst;
            }
            // Meterage is editable only when parameters may be modified and the sensor type is
            // rennelia.
            IsMeterageEnable = IsCanModifyParam == true && _SensorTypeEnum == SensorTypeEnum.Rennelia;
        }

        #region Sensor type method

        /// <summary>
        /// Rebuilds SensorTypeList with the types this channel may switch to, shows the current
        /// type, and sets m_RenneliaType, which picks how the Modify methods write changes. Measure
        /// info of any other kind leaves the list empty and m_RenneliaType unchanged.
        /// </summary>
        private void RefreshSensorInfo()
        {
            Channel.HardChannel m_HardChannel = this.m_HardChannel;

            // The collection is cleared in place, so anything bound to this same instance sees the
            // reset and the new items.
            SensorTypeList.Clear();
            if (m_HardChannel.m_MeasureInfo is Channel.RenneliaChnParam)
            {
                Channel.RenneliaChnParam param = m_HardChannel.m_MeasureInfo as Channel.RenneliaChnParam;
                // A rennelia channel that may switch to torque offers Rennelia and Torgue, otherwise
                // only Rennelia.
                if (param.m_IsSwitchRenneliaToTorque)
                {
                    // Entries are added in the order the dictionary enumerates its keys.
                    foreach (SensorTypeEnum at in SensorTypeHelper.SensorTypeDictionary.Keys)
                    {
                        if (at == SensorTypeEnum.Rennelia || at == SensorTypeEnum.Torgue)
                        {
                            SensorTypeList.Add(SensorTypeHelper.SensorTypeDictionary[at]);
                        }
                    }
                }
                else
                {
                    foreach (SensorTypeEnum at in SensorTypeHelper.SensorTypeDictionary.Keys)
                    {
                        if (at == SensorTypeEnum.Rennelia)
                        {
                            SensorTypeList.Add(SensorTypeHelper.SensorTypeDictionary[at]);
                        }
                    }
                }
                // The stored integer type is shown as its localized text; an integer with no entry
                // gives an empty string.
                SensorType = SensorTypeHelper.GetSensorType(param.m_nSensorType);
                // A torque type edits through SignalBaseParam. A non-torque channel that the group
                // splits into several signals edits the Signal. Any other channel edits the whole
                // hardware channel.
                if (param.m_nSensorType == (int)SensorTypeEnum.Torgue)
                {
                    m_RenneliaType = RenneliaType.TorgueSignalByRenneliaChannel;
                }
                else if (m_ChannelGroup.IsChnSplitMulti(m_HardChannel))
                {
                    m_RenneliaType = RenneliaType.RenneliaSiganlByRenneliaChannel;
                }
                else
                {
                    m_RenneliaType = RenneliaType.RenneliaChannel;
                }
            }
            else if (m_HardChannel.m_MeasureInfo is Channel.PulseCounterChnParam)
            {
                Channel.PulseCounterChnParam param = m_HardChannel.m_MeasureInfo as Channel.PulseCounterChnParam;
                // A pulse channel that may switch to rennelia offers every type in the dictionary
                // (Pluse, Rennelia and Torgue); otherwise it offers only Pluse.
                if (param.m_IsSwitchPulseToRennelia)
                {
                    foreach (SensorTypeEnum at in SensorTypeHelper.SensorTypeDictionary.Keys)
                    {
                        SensorTypeList.Add(SensorTypeHelper.SensorTypeDictionary[at]);
                    }
                }
                else
                {
                    foreach (SensorTypeEnum at in SensorTypeHelper.SensorTypeDictionary.Keys)
                    {
                        if (at == SensorTypeEnum.Pluse)
                        {
                            SensorTypeList.Add(SensorTypeHelper.SensorTypeDictionary[at]);
                        }
                    }
                }
                SensorType = SensorTypeHelper.GetSensorType(param.GetSensorType());
                // A torque pulse channel is edited per signal through SignalBaseParam; every other
                // pulse type is edited as a whole channel.
                if (param.GetSensorType() == (int)SensorTypeEnum.Torgue)
                {
                    m_RenneliaType = RenneliaType.TorgueSignalByPlusChannel;
                }
                else
                {
                    m_RenneliaType = RenneliaType.RenneliaChannelByPlusChannel;
                }
            }
            // The text is mapped back to its enum, and text that matches no entry gives 0. This
            // line runs for any measure info, so for other kinds it reflects whatever SensorType
            // already held.
            _SensorTypeEnum = (SensorTypeEnum)SensorTypeHelper.GetSensorType(SensorType);
        }

        /// <summary>
        /// Writes a new detail to wherever m_RenneliaType says it lives. Nothing happens when the
        /// detail equals the current one, or for a torque signal whose SignalBaseParam is null.
        /// </summary>
        public void ModifyDetail(string detail)
        {
            if (_signalDetail == detail)
            {
                return;
            }
            if (m_RenneliaType == RenneliaType.RenneliaChannel)
            {
                // CheckChannelDetail may rewrite detail through ref, so the write happens only
                // when the checked text still differs from the current one.
                this.m_GroupChannelManage.CheckChannelDetail(this.m_HardChannel, ref detail);
                if (detail != _signalDetail)
                {
                    // Whole-channel write into the hardware parameter store under the key passed
                    // here; sampling is not paused for it.
                    this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 108, detail, false, true);
                }

            }
            else if (m_RenneliaType == RenneliaType.RenneliaSiganlByRenneliaChannel)
            {
                // A channel split into several signals stores the detail on this signal alone.
                this.Signal.SetSignalDetail(detail);
            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByRenneliaChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    // Sampling is stopped while the signal's parameters change and
                    // ChangeChannelInfo pushes the channel, and ScopSample then starts it again.
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Detail = detail;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }
            }
            else if (m_RenneliaType == RenneliaType.RenneliaChannelByPlusChannel)
            {
                // The pulse-channel path writes without calling CheckChannelDetail and without
                // comparing again.
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 108, detail, false, true);
            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByPlusChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Detail = detail;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }
            }

        }
        /// <summary>
        /// Routes a packed ARGB color the same way ModifyDetail routes a detail. It has no
        /// equal-value check, so every call writes, and the whole-channel paths send the color as
        /// decimal text.
        /// </summary>
        public void ModifyColor(int color)
        {
            if (m_RenneliaType == RenneliaType.RenneliaChannel)
            {
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 222
                , color.ToString(), false, true);
            }
            else if (m_RenneliaType == RenneliaType.RenneliaSiganlByRenneliaChannel)
            {
                this.Signal.SetColor(color);
            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByRenneliaChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Color = color;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }
            }
            else if (m_RenneliaType == RenneliaType.RenneliaChannelByPlusChannel)
            {
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 222
                , color.ToString(), false, true);
            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByPlusChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Color = color;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }
            }
        }
        /// <summary>
        /// Uses the same routing as ModifyDetail. Unlike detail, name and color, the whole-channel
        /// paths here also stop and restart sampling around ModifyParam.
        /// </summary>
        public void ModifyUnit(string unit)
        {
            if (m_RenneliaType == RenneliaType.RenneliaChannel)
            {
                this.m_MainController.StopSample(false);
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 7
                , unit, false, true);
                this.m_MainController.ScopSample();
            }
            else if (m_RenneliaType == RenneliaType.RenneliaSiganlByRenneliaChannel)
            {
                this.Signal.SetUnit(unit);

            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByRenneliaChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Unit = unit;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }

            }
            else if (m_RenneliaType == RenneliaType.RenneliaChannelByPlusChannel)
            {
                this.m_MainController.StopSample(false);
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 7
               , unit, false, true);
                this.m_MainController.ScopSample();
            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByPlusChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Unit = unit;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }
            }
        }
        /// <summary>
        /// Uses the same routing as ModifyDetail, with no equal-value check and no
        /// CheckChannelDetail. None of the Modify methods updates this view model's properties;
        /// they change only when RefreshParam or the setters run.
        /// </summary>
        public void ModifyName(string name)
        {
            if (m_RenneliaType == RenneliaType.RenneliaChannel)
            {
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 107
                , name, false, true);
            }
            else if (m_RenneliaType == RenneliaType.RenneliaSiganlByRenneliaChannel)
            {
                this.Signal.ChangeSignalName(name);

            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByRenneliaChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Name = name;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }

            }
            else if (m_RenneliaType == RenneliaType.RenneliaChannelByPlusChannel)
            {
                this.m_HardWareUser.ModifyParam(new Channel.Channel_Key(this.m_HardChannel), 107
                , name, false, true);
            }
            else if (m_RenneliaType == RenneliaType.TorgueSignalByPlusChannel)
            {
                if (this.SignalBaseParam != null)
                {
                    this.m_MainController.StopSample(false);
                    this.SignalBaseParam.m_Name = name;
                    this.m_HardWareUser.ChangeChannelInfo(this.m_HardChannel);
                    this.m_MainController.ScopSample();
                }
            }
        }

        #endregion

        #region static

        /// <summary>
        /// modify signalstatus:chnRennelia or signal       
        /// </summary>
        public static void ModifyChannelStatus(Common.IMainController mianController, List<WPFRennelia> lst, bool isOpen)
        {
            // Rows with no SignalBaseParam stand for whole channels and the others for single
            // signals; each group is handled in its own pass below.
            List<WPFRennelia> ltsChnRennelia = new List<WPFRennelia>();
            List<WPFRennelia> ltsSignal = new List<WPFRennelia>();
            foreach (ParamSetupCommon.Rennelia.WPFRennelia rennelia in lst)
            {
                if (rennelia.SignalBaseParam == null)
                {
                    ltsChnRennelia.Add(rennelia);
                }
                else
                {
                    ltsSignal.Add(rennelia);
                }
            }
            // Every change below happens with sampling stopped, and ScopSample restarts it once at
            // the end.
            mianController.StopSample(false);
            if (ltsSignal.Count > 0)
            {
                foreach (ParamSetupCommon.Rennelia.WPFRennelia rennelia in ltsSignal)
                {
                    rennelia.SignalBaseParam.m_Used = isOpen;
                }
                // Each distinct channel is pushed once, even when several of its signals were
                // switched.
                mianController.GetHardWareCtrl().ChangeChannelInfo(ParamSetupCommon.Rennelia.WPFRennelia.GetChannels(ltsSignal));

                // A rennelia channel's own used flag follows its signals. It is opened when any of
                // them is used and it is not yet used, and closed when none is used and it still
                // is. Each channel is listed once, and pulse-counter channels are not adjusted
                // here.
                List<Channel.HardChannel> hardUsed = new List<Channel.HardChannel>();
                List<Channel.HardChannel> hardUnUsed = new List<Channel.HardChannel>();
                foreach (ParamSetupCommon.Rennelia.WPFRennelia rennelia in ltsSignal)
                {
                    // Only signals on a channel that holds RenneliaChnParam reach the channel-flag
                    // check.
                    if (rennelia.m_HardChannel.m_MeasureInfo is Channel.RenneliaChnParam)
                    {
                        bool isOpenBySignal = false;
                        Channel.RenneliaChnParam param = rennelia.m_HardChannel.m_MeasureInfo as Channel.RenneliaChnParam;
                        // This checks every signal of the channel, not only those in lst. For
                        // example, closing one of two signals leaves the channel open while the
                        // other is still used.
                        foreach (Channel.SignalBaseParam s in param.m_ChnParams)
                        {
                            if (s.m_Used)
                            {
                                isOpenBySignal = true;
                                break;
                            }
                        }
                        if (isOpenBySignal)
                        {
                            // Only an actual change of state is queued, and the Contains test
                            // keeps a channel listed once when several of its signals are in lst.
                            if (!rennelia.m_HardChannel.IsChannelUsed() && !hardUsed.Contains(rennelia.m_HardChannel))
                            {
                                hardUsed.Add(rennelia.m_HardChannel);
                            }
                        }
                        else
                        {
                            if (rennelia.m_HardChannel.IsChannelUsed() && !hardUnUsed.Contains(rennelia.m_HardChannel))
                            {
                                hardUnUsed.Add(rennelia.m_HardChannel);
                            }
                        }
                    }
                }
                // Each call returns at once for an empty list.
                ModdifyChannelUsedStatus(mianController, hardUsed, true);
                ModdifyChannelUsedStatus(mianController, hardUnUsed, false);
            }
            if (ltsChnRennelia.Count > 0)
            {
                // Distinct channels, in the order their rows first appear in lst.
                List<Channel.HardChannel> hard = ParamSetupCommon.Rennelia.WPFRennelia.GetChannels(ltsChnRennelia);
                for (int i = 0; i < hard.Count; i++)
                {
                    Channel.HardChannel h = hard[i];
                    // Pulse-counter channels skip this loop; they only get their used flag changed
                    // below.
                    if (h.m_MeasureInfo is Channel.RenneliaChnParam)
                    {
                        Channel.RenneliaChnParam param = h.m_MeasureInfo as Channel.RenneliaChnParam;
                        // Every signal of a switched rennelia channel takes the channel's new state,
                        // so its signals match the channel flag set below.
                        for (int j = 0; j < param.m_ChnParams.Length; j++)
                        {
                            param.m_ChnParams[j].m_Used = isOpen;
                        }
                    }
                }
                // Channel info is pushed before the used flags change, so the signal flags written
                // above are already in place.
                mianController.GetHardWareCtrl().ChangeChannelInfo(hard);
                List<Channel.Channel_Key> keys = new List<Channel.Channel_Key>();
                foreach (Channel.HardChannel hr in hard)
                {
                    keys.Add(new Channel.Channel_Key(hr));
                }
                mianController.GetHardWareCtrl().ChangeChannelUsedFlag(keys, isOpen);
            }
            mianController.ScopSample();
        }

        /// <summary>
        /// Turns the hardware channels into keys and sets their used flag in a single controller
        /// call; an empty list returns before any call is made.
        /// </summary>
        private static void ModdifyChannelUsedStatus(Common.IMainController mainContorller, List<Channel.HardChannel> lstHard, bool isOpen)
        {
            if (lstHard.Count == 0)
            {
                return;
            }
            List<Channel.Channel_Key> lstKeys = new List<Channel.Channel_Key>();
            foreach (Channel.HardChannel h in lstHard)
            {
                lstKeys.Add(new Channel.Channel_Key(h));
            }
            mainContorller.GetHardWareCtrl().ChangeChannelUsedFlag(lstKeys, isOpen);
        }

        /// <summary>
        /// Returns distinct hardware channels in first-seen order, with duplicates dropped by
        /// List.Contains.
        /// </summary>
        private static List<Channel.HardChannel> GetChannels(List<WPFRennelia> lstRennelia)
        {
            List<Channel.HardChannel> lstHard = new List<Channel.HardChannel>();
            foreach (WPFRennelia t in lstRennelia)
            {
                if (!lstHard.Contains(t.m_HardChannel))
                {
                    lstHard.Add(t.m_HardChannel);
                }
            }
            return lstHard;
        }
        /// <summary>
        /// Returns one signal per wrapper in list order, with duplicates kept.
        /// </summary>
        private static List<Algorithm.Signal> GetSignals(List<WPFRennelia> lstRennelia)
        {
            List<Algorithm.Signal> signals = new List<Algorithm.Signal>();
            foreach (WPFRennelia t in lstRennelia)
            {
                signals.Add(t.Signal);
            }
            return signals;
        }

        #endregion




        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Detaches the CoordinateChanged handler that SetParam attached, provided a signal was
        /// set.
        /// </summary>
        public void Dispose()
        {
            if (Signal != null)
            {
                this.Signal.CoordinateChanged -= signal_CoordinateChanged;
            }
        }
        #endregion
    }
}
