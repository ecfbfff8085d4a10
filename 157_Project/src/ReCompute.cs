/*
 * Re-runs the analysis of a run over sample data that has already been recorded. Cal starts a
 * background thread named "Computing" that calls ReProcess with the stored block index and time
 * window, while ProcessAllData runs on the caller's thread over all recorded data. Both build one
 * list of readers, split by continuous or instantaneous sampling, by frequency and by external
 * data source groups, and pass it to Process. Process prepares the analysis manager, reads round
 * after round from every reader into the sensor, reports progress and raises the begin and finish
 * events. Stop sets the flag that this loop checks before each round, and the computing flag is
 * cleared only at the end of Process.
 */
using System;
using System.Collections.Generic;

using Algorithm;
using Channel;
using Common;
using System.Threading;
using System.Diagnostics;

namespace Project
{
    /// <summary>
    /// 重新演算处理
    /// </summary>
    public class ReCompute
    {
        /// <summary>
        /// scale is the fraction read so far, capped at 1 by ShowInfo, and time is the estimated
        /// remaining time in seconds.
        /// </summary>
        public delegate void EventSchedule(float scale, float time);

        /// <summary>
        /// Raised by ShowInfo at most about once every 200 ms of stopwatch time; when it is null,
        /// ShowInfo returns before doing any work.
        /// </summary>
        public EventSchedule EventChangeSchedule;

        /// <summary>
        /// Receives a list holding only the run serial number, before the range calculation and the
        /// first read.
        /// </summary>
        public Action<List<string> > EventBeginCalc = null;

        /// <summary>
        /// The bool is true when the read loop ended because Stop was called and false when the
        /// readers ran out of data.
        /// </summary>
        public Action<List<string>, bool> EventFinishCalc = null;

        /// <summary>
        /// Supplies the channel groups, sample collection, time analysis and analysis manager; Cal,
        /// ProcessAllData and ReProcess do nothing when it is null.
        /// </summary>
        public Run m_computerun = null;

        /// <summary>
        /// 非实时输入的数据源
        /// </summary>
        public Sensor m_Sensor = null;

        /// <summary>
        /// 控制器接口
        /// </summary>
        public IMainController m_MainController = null;

        /// <summary>
        /// 正在处理中
        /// </summary>
        protected bool m_bComputing = false;

        /// <summary>
        /// Written by Stop from another thread and read at the top of each read round in Process.
        /// </summary>
        private bool m_bStop = false;

        /// <summary>
        /// 计算起始时间
        /// </summary>
        private double m_starttime = 0;

        /// <summary>
        /// End of the time window; ProcessAllData derives it from the data instead of taking it
        /// from the caller.
        /// </summary>
        private double m_EndTime = 0;
        /// <summary>
        /// Instantaneous block index, passed to the instantaneous readers and to CalRange.
        /// </summary>
        private int m_nBlockIndex = 0;
        /// <summary>
        /// 连续采样
        /// </summary>
        private bool m_bContinueSample = false;
        /// <summary>
        /// 瞬时是否全部处理
        /// </summary>
        private bool m_bAllInstantData = false;

        /// <summary>
        /// Copied into every reader by InitReadSampleData.
        /// </summary>
        public int m_nDefaultReadCount;

        /// <summary>
        /// 是否忽略Range
        /// </summary>
        public bool m_bIgnoreRange = false;

        /// <summary>
        /// 演算开始时刻
        /// </summary>
        protected DateTime m_StartTime;

        /// <summary>
        /// Set only by Cal and cleared at the end of Process, so a synchronous ProcessAllData run
        /// does not show as computing while it runs.
        /// </summary>
        public bool Computing
        {
            get
            {
                return this.m_bComputing;
            }
        }

        /// <summary>
        /// 开始演算
        /// </summary>
        public void Cal(int nBlockIndex, double starttime,double EndTime, bool bAllInstantData)
        {
            // Refuses a second start while a thread started earlier is still processing.
            if (this.m_bComputing)
            {
                return;
            }
            // Returns without raising any event, so no begin or finish callbacks happen.
            if ((m_computerun == null) || (m_Sensor == null))
            {
                return;
            }
            // Set before the thread starts, so a second Cal made before the thread runs already
            // returns at the first check.
            this.m_bComputing = true;
            this.m_bStop = false;
            this.m_starttime = starttime;
            this.m_EndTime = EndTime;
            m_nBlockIndex = nBlockIndex;
            m_bAllInstantData = bAllInstantData;

            // ReadData is static and gets this instance as its object argument.
            Thread th = new Thread(ReadData);
            th.Name = "Computing";
            th.Start(this);
        }

