/*
 * Bindable view model for one acquisition channel, pairing a HardChannel with its Signal for
 * display and editing. CreateWPFChannelInfo builds an instance and calls SetParam, which copies
 * names, units, ranges, calibration values and measure-type specific values from the hard channel
 * and signal into properties. Edits made through bindings stay in this object until ModifyParam
 * writes them back to the HardChannel and Signal. Character is not stored but rebuilt on every
 * read from the show-parameter configuration and current values, so setters of values it shows
 * also raise a Character change.
 */
using System;
using System.Text;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using FenbeVel;
using Channel;
using Common;
using System.Windows.Controls;
using System.Windows.Media;
namespace ParamCommonControl
{
    public class WPFChannelInfo : NotifyPropertyChanged
    {
        /// <summary>
        /// Replaced whenever MeterageID is assigned; it starts as an empty list so bindings see no
        /// null before then.
        /// </summary>
        private List<string> _UnitList = new List<string>();
        public IHardWareCtrl m_IHardWareCtrl;

        /// <summary>
        /// 当前分析使用 分析时间 对象
        /// </summary>
        public AnalysisTime m_AnalysisTime { get; set; }

        /// <summary>
        /// 未显示参数直接使用当前通道对象
        /// </summary>
        public HardChannel m_HardChannel { get; set; }

        public GroupChannelManage m_InstruementManage { get; set; }

        public string RunName { get; set; }


        public string ChannelNumber { get; set; }



        private string _channelName;
        public string ChannelName 
        {
            get { return _channelName; }
            set 
            {
                _channelName = value;
                OnPropertyChanged("ChannelName");
            }
        }
        private string _tag;
        public string Tag
        {
            get { return _tag; }
            set
            {

                // When a manager is attached and the channel needs its detail on the hardware,
                // CheckChannelDetail may rewrite the value through ref, so the stored tag can
                // differ from what was assigned. m_InstruementManage and m_HardChannel must
                // already be set, as they are when SetParam and RefreshUI assign Tag.
                if (null != m_InstruementManage  && Channel.HardChannel.IsNeedSetDetailToHardChannel(m_HardChannel))
                {
                    m_InstruementManage.CheckChannelDetail(m_HardChannel, ref value);
                }
                _tag = value;
                OnPropertyChanged("Tag");
            }
        }

        //文本显示
        public string StrMeasureType { get; set; }

        private int _MeterageID;

