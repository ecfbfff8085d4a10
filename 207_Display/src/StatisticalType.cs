namespace Display
{
    /// <summary>
    /// XY图统计类型(Condition.m_nStatType，-1为不统计)中按时间间隔出点的两种
    /// </summary>
    public enum StatisticalType
    {
        少数脉冲 = 0,     //少数脉冲
        心率 = 1,         //心率
    }
}
