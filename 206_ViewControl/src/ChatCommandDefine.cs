using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 视图命令号(Command/QueryCommand.m_OperateID)。与OPERATE_ID/QUERY_ID同义的取其值；
    /// 没有对应的，命令取OPERATE_ID未用的60-99段，查询取QUERY_ID之后的131起
    /// </summary>
    public static class ChatCommand
    {
        public const int REFRESH = OPERATE_ID.OPERATE_REFRESH_CHAT;
        public const int SET_CURSOR_TYPE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE;
        public const int QUERY_CURSOR_TYPE = QUERY_ID.OPERATE_QUERY_CURSORTYPE;
        public const int QUERY_SIGNAL_TYPE = QUERY_ID.OPERATE_QUERY_SIGNAL_TYPE;
        public const int QUERY_DATA_PROVIDER = QUERY_ID.OPERATE_QUERY_EXISTSIGNALTYPE;
        //统计项
        public const int SET_TOW_STAT_ITEM = OPERATE_ID.OPERATE_DRAW_STAT_CHANGE;
        public const int QUERY_CURRENT_TOW_STAT_ITEM = QUERY_ID.OPERATE_QUERY_STATINFO;
        public const int Set_StatInfoExport = OPERATE_ID.OPERATE_EXPORT_STATINFO;
        public const int Query_StatInfoExport = QUERY_ID.OPERATE_QUERY_EXPORT_STATINFO;
        //峰值、谷值、峰值列表
        public const int SET_PEAK_LIST_VISIBLE = OPERATE_ID.OPERATE_DRAW_PEAKLIST;
        public const int QUERY_PEAK_LIST_VISIBLE = QUERY_ID.OPERATE_QUERY_DRAWPEAKLIST;
        public const int SET_PEAK_LIST_ITEM_QTY = OPERATE_ID.OPERATE_CHANGE_PEAKCOUNT;
        public const int QUERY_PEAK_LIST_ITEM_QTY = QUERY_ID.OPERATE_QUERY_PEAKCOUNT;
        public const int SET_VALLEY_LIST_VISIBLE = OPERATE_ID.OPERATE_DRAW_VALLEYLIST;
        public const int QUERY_VALLEY_LIST_VISIBLE = QUERY_ID.OPERATE_QUERY_DRAWVALLEYLIST;
        public const int SET_VALLEY_LIST_ITEM_QTY = OPERATE_ID.OPERATE_CHANGE_VALLEYCOUNT;
        public const int QUERY_VALLEY_LIST_ITEM_QTY = QUERY_ID.OPERATE_QUERY_VALLEYCOUNT;
        public const int SET_FZ_LIST_VISIBLE = OPERATE_ID.OPERATE_DRAW_FZLIST;
        public const int QUERY_FZ_LIST_VISIBLE = QUERY_ID.OPERATE_QUERY_DRAWFZLIST;
        public const int SET_FZ_LIST_ITEM = OPERATE_ID.OPERATE_CHANGE_FZ;
        public const int QUERY_FZ_LIST_ITEM = QUERY_ID.OPERATE_QUERY_FZ;
        //光标
        public const int SET_SIDEFREQ_HARMONIC_MAXQTY = OPERATE_ID.OPERATE_CHANGE_SIDEFREQCURSORMAXCOUNT;
        public const int QUERY_SIDEFREQ_HARMONIC_MAXQTY = QUERY_ID.OPERATE_QUERY_SIDEFREQCURSORMAXCOUNT;
        public const int SET_HARMONIC_CURSOR_COUNT = OPERATE_ID.OPERATE_CHANGE_HARMONICCOUNT;
        public const int QUERY_HARMONIC_CURSOR_COUNT = QUERY_ID.OPERATE_QUERY_HARMONICCOUNT;
        public const int SET_MARK_CURSORTYPE = OPERATE_ID.OPERATE_SINGLE_CURSOR_MARK;
        public const int Query_MarkCursor = QUERY_ID.OPERATE_QUERY_ALLOW_MARK_CURSOR;
        //标注、标签
        public const int Modify_Note_In_SelectRect = OPERATE_ID.OPERATE_ADD_NOTE;
        public const int CLEAR_NOTE = OPERATE_ID.OPERATE_DELETE_NOTE;
        public const int EDIT_LABEL_IN_SELECT_RECT = OPERATE_ID.OPERATE_ADD_LABEL;
        public const int CLEAR_LABEL = OPERATE_ID.OPERATE_DELETE_LABEL;
        public const int QUERY_START_CONT_TIMEDOMAIN = QUERY_ID.OPERATE_QUERY_CONTINUEDRAW;
        //显示
        public const int SET_CYCLE_MODE = OPERATE_ID.OPERATE_CHANGE_SHOWCYCGRID;
        public const int QUERY_CYCLE_MODE = QUERY_ID.OPERATE_QUERY_CYCGRID;
        public const int SET_GRIDINFOVISIBLE_IN_NETTIMEDOMAIN = OPERATE_ID.OPERATE_CHANGE_SHOWGRID;
        public const int QUERY_GRIDINFOVISIBLE_IN_NETTIMEDOMAIN = QUERY_ID.OPERATE_QUERY_SHOWGRID;
        public const int ChangeIw_Zero = OPERATE_ID.OPERATE_CHANGE_SHOWTRIGZERO;
        public const int QueryIw_Zero = QUERY_ID.OPERATE_QUERY_TRIG_STATUS;
        public const int Hide_ChInfo = OPERATE_ID.OPERATE_SHOW_LEGEND;
        public const int Query_Hide_ChInfo = QUERY_ID.OPERATE_QUERY_IS_SHOW_LEGEND;
        public const int Show_RUN_NO = OPERATE_ID.OPERATE_SHOW_RUNNAME;
        public const int Query_ShowRunNo = QUERY_ID.OPERATE_QUERY_IS_SHOW_RUNNAME;
        public const int Show_Detail = OPERATE_ID.OPERATE_SHOW_DETAIL;
        public const int Query_ShowDetail = QUERY_ID.OPERATE_QUERY_SHOW_DETAIL;
        public const int Show_Unit = OPERATE_ID.OPERATE_SHOW_UNIT;
        public const int Query_ShowUnite = QUERY_ID.OPERATE_QUERY_SHOW_UNIT;
        //参考谱、参考线、门限
        public const int SET_REF_SEPC_VISIBLE = OPERATE_ID.OPERATE_SHOW_REFSPEC;
        public const int QUERY_REF_SEPC_VISIBLE = QUERY_ID.OPERATE_QUERY_SHOWREFSPEC;
        public const int SET_REF_SPEC = OPERATE_ID.OPERATE_CHANGE_REFSPEC;
        public const int QUERY_REF_SPEC = QUERY_ID.OPERATE_QUERY_REFSPEC;
        public const int SET_COMMON_REF_VISIBLE = OPERATE_ID.OPERATE_SHOW_REFLINE;
        public const int QUERY_COMMON_REF_VISIBLE = QUERY_ID.OPERATE_QUERY_SHOWREF_LINE;
        public const int SET_COMMON_REF = OPERATE_ID.OPERATE_CHANGE_REFLINEDATA;
        public const int QUERY_COMMON_REF = QUERY_ID.OPERATE_QUERY_REFLINE_DATA;
        public const int Show_HitThreshold = OPERATE_ID.OPERATE_SHOW_THRESHOLD;
        public const int Query_HammerAbvThreshold = QUERY_ID.OPERATE_QUERY_DRAWTHRESHOLD;
        public const int Hit_ThresholdLine = OPERATE_ID.OPERATE_CHANGE_THRESHOLD;
        public const int Query_HammerAbvThresholdLine = QUERY_ID.OPERATE_QUERY_THRESHOLD;
    }

    /// <summary>
    /// 基础视图(CommonControl)使用的命令号
    /// </summary>
    public enum Command_ID
    {
        ID_VIEW_WND_SIZE_CHANGED = OPERATE_ID.OPERATE_VIEW_RESIZE,
        ID_VIEW_WND_ANCORLINE_CHANGED = OPERATE_ID.OPERATE_SET_YELLOWPOS,
        ID_VIEW_WND_MAX_MIN_CHANGED = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN_DIS,
        ID_VIEW_CHAT_FREEZE = OPERATE_ID.OPERATE_FREEZE_CHANGE,
        ID_VIEW_SET_LINE_SELECTED = OPERATE_ID.OPERATE_LINE_ACTIVE_CHANGE,
        ID_VIEW_SET_CURSOR = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
        ID_VIEW_WND_TOUCH_SIZE = OPERATE_ID.OPERATE_TOUCH_ZOOM_INOUT,
        ID_VIEW_WND_TOUCH_MOVE = OPERATE_ID.OPERATE_TOUCH_MOVE,
        ID_VIEW_RESAMPLE_DATA = 60,
        ID_VIEW_SET_TIMESTAT_CHECKED = 61,
        ID_VIEW_SET_RUNTOSTAT_CHECKED = 62,
        ID_VIEW_QUERY_DRAW_LINE = QUERY_ID.OPERATE_QUERY_AllLINEPELS,
        ID_VIEW_QUERY_SIGNALINFOLIST = QUERY_ID.OPERATE_QUERY_SIGNAL,
        ID_VIEW_QUERY_POINT_ONDATALINE = QUERY_ID.OPERATE_QUERY_IsClickPoint,
        ID_VIEW_QUERY_CURSOR = QUERY_ID.OPERATE_QUERY_CURSORTYPE,
        ID_VIEW_QUERY_STATINFO = QUERY_ID.OPERATE_QUERY_STATINFO,
        ID_VIEW_QUERY_CURSOR_LIST = 131,
        ID_VIEW_QUERY_TIMESTAT = 132,
        ID_VIEW_QUERY_RUNTOSTAT = 133,
    }

    /// <summary>
    /// 视图布局命令号(BaseControl)：取视图接收的号——加入信号3、删除信号4、信号列表7、
    /// 最小尺寸查询2(wParam为null时答Rectangle与Point)
    /// </summary>
    public enum XMsgCmd
    {
        CMD_RESIZE_CHART = OPERATE_ID.OPERATE_VIEW_RESIZE,
        CMD_SET_CURSOR = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
        CMD_SELECT_DEL_ONE = OPERATE_ID.OPERATE_ADD_LINE,
        CMD_SELECT_DEL_ONE_AND_ALL = OPERATE_ID.OPERATE_DELETE_LINE,
        CMD_SELECT_MULTI = OPERATE_ID.OPERATE_PROCESS_MORELINE,
        CMD_GET_MINSIZE = 2,
    }

    public static class QUERY_CHARCTCMDID
    {
        public const int QCmd_GETQUERYPARAM = QUERY_ID.OPERATE_QUERY_SIGNAL;
    }

    /// <summary>
    /// 报警设置(AlarmSetup)：取Bar图、数字图、指针图所收所答的OPERATE_ID/QUERY_ID。
    /// 启用项设置与查询时wParam为bool；数值项设置时wParam为颜色、lParam为数值，查询时wParam为数值、lParam为颜色
    /// </summary>
    public enum ChatSetType
    {
        CHAT_UPV1_ENABLE = OPERATE_ID.OPERATE_CHANGE_UPALARM1,
        CHAT_USE_UPVALUE = OPERATE_ID.OPERATE_CHANGE_UPALARM2,
        CHAT_USE_LOWVALUE = OPERATE_ID.OPERATE_CHANGE_LOWALARM2,
        CHAT_LOW1_ENABLE = OPERATE_ID.OPERATE_CHANGE_LOWALARM1,
        CHAT_UPV1_VALUE = OPERATE_ID.COORDINATE_EDIT_UPBRUSH1,
        CHAT_UPVALUE_VALUE = OPERATE_ID.COORDINATE_EDIT_UPBRUSH2,
        CHAT_BACKGROUND3 = OPERATE_ID.COORDINATE_EDIT_NOMALBRUSH,
        CHAT_LOWVALUE_VALUE = OPERATE_ID.COORDINATE_EDIT_LOWBRUSH2,
        CHAT_LOW1_VALUE = OPERATE_ID.COORDINATE_EDIT_LOWBRUSH1,
    }

    public enum QuerySetType
    {
        CHAT_UPV1_ENABLE = QUERY_ID.OPERATE_QUERY_UPALARM1,
        CHAT_USE_UPVALUE = QUERY_ID.OPERATE_QUERY_UPALARM2,
        CHAT_USE_LOWVALUE = QUERY_ID.OPERATE_QUERY_LOWALARM2,
        CHAT_LOW1_ENABLE = QUERY_ID.OPERATE_QUERY_LOWALARM1,
        CHAT_UPV1_BACKGROUNDINFO = QUERY_ID.OPERATE_QUERY_UPCOLOR1,
        CHAT_BACKGROUNDINFO1 = QUERY_ID.OPERATE_QUERY_UPCOLOR2,
        CHAT_BACKGROUNDINFO2 = QUERY_ID.OPERATE_QUERY_NOMALCOLOR,
        CHAT_BACKGROUNDINFO3 = QUERY_ID.OPERATE_QUERY_LOWCOLOR2,
        CHAT_BACKGROUNDINFO4 = QUERY_ID.OPERATE_QUERY_LOWCOLOR1,
        CHAT_BACKGROUNDINFO = CHAT_UPV1_BACKGROUNDINFO,
    }

    /// <summary>
    /// 统计菜单中不属于STAT_ITEM的项（菜单ID减10400，如10499）
    /// </summary>
    public static class STATVAL
    {
        public const int STAT_TIME_CHECKED = 99;
    }

    public static class COMPARESTATVAL
    {
        public const int STAT_RUNTHREETOTEN = 98;
    }

    /// <summary>
    /// 分析对象对应的信号类型
    /// </summary>
    public enum ANALYSIS_OBJECT
    {
        ANALYSIS_OBJECT_RENNELIA = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE,
    }

    /// <summary>
    /// 控件改变大小/移动的状态(OperateControlSize)
    /// </summary>
    public enum ControlState : byte
    {
        eMove = 0,
        eTop,
        eBottem,
        eLeft,
        eRight,
        eTopLeft,
        eTopRight,
        eBottemLeft,
        eBottemRight,
    }
}