        /// <summary>
        /// 初始化读取数据
        /// </summary>
        protected void InitReadSampleData(ReadSampleData core)
        {
            // Every reader shares the run's sample collection and time analysis; this must run
            // before the reader's PrepareRead.
            core.m_SampleDataCollect = m_computerun.m_SampleDataCollect;
            core.m_TimeAnalysis = m_computerun.GetTimeAnalysis();
            core.m_nDefaultReadCount = m_nDefaultReadCount;
        }

        /// <summary>
        /// 所有类型的数据
        /// </summary>
        /// <param name="nInstantIndex">瞬时块指针</param>
        /// <param name="bAllInstant">是否瞬时块全部处理</param>
        public bool ProcessAllData(int nInstantIndex, bool bAllInstant)
        {
            // Unlike Cal, this neither checks nor sets m_bComputing.
            if ((m_computerun == null) || (m_Sensor == null))
            {
                return false;
            }
            m_bAllInstantData = bAllInstant;
            m_nBlockIndex = nInstantIndex;
            GroupChannelManage groupmanage = m_computerun.GetChannelGroupManage();
            List<ChannelGroup> grouplst = groupmanage.GetAllChannelGroup();
            // Both bounds are reset; the branches below fill m_EndTime from the data.
            m_starttime = 0;
            m_EndTime = 0;
            List<ReadSampleData> readdata = new List<ReadSampleData>();

            if (grouplst.Count > 0)
            {
                #region 连续
                if (groupmanage.IsContinueSample())
                {
                    // Only the end of the existing data is kept, because the start is forced back
                    // to 0 so the whole recording is read.
                    m_computerun.m_SampleDataCollect.GetExistDataMaxMin(out m_starttime, out m_EndTime);
                    m_starttime = 0;
                    // With one common frequency, a single reader covers all groups; otherwise one
                    // reader is made per set of groups that share a frequency.
                    if (groupmanage.IsAllGroupSameFreq())
                    {
                        DHReadContinueSampleData continuesample = new DHReadContinueSampleData();
                        InitReadSampleData(continuesample);
                        continuesample.m_bNeedReadOtherTypeData = true;
                        continuesample.PrepareRead(false, grouplst, m_starttime, m_EndTime);
                        readdata.Add(continuesample);
                    }
                    else
                    {
                        List<List<ChannelGroup>> grouplstlst = groupmanage.GetAllSameFreqGroup();
                        for (int i = 0; i < grouplstlst.Count; i++)
                        {
                            DHReadContinueSampleData continuesample = new DHReadContinueSampleData();
                            InitReadSampleData(continuesample);
                            // Only the first reader in the list gets m_bNeedReadOtherTypeData set
                            // here.
                            if (i == 0)
                            {
                                continuesample.m_bNeedReadOtherTypeData = true;
                            }

                            continuesample.PrepareRead(true, grouplstlst[i], m_starttime, m_EndTime);
                            readdata.Add(continuesample);
                        }
                    }
                }
                #endregion

                #region 瞬时
                else if (groupmanage.IsAllGroupSameFreq())
                {
                    DHReadInstantSampleData instantdata = new DHReadInstantSampleData();
                    InitReadSampleData(instantdata);
                    instantdata.m_bNeedReadOtherTypeData = true;
                    // The window end is the block duration, for example 1024 points at 512 Hz
                    // gives 2 s; the int is divided by a double, so the fraction is kept.
                    int nDataSize = grouplst[0].GetSampleParam().m_nSampleBlockSize;
                    double freq = grouplst[0].GetSampleParam().GetSampleFreq();
                    m_EndTime = nDataSize / freq;
                    instantdata.PrepareRead(false, grouplst, 0, m_EndTime, m_nBlockIndex, m_bAllInstantData);
                    readdata.Add(instantdata);
                }
                else
                {
                    // m_EndTime ends as the longest block duration, for example 2 s and 4 s give 4
                    // s, and that value is passed to CalRange, while each reader gets its own
                    // dbEnd.
                    m_EndTime = 0;
                    List<List<ChannelGroup>> grouplstlst = groupmanage.GetAllInstantSameFreqGroup();
                    for (int i = 0; i < grouplstlst.Count; i++)
                    {
                        int nDataSize = grouplstlst[i][0].GetSampleParam().m_nSampleBlockSize;
                        double freq = grouplstlst[i][0].GetSampleParam().GetSampleFreq();
                        DHReadInstantSampleData instantdata = new DHReadInstantSampleData();
                        InitReadSampleData(instantdata);
                        if (i == 0)
                        {
                            instantdata.m_bNeedReadOtherTypeData = true;
                        }
                        double dbEnd = nDataSize / freq;
                        if (m_EndTime < dbEnd)
                        {
                            m_EndTime = dbEnd;
                        }
                        instantdata.PrepareRead(true, grouplstlst[i], 0, dbEnd, m_nBlockIndex, m_bAllInstantData);
                        readdata.Add(instantdata);
                    }
                }
                #endregion
            }

            #region 串口数据
            // The first external group's sample parameters decide whether all of these groups are
            // read as continuous or instantaneous.
            List<ChannelGroup> serialgrouplst = groupmanage.GetAllOutDataSourceChnGroup();
            if (serialgrouplst.Count > 0)
            {
                if (serialgrouplst[0].GetSampleParam().IsContinueSample())
                {
                    OutReadSerialSampleData outdata = new OutReadSerialSampleData();
                    InitReadSampleData(outdata);
                    // The window end is the existing point count over the frequency, for example
                    // 5000 points at 100 Hz gives 50 s.
                    long nExistDataCount = m_computerun.GetTimeAnalysis().
                        GetOutDataTotalDataCount(serialgrouplst[0]);
                    outdata.PrepareRead(false, serialgrouplst, 0, nExistDataCount / serialgrouplst[0].GetSampleParam().GetSampleFreq());
                    readdata.Add(outdata);
                }
                else
                {
                    OutReadInstantSampleData instantout = new OutReadInstantSampleData();
                    InitReadSampleData(instantout);
                    long nExistDataCount = m_computerun.GetTimeAnalysis().
                        GetOutDataTotalDataCount(serialgrouplst[0]);
                    instantout.PrepareRead(false, serialgrouplst, 0, nExistDataCount / serialgrouplst[0].GetSampleParam().GetSampleFreq(), m_nBlockIndex, m_bAllInstantData);
                    readdata.Add(instantout);
                }
            }
            #endregion
            return Process(readdata);
        }

