/*
 * Gives each channel display parameter a fixed integer ID and answers questions about those IDs.
 * Every member is static and no state is shared, so the methods can be called in any order.
 * IsAllowCombineGetSelectValue and IsCanModifyParam are pure switch lookups over the constants: a
 * new constant changes neither result until its ID is placed in the matching switch.
 * CreateShowParamInfo first calls IsExistEIDParamAndCheckParamID to scan a caller's list for the
 * ID. Only when the ID is absent does it append a new ShowParamInfo, named through
 * IniCfgQuery.GetParamName.
 */
using System.Collections.Generic;


namespace Channel
{
    public partial class ParamShowDefine
    {
        #region 常规参数

        /// <summary>
        /// IDs in this region run from 2 to 230 and are compared only by value, so each must stay
        /// unique across the whole class. Two constants with one value would stop compiling once
        /// both sit in one switch below, and would make a ShowParamInfo list ambiguous.
        /// </summary>
        public const int SHOW_CHANNEL_DESCRIPTION = 2;                          //通道描述
        public const int SHOW_CHANNEL_USE = 3;                                  //通道使用
        public const int SHOW_CHANNEL_MEASURETYPE = 4;                          //测量参数类型
        public const int SHOW_CHANNEL_FULLVALUE = 5;                            //满量程
        public const int SHOW_CHANNEL_SENSECOEF = 6;                            //灵敏度
        public const int SHOW_CHANNEL_EU = 7;                                   //工程单位
        public const int SHOW_CHANNEL_INTEGRAL = 8;                             //积分
        public const int SHOW_CHANNEL_INTEGRAL_UNIT = 9;                        //积分单位
        public const int SHOW_CHANNEL_UPFREQ = 10;                              //上限频
        public const int SHOW_CHANNEL_DOWNFREQ = 11;                            //下限频
        public const int SHOW_CHANNEL_INPUTMODE = 12;                           //输入模式
        /// <summary>
        /// Value 13 is skipped, and 15 is taken by SHOW_TEMPERATURE_REPAIRCHANNEL further down.
        /// Check the whole class, not only the neighbours, before reusing a gap.
        /// </summary>
        public const int SHOW_CHANNEL_ANTIFILTER = 14;                          //通道抗混叠滤波
        /// <summary>
        /// All three trigger IDs (16 to 18) are accepted by IsAllowCombineGetSelectValue, but none
        /// is accepted by IsCanModifyParam, so IsCanModifyParam(17) returns false.
        /// </summary>
        public const int SHOW_TRIGGER_USE = 16;                                 //触发使用
        public const int SHOW_TRIGGER_VALUE = 17;                               //触发值
        public const int SHOW_TRIGGER_MODE = 18;                                //触发方式

        /// <summary>
        /// None of the calibration IDs 19 to 25 appears in either predicate below, so both return
        /// false for them.
        /// </summary>
        public const int SHOW_CALIBRATION_TAG = 19;                             //标定标记
        public const int SHOW_CALIBRATION_POWER = 20;                           //标定功率
        public const int SHOW_CALIBRATION_COIEF = 21;                           //标定系数
        public const int SHOW_CALIBRATION_JOURNEYTYPE = 22;                     //标定路面
        public const int SHOW_CALIBRATIONCOUNT = 23;                            //标定采集次数
        public const int SHOW_CALIBRATION_PEDOMETER = 24;                       //标定脉冲数
        public const int SHOW_CALIBRATION_CYCCOUNT = 25;                        //标定计数圈数

        /// <summary>
        /// IsCanModifyParam accepts 27 to 33 and 35, but not 34, 36 or 37. Only 27
        /// (SHOW_STRAIN_SHOWTYPE) is also accepted by IsAllowCombineGetSelectValue.
        /// </summary>
        public const int SHOW_STRAIN_SHOWTYPE = 27;                             //应变显示
        public const int SHOW_STRAIN_BRIDGETYPE = 28;                           //电桥类型
        public const int SHOW_STRAIN_GAUGE = 29;                                //栅数
        public const int SHOW_STRAIN_LEAD = 30;                                 //导线制
        public const int SHOW_STRAIN_SENSECOEF = 31;                            //灵敏度系数
        public const int SHOW_STRAIN_POSION = 32;                               //泊松比
        public const int SHOW_STRAIN_ELASTICITY = 33;                           //弹性模量
        public const int SHOW_CHANNEL_BRIDGE_MODE = 34;                         //通道电桥模式
        public const int SHOW_STRAIN_BRIDGEVOLTAGE = 35;                        //桥压
        public const int SHOW_OUTSIDE_DIA = 36;                                 //外径
        public const int SHOW_INSIDE_DIA = 37;                                  //内径

        /// <summary>
        /// SHOW_PT_TYPE (38) is accepted by both predicates, while SHOW_PT_REGISTER (39) is
        /// accepted by neither.
        /// </summary>
        public const int SHOW_PT_TYPE = 38;                                     //应变PT类型     
        public const int SHOW_PT_REGISTER = 39;                                 //应变PT登记类型

        /// <summary>
        /// Declared out of numeric order with value 15, which fills one of the gaps in the run
        /// above; neither predicate accepts it.
        /// </summary>
        public const int SHOW_TEMPERATURE_REPAIRCHANNEL = 15;                   //温度通道补偿通道

        /// <summary>
        /// Both thermocouple IDs are modifiable, but only SHOW_THERMO_TYPE (40) is accepted by
        /// IsAllowCombineGetSelectValue.
        /// </summary>
        public const int SHOW_THERMO_TYPE = 40;                                 //热电偶类型
        public const int SHOW_THERMO_COOLTEMPERATURE = 41;                      //热电偶冷端温度

