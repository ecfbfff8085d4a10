namespace Algorithm
{
    // Text ids of the acoustics views. The window names are those SoundCoefficientParam shows (8095, 8096); every
    // other number is chosen here (62803..62827): no file records them.

    public enum TypeOfText
    {
        M_POWER_SURFACE_TYPE5 = 62803,          // 三反射面
        M_POWER_SURFACE_TYPE14 = 62804,         // 螺旋路径
        M_ANALYSIS_ACOUSTICS_MATRIX = 62805,    // 声阵列(文件对话框标题)
        M_XML_FILTER_STRING = 62806,            // XML文件(*.xml)|*.xml
    }

    public enum RUNSTRINGINDEX
    {
        T_COL_TEST = 62807,                     // 测点
        T_COUNT = 62808,                        // 个
        MEASURE_AREA = 62809,                   // 测量面积
        RESULT_NOSIE_SIGNAL = 62810,            // 噪声信号
        T_BACKGROUND_NOISE = 62811,             // 背景噪声
        T_NONE = 62812,                         // 无
        T_SELECT_POINT_TEST_POINT_NAME_DEFAULT = 62813, // 测点名称
    }

    public enum LanguageManager
    {
        COLOR_SCORE_WINDOW_HANNING = 8095,
        COLOR_SCORE_WINDOW_RECTANGLE = 8096,
        COLOR_SCORE_AVE_LINEAR = 62814,
        COLOR_SCORE_INPUT_SUCESS = 62815,
        COLOR_SCORE_INSTANCE_ERROR = 62816,
        COLOR_SCORE_INSTRUMENT_CAL_INFO = 62817,
        COLOR_SCORE_OUTPUT_SUCESS = 62818,
        COLOR_SCORE_PROJECT_ERROR = 62819,
        COLOR_SCORE_SAMPLE_FREQ_DIFFERENT = 62820,
        COLOR_SCORE_START_END_FREQ_INVALID = 62821,
        COLOR_SCORE_SYSTEM_HC_INFO = 62822,
        COLOR_SCORE_UNABLE_CAL_INSTANCE = 62823,
        COMMON_BLOCK_SIZE = 62824,
        COMMON_NONE = 62825,
        COMMON_SAMPLING_RATE = 62826,
        COMMON_TXT = 62827,
    }
}

namespace TestDH
{
    /// <summary>
    /// 吸声系数的通道(变换)类型：Hv 为频响函数(TRANS_TYPE.FrequencyResponse)
    /// </summary>
    public enum ChannelType
    {
        CT_HvType = Algorithm.TRANS_TYPE.FrequencyResponse,
    }

    /// <summary>
    /// 吸声系数的标定方式：0 为直线(不用校准因子 Hc，SoundCoeffientView 只在标定方式非 0 时要 Hc)
    /// </summary>
    public enum DataType
    {
        DT_LineType = 0,
    }

    /// <summary>
    /// 吸声系数算法的类型(SoundCoefficientGroup.CreateDHAlgorithm 只为它建算法)
    /// </summary>
    public enum AlgorithmType
    {
        AT_CpbWeiSoundTSPAlg = 0, // chosen: no file records it
    }
}
