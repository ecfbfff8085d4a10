namespace Algorithm
{
    /// <summary>
    /// 应变花结果数据类型的又一组名称，值同 YBHAttri.YBHType
    /// (THETA 即主应力方向角 YBH_ANGLE，VON 即等效应力估算 YBH_ESTIMATE)
    /// </summary>
    public enum ENDataType
    {
        E1 = YBHAttri.YBHType.YBH_E1,
        E2 = YBHAttri.YBHType.YBH_E2,
        Q1 = YBHAttri.YBHType.YBH_Q1,
        Q2 = YBHAttri.YBHType.YBH_Q2,
        TMAX = YBHAttri.YBHType.YBH_TMAX,
        THETA = YBHAttri.YBHType.YBH_ANGLE,
        DIAGONAL = YBHAttri.YBHType.YBH_DIAGONAL,
        S1 = YBHAttri.YBHType.YBH_S1,
        S2 = YBHAttri.YBHType.YBH_S2,
        S3 = YBHAttri.YBHType.YBH_S3,
        S4 = YBHAttri.YBHType.YBH_S4,
        VON = YBHAttri.YBHType.YBH_ESTIMATE,
    }
}
