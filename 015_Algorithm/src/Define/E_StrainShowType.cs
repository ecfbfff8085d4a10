namespace Define
{
    /// <summary>
    /// 应变显示方式(StrainParam.m_nStrainShowType)：0应变、1应力(参数界面的取值)，0xff为未指定(TimeSignal.m_nTmpStrainShowType的初值)；
    /// 温度显示的编号选定为2
    /// </summary>
    public enum E_StrainShowType : byte
    {
        STRAIN_YINBIAN = 0,     //应变
        STRAIN_YINLI = 1,       //应力
        STRAIN_WENDU = 2,       //温度
        UNIT_UNKNOW = 0xff,     //未指定
    }
}
