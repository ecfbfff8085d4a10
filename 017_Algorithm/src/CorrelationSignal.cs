namespace Algorithm
{
    /// <summary>
    /// 相关信号(自相关/互相关)：与互相关信号 Correlation2Signal 同为 2N-1 个时延的块，读法与横轴同它
    /// </summary>
    class CorrelationSignal : Correlation2Signal
    {
        public CorrelationSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_CROSSCORRELATION1;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }
}
