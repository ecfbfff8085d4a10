namespace Algorithm
{
    /// <summary>
    /// 傅里叶信号
    /// </summary>
    class FourierSignal : Signal
    {
        public FourierSignal()
        {
            m_SignalAttri = new FourierAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FOURIER;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FourierAttri GetFourierAttri()
        {
            return (FourierAttri)m_SignalAttri;
        }

        /// <summary>
        /// 存盘的块读回，同包络波形等存盘块信号(EnvelopeWaveSignal)
        /// </summary>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }
    }
}
