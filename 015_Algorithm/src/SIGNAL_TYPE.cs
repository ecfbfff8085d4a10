/*
 * Gives each kind of signal an integer type code: acquired channels, derived analyses, sound
 * results, buses and device inputs. The codes are compile-time constants, so switch statements and
 * comparisons elsewhere can use them directly. Several names are aliases that take the value of an
 * existing code rather than a new number. For example, E_SIGNAL_ONLY_ONE_BIT, SIGNAL_BINARY and
 * SIGNAL_TYPE_EXTRAIO all equal 55, so no comparison can tell them apart. The numbering has gaps,
 * and a small separate range sits at 805–807. IsOctaveSignal groups some of these codes into the
 * octave-band family.
 */
namespace Algorithm
{
    public class SIGNAL_TYPE
    {
        /// <summary>
        /// Every other code in the table is nonzero, so an int field left at its default of 0 reads
        /// as this invalid type.
        /// </summary>
        public const int SIGNAL_TYPE_INVALID = 0;                                                                       //无效的类型
        // Valrolor（Moog）触发所用的 IO 信号类别（144 ParamCommonControl）：单位/数字组/输出与已有类型同值，输出组为选定值（树中无记载）
        public const int E_SIGNAL_ONLY_ONE_BIT = SIGNAL_TYPE_IO;
        /// <summary>
        /// Resolves to 65 here and to 74 on the next line. Moving SIGNAL_TYPE_DIGITAL or
        /// SIGNAL_TYPE_OUTDATA moves these names with them.
        /// </summary>
        public const int E_SIGNAL_DIGITALGROUP = SIGNAL_TYPE_DIGITAL;
        public const int E_SIGNAL_OUTPUT = SIGNAL_TYPE_OUTDATA;
        /// <summary>
        /// 807 lies next to the 805/806 codes rather than in the main range, so any new code added
        /// near there has to avoid it.
        /// </summary>
        public const int E_SIGNAL_OUTPUTGROUP = 807;
        public const int SIGNAL_TYPE_TIME = 1;															            //时域信号源
        public const int SIGNAL_TYPE_VIR_TIME = 2;															                //虚拟通道时域信号源
        public const int SIGNAL_TYPE_STRAIN_FLOWER = 3;                                                                 //应变花计算几点
        public const int SIGNAL_TYPE_AVERAGE_TIME = 4;                                                                  //平均时域
        public const int SIGNAL_TYPE_REMEASURE_TIME = 5;                                                                 //重计算时域
        public const int SIGNAL_TYPE_INTEGRAL = 6;                                                                      //积分
        public const int SIGNAL_TYPE_DIFFERENTIAL = 7;                                                                  //微分
        public const int SIGNAL_TYPE_IMPERSONATE = 8;                                                                   //冒充
        public const int SIGNAL_TYPE_FILTER = 9;																		//滤波
		public const int SIGNAL_TYPE_SMOOTH = 10;																		//平滑
		public const int SIGNAL_TYPE_FFT = 11;																			//FFT
		public const int SIGNAL_TYPE_FFT_AVE = 12;																		//FFT中数据量没有达到预定值，需要补0；增加此类型，以相应调用平均类
		public const int SIGNAL_TYPE_ZOOM_FFT = 13;																		//ZOOMFFT
		public const int SIGNAL_TYPE_OCTAVE = 14;																		//倍频程
		public const int SIGNAL_TYPE_DENSITY = 15;																		//幅值密度
		public const int SIGNAL_TYPE_DENSITY_STAT = 16;                                                                 //幅值密度统计量
        public const int SIGNAL_TYPE_STAT= 17;                                                                          //统计量
        public const int SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE = 18;                                                    //旋转速度数值
        /// <summary>
        /// 20 and 21 are a pair that differ only in argument order (xy versus yx), so callers must
        /// pick the one that matches their ordering. Code 19 is unassigned.
        /// </summary>
        public const int SIGNAL_TYPE_CROSSCORRELATION1 = 20;															    //互相关(时域xy)
        public const int SIGNAL_TYPE_CROSSCORRELATION2 = 21;															    //互相依赖(时域yx)
        public const int SIGNAL_TYPE_CEP_FACT = 22;                                                                     //倒频谱(结果非复数)
        public const int SIGNAL_TYPE_CEP_DUPLICATE = 23;                                                                //复倒谱正
        public const int SIGNAL_TYPE_CEP_IDUPLICATE = 24;                                                               //复倒谱负
        public const int SIGNAL_TYPE_TRIG_TIME = 25;                                                                    //触发信号
        public const int SIGNAL_TYPE_TRANSFER = 26;                                                                     //传递函数
        public const int SIGNAL_TYPE_COHERENCE = 27;                                                                    //相关函数
        public const int SIGNAL_TYPE_PULSE = 28;                                                                        //脉冲
        public const int SIGNAL_TYPE_AVECOUNT=29;                                                                       //求均值计算的次数
        public const int SIGNAL_TYPE_TUNNEL = 30; //隧道信号标志
        public const int SIGNAL_TYPE_CABLE = 31; //光纤信号标志
        public const int SIGNAL_TYPE_CAN = 32; //CAN信号标志
        public const int SIGNAL_TYPE_GPS = 33; //GPS信号标志
        public const int SIGNAL_TYPE_SAOAMP = 34;                       //正弦扫描分析结果幅值
        public const int SIGNAL_TYPE_SAOFREQ = 35;                      //正弦扫描分析结果频率
        public const int SIGNAL_TYPE_SIGNAL_SOURCE = 36;                //外部导入信号
        public const int SIGNAL_TYPE_MATERIAL = 37;                     //材料参数模块
        public const int SIGNAL_TYPE_FULLCYCLE_TIME = 38;                     //全周期模块
        public const int SIGNAL_TYPE_ORDER_FFT = 39;                     //阶次谱fft
        public const int SIGNAL_TYPE_BODE = 40; //bode图
        /// <summary>
        /// 45 through 49 form a contiguous group sharing the SRS prefix. 41 to 44 are unassigned.
        /// </summary>
        public const int SIGNAL_TYPE_SRS_MAX=45;
        public const int SIGNAL_TYPE_SRS_POSITIVE=46;
        public const int SIGNAL_TYPE_SRS_NEGATIVE=47;
        public const int SIGNAL_TYPE_SRS_MAIN=48;
        public const int SIGNAL_TYPE_SRS_REMAIN=49;
        public const int SIGNAL_TYPE_RENNELIA_KEYPHASE = 50;//键相采样信号
        public const int SIGNAL_RAINFLOW=51;//雨流测试标志信号
        public const int SIGNAL_TYPE_PULSE_DIRECTION = 52;//脉冲计数方向信号
        public const int SIGNAL_TYPE_PULSE_COUNTER = 53;//脉冲计数信号
        public const int SIGNAL_TYPE_PULSE_POS = 54;//脉冲计位置信号
        /// <summary>
        /// Three aliases in this class resolve to 55: E_SIGNAL_ONLY_ONE_BIT, SIGNAL_BINARY and
        /// SIGNAL_TYPE_EXTRAIO. Changing this value changes all of them.
        /// </summary>
        public const int SIGNAL_TYPE_IO = 55;//开关量信号
        // 开关量/模拟量告警(166 ScaleCliqueChat)所读的名称：开关量即IO信号，模拟量即时域信号
        public const int SIGNAL_BINARY = SIGNAL_TYPE_IO;
        /// <summary>
        /// Equals 1, the plain time-domain code, so any check against SIGNAL_ANALOG also matches
        /// SIGNAL_TYPE_TIME.
        /// </summary>
        public const int SIGNAL_ANALOG = SIGNAL_TYPE_TIME;
        public const int SIGNAL_TYPE_VIDEO = 56;//视频信号
        public const int SIGNAL_TYPE_AUDIO = 57;//音频信号
        public const int SIGNAL_TYPE_HEATFLOW = 58;							//热通量信号
        public const int SIGNAL_TYPE_DISTORTION = 59;                       //失真度
        public const int SIGNAL_RAINFLOWRANGE=60;//雨流幅值范围信号
        public const int SIGNAL_RAINFLOWMEAN=61;//雨流均值信号
        public const int SIGNAL_TYPE_TRANSFER_AMP = 62;									    //传递函数信号(含幅、相)
        public const int SIGNAL_TYPE_TORQUE = 63;//扭矩信号标志
        public const int SIGNAL_TYPE_SHAFTPOWER = 64;//轴功率信号标志
        /// <summary>
        /// E_SIGNAL_DIGITALGROUP reads this value.
        /// </summary>
        public const int SIGNAL_TYPE_DIGITAL = 65;
        public const int SIGNAL_TYPE_EXTRAIO = SIGNAL_TYPE_IO;              //额外IO信号：所生成的即开关量信号(IOBaseSignal)
        public const int SIGNAL_TYPE_RAILWAY_RUN = 70;//铁路运转实时值
        /// <summary>
        /// E_SIGNAL_OUTPUT reads this value.
        /// </summary>
        public const int SIGNAL_TYPE_OUTDATA = 74;                          //输出
        public const int SIGNAL_TYPE_APS = 75;                              //APS信号
        public const int SIGNAL_TYPE_CPSD = 76;                             //CPSD信号
        public const int SIGNAL_TYPE_WIFI = 81;                          //预留WIFI信号 
        public const int SIGNAL_TYPE_REMAINSTRESS = 96;                         //剩余应力
        public const int SIGNAL_TYPE_FORCE_SIGNAL = 97;                    //预测缓冲信号标志
        public const int SIGNAL_TYPE_STRESSCOM_FIRST = 98;                //应力补偿1信号
        public const int SIGNAL_TYPE_STRESSCOM_SECOND = 99;                //应力补偿2信号
        public const int SIGNAL_TYPE_OCTAVE_SOUND = 100;                //音频模块中的倍频程信号标志
        public const int SIGNAL_TYPE_SOUNDPRESS_STAT = 101;					   //音压统计量
        public const int SIGNAL_TYPE_SOUNDSTRENG_STAT = 102;					//声强统计量
        public const int SIGNAL_TYPE_SOUNDQUALITY = 103;						//声品质
        public const int SIGNAL_TYPE_SOUNDMEASURE = 104;						//噪声测量A声级
        public const int SIGNAL_TYPE_ACUITY = 105;							    //响度
        public const int SIGNAL_TYPE_DN = 106;								    //烦恼度
        public const int SIGNAL_TYPE_SQ_D = 107;								//心理声品质
        public const int SIGNAL_TYPE_MEASURE_STAT = 108;						//A声级统计
        public const int SIGNAL_TYPE_ACUITY_STAT = 109;						    //响度统计
        public const int SIGNAL_TYPE_SOUNDMATRIX = 110;						    //噪声级分频率
        public const int SIGNAL_TYPE_THREEDIMSOUNDSTRONG = 111;				    //三维声强
        public const int SIGNAL_TYPE_SOUNDPOWER_OCT = 112;						//1/1倍频程声功率用分频统计量显示
        public const int SIGNAL_TYPE_BACKGROUND_BAYAWP = 113;					//背景声级<BAYAWP>
        public const int SIGNAL_TYPE_ENVIRON_COIEF_K2 = 114;					//环境修正系数K2
        public const int SIGNAL_TYPE_SOUNDPOWER_F = 115;						//A计权声功率及能量平均声功率级指标 
        public const int SIGNAL_TYPE_LANGUAGEDEFINITION = 116;					//语言清晰度
        public const int SIGNAL_SOUNDSTRENGTHMAP = SIGNAL_TYPE_THREEDIMSOUNDSTRONG;   //第三类声强图(ThirdStrengthMapSignal)：三维图与表格按111读它
        // 声学分析(006)文件所用的名称
        public const int SIGNAL_SOUNDOCT = SIGNAL_TYPE_OCTAVE_SOUND, 倍频程信号 = SIGNAL_TYPE_OCTAVE_SOUND;
        /// <summary>
        /// Two unrelated aliases share one declaration: the first equals 101 and the second equals
        /// 102.
        /// </summary>
        public const int 声压声级信号 = SIGNAL_TYPE_SOUNDPRESS_STAT, SIGNAL_SOUNDSTAT = SIGNAL_TYPE_SOUNDSTRENG_STAT;
        /// <summary>
        /// Shorter name for 114, so IsOctaveSignal also returns true for it.
        /// </summary>
        public const int SIGNAL_TYPE_ENVIRON_K2 = SIGNAL_TYPE_ENVIRON_COIEF_K2;
        /// <summary>
        /// The sound group ends at 116. Codes 117 through 130 are unassigned, and numbering resumes
        /// here at 131.
        /// </summary>
        public const int SIGNAL_TYPE_FOURIER = 131;							    //傅里叶分析
        public const int SIGNA_TYPE_ANALYSISDATA = 132;							//未知信号源
        public const int SIGNAL_TYPE_THREEDIRECTIONSTAT = 133;					//三维统计量信号
        public const int SIGNAL_TYPE_THREEDIRECTIONCOMPOSITION = 134;			//三维合成值
        public const int SIGNAL_TYPE_INERTANCE = 135;							//惯性矩源
        public const int SIGNAL_TYPE_PCBYBH = 136;							    //压电半实物估计源
        public const int SIGNAL_TYPE_PCBDIFFERENTIAL = 137;					    //压电微分源
        public const int SIGNAL_TYPE_CYCLE_COUNTER = 138;						//周期计数器
        public const int STRESSRING_SIGNAL_TYPE = 139;                          //应力环
        public const int PREDICTYEAR_SIGNAL_TYPE = 140;                         //预测年
        public const int LASTYEAR_SIGNAL_TYPE = 141;                            //剩余年
        public const int SIGNAL_TYPE_STATUS_LINE = 142;                       //状态线信号
        public const int SIGNAL_TYPE_PLUS = 143;                       //脉冲加减运算信号
        public const int SIGNAL_TYPE_OVERLIMIT = 144;                   //越下限（上限）统计个数统计量数据
        public const int SIGNAL_TYPE_PEAKVALUEFFTSIGNAL = 145;              //峰峰值谱时间信号
        public const int SIGNAL_TYPE_PEAKVALUESTATSIGNAL = 146;             //峰峰值谱统计量        //统计量数据显示专用
        public const int SIGNAL_TYPE_ALARM = 147;                           //报警
		public const int SIGNAL_TYPE_MIC = 148;								//麦克风
		public const int SIGNAL_TYPE_1553 = 149;							//1553
		public const int SIGNAL_TYPE_VALROLOR_IO = 150;							//VALROLOR_IO
		public const int SIGNAL_TYPE_SWEEPFREQF = 151;                      //扫正弦频率中心频率信号
		public const int SIGNAL_TYPE_SWEEPFREQW1 = 152;
		public const int SIGNAL_TYPE_SWEEPFREQW2 = 153;
		public const int SIGNAL_TYPE_SWEEPFREQV = 154;
		public const int SIGNAL_TYPE_SWEEPFREQP = 155;						//扫正弦频率相位信号
		public const int SIGNAL_TYPE_HP = 156;
		public const int SIGNAL_TYPE_OUT_STAT = 157;                         //输出统计量
		public const int SIGNAL_TYPE_FFTAVECOUNT = 158;						//平均次数（平均求均值谱）
		public const int SIGNAL_TYPE_SOUNDCOEFFICIENT_GS = 159;					    //环境修正系数Ｋ１修正前数据
		public const int SIGNAL_TYPE_SOUNDCOEFFICIENT_ZS = 160;					    //环境修正系数Ｋ１修正后数据
		public const int SIGNAL_TYPE_SOUNDCOEFFICIENT_A2 = 161;					    //环境修正系数Ｋ１修正后A2
		public const int SIGNAL_TYPE_SOUNDCOEFFICIENT_A1 = 162;					    //环境修正系数Ｋ１修正后A1
		public const int SIGNAL_TYPE_SOUNDCOEFFICIENT_HC = 163;					    //环境修正系数Ｋ１hc    
		public const int SIGNAL_TYPE_SHAKE_OCTAVE = 164;                           //1/3倍频程
		public const int SIGNAL_TYPE_SHAKE_TOTAL = 165;                            //总值
		public const int SIGNAL_TYPE_SHAKE_COMPREHENSIVE = 166;                    //综合
		public const int SIGNAL_TYPE_SHAKE_FEELING = 167;                          //1/3 
		public const int SIGNAL_TYPE_ENVELOPE_WAVE = 168;						//包络波形
		public const int SIGNAL_TYPE_ENVELOPE_LINE = 169;						//包络谱

