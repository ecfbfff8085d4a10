namespace LorveRa
{
    // 瞬态采样的触发方式、参数编号、仪器型号等取值。无文件记载其数值，以下数值均为选定值。

    /// <summary>
    /// 瞬态采样的触发方式（SampleParam.SetSampleTrigMode）
    /// </summary>
    public enum enumTrigMode
    {
        TRIG_NORMAL = 0,                        //普通（单次）触发
        TRIG_MULTI = 1,                         //多次触发
        TRIG_MULTI_INSTANT_DELAY_INSTANT = 2    //瞬态+延迟+瞬态
    }

    /// <summary>
    /// 检查后被修改的参数编号（与 ID_INSTRUMENT_PARAM 同一编号）
    /// </summary>
    public enum ParamID
    {
        PARAMID_RECORD_DELAY_PERCENT = ID_INSTRUMENT_PARAM.INSTRUMENT_DELAY,
        PARAMID_RECORD_TRIG_COUNT = 19          //触发次数
    }

    /// <summary>
    /// 采样频率方式（SampleParam.m_nFrequencyMode）
    /// </summary>
    public enum FRQ_Mode
    {
        DIRECT_EXHHANGE = 1                     //直接换算
    }

    /// <summary>
    /// 仪器型号（GetInstrumentType 列表中的值）
    /// </summary>
    public enum enumInstrumentType
    {
        e5977_50M_8ch = 5977
    }

    public static class InstrumentType
    {
        public const int sUV1000DMini = 1000;
    }

    public static class ConstantValue
    {
        /// <summary>
        /// 参数被软件修改时给用户的提示编号
        /// </summary>
        public enum ESoft_Prompt
        {
            Enum_CHANGE_CNTMODE_CONTINUE = 1,       //改为连续采样
            Enum_SOFT_TO_INSTANT_STOPTYPE = 2,      //瞬态下改了结束方式
            Enum_SOFT_TO_INSTANT_STOPTIMETYPE = 3,  //瞬态下改了结束时间类型
            Enum_SOFT_TO_INSTANT_STORETRIGTYPE = 4  //瞬态下改了开始存储方式
        }

        /// <summary>
        /// 开始存储（小组触发）方式的限制，与 ID_TRIGGER_TYPE 同一编号
        /// </summary>
        public enum EStartTrigLimit
        {
            Enum_Limit_Instant = ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER,  //瞬态
            Enum_Limit_Hard = 5                                             //硬件触发
        }
    }

    /// <summary>
    /// EID 参数编号（EIDAssManage.IsExistParamID）
    /// </summary>
    public enum EnumParamID
    {
        en_Range = 1,       //量程
        en_SetRange = 2     //设置量程
    }

    /// <summary>
    /// 软件运行方式（IMainController.GetCurrRunMode）
    /// </summary>
    public enum RUNMODE
    {
        RUN_MODE_RECORD = 1     //记录
    }

    /// <summary>
    /// 通道大类：硬件通道即模拟通道（选定）
    /// </summary>
    public enum CHANNEL_STYLE_MAIN
    {
        CHANNEL_STYLE_MAIN_HARDWARE = Channel.CHANNEL_STYLE.ANALOG_CHANNEL_STYLE
    }

    public enum emMainChannelStyle
    {
        CHANNEL_STYLE_MAIN_HARDWARE = CHANNEL_STYLE_MAIN.CHANNEL_STYLE_MAIN_HARDWARE
    }
}