        /// <summary>
        /// Raises no MeterageID notification itself. It reloads UnitList from the units configured
        /// for the new meterage, then may replace that list for GPS signals. Signal must already be
        /// set for that override to apply.
        /// </summary>
        public int MeterageID
        {
            get { return _MeterageID; }
            set
            {
                _MeterageID = value;
                UnitList = IniCfgQuery.GetUnitByMeterage(_MeterageID);

                if (Signal != null)
                {
                    int signalType = Signal.GetSignalType();

                    // Only type 33 signals that are also GPSSignal instances get the fixed lists
                    // for m_nGPSType 4, 5 and 6; any other GPS type keeps the configured list.
                    if (signalType == 33)
                    {
                        Algorithm.GPSSignal appGps = Signal as Algorithm.GPSSignal;

                        if (appGps != null)
                        {
                            switch (appGps.GetGPSAttri().m_nGPSType)
                            {
                                case 4:
                                    UnitList = new List<string>() { "km/h", "m/s" };
                                    break;
                                case 5:
                                    UnitList = new List<string>() { "m" };
                                    break;
                                case 6:
                                    UnitList = new List<string>() { "km" };
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }  
            }
        }

        private string meterage;
        public string Meterage
        {
            get { return meterage; }
            set
            {
                meterage = value;
                OnPropertyChanged("Meterage");
            }
        }

        private string unit;
        public string Unit
        {
            get { return unit; }
            set
            {
                unit = value;
                OnPropertyChanged("Unit");
                OnPropertyChanged("Character");
            }
        }

        private string _EngiUnit;
        public string EngiUnit
        {
            get { return _EngiUnit; }
            set
            {
                _EngiUnit = value;
                OnPropertyChanged("EngiUnit");
            }
        }

        public List<string> UnitList
        {
            get { return _UnitList; }
            set
            {
                _UnitList = value;
                OnPropertyChanged("UnitList");
            }
        }
     
        public string SampleFrequency
        {
            get;
            set;
        }

        public string StartTime
        {
            get ;
            set ;
        }

        public string StoreWay
        {
            get;
            set;
        }

        public string RecordTime
        {
            get;
            set;
        }

        public Algorithm.Signal Signal
        {
            get;
            set;
        }

        private List<int> _meterageIDList;
        public List<int> MeterageIDList
        {
            get { return _meterageIDList; }
            set
            {
                // Compares references only, so assigning the same list object again raises
                // nothing, even if its contents changed.
                if (_meterageIDList != value)
                {
                    _meterageIDList = value;
                    OnPropertyChanged("MeterageIDList");

                }
            }
        }

        private List<string> _meterageList;
        public List<string> MeterageList
        {
            get { return _meterageList; }
            set
            {
                if (_meterageList != value)
                {
                    _meterageList = value;
                    OnPropertyChanged("MeterageList");

                }
            }
        }


        private string _rand;
        public string Rand
        {
            get { return _rand; }
            set
            {
                _rand = value;
                OnPropertyChanged("Rand");
            }
        }
        
        private System.Windows.Media.Color color;
        public System.Windows.Media.Color Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged("Color");
            }
        }

        public int nMeasureType
        {
            get;
            set;
        }

        public string SensorType
        {
            get;
            set;
        }

    
        public string LowFreq
        {
            get;
            set;
        }

        public string SensorSlope
        {
            get;
            set;
        }

        public string SensorInter
        {
            get;
            set;
        }

        public string IntegralNet
        {
            get;
            set;
        }

        public string InitPress
        {
            get;
            set;
        }

        public string InitResis
        {
            get;
            set;
        }

        public string LeadResis
        {
            get;
            set;
        }
        private string character;
        /// <summary>
        /// The getter rebuilds the summary on every read from the hard channel, the configured show
        /// list and this object's values, and returns null without a hard channel. Assigning any
        /// value raises the change notification that makes bound views re-read it; whatever is
        /// assigned, the getter still returns the rebuilt text.
        /// </summary>
        public string Character
        {
            get
            {

                if (m_HardChannel != null)
                {


                    //根据硬通道是否是模拟量通道判断是否显示参数
                    bool bAnalogChn = m_HardChannel.IsAnalogChn();
                    bool bRotaSpeed = m_HardChannel.IsRotateChn();
                    // Channels that are neither analog nor rotation-speed get null, so no summary
                    // is shown for them.
                    if (!bAnalogChn && !bRotaSpeed)
                    {
                        return null;//如果是数字通道 不需要显示参数
                    }
                    StringBuilder sb = new StringBuilder();
                    //显示是根据配置文件的显示项


                    List<ShowParamInfo> lstShowParam = m_IHardWareCtrl.GetShowParamList(m_HardChannel.m_nInstrumentType,
                        m_HardChannel.m_nInterfaceType,
                        m_HardChannel.MeasureType);
                    if (lstShowParam != null && lstShowParam.Count > 0)
                    {
                        foreach (ShowParamInfo shInfo in lstShowParam)
                        {
                            if (shInfo != null)
                            {
                                // IDs 4 and 5 are left out of the generic loop. Every other entry
                                // is appended as its name, a colon and the value from
                                // GetSelectVal, and is skipped when that value is empty.
                                if (shInfo.ShowParamID == 4 || shInfo.ShowParamID == 5)
                                {
                                    continue;
                                }
                                string value = GetSelectVal(this, shInfo.ShowParamID);
                                string formatTxt = shInfo.ShowParamName + ":{0}";
                                AppendString(sb, formatTxt, value);                               
                            }
                        }
                    }
                    #region 应变增加特殊显示参数
                    if (bAnalogChn)
                    {

                        bool lead = false;
                        bool coefficient = false;
                        bool initalResistance = false;
                        bool elastics = false;
                        bool possion = false;
                        // The strain display list is looked up only for measure type 2. For any
                        // other analog type all five flags stay false, and only the coefficient
                        // part below can add text.
                        if (nMeasureType == 2)
                        {
                            int MeterageID = this.MeterageID;
                            int BridgeType = this.BridgeWayId;
                            List<int> lstdispaly = StrainParam.GetDisplayParam(MeterageID, BridgeType, m_HardChannel.m_AmplifierInfo.m_bCustomBridgeVol);
                            lead = lstdispaly.Contains(29);
                            coefficient = lstdispaly.Contains(31);
                            initalResistance = lstdispaly.Contains(30);
                            elastics = lstdispaly.Contains(33);
                            possion = lstdispaly.Contains(32);
                        }

                        // Each ID found in the display list appends one labelled value: 29 appends
                        // StrainGauge, 31 StrainSensecoef, 30 Lead, 33 Elasticity and 32 Posion.
                        // The localized label is passed as the format string, so the value appears
                        // only where that text holds a {0} placeholder.
                        if (lead)
                        {
                            AppendString(sb, ObdeVio.MultiLanguage.GetText(1950), StrainGauge.ToString());//应变计电阻
                        }

                        if (coefficient)
                        {
                            AppendString(sb, ObdeVio.MultiLanguage.GetText(1951), StrainSensecoef.ToString());//灵敏度系数
                        }

                        if (initalResistance)
                        {
                            AppendString(sb, ObdeVio.MultiLanguage.GetText(1952), Lead.ToString());//引线电阻
                        }

                        if (elastics)
                        {
                            AppendString(sb, ObdeVio.MultiLanguage.GetText(1953), Elasticity.ToString());//弹性模量
                        }

                        if (possion)
                        {
                            AppendString(sb, ObdeVio.MultiLanguage.GetText(1954), Posion.ToString());//泊松比
                        }


                        // Shows one coefficient chosen by m_nUseCoiefType. 0 gives TransFactor, 1
                        // gives the K/B formula text, and 2 gives the calibration detail read live
                        // from the hard channel. Other values add nothing.
                        if (m_HardChannel.IsShowCoief())
                        {
                            if (m_HardChannel.m_nUseCoiefType == 0)//转换系数
                            {
                                AppendString(sb, ObdeVio.MultiLanguage.GetText(1904), TransFactor.ToString());

                            }
                            else if (m_HardChannel.m_nUseCoiefType == 1)//标校系数
                            {
                                AppendString(sb, ObdeVio.MultiLanguage.GetText(1905), CalibrateCoiefResult);

                            }
                            else if (m_HardChannel.m_nUseCoiefType == 2)//排扰值标校
                            {
                                AppendString(sb, ObdeVio.MultiLanguage.GetText(1906), CalibrateResult);


                            }
                        }
                    }
                    #endregion
                    return sb.ToString();
                }
                return null;
            }
            set
            {
                character = value;
                OnPropertyChanged("Character");
            }
        }

        //摘要字符串拼接
        private void AppendString(StringBuilder sb, string formatStr, string appStr)
        {
            // Does nothing when the builder is null or the format or value is empty, so blank
            // parameters leave no gap. A space goes only between entries: appending A:{0} with 1
            // and then B:{0} with 2 gives A:1 B:2.
            if (sb != null && ( !string.IsNullOrEmpty(formatStr)) && (!string.IsNullOrEmpty(appStr)))
            {
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    sb.Append(" ");  //拼接信息为空添加分隔符
                }
                sb.AppendFormat(formatStr, appStr);
               
            }
        }
        /// <summary>
        /// 获取选择下拉框中选中的项
        /// </summary>
        public static string GetSelectVal(WPFChannelInfo info, int ShowParamID)
        {
            // Returns an empty string when the info has no hard channel. ID 15 takes the repair
            // channel name from the AnalysisTime, which must then be set. Every other ID is filled
            // by the hard channel through ref, so val stays empty if that call leaves it
            // unchanged.
            string val = "";
            HardChannel hard = info.m_HardChannel;
            AnalysisTime analysis = info.m_AnalysisTime;
            if (hard != null)
            {
                if (ShowParamID == 15)//修复通道
                {
                    val = analysis.GetRepairChnName(hard);
                }
                else
                {
                    hard.GetParamValue(ShowParamID, ref val);
                }
            }
            return val;
        }