        /// <summary>
        /// Of the IDs 42 to 59, IsAllowCombineGetSelectValue accepts only 43 and 56, and
        /// IsCanModifyParam accepts none of them.
        /// </summary>
        public const int SHOW_FREQ_RATIO = 42;                                  //频分比
        public const int SHOW_GENERATOR_WAVE_FORM = 43;                         //信号发生器波形
        public const int SHOW_GENERATOR_LEVEL = 44;                             //信号发生器电平
        public const int SHOW_GENERATOR_START_FREQ = 45;                        //信号发生器起始频率
        public const int SHOW_GENERATOR_PHASE = 46;                             //信号发生器初始相位
        public const int SHOW_GENERATOR_END_FREQ = 47;                          //信号发生器结束频率
        public const int SHOW_GENERATOR_UPTIME = 48;                            //信号发生器脉宽上升时间
        public const int SHOW_GENERATOR_DOWNTIME = 49;                          //信号发生器脉宽下降时间
        public const int SHOW_GENERATOR_OCCUPY_SCALE = 50;                      //信号发生器占空比
        public const int SHOW_GENERATOR_CYCLE = 51;                             //信号发生器周期数
        public const int SHOW_GENERATOR_RUN_SERIAL = 52;                        //信号发生器运行段序号
        public const int SHOW_GENERATOR_SIGNAL_SERIAL = 53;                     //信号发生器信号段序号
        public const int SHOW_GENERATOR_USETIME = 54;                           //信号发生器持续时间
        public const int SHOW_GENERATOR_SAOVALUE = 55;                          //信号发生器锯齿上升时间长度
        public const int SHOW_GENERATOR_WIDTHUNIT = 56;                         //脉宽单位
        public const int SHOW_GENERATOR_ALLOWCHANGEFREQ = 57;                   //允许变频标志
        public const int SHOW_GENERATOR_LOWFREQ = 58;                           //前段信号下限
        public const int SHOW_GENERATOR_HIGHFREQ = 59;                          //前段信号上限




        /// <summary>
        /// Value 60 is not assigned. None of the pulse IDs 61 to 76 appears in either predicate.
        /// </summary>
        public const int SHOW_PULSE_EXCHANGE = 61;                              //脉冲转换
        public const int SHOW_PULSE_SIGNAL_MODE = 62;                           //脉冲信号模式
        public const int SHOW_PULSE_X_MODE = 63;                                //脉冲X模式
        public const int SHOW_PULSE_RESET_MODE = 64;                            //脉冲重启模式
        public const int SHOW_PULSE_PHA_REVERSE = 65;                           //脉冲超前相位差A反向
        public const int SHOW_PULSE_PHB_REVERSE = 66;                           //脉冲超前相位差B反向
        public const int SHOW_PULSE_INDEX_REVERSE = 67;                         //脉冲索引反向
        public const int SHOW_PULSE_INITIAL_OUT = 68;                           //脉冲初始输出
        public const int SHOW_PULSE_OUT_MODE = 69;                              //脉冲输出模式
        public const int SHOW_PULSE_MAX_POS = 70;                               //脉冲最大位置
        public const int SHOW_PULSE_TIMER_LOAD = 71;                            //脉冲计数器开始值
        public const int SHOW_PULSE_RESET_SET = 72;                             //脉冲重启设定
        public const int SHOW_PULSE_POSUNIT = 73;                               //脉冲位置单位
        public const int SHOW_PULSE_POSCOEF = 74;                               //脉冲位置系数
        public const int SHOW_PULSE_SPEEDUNIT = 75;                             //脉冲速度单位
        public const int SHOW_PULSE_SPEEDCOEF = 76;                             //脉冲速度系数

        /// <summary>
        /// IsCanModifyParam accepts 77 to 79, and SHOW_MEASURE_METERAGE (80) is accepted by both
        /// predicates.
        /// </summary>
        public const int SHOW_SPEED_PULSE = 77;                                 //转速脉冲数
        public const int SHOW_SPEED_RATIO = 78;                                 //转速配比系数
        public const int SHOW_SPEED_BASEVOLT = 79;                              //转速基准电压
        public const int SHOW_MEASURE_METERAGE = 80;                            //车载里程信息
        /// <summary>
        /// For 81 to 91, SHOW_SOLATETYPE and SHOW_FILTERTYPE are in both predicates.
        /// SHOW_CAN_BAUDRATE and SHOW_SENSOR_LEVEL are only in IsAllowCombineGetSelectValue, and
        /// SHOW_USECOIEF_TYPE is only in IsCanModifyParam. The remaining IDs are in neither.
        /// </summary>
        public const int SHOW_SOLATETYPE = 81;                                  
        public const int SHOW_FILTERTYPE = 82;                                  
        public const int SHOW_CAN_BAUDRATE = 83;                                
        public const int SHOW_CAN_ACR = 84;                                     
        public const int SHOW_CAN_AMR = 85;                                     
        public const int SHOW_CAN_FRAMETYPE = 86;                               
        public const int SHOW_CAN_ID = 87;                                      
        public const int SHOW_STRAIN_BRIDGETYPE_EX = 88;                        
        public const int SHOW_SENSOR_LEVEL = 89;                                
        public const int SHOW_CHANNEL_VOLT_FULLVALUE = 90;                      
        public const int SHOW_USECOIEF_TYPE = 91;                               

        /// <summary>
        /// The three video IDs 92 to 94 are in neither predicate.
        /// </summary>
        public const int SHOW_VIDEO_RECT = 92;
        public const int SHOW_VIDEO_FRAME = 93;
        public const int SHOW_VIDEO_COMPRESS = 94;



        /// <summary>
        /// IsCanModifyParam accepts both pressure IDs, 95 and 96.
        /// </summary>
        public const int SHOW_PRESS_SLOPE = 95;                                 //压力的压力计算参数
        public const int SHOW_PRESS_INTERCEPT = 96;

        /// <summary>
        /// IsCanModifyParam accepts 97, 98 and 99, but not SHOW_T_PCK (100), which therefore
        /// returns false.
        /// </summary>
        public const int SHOW_T_VLT = 97;                                       //温度传感器的温度计算参数
        public const int SHOW_T_RESISTANCE = 98;
        public const int SHOW_T_RLEAD = 99;
        public const int SHOW_T_PCK = 100;

