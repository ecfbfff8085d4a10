/*
 * Declares three int-backed enums. MEASURE_METERAGE holds codes for the physical quantity of a
 * channel, MEASURE_TYPE holds codes for the kind of input or output channel, and THERMO_TYPE holds
 * codes for the thermocouple type. Every member has an explicit value, so the number assigned to a
 * name, not where the name sits in the list, decides what a cast from int yields. There are no
 * methods, fields or shared state, only named constants.
 */
namespace Channel
{

    /// <summary>
    /// Values run without a break from 0 to 23, then skip: 24 to 26, 28 to 30 and 32 to 34 have no
    /// name. For example, (MEASURE_METERAGE)25 is still a legal value, but Enum.IsDefined returns
    /// false for it and ToString() returns "25" instead of a member name.
    /// </summary>
    public enum MEASURE_METERAGE
    {
        /// <summary>
        /// Zero is also default(MEASURE_METERAGE). An unassigned field therefore reads as OTHER,
        /// and so does the result of a failed Enum.TryParse, which sets its output to the default.
        /// </summary>
        MEASURE_METERAGE_OTHER = 0,                 //其他，对应用户自定义
        MEASURE_METERAGE_DISPLACEMENT = 1,          //位移
        MEASURE_METERAGE_VELOCITY = 2,              //速度
        MEASURE_METERAGE_ACCELERATION = 3,          //加速度
        MEASURE_METERAGE_POWER = 4,                 //功率
        MEASURE_METERAGE_PRESSURE = 5,              //压力
        MEASURE_METERAGE_EMERGENCY = 6,             //应急
        MEASURE_METERAGE_STRESS = 7,                //应力
        MEASURE_METERAGE_TEMPERATURE = 8,           //温度
        MEASURE_METERAGE_ANGLE = 9,                 //角度
        MEASURE_METERAGE_VOLTAGE = 10,               //电压
        MEASURE_METERAGE_CURRENT = 11,              //电流
        MEASURE_METERAGE_ELECTRICITY = 12,           //电量
        MEASURE_METERAGE_RENNELIA = 13,                //转速
        MEASURE_METERAGE_FREQ = 14,                 //频率
        MEASURE_METERAGE_AUDEO = 15,                //声音
        /// <summary>
        /// AUDEO (15) and AUDIO (16) carry the same description but are distinct values. A switch
        /// or equality test on one never matches the other, so code that handles sound must list
        /// both if it means both.
        /// </summary>
        MEASURE_METERAGE_AUDIO = 16,                //声音
        MEASURE_METERAGE_WINDSPEED = 17,            //风速
        MEASURE_METERAGE_WINDPRESSURE = 18,         //风压
        MEASURE_METERAGE_GPS = 19,                  //经纬度
        /// <summary>
        /// The next three names begin with MEASUER rather than MEASURE. They must be spelled
        /// exactly as declared, and a text search for the MEASURE_METERAGE_ prefix will not find
        /// them.
        /// </summary>
        MEASUER_METERAGE_DIGITAL = 20,              //数字信号
        MEASUER_METERAGE_STATIC = 21,               //静态适配器
        MEASUER_METERAGE_RS422 = 22,                //RS422信号通道
        MEASURE_METERAGE_TIME = 23,                 //时间
        MEASURE_METERAGE_FLOW = 27,                 //流量
        MEASURE_METERAGE_TORQUE = 31,               //力矩
        MEASURE_METERAGE_DEGS = 35,                 //角速度
        /// <summary>
        /// DEG (36) and ANGLE (9) are separate values with the same description. A check such as
        /// value == MEASURE_METERAGE_ANGLE lets 36 through unmatched.
        /// </summary>
        MEASURE_METERAGE_DEG = 36,                  //角度
        MEASURE_METERAGE_LOAD = 37,                 //载荷
        MEASURE_METERAGE_MOMENT = 38,               //靶标力矩
        MEASURE_METERAGE_EC_PHASE = 39,             //电阻抗谱相位角
        /// <summary>
        /// At 40, EC_IMPEDANCE is the largest value here. An array indexed directly by this enum
        /// would need 41 entries, and the unnamed values from 24 on would leave slots unused.
        /// </summary>
        MEASURE_METERAGE_EC_IMPEDANCE = 40,         //电化学阻抗谱极化阻抗
    }

