/*
 * Computes statistics over time windows of a signal and finds trigger points where the signal is
 * rising above a threshold. AddTimePeriod reads the samples of one window and appends a TimeData
 * holding the max, min, average and the other stat values. SignalTrigData needs SetParam before
 * CalTrigData, which scans the whole signal and stores the matches that GetTrigData returns.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace CommonReport.Stat
{
    class SignalData_TimeSerialCommon : SignalDataBase
    {
        public SignalData_TimeSerialCommon(Signal signal):base(signal)
        {

        }
        /// <summary>
        /// Seconds are converted to sample positions with the sample rate; at 1000 Hz, start 2.5
        /// and end 4 read 1500 samples from index 2500, and the casts truncate any fractional
        /// sample.
        /// </summary>
        public override void AddTimePeriod(int instanceIndex, float startTime, float endTime)
        {
            TimeData t = new TimeData();
            t.m_InstanceIndex = instanceIndex;
            t.m_StartTime = startTime;
            t.m_EndTime = endTime;
            float[] dataValues = null;
            float[] timeValues = null;
            float sampleFreq = m_Signal.GetSampleFreq();
            long startSampleIndex = (long)(sampleFreq * startTime);
            long dataCount = (int)((endTime - startTime) * sampleFreq);
            m_Signal.ReadSerialDataFromFile(instanceIndex, startSampleIndex, dataCount, ref dataValues, ref timeValues, false);
            // When nothing is read, the TimeData is still appended with its statistics left at
            // zero.
            if (dataValues != null && dataValues.Length > 0)
            {
                // The statistics cover the whole range that was read, from index 0 to the last
                // value.
                m_CalStat.CalStat(0, dataValues.Length - 1, dataValues);
                t.m_Max = m_CalStat.m_fltValueMax;
                t.m_Min = m_CalStat.m_fltValueMin;
                t.m_YouXiao = m_CalStat.m_fltValueVir1;
                t.m_Ave = m_CalStat.m_fltValueAve;
                t.m_Standard = m_CalStat.m_fltValueVir;
            }
            m_lstTimeData.Add(t);
        }

    }
    class SignalTrigData
    {
        public Signal m_Signal;
        float m_SampleFreq;

        public int m_InstanceIndex;
        public float m_KeyValue;
        public float m_BeforeSecond;
        public float m_AfterSecond;

        List<TrigTimeData> lstTrigTimeData;
        public SignalTrigData()
        {
            lstTrigTimeData = new List<TrigTimeData>();
        }

        public void SetParam(Signal signal, int instanceIndex, float keyValue, float beforeSecond, float afterSecond)
        {
            m_Signal = signal;
            m_SampleFreq = signal.GetSampleFreq();
            m_InstanceIndex = instanceIndex;
            m_KeyValue = keyValue;
            m_BeforeSecond = beforeSecond;
            m_AfterSecond = afterSecond;
        }
        /// <summary>
        /// Reads every sample and keeps each inner sample that is strictly above both its previous
        /// value and the threshold while the next value is higher still; for example, values 1, 3,
        /// 5, 4 with threshold 2 give one trigger, at the value 3.
        /// </summary>
        public void CalTrigData()
        {
            lstTrigTimeData.Clear();
            long totalCount = m_Signal.GetTotalDataCount();
            if (totalCount <= 0)
            {
                return;
            }
            float[] dataValues = null;
            float[] timeValues = null;
            long resultCount = m_Signal.ReadSerialDataFromFile(m_InstanceIndex, 0, totalCount, ref dataValues, ref timeValues, true);
            if (resultCount <= 0)
            {
                return;
            }
            int nLength = dataValues.Length;
            // The first and last samples are skipped because each lacks a neighbour on one side.
            for (int i = 0; i < nLength; i++)
            {
                if (i == 0)
                {
                    continue;
                }
                if (i == (nLength - 1))
                {
                    continue;
                }

                float pre1Value = dataValues[i - 1];
                float midValue = dataValues[i];
                float midTime = timeValues[i];
                float next1Value = dataValues[i + 1];

                if ((midValue > pre1Value) && (next1Value > midValue) && (midValue > m_KeyValue))
                {
                    TrigTimeData t = new TrigTimeData();
                    t.m_TrigTime = midTime;
                    t.m_TrigData = midValue;
                    lstTrigTimeData.Add(t);
                }
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a later CalTrigData clears and refills what the
        /// caller holds.
        /// </summary>
        public List<TrigTimeData> GetTrigData()
        {
            return lstTrigTimeData;
        }
    }

    /// <summary>
    /// Holds one time window's bounds and its computed statistics.
    /// </summary>
    class TimeData
    {
        public int m_InstanceIndex;//时间点
        public float m_StartTime;//开始时间
        public float m_EndTime;//结束时间
        public float m_Max;//最大值
        public float m_Min;//最小值
        public float m_YouXiao;//有效值
        public float m_Ave;//平均值
        public float m_Standard;//标准差
    }
}