        /// <summary>
        /// 演算
        /// </summary>
        protected bool Process(List<ReadSampleData> lstReadSampleData)
        {
            // Clears the stop flag again, so a Stop call made before this point has no effect.
            this.m_bStop = false;

            #region 计算预先准备
            // The Sample_Info marks this as a recalculation that keeps no samples, with the scope
            // and sampling state taken from m_MainController, which must be set because no null
            // check covers it.
            Sample_Info info = new Sample_Info();
            info.m_IsKeepSample = false;
            info.m_IsReCalData = true;
            info.m_IsScopeSample = this.m_MainController.IsScopeSample();
            info.m_IsSampling = this.m_MainController.IsSampling();
            this.m_computerun.GetAnalysisManage().PrepareSample(info);
            AnalysisTime analystime = this.m_computerun.GetTimeAnalysis();
            // The sensor needs the time analysis and the group manager before it receives any
            // data.
            this.m_Sensor.m_AnalysisTime = analystime;
            #endregion

            this.m_Sensor.m_GroupChannelManage = this.m_computerun.GetChannelGroupManage();

            List<string> strRunID = new List<string>();
            strRunID.Add(this.m_computerun.m_RunSerialNumber);

            if (this.EventBeginCalc != null)
            {
                this.EventBeginCalc(strRunID);
            }

            // The range is calculated from the block index and window fields set by the caller of
            // Process.
            if (!m_bIgnoreRange)
            {
                m_computerun.GetAnalysisManage().CalRange(m_nBlockIndex, m_starttime, m_EndTime, 0);
            }

            // The total needed count is summed once and used as the denominator for progress.
            long llNeedReadCount = 0;
            for (int i = 0; i < lstReadSampleData.Count; i++)
            {
                llNeedReadCount += lstReadSampleData[i].NeedReadCount;
            }
            
            
            m_StartTime = System.DateTime.Now;
            Stopwatch watch = new Stopwatch();
            watch.Start();
            // Each round calls every reader once and feeds the combined data to the sensor; rounds
            // continue until no reader reports data or Stop is called.
            while (!m_bStop)
            {
                long llReadCount = 0;
                //本轮是否读到数据
                bool bDataRead = false;
                List<SampleData> lstSamData = new List<SampleData>();
                for (int i = 0; i < lstReadSampleData.Count; i++)
                {
                    List<SampleData> lstTmpData;
                    // The out list is appended whether or not the call reported data.
                    if (lstReadSampleData[i].ReadSerialData(out lstTmpData))
                    {
                        bDataRead = true;
                    }
                    // The sum of every reader's ExistReadCount is rebuilt each round and used as
                    // the progress numerator against llNeedReadCount.
                    llReadCount += lstReadSampleData[i].ExistReadCount;

                    lstSamData.AddRange(lstTmpData);
                }
                //计算
                this.m_Sensor.PickShowAndProcessData(lstSamData);
                
                //显示
                ShowInfo(watch, llReadCount, llNeedReadCount);

                // Data from the final round is still processed and shown before the loop exits.
                if (!bDataRead)
                {
                    break;
                }
            }

            // Records whether the user stopped the run before the flag is overwritten below.
            bool bIsStop = m_bStop;

            // The finish event fires before m_bComputing is cleared, so a Cal made from inside
            // that handler is refused.
            m_bStop = true;
            this.m_computerun.GetAnalysisManage().StopSample();
            if (EventFinishCalc != null)
            {
                EventFinishCalc(strRunID, bIsStop);
            }
            m_bComputing = false;
            // Once the loop is reached, the result is always true.
            return true;
        }

