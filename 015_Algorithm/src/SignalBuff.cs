namespace Algorithm
{
    /// <summary>
    /// 信号缓冲的瞬时序号(ReadSerialDataFromBuffer的instantIndex)：输出数据在第0个缓冲
    /// </summary>
    public enum SignalBuff
    {
        SIGNAL_OUTPUT_BUFFER = 0,
    }
}
