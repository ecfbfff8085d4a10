namespace Algorithm
{
    /// <summary>
    /// 硬件数据的类型定义
    /// </summary>
    public static class DHTypeDefine
    {
        /// <summary>
        /// GPS信号序号，同TimeDefine.GPS_TYPE_*；GPS_TYPE_TEMPERATURE即里程(单位km)
        /// </summary>
        public enum GPS_SIGNAL_INDEX
        {
            GPSTYPE_LONG = TimeDefine.GPS_TYPE_LONG,
            GPSTYPE_LAT = TimeDefine.GPS_TYPE_LAT,
            GPSTYPE_VISIBLECOUNT = TimeDefine.GPS_TYPE_VISCOUNT,
            GPSTYPE_ACTIVECOUNT = TimeDefine.GPS_TYPE_TRACKCOUNT,
            GPSTYPE_HORVEL = TimeDefine.GPS_TYPE_SPEED,
            GPSTYPE_GPSHEIGHT = TimeDefine.GPS_TYPE_HEIGHT,
            GPS_TYPE_TEMPERATURE = TimeDefine.GPS_TYPE_KILO,
        }

        /// <summary>
        /// 采集数据消息号(SampleData.m_nMessageID)：伴随仪器通道为1，否则为6(同Sensor的分发)
        /// </summary>
        public enum ObdeVioMessageType
        {
            MSG_INSTRUMENTCHN_SAMPLEBLOCK = 1,
            MSG_CHN_SAMPLEBLOCK = 6,
        }

        /// <summary>
        /// 算法信号状态，同SignalAttri.SIGNAL_STATUS_*
        /// </summary>
        public enum ComputeStatus
        {
            MANU_IMPORT_FINISH = SignalAttri.SIGNAL_STATUS_ON,
        }

        /// <summary>
        /// 通道样式，同Channel.CHANNEL_STYLE(GPS经串口接入)
        /// </summary>
        public enum ChannelStyle
        {
            CHN_TYPE_RS232 = 4,
        }
    }
}
