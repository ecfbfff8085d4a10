namespace Channel
{
    //CAN信号的字节顺序(CANSignalParam.m_nDataFormat)：0-Intel 1-Motorola
    public enum CANDataFormat
    {
        enumCAN_Intel = 0,
        enumCAN_Moto = 1
    }
}