        private double transFactor;
        public double TransFactor
        {
            get { return transFactor; }
            set
            {
                transFactor = value;
                OnPropertyChanged("TransFactor");
                OnPropertyChanged("Character");
            }
        }

        private string inputMode;
        public string InputMode
        {
            get { return inputMode; }
            set
            {
                inputMode = value;
                OnPropertyChanged("InputMode");
                OnPropertyChanged("Character");
            }

        }

        private string upFreq;
        public string UpFreq
        {
            get { return upFreq; }
            set
            {
                upFreq = value;
                OnPropertyChanged("UpFreq");
                OnPropertyChanged("Character");
            }
        }

        private string antifilter;
        public string Antifilter
        {
            get { return antifilter; }
            set
            {
                antifilter = value;
                OnPropertyChanged("Antifilter");
                OnPropertyChanged("Character");
            }
        }

        private int bridgetype;

        public int BridgeType
        {
            get { return bridgetype; }
            set { bridgetype = value; }
        }

        private string bridgeWay;
        public string BridgeWay
        {
            get { return bridgeWay; }
            set 
            {
                bridgeWay = value;
                OnPropertyChanged("BridgeWay");
                OnPropertyChanged("Character");
            }
        }


        private int bridgeWayId;
        /// <summary>
        /// BridgeWayId, not BridgeType, is what Character passes to StrainParam.GetDisplayParam.
        /// Setting it raises no notification, so the summary refreshes only when another property
        /// raises Character.
        /// </summary>
        public int BridgeWayId
        {
            get { return bridgeWayId; }
            set { bridgeWayId = value; }

        }

        private string bridgePress;
        public string BridgePress
        {
            get { return bridgePress; }
            set 
            {
                bridgePress = value;
                OnPropertyChanged("BridgePress");
                OnPropertyChanged("Character");
            }
        }

