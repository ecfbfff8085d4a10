namespace Algorithm
{
    /// <summary>
    /// 扭振稳态（平均）角速度信号
    /// </summary>
    public class TorqueAverageDeg_SSignal : TorqueInsantDeg_SSignal
    {
        public TorqueAverageDeg_SSignal()
        {
            this.m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_AVERAGE_DEG_S;
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
        }
    }
}
