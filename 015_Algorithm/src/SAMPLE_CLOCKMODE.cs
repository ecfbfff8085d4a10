namespace Algorithm
{
    /// <summary>
    /// 采样时钟模式，内时钟即按时间(秒)采样(SIGNAL_SAMPLECLOCKMODE)
    /// </summary>
    public enum SAMPLE_CLOCKMODE
    {
        SAMPLE_INTERNAL = SIGNAL_SAMPLECLOCKMODE.SAMPLECLOCK_SECONDS,
    }
}
