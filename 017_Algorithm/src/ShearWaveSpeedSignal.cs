namespace Algorithm
{
    /// <summary>
    /// 剪切波速信号：每次触发一条记录(Vs、Vv两值)、另存位置，同 PulseShaftPowerSignal 的统计数据，读法同它
    /// </summary>
    class ShearWaveSpeedSignal : PulseShaftPowerSignal
    {
        public ShearWaveSpeedSignal()
        {
            m_SignalAttri = new ShearWaveSpeedAttri();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SHEARWAVESPEED;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public ShearWaveSpeedAttri GetShearWaveSpeedAttri()
        {
            return (ShearWaveSpeedAttri)m_SignalAttri;
        }

        // 记录中Vs在前、Vv在后，序号即数据类型
        public override int GetSaveDataIndex()
        {
            return GetShearWaveSpeedAttri().m_nDataType;
        }
    }
}