        /// <summary>
        /// Of 101 to 103, only SHOW_CHANNEL_HEAT_SENSORTYPE (103) appears in a predicate, namely
        /// IsAllowCombineGetSelectValue.
        /// </summary>
        public const int SHOW_CHANNEL_TYPE = 101;                               //支持滤波器选择的硬通道类型
        public const int SHOW_CHANNEL_PRESS_SENSORTYPE = 102;                   //压力传感器类型
        public const int SHOW_CHANNEL_HEAT_SENSORTYPE = 103;                    //热电偶类型

        /// <summary>
        /// IsCanModifyParam accepts SHOW_CHANNEL_TEMPHEAT_COOL (105) but not SHOW_STRAIN_FULLVALUE
        /// (104).
        /// </summary>
        public const int SHOW_STRAIN_FULLVALUE = 104;                           //支持静态参数，满量程
        public const int SHOW_CHANNEL_TEMPHEAT_COOL = 105;                      //支持静态参数的冷端温度

        /// <summary>
        /// IsCanModifyParam accepts SHOW_CHN_NAME (107) but not SHOW_CHN_ID (106).
        /// </summary>
        public const int SHOW_CHN_ID = 106;                                     //通道编号
        public const int SHOW_CHN_NAME = 107;                                   //通道名称

        /// <summary>
        /// SHOW_CHN_DETAIL (108) and SHOW_CHANNEL_DETAIL (177) are separate IDs, and
        /// IsCanModifyParam accepts each one by its own test.
        /// </summary>
        public const int SHOW_CHN_DETAIL = 108;

        /// <summary>
        /// These two constants share a comment but carry different values, 109 and 110. Neither
        /// predicate accepts either one.
        /// </summary>
        public const int SHOW_CHANNEL_SAMPLE_RATE = 109;                         //采样率和子信道采样率
        public const int SHOW_CHANNEL_SAMPLE = 110;                              //采样率和子信道采样率

        /// <summary>
        /// IsCanModifyParam accepts 112 and 113 but not SHOW_ACQ_WDITH_FREQ (111).
        /// </summary>
        public const int SHOW_ACQ_WDITH_FREQ = 111;                             //宽频独立带宽
        public const int SHOW_HEAT_MV = 112;                                    //热电偶参数标定使用的通道电压参数
        public const int SHOW_PRESS_MV = 113;                                   //压力参数校准

        /// <summary>
        /// The code block 114 to 120 and the coefficient block 121 to 127 list their members in the
        /// same order. Each coefficient ID is its code ID plus 7; for example,
        /// SHOW_PARAM_FILTER_CODE 117 pairs with SHOW_PARAM_FILTER_COIEF 124. None of these
        /// fourteen IDs is in either predicate.
        /// </summary>
        public const int SHOW_PARAM_GAIN_CODE = 114;                                     //增益码
        public const int SHOW_PARAM_INTEGRAL_CODE = 115;                                 //积分码
        public const int SHOW_PARAM_INPUTMODE_CODE = 116;                                //输入模式码
        public const int SHOW_PARAM_FILTER_CODE = 117;                                   //滤波码
        public const int SHOW_PARAM_BRDGEVLT_CODE = 118;                                 //桥压码
        public const int SHOW_PARAM_CURRENTGAIN_CODE = 119;                              //电流增益码
        public const int SHOW_PARAM_SENSORSENSITIVE_CODE = 120;                          //传感器灵敏度码

        public const int SHOW_PARAM_GAIN_COIEF = 121;                                    //增益系数
        public const int SHOW_PARAM_INTEGRAL_COIEF = 122;                                //积分系数
        public const int SHOW_PARAM_INPUTMODE_COIEF = 123;                               //输入模式系数
        public const int SHOW_PARAM_FILTER_COIEF = 124;                                  //滤波系数
        public const int SHOW_PARAM_BRDGEVLT_COIEF = 125;                                //桥压系数
        public const int SHOW_PARAM_CURRENTGAIN_COIEF = 126;                             //电流增益系数
        public const int SHOW_PARAM_SENSORSENSITIVE_COIEF = 127;                         //传感器灵敏度系数

        /// <summary>
        /// Neither predicate accepts 128.
        /// </summary>
        public const int SHOW_PARAM_BALANCE_LOCK = 128;                                  //平衡锁定

        /// <summary>
        /// The generator IDs 129 to 131 are in neither predicate.
        /// </summary>
        public const int SHOW_GENERATOR_FEEDBACK = 129;                                  //信号发生器是否生成反馈标志           
        public const int SHOW_GENERATOR_REFVALUE = 130;                                  //信号发生器的电压参考值
        public const int SHOW_GENERATOR_REFRANGE = 131;                                  //信号发生器的参考电压范围，每个信号段存储正负范围

        /// <summary>
        /// IsCanModifyParam tests SHOW_ARM_A (132) alone, so SHOW_ARM_B (133) returns false.
        /// </summary>
        public const int SHOW_ARM_A = 132;                                               //桩数A
        public const int SHOW_ARM_B = 133;                                               //桩数B

        /// <summary>
        /// Of 134 to 137, only SHOW_MEA_DIR (135) appears in a predicate,
        /// IsAllowCombineGetSelectValue.
        /// </summary>
        public const int SHOW_MEA_ID = 134;                                              //检波输出数据类型
        public const int SHOW_MEA_DIR = 135;                                             //检波输出方向类型
        public const int SHOW_ATTEN_COIEF = 136;                                         //衰减系统
        public const int SHOW_FORCE_BINDCHN = 137;                                       //开窗应变的力绑定通道

        /// <summary>
        /// SHOW_USECOIEFEX_TYPE (138) is in both predicates, and SHOW_CHANNEL_SENSECOEFEX (139) is
        /// in IsCanModifyParam only.
        /// </summary>
        public const int SHOW_USECOIEFEX_TYPE = 138;                                     //通道灵敏度系数开关 
        public const int SHOW_CHANNEL_SENSECOEFEX = 139;                                 //通道高频灵敏度系数

        /// <summary>
        /// SHOW_CHANNEL_SAODIRECTION (141) is accepted by IsAllowCombineGetSelectValue, and 140 by
        /// neither predicate.
        /// </summary>
        public const int SHOW_CHANNEL_COIEFDETAIL = 140;                                 
        public const int SHOW_CHANNEL_SAODIRECTION = 141;

