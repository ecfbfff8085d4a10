namespace Channel
{
    /// <summary>
    /// CAN报文的帧类型，值同CANMessageParam.m_nType，也是界面下拉框的序号
    /// </summary>
    public enum MessageType
    {
        StandardCan = 0,    //标准帧
        ExpandCan = 1       //扩展帧
    }
}
