namespace Algorithm
{
    /// <summary>
    /// 频率特性信号
    /// </summary>
    public class FreqCharacterSignal : Signal
    {
        public FreqCharacterSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_FREQCHARACTERSEND;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
    }
}
