namespace Algorithm
{
    /// <summary>
    /// 转速信号类型，同DHSignalType.SignalType_Rennelia
    /// </summary>
    public enum _enumSignalType
    {
        SIGNALTYPE_ROTATE = DHSignalType.SignalType_Rennelia,
    }
}
