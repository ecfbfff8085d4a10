namespace Algorithm
{
    /// <summary>
    /// FFT信号
    /// </summary>
    public class FFTSignal : Signal
    {
        public FFTSignal()
        {
            m_SignalAttri = new FFTAttri();
            m_Header = new FFTHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FFT;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FFTAttri GetFFTAttri()
        {
            return (FFTAttri)m_SignalAttri;
        }

        public FFTAttri GetAttri()
        {
            return (FFTAttri)m_SignalAttri;
        }

        public FFTHeader GetFFTHeader()
        {
            return (FFTHeader)m_Header;
        }

        /// <summary>FFT信号属性</summary>
        public FFTAttri m_fftAttri
        {
            get { return (FFTAttri)m_SignalAttri; }
        }

        /// <summary>
        /// 已计算的次数，每取一次加一
        /// </summary>
        private int m_nCalledCount;

        public int GetCalledCount()
        {
            return m_nCalledCount++;
        }

        /// <summary>
        /// 设置FFT点数(分析块大小)
        /// </summary>
        public void SetFFTSize(int nFFTSize)
        {
            SetAnalysisBlockSize(nFFTSize);
        }

        /// <summary>
        /// 设置FFT结果的单位
        /// </summary>
        public void SetFFTUnit(string unit)
        {
            SetUnit(unit);
        }

        public override int GetMaxScreenSize()
        {
            // 谱线数同平均FFT信号：1024点的块显示401条谱线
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

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // 存盘的块同平均FFT信号：FFT算法每块存复数谱
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            return AverageFFTSignal.ReadBlockDataFromFile(this, m_DataOperator, nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
        }

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            return AverageFFTSignal.GetParamValue(GetFFTAttri(), strParamName, out Value);
        }
    }
}
