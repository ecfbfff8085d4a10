/*
 * Schedules automatic new runs: when a restart event arrives, sampling is stopped and, if
 * auto-generation is on, the next run time is set as a whole multiple of the sample interval after
 * m_StartSampleTime. An overdue run is stored at once; otherwise a background thread counts down
 * with a tip and then stores on the UI dispatcher. The online collector defers its continue check
 * to a group channel manager.
 */
using Algorithm;
using Common;
using System;
using System.Threading;
using System.Windows.Controls;

namespace MainController
{
    public class AutoCreateRunProcess
    {
        public Boolean m_bFirstAutoCreateRun;
        public Int64 m_nCreateRunCount;
        public DateTime m_StartSampleTime;
        public IMainController m_MainControl;
        public Control m_FrameWindow;
        
       
        /// <summary>
        /// Call before a new series so the next AutoCreateNewRunSample treats itself as the first
        /// run and sets the count to 1.
        /// </summary>
        public void ResetAutoCreateRun()
        {
            this.m_bFirstAutoCreateRun = true;
            this.m_nCreateRunCount = 0;
        }

        
        /// <summary>
        /// Off the UI thread, the same work is queued on the window's dispatcher through
        /// OnAutoCreateNewRun instead of running here.
        /// </summary>
        public void m_AutoNewRunController_ReStartevent(object sender, EventArgs e)
        {
            if (!m_FrameWindow.CheckAccess())
            {
                m_FrameWindow.Dispatcher.BeginInvoke(new Action(this.OnAutoCreateNewRun));
                return;
            }
            this.AutoCreateNewRunSample();
        }

		
        public void AutoCreateNewRunSample()
        {
            
            DateTime NewSampleTime;
            float SampleWaitTime;
            m_MainControl.StopSample(false);

            ProjectRunParam param = m_MainControl.GetProjectRunParam();
            if (!param.IsAutoGenerateRun)
            {
                return;
            }
            // The product is passed to AddSeconds, so it is treated as the interval length in
            // seconds.
            int rate = param.GetRate(param.SampleIntervalType + 1);
            SampleWaitTime = rate * param.SampleIntervalValue;

            // Each target is computed from the fixed start rather than the previous target, so
            // delays do not build up: with a 60 s interval the third call gives start + 180 s.
            if (this.m_bFirstAutoCreateRun)
            {
                NewSampleTime = m_StartSampleTime.AddSeconds(SampleWaitTime);
                m_nCreateRunCount = 1;
                m_bFirstAutoCreateRun = false;
            }
            else
            {
                m_nCreateRunCount++;
                NewSampleTime = m_StartSampleTime.AddSeconds(SampleWaitTime * m_nCreateRunCount);
            }
            // Reuses SampleWaitTime as the time left from now; zero or negative means the run is
            // already due.
            TimeSpan t = NewSampleTime - DateTime.Now;
            SampleWaitTime = (float)t.TotalSeconds;

            Console.WriteLine("AutoCreateNewRunSample WaitTime " + SampleWaitTime + " Time " + NewSampleTime.ToString());

            if (SampleWaitTime <= 0)
            {
                m_MainControl.SampleStore(true, true);
                return;
            }

            // Waiting on a separate thread keeps the caller, often the UI thread, from blocking.
            Thread thread = new Thread(AutoGenerateRunThread);
   
            thread.Start(SampleWaitTime);
        }
        private void AutoGenerateRunThread(object waitTimeObj)
        {
            if (m_FrameWindow == null)
            {
                return;
            }
            if (!(waitTimeObj is float))
            {
                return;
            }
            // If sampling is already running, it leaves without touching the status or wait flags.
            if (m_MainControl.IsSampling())
            {
                return;
            }
            m_MainControl.ChangeSampleStatus(true);
            m_MainControl.SetIsWaitAutoCreatFile(true);

            float waitTime = (float)waitTimeObj;
            // Truncates to whole seconds: 5.7 becomes 5, the loop sleeps four times down to 1,
            // then sleeps the final 1000 ms.
            waitTime = (int)waitTime;

            if (waitTime > 1)
            {
                m_MainControl.ShowTip(string.Format(ObdeVio.MultiLanguage.GetText(351), waitTime), false);
                // The countdown ends early once IsUseSample turns false, and then no store is
                // queued.
                while (waitTime > 1 && m_MainControl.IsUseSample())
                {
                    System.Threading.Thread.Sleep(1000);
                    waitTime--;
                    m_MainControl.ShowTip(string.Format(ObdeVio.MultiLanguage.GetText(351), waitTime), false);
                }
                if (m_MainControl.IsUseSample())
                {
                    System.Threading.Thread.Sleep((int)(waitTime * 1000));
                }
            }
            else if (waitTime > 0)
            {
                m_MainControl.ShowTip(string.Format(ObdeVio.MultiLanguage.GetText(351), waitTime), false);
                if (m_MainControl.IsUseSample())
                {
                    System.Threading.Thread.Sleep((int)(waitTime * 1000));
                }
            }

            if (m_MainControl.IsUseSample())
            {
                m_MainControl.ChangeSampleStatus(false);
                // The store runs on the UI thread, while the wait flag and tip are cleared whether
                // or not it was queued.
                m_FrameWindow.Dispatcher.BeginInvoke(new Action(this.StoreSampleData));
            }
            m_MainControl.SetIsWaitAutoCreatFile(false);
            m_MainControl.HideTip();
        }

        private void OnAutoCreateNewRun()
        {
            this.AutoCreateNewRunSample();
        }

        private void StoreSampleData()
        {
            m_MainControl.SampleStore(true, true);
        }
    }
    public class SampleDataCollect_Online : SampleDataCollect
    {
        /// <summary>
        /// Must be assigned before IsContinueSample is called, since that method reads it without a
        /// check.
        /// </summary>
        public Channel.GroupChannelManage m_GroupManage;
        public override bool IsContinueSample()
        {
            return m_GroupManage.IsContinueSample();
        }

        public SampleDataCollect_Online()
		{
        }
    }
}