        private double elasticity;
        public double Elasticity
        {
            get { return elasticity; }
            set
            {
                elasticity = value;
                OnPropertyChanged("Elasticity");
                OnPropertyChanged("Character");
            }
        }

        private double posion;
        public double Posion
        {
            get { return posion; }
            set
            {
                posion = value;
                OnPropertyChanged("Posion");
                OnPropertyChanged("Character");
            }
        }

        private int _PtType;
        public int PtType 
        {
            get { return _PtType; }
            set
            {
                _PtType = value;
                OnPropertyChanged("PtType");
            }
        }

        private int _ThermoType;
        public int ThermoType 
        {
            get { return _ThermoType; }
            set
            {
                _ThermoType = value;
                OnPropertyChanged("ThermoType");
            }
        }

        private float _CoolTemperature;
        public float CoolTemperature 
        {
            get { return _CoolTemperature; }
            set
            {
                _CoolTemperature = value;
                OnPropertyChanged("CoolTemperature");
            }
        }

        private float _KCoief;
        /// <summary>
        /// 标校 K系数用于界面绑定
        /// </summary>
        public float KCoief
        {
            // Zero is rejected and the previous K kept, yet the formula is still rebuilt and the
            // change still raised, so a bound editor re-reads the old value. K can therefore only
            // be 0 while nothing non-zero was ever assigned, for example a hardware K of 0 in
            // SetParam.
            get { return _KCoief; }
            set
            {
                ///表头处K系数不允许为0
                if (value != 0)
                {
                    _KCoief = value;
                }
                CalCalibrateCoiefResult();
                OnPropertyChanged("KCoief");
            }
        }

        private float _BCoief;
        /// <summary>
        /// 标校 B系数用于界面绑定
        /// </summary>
        public float BCoief
        {
            get { return _BCoief; }
            set
            {
                // Any value, zero included, is accepted, and the formula text is rebuilt from it.
                _BCoief = value;
                CalCalibrateCoiefResult();
                OnPropertyChanged("BCoief");
            }
        }

        private string _CalibrateCoiefResult = string.Empty;
        /// <summary>
        /// 标校计算的结果由界面输入K B参数自动拼接而成
        /// </summary>
        public string CalibrateCoiefResult
        {
            get { return _CalibrateCoiefResult; }
            set
            {
                _CalibrateCoiefResult = value;
                // An empty property name is the INotifyPropertyChanged convention for all
                // properties. Passed on to PropertyChanged, it makes WPF re-read every binding of
                // this object, Character included.
                OnPropertyChanged("");
            }
        }

        private float _PianYi;
        /// <summary>
        /// 标校结果偏移用于绑定界面
        /// </summary>
        public float PianYi
        {
            get { return _PianYi; }
            set
            {
                _PianYi = value;
                OnPropertyChanged("PianYi");
            }
        }

        /// <summary>
        /// 标校计算拼接结果
        /// </summary>
        private void CalCalibrateCoiefResult()
        {
            // Builds the text from the current K and B: K=2, B=-3 gives y=2x-3; K=1, B=0.5 gives
            // y=x+0.5; K=-1, B=0 gives y=-x. With K=0 only B is shown, for example y=3. Numbers
            // are formatted by Convert.ToString in the current culture.
            string result = string.Empty;
            result = "y="; //默认使用x计算 表头处不支持选择
            if (KCoief == 0)
            {
                result += System.Convert.ToString(BCoief);
            }
            else
            {
                if (KCoief == 1)
                {
                    result += "x";
                }
                else if (KCoief == -1)
                {
                    result += "-x";
                }
                else
                {
                    result = result + System.Convert.ToString(KCoief) + "x";
                }
                if (BCoief != 0)
                {
                    if (BCoief > 0)
                    {
                        result = result + "+" + System.Convert.ToString(BCoief);
                    }
                    else
                    {
                        // A negative B needs no added sign because Convert.ToString already writes
                        // the minus.
                        result += System.Convert.ToString(BCoief);
                    }
                }
            }
            CalibrateCoiefResult = result;
        }


        private string _CalibrateResult = string.Empty;
        /// <summary>
        /// 消除干扰结果描述
        /// </summary>
        public string CalibrateResult
        {
            // Recomputed from the hard channel's calibration parameters on every read, so
            // m_HardChannel must be set. There is no setter and no change notification; Character
            // picks the value up when it is rebuilt.
            get
            {
                _CalibrateResult = m_HardChannel.m_CalibrateParam.GetDetail();
                return _CalibrateResult;
            }
        }

        private string _RateUnit;
        public string RateUnit
        {
            get { return _RateUnit; }
            set
            {
                _RateUnit = value;
                OnPropertyChanged("RateUnit");
            }
        }


