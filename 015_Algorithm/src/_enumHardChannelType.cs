namespace Algorithm
{
    /// <summary>
    /// 硬件通道算法类型(m_AlgorithmType)，值为TimeDefine中的算法ID
    /// </summary>
    public enum _enumHardChannelType
    {
        TACHOGRAPH_CHANNEL = TimeDefine.RENNELIA_ALGORITHM,
    }
}
