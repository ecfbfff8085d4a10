using Algorithm;

namespace Display
{
    /// <summary>
    /// 瞬时趋势向XY图(XYChat)发的命令号与查询号，取OPERATE_ID、QUERY_ID中XY图按同样参数处理的值
    /// </summary>
    public enum OperateID
    {
        // 命令
        OID_ADD_XYONEPAIR_CHAT = OPERATE_ID.OPERATE_ADD_LINE,                       //增加一条XY线(AddLineInfo)
        OID_ADD_XYMULTIPAIRS_CHAT = OPERATE_ID.OPERATE_XY_ADD_LINES,                //增加多条XY线(List<AddLineInfo>)
        OID_DEL_ALLXY_CHAT = OPERATE_ID.OPERATE_DELETE_LINE_DOUBLEINFO,             //删除X、Y信号所成的线
        OID_SET_XYSIGNALINFOLIST_CHAT = OPERATE_ID.OPERATE_CLEAR_LINE,              //删除含所列信号的线
        OID_CLEARALLTRANSFERSIGNAL_CHAT = OPERATE_ID.OPERATE_DEL_ALLLINE,           //删除所有线
        OID_REFRSH_CHAT = OPERATE_ID.OPERATE_REFRESH_CHAT,
        OID_SHOWALLDATA_CHAT = OPERATE_ID.OPERATE_XY_SHOWALLDATA,                   //显示全部数据(bool, ChatMaxMinEventArgs)
        OID_SET_CHATSHOWRANGE_INITDATA = OPERATE_ID.OPERATE_CHANGE_RANGE,           //"起始,结束,个数"
        OID_REMINDER_YELLOLINEPOS_CHAGNE = OPERATE_ID.OPERATE_XYRECORDER_SCREENDATACOUNT, //数据个数

        // 查询
        OID_GET_XYCHATSIGNALINFOLIST_LIST = QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO,   //XY信号表与块信号表
        OID_GET_SELECTEDSIGNA = QUERY_ID.OPERATE_QUERY_SIGNAL,                      //各线的信号(List<SignalInfo>)
        OID_GET_SHOWSELECTSIGNALS = QUERY_ID.OPERATE_QUERY_ALLSIGNAL,               //各线的信号(List<Signal>)
        OID_GET_XY_ISSTRESS = QUERY_ID.OPERATE_QUERY_XYSELRANGE,                    //是否选区数据
        OID_GET_XY_ISSHOWALLDATA = QUERY_ID.OPERATE_QUERY_SHOW_ALLXYBUFFER,         //是否显示全部数据
        OID_GET_XYTIMEPOSITION = QUERY_ID.OPERATE_QUERY_POSITION,                   //当前线的Position
        OID_GET_XY_DIGITAL = QUERY_ID.OPERATE_QUERY_Y_DIGITS,                       //数据小数位数
    }

    /// <summary>
    /// 瞬时趋势按类型另行处理的信号，与参数界面(XYRecorderView)按查询109所得信号类型的判断相同：
    /// XYLT_xy 的X、Y取自同一信号(传递函数，XY图按实部、虚部画)，XYLT_y 为GPS信号(X轴显示全程)
    /// </summary>
    public enum XYLineType
    {
        XYLT_xy = SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER,
        XYLT_y = SIGNAL_TYPE.SIGNAL_TYPE_GPS,
    }
}

namespace ViewControl
{
    /// <summary>
    /// XY对的组成方式，值同XY图的m_XYPairType(0单X轴、1单Y轴、2成对)
    /// </summary>
    public enum PairType
    {
        PT_INVALIDATE = -1,
        PT_Y_X = 0,         //首个信号为共用X
        PT_X_Y = 1,         //首个信号为共用Y
        PT_XY_PAIRS = 2,    //依次两两成对
    }

    /// <summary>
    /// 右键菜单的文字号与导出格式(ExportParam.OutputType)
    /// </summary>
    public enum Const
    {
        IDM_SHOW_FULLINFORMATION_FORMENU = 10003,   //光标
        IDM_XYCHAT_EXPORT = 10005,                  //导出
        IDOT_Picture = ExportParam.EXPORT_BMP,
        IDOT_Image_XY = ExportParam.EXPORT_EXCEL,
        IDOT_XY = ExportParam.EXPORT_TXT,
    }
}
