/*
 * Holds a sample value paired with its position, where position -1 marks an unset entry that Reset
 * restores without touching the value.
 */
namespace Algorithm
{
    class DataValue
    {
        const int InValidDataPos = -1;
        public long m_Pos;
        public float m_Value;

        public DataValue()
        {
            m_Value = 0;
            Reset();
        }

        public void Reset()
        {
            m_Pos = InValidDataPos;
        }

        public bool IsSetPos()
        {
            return (m_Pos != InValidDataPos);
        }
    }
}
