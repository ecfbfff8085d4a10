namespace Define
{
    /// <summary>
    /// 信号状态(SetAlgSignalStatus)，值同SignalAttri.SIGNAL_STATUS_*
    /// </summary>
    public static class SIGNAL_STATUS
    {
        public const int STATUS_NORMAL = Algorithm.SignalAttri.SIGNAL_STATUS_ON;
    }
}
