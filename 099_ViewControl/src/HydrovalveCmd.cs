using Display;

namespace ViewControl
{
    /// <summary>
    /// 伺服阀图(ChatControl)发给内部图形(Chat)的命令号与查询号，取OPERATE_ID、QUERY_ID中同义项的值
    /// (加线即ChangeSelectLine所注的3；显示参数号同MainPanel所发的100-161、560)
    /// </summary>
    internal enum INNER_CMD_TYPE
    {
        SET_DISPLAY_SIGNAL_LINE = OPERATE_ID.OPERATE_ADD_LINE,                  //加一条线(AddLineInfo)
        CHANGE_DISPLAY_XY_IOADING = OPERATE_ID.OPERATE_DELETE_LINE_DOUBLEINFO,  //删X、Y信号所成的线(SignalInfo, SignalInfo)
        SET_DISPLAY_XY_LINE = OPERATE_ID.OPERATE_CLEAR_LINE,                    //删含所列信号的线(List<SignalInfo>)
        UPDATE_DISPLAY_XY_LINE_ATTRI = OPERATE_ID.OPERATE_XY_ADD_LINES,         //加多条线(List<AddLineInfo>)
        ADD_DISPLAY_CURSOR_TMP = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,          //光标类型(1为单光标)
        SET_DISPLAY_TITLE = OPERATE_ID.OPERATE_HYDROVALVE_PARAMCHANGED,         //标题(string)
        GET_UP_SAMPLE_FREQ = QUERY_ID.OPERATE_QUERY_FREQ,                       //采样频率(float)
        GET_RECALCULATE_LFLOW_LINE = QUERY_ID.OPERATE_QUERY_PELS,               //数值->屏幕坐标(float[] x, float[] y)
        GET_SIGNALLIST = QUERY_ID.OPERATE_QUERY_SIGNAL,                         //各线的信号(List<SignalInfo>)
    }

    /// <summary>
    /// 伺服阀图向内部图形取数的查询号，取QUERY_ID中同义项的值
    /// </summary>
    internal enum OUTTER_CMD_TYPE
    {
        GET_DISPLAY_CURSOR_INFO = QUERY_ID.OPERATE_GET_CURSORVALUE,             //光标(CURSOR)
        GET_CHAT_POSITION = QUERY_ID.OPERATE_QUERY_XY_DATA,                     //时段内当前线的X、Y数据(List<float[]>)
    }
}
