namespace Channel
{
    //总线通道的信号类型(写入信号头m_SignalType)，取值与Algorithm.SIGNAL_TYPE相同
    public enum CHNTYPE
    {
        CIT_CAN = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_CAN,            //CAN
        CIT_FLEXRAY = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FLEXRAY     //FlexRay
    }
}
