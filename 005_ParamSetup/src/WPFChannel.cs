/*
 * Builds and keeps current a bindable view model for one analog acquisition channel in a WPF
 * parameter setup grid. The static constructor reads two override flags from the hardware config
 * file once for the whole type. CreateWpfChannel filters the channel, SetParam wires in the
 * controllers, hardware channel and signal, and then RefreshParam copies values from HardChannel,
 * Signal and IHardWareCtrl into the properties. RefreshParam calls SetBridgeWay, RefreshSampleFreq
 * and, when the column is shown, RefreshChannelParamDetail. User edits to the name and detail go
 * back to the hardware controller through ModifySignalName and ModifySignalDetail, and every
 * setter reports its change through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Common;
using Channel;
using System.ComponentModel;
using System.Windows;

namespace ParamSetup
{
    public class WPFChannel : INotifyPropertyChanged
    {
        #region 构造函数
        private const int CustomSignalDetailLength = 32;
        private const int B5916SignalDetailLength = 32;
        /// <summary>
        /// Set once by the static constructor. When true, RefreshParam leaves the transfer factor
        /// editable even where the sensor coefficient otherwise locks it.
        /// </summary>
        private static readonly  bool IsForceModifyTransFactor;
        /// <summary>
        /// Set once by the static constructor. When true, RefreshParam leaves the meterage editable
        /// even where the sensor coefficient otherwise locks it.
        /// </summary>
        private static readonly  bool IsCustom5907NMeter;
		/// <summary>
		/// Runs once per process before the first use of the type, so changing the ini file later
		/// has no effect until restart.
		/// </summary>
		static WPFChannel()
		{
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // ReadInt falls back to 0 when the key is missing, and only the exact value 1 turns a
            // flag on. A value of 2 or -1 leaves it false.
            IsForceModifyTransFactor = ini.ReadInt("SystemParameter", "IsForceModifyTransFactor", 0) == 1;
            IsCustom5907NMeter = ini.ReadInt("SystemParameter", "IsCustom5907NMeter", 0) == 1;
            ini = null;
		}
        #endregion

        #region 成员变量
        /// <summary>
        /// 是否支持通道多频
        /// </summary>
        private bool m_IsSupportChnMultiFreq = false;

        /// <summary>
        /// 组通道管理器
        /// </summary>
        public GroupChannelManage m_GroupChannelManage;
        /// <summary>
        /// Held so RefreshParam can ask it, through GetIsCanModifyParam, whether the channel may be
        /// edited. Assigned by SetParam before any refresh runs.
        /// </summary>
        public IMainController m_IMainController;

        #region 测量模式分组
        /// <summary>
        /// 团索引号
        /// </summary>
        public int m_TeamId { set; get; }
        #endregion

        /// <summary>
        /// Backing field for YBHGroupIndex, whose setter raises a change event on every assignment,
        /// even when the value is the same.
        /// </summary>
        private string _YBHGroupIndex;
        /// <summary>
        /// 硬件控制接口
        /// </summary>
        public IHardWareCtrl m_HardWareCtrl { set; get; }
        /// <summary>
        /// 通道模型
        /// </summary>
        public HardChannel m_HardChannel { set; get; }

        /// <summary>
        /// 通道缓存
        /// </summary>
        public Algorithm.Signal Signal { set; get; }
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 远宏通道分组名称
        /// </summary>
        public string YBHGroupIndex
        {
            // The getter and setter add nothing beyond storing the value and raising the change
            // event.
            get { return _YBHGroupIndex; }
            set { _YBHGroupIndex = value; OnPropertyChanged("YBHGroupIndex"); }
        }
        /// <summary>
        /// 工化系数
        /// </summary>
        private double transFactor;

        /// <summary>
        /// Assigned from m_HardChannel.m_fltTransFactor during RefreshParam. Whether the UI may
        /// show or edit it is decided there and stored in IsTransFactorVisible and
        /// IsTransFactorEnable.
        /// </summary>
        public double TransFactor
        {
            get { return transFactor; }
            set
            {
                // Exact double comparison, so only a bit-for-bit different value raises the event.
                if (transFactor != value)
                {
                    transFactor = value;
                    OnPropertyChanged("TransFactor");
                }
            }
        }
        /// <summary>
        /// 通道键值
        /// </summary>
        public Channel_Key ChannelKey { set; get; }

        /// <summary>
        /// Set by SetParam from the main controller's online analysis time. RefreshParam uses it to
        /// look up the Signal when none is held yet.
        /// </summary>
        public Algorithm.AnalysisTime m_AnalysisTime;

        private int _signalStatus = 0;
		/// <summary>
		/// Only 1 or 0, written by RefreshSignalStatus from whether the hardware channel is in use.
		/// </summary>
		public int SignalStatus
		{
			get { return _signalStatus; }
			set
			{
				if (_signalStatus != value)
				{
                    _signalStatus = value;
					OnPropertyChanged("SignalStatus");
				}
			}
		}

        private bool _IsCanModifyParam = true;
        /// <summary>
        /// Recomputed on every RefreshParam from the channel lock, the controller permission and
        /// the user manager, through GetIsCanModifyParam.
        /// </summary>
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

        private bool _IsCanBalance = true;
        /// <summary>
        /// RefreshParam sets this to the inverse of m_HardChannel.m_bBalanceLock.
        /// </summary>
        public bool IsCanBalance
        {
            get { return _IsCanBalance; }
            set
            {
                if (_IsCanBalance != value)
                {
                    _IsCanBalance = value;
                    OnPropertyChanged("IsCanBalance");
                }
            }
        }
		private bool _isChecked = false;
        /// <summary>
        /// Unlike most setters here, this one raises the change event even when the value does not
        /// change.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

		private System.Windows.Media.Color _color = Colors.Yellow;
		/// <summary>
		/// Defaults to yellow until RefreshParam copies the signal's stored color in.
		/// </summary>
		public System.Windows.Media.Color Color
		{
			get { return _color; }
			set
			{
                if (_color != value)
                {
                    _color = value;
                    // Keeps the Signal's own color in step with the view model. The Signal is only
                    // updated when one is already attached, and only on a real change.
                    if (Signal != null)
                    {
                        Signal.ChangeColor(value);
                    }
                    OnPropertyChanged("Color");
                }
			}
		}
		/// <summary>
		/// Public backing field. ModifySignalName compares against it directly rather than through
		/// the property.
		/// </summary>
		public string _channelName;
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


		private float _maxShowScale;
		/// <summary>
		/// Physical-unit upper display bound. Every assignment also converts it into the
		/// voltage-side LeftMaxShowScale, so m_HardChannel must be set first for the left axis to
		/// follow.
		/// </summary>
		public float MaxShowScale
		{
			get { return _maxShowScale; }
			set
			{
				// No equality check, so every assignment recalculates the left scale and raises
				// the event.
				_maxShowScale = value;
                if (m_HardChannel != null)
                {
                    // The conversion is skipped while no hardware channel is attached, which
                    // leaves LeftMaxShowScale at its previous value.
                    LeftMaxShowScale = m_HardChannel.PhysicsValueToVoltageValue(_maxShowScale);
                }
				OnPropertyChanged("MaxShowScale");
			}
		}

		private float _minShowScale;
		/// <summary>
		/// Lower counterpart of MaxShowScale. Each assignment is converted into LeftMinShowScale
		/// through the same hardware channel.
		/// </summary>
		public float MinShowScale
		{
			get { return _minShowScale; }
			set
			{
				_minShowScale = value;
                if (m_HardChannel != null)
                {
                    // Skipped when no hardware channel is attached, which leaves LeftMinShowScale
                    // unchanged.
                    LeftMinShowScale = m_HardChannel.PhysicsValueToVoltageValue(_minShowScale); 
                }
				OnPropertyChanged("MinShowScale");
			}
		}
        private string _DataUnit;
		/// <summary>
		/// RefreshParam fills this from Signal.GetUnit on every refresh.
		/// </summary>
		public string DataUnit
		{
			get { return _DataUnit; }
			set
			{
                if (_DataUnit != value)
                {
                    _DataUnit = value;
					OnPropertyChanged("DataUnit");
                }
			}
        }
        /// <summary>
        /// 逻辑单位(右量纲)
        /// </summary>
        private string _randUnit;
        /// <summary>
		/// 逻辑单位(右量纲)
		/// </summary>
        public string RandUnit
        {
            get { return _randUnit; }
            set
            {
                // A change here also alters the combined ShowRand text. The extra notifications
                // tell bindings on those derived names to re-read.
                if (_randUnit != value)
                {
                    _randUnit = value;
                    OnPropertyChanged("RandUnit");
                    OnPropertyChanged("ShowRand");
                    OnPropertyChanged("UpRand");
                }
            }
        }

        /// <summary>
        /// 右量纲是否可以显示
        /// </summary>
        public bool IsRandUnitVisible { get; set; }

        private string _EUnit = string.Empty;
        /// <summary>
        /// 电压单位(左量纲)
        /// </summary>
        public string EUnit
        {
            // Has no setter and raises no change event. The unit is fetched fresh from the
            // hardware channel on each read, stored in _EUnit, and needs m_HardChannel to be set.
            get
            {
                _EUnit = m_HardChannel.GetElecUnit(true);
                return _EUnit;
            }
        }
        #region 左轴设置
        /// <summary>
        /// 是否显示左量纲
        /// </summary>
        private bool _isLeftVisible;
        /// <summary>
		/// 是否显示左量纲
		/// </summary>
        public bool IsLeftVisible
        {
            get { return _isLeftVisible; }
            set
            {
                if (_isLeftVisible != value)
                {
                    _isLeftVisible = value;
                    OnPropertyChanged("IsLeftVisible");
                }
            }
        }

        #endregion

        /// <summary>
        /// Derived, read-only text made from the full-scale value followed by the unit. For
        /// example, FullRand "10" and RandUnit "mV" give "10mV", and a null part becomes empty
        /// text.
        /// </summary>
        public string ShowRand
        {
            get
            {
                // Reads the backing fields directly. Its change notifications come only from the
                // FullRand and RandUnit setters.
                return string.Format("{0}{1}", _fullRand, _randUnit);
                
            }
        }
        /// <summary>
        /// 满度值类型
        /// </summary>
        private string _fullRand;
        /// <summary>
        /// 满度值类型
        /// </summary>
        public string FullRand
        {
            get { return _fullRand; }
            set
            {
                // Besides its own event, a change refreshes the ShowRand text built from this
                // value.
                if (_fullRand != value)
                {
                    _fullRand = value;
					OnPropertyChanged("FullRand");
                    OnPropertyChanged("ShowRand");
                    OnPropertyChanged("UpRand");
                }
            }
        }

        /// <summary>
        /// 满度值类型类型集合
        /// </summary>
        private List<string> _fullRandList;
        /// <summary>
        /// 满度值类型类型集合
        /// </summary>
        public List<string> FullRandList
        {
            get { return _fullRandList; }
            set
            {
                if (_fullRandList != value)
                {
                    _fullRandList = value;
                    OnPropertyChanged("FullRandList");
                }
            }
        }

        /// <summary>
        /// 前置增益是否显示
        /// </summary>
        private bool _IsFullRandVisible;
        /// <summary>
        /// 前置增益是否显示
        /// </summary>
        public bool IsFullRandVisible
        {
            get { return _IsFullRandVisible; }
            set
            {
                if (_IsFullRandVisible != value)
                {
                    _IsFullRandVisible = value;
                    OnPropertyChanged("IsFullRandVisible");
                }
            }
        }

        /// <summary>
        /// 输入模式
        /// </summary>
        private string _inputMode;
        /// <summary>
        /// 显示输入模式
        /// </summary>
        public string InputModeStr
        {
            get
            {
                // This getter dereferences m_HardChannel, so it must not be read before SetParam
                // has run.
                if (this.m_HardChannel.MeasureType == 7) { return ""; }
                if (IsInputModeVisible)
                {
                    if (string.IsNullOrEmpty(_inputMode)) { return ""; }

                    // A "～" suffix marks that an upper frequency is also in effect. For example,
                    // mode "AC" with a visible, non-empty UpFreq shows "AC～", and with UpFreq
                    // hidden it shows "AC".
                    if (!string.IsNullOrEmpty(_upFreq) && IsUpFreqVisible)
                    {
                        return string.Format("{0}～", _inputMode);
                    }
                    return string.Format("{0}", _inputMode);
                }
                return "";
            }
        }
        /// <summary>
        /// 输入模式
        /// </summary>
        public string InputMode
        {
            get { return _inputMode; }
            set
            {
                if (_inputMode != value)
                {
                    _inputMode = value;
                    OnPropertyChanged("InputMode");
                    this.OnPropertyChanged("InputModeStr");
                }
            }
        }

        private List<string> _InputModeList;
        /// <summary>
        /// 输入模式列表
        /// </summary>
        public List<string> InputModeList
        {
            get { return _InputModeList; }
            set
            {
                if (_InputModeList != value)
                {
                    _InputModeList = value;
                    OnPropertyChanged("InputModeList");
                }
            }
        }

        private bool _IsInputModeVisible;
        /// <summary>
        /// 输入模式
        /// </summary>
        public bool IsInputModeVisible
        {
            get { return _IsInputModeVisible; }
            set
            {
                _IsInputModeVisible = value;
                OnPropertyChanged("IsInputModeVisible");
                this.OnPropertyChanged("InputModeStr");
            }
        }
        /// <summary>
        /// 上限频率
        /// </summary>
        public string _upFreq;
        /// <summary>
        /// 上限频率
        /// </summary>
        public string UpFreq
        {
            get { return _upFreq; }
            set
            {
                if (_upFreq != value)
                {
                    _upFreq = value;
                    OnPropertyChanged("UpFreq");
                    // InputModeStr adds its "～" suffix based on this value, so the display text
                    // must be re-read after each change.
                    this.OnPropertyChanged("InputModeStr");
                }
            }
        }

        private bool _IsUpFreqVisible;
        /// <summary>
        /// 上限频率是否显示
        /// </summary>
        public bool IsUpFreqVisible
        {
            get { return _IsUpFreqVisible; }
            set
            {
                _IsUpFreqVisible = value;
                OnPropertyChanged("IsUpFreqVisible");
                this.OnPropertyChanged("InputModeStr");
            }
        }
        /// <summary>
        /// 上限频率表
        /// </summary>
        public List<string> _upFreqList;
        /// <summary>
        /// 上限频率表
        /// </summary>
        public List<string> UpFreqList
        {
            get { return _upFreqList; }
            set
            {
                if (_upFreqList != value)
                {
                    _upFreqList = value;
                    OnPropertyChanged("UpFreqList");
                }
            }
        }

		private string _signalDetail;
		/// <summary>
		/// RefreshParam loads this from Signal.GetSignalDetail. User edits should go through
		/// ModifySignalDetail so the hardware controller is updated as well.
		/// </summary>
		public string SignalDetail
		{
			get { return _signalDetail; }
			set
			{
                if (_signalDetail != value)
                {
                    _signalDetail = value;
					OnPropertyChanged("SignalDetail");
                }
			}
		}

		private string _SetupParts;
		/// <summary>
		/// Copied from m_HardChannel.m_cSetup on each RefreshParam. Every assignment raises the
		/// event.
		/// </summary>
		public string SetupParts
		{
            get { return _SetupParts; }
			set
			{
                _SetupParts = value;
                OnPropertyChanged("SetupParts");
            }
        }

        private string _Sort;
		/// <summary>
		/// Copied from m_HardChannel.m_cSort on each RefreshParam.
		/// </summary>
		public string Sort
		{
            get { return _Sort; }
			set
			{
                _Sort = value;
                OnPropertyChanged("Sort");
            }
        }

        #region 界面效果

        /// <summary>
        /// 前景颜色
        /// </summary>
        System.Windows.Media.Brush _Foreground;
        /// <summary>
        /// 前景颜色
        /// </summary>
        public System.Windows.Media.Brush Foreground
        {
            get { return _Foreground; }
            set
            {
                _Foreground = value;
                OnPropertyChanged("Foreground");
            }
        }
        #endregion

        /// <summary>
        /// Counts characters above code 127 as two units and all others as one. For example, "ab中"
        /// gives 1 + 1 + 2 = 4. A null string throws on the Length access.
        /// </summary>
        private static int GetLength(string str)
        {
            int result = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] > 127) { result += 2; }
                else { result++; }
            }
            return result;
        }

        /// <summary>
        /// 根据压电加速度传感器的通道类型获取信号详情的最大长度
        /// </summary>
        private int GetMaxLength()
        {
            int result = 0;
            if (ObdeVio.ExtFun.ToInt(_InstrumentType) == 86)
            {
                result = CustomSignalDetailLength;
            }
            else
            {
                result = B5916SignalDetailLength;
            }
            return result;
        }
        /// <summary>
        /// 修改信号详情
        /// </summary>
        public void ModifySignalDetail(string value)
        {
            // m_GroupChannelManage is dereferenced without a check, so SetParam must have run
            // first.
            m_GroupChannelManage.CheckChannelDetail(m_HardChannel, ref value);
            if (value != _signalDetail && m_HardWareCtrl != null && m_HardChannel != null)
            {
                // Parameter id 108 carries the detail text. The change is pushed to the hardware
                // side before the local property is updated.
                m_HardWareCtrl.ModifyParam(new Channel_Key(m_HardChannel), 108, value, false,true);
                SignalDetail = value;
            }
            // Raised even when nothing was changed, so a bound text box that showed the rejected
            // or adjusted input re-reads the stored value.
            OnPropertyChanged("SignalDetail");
        }
        /// <summary>
        /// 修改通道名称
        /// </summary>
        public void ModifySignalName(string value)
        {
            // The name checked here may differ from the one entered after this call, and only the
            // adjusted value is compared and written.
            m_GroupChannelManage.CheckChannelName(m_HardChannel, ref value);
            if (value != _channelName && m_HardWareCtrl != null && m_HardChannel != null)
            {
                m_HardWareCtrl.ModifyParam(new Channel_Key(m_HardChannel), 107, value, false, true);
                this.ChannelName = value;
            }
            // Raised unconditionally, so the editor falls back to the stored name when the check
            // leaves nothing to write.
            OnPropertyChanged("ChannelName");
        }

		private double _ceiling;
		public double Ceiling
		{
			get { return _ceiling; }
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
			get { return _floor; }
			set
			{
                if (_floor != value)
                {
                    _floor = value;
					OnPropertyChanged("Floor");
                }
			}
		}


		private bool _isVerFresh;
		public bool IsVerFresh
		{
			get { return _isVerFresh; }
			set
			{
                if (_isVerFresh != value)
                {
                    _isVerFresh = value;
					OnPropertyChanged("IsVerFresh");
                }
			}
		}

		private bool _isFresh;
		public bool IsFresh
		{
			get { return _isFresh; }
			set
			{
                if (_isFresh != value)
                {
                    _isFresh = value;
					OnPropertyChanged("IsFresh");
                }
			}
		}

		private double _average;
		public double Average
		{
			get { return _average; }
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
			get { return _virtual; }
			set
			{
                if (_virtual != value)
                {
                    _virtual = value;
					OnPropertyChanged("Virtual");
                }
			}
		}

		private double _leftCeiling;
		public double LeftCeiling
		{
			get { return _leftCeiling; }
			set
			{
                if (_leftCeiling != value)
                {
                    _leftCeiling = value;
					OnPropertyChanged("LeftCeiling");
                }
			}
		}

		private double _leftFloor;
		public double LeftFloor
		{
			get { return _leftFloor; }
			set
			{
                if (_leftFloor != value)
                {
                    _leftFloor = value;
					OnPropertyChanged("LeftFloor");
                }
			}
		}


		private double _leftAverage;
		public double LeftAverage
		{
			get { return _leftAverage; }
			set
			{
                if (_leftAverage != value)
                {
                    _leftAverage = value;
					OnPropertyChanged("LeftAverage");
                }
			}
		}

		private double _leftVirtual;
		public double LeftVirtual
		{
			get { return _leftVirtual; }
			set
			{
                if (_leftVirtual != value)
                {
                    _leftVirtual = value;
					OnPropertyChanged("LeftVirtual");
                }
			}
        }


        
        #region 量程设置

		/// <summary>
		/// Voltage-side upper bound, normally written by the MaxShowScale setter through
		/// PhysicsValueToVoltageValue rather than set directly.
		/// </summary>
		private float _leftMaxShowScale;
		public float LeftMaxShowScale
		{
			get { return _leftMaxShowScale; }
            set
            {
                _leftMaxShowScale = value;
                OnPropertyChanged("LeftMaxShowScale");
            }
		}

		/// <summary>
		/// Voltage-side lower bound, normally written by the MinShowScale setter.
		/// </summary>
		private float _leftMinShowScale;
		public float LeftMinShowScale
		{
			get { return _leftMinShowScale; }
            set 
            {
                _leftMinShowScale = value;
                OnPropertyChanged("LeftMinShowScale");
            }
		}


        #endregion


        private string _meterage;
        /// <summary>
        /// 量程
        /// </summary>
        public string Meterage
        {
            get { return _meterage; }
            set
            {
                if (_meterage != value)
                {
                    _meterage = value;
                    OnPropertyChanged("Meterage");
                }
            }
        }

        private bool _IsMeterageVisible = true;
        /// <summary>
        /// 量程是否可以显示
        /// </summary>
        public bool IsMeterageVisible
        {
            get { return _IsMeterageVisible; }
            set
            {
                if (_IsMeterageVisible != value)
                {
                    _IsMeterageVisible = value;
                    OnPropertyChanged("IsMeterageVisible");
                }
            }
        }

        private System.Windows.GridLength _MeterageWidth;
        /// <summary>
        /// 量程列宽度
        /// </summary>
        public System.Windows.GridLength MeterageWidth
        {
            get { return _MeterageWidth; }
            set
            {
                _MeterageWidth = value;
                OnPropertyChanged("MeterageWidth");
            }
        }

        private string _measureType;
        /// <summary>
        /// 测量模式
        /// </summary>
        public string MeasureType
        {
            get { return _measureType; }
            set
            {
                if (_measureType != value)
                {
                    _measureType = value;
                    OnPropertyChanged("MeasureType");
                }
            }
        }



        /// <summary>
        /// Starts as "0" and is overwritten by SetParam with the instrument type number as text.
        /// The setter raises no change event.
        /// </summary>
        private string _InstrumentType = "0";
        /// <summary>
        /// 仪器Type
        /// </summary>
        public string InstrumentType
        {
            get { return _InstrumentType; }
            set
            {
                _InstrumentType = value;
            }

        }

        /// <summary>
        /// 通道接口类别
        /// (1 LMS Net通道,2远宏采集器 FE通道;3data-genius al216;4 vanford)
        /// </summary>
        public int InterfaceType { get; set; }

        /// <summary>
        /// 串号
        /// </summary>
        private int _grouIndex ;
        /// <summary>
        /// Set by SetParam only when the group key parses as an integer, and otherwise left at 0.
        /// The setter raises no change event.
        /// </summary>
        public int GrouIndex
        {
            get { return _grouIndex; }
            set
            {
                _grouIndex = value;
            }
        }
        private List<string> _measureTypeList;
        /// <summary>
        /// 测量模式列表
        /// </summary>
        public List<string> MeasureTypeList
        {
            get { return _measureTypeList; }
            set
            {
                _measureTypeList = value;
                OnPropertyChanged("MeasureTypeList");
            }
        }

        private List<string> _meterageList;
        /// <summary>
        /// 量程列表
        /// </summary>
        public List<string> MeterageList 
        {
            get { return _meterageList; }
            set 
            {
                bool result = false;
                // While no list is held, any assignment is taken. Once one is held, the incoming
                // value must not be null, because its Count is read.
                if(_meterageList==null||_meterageList.Count!=value.Count)
                {
                    result = true;
                }
                else
                {
                    // Order is ignored and duplicates are not counted. For example, held [A, B]
                    // and incoming [B, A] is treated as unchanged, and so is held [A, B] with
                    // incoming [A, A]. No event is raised in either case.
                    for (int i = 0; i < value.Count; i++)
                    {
                        if (!_meterageList.Contains(value[i]))
                        {
                            result = true;
                            break;
                        }
                    }
                }

                if (result)
                {
                    _meterageList = value;
                    OnPropertyChanged("MeterageList");
                }
            }
        }



        #region 应变设置
        /// <summary>
        /// 桥路字符串
        /// </summary>
        public BridgeWayToolTipItem _selectedBridgeWay;
        /// <summary>
        /// 选中的桥路
        /// </summary>
        public BridgeWayToolTipItem SelectedBridgeWay
        {
            get { return _selectedBridgeWay; }
            set
            {
                if (_selectedBridgeWay != value)
                {
                    _selectedBridgeWay = value;
                    OnPropertyChanged("SelectedBridgeWay");
                }
            }
        }

        private List<BridgeWayToolTipItem> _bridgeWayToolTipList;
        /// <summary>
        /// 桥路字符串
        /// </summary>
        public List<BridgeWayToolTipItem> BridgeWayToolTipList
        {
            get { return _bridgeWayToolTipList; }
            set 
            {
                _bridgeWayToolTipList = value;
                OnPropertyChanged("BridgeWayToolTipList");
            }
         }
        /// <summary>
        /// 电桥电压显示值
        /// </summary>
        private string _bridgePress;
        /// <summary>
        /// 电桥电压显示值
        /// </summary>
        public string BridgePress
        {
            get { return _bridgePress; }
            set 
            {
                if (_bridgePress != value)
                {
                    _bridgePress = value;
                    OnPropertyChanged("BridgePress");
                }
            }
         }

        /// <summary>
        /// 电桥电压列表
        /// </summary>
        private List<string> _bridgePressList;
        /// <summary>
        /// 电桥电压列表
        /// </summary>
        public List<string> BridgePressList
        {
            get { return _bridgePressList; }
            set 
            {
                _bridgePressList = value;
                OnPropertyChanged("BridgePressList");
            }
         }
        /// <summary>
        /// 电桥电压名称
        /// </summary>
        private string m_BridgePressLabel;
        /// <summary>
        /// 电桥电压名称
        /// </summary>
        public string BridgePressLabel
        {
            get { return m_BridgePressLabel; }
            set 
            {
                m_BridgePressLabel = value;
                OnPropertyChanged("BridgePressLabel");
            }
        }

        private ImageSource _imageLeft;
        /// <summary>
        /// 桥图
        /// </summary>
        public ImageSource ImageLeft
        {
            get { return _imageLeft; }
            set 
            {
                if (_imageLeft != value)
                {
                    _imageLeft = value;
                    OnPropertyChanged("ImageLeft");
                }
            }
        }
        private ImageSource _imageRight;
        public ImageSource ImageRight
        {
            get { return _imageRight; }
            set 
            {
                if (_imageRight != value)
                {
                    _imageRight = value;
                    OnPropertyChanged("ImageRight");
                }
            }
        }
        private ImageSource _imageDown;
        public ImageSource ImageDown
        {
            get { return _imageDown; }
            set 
            {
                if (_imageDown != value)
                {
                    _imageDown = value;
                    OnPropertyChanged("ImageDown");
                }
            }
        }
		/// <summary>
		/// Not set anywhere in this class.
		/// </summary>
		public int ShowParamID { get; set; }


        private double _strainGauge;
        /// <summary>
        /// 应变片电阻
        /// </summary>
        public double StrainGauge
        {
            get { return _strainGauge; }
            set
            {
                if (_strainGauge != value)
                {
                    _strainGauge = value;
                    OnPropertyChanged("StrainGauge");
                }
            }
        }

        private double _strainSenseCoef;
        /// <summary>
        /// 灵敏度系数
        /// </summary>
        public double StrainSenseCoef
        {
            get { return _strainSenseCoef; }
            set
            {
                if (_strainSenseCoef != value)
                {
                    _strainSenseCoef = value;
                    OnPropertyChanged("StrainSenseCoef");
                }
            }
        }

        private double _strainLead;
        /// <summary>
        /// 导线电阻
        /// </summary>
        public double StrainLead
        {
            get { return _strainLead; }
            set
            {
                if (_strainLead != value)
                {
                    _strainLead = value;
                    OnPropertyChanged("StrainLead");
                }
            }
        }

        private double _strainPosion;
        /// <summary>
        /// 泊松比
        /// </summary>
        public double StrainPosion
        {
            get { return _strainPosion; }
            set
            {
                if (_strainPosion != value)
                {
                    _strainPosion = value;
                    OnPropertyChanged("StrainPosion");
                }
            }
        }

        private double _strainElasticity;
        /// <summary>
        /// 弹性模量
        /// </summary>
        public double StrainElasticity
        {
            get { return _strainElasticity; }
            set
            {
                if (_strainElasticity != value)
                {
                    _strainElasticity = value;
                    OnPropertyChanged("StrainElasticity");
                }
            }
        }

        private string _DemarcateDescribe = "";
        /// <summary>
        /// 标定信息
        /// </summary>
        public string DemarcateDescribe
        {
            get { return _DemarcateDescribe; }
            set { _DemarcateDescribe = value; OnPropertyChanged("DemarcateDescribe"); }
        }

        private bool _IsBridgeWayVisible;
        /// <summary>
        /// 桥路
        /// </summary>
        public bool IsBridgeWayVisible
        {
            get { return _IsBridgeWayVisible; }
            set
            {
                _IsBridgeWayVisible = value;
                OnPropertyChanged("IsBridgeWayVisible");
            }
        }

        private bool _IsBridgePressVisible;
        /// <summary>
        /// 电桥输入
        /// </summary>
        public bool IsBridgePressVisible
        {
            get { return _IsBridgePressVisible; }
            set
            {
                _IsBridgePressVisible = value;
                OnPropertyChanged("IsBridgePressVisible");
            }
        }
        #endregion

        #region 采样设置
        private List<string> _SampleRateList;
        /// <summary>
        /// 采样点数 列表
        /// </summary>
        public List<string> SampleRateList
        {
            get { return _SampleRateList; }
            set
            {
                {
                    _SampleRateList = value;
                    OnPropertyChanged("SampleRateList");
                }
            }
        }

        private string _SampleRate;
        /// <summary>
        /// 采样频率
        /// </summary>
        public string SampleRate
        {
            get { return _SampleRate; }
            set
            {
                if (_SampleRate != value)
                {
                    _SampleRate = value;
                    OnPropertyChanged("SampleRate");
                }
            }
        }

        private List<string> _SampleFreqList;
        /// <summary>
        /// 采样频率 列表
        /// </summary>
        public List<string> SampleFreqList
        {
            get { return _SampleFreqList; }
            set
            {
                {
                    _SampleFreqList = value;
                    OnPropertyChanged("SampleFreqList");
                }
            }
        }

        private string _SampleFreq;
        /// <summary>
        /// 采样频率
        /// </summary>
        public string SampleFreq
        {
            get { return _SampleFreq; }
            set
            {
                if (_SampleFreq != value)
                {
                    _SampleFreq = value;
                    OnPropertyChanged("SampleFreq");
                }
            }
        }
        #endregion


        /// <summary>
        /// Loads the bridge-related properties for channels that have a bridge voltage, and
        /// otherwise clears them all. The managers passed in are forwarded to ParamHelper.GetItems
        /// to build each list.
        /// </summary>
        private void SetBridgeWay(List<ParamGroupChannelMgr> lstMgr)
        {
            bool isBridgeFeedback = IniCfgQuery.IsBridgeFeedback(m_HardChannel.m_nInstrumentType);
            if (m_HardChannel.IsExistBridgeVoltage())
            {
                // Parameter 28 gives the bridge way texts and parameter 88 gives the bridge type
                // codes. The two lists are paired by index below.
                List<string> lstBridgeWay = ParamHelper.GetItems(m_HardChannel,m_HardWareCtrl,28,lstMgr);
                List<string> lstBridgeType = ParamHelper.GetItems(m_HardChannel, m_HardWareCtrl, 88, lstMgr);
                // The current parameter 28 value, used below to pick the matching item for
                // SelectedBridgeWay.
                string bgwy = m_HardWareCtrl.GetParamValue(m_HardChannel, 28);
                #region 恢复下拉框的选择工程

                List<BridgeWayToolTipItem> lstBridgeWayToolTipItem = new List<BridgeWayToolTipItem>();

                {

                    // Items are only built when there are at least as many ways as types, with one
                    // item per type. For example, 3 ways and 2 types give 2 items, while 2 ways
                    // and 3 types give an empty list.
                    if (lstBridgeWay.Count >= lstBridgeType.Count)
                    {
                        for (int i = 0; i < lstBridgeType.Count; i++)
                        {
                            int showBridgePictureIndex = Channel.StrainParam.GetShowBridgePictureIndex(ObdeVio.ExtFun.ToInt(lstBridgeType[i]));
                            BridgeWayToolTipItem bridgeItem = new BridgeWayToolTipItem(this, showBridgePictureIndex, lstBridgeWay[i], isBridgeFeedback);
                            lstBridgeWayToolTipItem.Add(bridgeItem);
                        }
                    }
                }

                #endregion
                BridgeWayToolTipList = lstBridgeWayToolTipItem;
                // The first item whose BridgeWay matches is selected. If none matches,
                // SelectedBridgeWay keeps its previous object, because its setter is not called.
                if (BridgeWayToolTipList != null)
                {
                    foreach (BridgeWayToolTipItem item in BridgeWayToolTipList)
                    {
                        if (item.BridgeWay == bgwy)
                        {
                            SelectedBridgeWay = item;
                            break;
                        }
                    }
                }
                // A bridge voltage mode of 1 shows the amplifier's current field, and any other
                // mode shows its bridge voltage field.
                if (1 == m_HardChannel.m_AmplifierInfo.m_nBridgeVoltageMode)
                {
                    this.BridgePress = this.m_HardChannel.m_AmplifierInfo.m_cElectricCurrent.ToString();
                }
                else
                {
                    this.BridgePress = this.m_HardChannel.m_AmplifierInfo.m_cBridgeVoltage.ToString();
                }
                this.BridgePressList = ParamHelper.GetItems(m_HardChannel, m_HardWareCtrl, 35, lstMgr);
                {
                    // The images use the channel's actual bridge type rather than the selected
                    // list item. The down image also depends on the instrument's bridge-feedback
                    // setting.
                    int showBridgePictureIndex = Channel.StrainParam.GetShowBridgePictureIndex(m_HardChannel.GetBridgeType());
                    this.ImageLeft = BridgeWayToolTipItem.GetLeftImage(showBridgePictureIndex);
                    this.ImageRight = BridgeWayToolTipItem.GetRightImage(showBridgePictureIndex);
                    this.ImageDown = BridgeWayToolTipItem.GetDownImage(showBridgePictureIndex, isBridgeFeedback);


                    List<ShowParamInfo> lstParam = m_HardWareCtrl.GetShowParamList(m_HardChannel.m_nInstrumentType, m_HardChannel.m_nInterfaceType, m_HardChannel.MeasureType);
                    // The label is the show list entry's name for parameter 35, or localized text
                    // 7028 when the list lacks that id or is null.
                    ShowParamInfo info = FindParamInfo(lstParam, 35);
                    if (info == null)
                    {
                        this.BridgePressLabel = ObdeVio.MultiLanguage.GetText(7028);
                    }
                    else
                    {
                        this.BridgePressLabel = info.ShowParamName;
                    }
                }
            }
            else
            {
                BridgeWayToolTipList = null;
                // The previously selected item's BridgeWay is cleared before the reference is
                // dropped.
                if (SelectedBridgeWay != null)
                {
                    SelectedBridgeWay.BridgeWay = null;
                }
                SelectedBridgeWay = null;
                this.BridgePress = null;
                this.BridgePressList = null;
                this.ImageLeft = null;
                this.ImageRight = null;
                this.ImageDown = null;
                this.BridgePressLabel = "";
            }
        }
        /// <summary>
        /// Linear search that returns the first entry with the given id. Returns null for a null
        /// list or when no entry matches.
        /// </summary>
        private static ShowParamInfo FindParamInfo(List<ShowParamInfo> lstInfo, int paramId)
        {
            if (lstInfo == null)
            {
                return null;
            }
            foreach (ShowParamInfo item in lstInfo)
            {
                if (item.ShowParamID == paramId)
                {
                    return item;
                }
            }
            return null;
        }

        #region 其他
        private string _ChannelParam;
        /// <summary>
        /// 通道参数
        /// </summary>
        public string ChannelParam
        {
            get { return _ChannelParam; }
            set
            {
                _ChannelParam = value;
                OnPropertyChanged("ChannelParam");
            }
        }

        private bool _IsBridgePressCanEdit;
        /// <summary>
        /// 电桥电压是否可以编辑
        /// </summary>
        public bool IsBridgePressCanEdit
        {
            get { return _IsBridgePressCanEdit; }
            set
            {
                if (_IsBridgePressCanEdit != value)
                {
                    _IsBridgePressCanEdit = value;
                    OnPropertyChanged("IsBridgePressCanEdit");
                }
            }
        }

        private string _TransFactorUnit = "";
        /// <summary>
        /// 修正系数单位
        /// </summary>
        public string TransFactorUnit
        {
            get { return _TransFactorUnit; }
            set
            {
                if (_TransFactorUnit != value)
                {
                    _TransFactorUnit = value;
                    OnPropertyChanged("TransFactorUnit");
                }
            }
        }

        private bool _IsTransFactorVisible;
        /// <summary>
        /// 转换系数是否显示
        /// </summary>
        public bool IsTransFactorVisible
        {
            get { return _IsTransFactorVisible; }
            set
            {
                if (_IsTransFactorVisible != value)
                {
                    _IsTransFactorVisible = value;
                    OnPropertyChanged("IsTransFactorVisible");
                }
            }
        }

        private bool _IsTransFactorEnable;
        /// <summary>
        ///  转换系数是否可编辑
        /// </summary>
        public bool IsTransFactorEnable
        {
            get { return _IsTransFactorEnable; }
            set
            {
                if (_IsTransFactorEnable != value)
                {
                    _IsTransFactorEnable = value;
                    OnPropertyChanged("IsTransFactorEnable");
                }
            }
        }
        #endregion

        #region 注册信息

        private string _MeasureId;
        /// <summary>
        /// 测量点ID
        /// </summary>
        public string MeasureId
        {
            get { return _MeasureId; }
            set
            {
                _MeasureId = value;
                OnPropertyChanged("MeasureId");
            }
        }

        private List<string> _DirectionList;
        /// <summary>
        /// 方向列表
        /// </summary>
        public List<string> DirectionList
        {
            get { return _DirectionList; }
            set
            {
                _DirectionList = value;
                OnPropertyChanged("DirectionList");
            }
        }


        private string _Direction;
        /// <summary>
        /// 方向
        /// </summary>
        public string Direction
        {
            get { return _Direction; }
            set
            {
                _Direction = value;
                OnPropertyChanged("Direction");
            }
        }

        private List<string> _CoordinateList;
        /// <summary>
        /// 坐标系列表
        /// </summary>
        public List<string> CoordinateList
        {
            get { return _CoordinateList; }
            set
            {
                _CoordinateList = value;
                OnPropertyChanged("CoordinateList");
            }
        }

        private string _Coordinate = null;
        /// <summary>
        /// 坐标系
        /// </summary>
        public string Coordinate
        {
            get { return _Coordinate; }
            set
            {
                _Coordinate = value;
                OnPropertyChanged("Coordinate");
            }
        }


        private string _EID;
        /// <summary>
        /// EID
        /// </summary>
        public string EID
        {
            get { return _EID; }
            set
            {
                if (_EID != value)
                {
                    _EID = value;
                    OnPropertyChanged("EID");
                }
            }
        }

        private bool _IsMeterageEnable = false;
        /// <summary>
        /// 量程是否可编辑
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
        /// 工程单位是否可编辑
        /// </summary>
        public bool IsUnitEnable { get; set; }

        private string _ModifyCoief;
        /// <summary>
        /// 传感器灵敏度
        /// </summary>
        public string ModifyCoief
        {
            get { return _ModifyCoief; }
            set
            {
                _ModifyCoief = value;
                OnPropertyChanged("ModifyCoief");
            }
        }
        #endregion
        #endregion

        #region 成员函数

        /// <summary>
        /// 刷新通道参数详情
        /// </summary>
        public void RefreshChannelParamDetail()
        {
            HardChannel channel = m_HardChannel;
            List<ShowParamInfo> lstParamInfo = m_HardWareCtrl.GetShowParamList(channel.m_nInstrumentType, channel.m_nInterfaceType, channel.MeasureType);
            List<ShowParamInfo> lstInfo = new List<ShowParamInfo>();
            for (int i = 0; i < lstParamInfo.Count; i++)
            {
                bool isAdd = true;

                // Ids 4, 5, 10 and 12 are left out, and per their labels they are shown through
                // MeasureType, FullRand, UpFreq and InputMode. Ids 28, 35 and 132 to 135 are left
                // out as well.
                switch (lstParamInfo[i].ShowParamID)
                {
                    case 4://测量类型
                    case 5://满度值
                    case 10://上限频率
                    case 12://输入模式
                        isAdd = false;
                        break;
                    case 28:
                    case 35:
                    case 132:
                    case 133:
                    case 134:
                    case 135:
                        isAdd = false;
                        break;
                }
                if (isAdd)
                {
                    lstInfo.Add(lstParamInfo[i]);
                }
            }
            // For strain channels, StrainParam.GetDisplayParam picks which of ids 29 to 33 apply
            // to the current meterage, bridge type and custom bridge voltage setting. Each one
            // that applies gets an entry named from localized texts 7029 to 7033.
            if (channel.IsStrainMeter())
            {
                int meterageType = m_HardChannel.m_nMeterageType;
                int bridgeType = m_HardChannel.GetBridgeType();
                bool isCollstomVol = m_HardChannel.m_AmplifierInfo.m_bCustomBridgeVol;

                List<int> lstParam = Channel.StrainParam.GetDisplayParam(meterageType, bridgeType, isCollstomVol);
                ShowParamInfo info = new ShowParamInfo();
                if (IsContain(lstParam, 29))
                {
                    info.ShowParamID = 29;
                    info.ShowParamName = ObdeVio.MultiLanguage.GetText(7029);
                    info.IsRefresh = true;
                    info.IsNeedHardSet = false;
                    info.CanEditParam = true;
                    info.ShowType = 0;
                    lstInfo.Add(info);
                }
                if (IsContain(lstParam, 30))
                {
                    // A fresh object is made before each addition, because the list keeps
                    // references and reusing one object would make several entries identical.
                    info = new ShowParamInfo();
                    info.ShowParamID = 30;
                    info.ShowParamName = ObdeVio.MultiLanguage.GetText(7030);
                    info.IsRefresh = true;
                    info.IsNeedHardSet = false;
                    info.CanEditParam = true;
                    info.ShowType = 0;
                    lstInfo.Add(info);
                }
                if (IsContain(lstParam, 31))
                {
                    info = new ShowParamInfo();
                    info.ShowParamID = 31;
                    info.ShowParamName = ObdeVio.MultiLanguage.GetText(7031);
                    info.IsRefresh = true;
                    info.IsNeedHardSet = false;
                    info.CanEditParam = true;
                    info.ShowType = 0;
                    lstInfo.Add(info);
                }
                if (IsContain(lstParam, 32))
                {
                    info = new ShowParamInfo();
                    info.ShowParamID = 32;
                    info.ShowParamName = ObdeVio.MultiLanguage.GetText(7032);
                    info.IsRefresh = true;
                    info.IsNeedHardSet = false;
                    info.CanEditParam = true;
                    info.ShowType = 0;
                    lstInfo.Add(info);
                }
                if (IsContain(lstParam, 33))
                {
                    info = new ShowParamInfo();
                    info.ShowParamID = 33;
                    info.ShowParamName = ObdeVio.MultiLanguage.GetText(7033);
                    info.IsRefresh = true;
                    info.IsNeedHardSet = false;
                    info.CanEditParam = true;
                    info.ShowType = 0;
                    lstInfo.Add(info);
                }
            }
            // A parameter whose value is null or empty is skipped entirely. For example, entries A
            // = "1" and B = "" give "A:1 ", with a trailing space.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < lstInfo.Count; i++)
            {
                string showValue = m_HardWareCtrl.GetParamValue(channel, lstInfo[i].ShowParamID);
                if (!string.IsNullOrEmpty(showValue))
                {
                    sb.Append(string.Format("{0}:{1} ", lstInfo[i].ShowParamName, showValue));
                }
            }
            string result = sb.ToString();
            if (string.IsNullOrEmpty(result))
            {
                result = "";
            }
            ChannelParam = result;
        }

        /// <summary>
        /// False for a null or empty list, otherwise whether the id is present.
        /// </summary>
        public static bool IsContain(List<int> lstId, int paramId)
        {
            bool result = false;
            if (lstId != null && lstId.Count > 0)
            {
                if (lstId.Contains(paramId))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// All three gates must allow edits: the channel must not be locked, the controller must
        /// permit parameter changes, and the current user must be allowed to modify parameters.
        /// </summary>
        public static bool GetIsCanModifyParam(IMainController mainController)
        {
            bool result = false;//是否可修改参数

            if (!mainController.IsChannelLock() && mainController.IsCSCanModifyParam() && Algorithm.DHUserMgr.Instance.IsCanModifyParam)
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Sets SignalStatus to 1 when the hardware channel is in use and to 0 otherwise.
        /// </summary>
        public void RefreshSignalStatus()
        {
            this.SignalStatus = (m_HardChannel.IsChannelUsed()) ? 1 : 0;
        }

        /// <summary>
        /// 刷新采样频率详情
        /// </summary>
        public void RefreshSampleFreq()
        {
            if (!m_IsSupportChnMultiFreq)
            {
                return;
            }
            this.SampleFreqList = m_HardWareCtrl.GetParamSelectValue(m_HardChannel, 110);
            this.SampleFreq = m_HardWareCtrl.GetParamValue(m_HardChannel, 110);
        }

		/// <summary>
		/// Reloads every displayed property from the hardware channel, its Signal and the hardware
		/// controller. SetParam must have set m_HardChannel, m_HardWareCtrl, m_AnalysisTime and
		/// m_IMainController first. The managers are passed on for building the selection lists.
		/// </summary>
		public void RefreshParam(List<ParamGroupChannelMgr> lstMgr)
		{
            Algorithm.Signal signal = this.Signal;
            // The Signal is looked up lazily when SetParam found none. The following lines read
            // through the property, so a signal must exist by this point.
            if (signal == null)
            {
                signal = m_AnalysisTime.GetSignalBaseHardChannel(m_HardChannel);
                this.Signal = signal;
            }
            SignalDetail = Signal.GetSignalDetail();
            ChannelName = Signal.GetName();
            int icolor = Signal.GetColor();
            // The signal keeps its color as a packed ARGB integer, which is split through
            // System.Drawing.Color. For example, 0xFFFF0000 gives A 255, R 255, G 0 and B 0. The
            // Color setter then writes the same color back to the Signal.
            System.Drawing.Color c = System.Drawing.Color.FromArgb(icolor);
            Color = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
			RefreshSignalStatus();
            this.IsCanModifyParam = GetIsCanModifyParam(m_IMainController);

            #region 应变标定值
            if (m_HardChannel.IsStrainMeter())
            {
                // The strain values are only copied when the measure info really is a StrainParam.
                // Otherwise the previous values stay.
                StrainParam strainMeter = this.m_HardChannel.m_MeasureInfo as StrainParam;
                if (strainMeter != null)
                {
                    StrainGauge = strainMeter.m_fltRStrain;
                    StrainSenseCoef = strainMeter.m_fltSenseCoief;
                    StrainLead = strainMeter.m_fltRLead;
                    StrainElasticity = strainMeter.m_fltElasticity;
                    StrainPosion = strainMeter.m_fltPosion;
                }
            }
			#endregion
            if (signal != null)
            {
                // Setting these also recalculates the voltage-side left bounds through
                // m_HardChannel.
                this.MaxShowScale = (float)signal.GetMaxCoordValue();
                this.MinShowScale = (float)signal.GetMinCoordValue();
                // Only the upper bound is tested. When it is practically zero, the range falls
                // back to 0 to 1, so the axis never spans an empty range.
                if (Math.Abs(MaxShowScale) < 1.0e-10)
                {
                    MaxShowScale = 1.0f;
                    MinShowScale = 0.0f;
                }
            }
            if (!m_HardChannel.IsAllowConvertPhysicsToVlt())
            {
                this.IsLeftVisible = false;
            }
            else
            {
                this.IsLeftVisible = true;
            }

            #region 输入模式

            // The input mode is visible only when the show list for this instrument, interface and
            // measure type includes parameter 12. The mode and its list are loaded whether or not
            // it is visible.
            IsInputModeVisible = m_HardWareCtrl.IsShowParamList(m_HardChannel.m_nInstrumentType, m_HardChannel.m_nInterfaceType, m_HardChannel.MeasureType, 12);
            this.InputMode = m_HardChannel.m_cSignalInputMode.ToString();
            this.InputModeList = ParamHelper.GetItems(m_HardChannel, m_HardWareCtrl, 12, lstMgr);

            #endregion

            // When the upper frequency is hidden, UpFreqList and UpFreq are not refreshed, but
            // InputModeStr stops showing the suffix.
            this.IsUpFreqVisible = m_HardWareCtrl.IsShowParamList(m_HardChannel.m_nInstrumentType, m_HardChannel.m_nInterfaceType, m_HardChannel.MeasureType, 10);
            if (this.IsUpFreqVisible)
            {
                this.UpFreqList = ParamHelper.GetItems(m_HardChannel, m_HardWareCtrl, 10, lstMgr);
                this.UpFreq = m_HardChannel.m_AmplifierInfo.m_cUpFrequency.ToString();
            }
            #region 单位显示(量纲)
            //逻辑量纲需要电压单位
            if (m_HardChannel.IsUnitShowElc())
            {
                RandUnit = m_HardChannel.GetElecUnit(true);
            }
            else
            {
                RandUnit = Signal.GetUnit();
            }
            // Auto-property, so this raises no change event and bindings only see it on a re-read.
            IsRandUnitVisible = m_HardChannel.IsShowRandUnit();
            #endregion
            
            IsBridgePressCanEdit = m_HardChannel.m_AmplifierInfo.m_bCustomBridgeVol;

			DataUnit = Signal.GetUnit();
			//满度值
			this.FullRandList = m_HardWareCtrl.GetParamSelectValue(m_HardChannel, 5);
			this.FullRand = m_HardWareCtrl.GetParamValue(m_HardChannel, 5);
            IsFullRandVisible = m_HardChannel.IsShowFullValue();
			//测量模式
            this.MeasureTypeList = ParamHelper.GetItems(m_HardChannel, m_HardWareCtrl, 4, lstMgr);
            // The numeric measure type and meterage codes are turned into display names through
            // IniCfgQuery.
            this.MeasureType = IniCfgQuery.GetMeasureTypeName(m_HardChannel.MeasureType);
            this.MeterageList = ParamHelper.GetItems(m_HardChannel, m_HardWareCtrl, 80, lstMgr);
            this.Meterage = IniCfgQuery.GetMeasureMeterageName(m_HardChannel.m_nMeterageType);
            //量程
            bool isShowMeterage = m_HardChannel.IsShowMeterage();
            this.IsMeterageVisible = isShowMeterage;
            if (isShowMeterage)
            {
                MeterageWidth = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                MeterageWidth = new GridLength(1, GridUnitType.Auto);
            }


            //采样频率
            RefreshSampleFreq();

            #region 传感器灵敏度
            //各测量模式都有传感器灵敏度
            TransFactor = m_HardChannel.m_fltTransFactor;
            // Both conditions must hold for the factor to be shown: the channel shows a
            // coefficient, and m_nUseCoiefType is 0.
            TransFactorUnit = m_HardChannel.GetElecUnit(false);
            bool isTransFactorVisible = true;
            bool isShowCoief = m_HardChannel.IsShowCoief();
            bool isUseCoiefTypeInput = m_HardChannel.m_nUseCoiefType == 0;
            if ( !isShowCoief || !isUseCoiefTypeInput)
            {
                isTransFactorVisible = false;
            }
            IsTransFactorVisible = isTransFactorVisible;
            #endregion

            //不可修改灵敏度时，这些测量模式的量程、灵敏度和单位均不可改
            bool isMeterageEnable = true;
            bool isTransFactorEnable = true;
            bool isUnitEnable = true;
            // The coefficient counts as editable only for a sensor that is not TEDS on an
            // instrument that supports sensor coefficient edits. Otherwise, measure types 0, 192,
            // 193 and 195 lock the meterage, the transfer factor and the unit together.
            bool canModifyCoef = !m_HardChannel.m_bTEDSSensor && m_HardWareCtrl.IsSupportEditSensorCoief(m_HardChannel.m_nInstrumentType);
            if (!canModifyCoef)
            {
                if (m_HardChannel.MeasureType == 0 ||
                    m_HardChannel.MeasureType == 192 ||
                    m_HardChannel.MeasureType == 193 ||
                    m_HardChannel.MeasureType == 195)
                {
                    isMeterageEnable = false;
                    isTransFactorEnable = false;
                    isUnitEnable = false;
                }
            }
            // The config overrides are applied after the lock and only re-enable. For example, a
            // TEDS sensor with MeasureType 0 and IsForceModifyTransFactor set ends with the
            // meterage locked, the factor editable and the unit locked. No flag re-enables the
            // unit.
            if (IsForceModifyTransFactor)
            {
                isTransFactorEnable = true;
            }
            if (IsCustom5907NMeter)
            {
                isMeterageEnable = true;
            }
            IsMeterageEnable = isMeterageEnable;
            IsTransFactorEnable = isTransFactorEnable;
            IsUnitEnable = isUnitEnable;

            #region 注册信息
            // Reads from the local signal, which must not be null here.
            MeasureId = signal.GetMeaNodeID().ToString();
            Coordinate = Algorithm.ModalParam.GetCoordinate(signal.GetCoordinate());
            this.CoordinateList = Algorithm.ModalParam.GetCoordinateList();
            Direction = Algorithm.ModalParam.GetDir(signal.GetDirection(), signal.GetCoordinate());
            this.DirectionList = Algorithm.ModalParam.GetDirList(signal.GetCoordinate());
            EID = m_HardChannel.m_strEID;
            #endregion

            #region 桥路
            // Runs before the visibility checks, because those read the BridgePressList that this
            // call builds or clears.
            SetBridgeWay(lstMgr);
            bool hasParam28 = m_HardChannel.IsExistBridgeVoltage();
            bool hasInShow28 = m_HardWareCtrl.IsShowParamList(m_HardChannel.m_nInstrumentType, m_HardChannel.m_nInterfaceType, m_HardChannel.MeasureType, 28);
            bool hasInShow35 = m_HardWareCtrl.IsShowParamList(m_HardChannel.m_nInstrumentType, m_HardChannel.m_nInterfaceType, m_HardChannel.MeasureType, 35);
            bool isBridgeWayVisible = false;
            // The channel's own bridge voltage or the show list entry for parameter 28 is enough
            // to show the bridge way. For example, no bridge voltage but 28 present in the show
            // list still shows it.
            if (hasParam28 || hasInShow28)
            {
                isBridgeWayVisible = true;
            }
            bool isBridgePressVisible = false;
            // The bridge press control needs a non-empty list, plus either a bridge voltage or the
            // show list entry for parameter 35.
            if (BridgePressList != null && BridgePressList.Count > 0)
            {
                if (hasParam28 || hasInShow35)
                {
                    isBridgePressVisible = true;
                }
            }
            IsBridgeWayVisible = isBridgeWayVisible;
            IsBridgePressVisible = isBridgePressVisible;

            DemarcateDescribe = "";
            object value;

            // The calibration note is only filled when the coefficient is shown, m_nUseCoiefType
            // is 2, and the signal's "Calibrate" parameter is a CalibrateParam whose result is in
            // use. Otherwise the text stays empty.
            if (m_HardChannel.IsShowCoief() && m_HardChannel.m_nUseCoiefType == 2)//校准
            {
                if (signal.GetParamValue("Calibrate", null, out value))
                {
                    if (value is Channel.CalibrateParam)
                    {
                        Channel.CalibrateParam calibrateParam = (value as Channel.CalibrateParam);
                        if (calibrateParam.m_bUseResult)
                        {
                            DemarcateDescribe = ObdeVio.MultiLanguage.GetText(280);
                        }
                    }
                }
            }
            #endregion

            #region 平衡
            IsCanBalance = !m_HardChannel.m_bBalanceLock;
            #endregion


            #region 修改值

            #region 传感器灵敏度
            this.ModifyCoief = m_HardChannel.m_fltSlope.ToString();
            #endregion

            #endregion

			SetupParts = m_HardChannel.m_cSetup;
			Sort = m_HardChannel.m_cSort;

            #region 界面效果
            this.ChangeForeGround(Brushes.Black);


            #endregion

            // Skipped while the parameter detail column is hidden, and ChannelParam then keeps its
            // last text.
            if (ChannelSetup.IsChannelParamVisible)
            {
                RefreshChannelParamDetail();
            }
       

		}

        /// <summary>
        /// Routes the foreground change through the property so bound controls are notified.
        /// </summary>
        public void ChangeForeGround(Brush brush)
        {
            Foreground = brush;
        }


		#region 从后台获取参数并赋值
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_IMainController">主控制器</param>
        /// <param name="_IHardWareCtrl">硬件网接口</param>
        public void SetParam(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard, bool isSupportChnMultiFreq, List<ParamGroupChannelMgr> lstMgr)
        {
            m_IMainController = _IMainController;
            m_HardWareCtrl = _IHardWareCtrl;
            m_GroupChannelManage = _IMainController.GetOnLineGroupChannelManage();

            ChannelKey = new Channel_Key(hard);
            // Must be set before RefreshParam, because the MaxShowScale and MinShowScale setters
            // convert through it.
            this.m_HardChannel = hard;

            ID = hard.GetChannelName();
            // Localized text 410. Setup is an auto-property and raises no change event.
            Setup = ObdeVio.MultiLanguage.GetText(410);
            InstrumentType = hard.m_nInstrumentType.ToString();
            m_IsSupportChnMultiFreq = isSupportChnMultiFreq;


            Algorithm.AnalysisTime time = _IMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            m_AnalysisTime = time;
            Algorithm.Signal signal = time.GetSignalBaseHardChannel(hard);
            // A missing signal leaves any earlier Signal in place. RefreshParam will try the
            // lookup again.
            if (signal != null)
            {
                Signal = signal;
            }
            ChannelGroup team = null;
            GroupChannelManage GroupChannel = _IMainController.GetOnLineGroupChannelManage();
            if (GroupChannel != null)
            {
                team = GroupChannel.GetChannelGroup(hard);
            }
            // Without a group, m_TeamId and InterfaceType keep their defaults.
            if (team != null)
            {
                m_TeamId = team.TeamID;
                this.InterfaceType = team.GetInterfaceType();
            }
            // The machine id is passed to GetGroupKey increased by one. GrouIndex is only assigned
            // when the returned key parses as an integer, and the initial 1 in machineId is never
            // used because TryParse overwrites it.
            string machineIdStr = GroupChannelManage.GetGroupKey(hard.m_nMachineID + 1);
            int machineId = 1;
            if (int.TryParse(machineIdStr, out machineId))
            {
                GrouIndex = machineId;
            }
            RefreshParam(lstMgr);
        }

        /// <summary>
        /// Factory that returns null for channels that are not analog, or whose hardware channel
        /// has no signal in the online analysis time. Otherwise it returns a fully populated view
        /// model.
        /// </summary>
        public static WPFChannel CreateWpfChannel(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard, bool isSupportChnMultiFreq, List<ParamGroupChannelMgr> lstMgr)
        {
            if (!hard.IsAnalogChn())
            {
                return null;
            }
            Algorithm.AnalysisTime time = _IMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            Algorithm.Signal signal = time.GetSignalBaseHardChannel(hard);
            // The signal is checked here before anything is built, so callers never get an object
            // without a signal. SetParam repeats the lookup.
            if (signal == null)
            {
                return null;
            }


            WPFChannel channel = new WPFChannel();
            channel.SetParam(_IMainController, _IHardWareCtrl, hard, isSupportChnMultiFreq, lstMgr);
			return channel;

        }
		#endregion

        #region INotifyPropertyChanged 成员
        public string Setup { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached, so setters can run before any binding exists.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
        #endregion
    }
}
