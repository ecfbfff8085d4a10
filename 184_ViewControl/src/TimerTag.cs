using System;

namespace ViewControl
{
    /// <summary>
    /// 手动取平均值定时器参数: the click time and the channel positions taken at the click.
    /// </summary>
    class HandAveValueTimerTag
    {
        public DateTime m_StartTime;
        public long[] ListPos;
    }

    /// <summary>
    /// 自动取值定时器参数: each point's time is the start plus AddCount intervals.
    /// </summary>
    class AutoTimerTag
    {
        public DateTime m_StartTime;
        public float m_IntervalSecond;
        public int TickCount;
        public int AddCount;

        public DateTime GetCurrentTime()
        {
            return m_StartTime.AddSeconds(m_IntervalSecond * AddCount);
        }
    }

    /// <summary>
    /// 自动取平均值定时器 设置时间间隔参数: the next average starts m_Index intervals after the start.
    /// </summary>
    class AutoAveSetIntervalTimerTag
    {
        public DateTime m_StartTime;
        public float m_IntervalSecond;
        public int m_Index;

        public DateTime GetCurrentTime()
        {
            return m_StartTime.AddSeconds(m_IntervalSecond * m_Index);
        }
    }

    /// <summary>
    /// 自动取平均值定时器参数
    /// </summary>
    class AutoGetAveValueTimerTag
    {
        public DateTime m_StartTime;
        public int m_Index;
    }
}
