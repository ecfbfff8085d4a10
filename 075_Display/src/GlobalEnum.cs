/*
 * Shared enums and two small point structs used by the display charts for spectrum value types,
 * cursor modes, chart styles, axis and scale types, X calibration, statistic items and drawing
 * options. Each enum is backed by int, and most members take the previous value plus one. This
 * means their numbers depend on their position in the list. Several enums end with alias members
 * that reuse an existing value under another name, so two names can compare equal.
 */
namespace Display
{
    /// <summary>
    /// 谱图统计数据的类型
    /// </summary>
    public enum SPECTRUM_TYPE
    {
        /// <summary>
        /// Numbering starts at 0 and counts up by one, so SPECTRUM_TYPE_EU2 is 8,
        /// SPECTRUM_TYPE_NONE is 9 and SPECTRUM_TYPE_LEAKAGE_POWER is 23. Inserting a member shifts
        /// every later value.
        /// </summary>
        SPECTRUM_TYPE_EU,               // EU
        SPECTRUM_TYPE_EUrms,            // EUrms
        SPECTRUM_TYPE_EUEU,             // EU·EU
        SPECTRUM_TYPE_EUrmsEUrms,       // EUrms·EUrms
        SPECTRUM_TYPE_EUEUHZ,           // (EU·EU)/Hz
        SPECTRUM_TYPE_EUrmsEUrmsHZ,     // (EUrms·EUrms)/Hz
        SPECTRUM_TYPE_EURootHZ,         // EU/(Hz)^1/2

        SPECTRUM_TYPE_EUrmsRootHZ,      // EUrms/ (Hz)^1/2

        SPECTRUM_TYPE_EU2,
        /// <summary>
        /// Marks time-domain data, which has no spectrum type, and sits between the unit-based
        /// types (0 to 8) and the display kinds that follow.
        /// </summary>
        SPECTRUM_TYPE_NONE,             //无谱类型(时域)
        SPECTRUM_TYPE_MAG,              //幅值谱
        SPECTRUM_TYPE_MAG_DB,           //幅值谱(dB)
        SPECTRUM_TYPE_PHASE_RAD,        //相位谱(弧度)
        SPECTRUM_TYPE_PHASE_DEG,        //相位谱(度)
        SPECTRUM_TYPE_REAL,             //实部
        SPECTRUM_TYPE_IMAG,             //虚部
        SPECTRUM_TYPE_APPROX_POWER,     //近似功率谱
        SPECTRUM_TYPE_MAX,              //最大值谱
        SPECTRUM_TYPE_REFLECTION,       //反射系数
        SPECTRUM_TYPE_GROUP_DELAY,      //群延迟
        SPECTRUM_TYPE_C_NOISE,          //载波噪声
        SPECTRUM_TYPE_P_NOISE,          //相位噪声
        SPECTRUM_TYPE_D_NOISE,          //噪声密度
        SPECTRUM_TYPE_LEAKAGE_POWER,    //泄漏功率
        // 087的谱值类型名(m_nSpectrumType 0-8，次序同前九项)；其switch对各类型都不改值，配对为选定
        SPECTRUM_PEAK = SPECTRUM_TYPE_EU, SPECTRUM_RMS = SPECTRUM_TYPE_EUrms,
        /// <summary>
        /// Each alias pairs with one of the first nine members in the same order; for example
        /// SPECTRUM_POWERSPECTRUM equals SPECTRUM_TYPE_EUEUHZ (4). A switch cannot list both names
        /// of one value as case labels. ToString on a shared value may return either name.
        /// </summary>
        SPECTRUM_AUTOSPECTRUM_PEAK = SPECTRUM_TYPE_EUEU, SPECTRUM_AUTOSPECTRUM_RMS = SPECTRUM_TYPE_EUrmsEUrms,
        SPECTRUM_POWERSPECTRUM = SPECTRUM_TYPE_EUEUHZ, SPECTRUM_AUTOSPECTRUM = SPECTRUM_TYPE_EUrmsEUrmsHZ,
        SPECTRUM_PSEUDOVALUE = SPECTRUM_TYPE_EURootHZ, SPECTRUM_AUTOSPECTRUM_PSEUDOVALUE = SPECTRUM_TYPE_EUrmsRootHZ,
        SPECTRUM_CHANGELEVEL = SPECTRUM_TYPE_EU2
    }

