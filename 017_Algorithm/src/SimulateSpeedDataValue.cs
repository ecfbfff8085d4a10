namespace Algorithm {
    internal class SimulateSpeedDataValue {
        /// <summary>
        /// A value of -1 marks a position as not yet recorded, and both checks below compare
        /// against it.
        /// </summary>
        private const int InValidDataPos = -1;
        public long m_LastTimeSerialPos;            // 上一次记录时间序列的位置
        public float m_LastTimeSerialValue;         // 上一次记录时间序列的值
        public long m_LastAlarmPos;                 // 上一次报警的开始位置
        public long m_LastSpeedValuePos;            // 上一次记录速度开始序列
        public SimulateSpeedDataValue() {
            Reset();
        }

        /// <summary>
        /// Puts the time-series and alarm positions back to -1, so IsSetTimeSerialPos and IsAlarm
        /// both return false until new positions are set.
        /// </summary>
        public void Reset() {
            m_LastTimeSerialValue = 0;
            m_LastTimeSerialPos = InValidDataPos;
            m_LastAlarmPos = InValidDataPos;
            // The speed start position goes to 0 rather than -1, and no method here checks it for
            // the unset value.
            m_LastSpeedValuePos = 0;
        }
        public bool IsSetTimeSerialPos() {
            return m_LastTimeSerialPos != InValidDataPos;
        }
        // 是否报警
        public bool IsAlarm() {
            return m_LastAlarmPos != InValidDataPos;
        }
    }
}
