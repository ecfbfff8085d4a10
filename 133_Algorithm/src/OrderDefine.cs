/*
 * Collects the constants shared by the order-analysis code: type codes, parameter-item codes,
 * setting key strings and the name parts of produced signals, plus a small struct pairing a
 * position with a speed.
 */
namespace Algorithm
{
    /// <summary>
    /// 阶次分析 变量定义
    /// </summary>
    public class OrderDefine
    {
        /// <summary>
        /// Unlike the other codes this is a mutable static field;
        /// BalancerGroup.CreateDHAlgorithm(int) builds an algorithm only when its argument equals
        /// the current value.
        /// </summary>
        public static int AlgorithmType = 99;

        #region 参数设置属性定义
        public const int AllChannel = 526;      // 所有通道 

        /// <summary>
        /// Item codes from ShowName to ShowCanvDownlimit run consecutively from 6001 to 6022 with
        /// no gaps.
        /// </summary>
        public const int ShowName = 6001;       // 算法名称

        public const int ShowSave = 6002;       // 自动保存 

        public const int ShowSet = 6003;        // 算法设置

        public const int ShowCreate = 6004;     // 生成

        public const int ShowDelete = 6005;     // 删除

        public const int ShowOutput = 6006;     // 算法输出

        public const int ShowInput = 6007;      // 算法输入

        public const int ShowPrarmSet = 6008;   // 算法参数

        public const int ShowCanChannel = 6009; // can 转速

        public const int ShowCanvRate = 6010;   // can 转速 分辨率
        public const int ShowPulse = 6011;      // 脉冲数
        public const int ShowAnalysisMode = 6012;   // 分析方式

        public const int ShowCanvSpeed = 6013;      // 转速参数

        public const int ShowTime = 6014;           // 时间

        public const int ShowCanvChange = 6015;     // 转速变化

        public const int ShowCanvSpan = 6016;       // 转速间隔
        public const int ShowCanUpLimit = 6017;     // 转速上限
        public const int ShowTimeSpan = 6018;       // 时间间隔
        public const int ShowOrder = 6019;          // 阶次
        public const int ShowOrderUplimit = 6020;   // 阶次上限
        public const int ShowOrderRate = 6021;      // 阶次分辨率
        public const int ShowCanvDownlimit = 6022;  // 转速下限

        public const int OrderType = 14;            // 阶次分析类型
        /// <summary>
        /// BalancerGroup stores this value as its m_GroupType.
        /// </summary>
        public const int BalancerType = 444410;     // 轴承监测组

        /// <summary>
        /// Key strings; each one's text matches its constant name, except ResampleSuffix, whose
        /// text has a lower-case s.
        /// </summary>
        public const string ResampFileName = "ResampFileName";     // 重采样文件
        public const string FftFileName = "FftFileName";           // 阶次分析文件
        public const string CanSpeedFileName = "CanSpeedFileName"; // 转速数据文件
        public const string CycleFFTFileName = "CycleFFTFileName"; // 周期FFT数据文件
        public const string FileSuffix = "FileSuffix";             // 数据文件后缀
        public const string ResampleSuffix = "Resamplesuffix";     // 重采样后缀
        public const string SpeedSuffix = "SpeedSuffix";           // 转速后缀
        public const string CycleFFTSuffix = "CycleFFTSuffix";     // 周期FFT数据文件后缀
        public const string AnalysisBlockSize = "AnalysisBlockSize";
        public const string Unit = "Unit";                         //单位
        #endregion

        #region 产生信号名称
        /// <summary>
        /// Name parts for produced signals; all but SignalOrderPublic start with an underscore, and
        /// several contain spaces.
        /// </summary>
        public const string SignalResampling = "_Resampling";       // 重采样
        public const string SignalOrder = "_Order";                 // 阶次 
        public const string SignalBode = "_Bode";                   // 波特图
        public const string SignalCycleFFT = "_CycleFFT";           // 周期Fft
        public const string SignalBodePhase = "_Bode phase";        // Bode phase
        public const string SignalPolar = "_polar coordinate";      // Polar
        public const string SignalFrend = "_Frend";                 // Frend
        public const string SignalDate = "_Date list";              // date
        public const string SignalOrderPublic = "Order Analysis";   // 公共数据文件 

        #endregion
    }
    /// <summary>
    /// 定位信息结构体
    /// </summary>
    public struct OrderPostion
    {
        /// <summary>
        /// Pairs an integer position with a float speed; the spelling Postion is used for both the
        /// type and this property.
        /// </summary>
        public int Postion { get; set; }
        public float Speed { get; set; }
    }
}