    /// <summary>
    /// 谱图的状态
    /// </summary>
    public enum CURSOR_TYPE
    {
        /// <summary>
        /// Every value is set explicitly, from 0 up to CURSOR_WAIT at 21, so reordering these lines
        /// does not change any number.
        /// </summary>
        CURSOR_TYPE_NONE = 0,
        CURSOR_TYPE_SINGLE = 1,
        CURSOR_TYPE_DOUBLE = 2,
        /// <summary>
        /// CURSOR_TYPE_DBL is a separate mode with value 3, not the same as CURSOR_TYPE_DOUBLE (2).
        /// </summary>
        CURSOR_TYPE_DBL = 3,
        CURSOR_TYPE_FOUR = 4,
        CURSOR_TYPE_PEAK = 5,
        CURSOR_TYPE_PEAK_NEGATIVE = 6,      //峰值负
        CURSOR_TYPE_SIDEFREQ = 7,           //边频带
        CURSOR_TYPE_BANDWIDTH = 8,          //带宽
        CURSOR_TYPE_THREE = 9,              //3光标
        CURSOR_TYPE_HARMONIC = 10,          //谐波光标
        CURSOR_TYPE_CROSS = 11,             //十字光标
        CURSOR_TYPE_BODE = 12,              //波德图光标
        CURSOR_TYPE_DELTA_X = 13,           //X差值光标
        CURSOR_TYPE_DELTA_Y = 14,           //Y差值光标
        CURSOR_TYPE_LABEL = 15,             //标签光标
        CURSOR_TYPE_EVENT_MARK = 16,        //事件标记光标
        CURSOR_TYPE_TIME = 17,              //时间光标
        CURSOR_TYPE_POWER = 18,             //功率光标
        CURSOR_TYPE_THD = 19,               //谐波失真光标
        CURSOR_TYPE_AREA = 20,              //面积光标
        /// <summary>
        /// A new mode needs the next free number, 22, because every value below it is already
        /// taken.
        /// </summary>
        CURSOR_WAIT = 21,                   //等待(106 LoadingChat加信号时设置；值为选定)
        /// <summary>
        /// CURSOR_NORMAL, C_NONE, PREVIEW_MODE_NO and CURSOR_NONE_ENABLE all equal 0, so each
        /// compares equal to CURSOR_TYPE_NONE.
        /// </summary>
        CURSOR_NORMAL = CURSOR_TYPE_NONE,   //无光标(214所用的名称)
        eCUR_Y = CURSOR_TYPE_DELTA_Y,       //Y光标(214所用的名称)
        CURSOR_TIME = CURSOR_TYPE_TIME,     //时间光标(098 霍普金森所用的名称)
        C_NONE = CURSOR_TYPE_NONE,          //(098)
        PREVIEW_MODE_NO = CURSOR_TYPE_NONE, //预览图不显示光标(098)
        C_DOUBLE = CURSOR_TYPE_DOUBLE,      //(098)
        CURSOR_NONE_ENABLE = CURSOR_TYPE_NONE, //无光标(107 设备状态图的波形窗口)
        /// <summary>
        /// CURSOR_TYPE_LEFTMOVE and MULTI_CURSOR both equal 2, so code cannot tell them apart from
        /// CURSOR_TYPE_DOUBLE by value.
        /// </summary>
        CURSOR_TYPE_LEFTMOVE = CURSOR_TYPE_DOUBLE, //双光标移左光标(098)
        MULTI_CURSOR = CURSOR_TYPE_DOUBLE,  //加线后及导出时的双光标(087；088同处为2)
        LOC_PER = CURSOR_TYPE_SINGLE,       //数值表下方曲线的光标(105；185同处为单光标)
    }

    public enum CHART_STYLE
    {
        DEFAULT = 0,
        BLACK,
        WHITE,
        CUSTOM,
        /// <summary>
        /// Takes 4 by following CUSTOM (3).
        /// </summary>
        CS_XYT,     //054 标定波形图所用(值为选定，无文件记载；无风格节点，SetStyle只记下风格)
    }

