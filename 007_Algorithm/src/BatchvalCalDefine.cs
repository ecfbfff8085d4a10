namespace Algorithm
{
    /// <summary>
    /// 虚拟通道数据文件每点的字节数(SourceDataOperator.SetParam)：结果按float保存
    /// </summary>
    public enum DataSource
    {
        EX_DATA_VIRCHN = sizeof(float),
    }

    /// <summary>
    /// 批量计算只对其采样参数变化作出响应的测量类型；树中无处记载其编号，取选定值
    /// </summary>
    public enum MeterageType
    {
        MET_VIB_CUMULAT = 901,
    }
}
