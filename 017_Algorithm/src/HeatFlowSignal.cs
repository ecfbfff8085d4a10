namespace Algorithm
{
    /// <summary>
    /// 热流信号
    /// </summary>
    public class HeatFlowSignal : Signal
    {
        public HeatFlowSignal()
        {
            m_SignalAttri = new HeatFlowAttri();
            m_Header = new HeatFlowHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_HEATFLOW;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public HeatFlowAttri GetHeatFlowAttri()
        {
            return (HeatFlowAttri)m_SignalAttri;
        }

        public HeatFlowHeader GetHeatFlowHeader()
        {
            return (HeatFlowHeader)m_Header;
        }
    }
}
