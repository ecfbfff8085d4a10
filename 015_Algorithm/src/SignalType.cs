namespace Algorithm
{
    /// <summary>
    /// 硬件信号类型(m_SignalType)的又一组名称，值为SIGNAL_TYPE中同义的编号；
    /// 树中无处记载的几种选定在SIGNAL_TYPE已用编号之外(900起)
    /// </summary>
    public enum SignalType
    {
        UNKNOWN = SIGNAL_TYPE.SIGNAL_TYPE_INVALID,
        SIGNAL_IO = SIGNAL_TYPE.SIGNAL_TYPE_IO,                         //IO开关量
        IOSignalType = SIGNAL_TYPE.SIGNAL_TYPE_IO,
        DigitalSignalType = SIGNAL_TYPE.SIGNAL_TYPE_DIGITAL,
        SIGNAL_TYPE_RENNELIA = DHSignalType.SignalType_Rennelia,        //转速
        SIGNAL_TYPE_SIGNALSOURCE = DHSignalType.SignalType_SignalSource,
        SIGNAL_TYPE_PHASIC = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE, //键相
        SIGNAL_TYPE_COUNTER = SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS,        //计数器(PulsePosSignal)
        SIGNAL_TYPE_RATE = SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER,       //计数速度(CounterSpeedSignal)
        SIGNAL_TYPE_EXTRAIO = SIGNAL_TYPE.SIGNAL_TYPE_EXTRAIO,
        SIGNAL_TYPE_ANALOGIO = SignalConst.CST_Signal_AnalogIO,
        SIGNAL_TYPE_EXTRATORQUE = SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S,
        SIGNAL_TYPE_MOOGIO = SIGNAL_TYPE.SIGNAL_TYPE_VALROLOR_IO,
        SIGNAL_TYPE_OUTSTAT = SIGNAL_TYPE.SIGNAL_TYPE_OUT_STAT,
        SIGNAL_TRANSIENT_RPM = SIGNAL_TYPE.SIGNAL_TYPE_SPEED,          //瞬时转速
        SIGNAL_TYPE_VIDEORATE = 901,
        SIGNAL_TYPE_NIOUTDATA = 902,
        SIGNAL_SWITCH_INPUT = 903,                                      //开关量输入
        SIGNAL_Sickness_Comprehensive = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_COMPREHENSIVE, //振动综合(暴露)值
        SIGNAL_Sickness_Feeling = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_FEELING,             //振动舒适度
        OrderSpectrumSignal = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT,        //阶次谱
        OrderBodeSignal = SIGNAL_TYPE.SIGNAL_TYPE_BODE,                 //bode图
        CanvSignal = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE, //阶次分析的转速信号
        PhaseSignal = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE,        //阶次分析的键相信号
        ResampleSignal = SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME,        //阶次重采样(全周期)信号：轨迹图(148)、阶次图(141)以38找它
        ST_Load = 915,                                                  //静态状态图(185)的工况信号，树中无处记载，取选定值
        Hybird = 916,                                                   //以目标信号代之的混合信号(185)，树中无处记载，取选定值
        // 交流特性图(003)分组所列的录波装置信号，树中无处记载，取选定值
        SIGNAL_RECORD = 917,                                            //录波
        SIGNAL_TIMER = 918,                                             //定时
        SIGNAL_SWITCH = 919,                                            //动作余量
        SIGNAL_PD = 920,
        SIGNAL_FAULT = 921,
        // 多图控件(132)数据预览支持的信号类型，树中无处记载，取选定值
        TypeElasticWave = 904,
        TypeElectro = 905,
        TypeReference = 906,
        TypeRef = 907,
        TypeImpedance = 908,
        TypeTempreature = SIGNAL_TYPE.SIGNAL_TYPE_TIME,                 //温度：所记录的温度通道即时域信号
        TypeSonar = 910,
        TypeVoltage = 911,
        TypeOscillogram = 912,
        TypePV = 913,
        // 霍普金森杆(098)所选的应变片/加速度/后处理信号：杆上所记录的通道，取时域信号之值
        ST_BAR_SG1 = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_BAR_SG2 = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_BAR_SG3 = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_BAR_SG4 = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_BAR_ACCUP = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_POST_PROCESS = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        // 声学分析(006)的信号：评价量与统计量取 SIGNAL_TYPE 中同义的编号；吸声系数的五种结果树中无处记载，取选定值
        SOUND_EVALUATE_MEASURE = SIGNAL_TYPE.SIGNAL_TYPE_SOUNDMEASURE, SoundEvaluateMeasure = SIGNAL_TYPE.SIGNAL_TYPE_SOUNDMEASURE,
        SOUND_EVALUATE_ACUITY = SIGNAL_TYPE.SIGNAL_TYPE_ACUITY, SoundEvaluateAcuity = SIGNAL_TYPE.SIGNAL_TYPE_ACUITY,
        ACOUSTICS_SOUND_QUALITY_STAT_DATA = SIGNAL_TYPE.SIGNAL_TYPE_MEASURE_STAT,
        STAT_DATA = SIGNAL_TYPE.SIGNAL_TYPE_ACUITY_STAT,
        PostProcess_SoundMatrix = SIGNAL_TYPE.SIGNAL_TYPE_SOUNDMATRIX,
        ST_PsSAlphaAnaAlg = 928,                                        //吸声系数
        ST_PsHcAnaAlg = 929,                                            //校准因子Hc
        ST_PsSAlpha2AnaAlg = 930,                                       //吸声系数(二)
        ST_PsGsAnaAlg = 931,                                            //反射因数
        ST_PsZsAnaAlg = 932,                                            //声阻抗率
    }
}
