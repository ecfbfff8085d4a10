using Channel;

namespace ParamCommonControl
{
    // 存储规则界面比较或下发的取值。能从代码推出的注明出处，其余为选定值（树中无记载）。

    /// <summary>
    /// 存储方式（GetStoreType）：0 自由（连续），1 波形（一次触发存储），与 enumStoreType 相同
    /// </summary>
    public enum STORE_RULE_TYPE
    {
        FREE = enumStoreType.TYPE_CONTINUE,
        WAVE = enumStoreType.TYPE_INSTANT,
    }

    /// <summary>
    /// 存储方式：Normal 为一次存储（1）；Broken（断点存储）为选定值 2
    /// </summary>
    public enum STORETYPE
    {
        Normal = 1,
        Broken = 2,
    }

    /// <summary>
    /// 存储方式：Sync 为一次存储 1（开始为时间或信号时，MultiFunctionTimeTrig 在非连续存储 2 下显示）；OutHard 为选定值 1
    /// </summary>
    public enum StoreType
    {
        OutHard = 1,
        Sync = 1,
    }

    /// <summary>
    /// 开始存储方式：时间或信号触发，与 enumStartStoreTriggerType.TYPE_SIGNAL_TIME_MIXED 相同
    /// </summary>
    public enum StartStoreType
    {
        TimeOrSignalTrig = enumStartStoreTriggerType.TYPE_SIGNAL_TIME_MIXED,
    }

    /// <summary>
    /// 触发存储（存储方式 1）
    /// </summary>
    public enum Instrument_StoreType
    {
        TriggerStore = enumStoreType.TYPE_INSTANT,
    }

    /// <summary>
    /// 结束存储方式：延迟结束，选定值
    /// </summary>
    public enum STOP_STORE_TYPE
    {
        STOP_DELAY_SET = 3,
    }

    /// <summary>
    /// 开始/结束条件为“且”，选定值
    /// </summary>
    public enum MULTISATRT
    {
        AND = 7,
    }

    /// <summary>
    /// 启停规则（ChangeStartStopRule）：0 为连续采样（GroupChannelManage.NeedResetStartStopRule），1 为触发存储
    /// </summary>
    public enum Instrument_StartStopSampleRule
    {
        Instrument_StartStoreRule_TriggerStore = 1,
    }

    /// <summary>
    /// 启停规则：触发开始，与 Instrument_StartStoreRule_TriggerStore 同值（选定）
    /// </summary>
    public enum StartStopValue
    {
        StartValue = 1,
    }

    /// <summary>
    /// 输出触发极性，选定值
    /// </summary>
    public enum TrigPolarity
    {
        Out_Up = 0,
        Out_Down = 1,
    }

    /// <summary>
    /// 电平触发类型：IO 触发，选定值
    /// </summary>
    public enum LevelTrigTypes
    {
        RtTrig_IoTrigger = 3,
    }

    /// <summary>
    /// IO 输入触发电平：1 为高电平（IntToSourceConverter 以 1 显示上升沿图标）
    /// </summary>
    public enum enIOInputTrigType
    {
        eIOInputTrigType_LowLevel = 0,
        eIOInputTrigType_HighLevel = 1,
    }

    /// <summary>
    /// 开始存储时间参数的改变项（传给 OnParamChangedEvent），选定值
    /// </summary>
    public enum StoreEnum
    {
        StartStore_Time = 1,
        StartTime_AbTime,
        StartTime_Value,
        StartStore_Date,
    }

    /// <summary>
    /// 参数改变项（传给 OnParamChangedEvent），选定值
    /// </summary>
    public static class ParamChangedType
    {
        public const int StoreRuleTriggerChanged = 101;
        public const int StopIntervalTrigValueChanged = 102;
        public const int StopIntervalTrigTimeTypeChanged = 103;
    }

    /// <summary>
    /// 信号触发参数改变，选定值
    /// </summary>
    public enum ParamChangeType
    {
        BaseParamChanged = 100,
    }

    /// <summary>
    /// 信号开关状态（SetSignalStatus）
    /// </summary>
    public enum EAnalysisItem
    {
        OFF = 0,
        ON = 1,
    }

    /// <summary>
    /// 数据输出源类型：DHCOutData 为 0；Valrolor 为选定值 1
    /// </summary>
    public enum EnumAnalysisStreamDef
    {
        enumValrolorStream = 1,
    }
}
