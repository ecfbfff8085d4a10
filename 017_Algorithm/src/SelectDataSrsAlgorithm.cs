namespace Algorithm
{
    /// <summary>
    /// 冲击响应谱的选数据计算（HardWareCfg.ini 的 IsSrsCalSelectData 为 1 时 SRSGroup 创建）；
    /// 调用处只用到构造，其余计算与 SRSAlgorithm 相同
    /// </summary>
    public class SelectDataSrsAlgorithm : SRSAlgorithm
    {
    }
}
