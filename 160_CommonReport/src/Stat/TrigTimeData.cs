/*
 * Holds a trigger time and value plus paired time and data arrays from before and after it.
 */
namespace CommonReport.Stat
{
    using Algorithm;

    public struct TrigTimeData
    {
        public float m_TrigTime;
        public float m_TrigData;
        public float[] m_BeforeTimeData;
        public float[] m_BeforeData;
        public float[] m_AfterTimeData;
        public float[] m_AfterData;
    }
}
