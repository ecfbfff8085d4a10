namespace Algorithm
{
    /// <summary>
    /// 硬件算法类型(m_AlgorithmType)，值为TimeDefine中的算法ID(硬件组类型见DataConvert.DHAlgorithmType)
    /// </summary>
    public enum DHAlgorithmType
    {
        AlgType_ExtraRennelia = TimeDefine.EXTRATACHO_ALGORITHM,
        AlgType_ChannelSignalSource = TimeDefine.SIGNAL_SOURCE_ALGORITHM,
        ALGORITHM_TORSIONAL_STATIC = TimeDefine.TORQUE_INSTANT_ALGORITHM,   //瞬态扭矩
        DHALG_TTR = 901,                                                    //传递合成(TTRAlgorithm)，值为选定，源码未记录
        // AnalysisMath's algorithm codes (its ALGORITHM_TYPE)
        ALG_VIRCHN = 0,
        Pulse = 27,
        AT_PEAKVALUE = 29,
        FREQ_DIFFERENTIAL = 43,
    }
}
