/*
 * Holds an hour, minute and second that are set together through Init. The properties can be read
 * from anywhere but set only inside the class, and Init applies no range checks.
 */
namespace Project
{
    class LinkTime
    {
        int m_nHour;
        public int Hour
        {
            get { return m_nHour; }
            private set { m_nHour = value; }

        }

        int m_nMinute;
        public int Minute
        {
            get { return m_nMinute; }
            private set { m_nMinute = value; }
        }

        int m_nSecond;
        public int Second
        {
            get { return m_nSecond; }
            private set { m_nSecond = value; }
        }

        public void Init(int hour, int minute, int second)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
        }
    }
}