namespace Display
{
    /// <summary>
    /// 参数界面(ParamControlUtil)使用的设置命令号
    /// </summary>
    public enum E_COMMAND_ENUM
    {
        eViewSetRect = OPERATE_ID.OPERATE_VIEW_RESIZE,
        eBaseControlFocus = OPERATE_ID.OPERATE_BASECONTROL_FOCUS,
        eLayoutLineDetach = OPERATE_ID.OPERATE_LINE_HASOWNSCALE,
        eLayoutSameYCoord = OPERATE_ID.OPERATE_SAMEY_COORD,
        eLayoutSameXCoord = OPERATE_ID.OPERATE_SAMEX_COORD,
        eLayoutXAxisType = OPERATE_ID.OPERATE_XTYPE_CHANGE,
        eLayoutYAxisType = OPERATE_ID.OPERATE_YTYPE_CHANGE,
        eCalTypeX = OPERATE_ID.OPERATE_XCALTYPE_CHANGE,
        eLayoutXAxisFormat = OPERATE_ID.OPERATE_XEDITTYPE_CHANGE,
        eLayoutDotLenX = OPERATE_ID.OPERATE_XDIGITS_CHANGE,
        eLayoutDotLenY = OPERATE_ID.OPERATE_YDIGITS_CHANGE,
        eEventShow = OPERATE_ID.OPERATE_CHANGE_SHOWEVENTMARK,
        eDB = OPERATE_ID.OPERATE_DB_CHANGE,
        eSetDBRefStandard = OPERATE_ID.OPERATE_DB_REFMETERAGE,
        eSetFFTWeight = OPERATE_ID.OPERATE_FFT_WEIGHT,
        eLayoutDiscription = OPERATE_ID.OPERATE_CHANGE_SHOWDISCRIPTION,
        eLayoutGuide = OPERATE_ID.OPERATE_LOG_GUIDELINE,
        eLayoutColCount = 1,
        eLayoutCaption = OPERATE_ID.OPERATE_CHANGE_SHOWUNIT,   //标题框即显示单位(408，查询57)
    }

