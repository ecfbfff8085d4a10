namespace Algorithm
{
    /// <summary>
    /// 通道数据的序列类型：0浮点(DataBuffer.FLOAT_SERIAL_TYPE)，1为NTP时间通道的整型数据(TimeChnAttri.GetSerialDataType)
    /// </summary>
    public enum SAMPLE_SERIALDATATYPE
    {
        DATATYPE_FLOAT = DataBuffer.FLOAT_SERIAL_TYPE,
        DATATYPE_SHORT = 1,
    }
}
