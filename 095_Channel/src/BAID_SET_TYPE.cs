namespace Channel
{
    /// <summary>
    /// 仪器型号（GetDefaultInstrumentInfo 的型号）：CK 型，选定值（树中无记载）
    /// </summary>
    public enum BAID_SET_TYPE
    {
        CK = 1,
    }
}
