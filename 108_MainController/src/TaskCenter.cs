/*
 * Keeps a list of chart objects that add and delete events maintain, and drives their periodic
 * refresh with a thread-pool timer. Start prepares every chart with the sample info and starts the
 * timer at the minimum interval. Each tick refreshes all charts, waits for all of them, then
 * adapts the interval to how long that took, clamped between the minimum and 1000 ms. StopSample
 * stops the timer before telling each chart to end the sample.
 */
namespace MainController
{
    using System.Timers;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    using Algorithm;

    using ObdeVio;

    using Display;
    public class TaskCenter : Algorithm.IProcessChatEvent
    {
        /// <summary>
        /// 当前显示列表的Chat
        /// </summary>
        protected System.Collections.Generic.List<Algorithm.IChat> m_Chats;

        /// <summary>
        /// 定时器
        /// </summary>
        public System.Timers.Timer m_Timer;

        /// <summary>
        /// 采样锁
        /// </summary>
        protected int m_LockValue = 0;

        /// <summary>
        /// 上次刷新Chat所用时间
        /// </summary>
        public double m_LastRefreshChat = 0;

        /// <summary>
        /// 定时器间隔毫秒数
        /// </summary>
        private long m_nTimer;

        /// <summary>
        /// 定时器计时对象
        /// </summary>
        private Stopwatch m_watch;

        public TaskCenter()
        {
            m_Chats = new System.Collections.Generic.List<Algorithm.IChat>();
            m_watch = new Stopwatch();
        }

        /// <summary>
        /// 重新计算平衡时调用
        /// </summary>
        public void StartReCal(List<string> ListRunNumber)
        {
            for (int i = 0; i < m_Chats.Count; ++i)
            {
                m_Chats[i].StartReCal(ListRunNumber);
            }
        }
        /// <summary>
        /// 重新计算平衡结束时调用
        /// </summary>
        public void EndReCal(List<string> ListRunNumber)
        {
            // The timer is stopped first, so no tick refreshes the charts while they finish
            // recalculating.
            this.Stop();
            for (int i = 0; i < m_Chats.Count; ++i)
            {
                m_Chats[i].EndReCal(ListRunNumber);
            } 
        }
       
        /// <summary>
        /// 删除图谱调用
        /// </summary>
        public void processChatDelEvent(object sender, ChatChangeEventArgs args)
        {
            // Null arguments are ignored, and removing a chart not in the list changes nothing.
            if (args.m_changeChat != null)
            {
                m_Chats.Remove(args.m_changeChat);
            }
        }

        /// <summary>
        /// 添加图谱调用
        /// </summary>
        public void processChatAddEvent(object sender, ChatChangeEventArgs args)
        {
            if (args.m_changeChat != null)
            {
                // No duplicate check, so a chart added twice is refreshed and waited on twice per
                // tick.
                m_Chats.Add(args.m_changeChat);
            }
        }

        /// <summary>
        /// 重新开始一次程序运行需要重置的内容
        /// </summary>
        private void Reset(Algorithm.Sample_Info sampleinfo)
        {
            for (int i = 0; i < m_Chats.Count; ++i)
            {
                m_Chats[i].PrepareSample(sampleinfo);
            }
        }

        /// <summary>
        /// 获取最小的已采数据的数据点
        /// </summary>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
            for (int i = 0; i < m_Chats.Count; ++i)
            {
                // The same variable is passed by reference through every chart in turn, so each
                // chart sees the value left by the one before.
                m_Chats[i].GetMinContinueDataCount(ref  nBlockSize);
            } 
        }

        /// <summary>
        /// 开始采样
        /// </summary>
        public void Start(Algorithm.Sample_Info sampleinfo)
        {
            // Zero keeps the first tick out of the slow-down branch, which needs the previous run
            // above half the interval.
            m_LastRefreshChat = 0;
            m_nTimer = GetMinTimer();
            Reset(sampleinfo);

            m_Timer = new System.Timers.Timer(m_nTimer);
            m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(this.RefreshChat);
            m_Timer.Start();
        }

