namespace Algorithm
{
    /// <summary>
    /// 倍频程信号文件头
    /// </summary>
    public class OctaveHeader : SignalHeader
    {
    }
}
