namespace Algorithm
{
    /// <summary>
    /// 三向信号文件头
    /// </summary>
    public class ThreeDirectionHeader : SignalHeader
    {
    }
}
