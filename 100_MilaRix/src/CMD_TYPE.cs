namespace Display
{
    /// <summary>
    /// 标识图(XYPointChart.Init)所发的鼠标方式命令号。图形部件(075/207)无这三项命令：普通图的拉框缩放本为横向
    /// (ZoomEdit，按Ctrl拉框)，普通图也无拖动图形的响应，故图形不处理这些命令(ReceiveOperateID返回false)；
    /// 编号为选定值(树中无记载)
    /// </summary>
    public enum CMD_TYPE
    {
        CMD_ZOOM_SET_CURSOR_TYPE = 911,     //缩放拉框类型(wParam为ZOOMTYPE)
        CMD_MOUSE_SWITCH_ACTION = 912,      //鼠标动作切换
        CMD_CCONTROL_MOVING_ENABLE = 913,   //允许拖动图形
    }
}
