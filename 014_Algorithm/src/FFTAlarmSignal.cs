namespace Algorithm
{
    /// <summary>
    /// 频谱报警结果信号：每次报警一个统计值(报警值，时间为报警块的时刻)，数据存于 .fftAlarm 文件，
    /// 报警块的位置存于 .pos 文件
    /// </summary>
    public class FFTAlarmSignal : Signal
    {
        private SourceDataOperator m_PosOperator;

        public FFTAlarmSignal()
        {
            m_SignalAttri.m_SignalType = SIGNALTYPE.SIGTYP_FFTALARM;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
        }

        public void SetPosOperator(SourceDataOperator posOperator)
        {
            m_PosOperator = posOperator;
        }
    }
}
