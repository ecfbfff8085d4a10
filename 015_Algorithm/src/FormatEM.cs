namespace Algorithm
{
    /// <summary>
    /// CAN信号的数据格式(CANSignalParam.m_nDataFormat)：0-Intel 1-Motorola
    /// </summary>
    public enum FormatEM
    {
        FM_INTEL = 0,
        FM_MOTOROLA = 1,
    }
}
