namespace Algorithm
{
    /// <summary>
    /// 信号常量
    /// </summary>
    public static class SignalConst
    {
        public const int CST_Null = 0;
        /// <summary>
        /// 模拟IO信号类型，树中无处记载，选定在SIGNAL_TYPE已用编号之外(900起，同SignalType)
        /// </summary>
        public const int CST_Signal_AnalogIO = 900;

        //声功率分析结果信号类型
        public const int SIG_NAME_SOUNDPOWER_OCTAVE = SIGNAL_TYPE.SIGNAL_TYPE_SOUNDPOWER_OCT;
        public const int SIG_NAME_SOUNDPOWER_BAYAWP = SIGNAL_TYPE.SIGNAL_TYPE_BACKGROUND_BAYAWP;
        public const int SIG_NAME_SOUNDPOWER_ENVIRONK2 = SIGNAL_TYPE.SIGNAL_TYPE_ENVIRON_COIEF_K2;

        public enum ENUM_Signal_Type
        {
            ST_Act = SIGNAL_TYPE.SIGNAL_TYPE_TIME,      //实测(时域)信号
        }

        public enum ENUM_Measure_Type
        {
            MST_STATIC = Define.SignalTypeConst.STATIC_CHN_TYPE,
        }

        /// <summary>
        /// 工程量纲：载荷37(Channel.MEASURE_METERAGE_LOAD)，应变6
        /// </summary>
        public enum ENUM_Meterage_Type
        {
            MT_Strain_Static = 6,
            MT_Load = 37,
        }
    }
}
