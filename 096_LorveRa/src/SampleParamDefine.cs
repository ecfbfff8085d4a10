namespace LorveRa
{
    /// <summary>
    /// 检查采样参数后返回的、被修改的参数编号（与 LimitSampleParam_Common、CheckSampleMode 中直接写出的数值相同）
    /// </summary>
    public static class ID_INSTRUMENT_PARAM
    {
        public const int INSTRUMENT_STORE_TYPE = 0;             //存储方式
        public const int INSTRUMENT_DELAY = 3;                  //延迟点数
        public const int INSTRUMENT_TEAM_TrigType = 6;          //小组触发方式
        public const int INSTRUMENT_TriggerTime = 8;            //触发时间
        public const int INSTRUMENT_CYC_TRIG = 9;               //循环触发
        public const int INSTRUMENT_CYC = 10;                   //循环周期
        public const int INSTRUMENT_ENDTIME_TYPE = 11;          //结束时间类型
        public const int INSTRUMENT_ENDTRIGTIME = 12;           //结束触发时间
        public const int INSTRUMENT_HARD_TRIG_LENGTH = 13;      //硬件触发长度
        public const int INSTRUMENT_ENDTYPE = 14;               //结束方式
        public const int INSTRUMENT_SAMPLE_ANALOG = 15;         //采样频率
        public const int INSTRUMENT_END_EXTRA_TRIG = 16;        //结束外触发
        public const int INSTRUMENT_USENEGATIVE_DELAY = 18;     //负延迟
        public const int INSTRUMENT_TRIG_LENGTH = 21;           //触发长度
        public const int INSTRUMENT_ABSOLUTE_TIME = 23;         //绝对时间
        public const int INSTRUMENT_INSTANT_EXTRA_TRIG = 17;    //瞬态外触发（数值为选定值，无文件记载）
    }

    /// <summary>
    /// 编辑的延迟参数
    /// </summary>
    public enum ID_DELAY_PARAM
    {
        INSTRUMENT_DELAY = ID_INSTRUMENT_PARAM.INSTRUMENT_DELAY
    }

    /// <summary>
    /// 编辑的结束存储参数
    /// </summary>
    public enum ID_STOP_STORE_PARAM
    {
        STOP_STORE_TYPE = ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE
    }

    /// <summary>
    /// 编辑的时间触发参数
    /// </summary>
    public enum ID_TIME_TRIG_PARAM
    {
        INSTRUMENT_ABSOLUTE_TIME = ID_INSTRUMENT_PARAM.INSTRUMENT_TriggerTime,
        INSTRUMENT_CYC = ID_INSTRUMENT_PARAM.INSTRUMENT_CYC
    }

    /// <summary>
    /// 存储方式
    /// </summary>
    public enum STORE_TYPE
    {
        DISK = 0,
        RAM = 1,
        SNAPSHOT = 2,
        IO_SIGNAL_DISK = 3,
        INST_DISK = 7
    }

    /// <summary>
    /// 开始存储（小组触发）方式
    /// </summary>
    public enum ID_TRIGGER_TYPE
    {
        EXTERN_TRIGGER = 0,             //立即
        LEVEL_TRIGGER = 1,              //门限
        TIME_TRIGGER = 2,               //时间
        EXTERN_AND_LEVEL_TRIGGER = 3,   //瞬态
        ADVANCE_TRIGGER = 4,            //IO
        TIME_LEVEL_TRIGGER = 6          //高级
    }

    /// <summary>
    /// 结束存储方式
    /// </summary>
    public enum ID_STOP_KEEP_TYPE
    {
        NONE = 0,
        INST_DISK = 1,
        RECORD_DATA = 2,                //保留原波形数据
        INT_SECOND_STOP = 5
    }

    /// <summary>
    /// 结束时间类型
    /// </summary>
    public enum ID_STOP_TIME_TYPE
    {
        ONLY_INT_POINT = 0,
        INT_POINT = 1                   //整型数据点
    }

    /// <summary>
    /// 结束条件的数值单位
    /// </summary>
    public enum ID_TIME_UINT_TYPE
    {
        SECOND_TYPE = 2,
        MINUTE_TYPE = 3
    }

    /// <summary>
    /// 外触发与连续采样的绑定
    /// </summary>
    public enum ID_EXTRA_TRIG_BIND_DYC
    {
        EXTRA_TRIG_ENABLE = 1
    }

    /// <summary>
    /// 硬件是否有外触发信号（IsExistExtraTrigSignal）
    /// </summary>
    public enum IS_EXTRA_TRIG_EXIST
    {
        NOT_EXIST = 0
    }

    /// <summary>
    /// 硬件是否支持瞬态软件外触发（IsSupportSoftExtraTrigInstant）
    /// </summary>
    public enum IS_SURPPORT_INSTANT_SOFT_EXTRA
    {
        SOFT_SUPPORT = 0,
        SOFT_DOT_SURPPORT = 1
    }

    /// <summary>
    /// 硬件是否有连续采样方式（IsExistContinueSampleMode）
    /// </summary>
    public enum IS_CONTINUE_SAMPLE_EXIST
    {
        NOT_EXIST_ = 0
    }

    /// <summary>
    /// 硬件判断的实际采样方式（IsAllowContinueSample）
    /// </summary>
    public enum EnumRealSampleMode
    {
        Instant = 0
    }

    /// <summary>
    /// 采样方式（SampleParam.m_nSampleMode）
    /// </summary>
    public enum ESAMPLEMODE_TYPE
    {
        SM_INSTANT = 1,
        SM_CONTINUE = 2,
        SM_INSTANT_EXTRA_Y = 3
    }

    public enum EnumSampleMode
    {
        Continue = ESAMPLEMODE_TYPE.SM_CONTINUE
    }

    /// <summary>
    /// 采样触发方式（SampleParam.SetSampleTrigMode）
    /// </summary>
    public enum ETRIGMODE_TYPE
    {
        TT_NO = 0,
        TT_CONDITION = 1,
        TT_CONDITION_EXTRA_CLOCK_CHANNEL = 2    //外部触发
    }

    /// <summary>
    /// 填写即时采样参数时改动的参数编号
    /// </summary>
    public enum Fill_Param_ID
    {
        CAP_DELAY_COUNT = ID_INSTRUMENT_PARAM.INSTRUMENT_DELAY,
        CAP_COUNT = ID_INSTRUMENT_PARAM.INSTRUMENT_HARD_TRIG_LENGTH
    }

    /// <summary>
    /// 结束存储的时间类型
    /// </summary>
    public enum TIME_TYPE
    {
        NO_TIME = 0
    }

    /// <summary>
    /// 仪器型号
    /// </summary>
    public enum Instrument_Code
    {
        INSTRUMENT_MULTI_FUNCTION_CARD = 57     //支持负触发
    }
    /// <summary>
    /// 采样方式（SampleParam.m_nSampleMode），用于采样按钮状态
    /// </summary>
    public static class MODE_TYPE
    {
        public const int MODE_TYPE_TRIGER = (int)ESAMPLEMODE_TYPE.SM_INSTANT;
        public const int MODE_TYPE_RECORD = (int)ESAMPLEMODE_TYPE.SM_CONTINUE;
    }

    /// <summary>
    /// GetStatus 取的软件状态（界面按钮的编号）
    /// </summary>
    public static class StatusEnumType
    {
        public const int AnalysisRuning = 0;        //采样
        public const int StopSample = 1;            //暂停
        public const int TrigWaiting = 2;           //触发
        public const int CanStop = 3;               //停止
        public const int ValrolorSaveHighFile = 4;  //快照
        public const int ValrolorSurveyRunFile = 5; //连续
        public const int ValrolorSaveHighEvent = 6; //高速存储
        public const int ValrolorSaveRunFile = 7;   //测量
        public const int ValrolorClearData = 8;     //清零
        public const int ValrolorSaveGPSFile = 9;   //存储
    }
    /// <summary>
    /// 串口控制设备的测量类型（Channel.MEASURE_TYPE 中的控制器通道）
    /// </summary>
    public static class DHSupDef
    {
        public const int JUFU = (int)Channel.MEASURE_TYPE.MEASURE_TYPE_TEMP_JUFU_CONTROL;
        public const int SANMU = (int)Channel.MEASURE_TYPE.MEASURE_TYPE_TEMP_SANMU_CONTROL;
        public const int ADG_1000 = (int)Channel.MEASURE_TYPE.MEASURE_TYPE_POWER_ADG_1000_51_CONTROL;
        public const int SALT_FOG = (int)Channel.MEASURE_TYPE.MEASURE_TYPE_SALT_FOG_CONTROL;
        public const int PBZ40 = (int)Channel.MEASURE_TYPE.MEASURE_TYPE_POWER_PBZ40_10_CONTROL;
    }
}
