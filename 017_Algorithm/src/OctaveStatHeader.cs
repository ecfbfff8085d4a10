namespace Algorithm
{
    /// <summary>
    /// 倍频程统计信号文件头
    /// </summary>
    public class OctaveStatHeader : SignalHeader
    {
    }
}
