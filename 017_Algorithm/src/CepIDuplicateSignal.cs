namespace Algorithm
{
    /// <summary>
    /// 逆倒谱信号
    /// </summary>
    public class CepIDuplicateSignal : Signal
    {
        public CepIDuplicateSignal()
        {
            m_SignalAttri = new CepAttri();
            m_Header = new CepHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_CEP_IDUPLICATE;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public CepAttri GetCepAttri()
        {
            return (CepAttri)m_SignalAttri;
        }

        public CepHeader GetCepHeader()
        {
            return (CepHeader)m_Header;
        }
    }
}
