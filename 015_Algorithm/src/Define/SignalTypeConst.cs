namespace Define
{
    /// <summary>
    /// 通道测量类型(TimeChnAttri.m_MeasureType，即HardChannel的测量类型)的常量，供switch使用。
    /// 名称与HardChannel的Channel.MEASURE_TYPE编号对得上的，取那里的值(括号内注明)；其余的编号
    /// 树中无处记载，自200起依次选定(Channel.MEASURE_TYPE最大为195)，不与任何硬件测量类型重合。
    /// </summary>
    public static class SignalTypeConst
    {
        public const int THERMO_COUPLE_CHN_TYPE = 6;  //(Channel.MEASURE_TYPE_TEMPERATURE_THERMO)
        public const int STRAIN_CHN_TYPE = 2;  //(Channel.MEASURE_TYPE_STRAINMETER)
        public const int STRAIN_JINMEN_CHN_TYPE = 200;
        public const int FORCE_CHN_TYPE = 201;  //力
        public const int THERMAL_RESIST_CHN_TYPE = 5;  //热电阻 (Channel.MEASURE_TYPE_TEMPERATURE_PT)
        public const int PULSE_COUNTER_CHN_TYPE = 17;  //(Channel.MEASURE_PULSE_COUNTER)
        public const int PULSECOUNTER_TYPE = 29;  //脉冲计数 (Channel.MEASURE_TYPE_COUNTER_EX)
        public const int IEPE_CHN_TYPE = 70;  //IEPE通道 (Channel.MEASURE_TYPE_IEPE)
        public const int IEPE_TEMPERATURE_CHN_TYPE = 202;  //IEPE温度
        public const int X_CHN_TYPE = 203;
        public const int PLUSE_CHN_TYPE = 204;
        public const int STATIC_RENNELIA_CHN_TYPE = 47;  //静态转速 (Channel.MEASURE_TYPE_STATIC_SPEED)
        public const int STATIC_RENNELIA_CHN_TYPE_OLD = 205;  //静态转速(旧类型)
        public const int STATIC_PT_CHN_TYPE = 50;  //静态通道 (Channel.MEASURE_TYPE_STATIC_PT)
        public const int LIGHT_LEVEL = 206;  //光功率
        public const int OPTICAL_SPECTRUM = 207;  //光谱功率，幅度
        public const int OPTICAL_SWITCH = 208;  //光开关
        public const int CHN_WAVELENGTH = 209;
        public const int DISTANCE_TYPE = 21;  //(Channel.MEASURE_TYPE_LASERDISTANCE)
        public const int BEARING_VACU = 210;  //轴承真空度
        public const int ELEC_CURRENT_CHN_TYPE = 15;  //电流 (Channel.MEASURE_TYPE_CURRENT)
        public const int DUTYRATIO_TYPE = 211;  //占空比
        public const int ELEC_RESIST_CHN_TYPE = 68;  //(Channel.MEASURE_TYPE_RESISTANCE)
        public const int BRIDGE_RESIST_OUT_CHN_TYPE = 212;  //桥路时电阻输出模式
        public const int ELEC_CURRENT_CHN_TYPE_T = 213;
        public const int ELEC_CURRENT_CHN_TYPE_P = 214;  //参考电流
        public const int X_MESSAGE_COUNT = 215;
        public const int WELL_DIAMETER = 216;
        public const int FLOAT_RESIST_HEAT_INPUT_CHN_TYPE = 217;  //浮动电阻-加热输入通道
        public const int STATIC_ADC_CHN_TYPE = 218;  //静态ADC通道
        public const int X_DELTA_CHN_TYPE = 219;  //压力通道
        public const int WIND_SPEED_CHN_TYPE = 41;  //风速通道 (Channel.MEASURE_TYPE_WIND_SPEED)
        public const int PHASE_RENNELIA_CHN_TYPE = 220;  //键相电测通道
        public const int VOBORT_RENNELIA_CHN_TYPE = 221;  //震相电测通道
        public const int PHASE_STATIC_CHN_TYPE = 222;  //键相静态通道
        public const int SHUTPULSE_CHN_TYPE = 223;  //关机脉冲通道
        public const int VIVRATION_CHN_TYPE_OLD = 224;  //涡流探头震动
        public const int STATIC_ADC_TEMPUERATURE_CHN_TYPE = 225;  //静态ADC温度
        public const int STATIC_ADC_SET_TYPE = 226;  //静态ADC设备
        public const int STATIC_ADC_VLT_TYPE = 227;  //静态ADC电压
        public const int STATIC_TEMPERATURE_CHN_TYPE3 = 228;  //光纤压力信号类型
        public const int FIRE_MSG_OUT_CHN_TYPE = 229;  //光功率发射信息的类型
        public const int FIRE_MSG_OUT_CHN_TYPE1 = 230;  //消防输入输出类型
        public const int RPM_INPUT_CHN_TYPE = 7;  //转速脉冲 (Channel.MEASURE_TYPE_ROTATE_SPEED)
        public const int EXHAUST_PORT_THERPM = 231;  //排气口热电偶
        public const int EXHAUST_DISPLACEMENT = 232;  //排气位移量
        public const int PHASE_CONTROL_MEASURE = 233;  //相位控制类型
        public const int PHASE_CONTROL_MEASURE_OTHER = 234;  //相位控制类型
        public const int SWITCH_VALUE = 99;  //开关量 (Channel.MEASURE_TYPE_SWITCH)
        public const int VALUE_OUT = 235;  //输出值
        public const int STATIC_TEMPERATURE_CHN_TYPE = 49;  //温度通道 (Channel.MEASURE_TYPE_STATIC_TEMPE)
        public const int PULSECOUNTER_SPEED_INSTA_TYPE = 236;  //瞬时转速
        public const int PULSECOUNTER_SPEED_AVG_TYPE = 237;  //平均转速
        public const int PSEUDO_PHASE_ANALY_TYPE = 238;
        public const int LEVEL_TYPE = 239;
        public const int TIMECIRCUMFLUX_TYPE = 240;
        public const int TONEL_STRU_ANGLE_TYPE = 241;
        public const int TONEL_STRU_OFFSET_TYPE = 242;
        public const int CURRENT_FREQ_TYPE = 243;
        public const int CURRENT_SPEED_TYPE = 244;
        public const int AXLE_CENT_DIFF_TYPE = 245;  //轴心线偏差
        public const int SAG_AND_SWING_TYPE = 246;  //驰度摆度
        public const int KEY_PULSE_COUNTER_CHN_TYPE = 247;  //键相脉冲计数
        public const int MESSAGE_COUNT = 248;  //报文计数
        public const int ASCII_TYPE = 249;  //ASC通道
        public const int ASC_CHAR_TYPE = 250;  //ASCII字符类型
        public const int EVENT_DIGIT_TYPE = 251;  //事件-数字量
        public const int EVENT_PALSE_TYPE = 252;  //事件-脉冲量
        public const int STATIC_DIGIT_TYPE = 253;
        public const int STATIC_PALSE_TYPE = 254;
        public const int DIGIT_TYPE = 255;
        public const int MAXMINAVGAC_TYPE = 256;
        public const int FFFFF_PHASE_TYPE = 257;
        public const int FLOW_PRESSURE = 258;
        public const int EXHAUST_TEMP = 259;
        public const int STATIC_VOLT_CHN_TYPE = 48;  //(Channel.MEASURE_TYPE_STATIC_VLT)
        public const int STATIC_CHN_TYPE = 260;
        public const int LIGHT_ILLUM = 261;
        public const int SOUND_PRESSURE_LEVE = 262;
        public const int PHOTOACOUSTIC_SENSOR = 263;
        public const int LINVELOCITY = 264;
        public const int DART_STRING = 265;
        public const int DROP_SPEED = 266;
        public const int AC_PPvolt_TYPE = 267;
        public const int AC_Rmsvolt_TYPE = 268;
        public const int DC_Mean_TYPE = 269;
        public const int Power_Temperature_TYPE = 270;
        public const int Wheel_Pressure_TYPE = 271;
        public const int Sound_Pressure_TYPE = 272;
        public const int SOUND_INTEN_TYPE = 273;
        public const int STRAIN_JINMEN_RADIUS_TYPE = 274;
        public const int XYANGLECZ_TYPE = 275;
        public const int RADIUS_ARC_TYPE = 276;
        public const int RADIUS_CIRC_TYPE = 277;
        public const int OIL_FILM_TYPE = 278;
        public const int STATIC_PN_CHN_TYPE = 279;
        public const int PRESS_CHN_TYPE = 75;  //(Channel.MEASURE_TYPE_PRESS)
    }
}
