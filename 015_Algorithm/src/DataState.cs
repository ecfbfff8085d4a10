namespace Algorithm
{
    /// <summary>
    /// 信号数据状态(SetValid)
    /// </summary>
    public static class DataState
    {
        public const int Normal = SignalAttri.SIGNAL_VALID_NORMAL;
    }
}
