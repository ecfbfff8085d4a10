namespace Channel
{
    //CAN输出信号的取值方式(CANSignalParam.m_nValueType)：0-物理值(按系数和偏移换算) 其他-原始值
    public enum EnumSignalVsChange
    {
        enumPhisicalVal = 0
    }
}
