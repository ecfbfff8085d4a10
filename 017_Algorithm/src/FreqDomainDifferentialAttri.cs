namespace Algorithm
{
    /// <summary>
    /// 频域微分信号属性
    /// </summary>
    public class FreqDomainDifferentialAttri : SignalAttri
    {
        /// <summary>频域微分算法参数</summary>
        public FreqDomainDifferentialParam m_FreqDomainDifferentialParam = new FreqDomainDifferentialParam();
    }
}
