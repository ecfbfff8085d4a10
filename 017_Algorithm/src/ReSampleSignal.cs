namespace Algorithm
{
    /// <summary>
    /// 重采样信号
    /// </summary>
    public class ReSampleSignal : SerialSignal
    {
        public ReSampleSignal()
        {
            m_SignalAttri = new ReSampleAttri();
            m_Header = new ReSampleHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_REMEASURE_TIME;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public ReSampleAttri GetReSampleAttri()
        {
            return (ReSampleAttri)m_SignalAttri;
        }

        public ReSampleHeader GetReSampleHeader()
        {
            return (ReSampleHeader)m_Header;
        }
    }
}
