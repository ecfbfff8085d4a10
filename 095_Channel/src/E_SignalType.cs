namespace Channel
{
    //扩展通道的信号类型(写入信号头m_SignalType)，取值与Algorithm.SIGNAL_TYPE相同
    public enum E_SignalType
    {
        emOutStatType = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_OUT_STAT  //输出统计量
    }
}
