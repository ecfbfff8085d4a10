namespace Algorithm
{
    /// <summary>
    /// 频域微分信号(频谱结果)：负阶次的频域积分的谱，谱线与横轴同频域积分的频谱
    /// </summary>
    class FreqDomainDifferentialFFTSignal : FreqDomainIntegralFFTSignal
    {
        public FreqDomainDifferentialFFTSignal()
        {
            m_SignalAttri = new FreqDomainDifferentialAttri();
            m_Header = new FreqDomainDifferentialHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAINDIFFAL_FFT;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FreqDomainDifferentialAttri GetFreqDomainDifferentialAttri()
        {
            return (FreqDomainDifferentialAttri)m_SignalAttri;
        }

        public FreqDomainDifferentialHeader GetFreqDomainDifferentialHeader()
        {
            return (FreqDomainDifferentialHeader)m_Header;
        }
    }
}
