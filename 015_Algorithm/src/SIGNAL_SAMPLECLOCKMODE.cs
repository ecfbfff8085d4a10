namespace Algorithm
{
    /// <summary>
    /// 信号采样时钟模式(SignalAttri.m_ClockMode)：0为按时间(秒)采样，其它为外时钟(按位置)采样
    /// </summary>
    public static class SIGNAL_SAMPLECLOCKMODE
    {
        public const int SAMPLECLOCK_SECONDS = 0;
    }
}
