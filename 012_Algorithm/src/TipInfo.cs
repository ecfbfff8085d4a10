namespace Algorithm
{
    /// <summary>
    /// 本插件提示的文本编号(选定，源码未记录；与 52106、52108 同属本插件)
    /// </summary>
    public enum TipInfo
    {
        TipInfo_UdpDebugSequenceFormat = 52107,  //调试日志：时间、包序号、包ID、数据个数、首个数据、文件时间
    }
}