        private string _balanceResult;
        /// <summary>
        /// 记录是否平衡处理以及平衡处理的值
        /// </summary>
        public string BalanceResult
        {
            get
            {
                return _balanceResult;
            }
            set
            {
                _balanceResult = value;
                OnPropertyChanged("BalanceResult");
            }
        }

        private string _eID;
        public string EID 
        { 
            get { return _eID; }
            set
            {
                _eID = value;
                OnPropertyChanged("EID");

            }

        }
        public double Lead
        {
            get;
            set;
        }

        public double StrainGauge
        {
            get;
            set;
        }

        public double StrainSensecoef
        {
            get;
            set;
        }
        /// <summary>
        /// 把hardwarechannel和signal转化为WPFChannelInfo
        /// </summary>
        public static WPFChannelInfo CreateWPFChannelInfo(Common.IRunEx run, Channel.HardChannel hard, Algorithm.Signal signal,IHardWareCtrl m_HardWareCtrl)
        {
            // Returns null when either object is missing or the signal is not switched on, so
            // callers must skip those channels. The start time is the DateTime stored in binary
            // form for start sample index 0, shown as yyyy-MM-dd HH:mm:ss, and the frequency text
            // gets an Hz suffix. m_IHardWareCtrl, Signal and m_HardChannel are set in the
            // initializer because SetParam needs all three.
            if (signal == null || hard == null || !signal.IsSignalStatusON())
            {
                return null;
            }
            DateTime time = DateTime.FromBinary(signal.GetStartSampleTime(0));
            WPFChannelInfo info = new WPFChannelInfo()
            {
                RunName = run.GetShowName(),
                m_InstruementManage = run.GetChannelGroupManage(),
                m_HardChannel = hard,
                ChannelName = signal.GetName(),
                StartTime = time.ToString("yyyy-MM-dd HH:mm:ss"),//start time
                SampleFrequency = ObdeVio.ExtFun.FreqFormat(signal.GetSampleFreq()) + "Hz",
                m_AnalysisTime =run.GetITimeAnalysis()  as Algorithm.AnalysisTime,
                Signal = signal,
                m_IHardWareCtrl = m_HardWareCtrl,    
                BalanceResult = GetBalanceResult(hard, signal),
                _eID =hard.m_strEID,//通道ID
              
            };

            // Store types 0, 1, 2 and 4 map to localized texts; any other value leaves StoreWay
            // null.
            switch (run.GetChannelGroupManage().GetStoreType())
            {
                case 0://按时间
                    info.StoreWay = ObdeVio.MultiLanguage.GetText(1907);
                    break;
                case 1://按段落
                    info.StoreWay = ObdeVio.MultiLanguage.GetText(1908);
                    break;
                case 2://不保存数据 
                    info.StoreWay = ObdeVio.MultiLanguage.GetText(1955);
                    break;
                case 4://不记录数据
                    info.StoreWay = ObdeVio.MultiLanguage.GetText(1957);
                    break;
            }

            //数据初始化
            info.SetParam();
            return info;
        }

