namespace Display
{
    /// <summary>
    /// 采样数据处理结果：值越大，需要重算的越多（图表取各线中的最大值统一处理）
    /// </summary>
    public enum RSD_PROCESS
    {
        NONE_PROCESS = 0,   //无需处理
        REFRESH_PROCESS,    //仅重绘
        CURSOR_PPROCESS,    //重算光标像素
        PELS_PROCESS,       //重算坐标与像素
        CROSS_SCREEN_PRC,   //跨屏，重取坐标数据

        RSD_NONE = NONE_PROCESS,
        RSD_CURSOR = CURSOR_PPROCESS,
        RSD_CALCULATE = PELS_PROCESS,
        RSD_WHOLE = CROSS_SCREEN_PRC,
    }
}
