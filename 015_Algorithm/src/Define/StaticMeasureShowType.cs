namespace Define
{
    /// <summary>
    /// 静态转速测量显示量(StaticRenneliaShowType，编号来自配置表，树中无处记载)：选定频率0、转速1
    /// </summary>
    public enum StaticMeasureShowType
    {
        SHOWTYPE_RPM = 1,
    }
}
