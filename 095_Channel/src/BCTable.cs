namespace Channel
{
    /// <summary>
    /// PCI1553总线控制器(BC)的一条消息：发送/接收终端地址和子地址、周期、数据长度、所用通道(A/B)
    /// </summary>
    public class BCTable
    {
        public int m_bSelA = 1;                 //1-通道A 0-通道B
        public int m_nSendAddress;              //发送RT地址
        public int m_nSendSubAddress;           //发送子地址
        public int m_nReceiveAddress;           //接收RT地址
        public int m_nReceiveSubAddress;        //接收子地址
        public int m_nCycTime;                  //周期
        public int m_nDataCount;                //数据长度

        public BCTable Clone()
        {
            return (BCTable)MemberwiseClone();
        }

        //复制另一条消息的内容到本条
        public void CopyData(BCTable table)
        {
            m_bSelA = table.m_bSelA;
            m_nSendAddress = table.m_nSendAddress;
            m_nSendSubAddress = table.m_nSendSubAddress;
            m_nReceiveAddress = table.m_nReceiveAddress;
            m_nReceiveSubAddress = table.m_nReceiveSubAddress;
            m_nCycTime = table.m_nCycTime;
            m_nDataCount = table.m_nDataCount;
        }
    }
}
