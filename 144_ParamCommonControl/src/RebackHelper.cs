/*
 * Tracks progress across a run of projects and estimates the remaining time from the rate seen so
 * far. A timer adds half a second to the current project's elapsed time on each tick.
 * NotifyCurrnetFinish stores the project's size and elapsed time and subtracts its size from the
 * remaining total. CalLeftTime then scales the recorded time by the remaining size. The current
 * project's size must be set before it finishes, and its info cleared afterwards, because
 * NotifyCurrnetFinish reads those fields.
 */
using System.Collections.Generic;
using System.Threading;
using Algorithm;
using System.Timers;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// Holds the name, size and elapsed seconds of the project in progress.
    /// </summary>
    struct ProjectInformation
    {
        public string m_CurrentProjectName;
        public long m_CurrentProjectSize;
        public float m_CurrentProjectRebackTime;

        public ProjectInformation(string strName, long fileSize, float time)
        {
            m_CurrentProjectName = strName;
            m_CurrentProjectSize = fileSize;
            m_CurrentProjectRebackTime = time;
        }
    }
    /// <summary>
    /// 回放助手
    /// </summary>
    class RebackHelper
    {
        /// <summary>
        /// Milliseconds between ticks; m_Timer_Elapsed adds 0.5 seconds per tick, so the two values
        /// must change together.
        /// </summary>
        private const long Interval = 500;
        private ProjectInformation m_ProjectInfo;//项目信息
        private List<SizeAndTime> lstSizeTime;
        /// <summary>
        /// Size still left to process; it starts at the value given to SetTotalSize and drops by
        /// each finished project's size.
        /// </summary>
        private long m_TotalSize = 0;               //总文件大小
        /// <summary>
        /// 指明是否继续回放
        /// </summary>
        private bool m_bContinueReback = true;
        private int m_TotalRebackCount = 0;
        private float m_LeftTime = 0.0f;//剩余时间
        private System.Timers.Timer m_Timer;
        /// <summary>
        /// 回放助手的构造函数
        /// </summary>
        public RebackHelper()
        {
            this.m_ProjectInfo = new ProjectInformation("", 0, 0.0f);
            this.lstSizeTime = new List<SizeAndTime>();
            this.m_Timer = new System.Timers.Timer();
            this.m_Timer.Interval = Interval;
            this.m_Timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
        }
        /// <summary>
        /// 计时时间到事件
        /// </summary>
        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Because m_ProjectInfo is a field, this updates the stored struct directly rather
            // than a copy. System.Timers.Timer raises Elapsed on a thread-pool thread.
            this.m_ProjectInfo.m_CurrentProjectRebackTime += 0.5f;
        }

        public void SetContinueRebackStatus(bool bStatus)
        {
            m_bContinueReback = bStatus;
        }
        public bool GetContinueRebackStatus()
        {
            return m_bContinueReback;
        }
        /// <summary>
        /// 设置总的工程大小
        /// </summary>
        /// <param name="totalSize"></param>
        public void SetTotalSize(long totalSize)
        {
            this.m_TotalSize = totalSize;
        }
        /// <summary>
        /// 设置总的回放工程的个数
        /// </summary>
        /// <param name="count"></param>
        public void SetTotalRebackCount(int count)
        {
            this.m_TotalRebackCount = count;
        }
        public int GetTotalRebackCount()
        {
            return m_TotalRebackCount;
        }

        /// <summary>
        /// Counts projects recorded by NotifyCurrnetFinish, not the total set by
        /// SetTotalRebackCount.
        /// </summary>
        public int GetHaveRebackCount()
        {
            return lstSizeTime.Count;
        }
        public void SetCurrentProjectName(string projectName)
        {
            this.m_ProjectInfo.m_CurrentProjectName = projectName;
        }
        public void SetCurrentProjectSize(long size)
        {
            this.m_ProjectInfo.m_CurrentProjectSize = size;
        }

        public string GetCurrentProjectName()
        {
            return m_ProjectInfo.m_CurrentProjectName;
        }
        public float GetLeftTime()
        {
            return m_LeftTime;
        }
        public void StartTimer()
        {
            this.m_Timer.Start();
        }
        public void StopTimer()
        {
            this.m_Timer.Stop();
        }
        /// <summary>
        /// Must run before ClearCurrentProjectInfo, which zeroes the size and time copied here.
        /// </summary>
        public void NotifyCurrnetFinish()
        {
            SizeAndTime time = new SizeAndTime();
            time.m_FileSize = m_ProjectInfo.m_CurrentProjectSize;
            time.m_RebackTime = m_ProjectInfo.m_CurrentProjectRebackTime;
            this.lstSizeTime.Add(time);
            //更新总的文件大小
            this.m_TotalSize -= m_ProjectInfo.m_CurrentProjectSize;
        }

        /// <summary>
        /// Divides total recorded time by total recorded size to get seconds per unit, then
        /// multiplies by the remaining size. Example: 100 and 200 units finished in 10 and 20
        /// seconds give 30 seconds per 300 units, so 600 units left yields 600 / 300 * 30 = 60
        /// seconds, which is then passed through ExtFun.Round with 2.
        /// </summary>
        public void CalLeftTime()
        {
            float time = 0.0f;
            if (lstSizeTime != null && lstSizeTime.Count > 0)
            {
                float size = 0.0f;float sumtime=0.0f;
                for (int i = 0; i < lstSizeTime.Count; i++)
                {
                    size += lstSizeTime[i].m_FileSize;
                    sumtime += lstSizeTime[i].m_RebackTime;
                }
                // With no finished projects, or with zero sums, the estimate stays 0 instead of
                // dividing by zero.
                if (size > 0.0f && sumtime > 0.0f)
                {
                    time = (this.m_TotalSize / size) * sumtime;
                    time = ExtFun.Round(time, 2);
                }
            }
            m_LeftTime = time;
        }
        private void ResetBuffer()
        {
            this.lstSizeTime.Clear();
        }
        public void ClearCurrentProjectInfo()
        {
            this.m_ProjectInfo.m_CurrentProjectRebackTime = 0.0f;
            this.m_ProjectInfo.m_CurrentProjectSize = 0;
            this.m_ProjectInfo.m_CurrentProjectName = "";
        }
        /// <summary>
        /// Returns the helper to its constructed state and stops the timer, so a new run can begin.
        /// </summary>
        public void ClearAllInfo()
        {
            m_LeftTime = 0;
            this.m_Timer.Stop();
            this.SetTotalSize(0);
            this.SetTotalRebackCount(0);
            this.ClearCurrentProjectInfo();
            this.SetContinueRebackStatus(true);
            this.ResetBuffer();
        }
        /// <summary>
        /// A second call returns at the null check. After this, StartTimer and StopTimer must not
        /// be called, because m_Timer is null.
        /// </summary>
        public void Dispose()
        {
            if (m_Timer == null)
            {
                return;
            }
            m_Timer.Stop();
            m_Timer.Elapsed -= new ElapsedEventHandler(m_Timer_Elapsed);
            m_Timer = null;
        }
    }
}
