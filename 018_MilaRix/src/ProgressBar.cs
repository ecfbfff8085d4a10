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



        /// <summary>
        /// This flag is never reset here, so after one cancel, later exports stop at their first
        /// block unless it is cleared elsewhere.
        /// </summary>
        public static bool m_IsExportCanceled = false;
        private static ExportDataPlugin.ProcessBarWindow m_pbWin;


        private static IncreaseEventHandler onIncrease = null;
        private static ResetEventHandler onReset = null;
        private static DismissEventHandler onDismiss = null;


        /// <summary>
        /// 线程函数。
        /// </summary>
        private static void ThreadFunc()
        {
            // The window is created on the dialog thread, and the delegates below are bound to it,
            // so the invoke calls only work after this thread has run this far.
            m_pbWin = new ExportDataPlugin.ProcessBarWindow();
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);

            // 给委托赋值：当前窗体相关方法。
            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);

            // ShowDialog blocks this thread until the window is dismissed; the window is cleared
            // only after that.
            m_pbWin.ShowDialog();
            
            m_pbWin = null;
        }

        /// <summary>
        /// Runs when the user cancels in the progress window; the export loop reads the static flag
        /// before each block.
        /// </summary>
        static void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }

        public static void StartProcessBar()
        {
            // 开启线程。
            var thread = new Thread(ThreadFunc);
            // WPF windows need an STA thread; as a background thread it does not keep the process
            // alive.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            
            ResetProcessBar();
            // The short sleep gives the dialog thread time to build the window and assign the
            // delegates; until then the display and close calls do nothing, because the delegates
            // are still null.
            Thread.Sleep(100);
        }

        public static void DisplayProcessBar(int step, string msg)
        {
            if (onIncrease != null)
            {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(onIncrease, step, msg);
            }
        }

        public static void ResetProcessBar()
        {
            if (onReset != null)
            {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(onReset);
            }
        }

        public static void CloseProcessBar()
        {
            if (onDismiss != null)
            {
                // The short pause before closing lets the last progress update show.
                Thread.Sleep(55);
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(onDismiss);
            }
        }

        public static bool IsExportCanceled()
        {
            return m_IsExportCanceled;
        }
        
    }
}
