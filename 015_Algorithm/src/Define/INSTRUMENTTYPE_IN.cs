namespace Define
{
    /// <summary>
    /// 仪器类型(m_nInstrumentType)中需特别处理的几种。树中无处记载其编号，选定在Channel.INSTRUMENT_TYPE
    /// 的编号之后(自200起)，不与已有仪器重合
    /// </summary>
    public enum INSTRUMENTTYPE_IN
    {
        INSTRUMENTTYPE_DH5945 = 200,
        INSTRUMENTTYPE_DH5945_E3 = 201,
        INSTRUMENTTYPE_DH5866_5 = 202,
        INSTRUMENTTYPE_DH5944 = 203,
        INSTRUMENTTYPE_DH2610_1 = 204,
    }
}
