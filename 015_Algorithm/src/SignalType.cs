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
    }
}
