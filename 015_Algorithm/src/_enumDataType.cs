namespace Algorithm
{
    /// <summary>
    /// 数据缓冲类型(DataBuffer.SetDataType)：原始数据即时间序列
    /// </summary>
    public enum _enumDataType
    {
        OriBuffer = DataBuffer.TIME_SERIAL_DATA,
    }
}
