namespace Algorithm
{
    /// <summary>
    /// Qrs数据类型
    /// </summary>
    public struct TimeDefine
    {
        /// <summary>
        /// 时间组算法ID
        /// </summary>
        public const int TIME_GROUP = 0;

        /// <summary>
        /// 转速组算法ID
        /// </summary>
        public const int SPEED_GROUP = 1;

        /// <summary>
        /// CAN组算法ID
        /// </summary>
        public const int CAN_GROUP = 2;

        /// <summary>
        /// GPS组算法ID
        /// </summary>
        public const int GPS_GROUP = 3;

        /// <summary>
        /// 信号源组算法ID
        /// </summary>
        public const int SIGNAL_SOURCE_GROUP = 4;

        /// <summary>
        /// 脉冲组算法ID
        /// </summary>
        public const int PULSE_GROUP = 5;
        /// <summary>
        /// IO组算法ID
        /// </summary>
        public const int IO_GROUP = 6;
        /// <summary>
        /// 视频组算法ID
        /// </summary>
        public const int VIDEO_GROUP = 7;
        /// <summary>
        /// 音频组算法ID
        /// </summary>
        public const int AUDIO_GROUP = 8;
        /// <summary>
        /// 输出数据ID
        /// </summary>
        public const int OUTDATA_GROUP = 9;
        /// <summary>
        /// 数字复制通道
        /// </summary>
        public const int DIGITAL_GROUP = 10;
        /// <summary>
        /// WIFI信号，
        /// </summary>
        public const int WIFI_GROUP = 11;

        /// <summary>
        /// Group IDs 0 to 22 follow in sequence; a new group must take an unused value, since IDs
        /// are compared as plain integers.
        /// </summary>
        public const int VALROLOR_DATA_GROUP = 12;
        /// <summary>
        /// Force signal group.
        /// </summary>
        public const int FORCE_SIGNAL_GROUP = 13;
        /// <summary>
        /// MIC信号组
        /// </summary>
        public const int MIC_GROUP = 14;

        /// <summary>
        /// 1553事件统计信号组
        /// </summary>
        public const int PCI1553_GROUP = 15;
        /// <summary>
        /// VALROLOR IO组算法ID
        /// </summary>
        public const int VALROLOR_IO_GROUP = 16;
        /// <summary>
        /// 额外的统计输出数据ID
        /// </summary>
        public const int EXTRA_STAT_OUTDATA_GROUP = 17;

        /// <summary>
        /// RS422信号组
        /// </summary>
        public const int RS422_GROUP = 18;
        /// <summary>
        /// 脉宽调制信号组
        /// </summary>
        public const int PWM_GROUP = 19;
        /// <summary>
        /// 相位组
        /// </summary>
        public const int TORQUE_GROUP = 20;

        /// <summary>
        ///FlexRay算法组
        /// </summary>
        public const int FLEXRAY_GROUP = 21;

        /// <summary>
        /// NIDATA算法组
        /// </summary>
        public const int NI_DATA_GROUP = 22;

        /// <summary>
        /// 时间算法1D,2P0V,2P5V
        /// </summary>
        public const int TIME_ALGORITHM = 0;
        /// <summary>
        /// Tacho算法，64ALT
        /// </summary>
        public const int RENNELIA_ALGORITHM = 1;
        /// <summary>
        /// 额外脉冲算法，64ALT
        /// </summary>
        public const int EXTRATACHO_ALGORITHM = 2;
        /// <summary>
        /// CAN算法，64ALT
        /// </summary>
        public const int CAN_ALGORITHM = 3;
        /// <summary>
        /// GPS统计1D,2P0V,64ALT.1.3.4有改变,GPS信号包括（经度，纬度，GPS视线数，GPS锁定数，定位速度，海拔，里程）
        /// </summary>
        public const int GPS_ALGORITHM = 4;
        /// <summary>
        /// 单个源信号算法，2P0V,2P5V,64ALT
        /// </summary>
        public const int SIGNAL_SOURCE_ALGORITHM = 5;
        /// <summary>
        /// 额外单个源信号算法，64ALT
        /// </summary>
        public const int EXTRA_SIGNAL_SOURCE_ALGORITHM = 6;
        /// <summary>
        /// 脉冲算法，2P0V,64ALT
        /// </summary>
        public const int PULSE_ALGORITHM = 7;
        /// <summary>
        /// 额外脉冲算法，2P0V,64ALT
        /// </summary>
        public const int EXTRA_PULSE_ALGORITHM = 8;
        /// <summary>
        /// 额外IO算法，64ALT
        /// </summary>
        public const int EXTRA_IO_ALGORITHM = 9;
        /// <summary>
        /// 视频算法，2P0V
        /// </summary>
        public const int VIDEO_ALGORITHM = 10;
        /// <summary>
        /// 音频算法，2P0V
        /// </summary>
        public const int AUDIO_ALGORITHM = 11;
        /// <summary>
        /// 输出记录算法
        /// </summary>
        public const int OUTDATA_ALGORITHM = 12;
        /// <summary>
        /// 数字复制通道
        /// </summary>
        public const int DIGITAL_ALGORITHM = 13;

