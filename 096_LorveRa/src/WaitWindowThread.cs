/*
 * Runs a wait/tip window on its own STA background thread with its own WPF dispatcher loop, so
 * callers on other threads can show or hide it. Init must run first: it starts that thread and
 * blocks for up to two seconds until the window object exists. ShowTip and CloseTip take a shared
 * lock, set the m_bShow flag and queue the real UI work with BeginInvoke, so they return without
 * waiting. The queued actions read m_bShow when they run, so the most recent call decides whether
 * the window ends up shown or hidden.
 */
using System;
using System.Threading;
using System.Windows;

namespace LorveRa
{
    public class WaitWindowThread
    {
        private WaitWindow m_WaitWindow;

        private string m_strText;
        private bool m_bShow;

        /// <summary>
        /// Lock object that serializes ShowTip and CloseTip, so the text, the flag and the queued
        /// dispatcher calls change in call order.
        /// </summary>
        private object m_obj;

        ManualResetEvent resetSplashCreated;//用于确保窗体的句柄也即窗体完全创建完成

        public WaitWindowThread()
        {
            m_WaitWindow = null;
            m_obj = new object();

            resetSplashCreated = new ManualResetEvent(false);
        }

        public void Init()
        {
            Thread TipThread;
            
            TipThread = new Thread(new ThreadStart(CreateWaitWindow));
            // WPF windows must be created on an STA thread.
            TipThread.SetApartmentState(ApartmentState.STA);

            // A background thread, so this dispatcher loop does not keep the process alive at
            // exit.
            TipThread.IsBackground = true;
            TipThread.Name = "CreateWaitWindow";
            TipThread.Start();

            // After 2000 ms Init returns even if the window is not ready; until it exists, ShowTip
            // and CloseTip do nothing.
            resetSplashCreated.WaitOne(2000);//必须等待窗体创建完成，否则接下来使用对象时，可能会出错
        }

        private void CreateWaitWindow()
        {
            if (null != m_WaitWindow)
            {
                return;
            }

            m_WaitWindow = new WaitWindow();

            // Signals Init right after construction; actions queued before Dispatcher.Run starts
            // wait until the loop begins processing.
            resetSplashCreated.Set();
            m_WaitWindow.Topmost = true;

            // Blocks this thread in the window's message loop until the dispatcher is shut down.
            System.Windows.Threading.Dispatcher.Run();
        }

        /// <summary>
        /// 很重要，通过该函数才能通知此工程刷新界面
        /// </summary>
        public void ShowTip(string disStr)
        {

            // Null or empty text is ignored, so the window is neither updated nor shown.
            if (string.IsNullOrEmpty(disStr))
            {
                return;
            }

            lock (m_obj)
            {
                m_strText = disStr;
                
                m_bShow = true;

                SetDisplayText(m_strText);
            }
        }


        /// <summary>
        /// 很重要，通过该函数才能通知此工程刷新界面
        /// </summary>
        public void CloseTip()
        {
            lock (m_obj)
            {
                HideWaitWindow();
            }
        }

        private void SetDisplayText(string disStr)
        {
            if (null == m_WaitWindow)
            {
                return;
            }

            //从子线程更新界面，需要激发winform、WPF线程，3种方法：1、invoke；2、主线程运行一个定时器；3、循环等待。
            m_WaitWindow.Dispatcher.BeginInvoke
                (new Action(    () =>
                                {
                                    m_WaitWindow.SetDisplayText(disStr);

                                    // Read when the queued action runs, not when it was queued: if
                                    // CloseTip ran in between, the text changes but the window
                                    // stays hidden.
                                    if (m_bShow)
                                    { 
                                       m_WaitWindow.Show(); 
                                    }   
                                }));
        }

        /// <summary>
        /// 【只有在WaitWindow上WaitWindowThread】，关闭Tip，在其他线程中必须调用CloseTip
        /// </summary>
        private void HideWaitWindow()
        {
            if (null == m_WaitWindow)
            {
                return;
            }

            // Cleared before queuing, so any pending show action from SetDisplayText skips Show.
            m_bShow = false;

            //从子线程更新界面，需要激发winform、WPF线程，3种方法：1、invoke；2、主线程运行一个定时器；3、循环等待。
            m_WaitWindow.Dispatcher.BeginInvoke(new Action(DisabledShow), new object[0]);
        }

        private void DisabledShow()
        {
            // Checked again on the UI thread: a ShowTip after CloseTip sets the flag back to true
            // and this hide is skipped.
            if (!m_bShow)
            {
                m_WaitWindow.Hide(); 
            }
        }
    }
}
