namespace Algorithm
{
    /// <summary>
    /// 读取时需先取修正通道数据的测量类型：组内修正为应变通道(Channel.MEASURE_TYPE_STRAINMETER)；
    /// 过程/插件通道的编号树中无处记载，选定(同Define.SignalTypeConst，不与硬件测量类型重合)
    /// </summary>
    public enum PHYSICALCHN_TYPE : ushort
    {
        GROUP_TYPE = 2,
        CHANNEL_PROCESS_TYPE = 300,
        CHANNEL_PLUGIN_PROCESSTYPE = 301,
    }
}
