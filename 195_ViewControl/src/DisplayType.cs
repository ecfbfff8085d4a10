namespace ViewControl
{
    /// <summary>
    /// 3D谱图的显示方式，取值与参数面板图形类型下拉框(cmbGraphType)的序号一致
    /// </summary>
    public enum DisplayType
    {
        XYZ,
        WaterFall,
        Display2d,
        Scatter
    }

    /// <summary>
    /// 3D谱图X轴显示：频率或转速(参数面板cb_XType序号0、1)
    /// </summary>
    public enum AXISSHOW_X_TYPE
    {
        Freq,
        Rotate
    }
}
