/*
 * Holds save index, per-sample byte size, offset and delay buffer.
 */
namespace Project
{
    public class TrigInfo
    {
        public int m_nSaveIndex=0;
        public int m_nOneDataBytes = 0;
        public int m_nOffset = 0;
        public byte[] m_DelayBuffer = null;
    }
}