        public const int SHOW_CHANNEL_RENNELIA_UP = 142;                                    //通道是否为转速信息

        /// <summary>
        /// Neither predicate accepts 142, 143 or 144.
        /// </summary>
        public const int SHOW_CHANNEL_TEMPE_LEVEL = 143;                                 //温度电平（高低）
        public const int SHOW_CHANNEL_ALARM = 144;                                       //通道不使用触发集线盒报警器报警

        /// <summary>
        /// These ten IDs are consecutive, so index n maps to 145 + n; for example, 7 gives 152.
        /// Inserting a value inside this run would break that mapping. Neither predicate accepts
        /// any of them.
        /// </summary>
        public const int SHOW_CHANNEL_TEMPE_0COIEF = 145;                                //0温漂系数
        public const int SHOW_CHANNEL_TEMPE_1COIEF = 146;                                //1温漂系数
        public const int SHOW_CHANNEL_TEMPE_2COIEF = 147;                                //2温漂系数
        public const int SHOW_CHANNEL_TEMPE_3COIEF = 148;                                //3温漂系数
        public const int SHOW_CHANNEL_TEMPE_4COIEF = 149;                                //4温漂系数
        public const int SHOW_CHANNEL_TEMPE_5COIEF = 150;                                //5温漂系数
        public const int SHOW_CHANNEL_TEMPE_6COIEF = 151;                                //6温漂系数
        public const int SHOW_CHANNEL_TEMPE_7COIEF = 152;                                //7温漂系数
        public const int SHOW_CHANNEL_TEMPE_8COIEF = 153;                                //8温漂系数
        public const int SHOW_CHANNEL_TEMPE_9COIEF = 154;                                //9温漂系数

        /// <summary>
        /// IsCanModifyParam accepts 155, 156 and 158, but not SHOW_CHANNEL_STATIC_ZERO (157), which
        /// returns false.
        /// </summary>
        public const int SHOW_CHANNEL_STATIC_PULSE = 155;                                //静态电脉冲
        public const int SHOW_CHANNEL_STATIC_RATIO = 156;                                //静态电分辨率
        public const int SHOW_CHANNEL_STATIC_ZERO = 157;                                 //静态电归零
        public const int SHOW_CHANNEL_STATIC_SHOWMV = 158;                               //静态电电压模式 

        /// <summary>
        /// IsCanModifyParam accepts 159 by a single equality test.
        /// </summary>
        public const int SHOW_CHANNEL_ZEROVALUE = 159;                                        //通道归零值

        /// <summary>
        /// Ten consecutive IDs, again with index n at 160 + n; for example, 3 gives 163. Neither
        /// predicate accepts them.
        /// </summary>
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF0 = 160;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF1 = 161;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF2 = 162;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF3 = 163;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF4 = 164;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF5 = 165;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF6 = 166;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF7 = 167;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF8 = 168;                         //硬件计算共用系数
        public const int SHOW_CHANNEL_HARDWARECALC_COIEF9 = 169;                         //硬件计算共用系数

        /// <summary>
        /// Neither predicate accepts 170 or 171, nor the uncommented 172 to 174 below.
        /// </summary>
        public const int SHOW_ACQ_IEPEVOLTAGE = 170;                                     //极化电压试调特征矩阵
        public const int SHOW_ACQ_AEVOLTAGE = 171;                                       //音频电压试调特征矩阵

        public const int SHOW_TTC_WORD_ROW = 172;
        public const int SHOW_TTC_WORD_COL = 173;
        public const int SHOW_ACQ_FREQVLT = 174;

        /// <summary>
        /// IsCanModifyParam accepts 175 through its own equality test.
        /// </summary>
        public const int SHOW_RENNELIA_VALUE_TYPE = 175;                                          //显示转速数值类型（1-达到转速值的脉冲，2-每周脉冲数）
        /// <summary>
        /// IsCanModifyParam accepts 176, 177 and 178, each through its own equality test.
        /// </summary>
        public const int SHOW_CHANNEL_CORE_TYPE = 176;                                         //毫米波采集盒芯类型：滤波器芯，放大器芯，功率模块
        public const int SHOW_CHANNEL_DETAIL = 177;
        public const int SHOW_TEMP_ZERO_RESISTANCE = 178;                                     //零位电阻

        /// <summary>
        /// Neither predicate accepts 179 or 180.
        /// </summary>
        public const int SHOW_CAPACITOR_TYPE = 179;                                      //电容选择

        /// <summary>
        /// After 180 the numbering jumps to 193, and values 181 to 192 are not assigned in this
        /// class.
        /// </summary>
        public const int SHOW_CHANNEL_WARN_TIME = 180;                             //通道不使用触发通道报警时间


        /// <summary>
        /// The CAN message IDs 193 to 196 and the CAN signal IDs 197 to 206 are in neither
        /// predicate.
        /// </summary>
        public const int SHOW_CAN_MESSAGE_NAME = 193;                                    //CAN帧名称
        public const int SHOW_CAN_MESSAGE_ID = 194;                                      //CAN帧ID
        public const int SHOW_CAN_MESSAGE_FRAMETYPE = 195;                               //CAN帧启动协议
        public const int SHOW_CAN_MESSAGE_DLC = 196;                                     //CAN帧数据长度

        public const int SHOW_CAN_SIGNAL_NAME = 197;                                     //CAN信号名称
        public const int SHOW_CAN_SIGNAL_UNIT = 198;                                     //CAN信号单位
        public const int SHOW_CAN_SIGNAL_DATAFORMAT = 199;                               //CAN信号帧格式
        public const int SHOW_CAN_SIGNAL_DATATYPE = 200;                                 //CAN信号   
        public const int SHOW_CAN_SIGNAL_STARTPOS = 201;                                 //CAN信号起始位置
        public const int SHOW_CAN_SIGNAL_BITLENGTH = 202;                                //CAN信号位数
        public const int SHOW_CAN_SIGNAL_FACTOR = 203;                                   //CAN信号系数
        public const int SHOW_CAN_SIGNAL_OFFSET = 204;                                   //CAN信号偏移量
        public const int SHOW_CAN_SIGNAL_MAXIMUM = 205;                                  //CAN信号最大值
        public const int SHOW_CAN_SIGNAL_MINIMUM = 206;                                  //CAN信号最小值