		public const int SIGNAL_TYPE_FFTALARM = 170;						    //峰峰值故障告警
		public const int SIGNAL_TYPE_MOVEAVEFILTER = 171;						//移动平均滤波
		public const int SIGNAL_TYPE_FREQDOMAININTEGRAL = 172;					//频域积分_FFT
		public const int SIGNAL_TYPE_AESAVESET = 173;							//AE采样研究数据保存
		public const int SIGNAL_TYPE_RS422 = 174;								// RS422定义
		public const int SIGNAL_TYPE_SMOOTHFILTER = 175;                        //磁悬浮转子动平衡中离散谱计算
		/// <summary>
		/// 176 and SIGNAL_TYPE_ZOOM_FFT (13) both concern zoom FFT but are different values, so a
		/// check against one does not match the other. SIG_TYPE_ZOOM_FFT further down aliases 13,
		/// not 176.
		/// </summary>
		public const int SIGNAL_TYPE_ZOOMFFT = 176;								//CZT:chirp-Z transform 是一种任意细化技术可以在频域中实现局部放大

		public const int SIGNAL_TYPE_SPEED = 177;                               //峰值转速
		public const int SIGNAL_TYPE_MILEAGE = 178;                             //里程信号源
		public const int SIGNAL_TYPE_PWM = 179;									//PWM
		public const int SIGNAL_TYPE_INSTANT_DEG_S = 180;						//瞬时
		public const int SIGNAL_TYPE_AVERAGE_DEG_S = 181;						//稳态
		public const int SIGNAL_TYPE_TORQUE_DEG_S = 182;						// 扭振轴段
		public const int SIGNAL_TYPE_TORQUE_DEG = 183;
		public const int SIGNAL_TYPE_ORDER_CYCLE_FFT = 184;					// 阶次谱(定转速)
		public const int SIGNAL_TYPE_PULSE_SHAFTPOWER = 185;					// 脉冲法				
		public const int SIGNAL_TYPE_SHAFTPOWER_DIV = 186;					// 传递法				
		public const int SIGNAL_TYPE_YBData = 187;                              //预备数据信号，预备台用来传送预备数据
		/// <summary>
		/// 188 through 191 are unassigned. 172 and 192 are the standalone frequency-domain integral
		/// and differential codes, while 208 and 209 below are separate values for the FFT-combined
		/// forms.
		/// </summary>
		public const int SIGNAL_TYPE_FREQDOMAINDIFFERENTIAL = 192;              //频域微分
		public const int SIGNAL_TYPE_SHEARWAVESPEED = 193;						//剪切波速	
		public const int SIGNAL_TYPE_FLEXRAY = 194;                             //FLEXRAY 通道
		public const int SIGNAL_TYPE_SHEARWAVESPEED_AVE = 195;					//剪切波速平均值

