namespace Algorithm
{
    /// <summary>
    /// 数据就绪消息号(SampleData.m_nMessageID)，与Sensor分发采集数据时的编号一致
    /// </summary>
    public enum MESSAGEIDType
    {
        MESSAGEID_DATAREADY = 0,            //模拟通道数据
        MESSAGEID_TEAM_DATAREADY = 5,       //单个通道组数据
        MESSAGEID_OUTDATAREADY = 7,         //输出数据
        MESSAGEID_DIGITDATAREADY = 8,       //数字通道数据
        MESSAGEID_MOOGIODATAREADY = 12,     //ValrolorIO数据
    }
}
