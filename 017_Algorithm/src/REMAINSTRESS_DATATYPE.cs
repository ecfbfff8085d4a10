namespace Algorithm
{
    /// <summary>
    /// 残余应力结果数据类型(RemainStressAttri.m_DataType)；按 RemainStressOption 的选项顺序编号(选定)
    /// </summary>
    public enum REMAINSTRESS_DATATYPE
    {
        E1 = 0,
        E2,
        E3,
        Qmax,
        Qmin,
        Qr,
        Qx,
        Qy,
        Angle,
    }
}
