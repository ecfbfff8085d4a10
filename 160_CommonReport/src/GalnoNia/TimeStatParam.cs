/*
 * Derives statistic channels from time-domain channels and fills them in one-second windows.
 * CreateStatSignals must run first: it pairs each source Signal with one StatSignal per
 * TimeStatType value. ReCal then splits the user's time range into windows and reads each window's
 * samples from file. It computes max, min and average with one shared CalStatInfo and writes the
 * average or the peak-to-peak value into each stat buffer at the window start time. GetStatSignals
 * flattens every stat channel for callers, and Dispose only drops the pairings.
 */
using System;
using System.Collections.Generic;
using System.Windows;


using Algorithm;


namespace CommonReport.GalnoNia
{
    /// <summary>
    /// 时域信号以及相关的统计信号
    /// </summary>
    class TimeSignalData
    {
        /// <summary>
        /// 时域信号
        /// </summary>
        public Signal m_TimeSignal;
        /// <summary>
        /// 一个通道的时域信号有多个统计信号
        /// </summary>
        public List<StatSignal> m_lstStatSignal;
        public TimeSignalData()
        {
            // The list is created empty so iteration works even before any stat signal is added.
            m_lstStatSignal = new List<StatSignal>();
        }
        /// <summary>
        /// 重置统计信号的BUFFER信息
        /// </summary>
        public void ResetStatSignalsBuffer()
        {
            // Each stat channel clears its own buffer, so a recalculation starts without points
            // from an earlier time range.
            foreach (Signal statSignal in m_lstStatSignal)
            {
                statSignal.Reset();
            }
        }
    }

