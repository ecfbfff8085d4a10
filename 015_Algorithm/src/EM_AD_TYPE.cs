namespace Algorithm
{
    /// <summary>
    /// 需专门处理的AD测量类型：56、57为NTP时间通道(TimeSignal按56/57选NTP读取)，频率67、脉冲计数17同Channel.MEASURE_TYPE
    /// </summary>
    public enum EM_AD_TYPE
    {
        AD_TYPE_CASUAL_NTP = 56,
        AD_TYPE_SERIAL_NTP = 57,
        AD_TYPE_SERIAL_FREQ = 67,
        AD_TYPE_SERIAL_PulseCnt = 17,
    }
}
