/*
 * Result cell for one signal of a run. It scans the whole signal for peaks and valleys and turns
 * each adjacent pair whose amplitude reaches a minimum into a result with a midpoint time and a
 * rounded value. It shows one chosen result plus the signal's unit as its Content. Samples are
 * read from file in blocks of 1024 × 1024 points. Other members order results, copy a result
 * between cells, test whether two cells share a machine channel, and derive a chart time window
 * around a result.
 */
using System;
using System.Collections.Generic;
using Algorithm; 
using System.Xml;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 信号结果类
    /// </summary>
    class WpfSignalResult :WpfRunHeader
    {
        /// <summary>
        /// Number of decimal places kept when a result amplitude is rounded.
        /// </summary>
        private const int ResultDigitalCount = 3;
        const int DataCountEachTime = 1024 * 1024;//每次从文件计算最大点数
        const float TimeInterval = 5;//时间间隔
        const int MaxResultCount = 2000000;//最多允许的结果个数
        private float m_MinAmp;
        private ResultInfo m_Result;
        private int m_ResultIndex;

        private Signal m_Signal;

        public WpfSignalResult(int id, CellType cellType, string content, bool isCanModify
            , Algorithm.Signal signal,string runSerial,string runName)
            :base(id,cellType,content,isCanModify,runSerial,runName)
        {
            m_Signal = signal;
            m_MinAmp = 0f;
            m_ResultIndex = 0;
            m_Result = new ResultInfo(0, "");
        }

        public Algorithm.Signal GetSignal()
        {
            return m_Signal;
        }

        private void ResetResult()
        {
            m_MinAmp = 0f;
            m_ResultIndex = 0;
            m_Result.Reset();
            Content = "";
        }

        public void CalResult(float minAmp)
        {
            // The previous result and Content are cleared first, so a null signal or a scan with
            // no qualifying pair leaves the cell empty. Only the first entry of the sorted list is
            // shown.
            ResetResult();
            if (m_Signal == null)
            {
                return ;
            }

            List<ResultInfo> lstResultInfo = new List<ResultInfo>();
            CalResult(minAmp, ref lstResultInfo);
            if (lstResultInfo.Count > 0)
            {
                SetResult(0, lstResultInfo[0], minAmp);
            }
        }

        public void CalResult(float minAmp, ref List<ResultInfo> lstResultInfo)
        {
            long totalDataCount = m_Signal.GetTotalDataCount();
            if (totalDataCount == 0)
            {
                return ;
            }
            CalResult(totalDataCount, 0, minAmp, ref lstResultInfo);
        }

        public List<ResultInfo> CalResult(long totalDataCount, long startPos, float minAmp, ref List<ResultInfo> lstResultInfo)
        {
            lstResultInfo.Clear();
            // Whole blocks are read first, then the remainder. For example, 2 500 000 points give
            // 2 blocks of 1 048 576 and a final read of 402 848. When the total is an exact
            // multiple, the last read asks for 0 points.
            int count = (int)(totalDataCount / DataCountEachTime);
            int planCount;
            float[] yData = null;
            float[] xData = null;
            long retCount;
            List<PeakVallyInfo> lstPeakVallyInfo = new List<PeakVallyInfo>();
            for (int i = 0; i < count; i++)
            {
                planCount = DataCountEachTime;
                retCount = m_Signal.ReadSerialDataFromFile(0, startPos, planCount, ref yData, ref xData, true);
                startPos += planCount;
                // A block that returns no data is skipped, but startPos has already advanced past
                // it.
                if (retCount != 0)
                {
                    AddPeakVally(yData, xData, ref lstPeakVallyInfo);
                }
            }

            planCount = (int)(totalDataCount - count * DataCountEachTime);
            retCount = m_Signal.ReadSerialDataFromFile(0, startPos, planCount, ref yData, ref xData, true);
            if (retCount > 0)
            {
                AddPeakVally(yData, xData, ref lstPeakVallyInfo);
            }

            // Extrema from all blocks feed one list, so pairs 0-1, 1-2 and so on also span block
            // boundaries.
            for (int i = 0; i < lstPeakVallyInfo.Count - 1; i++)
            {
                float tmpMinAmp = Math.Abs(lstPeakVallyInfo[i].m_Value - lstPeakVallyInfo[i + 1].m_Value);
                if (tmpMinAmp < minAmp)
                {
                    continue;
                }

                // Example: a valley of -2 at 3.0 s and a peak of 4 at 3.4 s give amplitude 6 and
                // time 3.2 s.
                float time = (lstPeakVallyInfo[i + 1].m_Time - lstPeakVallyInfo[i].m_Time) / 2 + lstPeakVallyInfo[i].m_Time;
                ResultInfo resultInfo = new ResultInfo(time, ObdeVio.ExtFun.Round(tmpMinAmp, ResultDigitalCount).ToString());
                // Once 2 000 000 results are held, the oldest is dropped before each add, so the
                // list keeps the latest ones in scan order.
                if (lstResultInfo.Count >= MaxResultCount)
                {
                    lstResultInfo.RemoveAt(0);
                }
                lstResultInfo.Add(resultInfo);
            }

            if (lstResultInfo.Count > 0)
            {
                // ResultInfo.Sort decides the final order, and CalResult(float) shows whichever
                // entry ends up first.
                lstResultInfo.Sort(ResultInfo.Sort);
            }

            return lstResultInfo;
        }

        public void SetResult(int index, ResultInfo result, float minAmp)
        {
            SetResult(index, result);
            m_MinAmp = minAmp;
        }

        public void SetResult(int index, ResultInfo result)
        {
            m_ResultIndex = index;
            m_Result = result;
            string str = m_Result.m_Value;
            string strResult = "";
            if (string.IsNullOrEmpty(str))
            {
                strResult = "";
            }
            else
            {
                // The shown text is the result value followed by the signal's unit. An empty value
                // clears Content.
                strResult = str + m_Signal.GetUnit();
            }

            Content = strResult;
        }

        private static void AddPeakVally(float[] yData, float[] xData, ref List<PeakVallyInfo> lstInfo)
        {
            List<int> lstPosition;
            // CalcPV returns how many extrema it found and their sample positions. Each position
            // indexes xData to get the time.
            int count = Fatigue.CalcPV(yData, out lstPosition, 2);
            for (int i = 0; i < count; i++)
            {
                float value = yData[i];
                float time = xData[lstPosition[i]];

                PeakVallyInfo info = new PeakVallyInfo(time, value);
                lstInfo.Add(info);
            }
        }

        public ResultInfo GetResult()
        {
            return m_Result;
        }

        public int GetResultIndex()
        {
            return m_ResultIndex;
        }

        public bool IsCalResult()
        {
            // A result counts as calculated only when its value text is non-empty.
            bool ret = !string.IsNullOrEmpty(m_Result.m_Value);

            return ret;
        }

        public bool IsSameSignal(WpfSignalResult result)
        {
            bool ret = false;
            // Two cells match when they share the run serial and their signals have the same
            // machine and machine-channel ids. The signal serial is not compared.
            if (m_RunSerial == result.m_RunSerial
                && m_Signal.GetMachineID() == result.m_Signal.GetMachineID()
                && m_Signal.GetMacChnID() == result.m_Signal.GetMacChnID())
            {
                ret = true;
            }

            return ret;
        }

        public void CopyResult(WpfSignalResult result)
        {
            // Takes over the other cell's index, result and minimum amplitude, and rebuilds
            // Content with this cell's signal unit.
            SetResult(result.m_ResultIndex, result.m_Result, result.m_MinAmp);
        }

        public void GetMinMaxTime(out float minTime, out float maxTime)
        {
            GetMinMaxTime(m_Result, out minTime, out maxTime);
        }

        public void GetMinMaxTime(ResultInfo resultInfo, out float minTime, out float maxTime)
        {
            minTime = 0;
            maxTime = 0;
            long totalDataCount = m_Signal.GetTotalDataCount();
            if (totalDataCount <= 0)
            {
                return ;
            }

            float time = resultInfo.m_Time;
            // The window reaches 5 s either side of the result time and is clamped to the signal.
            // A result at 3 s on a 6 s signal gives 0 to 6 s, and an empty signal gives 0 to 0.
            minTime = time - TimeInterval;
            if (minTime < 0)
            {
                minTime = 0;
            }

            maxTime = time + TimeInterval;
            float sampleTime = GetSampleTime();
            if (maxTime > sampleTime)
            {
                maxTime = sampleTime;
            }
        }

        public float GetSampleTime()
        {
            long totalDataCount = m_Signal.GetTotalDataCount();
            if (totalDataCount <= 0)
            {
                return 0;
            }

            // This is the time of the last sample: 1001 samples at 100 Hz span (1001 - 1) / 100 =
            // 10 s.
            return (totalDataCount - 1) / m_Signal.GetSampleFreq();
        }

        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);
            element.AddChild(XML_SIGNALTYPE, m_Signal.GetSignalType());
            element.AddChild(XML_SIGNALSERIAL, m_Signal.GetSerialNumber());
            element.AddChild(XML_RESULTINFO, m_Result.GetSaveString());
            element.AddChild(XML_RESULTINDEX, m_ResultIndex);
            element.AddChild(XML_MINAMP, m_MinAmp);
        }

        /// <summary>
        /// Orders by numeric result value, largest first, and breaks ties by ascending id so equal
        /// values keep a stable order.
        /// </summary>
        public static int Sort(WpfSignalResult item1, WpfSignalResult item2)
        {
            float resultValue1 = item1.GetResult().m_Value.ToFloat();
            float resultValue2 = item2.GetResult().m_Value.ToFloat();
            if (resultValue1 > resultValue2)
            {
                return -1;
            }
            else if (resultValue1 < resultValue2)
            {
                return 1;
            }

            //结果相等，比较id
            int id1 = item1.m_Id;
            int id2 = item2.m_Id;
            if (id1 > id2)
            {
                return 1;
            }
            else if (id1 < id2)
            {
                return -1;
            }

            return 0;
        }
    }
}
