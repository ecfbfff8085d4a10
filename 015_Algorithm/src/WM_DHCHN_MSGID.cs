namespace Algorithm
{
    /// <summary>
    /// 静态采集数据消息号(SampleData.m_nMessageID)：伴随仪器通道为1，其它为6
    /// </summary>
    public enum WM_DHCHN_MSGID
    {
        WM_INSTR_SAMPLE = 1,
        WM_ALG_SAMPLE = 6,
    }
}
