namespace Algorithm
{
    /// <summary>
    /// 扭矩信号（扭矩算法的输出）
    /// </summary>
    public class TorqueSignal : SerialSignal
    {
        public TorqueSignal()
        {
            m_SignalAttri = new TorqueAttri();
            m_Header = new TorqueHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public TorqueAttri GetDistortionAttri()
        {
            return (TorqueAttri)m_SignalAttri;
        }

        public TorqueHeader GetDistortionHeader()
        {
            return (TorqueHeader)m_Header;
        }
    }
}
