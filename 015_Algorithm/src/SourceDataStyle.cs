namespace Algorithm
{
    /// <summary>
    /// 源数据方式，作SourceDataOperator.SetParam的共享个数：静态数据每个数据单独一份
    /// </summary>
    public enum SourceDataStyle
    {
        SOURCE_STATICE_STYLE = 1,
    }
}
