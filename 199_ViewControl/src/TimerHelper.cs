/*
 * Counts whole seconds on a one-second DispatcherTimer and shows each count in a Label, formatted
 * by WpfStableTimeSignal.GetDisplayString. Start restarts from zero and Stop freezes the count.
 * Dispose releases the timer, and Start and Stop must not be called after it.
 */
using System;

using System.Windows.Controls;
using System.Windows.Threading;

namespace ViewControl
{
    class TimerHelper
    {
        private int m_TickCount;

        private Label m_Label;

        private DispatcherTimer m_Timer;

        public int TickCount
        {
            get
            {
                return m_TickCount;
            }
        }

        public TimerHelper(Label label)
        {
            m_TickCount = 0;
            m_Label = label;

            m_Timer = new DispatcherTimer();
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            m_Timer.Interval = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// A DispatcherTimer ticks on its dispatcher's thread, so the label can be set here
        /// directly; after three ticks TickCount is 3.
        /// </summary>
        void m_Timer_Tick(object sender, EventArgs e)
        {
            m_TickCount++;
            m_Label.Content = WpfStableTimeSignal.GetDisplayString(m_TickCount);
        }

        public void Start()
        {
            m_TickCount = 0;
            // Stopping before starting restarts the interval, so the first tick comes a full
            // second after the label shows zero.
            m_Timer.Stop();
            m_Label.Content = WpfStableTimeSignal.GetDisplayString(0);
            m_Timer.Start();
        }

        public void Stop()
        {
            m_Timer.Stop();
        }

        public void Dispose()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Tick -= new EventHandler(m_Timer_Tick);
                m_Timer = null;
            }
        }
    }
}
