namespace Algorithm
{
    /// <summary>
    /// 硬件算法用到的常量：算法ID取自TimeDefine，信号类型取自SIGNAL_TYPE，信号状态取自SignalAttri，
    /// 通道类型(CHNTYPE_*)即通道样式Channel.CHANNEL_STYLE的编号
    /// </summary>
    public static class DHConstants
    {
        public const int ALG_Time = TimeDefine.TIME_ALGORITHM;
        public const int ALG_WiFi = TimeDefine.WIFI_ALGORITHM;
        public const int ALG_Template = TimeDefine.FORCESIGNAL_ALGORITHM;   //强制信号(信号源模板)算法
        public const int ALG_PWM_Out = TimeDefine.PWM_ALGORITHM;

        public const int SIGNAL_RUNNING = SignalAttri.SIGNAL_STATUS_ON;

        public const int TYPE_Analog = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
        public const int TYPE_Plus = SIGNAL_TYPE.SIGNAL_TYPE_PLUS;
        public const int TYPE_LowKeyPhase = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE;

        public const int TYPE_STRAIN = Define.SignalTypeConst.STRAIN_CHN_TYPE;      //应变测量类型
        /// <summary>
        /// 仪器的桥路编号(StrainParam.m_nBridgeType)：6与15不能混合修正(见GroupChannelManage的修正通道检查)
        /// </summary>
        public const int ET_Bridge_HalfBridge = 6;
        public const int ET_Bridge_FullBridge = 15;

        /// <summary>
        /// 通道个数上限与每通道的从(子)通道数，树中无处记载，选定
        /// </summary>
        public const int MAX_CHANNEL_NUM = 2048;
        public const int MAX_SLAVE_CHANNELS = 16;

        public const int CHNTYPE_ANALOG = 0;
        public const int CHNTYPE_KEYPHASE = 1;      //EXTRA_RENNELIA_CHANNEL_STYLE
        public const int CHNTYPE_CAN = 3;
        public const int CHNTYPE_GPS = 4;
        public const int CHNTYPE_PLUS = 5;
        public const int CHNTYPE_SOUND = 6;
        public const int CHNTYPE_VIDEO = 7;
        public const int CHNTYPE_IO = 8;
        public const int CHNTYPE_OUT = 10;
        public const int CHNTYPE_DIG = 11;
        public const int CHNTYPE_WIFI = 12;
        public const int CHNTYPE_VALROLOR_IO = 16;
        public const int CHNTYPE_OUT_STAT_DATA = 17; //EXTRA_STAT_CHANNEL_STYLE
        public const int CHNTYPE_AO = 19;           //PWM_CHANNEL_STYLE(模拟输出)
        public const int CHNTYPE_FLEXRAY = 20;
    }
}
