namespace Define
{
    /// <summary>
    /// 算法类型(m_AlgorithmType)，值为TimeDefine中的算法ID
    /// </summary>
    public static class AlgorithmType
    {
        public const int ALGORITHM_COUNTERSTATISTICS = Algorithm.TimeDefine.PULSE_ALGORITHM;  //脉冲计数统计
    }
}
