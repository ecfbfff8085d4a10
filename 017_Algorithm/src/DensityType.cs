namespace Algorithm
{
    /// <summary>
    /// 概率密度结果类型(DensityAlgParam.m_nDensityType)，值为 DensityAlgorithm 中计算函数表的下标(共7项)
    /// </summary>
    public enum DensityType
    {
        EnumDensityTotalType = 0,           //区间数据个数
        EnumProbabilityStatType,            //概率
        EnumProbabilityStatPerType,         //概率(%)
        EnumProbalilityConsistType,         //概率密度
        EnumProbalilityConsistPerType,      //概率密度(%)
        EnumCumulateConsistType,            //累积概率
        EnumCumulateConsistPerType,         //累积概率(%)
    }

    /// <summary>
    /// 概率密度统计量类型(DensityStatAttri.m_nStatType)；值树中无处记载，选定
    /// </summary>
    public enum DensityStatType
    {
        EnumSkewness = 0,   //偏度
        EnumKurtosis = 1,   //峭度
    }
}
