namespace Algorithm
{
    public partial class Signal : ISignalInfoQuery
    {
        // the source types AnalysisMath's injector analysis reads under these names: a rotation speed over time and an ordinary time signal
        public const int SIGNAL_TYPE_SPEED_TIMEN = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE;
        public const int SIGNAL_TYPE_AV = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
        // the octave signal's type under the name OctaveAlgorithmChat's files use
        public const int OCTAVE_SIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE;
        // what a view hangs on the signal (the math view keeps the row's top flag here; none is 0)
        public object Tag { get; set; }
        /// <summary>
        /// 建立信号属性、信号头和码跳数据(子类已建立的保留)，并用属性更新信号头
        /// </summary>
        protected virtual void InitSignalAttri()
        {
            if (m_PickJumpData == null)
            {
                m_PickJumpData = new PickupJumpData();
            }
            if (m_SignalAttri == null)
            {
                m_SignalAttri = new SignalAttri();
            }
            if (m_Header == null)
            {
                m_Header = new SignalHeader();
            }
            m_Header.UpdateHeader(m_SignalAttri);
        }

        /// <summary>
        /// 块缓冲中每块的最小点数，与时间序列缓冲的最小个数相同
        /// </summary>
        protected virtual int GetMinBlockSize()
        {
            return 1024;
        }
    }
}