        private static string GetBalanceResult(Channel.HardChannel hardChannel, Algorithm.Signal signal)
        {
            // Empty for non-analog channels. For a balanced analog channel, the signal's ZeroValue
            // is read, with the hard channel's m_fltZeroValue passed along, and converted through
            // ExtFun.ToFloat and ExtFun.Round with 3. An unbalanced analog channel gets a
            // localized text instead.
            string balanceResult = "";  //记录是否平衡处理以及平衡处理的值
            if (hardChannel.IsAnalogChn())
            {
                if (hardChannel.IsBalance())
                {
                    //直接从signal里获取数值，以免在断开的情况下获取不到信息。
                    object obj;
                    signal.GetParamValue("ZeroValue", hardChannel.m_fltZeroValue, out obj);
                    balanceResult = ExtFun.Round(ExtFun.ToFloat(obj.ToString()), 3).ToString();
                }
                else
                {
                    balanceResult = MultiLanguage.GetText(7336);
                }
            }
            return balanceResult;
        }
        /// <summary>
        /// 根据info的硬件对象和信号类型设置其他属性
        /// </summary>
        public void SetParam()
        {
            // Requires Signal, m_HardChannel and m_IHardWareCtrl to be set, as
            // CreateWPFChannelInfo does. Rand joins the full-scale value and unit, so 100 and mV
            // give 100mV. RateUnit is the signal unit over the electrical unit, so N and mV give
            // N/mV. KCoief is assigned before BCoief, and each rebuilds the formula text.
            Algorithm.Signal signal = this.Signal;
            Channel.HardChannel hardChannel = this.m_HardChannel;

            this.Unit = signal.GetUnit();
            this.Rand = hardChannel.m_fltFullValue.ToString() + signal.GetUnit();
            Tag = signal.GetSignalDetail();
            this.TransFactor = hardChannel.m_fltTransFactor;
            this.KCoief = (float)hardChannel.m_CalirateCoief.m_dbKCoief;
            this.BCoief = (float)hardChannel.m_CalirateCoief.m_dbBCoief;
            this.RateUnit = signal.GetUnit() + @"/" + hardChannel.GetElecUnit(true);

            var factUnit = hardChannel.GetFactUnit();
            // For type 33 signals the engineering unit follows the signal instead of the hard
            // channel.
            if (signal.GetSignalType() == 33)
            {
                factUnit = signal.GetUnit();
            }
            this.EngiUnit = factUnit;
            Algorithm.HardChnAttri hardChnAttri = signal.GetAttri() as Algorithm.HardChnAttri;
            // Everything in this block, including ChannelNumber and the measure type fields, is
            // filled only when the signal's attributes are HardChnAttri; otherwise those
            // properties stay unset.
            if (hardChnAttri != null)
            {
                this.PianYi = hardChnAttri.m_OffsetCoief;
                // IDs of the parameters configured for display on this channel type. The optional
                // fields below are filled only when their ID is in this list.
                var lstInfo = this.m_IHardWareCtrl.GetShowParamList(hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType, hardChannel.MeasureType).Select(s => s.ShowParamID).ToList();

                //未显示参数
                this.ChannelNumber = hardChannel.GetChannelName();
                this.StrMeasureType = Channel.IniCfgQuery.GetMeasureTypeName(hardChnAttri.m_MeasureType);
                this.nMeasureType = hardChnAttri.m_MeasureType;
                //工程单位
                this.Meterage = Channel.IniCfgQuery.GetMeasureMeterageName(hardChnAttri.m_MeterageType);
                //应变参数
                if (hardChnAttri.m_MeasureType == 2
                || hardChnAttri.m_MeasureType == 115
                || hardChnAttri.m_MeasureType == 4
                || hardChnAttri.m_MeasureType == 41
                || hardChnAttri.m_MeasureType == 42
                || hardChnAttri.m_MeasureType == 69)
                {
                    // All six measure types read StrainParam. BridgeType and BridgeWayId both take
                    // m_nBridgeType, and nothing is set when m_MeasureInfo is of another type.
                    Channel.StrainParam strainParam = hardChannel.m_MeasureInfo as Channel.StrainParam;
                    if (strainParam != null)
                    {
                        this.BridgeType = strainParam.m_nBridgeType;
                        this.BridgeWay = strainParam.m_cBridge.ToString();
                        this.BridgeWayId = strainParam.m_nBridgeType;
                        this.BridgePress = hardChannel.m_AmplifierInfo.m_cBridgeVoltage.ToString();
                        this.StrainGauge = strainParam.m_fltRStrain;
                        this.StrainSensecoef = strainParam.m_fltSenseCoief;
                        this.Lead = strainParam.m_fltRLead;
                        this.Elasticity = strainParam.m_fltElasticity;
                        this.Posion = strainParam.m_fltPosion;
                    }
                }
                    //温度
                else if (hardChnAttri.m_MeasureType == 5)
                {
                    Channel.PtTemperatureChnParam IPtVal = hardChannel.m_MeasureInfo as Channel.PtTemperatureChnParam;
                    if (IPtVal != null)
                    {
                        this.PtType = IPtVal.m_nPtType;
                    }
                }
                else if (hardChnAttri.m_MeasureType == 6)
                {
                    Channel.ThermoTemperatureChnParam pThermoVal = hardChannel.m_MeasureInfo as Channel.ThermoTemperatureChnParam;
                    if (pThermoVal != null)
                    {
                        this.ThermoType = pThermoVal.m_nThermoType;
                        this.CoolTemperature = pThermoVal.m_fltCoolTemperature;
                    }
                }
                else
                {
                    //输入方式
                    if (lstInfo.Contains(12))
                    {
                        // Set only when ID 12 is configured for display, just as LowFreq depends
                        // on ID 11; otherwise both stay unset.
                        this.InputMode = hardChannel.m_AcquisitionInfo.m_cSignalInputMode.ToString();
                    }
                    if (lstInfo.Contains(11))
                    {
                        this.LowFreq = hardChannel.m_AmplifierInfo.m_cDnFrequency.ToString();
                    }
                    // For type 18, m_nSensorType 0 selects one localized sensor text and any other
                    // value the other. Type 157 blanks the sensor type but still copies slope and
                    // intercept.
                    if (hardChnAttri.m_MeasureType == 18)
                    {
                        Channel.PressChnParam pressParam = hardChannel.m_MeasureInfo as Channel.PressChnParam;
                        if (pressParam != null)
                        {
                            this.SensorType = pressParam.m_nSensorType == 0 ? ObdeVio.MultiLanguage.GetText(1909)//直压
                                : ObdeVio.MultiLanguage.GetText(1910);//桥压
                            this.SensorSlope = pressParam.m_fltSlope.ToString();
                            this.SensorInter = pressParam.m_fltIntercept.ToString();
                        }
                    }
                    //积分压力
                    else if (hardChnAttri.m_MeasureType == 157)
                    {
                        Channel.PressChnParam pressParam = hardChannel.m_MeasureInfo as Channel.PressChnParam;
                        if (pressParam != null)
                        {
                            this.SensorType = "";
                            this.SensorSlope = pressParam.m_fltSlope.ToString();
                            this.SensorInter = pressParam.m_fltIntercept.ToString();
                        }
                    }

                    else if (hardChnAttri.m_MeasureType == 20)
                    {
                        Channel.ResistanceHeatChnParam pIHotResisVal = hardChannel.m_MeasureInfo as Channel.ResistanceHeatChnParam;
                        if (pIHotResisVal != null)
                        {
                            this.InitPress = pIHotResisVal.m_fltInitalVlt.ToString();
                            this.InitResis = pIHotResisVal.m_fltInitalResistance.ToString();
                            this.LeadResis = pIHotResisVal.m_fltRLead.ToString();
                        }
                    }

                }

                //上下限频
                this.UpFreq = hardChannel.m_AmplifierInfo.m_cUpFrequency.ToString();
                if (lstInfo.Contains(10))
                {
                    this.UpFreq = hardChannel.m_AmplifierInfo.m_cUpFrequency.ToString();
                }
                //抗混滤波
                if (lstInfo.Contains(14))
                {
                    // An m_nAntiFilter of 0 shows OFF, and any other value shows ON.
                    this.Antifilter = hardChannel.m_AcquisitionInfo.m_nAntiFilter == 0 ? "OFF" : "ON";
                }
            }
            //当前测量类型的可显示的单位和单位对应的ID

            this.MeterageList = Channel.IniCfgQuery.GetMeterageByMeasureType(hardChannel.MeasureType);
            // The lists are set before MeterageID so the selected ID already has its options. The
            // MeterageID setter then reloads UnitList and needs Signal set for the GPS override.
            this.MeterageIDList = Channel.IniCfgQuery.GetMeterageIDByMeasureType(hardChannel.MeasureType);
            this.MeterageID = hardChannel.m_nMeterageType;

            if (hardChannel.IsExtraSpeedAsChn())
            {
                var groupMgr = m_InstruementManage.GetChannelGroup(hardChannel);
                if (groupMgr != null)
                {
                    var id = groupMgr.GetExtraSpeedAsChnID(hardChannel);
                    // Extra speed channels are numbered as machine ID plus one and channel index
                    // plus one, zero-padded to two digits. Machine 0 with index 2 gives 1-03,
                    // index 8 gives 1-09, and index 11 gives 1-12.
                    this.ChannelNumber = string.Format((id + 1 > 9 ? "{0}-{1}" : "{0}-0{1}") , (hardChnAttri.m_MachineID + 1), (id + 1));
                }
            }

            // Only the first matching kind applies. Its -- placeholders overwrite values set
            // above, so these checks must stay after the measure type section.
            if (hardChannel.IsSignalSource())//如果是信号源通道
            {

                this.Rand = "--";
                this.Meterage = "--";
            }
            else if (hardChannel.IsOutDataChn())
            {
                this.StrMeasureType = "--";
                this.Meterage = "--";
            }
            else if (hardChannel.IsGPS())
            {
                this.Rand = "--";
            }
            else if (hardChannel.IsDigitalChn())  //数字量变换到信号后不存在测量类型，故把获取的信息置空
            {
                this.StrMeasureType = "--";
                this.Meterage = "--";
                this.Rand = "--";               
            }

            //颜色
            int signalColor = signal.GetColor();
            // The signal color is a packed ARGB int; System.Drawing splits it into channels so the
            // WPF Color keeps the alpha as well as red, green and blue.
            System.Drawing.Color drawcolor = System.Drawing.Color.FromArgb(signalColor);
            this.Color = System.Windows.Media.Color.FromArgb(drawcolor.A, drawcolor.R, drawcolor.G, drawcolor.B);
            // Assigning null only raises the Character change, so bound views rebuild the summary
            // from the values just set.
            this.Character = null;
        }

