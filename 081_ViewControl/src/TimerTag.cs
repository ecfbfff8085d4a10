/*
 * Carries the state of one timed value pick: where and when the value was taken, the sample
 * frequency, the interval and the count limit. It also holds progress counters that the
 * constructor resets to zero.
 */
using CommonInterface;

namespace ViewControl
{
    class TimerTag
    {
        /// <summary>
        /// 取值位置
        /// </summary>
        public long m_GetValuePos = 0;
        public string m_GetValueTime = "";
        
        public float m_SampleFreq;
        public double m_Interval;
        public bool m_IsConsiderCount;
        public int m_TotalCount;
        /// <summary>
        /// 已记录点
        /// </summary>
        public int m_NowCount = 0;
        /// <summary>
        /// 记录除开对应位置外的点数
        /// </summary>
        public int m_AveCount = 0;
        /// <summary>
        /// 定时取平均
        /// </summary>
        public bool m_IsGetAveValue = false;
        public TimerTag(long getValuePos, string getValueTime,float sampleFreq, double interval,
            bool isConsiderCount,int count)
        {
            m_GetValueTime = getValueTime; 
            m_GetValuePos = getValuePos;
            m_SampleFreq = sampleFreq;
            m_Interval = interval;
            m_IsConsiderCount = isConsiderCount;
            m_TotalCount = count;
            m_NowCount = 0;
            m_AveCount = 0;
            m_IsGetAveValue = false;
        }
        /// <summary>
        /// Turns the number of recorded picks into a sample offset by multiplying picks, interval
        /// and frequency, then truncating: 3 picks at interval 0.5 and frequency 1000 give 1500.
        /// </summary>
        public long GetCount()
        {
            return (long)(m_NowCount * m_Interval * m_SampleFreq);
        }
    }
}
