/*
 * Runs a single progress window on its own background STA thread with its own dispatcher loop, so
 * the window keeps updating while the main thread is busy. Init starts the thread when no window
 * exists. Every later call sends its work through the window's dispatcher and does nothing while
 * m_Window is null, including the short time before the new thread assigns it. Dispose removes the
 * handler, closes the window and clears m_Window, so Init can start a new one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace MilaRix




{
    /// <summary>
    /// 显示进度窗体服务类，整个功能全部在线程中运行，只允许存一个实例
    /// </summary>
    class ShowTipHelper
    {
        public static event Action<List<string>> CancleEvent;

        private static ScheduleWindow m_Window;
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            if (m_Window == null)
            {
                StartCreateWaitWindowThread();
            }
        }

        /// <summary>
        /// 调用时设置进度条窗口大小
        /// </summary>
        public static void SetWindowSizeAndLocation()
        {
            if (m_Window != null)
            {
                // Main window geometry is read on the calling thread and copied into locals, then
                // applied on the window's thread so the overlay covers the main window.
                Window window = Application.Current.MainWindow;
                double curHeight = window.Height;
                double curWidth = window.Width;
                double curLeft = window.Left;
                double curTop = window.Top;
                m_Window.Dispatcher.Invoke(new Action(() =>
                {
                    m_Window.Height = curHeight;
                    m_Window.Width = curWidth;
                    m_Window.Left = curLeft;
                    m_Window.Top = curTop;
                }), null);
            }
        }
        /// <summary>
        /// 显示进度条
        /// </summary>
        public static void ShowTip(List<string> lstRunName, List<string> lstRunSerial, List<float> lstPercent, List<bool> lstIsComplete)
        {
            if (m_Window != null)
            {
                m_Window.Dispatcher.Invoke(new Action(() =>
                {
                    m_Window.ShowTip(lstRunName, lstRunSerial, lstPercent, lstIsComplete);
                }), null);
            }
        }
        /// <summary>
        /// 隐藏进度条
        /// </summary>
        public static void HideTip()
        {
            if (m_Window == null)
            {
                return;
            }
            // Queued without waiting, unlike ShowTip and Dispose, so hiding does not block the
            // caller.
            m_Window.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_Window.HideTip();
            }), null);
        }

        /// <summary>
        /// 访问Window普通界面时需要创建STA线程
        /// </summary>
        private static void StartCreateWaitWindowThread()
        {
            Thread waitWindowThread = new Thread(CreateWaitWindow);
            waitWindowThread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive on exit.
            waitWindowThread.IsBackground = true;
            waitWindowThread.Start();
        }
        /// <summary>
        /// 业务逻辑放在线程里创建窗口
        /// </summary>
        private static void CreateWaitWindow()
        {
            m_Window = new ScheduleWindow();
            m_Window.CancleEvent += new Action<List<string>>(m_Window_CancleEvent);
            // Blocks this thread in a message loop so the window created on it can process input
            // and dispatcher calls.
            Dispatcher.Run();
        }

        static void m_Window_CancleEvent(List<string> lst)
        {
            if (CancleEvent != null)
            {
                CancleEvent(lst);
            }
        }

        public static void Dispose()
        {
            if (m_Window != null)
            {
                m_Window.Dispatcher.Invoke(new Action(() =>
                {
                    m_Window.CancleEvent -= new Action<List<string>>(m_Window_CancleEvent);
                    m_Window.Dispose();
                    m_Window = null;
                }), null);
            }
        }
    }
}
