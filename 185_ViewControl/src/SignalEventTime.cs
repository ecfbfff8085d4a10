/*
 * Keeps the panel from refreshing on every data change. A one-second DispatcherTimer starts in the
 * constructor. SetIsDeal(true) marks data as pending, and a tick that sees the mark and finds at
 * least two seconds since the last refresh calls the panel's SetDataSource, clears the mark and
 * restarts the two-second wait. DisposeTimer unhooks the handler and stops the timer. Until a
 * refresh happens, the wait is measured from construction.
 */
using System;
using System.Windows.Threading;
using Algorithm;

namespace ViewControl
{
    public class SignalEventTime
    {
        private const int TICKTIME = 2;
        private const int TIMEINTERVAL = 1000;
        private DispatcherTimer m_Timer;
        private DateTime m_LastDateTime;
        private bool m_bIsDeal;
        private MainPanel m_MainPanel;
        public SignalEventTime(MainPanel _MainPanel)
        {
            InitTimer();
            m_MainPanel = _MainPanel;
        }

        private void InitTimer()
        {
            m_LastDateTime = DateTime.Now;
            m_Timer = new DispatcherTimer();
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            m_Timer.Interval = TimeSpan.FromMilliseconds(TIMEINTERVAL);
            m_Timer.Start();
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            if (m_bIsDeal)
            {
                if ((DateTime.Now - m_LastDateTime).Seconds >= TICKTIME)
                {
                    m_MainPanel.SetDataSource();
                    m_bIsDeal = false;
                    m_LastDateTime = DateTime.Now;
                }
            }
        }

        public void SetIsDeal(bool isDeal)
        {
            m_bIsDeal = isDeal;
        }
        public void DisposeTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Tick -= new EventHandler(m_Timer_Tick);
                m_Timer.Stop();
            }
        }
    }
}
