namespace Algorithm
{
    /// <summary>
    /// 峰值信号文件头
    /// </summary>
    public class PeakValueHeader : SignalHeader
    {
    }
}
