namespace Channel
{
    //CAN报文的帧类型(CANMessageParam.m_nType)：0-标准帧 1-扩展帧
    public enum EnumCANType
    {
        enumCANExtended = 1
    }
}
