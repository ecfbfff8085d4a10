namespace Algorithm
{
    /// <summary>
    /// 扫频信号文件头
    /// </summary>
    public class SweepFreqHeader : SignalHeader
    {
    }
}