    public enum AXIS_X_TYPE
    {
        /// <summary>
        /// Values run from 0 to 3 in order; AXIS_XTYPE_LOG is 1.
        /// </summary>
        AXIS_XTYPE_LIN = 0,         //线性
        AXIS_XTYPE_LOG,             //对数
        AXIS_XTYPE_NYQUIST,         //奈奎斯特图
        AXIS_XTYPE_CYCLE            //周期
    }

    public enum AXIS_Y_TYPE
    {
        /// <summary>
        /// Values run from 0 (linear) to 8 (IQ) in the order listed.
        /// </summary>
        AXIS_YTYPE_LIN = 0,         //线性
        AXIS_YTYPE_LOG,             //对数
        AXIS_YTYPE_DB,              //波德图
        AXIS_YTYPE_PERCENT,         //百分比
        AXIS_YTYPE_MANT,            //科学计数
        AXIS_YTYPE_LIN_NORM,        //归一化线性
        AXIS_YTYPE_OCTAVE,          //倍频程声级
        AXIS_YTYPE_PHASE,           //相位
        AXIS_YTYPE_IQ               //IQ
    }

    public enum SCALE_TYPE
    {
        SCALE_TYPE_DEFAULT = 0,     //默认显示
        SCALE_TYPE_AUTO,            //自动刻度
        SCALE_TYPE_FIXED,           //固定刻度
        SCALE_TYPE_ANNULAR,         //环形刻度
        CHART_SCALE_DEVIATION,      //偏差刻度
        /// <summary>
        /// BOTH_LOGARITHM is 5 and ST_Y_FULLSCALE is 6, both placed after CHART_SCALE_DEVIATION (4)
        /// so that the earlier values keep their numbers.
        /// </summary>
        BOTH_LOGARITHM,             //XY同时对数显示（144 材料 S-N 曲线用，取值接在末尾）
        ST_Y_FULLSCALE,             //Y轴满量程(054 标定波形图；值为选定，无文件记载，接在末尾)
        /// <summary>
        /// Every alias below is given an explicit value. A new member placed after them with no
        /// initializer would be numbered one past the last alias, and could then equal an existing
        /// member.
        /// </summary>
        SCALE_YT_TYPE = SCALE_TYPE_AUTO, //Y轴随数据自动刻度(013 疲劳分析预览)
        SCALE_TABLE = SCALE_TYPE_AUTO,   //随每次拟合的曲线自动刻度(004 幅值图预览)
        SCALE_ORIGIN = SCALE_TYPE_DEFAULT, //按原图刻度(098 霍普金森所用的名称)
        SCALE_CENTRE = SCALE_TYPE_AUTO,    //随所选信号自动刻度(098)
        ALL_VER_HOR = SCALE_TYPE_AUTO,     //横纵整体自动刻度(098)
        SCALE_TYPE_CURVE = SCALE_TYPE_AUTO, //随曲线自动刻度(098)
        A_COEF = SCALE_TYPE_AUTO,          //自动刻度(035 动平衡)
        EMD = SCALE_TYPE_AUTO,             //FFT线的Y轴(087；088 FFTAgent同处为SCALE_TYPE_AUTO)
        /// <summary>
        /// SCALE_DB takes the numeric value of AXIS_XTYPE_LOG, which is 1, so it compares equal to
        /// SCALE_TYPE_AUTO and to the other auto-scale aliases.
        /// </summary>
        SCALE_DB = AXIS_X_TYPE.AXIS_XTYPE_LOG, //087由X轴类型查询(QUERY_ID.OPERATE_QUERY_XTYPE)读到的对数轴(同088)
        SCALE_LINER = SCALE_TYPE_AUTO, LINE_SCALE = SCALE_TYPE_AUTO, E_XSCALE_DATA = SCALE_TYPE_AUTO, //随数据自动刻度(114 模态分析所用的名称，同115处的SCALE_TYPE_AUTO)
    }