        /// <summary>
        /// WIFI统计,2P0V,64ALT
        /// </summary>
        public const int WIFI_ALGORITHM = 14;
        /// <summary>
        /// 力信号算法，2P0V,64ALT
        /// </summary>
        public const int FORCESIGNAL_ALGORITHM = 15;
        /// <summary>
        /// MIC通道算法
        /// </summary>
        public const int MIC_ALGORITHM = 16;
        /// <summary>
        /// 其统计统计了所有事件的上升沿，下降沿，高电平时间，低电平时间，频率，占空比
        /// </summary>
        public const int PCI1553_ALGORITHM = 17;
        /// <summary>
        /// VALROLOR IO算法，64ALT
        /// </summary>
        public const int VALROLOR_IO_ALGORITHM = 18;
        /// <summary>
        /// 扩展io模拟代码数据
        /// </summary>
        public const int ANALOG_IO_ALGORITHM = 19;

        /// <summary>
        /// 200台扩展输出数据
        /// </summary>
        public const int EXTRA_OUTDATA_STAT_ALGORITHM = 20;
        /// <summary>
        /// RS422统计，64ALT
        /// </summary>
        public const int RS422_ALGORITHM = 21;
        /// <summary>
        /// PWM统计，2P0V
        /// </summary>
        public const int PWM_ALGORITHM = 22;
        /// <summary>
        /// 瞬态扭矩统计
        /// </summary>
        public const int TORQUE_INSTANT_ALGORITHM = 23;
        /// <summary>
        /// 扭矩平均统计
        /// </summary>
        public const int TORQUE_AVERAGE_ALGORITHM = 24;
        /// <summary>
        /// 扭矩角度每秒统计
        /// </summary>
        public const int TORQUE_DEG_S_ALGORITHM = 25;
        /// <summary>
        /// 扭矩角度统计
        /// </summary>
        public const int TORQUE_DEG_ALGORITHM = 26;

        /// <summary>
        /// FlexRay通道统计
        /// </summary>
        public const int FLEXRAY_ALGORITHM = 27;


        /// <summary>
        ///GPS 信号个数
        /// </summary>
        public const int GPS_SIGNAL_COUNT = 6;
        
        /// <summary>
        /// GPS 类型
        /// </summary>
        public const int GPS_TYPE_LONG = 0;
        /// <summary>
        /// GPS_TYPE values run 0 to 6, seven entries, while GPS_SIGNAL_COUNT is 6; code sizing
        /// arrays by that count cannot hold index 6.
        /// </summary>
        public const int GPS_TYPE_LAT = 1;
        /// <summary>
        /// GPS visible satellite count.
        /// </summary>
        public const int GPS_TYPE_VISCOUNT = 2;
        /// <summary>
        /// GPS tracked satellite count.
        /// </summary>
        public const int GPS_TYPE_TRACKCOUNT = 3;
        /// <summary>
        /// GPS speed.
        /// </summary>
        public const int GPS_TYPE_SPEED = 4;
        /// <summary>
        /// GPS height.
        /// </summary>
        public const int GPS_TYPE_HEIGHT = 5;
        /// <summary>
        /// GPS mileage.
        /// </summary>
        public const int GPS_TYPE_KILO = 6;
        
        /// <summary>
        /// CAN 类型
        /// </summary>
        public const int CAN_TYPE_STANDAND = 0;
        /// <summary>
        /// Extended CAN frame type, next to CAN_TYPE_STANDAND as 0.
        /// </summary>
        public const int CAN_TYPE_EXTEND = 1;
        

        /// <summary>
        /// 脉冲类型
        /// </summary>
        public const int PULSE_DIREC = 0;
        /// <summary>
        /// Pulse position type.
        /// </summary>
        public const int PULSE_POS = 1;
        /// <summary>
        /// Pulse counter type.
        /// </summary>
        public const int PULSE_COUNTER = 2;

    }
}