        /// <summary>
        /// The counter IDs 207 to 209 are in neither predicate.
        /// </summary>
        public const int SHOW_COUNTER_SENSOR_TYPE = 207;                                 //传感器类型
        public const int SHOW_COUNTER_PULSE = 208;                                       //脉冲
        public const int SHOW_COUNTER_RATIO = 209;                                       //分辨率                                                                         

        /// <summary>
        /// IDs 210 to 212 and 214 are in neither predicate, and value 213 is skipped.
        /// </summary>
        public const int SHOW_PULSE_START_RESET = 210;                                   //启动重置
        public const int SHOW_METERAGE_UNIT = 211;                                        //里程单位

        public const int SHOW_PULSE_ZERO = 212;                                           //传感器归零值

        public const int SHOW_ALARM_VALUE = 214;                                          //报警值

        /// <summary>
        /// IsCanModifyParam accepts 215, 216 and 217. Of these, 217 is also in
        /// IsAllowCombineGetSelectValue, and 218 is in IsAllowCombineGetSelectValue only.
        /// </summary>
        public const int SHOW_COIEF_MODIFY = 215;  //修正系数

        public const int SHOW_SENSOR_INNER_R = 216;                                          //传感器内阻

        public const int SHOW_STRAIN_MATERIAL = 217;                                         //应变测量的材料

        public const int SHOW_AUDIO_CHANNELID = 218;                                            //绑定的声音通道

        /// <summary>
        /// IsCanModifyParam accepts 219, 220 and 222, and value 221 is skipped.
        /// </summary>
        public const int SHOW_SETUP_DETAIL = 219;                                                    //详细信息，存储生成逻辑
        public const int SHOW_SORT_DETAIL = 220;                                                         //分类详细信息
        public const int SHOW_MEA_COLOR = 222;                                               //测点色标
        //指令实时频率活频率比章节参数新增的通道参数
        public const int SHOW_RENNELIA_METER = 223; //车速
        /// <summary>
        /// IsCanModifyParam accepts 223 to 225, and none of them is combinable.
        /// </summary>
        public const int SHOW_RENNELIA_TRIGVALUE = 224; //启动触发转速
        public const int SHOW_RENNELIA_TRIGUSE = 225; //启动触发转速是否使用

        /// <summary>
        /// IsCanModifyParam accepts 226 and 227.
        /// </summary>
        public const int SHOW_STRAIN_METER = 226;    //栅径

        public const int SHOW_AMP_CUSTOM_A = 227;     //自定义系数A

        /// <summary>
        /// SHOW_LINK_TYPE (228) is in both predicates, SHOW_PT_LEAD (229) in IsCanModifyParam only,
        /// and SHOW_REPAIR_ID (230) in neither.
        /// </summary>
        public const int SHOW_LINK_TYPE = 228;        //连字方式

        public const int SHOW_PT_LEAD = 229;         //PT式布片导通性

        public const int SHOW_REPAIR_ID = 230;       //激励实时或多通道补偿通道


        #endregion

        /// <summary>
        /// Declared outside the region but numbered straight after it. Neither predicate accepts
        /// 231 or 232.
        /// </summary>
        public const int SHOW_AMP_GAIN = 231;     //放大器的增益

        //数采图标分类细节
        public const int SHOW_DATA_TYPE = 232;

        /// <summary>
        /// Numbering restarts at 500. IsCanModifyParam accepts SHOW_VLT_MV (500) but not SHOW_RS485
        /// (501).
        /// </summary>
        public const int SHOW_VLT_MV = 500;                                             //电压测量校正参数
        public const int SHOW_RS485 = 501;                                              //485子信道的对应的485串口参数号

        /// <summary>
        /// Neither predicate accepts 502 to 504.
        /// </summary>
        public const int SHOW_CUSTOM_CHNID = 502;                                           //自定义通道
        public const int SHOW_CUSTOM_A = 503;                                               //自定义系数
        public const int SHOW_CUSTOM_B = 504;

        /// <summary>
        /// IsCanModifyParam accepts 505 and 506, each through its own equality test.
        /// </summary>
        public const int SHOW_STRAIN_TEMP_COIEF = 505;                                     //应变温度漂移cb2cb3
        public const int SHOW_STRAIN_TEMP_ZERO = 506;                                      //应变温度漂移的零点cb1cb4