    /// <summary>
    /// 关联坐标轴(Command.COMMAND_EN.CMD_RELATED_AXIS)的轴(013 疲劳分析预览)
    /// </summary>
    public enum SCALE_XY_TYPE
    {
        /// <summary>
        /// Names which axis a related-axis command applies to: 0 for X, 1 for Y.
        /// </summary>
        SCALE_X_TYPE = 0,
        SCALE_Y_TYPE = 1,
    }

    public enum CAL_TYPE_X
    {
        /// <summary>
        /// Counts up from 0 by one, so CAL_TYPE_X_THD is 17 and eCalX_Fmax follows at 18, up to
        /// eCalX_BandRatio_Dif at 23.
        /// </summary>
        CAL_TYPE_X_NONE = 0,
        CAL_TYPE_X_TIME_RELATIVELY,
        CAL_TYPE_X_TIME_ABSOLUTE,
        CAL_TYPE_X_TIME_GPS,
        CAL_TYPE_X_TIME_COMPUTER,
        CAL_TYPE_X_DEG,
        CAL_TYPE_X_FREQUENCY,       //频率
        CAL_TYPE_X_ORDER,           //阶次
        CAL_TYPE_X_PELS,            //按像素
        CAL_TYPE_X_TIB,             //TIB速度
        CAL_TYPE_X_RPM,             //转速
        CAL_TYPE_X_COUNTER,         //计数
        CAL_TYPE_X_FUND_FREQ,       //基波频率
        CAL_TYPE_X_FUND_AMPLITUDE,  //基波幅值
        CAL_TYPE_X_HARM_AMPLITUDE,  //谐波幅值
        CAL_TYPE_X_SNR,             //信噪比
        CAL_TYPE_X_NOISE,           //噪声
        CAL_TYPE_X_THD,             //总谐波失真
        eCalX_Fmax,                 //按分析频率
        eCalX_FmaxLine,             //按分析频率(谱线)
        eCalX_Line,                 //按谱线
        eCalX_ExpSeq,               //指数序列
        eCalX_BandRatio,            //频带比
        eCalX_BandRatio_Dif         //频带比(差)
    }

    public enum STAT_ITEM
    {
        /// <summary>
        /// Counts up from 0 by one, so STAT_ITEM_SZE is 12, STAT_ITEM_SINAD is 21 and
        /// STAT_TTEM_TWOSTAT is 24. Inserting an item shifts every later index.
        /// </summary>
        STAT_ITEM_MAX = 0,                     //最大值
        STAT_ITEM_MIN,                         //最小值
        STAT_ITEM_AVE,                         //平均值
        STAT_ITEM_VIR,                         //均方根值
        STAT_ITEM_VIR1,                        //峰值因数
        STAT_ITEM_PSP,
        STAT_ITEM_CREST,                       //峰稳度
        STAT_ITEM_FORM,                        //波形因数
        STAT_ITEM_PULSE,                       //脉冲因数
        STAT_ITEM_CLF,                         //裕度因数
        STAT_ITEM_SKEWNESS,                    //偏度因数
        STAT_ITEM_KURTOSIS,                    //峭度因数
        STAT_ITEM_SZE,
        STAT_ITEM_TOTAL_VALUE,                 //总值
        STAT_ITEM_SLOPE,                       //斜率
        STAT_ITEM_AREA,                        //面积
        STAT_ITEM_COMPOSE_STRESS,              //综合应力
        STAT_ITEM_OFFSETCOIEF,                 //偏移系数
        STAT_ITEM_SAMEAVE1,                    //1频段对齐均值
        STAT_ITEM_SAMEAVE2,                    //2频段对齐均值
        STAT_ITEM_SAMEAVE3,                    //3频段对齐均值
        STAT_ITEM_SINAD,                       //信纳比
        STAT_ITEM_SPEED,                       //接近速度
        STAT_ITEM_SOUND,                       //接近加速度
        STAT_TTEM_TWOSTAT                      //断电稳态值
    }

