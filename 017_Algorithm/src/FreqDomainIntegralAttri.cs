namespace Algorithm
{
    /// <summary>
    /// 频域积分信号属性
    /// </summary>
    public class FreqDomainIntegralAttri : SignalAttri
    {
        /// <summary>频域积分算法参数</summary>
        public FreqDomainIntegralParam m_FreqDomainIntegralParam = new FreqDomainIntegralParam();
    }
}
