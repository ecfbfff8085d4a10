namespace Algorithm
{
    /// <summary>
    /// 相关信号(自相关/互相关)
    /// </summary>
    public class CorrelationSignal : Signal
    {
        public CorrelationSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_CROSSCORRELATION1;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
    }
}
