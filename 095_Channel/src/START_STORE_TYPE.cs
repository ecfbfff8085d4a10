namespace Channel
{
    /// <summary>
    /// 开始存储方式（GetStartStoreType）。0 立即（手动），2 时间，6 时间或信号（enumStartStoreTriggerType）；
    /// SIGNAL_SET、IMMEDIATE_SET 为选定值（树中无记载）。
    /// </summary>
    public enum START_STORE_TYPE
    {
        IMMEDIATE = 0,
        SIGNAL_SET = 1,
        IMMEDIATE_SET = 4,
        MULTI_FUNCTION = enumStartStoreTriggerType.TYPE_SIGNAL_TIME_MIXED,
    }
}
