namespace Algorithm
{
    /// <summary>
    /// 应变花类型(YBHAlgParam.m_nYBHType，界面 YBHTypes 的下标 0-4)。
    /// 编号树中无处记载，选定：所需应变片数 ARA 为 2，DRA、TRA 为 3，QRA、PCB 为 4；EP 不在界面列表中
    /// </summary>
    public enum EnumCollectType
    {
        ARA = 0,
        DRA,
        TRA,
        QRA,
        PCB,
        EP,
    }
}
