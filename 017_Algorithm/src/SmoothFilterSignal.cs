namespace Algorithm
{
    /// <summary>
    /// 平滑滤波信号
    /// </summary>
    public class SmoothFilterSignal : SerialSignal
    {
        public SmoothFilterSignal()
        {
            m_SignalAttri = new SmoothFilterAttri();
            m_Header = new SmoothFilterHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SMOOTHFILTER;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public SmoothFilterAttri GetSmoothAttri()
        {
            return (SmoothFilterAttri)m_SignalAttri;
        }

        public SmoothFilterHeader GetSmoothHeader()
        {
            return (SmoothFilterHeader)m_Header;
        }
    }
}
