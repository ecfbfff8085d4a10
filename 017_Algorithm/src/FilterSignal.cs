namespace Algorithm
{
    /// <summary>
    /// 滤波信号
    /// </summary>
    public class FilterSignal : SerialSignal
    {
        public FilterSignal()
        {
            m_SignalAttri = new FilterAttri();
            m_Header = new FilterHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FILTER;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FilterAttri GetFilterAttri()
        {
            return (FilterAttri)m_SignalAttri;
        }

        public FilterHeader GetFilterHeader()
        {
            return (FilterHeader)m_Header;
        }
    }
}
