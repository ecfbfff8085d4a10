/*
 * Shows a progress window on its own STA thread and passes calls to it through static delegates
 * that are bound to the window's methods. StartProcessBar waits on a ManualResetEvent until the
 * window thread has set those delegates. The window's cancel event sets a static flag that the
 * export loops poll.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using ObdeVio;
using FenbeVel;

namespace ExportDatas
{
    public class ProgressBarUtil
    {
        /// <summary>
        /// Set to true by the window's cancel event; the export loops read the field directly.
        /// </summary>
        public static bool m_IsExportCanceled = false;
        private static ExportDataPlugin.ProcessBarWindow m_pbWin = null;
        private static ResetEventHandler onReset;
        private static DismissEventHandler onDismiss;
        private static IncreaseEventHandler onIncrease;
        /// <summary>
        /// StartProcessBar resets this before starting each thread, so WaitOne waits for the new
        /// window and not an earlier one.
        /// </summary>
        private static readonly ManualResetEvent m_WindowReady = new ManualResetEvent(false);
        private delegate void DismissEventHandler();
        private delegate void IncreaseEventHandler(int value, string title);
        private delegate void ResetEventHandler();
        private static void ThreadFunc()
        {
            m_pbWin = new ExportDataPlugin.ProcessBarWindow();
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);
            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);
            m_WindowReady.Set();
            // ShowDialog blocks this thread until the window closes. Only then is m_pbWin cleared;
            // the delegates stay assigned.
            m_pbWin.ShowDialog();
            m_pbWin = null;
        }
        static void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }
       
        public static void StartProcessBar()
        {
            Thread th1 = new Thread(new ThreadStart(ThreadFunc));
            th1.SetApartmentState(ApartmentState.STA);
            // Running as a background thread means an open window does not keep the process alive.
            th1.IsBackground = true;
            m_WindowReady.Reset();
            th1.Start();
            m_WindowReady.WaitOne();
            ResetProcessBar();
            // The new thread has created the window and set the delegates before the wait above
            // returns; the sleep gives the window time to show.
            Thread.Sleep(100);
        }

        public static void DisplayProcessBar(int step, string msg)
        {
            // Does nothing until StartProcessBar has assigned the delegate.
            if ( onIncrease != null)
            Dispatcher.CurrentDispatcher.Invoke(onIncrease, step, msg);
        }

        public static void ResetProcessBar()
        {
            if ( onReset != null)
                Dispatcher.CurrentDispatcher.Invoke(onReset);
        }

        public static void CloseProcessBar()
        {
            // Like the other calls, this is skipped when the delegate was never set.
            if ( onDismiss != null)
            {
                Thread.Sleep(55);
                Dispatcher.CurrentDispatcher.Invoke(onDismiss);
            }
        }

        public static bool IsExportCanceled()
        {
            return m_IsExportCanceled;
        }
    }
}
