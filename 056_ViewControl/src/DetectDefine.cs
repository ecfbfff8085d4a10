// The command, query, text and constant names this plug-in's files use and no file holds, written
// from their callers. Where a chart or the view base already sends or answers a number for the same
// job, the name points at that number; numbers chosen here where no file records one are marked.
using Display;
using Algorithm;

namespace ObdeVio
{
    /// <summary>
    /// 图表接收的操作号(DetectChat.ReceiveOperateID)：加线、删线、多线同 BaseControl 发出的 XMsgCmd
    /// </summary>
    public enum DHOperateID
    {
        EDHOpID_AddLine = OPERATE_ID.OPERATE_ADD_LINE,                //wParam Signal, lParam 记录序列号
        EDHOpID_RemoveLine = OPERATE_ID.OPERATE_DELETE_LINE,          //wParam Signal
        EDHOpID_ChangeSignal = OPERATE_ID.OPERATE_PROCESS_MORELINE,   //wParam Dictionary<Signal,string>, lParam 是否加入
        EDHOpID_ParamChange = OPERATE_ID.OPERATE_UPDATE_INFO,
        EDHOpID_Draw = OPERATE_ID.OPERATE_REFRESH_CHAT,
        EDHOpID_BeginSampleDbClick = OPERATE_ID.OPERATE_CHAT_RESET,
    }

    /// <summary>
    /// 图表回答的查询号(DetectChat.Query)
    /// </summary>
    public enum DHQueryCmdID
    {
        EDHQCmdID_HaveSignalInfo = QUERY_ID.OPERATE_QUERY_SIGNAL,     //同 CommonControl 的 ID_VIEW_QUERY_SIGNALINFOLIST，答 List<SignalInfo>
        EDHQCmdID_ViewControlType = 5601,                             //chosen: no file records it
    }
}

namespace Algorithm
{
    public class ExportDataDefine
    {
        public class OutputType
        {
            /// <summary>
            /// 导出类型：图片导出走 ExportParam 的图片(位图)导出
            /// </summary>
            public enum ExportType
            {
                WMF = ExportParam.EXPORT_BMP,
            }
        }
    }
}

namespace ViewControl
{
    /// <summary>
    /// 发给曲线图表(CommonPreview 的图表)和本视图图表的命令与查询号
    /// </summary>
    public enum EventCmd
    {
        CMD_EnableMoveCursor = OPERATE_ID.OPERATE_SHOW_YELLOWLINE,
        CMD_SetPointMode = OPERATE_ID.OPERATE_ISDRAWSHARP,
        CMD_ChangeXScreenRange = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, //wParam 最小值, lParam 最大值
        CMD_PreCacheSignal = 5602,                                            //chosen: no file records it
        QUERY_ChatVisibleIndex = QUERY_ID.OPERATE_QUERY_POSITION,             //答 Position
        QUERY_SignalSampleFreq = QUERY_ID.OPERATE_QUERY_FREQ,
        GetChatScreenXMinMax = QUERY_ID.OPERATE_QUERY_XMAXMIN,                //答 wParam 最小值, lParam 最大值
    }

    /// <summary>
    /// 检测信号类型(AirParam.SignalType)，值同 DETECT_CURVE_SIGNAL_TYPE
    /// </summary>
    public enum AIRCONDITION_SIGNAL_TYPE
    {
        AIRCONDITION_SIGNAL_TIME = DETECT_CURVE_SIGNAL_TYPE.DETECT_CURVE_SIGNAL_TIME,
        AIRCONDITION_SIGNAL_FFT = DETECT_CURVE_SIGNAL_TYPE.DETECT_CURVE_SIGNAL_FFT,
    }

    /// <summary>
    /// 查找信号时取的通道类型，值依 DetectControl.FindAllSignal 的注释(1、3、6)
    /// </summary>
    public enum ChannelTypeDefinition
    {
        CHN_SOUND_PRESSURE = 1,
        CHN_BUILDING_VIBRATION = 3,
        CHN_STRAIN = 6,
    }

    /// <summary>
    /// 界面文字号：chosen 32800-32807, no file records them
    /// </summary>
    public enum TextDefine
    {
        DETECT_STAT_TOTAL = 32800,
        DETECT_STAT_PSP = 32801,
        DETECT_STAT_VIR = 32802,
        DETECT_STAT_PEAK = 32803,
        DETECT_STAT_MAX = 32804,
        DETECT_STAT_MIN = 32805,
        BVDETECT_STUDY_STATUS = 32806,
        BVDETECT_STUDY_TIMES = 32807,
    }

    public partial class AirconditionParam
    {
        /// <summary>
        /// 信号类型(SignalType)，值同 DETECT_CURVE_SIGNAL_TYPE
        /// </summary>
        public enum SIGNAL_TYPE
        {
            SIGNAL_TIME = DETECT_CURVE_SIGNAL_TYPE.DETECT_CURVE_SIGNAL_TIME,
            SIGNAL_FREQUENCE = DETECT_CURVE_SIGNAL_TYPE.DETECT_CURVE_SIGNAL_FFT,
        }

        /// <summary>
        /// 曲线数据类型(m_CtrlAttri.m_nCurveDataType)，值同 DETECT_CURVE_DATA_TYPE
        /// </summary>
        public enum CURVE_DATA_TYPE
        {
            DATA_ORIGINAL = DETECT_CURVE_DATA_TYPE.DETECT_CURVE_ORIGINAL_DATA,
            DATA_FILTERED = DETECT_CURVE_DATA_TYPE.DETECT_CURVE_FILTERED_DATA,
        }

        /// <summary>
        /// 检测功能(DetectFuncID)：波形即曲线界面，值同 DETECT_FUNC_ID
        /// </summary>
        public enum DETECTSIGNALTYPE
        {
            SIGNAL_WAVE = DETECT_FUNC_ID.DETECT_FUNC_CURVE_STRAIN,
        }

        /// <summary>
        /// 滤波频带：滤去下截频率(m_fltDownFreq，SetFreq2)以下的成分，即 DirectCurrentFilter 的高通(2)
        /// </summary>
        public enum FILTER_BAND
        {
            DC_BAND_LOW_PASS = 2,
        }

        /// <summary>
        /// 总值统计类型(m_CtrlAttri.m_nTotalStatSel)，值同 DETECT_CURVE_STAT_TYPE
        /// </summary>
        public enum PARAM_TOTALSTAT
        {
            PSP_VALUE = DETECT_CURVE_STAT_TYPE.DETECT_STAT_PSP,
            VIR_VALUE = DETECT_CURVE_STAT_TYPE.DETECT_STAT_VIR,
            PEAK_VALUE = DETECT_CURVE_STAT_TYPE.DETECT_STAT_PEAK,
            MAX_VALUE = DETECT_CURVE_STAT_TYPE.DETECT_STAT_MAX,
            MIN_VALUE = DETECT_CURVE_STAT_TYPE.DETECT_STAT_MIN,
        }

        /// <summary>
        /// 采样方式，值同 SignalAttri
        /// </summary>
        public enum SAMPLE_MODE
        {
            EN_SAMPLE_CONTINUE = SignalAttri.SAMPLE_MODE_CONTINUAL,
        }
    }
}
