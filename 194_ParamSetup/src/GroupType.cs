namespace ParamSetup
{
    /// <summary>
    /// 转速通道分组方式（RenneliaView分组菜单）：不分组、按测量类型、按量程
    /// </summary>
    public enum GroupType
    {
        Non,//不分组
        Measure,//按测量类型分组
        Meterage,//按量程分组
    }
}
