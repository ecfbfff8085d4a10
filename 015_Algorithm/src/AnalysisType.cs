namespace Algorithm
{
    /// <summary>
    /// 分析(算法)类型：组按存档中算法节点的AlgType创建算法(Group.CreateDHAlgorithm)。
    /// CANAlgorithm取TimeDefine.CAN_ALGORITHM；其余的值树中没有记载，这里自定，互不相同
    /// </summary>
    public enum AnalysisType
    {
        CANAlgorithm = TimeDefine.CAN_ALGORITHM,
        ANALYSIS_DISTORTION = 100,  //失真度分析
        AcstMatrix,
        RainFlow,                   //雨流
        StrengMapMartix,
        NRO,
        EAT_AOSorDO,
    }
}