		/// <summary>
		/// 196 through 198 are unassigned.
		/// </summary>
		public const int SIGNAL_TYPE_FREQCHARACTERSEND = 199;					//旋转机械故障频率特征

		public const int SIGNAL_TYPE_DATABASE = 200;                              //数据库源
        public const int SIGNAL_TYPE_FREQDATASCLEAR = 201;						//频谱数据清零
		public const int SIGNAL_TYPE_OCTAVE_STAT = 202;                          //OCTAVE_STAT
        public const int SIGNAL_TYPE_TORQUE_TRANS_RATE = 203;
        public const int SIGNAL_TYPE_KNOCKEDDOWN = 204; //油井摄像预览信号标志

        public const int SIGNAL_TYPE_PENYOUQI = 205;					//喷油器
        public const int SIGNAL_TYPE_PENYOUQI_AVE = 206;					//喷油器平均值
        public const int SIGNAL_TYPE_PENYOUQI_CYCLETIMES = 207;					//喷油器多工作循环次数周期
        /// <summary>
        /// Distinct from 172 even though both are frequency-domain integrals, so a type test must
        /// name the one it means.
        /// </summary>
        public const int SIGNAL_TYPE_FREQDOMAININTEGRAL_FFT = 208;              //频域积分 = FFT + 原信号 + 积分
        public const int SIGNAL_TYPE_FREQDOMAINDIFFAL_FFT = 209;              //频域微分 = FFT + 原信号 + 微分
		public const int SIGNAL_TYPE_FALL_FILTER = 210;                      //  跌落工况——滤波
        // the same codes under the names AnalysisMath's FFT and statistics read
        // (the statistics' time series is the speed signal its window offers, not a channel: its changes are not counted)
        public const int SIGNAL_TYPE_TIME_SERIAL = SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE;
        /// <summary>
        /// These four aliases resolve to 11, 12, 158 and 13 in that order. 158 is not next to the
        /// other three, so a range check over 11 to 13 would miss the average-count code.
        /// </summary>
        public const int SIG_TYPE_FFT = SIGNAL_TYPE_FFT;
        public const int SIG_TYPE_AVE_FFT = SIGNAL_TYPE_FFT_AVE;
        public const int SIG_TYPE_FFT_AVE_COUNT = SIGNAL_TYPE_FFTAVECOUNT;
        public const int SIG_TYPE_ZOOM_FFT = SIGNAL_TYPE_ZOOM_FFT;