        #region 电化学通道参数
        /// <summary>
        /// The electrochemistry IDs 1000 to 1049 are contiguous. IsCanModifyParam covers 1000 to
        /// 1039 with a single inclusive range test, so any constant inserted at a value in that
        /// span becomes modifiable without being listed.
        /// </summary>
        public const int SHOW_ELECCHEM_EXPERIMENT_TYPE = 1000;                          //电化学实验类型
        public const int SHOW_ELECCHEM_ELECTRODE_TYPE = 1001;                           //电极类型
        public const int SHOW_ELECCHEM_ELECTROLYTIC_CELL_TYPE = 1002;                   //电解池类型
        public const int SHOW_ELECCHEM_POLARITY_TYPE = 1003;                            //极性
        public const int SHOW_ELECCHEM_REACTIVE_TYPE = 1004;                            //反应类型
        public const int SHOW_ELECCHEM_INITIAL_POTENTIAL = 1005;                        //电压-初始电位
        public const int SHOW_ELECCHEM_FINAL_POTENTIAL = 1006;                          //电压-终止电位
        public const int SHOW_ELECCHEM_VERTEX_POTENTIAL = 1007;                         //电压-顶点电位
        public const int SHOW_ELECCHEM_VALE_POTENTIAL = 1008;                           //电压-谷点电位
        public const int SHOW_ELECCHEM_WAVE_SCAN_DIRECTION = 1009;                      //扫描方向
        public const int SHOW_ELECCHEM_WAVE_SCAN_RATE = 1010;                           //扫描速度
        public const int SHOW_ELECCHEM_WAVE_SCAN_SEGMENT = 1011;                        //扫描段数
        public const int SHOW_ELECCHEM_WAVE_QUIET_TIME = 1012;                          //扫描静止时间
        public const int SHOW_ELECCHEM_WAVE_CYCLES = 1013;                              //循环周期
        public const int SHOW_ELECCHEM_HOLDTIME = 1014;                                 //保持时间
        public const int SHOW_ELECCHEM_ELECTROLYTIC_CELL_ONOFF = 1015;                  //电解池开关
        public const int SHOW_ELECCHEM_WAVE_TIME_ONE = 1016;                            //一次采集时间
        public const int SHOW_ELECCHEM_WAVE_TIME_CONTINUE = 1017;                       //持续时间
        public const int SHOW_ELECCHEM_WAVE_HIGH_STEP = 1018;                           //电压阶跃/阶梯高度
        public const int SHOW_ELECCHEM_WAVE_TIME_STEP = 1019;                           //阶梯时间
        public const int SHOW_ELECCHEM_WAVE_PLUS_STEP = 1020;                           //脉冲总段数
        public const int SHOW_ELECCHEM_WAVE_PLUS_TIME = 1021;                           //脉冲时间
        public const int SHOW_ELECCHEM_WAVE_PLUS_DEGREE = 1022;                         //脉冲宽度
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT1 = 1023;                          //脉冲起始电位
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT2 = 1024;                          //脉冲中间电位
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT3 = 1025;                          //脉冲幅度
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT4 = 1026;                          //脉冲终止电位
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT5 = 1027;                          //搁置底电位
        public const int SHOW_ELECCHEM_WAVE_PLUS_CONTINUE1 = 1028;                      //脉冲起始时间
        public const int SHOW_ELECCHEM_WAVE_PLUS_CONTINUE2 = 1029;                      //脉冲持续时间
        public const int SHOW_ELECCHEM_WAVE_PLUS_CONTINUE3 = 1030;                      //脉冲搁置时间
        public const int SHOW_ELECCHEM_WAVE_PLUS_CONTINUE4 = 1031;                      //脉冲终止时间
        public const int SHOW_ELECCHEM_WAVE_PLUS_CONTINUE5 = 1032;                      //搁置底时间
        public const int SHOW_ELECCHEM_WAVE_START_FREQ = 1033;                          //起始频率
        public const int SHOW_ELECCHEM_WAVE_END_FREQ = 1034;                            //终止频率
        public const int SHOW_ELECCHEM_WAVE_MV_FREQ = 1035;                             //测量频率
        public const int SHOW_ELECCHEM_WAVE_DC_TYPE = 1036;                             //直流类型
        public const int SHOW_ELECCHEM_WAVE_POINT_PER_DECADE = 1037;                    //记录点数/10年
        public const int SHOW_ELECCHEM_WAVE_SIGNAL_SOURCE_TYPE = 1038;                  //信号发生器
        public const int SHOW_ELECCHEM_OPEN_POTENTIAL = 1039;                           //电压-开路电位
        /// <summary>
        /// The voltage-type IDs 1040 to 1047 lie above the inclusive range test in
        /// IsCanModifyParam, so it returns false for them; for example, 1045 gives false.
        /// </summary>
        public const int SHOW_ELECCHEM_INITIAL_POTENTIAL_VSTYPE = 1040;                        //电压-初始电位电压类型
        public const int SHOW_ELECCHEM_FINAL_POTENTIAL_VSTYPE = 1041;                          //电压-终止电位电压类型
        public const int SHOW_ELECCHEM_VERTEX_POTENTIAL_VSTYPE = 1042;                         //电压-顶点电位电压类型
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT1_VSTYPE = 1043;                          //脉冲起始电位电压类型
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT2_VSTYPE = 1044;                          //脉冲中间电位电压类型
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT3_VSTYPE = 1045;                          //脉冲幅度电压类型
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT4_VSTYPE = 1046;                          //脉冲终止电位电压类型
        public const int SHOW_ELECCHEM_WAVE_PLUS_VOLT5_VSTYPE = 1047;                          //搁置底电位电压类型
        /// <summary>
        /// 1048 returns false from IsCanModifyParam, while 1049 returns true through a separate
        /// equality test.
        /// </summary>
        public const int SHOW_ELECCHEM_CIRCUIT_TYPE = 1048;                            //电化学测量电路类型
        public const int SHOW_ELECCHEM_CHANNEL_VERSION = 1049;                          //EIS通道类型
        #endregion

        #region PFI参数
        /// <summary>
        /// The PFI IDs 1200 to 1219 appear in neither predicate, so both return false for every one
        /// of them.
        /// </summary>
        public const int SHOW_PFI_GAIN = 1200;                                          //增益
        public const int SHOW_PFI_FSIN = 1201;                                          //输入满量程
        public const int SHOW_PFI_FSOUT = 1202;                                         //输出满量程
        public const int SHOW_PFI_SEN = 1203;                                           //传感器灵敏度
        public const int SHOW_PFI_REQ = 1204;                                           //内阻：被动传感器内阻选择
        public const int SHOW_PFI_ACT = 1205;                                           //内阻：主动传感器激励输入阻选择，1-高内阻，2-低内阻
        public const int SHOW_PFI_PRG = 1206;                                           //编程：传感器运行模式：正常或者编程
        public const int SHOW_PFI_POG = 1207;                                           //编程：编程模式：程控模式或脉冲模式
        public const int SHOW_PFI_EXC = 1208;                                           //编程：程控模式：读EEPROM，或者写EEPROM
        public const int SHOW_PFI_WIZARD_MODE = 1209;                                   //内阻：用调压方式，或者调功率方式
        public const int SHOW_PFI_CHG_CONV = 1210;                                      //工程量/电荷量输出切换选择
        public const int SHOW_PFI_FC = 1211;                                            //滤波器
        public const int SHOW_PFI_FTYPE = 1212;                                         //输入模式RS/SE
        public const int SHOW_PFI_BYP = 1213;                                           //输入可选旁路
        public const int SHOW_PFI_CPL = 1214;                                           //交直流耦合方式
        public const int SHOW_PFI_SUPORBALVALUE = 1215;                                 //自动平衡调零范围
        public const int SHOW_PFI_SUPORBALMODE = 1216;                                  //自动平衡调零方式
        public const int SHOW_PFI_SUPORBALRANGE = 1217;                                 //自动平衡调零范围.Exp:u-loop range

