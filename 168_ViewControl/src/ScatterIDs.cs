namespace ViewControl
{
    /// <summary>
    /// 散点图控件(ScatterControl)向XY图(207 XY_ManageMoreLineController)发的命令号，取OPERATE_ID中XY图按同样参数处理的值
    /// </summary>
    internal enum DisplayCommand
    {
        DH_CMD_ADD_LINE = Display.OPERATE_ID.OPERATE_ADD_LINE,
        DH_CMD_ADD_LINEPAIR = Display.OPERATE_ID.OPERATE_ADD_LINE,                      //增加一条XY线(AddLineInfo)
        DH_CMD_ADD_AFFILIATED_LINE = Display.OPERATE_ID.OPERATE_XY_ADD_LINES,           //增加多条XY线(List<AddLineInfo>)
        DH_CMD_CLOSE_LINEPAIR = Display.OPERATE_ID.OPERATE_DELETE_LINE_DOUBLEINFO,      //删除X、Y信号所成的线
        DH_CMD_CLOSE_AFFILIATED_LINE = Display.OPERATE_ID.OPERATE_CLEAR_LINE,           //删除含所列信号的线(List<SignalInfo>)
        DH_CMD_REMOVE_ALL_LINE = Display.OPERATE_ID.OPERATE_DEL_ALLLINE,                //删除所有线
    }

    /// <summary>
    /// 散点图控件的查询号，取QUERY_ID中同参数的值(他部分同义的用法：056、099、115、156)；
    /// 屏幕数据(按时间列的X、Y表)即XY图的统计数据，每信号参数个数即其统计类型
    /// </summary>
    internal enum DHQUERY_STATUS_COMMAND
    {
        DHQUERY_SCATTER_SELECT_ID = Display.QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO,       //图中信号表(List<SignalInfo>)
        DH_QUERY_POINT_VAILD = Display.QUERY_ID.OPERATE_QUERY_ISINLINEAREA,             //点(Point)是否在线区内(bool)
        DH_GET_POINTINFO_FROMXY = Display.QUERY_ID.OPERATE_QUERY_PELS,                  //数值->屏幕坐标(float[] x, float[] y)
        DH_GET_LINE_XREALTIME = Display.QUERY_ID.OPERATE_QUERT_XVALUEBASEPELSE,         //屏幕X->数值
        DH_GET_LINE_YREALTIME = Display.QUERY_ID.OPERATE_QUERT_YVALUEBASEPELSE,         //屏幕Y->数值
        DHQUERY_GET_TIME_ORDER_LINE_POOL_XYD_WIDTH = Display.QUERY_ID.OPERATE_QUERY_XMAXMIN, //X轴范围
        DH_CLEAR_H_LEVELLINE = Display.QUERY_ID.OPERATE_QUERY_ISYEXISTSTABLE,           //是否画级别线(bool)
        DH_QUERY_SCREEN_DATA = Display.QUERY_ID.OPERATE_QUERY_XY_STATDATA,             //时段(瞬时号, 起止秒)内当前线按时间的X、Y表
        DH_QUERY_PARTIMETER_COUNT_PERSIGNAL = Display.QUERY_ID.OPERATE_QUERY_XYSTATTYPE, //统计类型(int)
    }

    /// <summary>
    /// 右键菜单的文字号(同156、216：光标10003、导出10005)；光标菜单的两项(十字、框)同属一个菜单
    /// </summary>
    internal enum CURSOR_TYPE_MENU
    {
        MENU_XW_CROSS = 10003,
        MENU_BOX = 10003,
    }

    internal enum EXPORT_TYPE_MENU
    {
        MENU_PNG = 10005,
    }

    /// <summary>
    /// 参数界面(ScatterView)向XY图发的命令号与查询号，取OPERATE_ID、QUERY_ID中XY图(207 XYLineController、XYQueryController)
    /// 按同样参数处理的值：滑动时间即统计间隔，数据类型即统计类型，记录点数即屏幕点数
    /// </summary>
    internal enum XY_ACTION
    {
        XY_ACTION_GET_PAIRTYPE = Display.QUERY_ID.OPERATE_QUERY_XY_PAIR_TYPE,
        XY_ACTION_GET_DATATYPE = Display.QUERY_ID.OPERATE_QUERY_XYSTATTYPE,
        XY_ACTION_GET_SLIDINGTIME = Display.QUERY_ID.OPERATE_QUERY_XYSTATSPACE,
        XY_ACTION_GET_RECDOTS = Display.QUERY_ID.OPERATE_QUERY_XYSCREENCOUNTTYPE,
        XY_ACTION_GET_DRAWTYPE = Display.QUERY_ID.OPERATE_QUERY_XY_DRAWTYPE,
        XY_ACTION_SET_DATATYPE = Display.OPERATE_ID.OPERATE_SET_XYSTATTYPE,
        XY_ACTION_SET_SLIDINGTIME = Display.OPERATE_ID.OPERATE_SET_XYSTATSPACE,
        XY_ACTION_SET_RECDOTS = Display.OPERATE_ID.OPERATE_XYRECORDER_SCREENDATACOUNT,
        XY_ACTION_SET_DRAWTYPE = Display.OPERATE_ID.OPERATE_CHANGE_XYDRAWTYPE,
        XY_ACTION_RESET = Display.OPERATE_ID.OPERATE_CHAT_RESET,
    }
}

namespace Display
{
    /// <summary>
    /// XY图的统计类型(Condition.m_nStatType)：默认为不统计(-1)；2Hz、4Hz与未定义无文件记载，取选定值
    /// </summary>
    internal static class XY_ACTION_DATATYPE
    {
        public const int XY_ACTION_DATATYPE_UNDEFINE = -2;
        public const int XY_ACTION_DATATYPE_DEFAULT = -1;
        public const int XY_ACTION_DATATYPE_2HZ = 2;
        public const int XY_ACTION_DATATYPE_4HZ = 4;
    }
}
