namespace Algorithm
{
    /// <summary>
    /// 频域数据清除信号文件头
    /// </summary>
    public class FreqDatasClearHeader : SignalHeader
    {
    }
}
