/*
 * Repeats a button action on a WinForms timer. Start stores the button kind and starts a 100 ms
 * timer, and each tick raises DoClickWork with that kind. Handlers are therefore called about ten
 * times a second until Stop or Dispose.
 */
using System;
using System.Windows.Forms;

namespace ViewControl
{
    internal class SequenceClickControl
    {
        private ButtonKind m_ButtonKind;
        private Timer m_DoClickWorkTimer;//单击执行定时器

        public event System.Action<ButtonKind> DoClickWork;

        public SequenceClickControl()
        {
            m_DoClickWorkTimer = new Timer();
            m_DoClickWorkTimer.Interval = 100;
            m_ButtonKind = ButtonKind.Non;
            m_DoClickWorkTimer.Tick += new System.EventHandler(m_Timer_Tick);
        }

        /// <summary>
        /// 执行单击事件(只执行1一次单击事件，由定时器引发)
        /// </summary>
        public void Start(ButtonKind buttonKind)
        {
            m_ButtonKind = buttonKind;
            // If the timer is already running, only the stored kind changes, and the following
            // ticks use the new kind.
            m_DoClickWorkTimer.Start();
        }

        /// <summary>
        /// 停止执行单击事件
        /// </summary>
        public void Stop()
        {
            m_DoClickWorkTimer.Stop();
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            DoClickWorkFunc();
        }

        /// <summary>
        /// 执行单击事件
        /// </summary>
        private void DoClickWorkFunc()
        {
            // With no subscribers, ticks do nothing.
            if (DoClickWork != null)
            {
                //执行单击事件
                DoClickWork(m_ButtonKind);
            }
        }

        /// <summary>
        /// Stops the timer, unhooks the tick handler and disposes the timer, so the object must not
        /// be started again.
        /// </summary>
        public void Dispose()
        {
            Stop();
            this.m_DoClickWorkTimer.Tick -= new System.EventHandler(this.m_Timer_Tick);

            this.m_DoClickWorkTimer.Dispose();
        }
    }
}
