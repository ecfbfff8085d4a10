namespace Algorithm
{
    /// <summary>
    /// FFT平均次数信号属性
    /// </summary>
    public class FFTAveCountAttri : SignalAttri
    {
        /// <summary>平均次数</summary>
        public int m_AveCount;
    }
}
