namespace Channel
{
    //分段触发模式(开始/结束存储的触发类型)
    public enum ENUM_SEGMENT_TRIG_MODE
    {
        SEGMENT_TRIG_TIME = 0,          //时间触发
        SEGMENT_TRIG_INSTANT,           //瞬态触发
        SEGMENT_TRIG_CYC,               //循环触发
        SEGMENT_TRIG_SIGNAL,            //信号触发
        SEGMENT_TRIG_IO,                //IO信号输入
        SEGMENT_TRIG_CYC_STORE,         //循环存储
        SEGMENT_TRIG_INPUT_SIGNAL       //输入信号触发
    }

    //分段数值类型
    public enum ENUM_SEGMENT_VALUE_TYPE
    {
        SEGMENT_VALUE_TIME = 0,         //时间
        SEGMENT_VALUE_POINT             //点数
    }

    //下一次触发条件
    public enum ENUM_NEXT_TRIG_CONDITION
    {
        TIME_TERMINAL = 0,              //按时间结束
        BLOCK_COUNT_TERMINAL            //按块数结束
    }

    //存储类型
    public enum ENUM_STORE_TYPE
    {
        STORE_TYPE_NORMAL = 0,          //普通存储
        STORE_TYPE_MULTI,               //多波形存储
        STORE_TYPE_IOMULTI,             //IO多波形存储
        STORE_TYPE_RECALL               //回放存储
    }

    //软件设置修改项(修改后需要刷新的显示项)
    public enum ENUM_SOFTSETTINGSTRING_TYPE
    {
        SOFTSETTINGSTRING_SAMPLEFREQ = 0,
        SOFTSETTINGSTRING_STORETYPE,
        SOFTSETTINGSTRING_ISMULTITRIG,
        SOFTSETTINGSTRING_TRIGCOUNT,
        SOFTSETTINGSTRING_STARTSTORE_STARTTYPE,
        SOFTSETTINGSTRING_STARTSTORE_STARTTIME,
        SOFTSETTINGSTRING_STARTSTORE_TIMEVALUE,
        SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT,
        SOFTSETTINGSTRING_TERMINAL_TRIG_TYPE,
        SOFTSETTINGSTRING_TERMINAL_TIMETYPE,
        SOFTSETTINGSTRING_TERMINAL_TIMEVALUE,
        SOFTSETTINGSTRING_TERMINAL_DELAY_TIME,
        SET_TERMINAL_INSTVALUE,
        SET_TERMINAL_POINT_COUNT,
        SET_TERMINAL_SIGNAL_TYPE,
        SET_TERMINAL_DELAYPOINT,
        SET_TERMINAL_DELAYDATATYPE,
        SET_TERMINAL_NEGATIVE
    }

    //结束存储的设置项
    public enum SET_TYPE
    {
        SET_TERMINAL_TIMEVALUE = 0,
        SET_TERMINAL_POINT_COUNT
    }

    //参数编辑类型
    public enum ENUM_PARAM_TYPE
    {
        PARAM_TYPE_DELAY_POINT = 0,
        PARAM_TYPE_DELAY_DATATYPE
    }

    //统计条件
    public enum ENUM_STAT_CONDITION
    {
        STAR_CONDITION_INSTANT_LENGTH = 0
    }

    //时间类型
    public enum ENUM_TYPE
    {
        TIME = 0,
        COUNT
    }

    //计数类型
    public enum ENUM_COUNT_TYPE
    {
        TIME = 0,
        COUNT
    }

    //采样方式(SampleParam.m_nSampleMode)：1-常规(瞬态块)采样 2-连续采样
    public enum ENUM_SAMPLE_MODE
    {
        SAMPLE_MODE_NORMAL = 1,
        SAMPLE_MODE_CONTINUE = 2
    }

    //结束存储触发设置
    public enum TRIGSET
    {
        TIME = 0,
        CYCSTOP
    }

    //测量类型(测量量的公共信息nMeasureType)
    public enum MEASURETYPE
    {
        MEA_VALUE = 0,
        MEA_ACC,
        MEA_SPEED,
        MEA_DIS,
        MEA_ANGLE,
        MEA_TEMP,
        MEA_STRAIN,
        MEA_STRESS,
        MEA_LOAD,
        MEA_MOMENT,
        MEA_VOLTAGE,
        MEA_CURRENT,
        MEA_AC_CURRENT,
        MEA_DC_CURRENT,
        MEA_AMP,
        MEA_VD,
        MEA_1024HZ,
        MEA_KEY_SINGLE,
        MEA_REALTIMESEIS,
        MEA_REFER_ACC,
        MEA_SINGLECYCLE,
        MEA_SUPERADD,
        MEA_TEMPWAVE,
        MEA_VGTOUCHWAVE,
        MEA_VOLTAGEWAVE,
        TC_RS485WATER_HUMIDITY,
        VIB,
        VIB_PULSE
    }

    //触发条件中的信号类别(LevelTrigCondition.m_SignalType)
    public static class GeneralSignalType
    {
        public const int PHYSICAL = 0;  //物理通道
        public const int VALROLOR = 1;  //舵机通道
        public const int MOTOR = 2;     //电机通道
        public const int MOOGIO = 3;    //Moog IO通道
    }
}
