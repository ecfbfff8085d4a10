namespace Define
{
    /// <summary>
    /// 热电阻类型，0是pt10(默认)
    /// </summary>
    public enum E_TYPEPT
    {
        PT10 = 0,
    }
}