		/// <summary>
		/// 805 and 806, together with 807 above, form a small range far past the main table. The
		/// largest main-range code is 210.
		/// </summary>
		public const int SIGNAL_TYPE_STOCKSOURCE = 805;							//股票源
		public const int SIGNAL_TYPE_STOCKMOVE = 806;							//股票移动平均源

        /// <summary>
        /// Returns true for eight codes: 14, 100, 112, 113, 114, 115, 161 and 164. It returns false
        /// for every other value, including 0. Because aliases share values, passing
        /// SIGNAL_SOUNDOCT, 倍频程信号 or SIGNAL_TYPE_ENVIRON_K2 also returns true.
        /// </summary>
        public static bool IsOctaveSignal(int signalType)
        {
            // Case labels must be distinct constant values, so listing an alias of a code already
            // present, such as SIGNAL_SOUNDOCT beside SIGNAL_TYPE_OCTAVE_SOUND, would not compile.
            switch (signalType)
            {
                case SIGNAL_TYPE_OCTAVE:
                    return true;
                case SIGNAL_TYPE_SOUNDCOEFFICIENT_A2:
                    return true;
                case SIGNAL_TYPE_SHAKE_OCTAVE:
                    return true;
                case SIGNAL_TYPE_OCTAVE_SOUND:
                    return true;
                // These four stacked labels, codes 112 to 115, fall through to one return. Adding
                // a code here keeps it in the same true branch.
                case SIGNAL_TYPE_SOUNDPOWER_OCT:
                case SIGNAL_TYPE_BACKGROUND_BAYAWP:
                case SIGNAL_TYPE_ENVIRON_COIEF_K2:
                case SIGNAL_TYPE_SOUNDPOWER_F:
                    return true;
                // Also covers integers that no constant in this class declares.
                default:
                    return false;
            }
        }
    }
}