        public const int SHOW_PFI_CHARGERESET = 1218;                                   //输出是否电荷复位

        public const int SHOW_PFI_INPUTCONFIG = 1219;                                   //输入配置
        #endregion

        /// <summary>
        /// Returns true only for the 26 IDs listed across the three switches and false for every
        /// other int, including unknown values such as 0 or negatives. For example, 11
        /// (SHOW_CHANNEL_DOWNFREQ) gives true, while 10 (SHOW_CHANNEL_UPFREQ) and 5
        /// (SHOW_CHANNEL_FULLVALUE) give false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsAllowCombineGetSelectValue(int paramID)
        {
            // Every case in the three switches returns true, so their order and grouping do not
            // change the result. A new ID can go into any of them, provided no single switch lists
            // one value twice.
            switch (paramID)
            {
                case SHOW_CHANNEL_USE:                              //通道使用
                case SHOW_CHANNEL_MEASURETYPE:                      //测量参数类型
                case SHOW_CHANNEL_EU:                               //工程单位
                case SHOW_CHANNEL_INTEGRAL:                         //积分
                case SHOW_CHANNEL_DOWNFREQ:                         //下限频
                case SHOW_CHANNEL_ANTIFILTER:                       //通道抗混叠滤波
                case SHOW_TRIGGER_USE:                              //触发使用
                case SHOW_TRIGGER_VALUE:                            //触发值
                case SHOW_TRIGGER_MODE:                             //触发方式
                    return true;
            }

            switch (paramID)
            {
                case SHOW_STRAIN_SHOWTYPE:                          //应变显示
                case SHOW_PT_TYPE:                                  //应变PT类型
                case SHOW_THERMO_TYPE:                              //热电偶类型
                case SHOW_GENERATOR_WAVE_FORM:                      //信号发生器波形
                case SHOW_GENERATOR_WIDTHUNIT:                      //脉宽单位
                    {
                        return true;
                    }
            }

            switch (paramID)
            {
                case SHOW_MEASURE_METERAGE:                         //车载里程信息
                case SHOW_SOLATETYPE:
                case SHOW_FILTERTYPE:
                case SHOW_CAN_BAUDRATE:
                case SHOW_SENSOR_LEVEL:                             //压力传感器类型
                case SHOW_CHANNEL_HEAT_SENSORTYPE:                  //热电偶类型
                case SHOW_MEA_DIR:                                  //方向
                case SHOW_USECOIEFEX_TYPE:                          //通道灵敏度系数开关 
                case SHOW_CHANNEL_SAODIRECTION:
                case SHOW_STRAIN_MATERIAL:                          //应变测量材料
                case SHOW_AUDIO_CHANNELID:                          //绑定的声音通道
                case SHOW_LINK_TYPE:                                //连字方式
                    {
                        return true;
                    }
            }

            // Reached when no case matched.
            return false;
        }


