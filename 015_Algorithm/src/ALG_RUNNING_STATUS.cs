namespace Algorithm
{
    /// <summary>
    /// 算法运行状态(SetAlgSignalStatus)：离线新建文件时强制开启(SignalAttri.SIGNAL_STATUS_ON)
    /// </summary>
    public enum ALG_RUNNING_STATUS
    {
        RUNNING_STATIC = SignalAttri.SIGNAL_STATUS_ON,
    }
}
