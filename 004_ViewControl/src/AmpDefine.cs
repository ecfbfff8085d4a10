using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 幅值图主面板(MainPanel)发给预览图形(CommonPreview)的命令号与查询号，取OPERATE_ID/QUERY_ID中同义项的值：
    /// 设刻度类型(wParam为SCALE_TYPE)即Y轴刻度改变；查询号随后被GET_FOCUS_ACTIVE_LINE_INFO覆盖
    /// </summary>
    public enum SYSTEM_COMMAND
    {
        SET_SCALE_TYPE = Display.OPERATE_ID.OPERATE_SCALE_CHANGE,
        GET_PARAMETER = Display.QUERY_ID.OPERATE_QUERY_SIGNAL,
    }

    /// <summary>
    /// 重置图形即图形复位；活动线的信息即活动线的光标(m_wParam为CURSOR)
    /// </summary>
    public enum DISPLAY_COMMAND
    {
        RESET_RENDER = Display.OPERATE_ID.OPERATE_CHAT_RESET,
        GET_FOCUS_ACTIVE_LINE_INFO = Display.QUERY_ID.OPERATE_GET_CURSORVALUE,
    }

    /// <summary>
    /// 幅值图所查找的信号类型：温度信号即多图控件(132)的温度信号类型
    /// </summary>
    public enum ItemType
    {
        temperature = SignalType.TypeTempreature,
    }
}

namespace Display
{
    /// <summary>
    /// 幅值图(AmpChat)接收的命令号；树中无发送方，取OPERATE_ID未用的60-99段中的选定值
    /// </summary>
    public enum OperateID
    {
        SetStaticGlobal = 98,
    }
}
