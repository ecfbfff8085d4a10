/*
 * Wraps one signal of a pulse-counter hardware channel as a bindable WPF view model and sends
 * edits back to whichever store owns that signal. CreateWPFChannel builds an instance, picks the
 * per-signal counter parameter when the channel's sensor code is 2, and calls RefreshParam.
 * RefreshParam fills the bound properties and sets the private mode m_PlusType to plain pulse,
 * rennelia or torque. The Modify methods and the static ModifyChannelStatus branch on that mode:
 * plain pulse writes to the analysis Signal, rennelia to keyed hardware parameters, and torque to
 * SignalBaseParam entries followed by a channel-info push. Most hardware-side changes are wrapped
 * in StopSample and ScopSample on the shared IMainController.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using Common;
using Algorithm;
using Channel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ParamSetup
{
    /// <summary>
    /// 脉冲计数通道类 调用WPF属性非空限制
    /// </summary>
    public class WPFPluse : INotifyPropertyChanged
    {
        #region 对外部公开可用的字段
        /// <summary>
        /// Maps the display text held in SensorType back through the helper and casts the result to
        /// SensorTypeEnum, so it is only meaningful after RefreshParam has filled SensorType.
        /// </summary>
        public ParamSetupCommon.SensorTypeEnum GetSensorTypeEnum()
        {
            // If SensorType is still unset (before RefreshParam), the helper receives null.
            return (ParamSetupCommon.SensorTypeEnum)ParamSetupCommon.SensorTypeHelper.GetSensorType(SensorType);
        }
        /// <summary>
        /// 通道关联主控制类
        /// </summary>
        public IMainController m_MainController;
        /// <summary>
        /// 计数器类型
        /// </summary>
        private PlusType m_PlusType;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="signalParam"></param>
        public WPFPluse(SignalBaseParam signalParam)
        {
            // ValueUnit starts as an empty string rather than null, so bindings show nothing
            // instead of a null value.
            ValueUnit = "";
            // Editing is allowed by default; CreateWPFChannel overwrites this with the controller
            // and lock state.
            IsCanModifyParam = true;
            // May be null: CreateWPFChannel passes null for every channel whose sensor code is not
            // 2, or when no matching counter parameter exists. The torque branches of the Modify
            // methods then do nothing.
            SignalBaseParam = signalParam;
            // The list must exist before RefreshParam runs, because RefreshParam clears and
            // refills this same instance and never replaces it.
            SensorTypeList = new ObservableCollection<string>();
            // Setup holds localized text fetched by a fixed text id. It has no change
            // notification, so it is only read once, when bound.
            Setup = ObdeVio.MultiLanguage.GetText(410);
        }
        /// <summary>
        /// 通道
        /// </summary>
        public HardChannel m_HardChannel { get; set; }
        /// <summary>
        /// 信号
        /// </summary>
        public Signal Signal { get; set; }
        #endregion

        #region  属性
        /// <summary>
        /// 唯一标识ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 计数器信号
        /// </summary>
        public SignalBaseParam SignalBaseParam { get; set; }
        /// <summary>
        /// 信号状态
        /// </summary>
        private int _signalStatus;
        public int SignalStatus
        {
            get
            {
                return _signalStatus;
            }
            set
            {
                // Notifies only on a real change, so repeated refreshes with the same status do
                // not re-render bound controls.
                if (_signalStatus != value)
                {
                    _signalStatus = value;
                    OnPropertyChanged("SignalStatus");
                }
            }
        }

        #region  UI绑定的属性
        /// <summary>
        /// 值
        /// </summary>
        private string _value;
        public string Value
        {
            get { return _value; }
            set
            {
                // Unlike most setters here, Value raises PropertyChanged even when the new text
                // equals the old one.
                _value = value;
                OnPropertyChanged("Value");
            }
        }
        private string _DataUnit;
        /// <summary>
        /// 数据单位
        /// </summary>
        public string DataUnit
        {
            get { return _DataUnit; }
            set
            {
                // No equality check: every assignment, including the one in each RefreshParam,
                // notifies listeners.
                _DataUnit = value;
                OnPropertyChanged("DataUnit");
            }
        }

        /// <summary>
        /// 计量值单位
        /// </summary>
        private string _ValueUnit;
        public string ValueUnit
        {
            get { return _ValueUnit; }
            set
            {
                // Notifies on every assignment, even when the text is unchanged.
                _ValueUnit = value;
                OnPropertyChanged("ValueUnit");
            }
        }
        /// <summary>
        /// 图形颜色
        /// </summary>
        private Color _color;
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Compares all four ARGB channels, so a change in alpha alone still counts as a
                // change.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }
            }
        }
        /// <summary>
        /// 通道名称
        /// </summary>
        public string _channelName;
        public string ChannelName
        {
            get
            {
                return _channelName;
            }
            set
            {
                // Ordinal string comparison: a change only in letter case still counts as new and
                // notifies.
                if (_channelName != value)
                {
                    _channelName = value;
                    OnPropertyChanged("ChannelName");
                }
            }
        }
        /// <summary>
        /// 测量范围上限值
        /// </summary>
        private float _maxValue;
        public float MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                if (_maxValue != value)
                {
                    // A new maximum is kept only when it is strictly above the current MinValue;
                    // otherwise it is dropped silently with no notification. Example: with Min 0
                    // and Max 100, setting Max to -5 leaves 100 in place.
                    if (MinValue < value)
                    {
                        _maxValue = value;
                        // Both names are raised so that bindings validating either bound are
                        // re-evaluated together.
                        OnPropertyChanged("MaxValue");
                        OnPropertyChanged("MinValue");
                    }
                }

            }
        }
        /// <summary>
        /// 测量范围下限值
        /// </summary>
        private float _minValue;
        public float MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                if (_minValue != value)
                {
                    // A new minimum is kept only when it is strictly below the current MaxValue;
                    // otherwise it is dropped silently. Example: with Min 0 and Max 100, setting
                    // Min to 150 keeps 0, while setting Min to 50 is accepted.
                    if (value < MaxValue)
                    {
                        _minValue = value;
                        OnPropertyChanged("MinValue");
                        OnPropertyChanged("MaxValue");
                    }
                }
            }
        }
        /// <summary>
        /// 信号详细
        /// </summary>
        private string _signalDetail;
        public string SignalDetail
        {
            get
            {
                return _signalDetail;
            }
            set
            {
                // Ordinal comparison against the cached text; ModifyDetail uses this cached value
                // to detect unchanged input.
                if (_signalDetail != value)
                {
                    _signalDetail = value;
                    OnPropertyChanged("SignalDetail");
                }
            }
        }
        /// <summary>
        /// 计量方式
        /// </summary>
        public string Setup { get; set; }
        /// <summary>
        /// 可选的计量方式
        /// </summary>
        private List<string> _meterageList;
        public List<string> MeterageList
        {
            get
            {
                return _meterageList;
            }
            set
            {
                // Compares references, so assigning a fresh list with identical contents still
                // notifies; RefreshParam does this each time the query returns a new list.
                if (_meterageList != value)
                {
                    _meterageList = value;
                    OnPropertyChanged("MeterageList");
                }
            }
        }

        /// <summary>
        /// 当前采用的计量方式
        /// </summary>
        private string _meterage;
        public string Meterage
        {
            get
            {
                return _meterage;
            }
            set
            {
                // Ordinal comparison; Meterage is filled by RefreshParam from the hardware
                // channel's meterage type.
                if (_meterage != value)
                {
                    _meterage = value;
                    OnPropertyChanged("Meterage");
                }
            }
        }

        /// <summary>
        /// 能否修改参数
        /// </summary>
        private bool _IsCanModifyParam;
        public bool IsCanModifyParam
        {
            get
            {
                return _IsCanModifyParam;
            }
            set
            {
                // The constructor sets this to true, and CreateWPFChannel may then flip it to
                // false, which notifies bound controls.
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;
                    OnPropertyChanged("IsCanModifyParam");
                }
            }
        }
        /// <summary>
        /// 传感器类型
        /// </summary>
        private string _SensorType;
        public string SensorType
        {
            get
            {
                return _SensorType;
            }
            set
            {
                // The text is produced from the channel's integer sensor code by the helper in
                // RefreshParam.
                if (_SensorType != value)
                {
                    _SensorType = value;
                    OnPropertyChanged("SensorType");
                }
            }
        }
        /// <summary>
        /// 所有的传感器类型
        /// </summary>
        private ObservableCollection<string> _SensorTypeList;
        public ObservableCollection<string> SensorTypeList
        {
            // The setter raises no notification; updates reach the UI through the
            // ObservableCollection's own add and clear events instead.
            get { return _SensorTypeList; }
            // Replacing the collection after binding would leave bound controls on the old
            // instance, because no notification is raised.
            set { _SensorTypeList = value;}
        }
        #endregion
        /// <summary>
        /// 组
        /// </summary>
        public Group m_Group;
        #endregion

        #region 公有方法
        /// <summary>
        /// 创建UI界面需要的WPF可用对象
        /// </summary>
        /// <param name="iMainController">操作控制器</param>
        /// <param name="hard">通道</param>
        /// <param name="signal">通道绑定的信号</param>
        /// <param name="group">组</param>
        /// <returns>WPF对象</returns>
        public static WPFPluse CreateWPFChannel(IMainController iMainController,
                                                HardChannel hard,
                                                Signal signal,
                                                Group group)
        {
            // Editing is allowed only when the controller permits parameter changes and the
            // channel is not locked; both conditions must hold.
            var bIsCanModify = iMainController.IsCSCanModifyParam() && !iMainController.IsChannelLock(); //判断能否修改参数
            // The cast uses as, so a hard channel whose measure info is not a PulseCounterChnParam
            // gives null here, and the next line dereferences it.
            var pChannel = hard.m_MeasureInfo as PulseCounterChnParam;
            WPFPluse wChannel;
            // Sensor code 2 uses a per-signal counter parameter chosen by an index derived from
            // the signal's type.
            if (pChannel.GetSensorType() == 2)
            {
                int index = PulseCounterChnParam.GetIndex(signal.GetSignalType());
                // If the parameter array is null or too short for the index, the instance gets
                // null. Example: index 3 with a 3-element array gives null, since valid indexes
                // are 0 to 2.
                wChannel = new WPFPluse(pChannel.m_ChnParams == null || pChannel.m_ChnParams.Length <= index
                                        ? null
                                        : pChannel.m_ChnParams[index]);
            }
            else
            {
                wChannel = new WPFPluse(null);
            }
            wChannel.m_MainController = iMainController;
            // The ID is the one-based machine number, a dash, and the one-based channel number
            // padded to two digits. Example: machine 0, channel 4 gives "1-05"; machine 0, channel
            // 9 gives "1-10".
            wChannel.ID = string.Format((hard.m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}", hard.m_nMachineID + 1, hard.m_nMacChnID + 1);
            wChannel.m_Group = group;
            wChannel.Signal = signal;
            wChannel.m_HardChannel = hard;
            wChannel.IsCanModifyParam = bIsCanModify;
            // Must come last: RefreshParam dereferences m_HardChannel and Signal, so both have to
            // be set before this call.
            wChannel.RefreshParam();
            return wChannel;
        }
        /// <summary>
        /// 刷新显示的具体参数
        /// </summary>
        public void RefreshParam()
        {
            // Uses as; the calls below assume the measure info is a PulseCounterChnParam.
            PulseCounterChnParam pChannel = m_HardChannel.m_MeasureInfo as PulseCounterChnParam;
            // Converts the integer sensor code to its display text through the helper dictionary.
            SensorType = ParamSetupCommon.SensorTypeHelper.GetSensorType(pChannel.GetSensorType());
            // Clearing first keeps repeated refreshes from adding the same entries again.
            SensorTypeList.Clear();
            // Only a channel that can be switched to rennelia offers every sensor type and can leave
            // the plain pulse mode; otherwise only RandomSiginal is listed and the mode is fixed
            // to PlusSianlByPlusChannel.
            if (pChannel.m_IsSwitchPulseToRennelia)
            {
                // Adds every display name in the dictionary's key enumeration order, which becomes
                // the order shown in the selection list.
                foreach (var type in ParamSetupCommon.SensorTypeHelper.SensorTypeDictionary.Keys)
                {
                    SensorTypeList.Add(ParamSetupCommon.SensorTypeHelper.SensorTypeDictionary[type]);
                }
                // Sensor code 1 selects rennelia mode and code 2 selects torque mode; any other
                // code stays in plain pulse mode.
                if (pChannel.GetSensorType() == 1)
                {
                    m_PlusType = PlusType.RenneliaChannelByPlusChannel;
                }
                else if (pChannel.GetSensorType() == 2)
                {
                    m_PlusType = PlusType.TorgueSignalByPlusChannel;
                }
                else
                {
                    m_PlusType = PlusType.PlusSianlByPlusChannel;
                }
            }
            else
            {
                foreach (var type in ParamSetupCommon.SensorTypeHelper.SensorTypeDictionary.Keys)
                {
                    // Only the Pluse entry is kept, so the list holds a single choice.
                    if (type != ParamSetupCommon.SensorTypeEnum.Pluse) continue;
                    SensorTypeList.Add(ParamSetupCommon.SensorTypeHelper.SensorTypeDictionary[type]);
                }
                m_PlusType = PlusType.PlusSianlByPlusChannel;
            }
            // SignalStatus is 1 when the signal reports on and 0 otherwise. Note that the analysis
            // signal's own status codes (0 and 2) differ from this.
            SignalStatus = Signal.IsSignalStatusON() ? 1 : 0;
            // These setters enforce Min < Max against the current values, so the order of
            // assignments below matters.
            MaxValue = (float)Signal.GetMaxCoordValue();
            // If the new range lies entirely below the old one, this MinValue is accepted but
            // MaxValue, set just before it, was refused for not exceeding the old minimum; it is
            // therefore set once more after MinValue.
            MinValue = (float)Signal.GetMinCoordValue();
            // Example: with an old range of 100..200 and a new range of 0..50, Max 50 is first
            // refused because it is not above 100, then Min 0 is accepted, and this line then
            // accepts 50.
            MaxValue = (float)Signal.GetMaxCoordValue();
            SignalDetail = Signal.GetSignalDetail();
            DataUnit = Signal.GetUnit();
            ChannelName = Signal.GetName();
            int intColor = Signal.GetColor();
            // The integer is read as packed ARGB with alpha in the high byte, so a value with a
            // zero top byte shows as fully transparent.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(intColor);
            // Copies the channels one by one to turn the System.Drawing color into the WPF media
            // color that bindings use.
            Color = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            // The list of available meterage choices depends on the hardware channel's measure
            // type.
            MeterageList = Channel.IniCfgQuery.GetMeterageByMeasureType(m_HardChannel.MeasureType);
            // The current choice is looked up by name from the channel's stored meterage type,
            // separately from the list above.
            Meterage = Channel.IniCfgQuery.GetMeasureMeterageName(m_HardChannel.m_nMeterageType);
        }
        /// <summary>
        /// 修改信号详细
        /// </summary>
        /// <param name="detail"></param>
        public void ModifyDetail(string detail)
        {
            // Only this Modify method skips unchanged input. It compares against the cached bound
            // text, not against the signal's current value.
            if (_signalDetail == detail)
            {
                return;
            }
            // The write target depends on the mode: the analysis signal for plain pulse, a keyed
            // hardware parameter for rennelia, and the per-signal counter parameter for torque.
            if (m_PlusType == PlusType.PlusSianlByPlusChannel)
            {
                // None of the Modify methods update the bound properties themselves; the new
                // detail shows only after the property is set again, for example by RefreshParam.
                Signal.SetSignalDetail(detail);
            }
            else if (m_PlusType == PlusType.RenneliaChannelByPlusChannel)
            {
                // Writes the text as a keyed hardware parameter. Unlike the torque branch, it does
                // not stop and restart sampling around the write.
                m_MainController.GetHardWareCtrl().ModifyParam(new Channel_Key(m_HardChannel), 108, detail, false, true);
            }
            else if (m_PlusType == PlusType.TorgueSignalByPlusChannel)
            {
                // When SignalBaseParam is null, for example because the array was too short at
                // creation, the edit is dropped with no error.
                if (SignalBaseParam != null)
                {
                    // Sampling is stopped before the shared counter parameter is changed and
                    // pushed to hardware, and restarted afterwards.
                    m_MainController.StopSample(false);
                    SignalBaseParam.m_Detail = detail;
                    // The whole hardware channel's info is sent, so every counter parameter on it
                    // is pushed, not only this one.
                    m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
                    m_MainController.ScopSample();
                }
            }
        }
        /// <summary>
        /// 修改颜色
        /// </summary>
        /// <param name="color"></param>
        public void ModifyColor(int color)
        {
            // The color is the packed ARGB integer, the same format RefreshParam reads with
            // Signal.GetColor.
            if (m_PlusType == PlusType.PlusSianlByPlusChannel)
            {
                Signal.SetColor(color);
            }
            else if (m_PlusType == PlusType.RenneliaChannelByPlusChannel)
            {
                // For rennelia the integer is sent as its decimal string, as the keyed parameter
                // API takes text.
                m_MainController.GetHardWareCtrl().ModifyParam(new Channel_Key(m_HardChannel), 222, color.ToString(), false, true);
            }
            else if (m_PlusType == PlusType.TorgueSignalByPlusChannel)
            {
                if (SignalBaseParam != null)
                {
                    // Same stop, write, push, restart sequence as the torque branch of
                    // ModifyDetail.
                    m_MainController.StopSample(false);
                    SignalBaseParam.m_Color = color;
                    m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
                    m_MainController.ScopSample();
                }
            }
        }
 
        /// <summary>
        /// 修改接入信号单位
        /// </summary>
        /// <param name="unit"></param>
        public void ModifyUnit(string unit)
        {
            if (m_PlusType == PlusType.PlusSianlByPlusChannel)
            {
                // Plain pulse mode changes only the analysis signal; no hardware call and no
                // sampling pause.
                Signal.SetUnit(unit);
            }
            else if (m_PlusType == PlusType.RenneliaChannelByPlusChannel)
            {
                // Rennelia unit changes are wrapped in a stop and restart of sampling, unlike the
                // rennelia detail and color writes.
                m_MainController.StopSample(false);
                m_MainController.GetHardWareCtrl().ModifyParam(new Channel_Key(m_HardChannel), 7, unit, false, true);
                m_MainController.ScopSample();
            }
            else if (m_PlusType == PlusType.TorgueSignalByPlusChannel)
            {
                // Silently skipped when no per-signal counter parameter was found for this signal.
                if (SignalBaseParam != null)
                {
                    m_MainController.StopSample(false);
                    SignalBaseParam.m_Unit = unit;
                    m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
                    m_MainController.ScopSample();
                }
            }
        }

        /// <summary>
        /// 修改信号名称
        /// </summary>
        /// <param name="name"></param>
        public void ModifyName(string name)
        {
            if (m_PlusType == PlusType.PlusSianlByPlusChannel)
            {
                // Renames the analysis signal directly; the bound ChannelName keeps the old text
                // until the next refresh.
                Signal.ChangeSignalName(name);
            }
            else if (m_PlusType == PlusType.RenneliaChannelByPlusChannel)
            {
                // Sampling pauses around the keyed name write, in the same way as ModifyUnit.
                m_MainController.StopSample(false);
                m_MainController.GetHardWareCtrl().ModifyParam(new Channel_Key(m_HardChannel), 107, name, false, true);
                m_MainController.ScopSample();
            }
            else if (m_PlusType == PlusType.TorgueSignalByPlusChannel)
            {
                if (SignalBaseParam != null)
                {
                    // Stop, set the name on the counter parameter, push the whole channel,
                    // restart.
                    m_MainController.StopSample(false);
                    SignalBaseParam.m_Name = name;
                    m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
                    m_MainController.ScopSample();
                }
            }
        }
        /// <summary>
        /// 修改通道信号开启状态
        /// </summary>
        /// <param name="mianController"></param>
        /// <param name="lst"></param>
        /// <param name="isOpen"></param>
        public static void ModifyChannelStatus(IMainController mianController, IList<WPFPluse> lst, bool isOpen)
        {
            // Returning before StopSample means an empty selection does not interrupt sampling.
            if (lst.Count == 0)
            {
                return;
            }
            //1.全部暂停采集
            mianController.StopSample(false);
            // The selection is split by mode. lstP holds plain pulse entries, lstT rennelia
            // entries and lstS torque entries; each group is handled below while sampling stays
            // stopped.
            List<WPFPluse> lstP = new List<WPFPluse>();
            List<WPFPluse> lstT = new List<WPFPluse>();
            List<WPFPluse> lstS = new List<WPFPluse>();
            foreach (WPFPluse pWPF in lst)
            {
                if (pWPF.m_PlusType == PlusType.PlusSianlByPlusChannel)
                {
                    lstP.Add(pWPF);
                }
                else if (pWPF.m_PlusType == PlusType.RenneliaChannelByPlusChannel)
                {
                    lstT.Add(pWPF);
                }
                else if (pWPF.m_PlusType == PlusType.TorgueSignalByPlusChannel)
                {
                    lstS.Add(pWPF);
                }
            }
            if (lstP.Count > 0)
            {
                foreach (var ch in lstP)
                {
                    // Analysis signal status 0 means open and 2 means closed; the selected signals
                    // are updated before their physical channels are checked.
                    ch.Signal.SetSignalStatus(isOpen ? 0 : 2);
                }
                //更新物理通道的启用状态
                AnalysisTime anaTime = mianController.GetOnlineAnalysisTime() as AnalysisTime;
                // The cast uses as, and the loop below calls into anaTime without a null check.
                List<HardChannel> lstHardOpenChannel = new List<HardChannel>(); //这次开启的信号物理通道
                List<HardChannel> lstHardCloseChannel = new List<HardChannel>();//这次关掉的信号物理通道
                foreach (var ch in lstP)
                {
                    bool isOpenStatus = false;//该物理通道的计数器信号是否有开启状态
                    // All analysis signals on the physical channel are checked, including ones not
                    // in the selection. Example: if signal A is still open and only B is closed,
                    // the channel stays used.
                    List<Signal> lstSignals = anaTime.GetSignalsBaseHardChannel(ch.m_HardChannel);
                    foreach (var signal in lstSignals)
                    {
                        if (signal.GetSignalStatus() == 0)
                        {
                            isOpenStatus = true;
                            break;
                        }
                    }
                    if (isOpenStatus)
                    {
                        // A channel is queued for opening only if it is not already used; Contains
                        // prevents duplicates when several selected signals share one channel.
                        if (!ch.m_HardChannel.IsChannelUsed() && !lstHardOpenChannel.Contains(ch.m_HardChannel))
                        {
                            lstHardOpenChannel.Add(ch.m_HardChannel);
                        }
                    }
                    else
                    {
                        // A channel is queued for closing only if it is currently used and none of
                        // its signals is open.
                        if (ch.m_HardChannel.IsChannelUsed() && !lstHardCloseChannel.Contains(ch.m_HardChannel))
                        {
                            lstHardCloseChannel.Add(ch.m_HardChannel);
                        }
                    }
                }
                // The physical used flags are changed first, then every counter parameter on those
                // same channels is set to match.
                ModdifyChannelUsedStatus(mianController, lstHardOpenChannel, true);
                ModdifyChannelUsedStatus(mianController, lstHardCloseChannel, false);
                ModidySignalBaseParamUsedStatus(mianController, lstHardOpenChannel, true);
                ModidySignalBaseParamUsedStatus(mianController, lstHardCloseChannel, false);
            }
            if (lstT.Count > 0)
            {
                // Each physical channel appears once, even if several selected entries share it.
                List<HardChannel> hardChs = GetChannels(lstT);
                // For rennelia, every counter parameter on the affected channels takes the new
                // state and is pushed before the used flag itself changes.
                ModidySignalBaseParamUsedStatus(mianController, hardChs, isOpen);
                List<Channel_Key> keys = new List<Channel_Key>();
                foreach (var ch in hardChs)
                {
                    keys.Add(new Channel_Key(ch));
                }
                // All affected physical channels get the requested used flag, with no check of
                // their other signals.
                mianController.GetHardWareCtrl().ChangeChannelUsedFlag(keys, isOpen);
                //如果该物理通道下的脉冲信号都为关闭状态则关闭该物理通道
                AnalysisTime anaTime = mianController.GetOnlineAnalysisTime() as AnalysisTime;
                List<HardChannel> hardCloseChs = new List<HardChannel>();
                foreach (var ch in hardChs)
                {
                    bool isOpenStatus = false;//该物理通道的计数器信号是否有开启状态
                    List<Signal> lstSignals = anaTime.GetSignalsBaseHardChannel(ch);
                    foreach (var signal in lstSignals)
                    {
                        if (signal.GetSignalStatus() == (isOpen ? 0 : 2))
                        {
                            isOpenStatus = true;
                            break;
                        }
                    }
                    if (!isOpenStatus)
                    {
                        hardCloseChs.Add(ch);
                    }
                }
                // For rennelia, every analysis signal on the affected physical channels is set to the
                // new state, and not only the selected ones.
                ModidySignalUsedStatus(mianController, hardChs, isOpen);
                //如需该物理通道下的计数器信号都为关闭状态则关闭该物理通道
                hardCloseChs.Clear();
                foreach (var ch in hardChs)
                {
                    if (ch.m_MeasureInfo is PulseCounterChnParam)
                    {
                        bool isOpenStatus = false;//该物理通道的计数器信号是否有开启状态
                        var pChn = ch.m_MeasureInfo as PulseCounterChnParam;
                        foreach (var sigP in pChn.m_ChnParams)
                        {
                            if (sigP.m_Used == isOpen)
                            {
                                isOpenStatus = true;
                                break;
                            }
                        }
                        if (!isOpenStatus)
                        {
                            hardCloseChs.Add(ch);
                        }
                    }
                }
                // Sets and pushes every counter parameter on these channels to the requested state
                // once more, now that the analysis signals have changed.
                ModidySignalBaseParamUsedStatus(mianController, hardChs, isOpen);
            }
            if (lstS.Count > 0)
            {
                foreach (var s in lstS)
                {
                    // Entries without a counter parameter are skipped, but their channels are
                    // still included in the push below.
                    if (s.SignalBaseParam != null)
                    {
                        // Only the selected counter parameters change; others on the same channel
                        // keep their m_Used value.
                        s.SignalBaseParam.m_Used = isOpen;
                    }
                }
                List<HardChannel> hardChs = GetChannels(lstS);
                // The changed parameters are sent for each distinct physical channel before the
                // open or close decision.
                mianController.GetHardWareCtrl().ChangeChannelInfo(hardChs);
                List<HardChannel> lstHardOpenChannel = new List<HardChannel>(); //这次开启的信号物理通道
                List<HardChannel> lstHardCloseChannel = new List<HardChannel>();//这次关掉的信号物理通道
                foreach (var ch in lstS)
                {
                    if (ch.m_HardChannel.m_MeasureInfo is PulseCounterChnParam)
                    {
                        bool isOpenStatus = false;//该物理通道的计数器信号是否有开启状态
                        var lstSignals = ch.m_HardChannel.m_MeasureInfo as PulseCounterChnParam;
                        // A physical channel counts as open when at least one of its counter
                        // parameters has m_Used set, selected or not.
                        foreach (var signal in lstSignals.m_ChnParams)
                        {
                            if (signal.m_Used)
                            {
                                isOpenStatus = true;
                                break;
                            }
                        }
                        if (isOpenStatus)
                        {
                            // The same dedup and current-state checks as the plain pulse branch,
                            // but driven by the counter parameters instead of the analysis
                            // signals.
                            if (!ch.m_HardChannel.IsChannelUsed() && !lstHardOpenChannel.Contains(ch.m_HardChannel))
                            {
                                lstHardOpenChannel.Add(ch.m_HardChannel);
                            }
                        }
                        else
                        {
                            if (ch.m_HardChannel.IsChannelUsed() && !lstHardCloseChannel.Contains(ch.m_HardChannel))
                            {
                                lstHardCloseChannel.Add(ch.m_HardChannel);
                            }
                        }
                    }
                }
                // The used flags change first, then every analysis signal on those channels is set
                // to status 0 or 2 to match.
                ModdifyChannelUsedStatus(mianController, lstHardOpenChannel, true);
                ModdifyChannelUsedStatus(mianController, lstHardCloseChannel, false);
                ModidySignalUsedStatus(mianController, lstHardOpenChannel, true);
                ModidySignalUsedStatus(mianController, lstHardCloseChannel, false);
            }
            // Sampling restarts once, after all three groups are done.
            mianController.ScopSample();
        }

        /// <summary>
        /// 修改计数器信号开启状态
        /// </summary>
        /// <param name="mianController"></param>
        /// <param name="lstChn"></param>
        /// <param name="isOpen"></param>
        private static void ModidySignalBaseParamUsedStatus(IMainController mianController, List<HardChannel> lstChn, bool isOpen)
        {
            // Channels whose measure info is not a PulseCounterChnParam are skipped here but are
            // still passed to the hardware call below.
            for (int k = 0; k < lstChn.Count; k++)
            {
                var hard = lstChn[k];
                if (hard.m_MeasureInfo is PulseCounterChnParam)
                {
                    var pChannel = hard.m_MeasureInfo as PulseCounterChnParam;
                    // Every counter parameter on the channel is overwritten, so per-signal used
                    // states on that channel are lost.
                    for (int i = 0; i < pChannel.m_ChnParams.Length; i++)
                    {
                        pChannel.m_ChnParams[i].m_Used = isOpen;
                    }
                }
            }
            // Called even for an empty list, so callers always trigger a channel-info push.
            mianController.GetHardWareCtrl().ChangeChannelInfo(lstChn);
            
        }
        /// <summary>
        /// 修改计数器分析时间信号开启状态
        /// </summary>
        /// <param name="mianController"></param>
        /// <param name="lstChn"></param>
        /// <param name="isOpen"></param>
        private static void ModidySignalUsedStatus(IMainController mianController, List<HardChannel> lstChn, bool isOpen)
        {
            // A direct cast, so a non-AnalysisTime result throws InvalidCastException instead of
            // giving null as the as casts elsewhere do.
            AnalysisTime anaTime = (AnalysisTime)mianController.GetOnlineAnalysisTime();
            for (int k = 0; k < lstChn.Count; k++)
            {
                var hard = lstChn[k];
                var listSignal = anaTime.GetSignalsBaseHardChannel(hard);
                if (listSignal.Count != 0)
                {
                    for (int i = 0; i < listSignal.Count; i++)
                    {
                        // Open maps to status 0 and closed to 2, the same codes
                        // ModifyChannelStatus uses for selected plain pulse signals.
                        listSignal[i].SetSignalStatus(isOpen ? 0 : 2);
                    }
                }
            }
        }
        /// <summary>
        /// 修改通道开启状态
        /// </summary>
        /// <param name="mainContorller"></param>
        /// <param name="lstHard"></param>
        /// <param name="isOpen"></param>
        private static void ModdifyChannelUsedStatus(IMainController mainContorller, List<HardChannel> lstHard, bool isOpen)
        {
            // Returns early so that no hardware call is made with an empty key list.
            if (lstHard.Count == 0)
            {
                return;
            }
            List<Channel_Key> lstChannelKey = new List<Channel_Key>();
            foreach (var hrad in lstHard)
            {
                // One key is built per hardware channel; the list is expected to hold each channel
                // once.
                lstChannelKey.Add(new Channel_Key(hrad));
            }
            // All keys are sent in a single call with one shared flag.
            mainContorller.GetHardWareCtrl().ChangeChannelUsedFlag(lstChannelKey, isOpen);
        }
        /// <summary>
        /// 获取所有的物理通道
        /// </summary>
        /// <param name="lstPluse"></param>
        /// <returns></returns>
        private static List<HardChannel> GetChannels(List<WPFPluse> lstPluse)
        {
            List<HardChannel> lst = new List<HardChannel>();
            foreach (var p in lstPluse)
            {
                // Keeps first-seen order and drops repeats, using the channel type's equality.
                if (!lst.Contains(p.m_HardChannel))
                {
                    lst.Add(p.m_HardChannel);
                }
            }
            return lst;
        }
        #endregion

        #region 属性变更事件通知 INotifyPropertyChanged
        /// <summary>
        /// 属性变更事件通知对象
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性变更事件
        /// </summary>
        /// <param name="name"></param>
        private void OnPropertyChanged(string name)
        {
            // Before any binding is attached there are no subscribers and the event is null, so
            // the check avoids a null dereference.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }

}