    public enum AXISX_FORMAT_TYPE
    {
        /// <summary>
        /// FULLTIME is 0 and SECOND is 1; the two numeric formats follow as 2 and 3.
        /// </summary>
        FULLTIME = 0,                       //全时间
        SECOND,                             //秒
        AXISX_FORMAT_TYPE_NORMAL,           //常规数值
        AXISX_FORMAT_TYPE_SCIENCE           //科学计数
    }

    public enum SHARP_TYPR
    {
        /// <summary>
        /// Non (0) means no shape is drawn, and the four shapes take 1 to 4.
        /// </summary>
        Non = 0,                            //无图形
        ROTUNDITY,                          //圆度
        RECTANGLE,                          //矩形
        TRIANGLE,                           //三角形
        STAR,                               //星形
    }

    public enum SHARP_RENDERTYPE
    {
        /// <summary>
        /// Chooses whether a shape is drawn as an outline (0) or filled (1).
        /// </summary>
        Boder = 0,                          //带边框图形
        Fill                                //填充图形
    }

    public enum VALUE_TYPE
    {
        /// <summary>
        /// Values run from 0 to 3: peak, peak-to-peak, RMS and average.
        /// </summary>
        PEAK_VALUE = 0,                     //峰值
        PP_VALUE,                           //峰峰值
        RMS_VALUE,                          //有效值
        AVE_VALUE                           //平均值
    }

    public enum XY_DRAWTYPE
    {
        /// <summary>
        /// GENERAL is 0 and POINT is 3, with the increasing and decreasing modes at 1 and 2 in
        /// between.
        /// </summary>
        GENERAL = 0,                        //常规
        INCREASE,                           //递增
        DESCENDING,                         //递减
        POINT,                              //点
    }

    public enum SIGNAL_CAL_TYPE
    {
        /// <summary>
        /// Counts up from 0, so CAL_TYPE_Y_SPECTRUM is 6 and CAL_TYPE_Y_VAR is 11.
        /// </summary>
        CAL_TYPE_Y_MAGNITUDE = 0,           //幅值
        CAL_TYPE_Y_REAL,                    //实部
        CAL_TYPE_Y_IMAGINARY,               //虚部
        CAL_TYPE_Y_PHASE,                   //相位
        CAL_TYPE_Y_UNWRAPPHASE,             //非包角相位
        CAL_TYPE_Y_COMPLEX,                 //复数
        CAL_TYPE_Y_SPECTRUM,                //谱
        CAL_TYPE_Y_INTEG_POS,               //正积分
        CAL_TYPE_Y_INTEG_NEG,               //负积分
        CAL_TYPE_Y_FIR_MAG,                 //FIR幅值
        CAL_TYPE_Y_TORSION_TIME,            //扭振时间
        CAL_TYPE_Y_VAR,                     //方差
        /// <summary>
        /// SIGNAL_CAL_MEAN and SCT_CAL_2FFT equal 0, SIGNAL_CAL_RMS and SCT_CAL_REFFT equal 1, and
        /// SCT_CAL_IMFFT equals 2. Each therefore compares equal to the magnitude, real or
        /// imaginary member with the same value.
        /// </summary>
        SIGNAL_CAL_MEAN = CAL_TYPE_Y_MAGNITUDE, //阶次信号取均值(159 记录仪所用的名称；查询17答0)
        SIGNAL_CAL_RMS = CAL_TYPE_Y_REAL,       //阶次信号取有效值(159 记录仪所用的名称；查询17答1，非0按常规线画)
        SCT_CAL_2FFT = CAL_TYPE_Y_MAGNITUDE, SCT_CAL_REFFT = CAL_TYPE_Y_REAL, SCT_CAL_IMFFT = CAL_TYPE_Y_IMAGINARY, //114 模态分析所用的名称
    }

    /// <summary>
    /// A reference point for a spectrum curve, with its double-precision x and y and two
    /// single-precision levels for the upper and lower bands.
    /// </summary>
    public struct RefSpec
    {
        public double x;                //x值
        public double y;                //y值
        public float fltUpLevel;        //参考上带冲击值
        public float fltLowLevel;       //参考下带冲击值
    }

    /// <summary>
    /// A plain point that holds a double-precision x and y with no other data.
    /// </summary>
    public struct DbPOS
    {
        public double x;
        public double y;
    }
}
