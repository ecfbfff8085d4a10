using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 本表所取的信号类型：时间(状态)信号、样本号(应变花)信号与取值所存的统计信号
    /// </summary>
    public enum ENUMStateSignalType
    {
        SIGNALTYPE_TIME = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        SIGNALTYPE_YBH = SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER,
        SIGNALTYPE_YSZ = SIGNAL_TYPE.SIGNAL_TYPE_STAT,
    }
}
