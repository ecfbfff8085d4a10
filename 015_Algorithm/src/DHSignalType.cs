namespace Algorithm
{
    /// <summary>
    /// 硬件算法创建的信号类型：转速信号为OriRotateSignal的原始转速值类型，信号源信号为SIGNAL_TYPE的信号源类型
    /// </summary>
    public enum DHSignalType
    {
        SignalType_Rennelia = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE,
        SignalType_SignalSource = SIGNAL_TYPE.SIGNAL_TYPE_SIGNAL_SOURCE,
        ST_REMAINSTRESS = SIGNAL_TYPE.SIGNAL_TYPE_REMAINSTRESS,
    }
}