    /// <summary>
    /// Names here do not share one prefix. Besides MEASURE_TYPE_, members start with MEASURE_,
    /// MEASUER_TYPE_, MEAUSRE_TYPE_ or MEASURE_TKC_, and two have no such prefix. Code that picks
    /// members by name prefix, for example through Enum.GetNames, would skip some of them.
    /// </summary>
    public enum MEASURE_TYPE
    {
        /// <summary>
        /// Zero is default(MEASURE_TYPE). A channel type that was never set cannot be told apart
        /// from an internal DA channel.
        /// </summary>
        MEASURE_TYPE_INTERNAL_DA = 0,                               //支持-----设备内部分布式24位DA转换通道-----五色彩新标识，2005
        MEASURE_TYPE_EXTERNAL_DA = 1,                               //支持-----外部24位信号输入采集模块-----香蕉插头新标识，2005
        MEASURE_TYPE_STRAINMETER = 2,                               //支持-----应变片信号通道-----A~G，2007上
        MEASURE_TYPE_SENSOR_PE = 3,                                 //支持-----压电加速度信号通道-----2007中下
        MEASURE_TYPE_SENSOR_BT = 4,                                 //支持-----动圈式速度信号通道-----2007下
        MEASURE_TYPE_TEMPERATURE_PT = 5,                            //支持-----热电阻温度信号通道-----2008上新增类型
        MEASURE_TYPE_TEMPERATURE_THERMO = 6,                        //支持-----热电偶温度信号通道-----2008上新增类型
        MEASURE_TYPE_ROTATE_SPEED = 7,                              //支持-----旋转计转速信号通道-----2009
        MEASURE_TYPE_SIGNAL = 8,                                    //支持-----通用正弦激励信号输出通道-----2010
        MEASURE_TYPE_DIF_DC = 9,                                    //支持-----联网型（含双机型、标准型）24位DA输入信号差分DC信号通道-----2011
        MEASURE_TYPE_SIN_DC = 10,                                   //支持-----联网型（含双机型、标准型）24位DA输入信号单端DC信号通道-----2011
        MEASURE_TYPE_SIN_AC = 11,                                   //支持-----联网型（含双机型、标准型）24位DA输入信号单端AC信号通道-----2011               
        MEASURE_TYPE_ICP_INTER = 12,                                //ICP信号----2013年
        MEASURE_TYPE_ICP_OUTER = 13,                                //ICP信号----2013年
        MEASURE_TYPE_GND = 14,                                      //对应着虚拟串口的通道类型----2014
        MEASURE_TYPE_CURRENT = 15,                                  //电流通道----44------2015
        MEASURE_TWIST_STRAIN = 16,                                  //扭应变通道----2015
        MEASURE_PULSE_COUNTER = 17,                                 //脉冲计数通道----2015
        MEASURE_PRESSURE_TEST = 18,                                 //压力传感器通道----2016
        MEASURE_SPECIAL_TEST = 19,                                  //特殊材料实验通道----2016
        MEASURE_HEAT_FLOW = 20,                                     //热分析热流密度传感器通道----2016
        MEASURE_TYPE_LASERDISTANCE = 21,                            //Laser测量距离通道-----2017
        MEASURE_TYPE_EXACTATOV = 22,                                //Exact扩张计通道
        /// <summary>
        /// These three are separate values from MEASURE_TYPE_SENSOR_PE (3). A test for
        /// piezoelectric channels that checks only 3 will not match 23, 24 or 25.
        /// </summary>
        MEASURE_TYPE_SENSOR_PE_10 = 23,                             //支持-----压电加速度信号通道（10Mv/g）-----强制类型（2017版本增加）
        MEASURE_TYPE_SENSOR_PE_1 = 24,                              //支持-----压电加速度信号通道（1Mv/g）-----强制类型（2017版本增加）
        MEASURE_TYPE_SENSOR_PE_0P1 = 25,                            //支持-----压电加速度信号通道（0.1Mv/g）-----强制类型（2017版本增加）
        MEASURE_TYPE_HEAT_RESISTANCE = 26,                          //支持-----Bobi热扩散2D分析--------热分析电阻-----强制类型（2017版本增加）
        MEASURE_TYPE_HEAT_THERMO = 27,                              //支持-----Bobi热扩散2D分析--------热分析热电偶-----强制类型（2017版本增加）
        MEASURE_TYPE_HEAT_BOBI = 28,                                //支持-----Bobi热扩散2D分析--------热分析传感器-----强制类型（2017版本增加）
        MEASURE_TYPE_COUNTER_EX = 29,                               //支持-----Bobi脉冲计数-------------脉冲计数通道-----强制类型（2017版本增加）
        MEASURE_TYPE_GPS = 30,                                      //支持-----GPS数据
        MEASURE_TYPE_CAN = 31,                                      //CAN总线信号通道
        MEASURE_TYPE_IO = 32,                                       //IO通道
        MEASURE_TYPE_VIDEO = 33,                                    //视频
        MEASURE_TYPE_AUDIO = 34,                                    //音频
        MEASURE_TYPE_TEMP_HEAT = 35,                                //温度热电阻（热电偶--热电阻---设备配置接口已经存在）
        MEASUER_TYPE_DHCOUT = 36,                                   //保心数据输出通道
        MEASUER_TYPE_DIGITAL = 37,                                  //数字信号输入通道
        /// <summary>
        /// The values 38 and 39 are not defined, so the numbering runs from 37 straight to 40.
        /// Further gaps appear at 136 to 149, 158 to 179 and 187 to 189.
        /// </summary>
        MEASURE_TYPE_STATUSINFO = 40,                               //监测工况数据
        MEASURE_TYPE_WIND_SPEED = 41,                               //风速
        MEASURE_TYPE_WIND_PRESSURE = 42,                            //风压
        MEASURE_TYPE_WIFIINTENSION = 43,                            //WIFI信号强度
        /// <summary>
        /// Most members from here on have no description, so the name is the only hint to their
        /// meaning. Go by the value when matching them.
        /// </summary>
        MEASUER_TYPE_MOOGOUT = 44,
        MEASURE_TYPE_COMFORCE = 45,
        MEASURE_TYPE_FORCE_SIGNAL = 46,
        MEASURE_TYPE_STATIC_SPEED = 47,
        MEASURE_TYPE_STATIC_VLT = 48,
        MEASURE_TYPE_STATIC_TEMPE = 49,
        MEASURE_TYPE_STATIC_PT = 50,
        MEASURE_TYPE_STATIC_RS422 = 51,
        MEASURE_TYPE_STATIC_STAT = 52,
        MEASURE_TYPE_STATIC_LOWSPEED = 53,
        MEASURE_TYPE_VLT = 54,
        MEASURE_TYPE_NTPTIME = 55,
        MEASURE_TYPE_NTP_MACTIME = 56,
        MEASURE_TYPE_NTP_REFTIME = 57,
        MEASURE_TYPE_NTP_MAC_MICROTIME = 58,
        MEASURE_TYPE_NTP_REF_MICROTIME = 59,
        MEASURE_TYPE_HARDWARECALCULATE = 60,
        MEASURE_TYPE_INTERNAL_DA_DISTANCE = 61,
        MEASURE_TYPE_LINE = 62,                                     //线数据
        MEASURE_TYPE_TTC_STRAIN = 63,
        MEASURE_TYPE_TTC_VOLTAGE = 64,
        MEASURE_TYPE_PT_INVALID = 65,
        MEASURE_TYPE_5916H_INSIDE = 66,
        MEASURE_TYPE_FREQ = 67,
        MEASURE_TYPE_RESISTANCE = 68,
        MEASURE_TYPE_STRAIN = 69,
        MEASURE_TYPE_IEPE = 70,
        MEASURE_TYPE_MIC = 71,
        MEASURE_TYPE_1553 = 72,
        MEASURE_TYPE_DA_OUTPUT = 73,
        MEASURE_TYPE_NOISE = 74,
        MEASURE_TYPE_PRESS = 75,
        MEASURE_TYPE_VALROLOR_IO = 76,
        MEASURE_TYPE_TEMPERATURE = 77,
        MEASURE_TYPE_PRESS_SACN_VALVE_VOLTAGE_9016 = 78,
        MEASURE_TYPE_ELECCHEM_CURRENT = 79,
        MEASURE_TYPE_ELECCHEM_VOLTAGE = 80,
        MEASURE_TYPE_ELECCHEM_SIGNAL = 81,
        MEASURE_TYPE_EXTRA_OUTSTATDATA = 82,
        MEASURE_TYPE_GYRO_ANGLE = 83,
        MEASURE_TYPE_GYRO_TEMPERATURE = 84,
        MEASURE_TKC_EXHAUSTGAS_PRESSURE = 85,
        MEASURE_TKC_CYLINDER_PRESSURE = 86,
        MEASURE_TKC_START_CURRENT = 87,
        MEASURE_TKC_FLUX = 88,
        MEASURE_TKC_ROTATE = 89,
        MEASURE_TKC_CYLINDER_TEMPERATURE = 90,
        MEASURE_TYPE_STRAIN_5916D = 91,
        MEASURE_TYPE_ORIGIN_THERMOCOUPLE = 92,
        MEASURE_TYPE_ORIGIN_PT1000 = 93,
        MEASURE_TYPE_ORIGIN_PT100 = 94,
        MEASURE_TYPE_ORIGIN_PRESS = 95,
        MEASURE_TYPE_ORIGIN_FREQ = 96,
        MEASURE_TYPE_FINAL_VALUE = 97,
        MEASURE_TYPE_WIND = 98,
        MEASURE_TYPE_SWITCH = 99,
        MEASURE_TYPE_WINDDIRECT = 100,
        MEASURE_TYPE_DTSC_T = 101,
        MEASURE_TYPE_DTSC_PK = 102,
        MEASURE_TYPE_DTSC_P0 = 103,
        MEASURE_TYPE_DTSC_IGV = 104,
        MEASURE_TYPE_DTSC_X2 = 105,
        MEASURE_TYPE_DTSC_X6 = 106,
        MEASURE_TYPE_DTSC_P3 = 107,
        MEASURE_TYPE_DTSC_P6 = 108,
        MEASURE_TYPE_OUT_VOLTS_DC = 109,
        MEASURE_TYPE_OUT_ALTERNATING_VOLTAGE = 110,
        MEASURE_TYPE_OUT_DC = 111,
        MEASURE_TYPE_OUT_ALTERNATING_CURRENT = 112,
        MEASURE_TYPE_AUDIO_OUT = 113,
        MEASURE_TYPE_RS422 = 114,
        MEASURE_TYPE_VIB_STRAINMETER = 115,
        /// <summary>
        /// MEASURE_CONV_OUT (116) and its five variants (117 to 121) are consecutive. For example,
        /// value &gt;= 116 &amp;&amp; value &lt;= 121 matches the whole group, while value == 116
        /// matches only the general entry.
        /// </summary>
        MEASURE_CONV_OUT = 116,                                     //变送输出通道(取值为选定的空位116~121)
        MEASURE_CONV_OUT_I = 117,                                   //变送输出：电流
        MEASURE_CONV_OUT_U = 118,                                   //变送输出：电压
        MEASURE_CONV_OUT_F = 119,                                   //变送输出：频率
        MEASURE_CONV_OUT_FAI = 120,                                 //变送输出：频率-相位同步
        MEASURE_CONV_OUT_IN15K = 121,                               //变送输出：15K输入
        MEASURE_TYPE_ELECCHEM_SUPPORT = 122,
        MEASURE_TYPE_3820K = 123,
        MEAUSRE_TYPE_5978_TEMPE = 124,
        MEAUSRE_TYPE_PWM = 125,
        MEASURE_TYPE_RS485_COMMON_CONTROL = 126,
        MEASURE_TYPE_TEMP_JUFU_CONTROL = 127,
        MEASURE_TYPE_TEMP_SANMU_CONTROL = 128,
        MEASURE_TYPE_POWER_ADG_1000_51_CONTROL = 129,
        MEASURE_TYPE_POWER_CHROMA_62000H_CONTROL = 130,
        MEASURE_TYPE_1540HPROS_COOL_WATER_CONTROL = 131,
        MEASURE_TYPE_SALT_FOG_CONTROL = 132,
        MEASURE_TYPE_TEMP_SHANGJIAODA_CONTROL = 133,
        MEASURE_TYPE_POWER_PBZ40_10_CONTROL = 134,
        MEASURE_TYPE_15PROS_COOL_WATER_CONTROL = 135,
        MEASURE_TYPE_FLEXRAY = 150,
        /// <summary>
        /// The OUT_ members from 151 to 156 reuse names of earlier input types: VLT is 54,
        /// PRESSURE_TEST is 18, HEAT_FLOW is 20, TEMP_HEAT is 35, SENSOR_PE is 3 and IEPE is 70. No
        /// fixed offset links an input to its output form. For example, 151 minus 54 is 97, while
        /// 153 minus 20 is 133, so the mapping must be written out pair by pair.
        /// </summary>
        MEASURE_TYPE_OUT_VLT = 151,
        MEASURE_TYPE_OUT_PRESSURE_TEST = 152,
        MEASURE_TYPE_OUT_HEAT_FLOW = 153,
        MEASURE_TYPE_OUT_TEMP_HEAT = 154,
        MEASURE_TYPE_OUT_PE = 155,
        MEASURE_TYPE_OUT_IEPE = 156,
        /// <summary>
        /// This member has no _TYPE_ segment. Its value, 157, is unrelated to MEASURE_PRESSURE_TEST
        /// (18) or MEASURE_TYPE_IEPE (70).
        /// </summary>
        MEASURE_PRESSURE_IEPE = 157,
        MEASURE_TYPE_TEMP_U8555P_CONTROL = 180,
        MEASURE_TYPE_STRAIN_TEMP_REPAIR = 181,
        MEASURE_TYPE_GAP_VOLTAGE = 182,
        MEASURE_TYPE_STATIC_OIL_TEMP = 183,
        MEASURE_TYPE_STATIC_OIL_VOLTAGE = 184,
        MEASURE_TYPE_DTSC_PK2 = 185,
        MEASURE_TYPE_STATIC_OIL_WARNFLAG = 186,
        MEASURE_TYPE_REV_MILEAGE = 190,
        MEASURE_TYPE_REV_VELOCITY = 191,
        MEASURE_TYPE_VIB_5975W = 192,
        MEASURE_TYPE_VIB_5976W = 193,
        MEASURE_TYPE_TEMP_597XW = 194,
        MEASURE_TYPE_VIB_5977ND = 195,
        /// <summary>
        /// OUTSIDE_VOLTAGE and GENERAL_CHARGE are the only members without any MEASURE-like prefix,
        /// and they hold the two highest values, 196 and 197. A new member placed after them would
        /// take 198 only if its value is written explicitly.
        /// </summary>
        OUTSIDE_VOLTAGE = 196,                      //外部电压(054 频率响应标定；值为选定，无文件记载)
        GENERAL_CHARGE = 197,                       //通用电荷(054 频率响应标定；值为选定，无文件记载)
    }

