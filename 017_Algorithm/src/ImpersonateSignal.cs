namespace Algorithm
{
    /// <summary>
    /// 模拟信号
    /// </summary>
    public class ImpersonateSignal : SerialSignal
    {
        public ImpersonateSignal()
        {
            m_SignalAttri = new ImpersonateAttri();
            m_Header = new ImpersonateHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_IMPERSONATE;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public ImpersonateAttri GetImpersonateAttri()
        {
            return (ImpersonateAttri)m_SignalAttri;
        }

        public ImpersonateHeader GetImpersonateHeader()
        {
            return (ImpersonateHeader)m_Header;
        }
    }
}
