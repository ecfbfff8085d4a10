/*
 * Keeps per-signal records of values computed over time ranges. The base class holds the signal,
 * the list of TimeData records and one statistics helper that all calls reuse. Subclasses
 * implement AddTimePeriod to compute a record for a range and append it, and GetData finds a
 * record again by its exact start and end. The FFT variant reads the single analysis block that
 * holds the range's end time and stores that block's maximum.
 */
using System.Linq;
using System.Collections.Generic;

namespace CommonReport.Stat
{
    /// <summary>
    /// 信号数据算法
    /// </summary>
    abstract class SignalDataBase
    {
        protected Algorithm.Signal m_Signal;
        protected List<TimeData> m_lstTimeData;
        protected Algorithm.CalStatInfo m_CalStat;

        public abstract void AddTimePeriod(int instanceIndex, float startTime, float endTime);

        public SignalDataBase(Algorithm.Signal signal)
        {
            m_lstTimeData = new List<TimeData>();
            m_Signal = signal;
            m_CalStat = new Algorithm.CalStatInfo();
        }

        /// <summary>
        /// 获得某一时间段的值
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public TimeData GetData(float startTime, float endTime)
        {
            TimeData timeData = null;
            // Matching uses exact float equality, so callers must pass the same values given to
            // AddTimePeriod. If a range was added twice, the first record wins. If there is no
            // match, the result is null.
            List<TimeData> lstData = m_lstTimeData.Where(s => s.m_StartTime == startTime && s.m_EndTime == endTime).ToList();
            if (lstData != null && lstData.Count > 0)
            {
                timeData = lstData[0];
            }
            return timeData;
        }
    }
    /// <summary>
    /// 频谱FFT计算统计法
    /// 1. 频率峰值
    /// </summary>
    class SignalData_FFT : SignalDataBase
    {
        public SignalData_FFT(Algorithm.Signal signal)
            : base(signal)
        {
        }

        public override void AddTimePeriod(int instanceIndex, float startTime, float endTime)
        {
            // 获得指定时间所在块的数据
            TimeData tData = new TimeData();
            tData.m_InstanceIndex = instanceIndex;
            tData.m_StartTime = startTime;
            tData.m_EndTime = endTime;

            // The block is chosen from the end time only, so the start time is stored but doesn't
            // change which data is read.
            int blocknum = m_Signal.GetBlockDataIndex(instanceIndex, endTime);
            int nExpectCnt = m_Signal.GetAnalysisBlockSize();
            float[] readdata = null;
            float[] freqdata = null;
            // At most one analysis block is requested. readcnt, not the array length, bounds the
            // statistics below.
            int readcnt = m_Signal.ReadBlockDataFromFile(blocknum, 0, nExpectCnt, ref readdata, ref freqdata);

            if (readdata != null && readdata.Length > 0)
            { 
                // The maximum is taken over indexes 0 to readcnt - 1. When nothing was read, m_Max
                // keeps its default and the record is still added.
                m_CalStat.CalMaxMinAve(0, readcnt - 1, readdata);
                tData.m_Max = m_CalStat.m_fltValueMax;
            }
            m_lstTimeData.Add(tData);
        }
    }
}
