namespace Channel
{
    /// <summary>
    /// CAN信号的字节序，值同CANSignalParam.m_nDataFormat（0-Intel 1-Motorola）；Null表示未指定，取通道自身的格式
    /// </summary>
    public enum chnDataFormat
    {
        Null = -1,
        Intel = 0,
        Motorola = 1
    }
}
