namespace Algorithm
{
    /// <summary>
    /// 算法类型(m_AlgorithmType / CreateDHAlgorithm的类型)，值为TimeDefine中的算法ID
    /// </summary>
    public enum ALG_TYPE
    {
        ALG_TYPE_EXTRAIO = TimeDefine.EXTRA_IO_ALGORITHM,
        ALG_TYPE_FORCE_SIGNALSOURCE = TimeDefine.FORCESIGNAL_ALGORITHM,
        ALG_TORQUEPROCESS = TimeDefine.TORQUE_DEG_ALGORITHM,
    }
}
