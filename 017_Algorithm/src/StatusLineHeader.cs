namespace Algorithm
{
    /// <summary>
    /// 状态线信号文件头
    /// </summary>
    public class StatusLineHeader : SignalHeader
    {
    }
}
