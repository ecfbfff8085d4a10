using DHCompute;
namespace Algorithm
{
    /// <summary>
    /// 扫频F通道信号：频谱中 re 为数值、im 为频率(Hz)
    /// </summary>
    public class SweepFreqFSignal : Signal
    {
        public SweepFreqFSignal()
        {
            m_SignalAttri = new SweepFreqAttri();
            m_Header = new SweepFreqHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public SweepFreqAttri GetSweepFreqAttri()
        {
            return (SweepFreqAttri)m_SignalAttri;
        }

        public SweepFreqHeader GetSweepFreqHeader()
        {
            return (SweepFreqHeader)m_Header;
        }

        private fcomplex[] m_Data;

        public void ClearData()
        {
            m_Data = new fcomplex[GetAnalysisBlockSize()];
        }

        public void SetData(int index, double data)
        {
            fcomplex temp = new fcomplex();
            temp.re = (float)data;
            // 该谱线的频率 = 序号 × 采样频率 / 分析块大小
            temp.im = index * GetSampleFreq() / GetAnalysisBlockSize();
            m_Data[index] = temp;
        }

        public float[] GetYdata()
        {
            float[] yData = new float[m_Data.Length];
            for (int i = 0; i < m_Data.Length; i++)
                yData[i] = m_Data[i].re;
            return yData;
        }

        public float[] GetXdata()
        {
            float[] xData = new float[m_Data.Length];
            for (int i = 0; i < m_Data.Length; i++)
                xData[i] = m_Data[i].im;
            return xData;
        }
    }
}