        /// <summary>
        /// Scans lstShowParamInfo from index 0 and returns true at the first entry whose
        /// ShowParamID equals nParamID. It returns false when the list is empty or has no match.
        /// The list is only read, never changed, and the cost grows linearly with its length. A
        /// null list, or a null entry reached before a match, throws NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsExistEIDParamAndCheckParamID(HardChannel channel, List<ShowParamInfo> lstShowParamInfo, int nParamID)
        {
            for (int i = 0; i < lstShowParamInfo.Count; i++)
            {
                if (lstShowParamInfo[i].ShowParamID == nParamID)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Adds a ShowParamInfo to lstParam unless one with nParamID already exists, which keeps at
        /// most one entry per ID as long as every entry goes through this method. It returns true
        /// with info set to the new entry, or false with info null and the list unchanged. For
        /// example, with an entry for 7 already present, passing 7 gives false, and passing 8 gives
        /// true and one more entry.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CreateShowParamInfo(HardChannel channel, List<ShowParamInfo> lstParam, int nParamID, int showType, out ShowParamInfo info)
        {
            // The duplicate check runs before anything is built, so a repeated ID never consults
            // IniCfgQuery and never grows the list.
            if (IsExistEIDParamAndCheckParamID(channel, lstParam, nParamID))
            {
                // The out parameter must be assigned on every path, so the duplicate path sets it
                // to null. Callers must check the return value before using info.
                info = null;
                return false;
            }

            info = new ShowParamInfo();
            info.ShowParamID = nParamID;
            string sParamName;
            // The name is copied from whatever IniCfgQuery.GetParamName returns for the ID; this
            // method does not check it.
            IniCfgQuery.GetParamName(info.ShowParamID, out sParamName);
            info.ShowParamName = sParamName;
            info.ShowType = showType;
            // The list holds the same object that is returned through info, so later changes to
            // info are visible through the list.
            lstParam.Add(info);

            return true;
        }

        /// <summary>
        /// 此函数编码必须与ParamShowDefine内的函数数值完全同步
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsCanModifyParam(int nShowParamID)
        {
            // Each switch and equality test below returns true on a match, so the first hit ends
            // the method and the order of the tests does not affect the result. IDs matched by
            // none of them fall through to false; for example, 158 gives true and 157 gives false.
            // To make an ID modifiable, add it to any one test.
            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_CHANNEL_DESCRIPTION:      //通道描述
                case ParamShowDefine.SHOW_CHANNEL_USE:              //通道使用
                case ParamShowDefine.SHOW_CHANNEL_MEASURETYPE:      //测量参数类型
                case ParamShowDefine.SHOW_CHANNEL_SENSECOEF:        //灵敏度
                case ParamShowDefine.SHOW_CHANNEL_EU:               //工程单位
                case ParamShowDefine.SHOW_CHANNEL_INTEGRAL:         //积分
                case ParamShowDefine.SHOW_CHANNEL_INTEGRAL_UNIT:    //积分单位
                case ParamShowDefine.SHOW_CHANNEL_UPFREQ:           //上限频
                case ParamShowDefine.SHOW_CHANNEL_DOWNFREQ:         //下限频
                case ParamShowDefine.SHOW_CHANNEL_INPUTMODE:        //输入模式
                case ParamShowDefine.SHOW_CHANNEL_ANTIFILTER:       //通道抗混叠滤波
                    {
                        return true;
                    }
            }

            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_STRAIN_SHOWTYPE:          //应变显示
                case ParamShowDefine.SHOW_STRAIN_BRIDGETYPE:        //电桥类型
                case ParamShowDefine.SHOW_STRAIN_GAUGE:             //栅数
                case ParamShowDefine.SHOW_STRAIN_LEAD:              //导线制
                case ParamShowDefine.SHOW_STRAIN_SENSECOEF:         //灵敏度系数
                case ParamShowDefine.SHOW_STRAIN_POSION:            //泊松比
                case ParamShowDefine.SHOW_STRAIN_ELASTICITY:        //弹性模量
                case ParamShowDefine.SHOW_STRAIN_BRIDGEVOLTAGE:     //桥压
                case ParamShowDefine.SHOW_PT_TYPE:                  //应变PT类型
                    {
                        return true;
                    }
            }

            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_THERMO_TYPE:              //热电偶类型
                case ParamShowDefine.SHOW_THERMO_COOLTEMPERATURE:   //冷端温度
                    {
                        return true;
                    }
            }

            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_SPEED_PULSE:              //转速脉冲数
                case ParamShowDefine.SHOW_SPEED_RATIO:              //转速配比系数
                case ParamShowDefine.SHOW_SPEED_BASEVOLT:           //转速基准电压
                case ParamShowDefine.SHOW_MEASURE_METERAGE:         //车载里程信息
                case ParamShowDefine.SHOW_SOLATETYPE:               //隔离器
                case ParamShowDefine.SHOW_FILTERTYPE:               //滤波器
                case ParamShowDefine.SHOW_USECOIEF_TYPE:
                    {
                        return true;
                    }
            }

            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_PRESS_SLOPE:              //压力的压力计算参数
                case ParamShowDefine.SHOW_PRESS_INTERCEPT:
                case ParamShowDefine.SHOW_T_VLT:                    //温度传感器的温度计算参数
                case ParamShowDefine.SHOW_T_RESISTANCE:
                case ParamShowDefine.SHOW_T_RLEAD:
                    {
                        return true;
                    }
            }

            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_CHANNEL_TEMPHEAT_COOL:    //静态参数的冷端温度
                case ParamShowDefine.SHOW_CHN_NAME:                 //通道名称
                case ParamShowDefine.SHOW_CHN_DETAIL:
                case ParamShowDefine.SHOW_HEAT_MV:                  //热电偶参数标定使用的通道电压参数
                case ParamShowDefine.SHOW_PRESS_MV:                 //压力参数校准
                    return true;
            }

            // Only SHOW_ARM_A is accepted, and its neighbour SHOW_ARM_B (133) falls through to
            // false.
            if (nShowParamID == ParamShowDefine.SHOW_ARM_A)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_USECOIEFEX_TYPE || nShowParamID == ParamShowDefine.SHOW_CHANNEL_SENSECOEFEX)
                return true;

            // SHOW_CHANNEL_STATIC_ZERO (157) sits between these IDs but is not tested, so it
            // returns false.
            if (nShowParamID == ParamShowDefine.SHOW_CHANNEL_STATIC_PULSE || nShowParamID == ParamShowDefine.SHOW_CHANNEL_STATIC_RATIO
                || nShowParamID == ParamShowDefine.SHOW_CHANNEL_STATIC_SHOWMV)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_CHANNEL_ZEROVALUE)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_RENNELIA_VALUE_TYPE)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_CHANNEL_CORE_TYPE)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_CHANNEL_DETAIL)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_TEMP_ZERO_RESISTANCE)
                return true;

            switch (nShowParamID)
            {
                case ParamShowDefine.SHOW_COIEF_MODIFY:             //修正系数
                case ParamShowDefine.SHOW_SENSOR_INNER_R:           //传感器内阻
                case ParamShowDefine.SHOW_STRAIN_MATERIAL:          //应变测量材料
                case ParamShowDefine.SHOW_SETUP_DETAIL:             //描述信息，记录如何生成物理通道
                case ParamShowDefine.SHOW_SORT_DETAIL:              //分类详细
                case ParamShowDefine.SHOW_MEA_COLOR:                //测点色标
                case ParamShowDefine.SHOW_RENNELIA_METER:              //车速
                case ParamShowDefine.SHOW_RENNELIA_TRIGVALUE:          //启动触发转速
                case ParamShowDefine.SHOW_RENNELIA_TRIGUSE:            //启动触发转速是否使用
                case ParamShowDefine.SHOW_STRAIN_METER:             //栅径
                case ParamShowDefine.SHOW_AMP_CUSTOM_A:             //自定义系数A
                case ParamShowDefine.SHOW_LINK_TYPE:                //连字方式
                case ParamShowDefine.SHOW_PT_LEAD:                  //PT式布片导通性
                    {
                        return true;
                    }
            }

            // SHOW_RS485 (501) is not tested, so only 500 of the 500-range pair is modifiable.
            if (nShowParamID == ParamShowDefine.SHOW_VLT_MV)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_STRAIN_TEMP_COIEF)
                return true;

            if (nShowParamID == ParamShowDefine.SHOW_STRAIN_TEMP_ZERO)
                return true;

            //电化学实验参数（不含电压类型及电路类型）
            if (nShowParamID >= ParamShowDefine.SHOW_ELECCHEM_EXPERIMENT_TYPE && nShowParamID <= ParamShowDefine.SHOW_ELECCHEM_OPEN_POTENTIAL)
                return true;

            // The range test just above is inclusive from 1000 to 1039, which leaves 1040 to 1048
            // returning false. 1049 is therefore accepted by this separate test.
            if (nShowParamID == ParamShowDefine.SHOW_ELECCHEM_CHANNEL_VERSION)
                return true;

            // Every ID not matched above ends here, including all PFI IDs (1200 to 1219) and any
            // value outside the defined constants.
            return false;
        }
    }
}