        private int GetMinTimer()
        {
            int nValue = 50;

            // In this mode the minimum becomes 250 ms instead of 50, so the clamp in ResetTimer
            // also rises.
            if (MiddleData.m_bVATest == true)
            {
                //样本验证时图谱的滚动速率要慢，方便查看
                nValue = 250;
            }

            return nValue;
        }

        /// <summary>
        /// 刷新ChatList中需要刷新的图谱
        /// </summary>
        protected void RefreshChat(object sender, ElapsedEventArgs es)
        {
            // Timer callbacks can overlap on thread-pool threads; only the caller that swaps 0 to
            // 1 runs, and a tick arriving while one is busy is skipped rather than queued.
            if (System.Threading.Interlocked.CompareExchange(ref m_LockValue, 1, 0) == 0)
            {
                try
                {
                    m_watch.Reset();
                    m_watch.Start(); //计时程序运行用时

                    for (int i = 0; i < m_Chats.Count; i++)
                    {
                        m_Chats[i].RefreshChat();
                    }

                    // Waiting starts only after every chart's RefreshChat has been called.
                    for (int i = 0; i < m_Chats.Count; i++)
                    {
                        //不要给wait加判断 在wait里的条件一定要所有图谱都处理完了
                        //否则数据区会出现乱日历现象
                        m_Chats[i].WaitChatRefresh();
                    }

                    m_watch.Stop();

                    // Both the previous and current runs must agree before changing the interval.
                    // With 50 ms, half is 25: two runs of 10 ms call ResetTimer(10), which clamps
                    // back to 50 and keeps the timer; two runs of 40 ms call ResetTimer(80),
                    // giving an 80 ms timer.
                    if (m_LastRefreshChat < m_nTimer / 2 && m_watch.ElapsedMilliseconds < m_nTimer / 2)
                    {
                        ResetTimer(m_watch.ElapsedMilliseconds);
                    }
                    else if (m_LastRefreshChat > m_nTimer / 2 && m_watch.ElapsedMilliseconds > m_nTimer / 2)
                    {
                        ResetTimer(m_watch.ElapsedMilliseconds * 2);
                    }

                    // Saved so the next tick can compare two consecutive run times.
                    m_LastRefreshChat = m_watch.Elapsed.TotalMilliseconds;
                }
                catch (System.Exception e)
                {
                    Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
                }
                // Placed after the catch so a failing chart still releases the flag and later
                // ticks are not blocked forever.
                System.Threading.Interlocked.CompareExchange(ref m_LockValue, 0, 1);
            }
        }

        /// <summary>
        /// 根据采样程序运行的时间重新设置定时器执行时间
        /// </summary>
        private void ResetTimer(long nNewMilliseconds)
        {
            long nBeginTimer = m_nTimer;

            m_nTimer = nNewMilliseconds;
            // Example: ResetTimer(2400) yields 1000, ResetTimer(30) yields the minimum.
            if (m_nTimer > 1000)
            {
                m_nTimer = 1000;
            }

            int nMinTimer = GetMinTimer();
            if (m_nTimer < nMinTimer)
            {
                m_nTimer = nMinTimer;
            }
            // The timer is rebuilt only when clamping leaves a different value.
            if (nBeginTimer != m_nTimer)
            {
                // The old timer is disposed before the replacement starts.
                Stop();
                m_Timer = new System.Timers.Timer(m_nTimer);
                m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(this.RefreshChat);

                m_Timer.Start();
            }
        }

        /// <summary>
        /// 结束采样
        /// </summary>
        public void StopSample()
        {
            Stop();

            //停下定时器后统一进行一次关闭文件 关闭图谱数据刷新
            for (int i = 0; i < m_Chats.Count; i++)
            {
                // Runs after the timer is stopped, once per chart.
                m_Chats[i].EndSample();
            }
        }

        /// <summary>
        /// 定时器停止刷新
        /// </summary>
        private void Stop()
        {
            if (this.m_Timer != null)
            {
                //先重新停止当前定时器
                this.m_Timer.Enabled = false;
                m_Timer.Dispose();
            }
        }
    }
}
