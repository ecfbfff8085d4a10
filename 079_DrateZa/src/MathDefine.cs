namespace DrateZa
{
    /// <summary>
    /// 计算函数宏
    /// </summary>
    public class MathDefine
    {
        /// <summary>
        /// Each algorithm number pairs with a 2000-plus signal type, and these values are matched
        /// elsewhere, so they must not be changed.
        /// </summary>
        public const int HARFVOL_ALGORITHM = 2;     //算法, 由函数注册，不可随意改
        public const int HARFVOL_SIGNAL_TYPE = 2002; //信号, 由用户定义
        public const int INTEGRAL_ALGORITHM = 3;
        public const int INTEGRAL_SIGNAL_TYPE = 2003;
        public const int EIS_ALGORITHM = 4;
        public const int EIS_SIGNAL_TYPE = 2004;
        public const int SMOOTH_ALGORITHM = 5;
        public const int SMOOTH_SIGNAL_TYPE = 2005;
        public const int LOG_ALGORITHM = 6;
        public const int LOG_SIGNAL_TYPE = 2006;

        /// <summary>
        /// Misc 抽取通道算法,在DAM中起作用
        /// </summary>
        public const int SAMPLECHANNEL_ALGORITHM = 7;

        /// <summary>
        /// Misc 抽取通道算法虚拟值 <para/>
        /// 若需要使用提取通道数据 其信号属性必须是此信号属性。<para/>
        /// 并且必须是浮点数。
        /// </summary>
        public const int SAMPLECHANNEL_SIGNAL_TYPE = 2007;

        /// <summary>
        /// Misc 通道虚拟值 <para/>
        /// 若需要使用虚拟值，必须将其信号属性设置为 VIRTUALVALUE_SIGNAL_TYPE <para/>
        /// 内带一个浮点值
        /// </summary>
        public const int VIRTUALVALUE_ALGORITHM = 8;

        /// <summary>
        /// 虚拟值 相应的信号属性 <para/>
        /// 使用DAM定义虚拟值定义需要将其信号属性设置为此信号属性
        /// </summary>
        public const int VIRTUALVALUE_SIGNAL_TYPE = 2008;

        /// <summary>
        /// No signal type is defined alongside this algorithm number.
        /// </summary>
        public const int EIS_DSP_ALGORITHM = 9;
        
        /// <summary>
        /// MTAlg 算法能量算法
        /// </summary>
        public const int ENERGY_ALGORITHM = 10;

        /// <summary>
        /// MTAlg 算法能量 信号属性
        /// </summary>
        public const int ENERGY_SIGNAL_TYPE = 2010;

        /// <summary> 
        /// （继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题）
        /// </summary>
        public const int SAMPLECHANNEL_JUMPALGORITHM = 11;

        /// <summary>
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int SAMPLECHANNEL_JUMP_SIGNAL_TYPE = 2011;

        /// <summary>
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int ENERGY_JUMPALGORITHM = 12;

        /// <summary>
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int ENERGY_JUMP_SIGNAL_TYPE = 2012;

        /// <summary>
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int INTEGRAL_JUMPALGORITHM = 13;

        /// <summary>
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int INTEGRAL_JUMP_SIGNAL_TYPE = 2013;

        /// <summary> 
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int ENERGY_CYCLE_SIGNAL_TYPE = 2014;

        /// <summary>
        /// (继续沿用上述系列，对于带优先级的算法，目前为了避免优先级不明确的问题)
        /// </summary>
        public const int ENERGY_CYCLE_JUMP_SIGNAL_TYPE = 2015;
        
        /// <summary>
        /// 和谐波
        /// </summary>
        public const int HUMOROUSWAVE_ALGORITHM = 14;

        /// <summary>
        /// 和谐波信号属性
        /// </summary>
        public const int HUMOROUSWAVE_SIGNAL_TYPE = 2016;

        /// <summary>
        /// 加权和谐波信号属性
        /// </summary>
        public const int HUMOROUSWAVEWEIGHT_SIGNAL_TYPE = 2017;
    }
}
