using System;

namespace Algorithm
{
    /// <summary>
    /// Shared IDs, signal-name suffixes and setting keys for order analysis; the numeric IDs are
    /// display identifiers and must not collide with other parameter IDs in the same display.
    /// </summary>
    public class OrderDefine
    {
        /// <summary>
        /// 阶次算法license
        /// </summary>
        public const string SeriNumber = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// 参数显示ID：所有通道
        /// </summary>
        public const int AllChannel = 526;
        /// <summary>
        /// 阶次参数显示ID：信号名称
        /// </summary>
        public const int ShowName = 6001;
        /// <summary>
        /// 阶次参数显示ID：保存
        /// </summary>
        public const int ShowSave = 6002;
        /// <summary>
        /// 阶次参数显示ID：设置
        /// </summary>
        public const int ShowSet = 6003;
        /// <summary>
        /// 阶次参数显示ID：创建DAT文件
        /// </summary>
        public const int ShowCreate = 6004;
        /// <summary>
        /// 阶次参数显示ID：删除DAT文件
        /// </summary>
        public const int ShowDelete = 6005;
        /// <summary>
        /// 阶次参数显示ID：输出参数
        /// </summary>
        public const int ShowOutput = 6006;
        /// <summary>
        /// 阶次参数显示ID：输入参数
        /// </summary>
        public const int ShowInput = 6007;
        /// <summary>
        /// 算法分析参数
        /// </summary>
        public const int ShowPrarmSet = 6008;
        /// <summary>
        /// 阶次算法参数显示ID：转速通道
        /// </summary>
        public const int ShowCanChannel = 6009;
        /// <summary>
        /// 阶次算法参数显示ID：同步信号分辨率
        /// </summary>
        public const int ShowCanvRate = 6010;
        /// <summary>
        /// 阶次算法参数显示ID：转速脉冲数
        /// </summary>
        public const int ShowPulse = 6011;
        /// <summary>
        /// 阶次算法参数显示ID：分析方式
        /// </summary>
        public const int ShowAnalysisMode = 6012;
        /// <summary>
        /// 阶次算法参数显示ID：特定转速
        /// </summary>
        public const int ShowCanvSpeed = 6013;
        /// <summary>
        /// 阶次算法参数显示ID：特定时间
        /// </summary>
        public const int ShowTime = 6014;
        /// <summary>
        /// 阶次算法参数显示ID：转速选择
        /// </summary>
        public const int ShowCanvChange = 6015;
        /// <summary>
        /// 阶次算法参数显示ID：转速范围间隔
        /// </summary>
        public const int ShowCanvSpan = 6016;
        /// <summary>
        /// 阶次算法参数显示ID：转速范围上限
        /// </summary>
        public const int ShowCanUpLimit = 6017;
        /// <summary>
        /// 阶次算法参数显示ID：时间划分
        /// </summary>
        public const int ShowTimeSpan = 6018;
        /// <summary>
        /// 阶次算法参数显示ID：阶次分析
        /// </summary>
        public const int ShowOrder = 6019;
        /// <summary>
        /// 阶次算法参数显示ID：分析阶次上限
        /// </summary>
        public const int ShowOrderUplimit = 6020;
        /// <summary>
        /// 阶次算法参数显示ID：阶次分辨率
        /// </summary>
        public const int ShowOrderRate = 6021;
        /// <summary>
        /// 阶次算法参数显示ID：转速范围下限
        /// </summary>
        public const int ShowCanvDownlimit = 6022;
        /// <summary>
        /// 阶次变速比信号类型ID
        /// </summary>
        public const int OrderType = 14;
        /// <summary>
        /// 平衡阶次信号类型ID
        /// </summary>
        public const int BalancerType = 444410;

        /// <summary>
        /// These key strings are looked up by name, so renaming one breaks every reader that uses
        /// the same literal; the value is the key text itself.
        /// </summary>
        public const string ResampFileName = "ResampFileName";
        public const string FftFileName = "FftFileName";
        public const string CanSpeedFileName = "CanSpeedFileName";
        public const string FileSuffix = "FileSuffix";
        public const string ResampleSuffix = "Resamplesuffix";
        public const string SpeedSuffix = "SpeedSuffix";
        public const string AnalysisBlockSize = "AnalysisBlockSize";
        public const string Unit = "Unit";
        /// <summary>
        /// 转速重采样信号后缀
        /// </summary>
        public const string SignalResampling = "_Resampling";
        /// <summary>
        /// 阶次谱信号后缀
        /// </summary>
        public const string SignalOrder = "_Order";
        /// <summary>
        /// Bode图数值信号后缀
        /// </summary>
        public const string SignalBode = "_Bode";
        /// <summary>
        /// Bode图相位信号后缀
        /// </summary>
        public const string SignalBodePhase = "_Bode phase";
        /// <summary>
        /// 极坐标图信号后缀
        /// </summary>
        public const string SignalPolar = "_polar coordinate";
        /// <summary>
        /// Frend图信号后缀
        /// </summary>
        public const string SignalFrend = "_Frend";
        /// <summary>
        /// 输出时间列表信号后缀
        /// </summary>
        public const string SignalDate = "_Date list";
        /// <summary>
        /// 阶次谱公共信号名称
        /// </summary>
        public const string SignalOrderPublic = "Order Analysis";

        /// <summary>
        /// This is a mutable static, not a const, so any code can change it at run time and every
        /// reader sees the new value.
        /// </summary>
        public static Int32 AlgorithmType = 99;
    }
}
