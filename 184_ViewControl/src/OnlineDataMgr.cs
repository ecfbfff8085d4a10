using System;

namespace ViewControl
{
    /// <summary>
    /// Live data: the values are read again on a Windows Forms timer, whose Tick runs on the UI thread.
    /// </summary>
    internal class OnlineDataMgr : DataMgr
    {
        private System.Windows.Forms.Timer m_Timer;

        public OnlineDataMgr()
            : base()
        {
            m_Timer = new System.Windows.Forms.Timer();
            m_Timer.Interval = 200;
            m_Timer.Tick += m_Timer_Tick;
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            RefreshData();
        }

        public void StartTimer()
        {
            if (m_Timer != null)
                m_Timer.Start();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (m_Timer != null)
            {
                m_Timer.Tick -= m_Timer_Tick;
                m_Timer.Stop();
                m_Timer = null;
            }
        }
    }
}
