namespace Algorithm
{
    /// <summary>
    /// 微分信号
    /// </summary>
    public class DifferentialSignal : SerialSignal
    {
        public DifferentialSignal()
        {
            m_SignalAttri = new DifferentialAttri();
            m_Header = new DifferentialHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_DIFFERENTIAL;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public DifferentialAttri GetDifferentialAttri()
        {
            return (DifferentialAttri)m_SignalAttri;
        }

        public DifferentialHeader GetDifferentialHeader()
        {
            return (DifferentialHeader)m_Header;
        }
    }
}