        /// <summary>
        /// 停止读取
        /// </summary>
        public void Stop()
        {
            // Takes effect only between rounds, so the current round completes first.
            this.m_bStop = true;
        }

        /// <summary>
        /// Thread entry for Cal; it passes on the fields that Cal stored, and ReProcess assigns
        /// them again.
        /// </summary>
        private static void ReadData(object o)
        {
            ReCompute proc = (ReCompute)o;
            proc.ReProcess(proc.m_nBlockIndex, proc.m_starttime, proc.m_EndTime);
        }
        /// <summary>
        /// 重新演算操作
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <returns></returns>
        private bool ReProcess(int nInstantIndex, double dbStart, double dbEnd)
        {
            if ((m_computerun == null) || (m_Sensor == null))
            {
                return false;
            }
            // Unlike ProcessAllData, the caller's window is used as given, both for the readers
            // and for CalRange.
            m_nBlockIndex = nInstantIndex;
            m_starttime = dbStart;
            m_EndTime = dbEnd;
            GroupChannelManage groupmanage = m_computerun.GetChannelGroupManage();
            List<ChannelGroup> grouplst = groupmanage.GetAllChannelGroup();
            List<ReadSampleData> readdata = new List<ReadSampleData>();

            if (grouplst.Count > 0)
            {
                #region 连续
                if (groupmanage.IsContinueSample())
                {
                    if (groupmanage.IsAllGroupSameFreq())
                    {
                        DHReadContinueSampleData continuesample = new DHReadContinueSampleData();
                        InitReadSampleData(continuesample);
                        continuesample.m_bNeedReadOtherTypeData = true;
                        continuesample.PrepareRead(false, grouplst, m_starttime, m_EndTime);
                        readdata.Add(continuesample);
                    }
                    else
                    {
                        List<List<ChannelGroup>> grouplstlst = groupmanage.GetAllSameFreqGroup();
                        for (int i = 0; i < grouplstlst.Count; i++)
                        {
                            DHReadContinueSampleData continuesample = new DHReadContinueSampleData();
                            InitReadSampleData(continuesample);
                            if (i == 0)
                            {
                                continuesample.m_bNeedReadOtherTypeData = true;
                            }
                            continuesample.PrepareRead(true, grouplstlst[i], m_starttime, m_EndTime);
                            readdata.Add(continuesample);
                        }
                    }
                }
                #endregion

                #region 瞬时
                else if (groupmanage.IsAllGroupSameFreq())
                {
                    // The reader is added before PrepareRead; the list is only read later in
                    // Process, so the order does not matter.
                    DHReadInstantSampleData instantdata = new DHReadInstantSampleData();
                    InitReadSampleData(instantdata);
                    instantdata.m_bNeedReadOtherTypeData = true;
                    readdata.Add(instantdata);
                    instantdata.PrepareRead(false, grouplst, m_starttime, m_EndTime, m_nBlockIndex, m_bAllInstantData);
                }
                else
                {
                    List<List<ChannelGroup>> grouplstlst = groupmanage.GetAllInstantSameFreqGroup();
                    for (int i = 0; i < grouplstlst.Count; i++)
                    {
                        DHReadInstantSampleData instantdata = new DHReadInstantSampleData();
                        InitReadSampleData(instantdata);
                        if (i == 0)
                        {
                            instantdata.m_bNeedReadOtherTypeData = true;
                        }

                        // Every instantaneous reader gets the same window, not one derived from
                        // its own block size.
                        instantdata.PrepareRead(true, grouplstlst[i], m_starttime, m_EndTime, m_nBlockIndex, m_bAllInstantData);
                        readdata.Add(instantdata);
                    }
                }
                #endregion
            }


            #region 串口数据
            List<ChannelGroup> serialgrouplst = groupmanage.GetAllOutDataSourceChnGroup();
            if (serialgrouplst.Count > 0)
            {
                if (serialgrouplst[0].GetSampleParam().IsContinueSample())
                {
                    OutReadSerialSampleData outdata = new OutReadSerialSampleData();
                    InitReadSampleData(outdata);
                    // The returned count is discarded; the reader uses the caller's window
                    // instead.
                    m_computerun.GetTimeAnalysis().
                        GetOutDataTotalDataCount(serialgrouplst[0]);
                    outdata.PrepareRead(false, serialgrouplst, m_starttime, m_EndTime );
                    readdata.Add(outdata);
                }
                else
                {
                    OutReadInstantSampleData instantout = new OutReadInstantSampleData();
                    InitReadSampleData(instantout);
                    m_computerun.GetTimeAnalysis().
                        GetOutDataTotalDataCount(serialgrouplst[0]);
                    instantout.PrepareRead(false, serialgrouplst, m_starttime, m_EndTime,m_nBlockIndex,m_bAllInstantData);
                    readdata.Add(instantout);
                }
            }
            #endregion
            return Process(readdata);
        }




