namespace Algorithm
{
    /// <summary>
    /// 额外通道（按数采）的信号源算法，只是算法类型不同
    /// </summary>
    public class ExtraSignalSourceAlg : SignalSourceAlgorithm
    {
        public ExtraSignalSourceAlg()
            : base()
        {
            m_AlgorithmType = TimeDefine.EXTRA_SIGNAL_SOURCE_ALGORITHM;
        }
    }
}
