using Algorithm;

namespace Display
{
    /// <summary>
    /// FFT算法图(FFTAlgorithmControl)发给图表的命令号与查询号：取OPERATE_ID、QUERY_ID中同义项的值，
    /// 与其孪生件频谱图(088 FFTControl)在同一处所发的号相同
    /// </summary>
    internal enum COMMANDLIST
    {
        // 命令(OPERATE_ID)
        MOVE = OPERATE_ID.OPERATE_VIEW_RESIZE,                          //图表区域改变(Rectangle)
        ADDLINE = OPERATE_ID.OPERATE_ADD_LINE,                          //加一条线(AddLineInfo)
        ADDLINEEX = OPERATE_ID.OPERATE_PROCESS_MORELINE,                //批量加、删线(List<AddLineInfo>, bAdd)
        FINDLINEINGROUP = OPERATE_ID.OPERATE_DELETE_LINE_EX,            //已在图中的线再选时去掉(SignalInfo)
        REMOVELINE = OPERATE_ID.OPERATE_DELETE_LINE_EX,                 //删去源信号的线(SignalInfo)
        EX_RESET_AVG = OPERATE_ID.OPERATE_GET_ORIGIN_DATA,              //重取各线数据
        EX_RESET_ALL = OPERATE_ID.OPERATE_CREATE_MODULE,                //删线后重建
        RESET_ALL_INFO = OPERATE_ID.OPERATE_UPDATE_INFO,                //更新线的信息
        EX_REDRAW = OPERATE_ID.OPERATE_CHANGE_BLOCK_INDEX,              //重算后按块重画
        RECAL_AND_REDRAW = OPERATE_ID.OPERATE_KEY_DOWNUP,               //上下键换选的信号(List<Signal>)
        RESET_CHAT_LINE = OPERATE_ID.OPERATE_SERIALNUMBER_CHANGE,       //线的源信号序列号改名
        SET_COORDY_INFO = OPERATE_ID.OPERATE_COORDINATE_EDIT_Y_MAXMIN,  //Y轴最小、最大值
        SET_COORDX_INFO_DB = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, //X轴最小、最大值
        MENU_TO_RGB = 5,                                                //导出菜单中存为图片的输出类型(同088)

        // 查询(QUERY_ID)
        GET_ALL_LINES = QUERY_ID.OPERATE_QUERY_SOURCESIGNAL,            //各线的源信号(List<SignalInfo>)
        FINDLINEINFO = QUERY_ID.OPERATE_QUERY_LINE_SOURCE,              //当前线的源信号(SignalInfo)
        GET_COORDY_INFO = QUERY_ID.OPERATE_QUERY_YMAXMIN,
        GET_COORDX_INFO = QUERY_ID.OPERATE_QUERY_XMAXMIN,
        GET_SCALE_TYPE = QUERY_ID.OPERATE_QUERY_XTYPE,                  //X轴类型(AXIS_X_TYPE)
        GET_SAMPLE_MODE = QUERY_ID.OPERATE_QUERY_ALLINE_EXISTDATA,      //各线是否都有数据(同088)
        GET_CURSOR_TYPE = QUERY_ID.OPERATE_QUERY_CURSORTYPE,
        GET_CURSOR = QUERY_ID.OPERATE_GET_CURSORVALUE,
        QUERY_V_R = QUERY_ID.OPERATE_QUERY_POSITION,                    //当前线的位置(Position)
        QUERY_PREC = QUERY_ID.OPERATE_QUERY_Y_DIGITS,                   //Y的小数位数
        QUERY_LINES = QUERY_ID.OPERATE_QUERY_SIMULATESIGNAL,            //各线当前数据做成的信号(List<Signal>)
    }

    /// <summary>
    /// 右键菜单中光标类型、统计信息、导出三项的号(各图所用的10003-10005)
    /// </summary>
    internal enum MENUOPTION
    {
        CURSOR_TYPE = 10003,
        STAT_INFO = 10004,
        EXPORT_SETTING = 10005,
    }
}

namespace Algorithm
{
    /// <summary>
    /// 本件的FFT信号类型：AnalysisInterface与AnalysisMath各有一个Algorithm.SignalType，本件内用此类
    /// </summary>
    internal static class SignalType
    {
        public const int FFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT;
        public const int AVERGAEFFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT_AVE;
    }
}

namespace ViewControl
{
    /// <summary>
    /// FFT算法的输出信号类型
    /// </summary>
    internal static class SIGNAL_CONSTANT
    {
        public const int FFT_SIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_FFT;
        public const int AVERAGEFFT_SIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_FFT_AVE;
    }

    /// <summary>
    /// FFT结果类型(FFTAttri.m_nType)：幅值
    /// </summary>
    internal static class FFTPARAM_CONSTANT
    {
        public const int GEZHI_FFT_AMP = Algorithm.FFT_SEL.AMP_POS;
    }

    /// <summary>
    /// 谱值类型(FFTAlgParam.m_nSpectrumType)，即Spectrum.CalSpectrum所换算的单位
    /// </summary>
    internal static class SPECTRUM_CONSTANT
    {
        public const int PK_AMPLITUDE = Spectrum.SPECTRUM_TYPE_EU;
        public const int RMS_AMPLITUDE = Spectrum.SPECTRUM_TYPE_EUrms;
        public const int PK_POWER_SPECTRUM = Spectrum.SPECTRUM_TYPE_EUEU;
        public const int RMS_POWER_SPECTRUM = Spectrum.SPECTRUM_TYPE_EUrmsEUrms;
        public const int PK_PSD = Spectrum.SPECTRUM_TYPE_EUEUHZ;
        public const int RMS_PSD = Spectrum.SPECTRUM_TYPE_EUrmsEUrmsHZ;
        public const int PK_AMP_DIV_SQRT_FREQ = Spectrum.SPECTRUM_TYPE_EURootHZ;
        public const int RMS_AMP_DIV_SQRT_FREQ = Spectrum.SPECTRUM_TYPE_EUrmsRootHZ;
        public const int WEIGHTED_PK_POWER_SPECTRUM = Spectrum.SPECTRUM_TYPE_EU2;
    }
}