    /// <summary>
    /// 参数界面使用的查询号（ePSet开头的为设置命令号）
    /// </summary>
    public enum E_PROPERTY_COMMAND_ENUM
    {
        ePGetDrawSignal = QUERY_ID.OPERATE_QUERY_SIGNAL,
        ePGetStat = QUERY_ID.OPERATE_QUERY_STATINFO,
        ePGetXAxisType = QUERY_ID.OPERATE_QUERY_XTYPE,
        ePGetYAxisType = QUERY_ID.OPERATE_QUERY_YTYPE,
        ePGetXAxisAttribute = QUERY_ID.OPERATE_QUERY_XCALTYPE,
        ePGetXEditType = QUERY_ID.OPERATE_QUERY_XEDITTYPE,
        ePGetDotLenX = QUERY_ID.OPERATE_QUERY_X_DIGITS,
        ePGetDotLenY = QUERY_ID.OPERATE_QUERY_Y_DIGITS,
        ePGetDB = QUERY_ID.OPERATE_QUERY_DBVALUE,
        ePGetEventShow = QUERY_ID.OPERATE_QUERY_SHOWEVENTMARK,
        ePGetPeakListVisibility = QUERY_ID.OPERATE_QUERY_DRAWPEAKLIST,
        ePGetPeakCount = QUERY_ID.OPERATE_QUERY_PEAKCOUNT,
        ePGetDBREfStandard = QUERY_ID.OPERATE_QUERY_DBREFMETERAGE,
        epGetGuideLine = QUERY_ID.OPERATE_QUERY_LOG_GUIDELINE,
        ePGetValleyListVisibility = QUERY_ID.OPERATE_QUERY_DRAWVALLEYLIST,
        ePGetValleyCount = QUERY_ID.OPERATE_QUERY_VALLEYCOUNT,
        ePGetFFTWeight = QUERY_ID.OPERATE_QUERY_FFT_WEIGHT,
        ePSetXAxisScaleType = OPERATE_ID.OPERATE_XSCALE_CHANGE,
    }

    public enum E_SET_PROPERTY_COMMAND_ENUM
    {
        eSetShowRange = 65,
    }
}
