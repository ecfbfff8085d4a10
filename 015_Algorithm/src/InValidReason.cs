namespace Algorithm
{
    /// <summary>
    /// 信号无效原因(SetValid)：无，即数据可用(SignalAttri.SIGNAL_VALID_NORMAL)
    /// </summary>
    public enum InValidReason
    {
        NO_VALID = SignalAttri.SIGNAL_VALID_NORMAL,
    }
}
