namespace Algorithm
{
    /// <summary>
    /// 倍频程统计信号：每个分析块一个统计值，最大值与L10同存一个文件，同三向统计信号按块读回、横轴为块的时刻
    /// </summary>
    class OctaveStatSignal : ThreeDirectionStatSignal
    {
        public OctaveStatSignal()
        {
            m_SignalAttri = new OctaveStatAttri();
            m_Header = new OctaveStatHeader();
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

        public override int GetStatType()
        {
            return GetOctaveStatAttri().m_nDataType;
        }
    }
}
