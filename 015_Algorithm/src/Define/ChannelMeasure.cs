namespace Define
{
    /// <summary>
    /// 按枚举使用的通道测量类型，值与SignalTypeConst同名常量一致
    /// </summary>
    public enum ChannelMeasure
    {
        STRAIN_CHN_TYPE = SignalTypeConst.STRAIN_CHN_TYPE,  //应变
        FORCE_CHN_TYPE = SignalTypeConst.FORCE_CHN_TYPE,    //力
    }
}
