namespace MilaRix
{
    /// <summary>
    /// 开始菜单发出的命令（StartMenu.Commond）
    /// </summary>
    public enum StartMenuCommond
    {
        InputParameters,
        SaveAs,
        CustomMeasure,
        WindTunnel,
        HeatFlowAnalysis,
        Exit
    }
}
