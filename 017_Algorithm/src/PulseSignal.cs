namespace Algorithm
{
    /// <summary>
    /// 脉冲运算结果信号（PulseAlgorithm 的输出，信号类型为脉冲）
    /// </summary>
    public class PulseSignal : SerialSignal
    {
        public PulseSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_PULSE;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
    }
}
