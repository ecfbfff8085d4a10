namespace Algorithm
{
    /// <summary>
    /// 报警信号：每次报警一条记录、另存位置，同 PulseShaftPowerSignal 的统计数据，读法同它
    /// </summary>
    class AlaramSignal : PulseShaftPowerSignal
    {
        public AlaramSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_ALARM;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }
}
