namespace Algorithm
{
    /// <summary>
    /// 信号状态(SetSignalStatus / SetAlgSignalStatus)，值同SignalAttri.SIGNAL_STATUS_*：
    /// 有数据/正常为ON，未连接为OFFLINE，通道未用为OFF
    /// </summary>
    public enum SignalStatus
    {
        HAVE_TEST_RESULT = SignalAttri.SIGNAL_STATUS_ON,
        SS_NORMAL = SignalAttri.SIGNAL_STATUS_ON,
        On = SignalAttri.SIGNAL_STATUS_ON,
        UNINIT = SignalAttri.SIGNAL_STATUS_ON,      //离线新建文件时强制开启，同DHConstants.SIGNAL_RUNNING
        SS_UNLINK = SignalAttri.SIGNAL_STATUS_OFFLINE,
        SIGNAL_STATUS_UNLOADED = SignalAttri.SIGNAL_STATUS_OFFLINE,
        CAN_NOT_TEST = SignalAttri.SIGNAL_STATUS_OFF,
        /// <summary>
        /// 用于SetValid：信号丢失(SignalAttri.SIGNAL_VALID_LOSTINPUT)
        /// </summary>
        Det_LostData = SignalAttri.SIGNAL_VALID_LOSTINPUT,
        Free = SignalAttri.SIGNAL_STATUS_ON,
    }
}
