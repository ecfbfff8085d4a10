/*
 * Shows the GPS state of two hardware sources, named Clock and 5953, in a window. It polls the
 * hardware controller every three seconds through a DispatcherTimer. SetParam stores the
 * controller and starts the timer. Each tick asks for both sources' status and writes the
 * satellite count and a ready text into two text blocks per source, or "-" when unavailable.
 * Closing the window stops the timer and clears it.
 */
using Common;
using ObdeVio;
using System;
using System.Windows;
using System.Windows.Threading;

namespace MilaRix
{
    /// <summary>
    /// GpsStatus.xaml 的交互逻辑
    /// </summary>
    public partial class GpsStatus : FenbeVel.DHWindow
    {
        /// <summary>
        /// Can also be set through MainController, but only SetParam starts the timer.
        /// </summary>
        private IMainController m_mainController = null;
        public IMainController MainController
        {
            get { return m_mainController; }
            set { m_mainController = value; }
        }

        public GpsStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called after construction for the window to update. A second call while the
        /// timer exists stops it rather than restarting it.
        /// </summary>
        public void SetParam(IMainController Controller)
        {
            m_mainController = Controller;
            CheckTimer();
        }

        /// <summary>
        /// Static, so it is shared by all GpsStatus windows and stays bound to the Timer_Tick of
        /// the window that created it.
        /// </summary>
        private static DispatcherTimer m_Timer;
        private void CheckTimer()
        {
            if (null == m_Timer)
            {
                m_Timer   = new DispatcherTimer();
                m_Timer.Tick += new EventHandler(Timer_Tick);
                m_Timer.Interval = TimeSpan.FromSeconds(3);
                m_Timer.Start();
            }
            else  
            {
                m_Timer.Stop();
            }
        }

        /// <summary>
        /// A null controller stops the timer for good; it restarts only through CheckTimer after
        /// CloseWindow has cleared it.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (null == m_mainController)
                {
                    m_Timer.Stop();
                    return;
                }

                bool   bGetClock;
                int    nClockCount;
                bool   bClockReady;
                bool   bGet5953;
                int    n5953Count;
                bool   b5953Ready;

                bool bRes = m_mainController.GetHardWareCtrl().GetGPSClockStatus(out bGetClock, out nClockCount, out bClockReady,
                                                                                 out bGet5953, out n5953Count, out b5953Ready);

                // A false result from the hardware query shows both sources as unavailable, the
                // same as when each source reports nothing.
                if (bRes)
                {
                    this.SetClockStatus(bGetClock, nClockCount, bClockReady);
                    this.Set5953Status(bGet5953, n5953Count, b5953Ready);
                }
                else
                {
                    this.SetClockStatus(false, 0, false);
                    this.Set5953Status(false, 0, false);
                }
                
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// When bGet is false, both text blocks show "-" and count and bReady are ignored;
        /// otherwise bReady chooses one of two localized texts.
        /// </summary>
        private void SetClockStatus(bool bGet, int count, bool bReady)
        {
            if (bGet)
            {
                 tbClockGPSCount.Text = count.ToString();
                 tbClockStatus.Text = bReady ?  MultiLanguage.GetText(27251) : MultiLanguage.GetText(27252);
            }
            else
            {
                 tbClockGPSCount.Text = "-";
                 tbClockStatus.Text = "-";
            }
        }

        private void Set5953Status(bool bGet, int count, bool bReady)
        {
            if (bGet)
            {
                tb5953GPSCount.Text = count.ToString();
                tb5953Status.Text = bReady ? MultiLanguage.GetText(27251) : MultiLanguage.GetText(27252);
            }
            else
            {
                tb5953GPSCount.Text = "-";
                tb5953Status.Text = "-";
            }
        }

        /// <summary>
        /// Clearing the static timer on close lets a later window's SetParam create a fresh one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            if (null != m_Timer)
            {
                m_Timer.Stop();
                m_Timer = null;
            }
        }
    }
}
