namespace Algorithm
{
    /// <summary>
    /// 傅里叶信号
    /// </summary>
    class FourierSignal : Signal
    {
        public FourierSignal()
        {
            m_SignalAttri = new FourierAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FOURIER;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FourierAttri GetFourierAttri()
        {
            return (FourierAttri)m_SignalAttri;
        }
    }
}
