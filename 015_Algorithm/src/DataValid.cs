namespace Algorithm
{
    /// <summary>
    /// 信号数据有效性(SetValid)
    /// </summary>
    public static class DataValid
    {
        public const int DATAVALID_NORMAL = SignalAttri.SIGNAL_VALID_NORMAL;
    }
}
