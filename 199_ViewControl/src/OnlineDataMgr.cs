/*
 * Refreshes live data on a fixed beat using a Windows Forms timer that calls the inherited
 * RefreshData on each tick. The interval comes from TrialGlobal.RefreshCountPerSecond by integer
 * division: 10 refreshes per second gives 100 ms. The constructor only prepares the timer;
 * StartTimer and StopTimer control it. Dispose stops and drops the timer, after which StartTimer
 * and StopTimer do nothing.
 */
using System;
using Algorithm;
using System.Windows;
using DisplayCommon;
using CommonInterface;
using ObdeVio;
using Channel;
using System.Windows.Forms;

namespace ViewControl
{
    internal class OnlineDataMgr : DataMgr
    {
        private System.Windows.Forms.Timer m_Timer;

        public OnlineDataMgr()
            : base()
        {
            m_Timer = new System.Windows.Forms.Timer();
            m_Timer.Interval = 1000/ TrialGlobal.RefreshCountPerSecond;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            RefreshData();
        }

        public void StartTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Start();
            }
        }

        public void StopTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (m_Timer != null)
            {
                // Unhooks the tick handler before stopping and releasing the timer, so no tick can
                // call RefreshData on a disposed manager.
                m_Timer.Tick -= m_Timer_Tick;
                m_Timer.Stop();
                m_Timer = null;
            }
        }
    }
}
