namespace Algorithm
{
    /// <summary>
    /// 相关分析输出的信号类型(CorrelationSignal 为 20，Correlation2Signal 为 21)
    /// </summary>
    public enum E_SIGNALTYPE
    {
        SIGNAL_Correlation = SIGNAL_TYPE.SIGNAL_TYPE_CROSSCORRELATION1,
        SIGNAL_Correlation2 = 21,
    }

    /// <summary>
    /// FFT 算法输出的信号类型
    /// </summary>
    public enum SignalTypeEx
    {
        SIGNALTYPE_RESULT_FFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT,
        SIGNALTYPE_RESULT_AVEFFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT_AVE,
        SIGNALTYPE_RESULT_ZOOMFFT = SIGNAL_TYPE.SIGNAL_TYPE_ZOOMFFT,
    }

    /// <summary>
    /// 应变花参数类型的显示序号(对应多语言文字 5490-5494，与 WpfYBHAlgorithm.YBHTypes 的下标相同)
    /// </summary>
    public enum YBHParamType
    {
        E1 = 0,
        E2,
        Q1,
        Q2,
        TMAX,
    }

    /// <summary>
    /// 三向算法的统计类型，值同 eSignalProcessType
    /// </summary>
    public static class StatType
    {
        public const int PspStat = (int)eSignalProcessType.ProcessPsp;
        public const int VirStat = (int)eSignalProcessType.ProcessVir;
        public const int MaxStat = (int)eSignalProcessType.ProcessMax;
        public const int MinStat = (int)eSignalProcessType.ProcessMin;
        public const int EffectStat = (int)eSignalProcessType.ProcessEffect;
        public const int EffStat = (int)eSignalProcessType.ProcessEffect;
    }
}
