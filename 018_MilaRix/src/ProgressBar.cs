/*
 * Shows a progress window on its own STA thread so the export loop on the calling thread keeps
 * running. Static delegates bound to the window's methods are run through the window's Dispatcher,
 * and each call waits until the window has handled it. StartProcessBar must come first;
 * DisplayProcessBar, ResetProcessBar and CloseProcessBar do nothing while the delegates are null.
 * The window's cancel event sets m_IsExportCanceled, which the export loop polls.
 */
using System;
using System.Runtime;

using System.Windows.Forms;

using System.Windows;
using System.Windows.Threading;

using System.Threading;

using ObdeVio;
using FenbeVel;

using CommonInterface;
using Algorithm;

namespace MilaRix
{
    public class ProgressBar
    {
        /// <summary>
        /// 委托
        /// </summary>
        private delegate void IncreaseEventHandler(int value, String title);

        private delegate void ResetEventHandler();

        private delegate void DismissEventHandler();



        public static bool m_IsExportCanceled = false;
        private static ExportDataPlugin.ProcessBarWindow m_pbWin;


        private static IncreaseEventHandler onIncrease = null;
        private static ResetEventHandler onReset = null;
        private static DismissEventHandler onDismiss = null;
        /// <summary>
        /// Set by the dialog thread once the window and delegates exist; StartProcessBar waits on
        /// it.
        /// </summary>
        private static readonly ManualResetEvent m_WindowReady = new ManualResetEvent(false);


        /// <summary>
        /// 线程函数。
        /// </summary>
        private static void ThreadFunc()
        {
            m_pbWin = new ExportDataPlugin.ProcessBarWindow();
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);

            // 给委托赋值：当前窗体相关方法。
            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);
            m_WindowReady.Set();

            // Blocks the dialog thread in the window's message loop until the window is dismissed.
            // The delegates are cleared afterwards, so later calls become no-ops, and the thread's
            // dispatcher is shut down.
            m_pbWin.ShowDialog();
            
            onIncrease = null;
            onDismiss = null;
            onReset = null;
            m_pbWin = null;
            System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
        }

        static void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }

        public static void StartProcessBar()
        {
            // 开启线程。
            var thread = new Thread(ThreadFunc);
            // WPF windows need a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if the window is left open.
            thread.IsBackground = true;
            m_WindowReady.Reset();
            thread.Start();
            m_WindowReady.WaitOne();
            
            ResetProcessBar();
            // The dialog thread has built the window and assigned the delegates before the wait
            // above returns; the short sleep gives the window time to show.
            Thread.Sleep(100);
        }

        public static void DisplayProcessBar(int step, string msg)
        {
            // Copying the delegate first keeps it from turning null between the check and the call
            // when the dialog thread clears it. Its Target is the window, so the call runs on that
            // window's dispatcher.
            var handler = onIncrease;
            if (handler != null)
            {
                ((DispatcherObject)handler.Target).Dispatcher.Invoke(handler, step, msg);
            }
        }

        public static void ResetProcessBar()
        {
            var handler = onReset;
            if (handler != null)
            {
                ((DispatcherObject)handler.Target).Dispatcher.Invoke(handler);
            }
        }

        public static void CloseProcessBar()
        {
            var handler = onDismiss;
            if (handler != null)
            {
                // Brief pause before dismissing, so the last progress update can be shown.
                Thread.Sleep(55);
                ((DispatcherObject)handler.Target).Dispatcher.Invoke(handler);
            }
        }

        public static bool IsExportCanceled()
        {
            return m_IsExportCanceled;
        }
        
    }
}
