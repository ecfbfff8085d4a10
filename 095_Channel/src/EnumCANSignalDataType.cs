namespace Channel
{
    //CAN信号的数据类型(CANSignalParam.m_nDataType)：0-无符号 1-有符号
    public enum EnumCANSignalDataType
    {
        enumCANUnsigned = 0
    }
}
