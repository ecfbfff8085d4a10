namespace Algorithm
{
    /// <summary>
    /// 超限信号文件头
    /// </summary>
    public class OverLimitHeader : SignalHeader
    {
    }
}
