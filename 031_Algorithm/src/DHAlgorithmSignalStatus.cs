namespace Algorithm
{
    /// <summary>
    /// 算法输出信号的状态(SetAlgSignalStatus)：离线新建数据文件后置为与其他算法相同的1(SignalAttri.SIGNAL_STATUS_OFFLINE)
    /// </summary>
    public static class DHAlgorithmSignalStatus
    {
        public const int DHDYNAL_SIGNAL_STATUS_SAVING = SignalAttri.SIGNAL_STATUS_OFFLINE;
    }
}
