namespace Algorithm
{
    /// <summary>
    /// 需专门处理的AD测量类型：56、57为NTP时间通道(TimeSignal按56/57选NTP读取)，38、39为串行频率、串行脉冲计数(Channel.MEASURE_TYPE未用的值，不是频率通道67、脉冲计数通道17)
    /// </summary>
    public enum EM_AD_TYPE
    {
        AD_TYPE_CASUAL_NTP = 56,
        AD_TYPE_SERIAL_NTP = 57,
        AD_TYPE_SERIAL_FREQ = 38,
        AD_TYPE_SERIAL_PulseCnt = 39,
    }
}
