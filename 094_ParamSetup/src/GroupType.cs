namespace ParamSetup
{
    /// <summary>
    /// 通道分组方式（GPSView分组菜单）：按机箱、按测量类型
    /// </summary>
    public enum GroupType
    {
        MacType,//按机箱分组
        MeasureType,//按测量类型分组
    }
}