        public static List<int> m_lstSignalInfo = new List<int>()
        {
            1, 18, 36, 33, 32, 57, 56, 74
        };

        //刷新wpfchnInfo和数据处理界面绑定的WPFChannelInfo
        public void RefreshUI(WPFChannelInfo ChannelInfo)
        {
            // Copies only the listed values from another instance; references such as
            // m_HardChannel and Signal stay this object's own. Setter side effects still run: Tag
            // may be rewritten by CheckChannelDetail, a zero KCoief is ignored, and MeterageID
            // reloads UnitList. CalibrateCoiefResult is copied after K and B, so the source's text
            // replaces the one they rebuilt.
            this.ChannelName = ChannelInfo.ChannelName;
            this.Color = ChannelInfo.Color;
            this.Tag = ChannelInfo.Tag;
            this.RateUnit = ChannelInfo.RateUnit;
            this.EngiUnit = ChannelInfo.EngiUnit;
            this.StrainGauge = ChannelInfo.StrainGauge;
            this.StrainSensecoef = ChannelInfo.StrainSensecoef;
            this.Lead = ChannelInfo.Lead;
            this.Elasticity = ChannelInfo.Elasticity;
            this.Posion = ChannelInfo.Posion;
            this.TransFactor = ChannelInfo.TransFactor;
            this.KCoief = ChannelInfo.KCoief;
            this.BCoief = ChannelInfo.BCoief;
            this.CalibrateCoiefResult = ChannelInfo.CalibrateCoiefResult;
            this.MeterageID = ChannelInfo.MeterageID;
            this.Meterage = ChannelInfo.Meterage;
            this.BridgeWayId = ChannelInfo.BridgeWayId;
            this.CoolTemperature = ChannelInfo.CoolTemperature;
            this.PianYi = ChannelInfo.PianYi;

        }
        public void ModifyParam()
        {
             // Writes edited values back, in place, to the HardChannel and Signal this object
             // references, so everything sharing them sees the change. The name goes to the hard
             // channel only for analog channels but always to the signal. The tag written is the
             // stored _tag, which is the value after CheckChannelDetail.
             if (m_HardChannel.IsAnalogChn())
            {
                m_HardChannel.ModifyParam(107, ChannelName, true);

            }
            Signal.ChangeSignalName(ChannelName);
            Signal.SetColor(FenbeVel.WpfExtFun.ToArgb(this.Color));
            if (Channel.HardChannel.IsNeedSetDetailToHardChannel(m_HardChannel))
            {
                this.m_HardChannel.ModifyParam(108, _tag, true);
            }
           
            Signal.SetSignalDetail(_tag);
            // The offset is written straight into the signal's attribute object returned by
            // GetAttri.
            Signal.GetAttri().m_OffsetCoief = PianYi;
            //工程量纲和工程量纲下拉值
            m_HardChannel.SetMeterageType(MeterageID);
            //修改应变计的值
            if (nMeasureType == 2 ||
                nMeasureType == 115)
            {
                // Only types 2 and 115 write strain values back, fewer than the six SetParam
                // reads, and this step relies on m_MeasureInfo being a StrainParam. Meterage type
                // 6 sets show type 0 and type 7 sets 1; other types leave it as it was. The double
                // values are narrowed to float.
                Channel.StrainParam pStrainVal = this.m_HardChannel.m_MeasureInfo as Channel.StrainParam;
                if (m_HardChannel.m_nMeterageType == 6)
                {
                    pStrainVal.m_nStrainShowType = 0;
                }
                else if (m_HardChannel.m_nMeterageType == 7)
                {
                    pStrainVal.m_nStrainShowType = 1;
                }
                pStrainVal.m_fltRStrain = (float)this.StrainGauge;
                pStrainVal.m_fltSenseCoief = (float)this.StrainSensecoef;
                pStrainVal.m_fltRLead = (float)this.Lead;
                pStrainVal.m_fltElasticity = (float)this.Elasticity;
                pStrainVal.m_fltPosion = (float)this.Posion;
            }
            if (this.m_HardChannel.IsAnalogChn() && this.m_HardChannel.IsShowCoief())
            {
                // m_nUseCoiefType chooses what is stored: 1 writes K and B, 0 writes TransFactor,
                // and 2 writes nothing from this object.
                if (m_HardChannel.m_nUseCoiefType == 1)
                {
                    this.m_HardChannel.m_CalirateCoief.m_dbKCoief = this.KCoief;
                    this.m_HardChannel.m_CalirateCoief.m_dbBCoief = this.BCoief;
                }
                else if (m_HardChannel.m_nUseCoiefType == 0)
                {
                    this.m_HardChannel.m_fltTransFactor = (float)this.TransFactor;
                }
            }
        }

        public WPFChannelInfo Clone()
        {
            // MemberwiseClone is shallow. The copy shares the lists, HardChannel, Signal,
            // AnalysisTime and manager, so ModifyParam on either instance writes to the same
            // objects.
            return this.MemberwiseClone() as WPFChannelInfo;
        }
         
    }
}
