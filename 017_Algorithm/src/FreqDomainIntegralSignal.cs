namespace Algorithm
{
    /// <summary>
    /// 频域积分信号(时域结果)：积分后的谱做逆FFT所得的时域块，同傅里叶信号
    /// </summary>
    class FreqDomainIntegralSignal : FourierSignal
    {
        public FreqDomainIntegralSignal()
        {
            m_SignalAttri = new FreqDomainIntegralAttri();
            m_Header = new FreqDomainIntegralHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAININTEGRAL;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FreqDomainIntegralAttri GetFreqDomainIntegralAttri()
        {
            return (FreqDomainIntegralAttri)m_SignalAttri;
        }

        public FreqDomainIntegralHeader GetFreqDomainIntegralHeader()
        {
            return (FreqDomainIntegralHeader)m_Header;
        }
    }
}