    //温度热电偶类型
    public enum THERMO_TYPE
    {
        /// <summary>
        /// Values 0 to 11 are contiguous, so an int v names a member exactly when 0 &lt;= v &lt;=
        /// 11. For example, (THERMO_TYPE)12 is not defined. Zero is also the default, so an unset
        /// thermocouple type reads as K.
        /// </summary>
        THERMO_TYPE_K = 0,					        //K型
        THERMO_TYPE_E = 1,					        //E型
        THERMO_TYPE_T = 2,					        //T型
        THERMO_TYPE_J = 3,					        //J型
        THERMO_TYPE_B = 4,					        //B型
        THERMO_TYPE_S = 5,					        //S型
        THERMO_TYPE_R = 6,					        //R型
        THERMO_TYPE_N = 7,					        //N型
        THERMO_TYPE_D = 8,					        //D型
        THERMO_TYPE_C = 9,					        //C型
        /// <summary>
        /// The two non-standard types sit at the end with 10 and 11. A type appended after them
        /// would take 12, and the standard types keep their numbers.
        /// </summary>
        THERMO_TYPE_WRE_RE3 = 10,			        //WRE_RE3型(自定义的非标类型，钨铼852)
        THERMO_TYPE_WRE_RE5 = 11			        //WRE_RE5型(自定义的非标类型，钨铼826)
    }
}
