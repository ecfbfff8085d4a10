namespace Algorithm
{
    /// <summary>
    /// 轴功率(分段)信号：同脉冲法轴功率信号 PulseShaftPowerSignal 每个统计点一条记录、另存位置，读法同它
    /// </summary>
    class ShaftPowerDivSignal : PulseShaftPowerSignal
    {
        public ShaftPowerDivSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SHAFTPOWER_DIV;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }
}
