namespace Define
{
    /// <summary>
    /// PT接线方式(m_nLinkType，编号来自配置的LinkType表，树中无处记载)：选定二线制0、三线制1
    /// </summary>
    public enum E_LinkType
    {
        LINE3 = 1,
    }
}
