namespace ParamCommonControl
{
    // 信号源波形、仪器型号、通道参数编号等取值。能从代码推出的注明出处，其余为选定值（树中无记载）。

    /// <summary>
    /// 信号源输出波形（SignalSourceParam.WareType）；0、3、24 由代码中的数值得出，其余为选定值
    /// </summary>
    public enum WareType
    {
        Sinsweet = 0,       //正弦（SignalWindow：0 为正弦稳态波）
        Noise = 1,          //噪声
        Triangular = 2,     //三角波
        Sweet = 3,          //扫频（SignalWindow/SignalSourceHelper：3 为扫频波）
        Square = 4,         //方波
        Pulsewide = 5,      //脉宽调制波
        Coscosine = 6,      //正余弦
        W_Rectangle = 7,    //脉冲串
        RECTANGLE_AM = 8,   //方波幅度调制
        WOBBLE_LOG_NOISE = 9, //对数扫频噪声
        Disk = 10,          //磁盘波形
        CUSTOM = 24,        //自定义（SignalSourceHelper：24 为自定义波形）
    }

    /// <summary>
    /// 电动振动台（ZCF）信号源的波形（与 WareType 比较同一属性，取值不重叠）
    /// </summary>
    public enum CHANNEL_SIGNAL_TYPE
    {
        RANDOM_TYPE = 20,   //随机
        STEP_TYPE,          //阶跃
        TOGGLE_TYPE,        //翻转
        WAVE_TRAIN,         //波串
        BURST_RANDOM,       //猝发随机
        DIVERGENT_SINE,     //发散正弦
    }

    /// <summary>
    /// 信号源仪器类型（HardChannel.m_nInstrumentType）
    /// </summary>
    public enum ZCF_WarmType
    {
        ZCF_ELECTRO_DYNAMIC = 1,    //电动振动台
    }

    /// <summary>
    /// IHardWareCtrl.GetParamValue 的参数编号：量程 90（MainController 的 ParamOperator 以 90 取 Rand）
    /// </summary>
    public enum CHANNEL_PARAM
    {
        PARAM_RANDPOS = 90,
        PARAM_SAMPLEFREQ = 91,
    }

    /// <summary>
    /// 通道调理模块系数项
    /// </summary>
    public enum CHNMOD_COEF_TYPE
    {
        eCHNMOD_GAIN = 0,
        eCHNMOD_INTERGRAL,
        eCHNMOD_FILTER,
        eCHNMOD_INPUTMODE,
        eCHNMOD_SENSOR,
        eCHNMOD_AMPLIFIER,
        eCHNMOD_CARD,
        eCHNMOD_CURRENT,
        eCHNMOD_BRIDGEPRESS,
        eCHNMOD_SAMPLEFREQ,
        eCHNMOD_ZERO8304,
    }

    /// <summary>
    /// 机器型号（回放窗口按型号区分功能）
    /// </summary>
    public enum DHMacType
    {
        EM_MIO_5906 = 1,
        EM_MIO_5910,
        EM_MIO_5910_57S,
        EM_NVR_2018,
        EM_NVR_59037,
        EM_NVR_623,
    }

    /// <summary>
    /// HardWareCfg.ini [SystemParameter] InstrumentType：电量显示的仪器类别
    /// </summary>
    public enum InstrumentType
    {
        TYPE_ALL = 0,
        TYPE_NEWX,
        TYPE_FLASH,
    }

    /// <summary>
    /// Valrolor 数据输出的信号编号
    /// </summary>
    public enum SignalTypeID
    {
        EnumSignalTypeIDTime = 0,
        EnumSignalTypeIDAcc,
        EnumSignalTypeIDSpeed,
        EnumSignalTypeIDSpl,
        EnumSignalTypeIDVibrationDisplacement,
        EnumSignalTypeIDlnduceVoltage,
    }

    /// <summary>
    /// 不作为触发源的测量类型（与 Signal.GetMeasureType 比较）
    /// </summary>
    public static class EMeasureType
    {
        public const int YD = 1001;
        public const int JJW = 1002;
        public const int JSW = 1003;
        public const int KTD = 1004;
        public const int FWW = 1005;
    }

    /// <summary>
    /// DA 输出使能信号类型（与 Signal.GetSignalType 比较）
    /// </summary>
    public static class ESignalType
    {
        public const int DAOUTENABLE = 808;
    }
}
