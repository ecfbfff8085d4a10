/*
 * Exposes Run's analysis timing, sample collection, socket config, compute info and manager
 * objects as properties. The constructor creates the config, monitor and thread-pause managers.
 * Init must follow, because AnalysisTime is built from the monitor and config managers, and
 * SampleDataCollect is built from that AnalysisTime. SetWaitAtom relies on AnalysisTime, so it
 * needs Init to have run first.
 */
using Common;
using Interface;
using ObdeVio;
using Microsoft.Win32;
using System.Windows.Forms;
using Channel;
using Algorithm;

namespace Project
{
    public partial class Run : IRunEx, Algorithm.IRun, ILookupSignal
    {
        #region 属性
        public AnalysisTime AnalysisTime
        {
            get
            {
                return m_AnalysisTime;
            }
        }


        public SampleDataCollect SampleCollect
        {
            get
            {
                return m_SampleDataCollect;
            }
        }


        public string SocketConfig
        {
            get
            {
                return m_strSocketConfig;
            }
            set
            {
                m_strSocketConfig = value;
            }
        }

        /// <summary>
        /// Stored as a Compute_INFO object but exchanged as text through Utility's save and read
        /// helpers.
        /// </summary>
        public string SourceComputInfo
        {

            get
            {

                return Utility.SaveComputerInfo(m_SourceComputInfo);
            }

            set
            {
                m_SourceComputInfo = Utility.ReadComputerInfo(value);
            }
        }

        public MonitorManage MonitorManage
        {
            get
            {
                return mMonitorManage;
            }
        }

        public RunConfigManage ConfigManage
        {
            get
            {
                return mRunConfigManage;
            }
        }


        #endregion


        #region 实例


        /// <summary>
        /// 初始化
        /// </summary>
        public Run()
        {
            mRunConfigManage = new RunConfigManage();
            mMonitorManage = new MonitorManage();
            mThreadPauseManage = new ThreadPauseManage();
        }


        /// <summary>
        /// Each call replaces the timing and collection objects and resets the sample counters to
        /// zero.
        /// </summary>
        public bool Init()
        {
            m_AnalysisTime = new AnalysisTime(this.mMonitorManage,this.ConfigManage);
            // Goes through the property, which now returns the instance created just above.
            AnalysisTime.InitWorkThreadID();
            m_SampleDataCollect = new SampleDataCollect(m_AnalysisTime);
            m_nSamplePartNumber = 0;
            m_nSampleCount = 0;
            return true;
        }

        #endregion



        #region 监测


        public void SetWaitAtom(int nTimeOut,bool bTotalWait)
        {
            // Counts whole SampleRate blocks, minus one on an exact multiple. With a rate of 1000,
            // 4000 samples give 3 and 4500 give 4; zero samples or bTotalWait give 0.
            int nCount = ((this.SampleCount == 0) || (bTotalWait == true)) ? 0 : (this.SampleCount % this.AnalysisTime.SampleRate == 0) ? (this.SampleCount / this.AnalysisTime.SampleRate - 1) : (this.SampleCount / this.AnalysisTime.SampleRate);
            for (int index = 0; index < this.AnalysisTime.AnalysisCount; index++)
            {
                // Every atom waits 200 longer than nTimeOut, and only atom 0 receives the computed
                // count while the others receive 0.
                this.AnalysisTime.GetAnalysisAtom(index).SetWaitID(Utility.GetAtomEvnetFlag(index, AtomEventType.SETID_WAIT), nTimeOut + 200, (index == 0) ? nCount : 0);
            }
        }

        #endregion
    }
}
