/*
 * Shows a progress window on its own STA background thread and lets other code drive it through
 * static members. StartProcessBar starts that thread, which creates the window, binds the
 * increase, reset and dismiss delegates to it and signals m_WindowReady before blocking in
 * ShowDialog. The display, reset and close methods skip their work while their delegate is still
 * null. A cancel click on the window sets the shared m_IsExportCanceled flag, which
 * IsExportCanceled reports.
 */
using System;
using System.Windows.Threading;
using System.Threading;
using ExportDataPlugin;

namespace ViewControl
{
    public class ProgressBar
    {
        public static bool m_IsExportCanceled = false;

        private delegate void DismissEventHandler();
        private static ProcessBarWindow m_pbWin;
        private static ResetEventHandler onReset;
        private static DismissEventHandler onDismiss;
        private static IncreaseEventHandler onIncrease;
        /// <summary>
        /// Starts unsignaled and is released only once ThreadFunc has bound the delegates, so
        /// StartProcessBar cannot return before they exist.
        /// </summary>
        private static readonly ManualResetEvent m_WindowReady = new ManualResetEvent(false);
        private delegate void IncreaseEventHandler(int value, string title);
        private delegate void ResetEventHandler();

        private static void ThreadFunc()
        {
            m_pbWin = new ProcessBarWindow();
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);
            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);
            m_WindowReady.Set();
            // Blocks this thread until the window closes; only then is m_pbWin cleared.
            m_pbWin.ShowDialog();
            m_pbWin = null;
        }

        private static void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }

        public static void StartProcessBar()
        {
            Thread th = new Thread(ThreadFunc);
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            // Cleared before the thread starts, so the wait below holds until this run's window
            // has bound its delegates.
            m_WindowReady.Reset();
            th.Start();
            m_WindowReady.WaitOne();
            ResetProcessBar();
            // The new thread has created the window before the wait above returns; the sleep
            // gives the window time to show.
            Thread.Sleep(100);
        }

        public static void DisplayProcessBar(int step,string msg)
        {
            if (onIncrease != null)
            {
                Dispatcher.CurrentDispatcher.Invoke(onIncrease, step, msg);
            }
        }

        public static void ResetProcessBar()
        {
            if (onReset != null)
            {
                Dispatcher.CurrentDispatcher.Invoke(onReset);
            }
        }

        public static void CloseProcessBar()
        {
            if (onDismiss != null)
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
