/*
 * Holds a sample status, a position, a time string, an averaging flag and a count as public
 * fields, each set once by the constructor.
 */
namespace ViewControl
{
    class TimerTag
    {
        public string m_SampleStatus;
        public long m_GetValuePos;
        public string m_GetValueTime;
        public bool m_IsAve;
        public long m_AveCount;

        public TimerTag(string sampleStatus, long getValuePos, string getValueTime,  bool isAve,long aveCount)
        {
            m_SampleStatus = sampleStatus;
            m_GetValueTime = getValueTime;
            m_GetValuePos = getValuePos;
            m_IsAve = isAve;
            m_AveCount = aveCount;
        }
    }
}
