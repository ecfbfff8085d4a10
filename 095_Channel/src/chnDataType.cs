namespace Channel
{
    /// <summary>
    /// CAN信号的数据类型，值同CANSignalParam.m_nDataType（0-无符号 1-有符号）
    /// </summary>
    public enum chnDataType
    {
        Unsigned = 0,
        Signed = 1
    }
}
