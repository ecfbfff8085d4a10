namespace Algorithm
{
    /// <summary>
    /// 信号数据有效性(SetValid)，值同SignalAttri.SIGNAL_VALID_*：通道脱开即信号丢失
    /// </summary>
    public enum SIGNALVALID
    {
        SIGNALVALID_OK = SignalAttri.SIGNAL_VALID_NORMAL,
        SIGNALVALID_DETACH = SignalAttri.SIGNAL_VALID_LOSTINPUT,
    }
}
