namespace Algorithm
{
    /// <summary>
    /// 扫频信号属性
    /// </summary>
    public class SweepFreqAttri : SignalAttri
    {
    }
}
