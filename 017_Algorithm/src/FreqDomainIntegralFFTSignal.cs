namespace Algorithm
{
    /// <summary>
    /// 频域积分信号(频谱结果)：积分后各谱线(序号×采样频率/块长)的幅值，谱线数与横轴同FFT信号
    /// </summary>
    class FreqDomainIntegralFFTSignal : FreqDomainIntegralSignal
    {
        public FreqDomainIntegralFFTSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAININTEGRAL_FFT;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public override int GetMaxScreenSize()
        {
            // 1024点的块显示401条谱线
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return ZalneBex.AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, null);
        }
    }
}
