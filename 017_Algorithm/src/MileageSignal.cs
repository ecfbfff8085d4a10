namespace Algorithm
{
    /// <summary>
    /// 里程信号
    /// </summary>
    public class MileageSignal : SerialSignal
    {
        public MileageSignal()
        {
            m_SignalAttri = new SpeedAndMileageAttri();
            m_Header = new SpeedAndMileageHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = nSignalType;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public SpeedAndMileageAttri GetMileageAttri()
        {
            return (SpeedAndMileageAttri)m_SignalAttri;
        }

        public SpeedAndMileageHeader GetMileageHeader()
        {
            return (SpeedAndMileageHeader)m_Header;
        }

        /// <summary>里程信号类型</summary>
        public const int nSignalType = SIGNAL_TYPE.SIGNAL_TYPE_MILEAGE;
    }
}
