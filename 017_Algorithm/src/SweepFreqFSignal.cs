namespace Algorithm
{
    /// <summary>
    /// 扫频F通道信号：同 SweepFreqVSignal 频谱中 re 为数值、im 为频率(Hz)，存于扫频数据文件的第0项
    /// </summary>
    public class SweepFreqFSignal : SweepFreqVSignal
    {
        public SweepFreqFSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_nDataIndex = 0;
        }
    }
}
