namespace Algorithm
{
    /// <summary>
    /// 信号数据有效性(SetValid)，值同SignalAttri.SIGNAL_VALID_NORMAL
    /// </summary>
    public enum SIGNAL_VALID
    {
        SIGNAL_VALID = SignalAttri.SIGNAL_VALID_NORMAL,
    }
}
