namespace Algorithm
{
    /// <summary>
    /// 算法类型(m_AlgorithmType / CreateDHAlgorithm的类型)，值为TimeDefine中的算法ID
    /// </summary>
    public enum E_AlgorithmType
    {
        emOutStatType = TimeDefine.EXTRA_OUTDATA_STAT_ALGORITHM,
        Deg_S = TimeDefine.TORQUE_DEG_S_ALGORITHM,
        Special = 2,                    //AnalysisMath's differential algorithm (its ALGORITHM_TYPE.DIFFERENTIAL_ALGORITHM)
    }
}