    /// <summary>
    /// 时域信号助手
    /// 处理一个时域信号与其统计信号的关系
    /// 用来计算平均值、峰峰值
    /// </summary>
    class TimeSignalHelper
    {
        /// <summary>
        /// Holds one entry per source channel, in the order given to CreateStatSignals.
        /// </summary>
        private List<TimeSignalData> m_lstTimeSignalData;
        /// <summary>
        /// This one calculator is reused for every window, and each CalMaxMinAve call overwrites
        /// its result fields, so they are read right after that call.
        /// </summary>
        private CalStatInfo m_CalStatInfo;
        public TimeSignalHelper()
        {
            m_lstTimeSignalData = new List<TimeSignalData>();
            m_CalStatInfo = new CalStatInfo();
        }
        /// <summary>
        /// 创建统计信号
        /// </summary>
        /// <param name="lstTimeSignal"></param>
        public void CreateStatSignals(List<Signal> lstTimeSignal)
        {
            // Clearing first means a repeated call replaces the earlier pairings instead of
            // appending to them.
            Dispose();
            if (lstTimeSignal == null || lstTimeSignal.Count == 0)
            {
                return;
            }
            foreach (Signal signal in lstTimeSignal)
            {
                TimeSignalData signals = new TimeSignalData();
                signals.m_TimeSignal = signal;
                // Creates one stat channel per enum value. For example, a source named "A" gets
                // "A_average" for Average and "A_peak-to-peak" for Top.
                foreach (TimeStatType type in Enum.GetValues(typeof(TimeStatType)))
                {
                    StatSignal statSignal = StatSignal.CreateStatSignal<StatSignal>(signal, type);
                    statSignal.ChangeSignalName(GetSignalName(signal.GetName(), type));
                    signals.m_lstStatSignal.Add(statSignal);
                }
                m_lstTimeSignalData.Add(signals);
            }
        }
        /// <summary>
        /// 根据原通道名称与统计类型得到统计子通道名称
        /// </summary>
        /// <param name="signalname">原通道名称</param>
        /// <param name="timeStatType">统计类型</param>
        /// <returns>统计通道名称</returns>
        private string GetSignalName(string signalname, TimeStatType timeStatType)
        {
            string strTimeStatType = "";
            // Any type other than Average or Top keeps the empty suffix, so the name ends with a
            // bare underscore, such as "A_".
            switch (timeStatType)
            {
                case TimeStatType.Average:
                    strTimeStatType = "average";
                    break;
                case TimeStatType.Top:
                    strTimeStatType = "peak-to-peak";
                    break;
            }
            return signalname + "_" + strTimeStatType;
        }
        /// <summary>
        /// 重新计算统计通道的数据
        /// 当时间发生改变时
        /// </summary>
        /// <param name="instantIndex">时间序列号</param>
        /// <param name="userStartTime">用户设定的起始时间</param>
        /// <param name="userEndTime">用户设定的结束时间</param>
        public void ReCal(int instantIndex, double userStartTime, double userEndTime)
        {
            // 计算时间信息
            Dictionary<double, double> dicTimes = GetTimeList(userStartTime, userEndTime);
            // No window exists when start is not below end, and returning here leaves the existing
            // buffers untouched.
            if (dicTimes.Count == 0)
            {
                return;
            }
            // 重置数据
            ResetStatSignalsBuffer();
            foreach (TimeSignalData timeSignals in m_lstTimeSignalData)
            {
                Signal signal = timeSignals.m_TimeSignal;
                float fSampleFreq = signal.GetSampleFreq();
                foreach (double startTime in dicTimes.Keys)
                {
                    double endTime = dicTimes[startTime];
                    // Seconds become sample indices by multiplying by the rate and truncating. For
                    // example, 1000 Hz over the window 2.0–3.0 s gives indices 2000 and 3000.
                    long lStartIndex = (long)(fSampleFreq * startTime);
                    long lEndIndex = (long)(fSampleFreq * endTime);
                    float[] temp = null;
                    float[] xaxis = null;
                    long lRetDataLength = signal.ReadSerialDataFromFile(instantIndex, lStartIndex, lEndIndex, ref temp, ref xaxis, false);
                    // A window that returns no samples writes nothing, so that window has no point
                    // in any stat channel.
                    if (lRetDataLength != 0)
                    {
                        // Statistics cover the whole returned buffer, from index 0 to length minus
                        // 1.
                        m_CalStatInfo.CalMaxMinAve(0, lRetDataLength - 1, temp);
                        foreach (StatSignal statSignal in timeSignals.m_lstStatSignal)
                        {
                            TimeStatType type = (TimeStatType)statSignal.m_StatType;
                            float fRet = 0;
                            switch (type)
                            {
                                case TimeStatType.Average:
                                    fRet = m_CalStatInfo.m_fltValueAve;
                                    break;
                                case TimeStatType.Top:
                                    fRet = m_CalStatInfo.m_fltValuePSP;
                                    break;
                            }
                            // Each value is stored with the window start as its x position, which
                            // gives one point per window.
                            statSignal.SaveStatDataToBuffer(instantIndex, 0, fRet, (float)startTime, null, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 得到要统计的时间列表
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private Dictionary<double, double> GetTimeList(double startTime, double endTime)
        {
            Dictionary<double, double> dicTimes = new Dictionary<double, double>();
            // Windows are one second long, and the last one is cut at the end time. For example,
            // start 0.5 and end 2.7 give 0.5→1.5, 1.5→2.5 and 2.5→2.7. Start values strictly
            // increase, so keys never repeat.
            while (startTime < endTime)
            {
                if (startTime + 1 >= endTime)
                {
                    dicTimes.Add(startTime, endTime);
                    break;
                }
                dicTimes.Add(startTime, startTime + 1);
                startTime++;
            }
            return dicTimes;
        }
        /// <summary>
        /// 重置统计信号的BUFFER信息
        /// </summary>
        private void ResetStatSignalsBuffer()
        {
            foreach (TimeSignalData timeSignals in m_lstTimeSignalData)
            {
                timeSignals.ResetStatSignalsBuffer();
            }
        }
        public List<StatSignal> GetStatSignals()
        {
            // A new list is built on each call, but it holds the same StatSignal objects that
            // ReCal fills.
            List<StatSignal> lstSignals = new List<StatSignal>();
            foreach (TimeSignalData timeSignals in m_lstTimeSignalData)
            {
                foreach (StatSignal statSignal in timeSignals.m_lstStatSignal)
                {
                    lstSignals.Add(statSignal);
                }
            }
            return lstSignals;
        }
        public void Dispose()
        {
            // This only clears the list and does not reset any stat buffer.
            m_lstTimeSignalData.Clear();
        }
    }
}
