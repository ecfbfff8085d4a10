/*
 * Extends DataMgr with a System.Timers timer whose interval is 1000 / 2 = 500 ms, two ticks per
 * second. StartTimer and StopTimer skip a null timer. Dispose stops, closes and nulls the timer
 * after base disposal, so later Start, Stop or Dispose calls do nothing to it.
 */
using System;
using DisplayCommon;
using System.Timers;
using Display;
using System.Xml.Serialization;
using System.Windows;
using ObdeVio;

namespace ViewControl.Views
{
    internal class OnlineDataMgr : DataMgr 
    {
        //此数据生成定时刷新频率，设置每秒2次。
        const float RefreshCountPerSecond = 2f;
        private Timer m_Timer;
        public OnlineDataMgr()
        {
            m_Timer = new Timer();
            m_Timer.Interval = 1000 / RefreshCountPerSecond;
        }
        public void StartTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Start();
            }
        }

        public void StopTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }

        }

        #region IDisposable 成员

        public override void Dispose()
        {
            base.Dispose();
            if (m_Timer == null)
            { return; }
            m_Timer.Stop();
            m_Timer.Close();
            m_Timer = null;
        }
        #endregion
    }
}