        /// <summary>
        /// Estimates the remaining time from wall-clock time since m_StartTime and uses the
        /// stopwatch only to limit how often the event is raised.
        /// </summary>
        private void ShowInfo(Stopwatch watch, long nExistReadCount, long nTotalNeedReadCount)
        {
            if (EventChangeSchedule == null)
            {
                return;
            }
            // Capping the count keeps the fraction at most 1 and the remaining time at zero or
            // above.
            if (nExistReadCount > nTotalNeedReadCount)
            {
                nExistReadCount = nTotalNeedReadCount;
            }
            // The stopwatch is paused while the estimate is computed and restarted in both
            // branches, so it keeps adding up the time between calls.
            watch.Stop();
            TimeSpan time = DateTime.Now - m_StartTime;

            double perSeconds = time.TotalMilliseconds;

            // Remaining time is elapsed time divided by the count read, multiplied by the total,
            // minus elapsed time: 4000 ms for 2000 of 10000 gives 20000 − 4000 = 16000 ms, or 16
            // s; with nothing read yet, the division gives infinity, or NaN when the total is also
            // 0.
            double remainingTime = perSeconds / nExistReadCount * nTotalNeedReadCount - perSeconds;
            remainingTime /= 1000;

            // Once at least 200 ms have built up, the stopwatch is reset and the event fires;
            // otherwise it just keeps counting.
            if (watch.ElapsedMilliseconds >= 200)
            {
                watch.Reset();
                watch.Start();
                this.EventChangeSchedule((float)Math.Abs(nExistReadCount / (double)nTotalNeedReadCount), (float)remainingTime);
            }
            else
            {
                watch.Start();
            }
        }
    }
}
