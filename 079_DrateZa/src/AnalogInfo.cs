/*
 * Holds one segment's index, its real and analog serial data counts and a start position that can
 * be set later. The end position follows from the start position and the real count.
 */
namespace DrateZa
{
    public class AnalogInfo
    {
        int m_SegmentIndex;
        long m_RealSerialDataCount;
        long m_AnalogSerialDataCount;
        long m_StartPos;
        public int SegmentIndex { get { return m_SegmentIndex; } }
        public long RealSerialDataCount { get { return m_RealSerialDataCount; } }
        public long AnalogSerialDataCount { get { return m_AnalogSerialDataCount; } }
        public long StartPos { get { return m_StartPos; } set { m_StartPos = value; } }
        /// <summary>
        /// Inclusive last position: start 100 with a real count of 50 gives 149.
        /// </summary>
        public long EndPos { get { return m_StartPos + m_RealSerialDataCount - 1; } }
        public AnalogInfo(int SegmentIndex,
          long RealSerialDataCount,
          long AnalogSerialDataCount)
        {
            m_SegmentIndex = SegmentIndex;
            m_RealSerialDataCount = RealSerialDataCount;
            m_AnalogSerialDataCount = AnalogSerialDataCount;
        }
    }
}
