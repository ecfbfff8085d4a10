namespace Define
{
    /// <summary>
    /// 热电偶类型，K型为0(同Channel.THERMO_TYPE)
    /// </summary>
    public enum E_TYPETHERMO
    {
        TYPE_K = 0,
    }
}
