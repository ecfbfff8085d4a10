namespace Algorithm
{
    /// <summary>
    /// 峰值算法输出的信号类型
    /// </summary>
    public enum SignalTypeList
    {
        PeakValueFFT = SIGNAL_TYPE.SIGNAL_TYPE_PEAKVALUEFFTSIGNAL,
        PeakValueStat = SIGNAL_TYPE.SIGNAL_TYPE_PEAKVALUESTATSIGNAL,
    }
}
