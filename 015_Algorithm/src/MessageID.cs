namespace Algorithm
{
    /// <summary>
    /// 静态采集数据消息号(SampleData.m_nMessageID)：伴随仪器通道的数据流为1，其它为6
    /// </summary>
    public enum MessageID
    {
        MSG_SAMPLE_DATA_FOR_STREAM = 1,
        CHK_MOUSE_FOR_SAMPLE_DATA = 6,
    }
}
