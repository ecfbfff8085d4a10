namespace Algorithm
{
    /// <summary>
    /// 倍频程统计信号
    /// </summary>
    public class OctaveStatSignal : Signal
    {
        public OctaveStatSignal()
        {
            m_SignalAttri = new OctaveStatAttri();
            m_Header = new OctaveStatHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE_STAT;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public OctaveStatAttri GetOctaveStatAttri()
        {
            return (OctaveStatAttri)m_SignalAttri;
        }

        public OctaveStatAttri GetAttri()
        {
            return (OctaveStatAttri)m_SignalAttri;
        }

        public OctaveStatHeader GetOctaveStatHeader()
        {
            return (OctaveStatHeader)m_Header;
        }
    }
}
