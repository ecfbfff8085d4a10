namespace AnalysisInterface
{
    /// <summary>
    /// 扭矩处理结果文件每个记录的字节数(SourceDataOperator.SetParam的dataByteSize)，同其它扭矩统计算法建文件时用的16
    /// </summary>
    public enum DATA_RECORD_TYPE
    {
        REAL_PROCESS = 16,
    }
}
