using System.Collections.Generic;
using Channel;
using ParamCommonControl;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定项目
    /// </summary>
    public sealed class DemarcateItem
    {
        /// <summary>
        /// 标定项目
        /// </summary>
        public DemarcateItem()
        {
            // Defaults for a new item. Name, Description, ClassName, AssemblyName, MeasureType,
            // ChnSignal and both sensor names stay null. IsSelected and Configurable stay false,
            // and ChnSignalIndex stays 0.
            AverageBatch = 1;
            // Stored as a fraction, so 0.2 stands for ±20%.
            ChangeRatio = 0.2f;
            FlatnessEnabled = false;
            ShowZeroStandard = false;
            Delay = 1000;
            CanBatch = false;
            UnifiedPrecision = true;
            IsHorizontalGrid = true;
            ShowParameter = true;
            Opsonic = false;

            UnitName = "%";
            // This copies the value of UnitName once. Changing UnitName later does not update
            // EngineerUnitName.
            EngineerUnitName = UnitName;

            AbsolutePrecisionEnabled = false;
            Coefficient = 0.01f;
            EnableSwitchDirection = false;
            SupportRevise = false;
            Mode = DemarcateMode.Auto;
            PrecisionEnabled = true;
            // Starts as an empty list, so entries can be added without a null check. MeasureType
            // has no such default.
            SignalSource = new List<SignalSourceType>();
            IsMultimeterMonitored = false;
            WaitSwitch = true;
            IsSetupChannel = false;
            // Both channel numbers start at 0, which makes them equal until one is set.
            StandardChannel = 0;
            CalibrateChannel = 0;
            // The frequency is kept as text with a unit suffix, not as a number.
            SampleFreq = "500K";
            // False means DC calibration.
            UseAC = false;

        }

        /// <summary>
        /// 信号源类型的列表。
        /// </summary>
        public List<SignalSourceType> SignalSource
        {
            // The setter is public, so callers can replace the list, including with null.
            set;
            get;
        }

        /// <summary>
        /// 操作方式是否按等待标定定义
        /// </summary>
        public bool WaitSwitch
        {
            set;
            get;
        }

        /// <summary>
        ///是否使用系统校准监视标定过程
        /// </summary>
        public bool IsMultimeterMonitored
        {
            set;
            get;
        }

        /// <summary>
        /// 精度是否可修改。
        /// </summary>
        public bool PrecisionEnabled
        {
            set;
            get;
        }

        /// <summary>
        /// 是否选定 Flag Selected
        /// </summary>
        public bool IsSelected
        {
            set;
            get;
        }

        /// <summary>
        /// 绝对精度是否可以修改
        /// </summary>
        public bool AbsolutePrecisionEnabled
        {
            set;
            get;
        }

        /// <summary>
        /// 标定模式
        /// </summary>
        public DemarcateMode Mode
        {
            set;
            get;
        }

        /// <summary>
        ///是否支持修正系数 
        /// </summary>
        public bool SupportRevise
        {
            set;
            get;
        }

        /// <summary>
        /// 单位 "%"
        /// </summary>
        public string UnitName
        {
            set;
            get;
        }

        /// <summary>
        /// 工程单位 "%"
        /// </summary>
        public string EngineerUnitName
        {
            set;
            get;
        }

        /// <summary>
        /// 系数
        /// </summary>
        public float Coefficient
        {
            set;
            get;
        }

        /// <summary>
        /// 是否可以调整方向
        /// </summary>
        public bool EnableSwitchDirection
        {
            set;
            get;
        }

        /// <summary>
        /// 输出倍频
        /// </summary>
        public bool Opsonic
        {
            set;
            get;
        }

        /// <summary>
        /// 是否显示参数页面
        /// </summary>
        public bool ShowParameter
        {
            set;
            get;
        }

        /// <summary>
        /// 作用范围内精度是否统一
        /// </summary>
        public bool UnifiedPrecision
        {
            set;
            get;
        }

        /// <summary>
        /// 是否需要批处理
        /// </summary>
        public bool CanBatch
        {
            set;
            get;
        }

        /// <summary>
        /// 名字  50Hz...
        /// </summary>
        public string Name
        {
            // The channel coefficient dialog copies this name into its coefficient helper when it
            // loads.
            set;
            get;
        }

        /// <summary>
        /// 描述 % FS  Name=-50?/R=100Ω
        /// </summary>
        public string Description
        {
            set;
            get;
        }

        /// <summary>
        /// 是否可以配置
        /// </summary>
        public bool Configurable
        {
            set;
            get;
        }

        /// <summary>
        /// 类名
        /// </summary>
        public string ClassName
        {
            set;
            get;
        }

        /// <summary>
        /// Assembly 名
        /// </summary>
        public string AssemblyName
        {
            set;
            get;
        }

        /// <summary>
        /// 测量类型
        /// </summary>
        public List<MEASURE_TYPE> MeasureType
        {
            set;
            get;
        }

        /// <summary>
        /// 批处理收集个数
        /// </summary>
        public int AverageBatch
        {
            // The default of 1 collects a single reading per batch.
            set;
            get;
        }

        /// <summary>
        /// 变化比；改变范围公差的±20 ％
        /// </summary>
        public float ChangeRatio
        {
            set;
            get;
        }

        /// <summary>
        /// 检查STD稳定性
        /// </summary>
        public bool FlatnessEnabled
        {
            set;
            get;
        }

        /// <summary>
        /// 显示 Std0
        /// </summary>
        public bool ShowZeroStandard
        {
            set;
            get;
        }

        /// <summary>
        /// 延时
        /// </summary>
        public int Delay
        {
            set;
            get;
        }

        /// <summary>
        /// 网格显示方式，横向或者纵向
        /// </summary>
        public bool IsHorizontalGrid
        {
            // True means horizontal and false means vertical.
            set;
            get;
        }

        #region 为ascii而新添加的字段

        /// <summary>
        /// 是否标定桥路
        /// </summary>
        public bool IsSetupChannel { set; get; }

        /// <summary>
        /// 标准通道
        /// </summary>
        public int StandardChannel { set; get; }

        /// <summary>
        /// 被标定通道
        /// </summary>
        public int CalibrateChannel { set; get; }

        /// <summary>
        /// 标定添加的传感器名称
        /// </summary>
        public string StandardSensor { set; get; }

        /// <summary>
        /// 标定去除的传感器名称
        /// </summary>
        public string CalibrateSensor { set; get; }

        /// <summary>
        /// 信号源种类
        /// </summary>
        public int ChnSignalIndex { set; get; }

        /// <summary>
        /// 手动输入信号源的参数
        /// </summary>
        public SignalSourceParam ChnSignal { set; get; }

        /// <summary>
        /// 工控机采样频率参数
        /// </summary>
        public string SampleFreq { get; set; }

        /// <summary>
        /// 采用交流标定还是直流标定
        /// </summary>
        public bool UseAC { get; set; }

        #endregion
    }
}
