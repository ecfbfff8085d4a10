namespace Algorithm
{
    /// <summary>
    /// 信号数据有效性(SetValid)：在量程内即数据可用(SignalAttri.SIGNAL_VALID_NORMAL)
    /// </summary>
    public enum SignalValidRanges
    {
        SIGNAL_INRANGE = SignalAttri.SIGNAL_VALID_NORMAL,
    }
}
