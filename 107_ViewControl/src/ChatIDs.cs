using Display;

namespace ViewControl
{
    /// <summary>
    /// 设备状态图(JallaLor)所收命令与查询号的名字，取OPERATE_ID、QUERY_ID中同义项的值
    /// (与Bar图、指针图及BaseControl所发的同一组号)
    /// </summary>
    public static class OPID
    {
        //命令
        public const int OPID_ACT_REDRAW = OPERATE_ID.OPERATE_REFRESH_CHAT;
        public const int OPID_PUBLIC_ADD_SIGNAL = OPERATE_ID.OPERATE_ADD_LINE;
        public const int OPID_PUBLIC_ADD_DEL_MULSIGNAL = OPERATE_ID.OPERATE_PROCESS_MORELINE;
        public const int OPID_PUBLIC_DEL_SIGNAL = OPERATE_ID.OPERATE_DELETE_LINE;
        public const int OPID_ALARM_UP1_ENABLE = OPERATE_ID.OPERATE_CHANGE_UPALARM1;
        public const int OPID_ALARM_UP1_VALUE = OPERATE_ID.COORDINATE_EDIT_UPBRUSH1;
        public const int OPID_ALARM_UP2_ENABLE = OPERATE_ID.OPERATE_CHANGE_UPALARM2;
        public const int OPID_ALARM_UP2_VALUE = OPERATE_ID.COORDINATE_EDIT_UPBRUSH2;
        public const int OPID_ALARM_NORMAL = OPERATE_ID.COORDINATE_EDIT_NOMALBRUSH;
        public const int OPID_ALARM_LOW1_ENABLE = OPERATE_ID.OPERATE_CHANGE_LOWALARM1;
        public const int OPID_ALARM_LOW1_VALUE = OPERATE_ID.COORDINATE_EDIT_LOWBRUSH1;
        public const int OPID_ALARM_LOW2_ENABLE = OPERATE_ID.OPERATE_CHANGE_LOWALARM2;
        public const int OPID_ALARM_LOW2_VALUE = OPERATE_ID.COORDINATE_EDIT_LOWBRUSH2;
        //前置/后置制图共享参数：OPERATE_ID中无此项，取其外之值(此图收到后不做处理)
        public const int OPID_RELATION_BEFORE = -1;
        public const int OPID_RELATION_DELIVER = -2;
        //同步视图
        public const int OPID_GET_CHANEL_DATA = OPERATE_ID.OPERATE_MACHINESTATUSSYNCGETVALUE;
        public const int OPID_CLEAR_DATA = OPERATE_ID.OPERATE_MACHINESTATUSSYNCCLEARVALUE;
        //查询
        public const int OPID_CHART_GET_SIGNAL_LIST = QUERY_ID.OPERATE_QUERY_SIGNAL;
        public const int OPID_CHART_QUERYCHATSPLITLINE = QUERY_ID.OPERATE_QUERY_ISINLINEAREA;
        public const int OPID_ALARM_GETUP1_ENABLE = QUERY_ID.OPERATE_QUERY_UPALARM1;
        public const int OPID_ALARM_GETUP1_VALUE = QUERY_ID.OPERATE_QUERY_UPCOLOR1;
        public const int OPID_ALARM_GETUP2_ENABLE = QUERY_ID.OPERATE_QUERY_UPALARM2;
        public const int OPID_ALARM_GETUP2_VALUE = QUERY_ID.OPERATE_QUERY_UPCOLOR2;
        public const int OPID_ALARM_GETNORMAL_VALUE = QUERY_ID.OPERATE_QUERY_NOMALCOLOR;
        public const int OPID_ALARM_GETLOW1_ENABLE = QUERY_ID.OPERATE_QUERY_LOWALARM1;
        public const int OPID_ALARM_GETLOW1_VALUE = QUERY_ID.OPERATE_QUERY_LOWCOLOR1;
        public const int OPID_ALARM_GETLOW2_ENABLE = QUERY_ID.OPERATE_QUERY_LOWALARM2;
        public const int OPID_ALARM_GETLOW2_VALUE = QUERY_ID.OPERATE_QUERY_LOWCOLOR2;
    }

    /// <summary>
    /// 波形窗口发给预览图的命令与查询号，取OPERATE_ID、QUERY_ID中同义项的值
    /// </summary>
    public enum UI_COMMAND_ID
    {
        REQ_CUR_TYPE = QUERY_ID.OPERATE_QUERY_CURSORTYPE,
        SETCURSORENABLE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
        READSIGNALSDATA = OPERATE_ID.OPERATE_GET_ORIGIN_DATA,
    }

    /// <summary>
    /// 信号状态(SignalAttri.m_StateValid)，0为有效，同其他部件所置之值
    /// </summary>
    public enum StatusType
    {
        SIGNALSTATUS_OK = 0,
    }
}
