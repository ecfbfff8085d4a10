namespace Define
{
    /// <summary>
    /// 通道工程量纲类型(m_MeterageType)。应变为6(参数界面以量纲6/7选应变/应力显示，Channel.MeasureEnums.cs中6、7为应变、应力)；
    /// LINE1树中无处记载，选定为不与任何量纲重合的值
    /// </summary>
    public enum ChannelMeterage
    {
        YINBIAN = 6,        //应变
        LINE1 = 1000,
    }
}
