/*
 * Computes the maximum and average of a signal's statistic values over the parts of a curve that
 * run at a chosen speed level. Callers first pass the controller with SetInterfaceParam and load
 * the curve list with GetLineCurveInfo. They also set the mileage source with
 * SetRunProjectPathName and the time window with SetPreviewArea. GetLineCurveMileage then caches
 * each curve's mileage segments by index and GetSpeedLevelMileage filters them by speed. One
 * GetSpeedLevelStat overload reduces the channel samples inside those segments, while the other
 * picks channel samples by reading a speed signal directly; both read over the same window through
 * GetPreviewAreaStatData.
 */
using System;
using System.Collections.Generic;
using RunGongliLine;
using System.Windows.Forms;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// Result of CalcStatMaxAndAve: the largest value and the arithmetic mean of the selected
    /// samples.
    /// </summary>
    public struct StableStat
    {
        public float fltMax;
        public float fltAve;
    }

    /// <summary>
    /// 曲线速度评定类
    /// </summary>
    public class StableInfo
    {
        Common.IMainController m_IMainController;
        /// <summary>
        /// Passed together with the controller to GongliInfo.SetParam just before the curve list is
        /// read.
        /// </summary>
        private bool m_IsAnalysis = true;
        private GongliInfo m_GongliInfo = new GongliInfo();
        /// <summary>
        /// Curves read by GetLineCurveInfo; a curve's index in this list is the nLineID key used by
        /// the mileage cache.
        /// </summary>
        public List<CurveInfo> m_lstCurveInfo;
        private LineData m_LineData = new LineData();
        //曲线内，速度等级与里程数据
        public Dictionary<int, List<int>> m_dicCurveSpeed = new Dictionary<int, List<int>>();
        /// <summary>
        /// Mileage segments cached per curve index, filled by GetLineCurveMileage and emptied
        /// whenever the preview window changes.
        /// </summary>
        public Dictionary<int, List<MileageInfo>> m_dicCurveMileage = new Dictionary<int, List<MileageInfo>>();
        /// <summary>
        /// Time window and instant index shared by the mileage lookup and by every sample read.
        /// </summary>
        private DATA_AREA m_DataArea = new RunGongliLine.DATA_AREA();

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public StableInfo()
        {
        }

        /// <summary>
        /// 设置接口参数
        /// </summary>
        public void SetInterfaceParam(bool _IsAnalysis, Common.IMainController _IMainController)
        {
            m_IsAnalysis = _IsAnalysis;
            m_IMainController = _IMainController;
        }

        /// <summary>
        /// 设置预览区域
        /// </summary>
        public void SetPreviewArea(int nInstantIndex, double startTime, double endTime, double dbPos)
        {
            m_DataArea.nInstantIndex = nInstantIndex;
            m_DataArea.dbStartTime = startTime;
            m_DataArea.dbEndTime = endTime;
            m_DataArea.dbPos = dbPos;

            // Cached segments were read for the old window, so they are dropped and
            // GetLineCurveMileage reads them again on its next call.
            m_dicCurveMileage.Clear();
        }

        /// <summary>
        /// 获取预览数据
        /// </summary>
        public bool GetLineCurveInfo()
        {
            m_GongliInfo.SetParam(m_IsAnalysis, m_IMainController);
            List<CurveInfo> lstCurveInfo = m_GongliInfo.ReadXianKuang();
            // A null or empty result leaves the curve list from the previous successful read in
            // place.
            if (lstCurveInfo == null || lstCurveInfo.Count <= 0)
            {
                return false;
            }
            m_lstCurveInfo = lstCurveInfo;
            return true;
        }

        /// <summary>
        /// 设置运行图和里程表路径
        /// </summary>
        public void SetRunProjectPathName(string strPath, string strName)
        {
            m_LineData.SetMileagePathName(strPath, strName);
        }

        /// <summary>
        /// 移除曲线
        /// </summary>
        public void RemoveCurveMileage(int nLineID)
        {
            if (m_dicCurveMileage.ContainsKey(nLineID))
            {
                m_dicCurveMileage.Remove(nLineID);
            }
        }

        /// <summary>
        /// 生成曲线里程文件
        /// </summary>
        public bool GetLineCurveMileage(int nLineID)
        {
            if (m_lstCurveInfo == null || m_lstCurveInfo.Count <= 0)
            {
                return false;
            }
            if (nLineID < 0 || nLineID >= m_lstCurveInfo.Count)
            {
                return false;
            }
            // A cached entry is kept as is; call RemoveCurveMileage or SetPreviewArea to force a
            // fresh read.
            if (m_dicCurveMileage.ContainsKey(nLineID))
            {
                return true;
            }
            List<MileageInfo> lstMileage = new List<MileageInfo>();
            CurveInfo info = m_lstCurveInfo[nLineID];
            // Curve points are divided by 1000 before the range lookup, so a start point of 12500
            // becomes 12.5.
            double dbStart = info.dbStartPoint / 1000;
            double dbEnd = info.dbEndPoint / 1000;

            // On failure nothing is cached, so a later call for the same curve tries the read
            // again.
            if (!m_LineData.GetRangeMileageData(m_DataArea, dbStart, dbEnd, ref lstMileage))
            {
                return false;
            }

            if (m_dicCurveMileage.ContainsKey(nLineID))
            {
                m_dicCurveMileage[nLineID] = lstMileage;
            }
            else
            {
                m_dicCurveMileage.Add(nLineID, lstMileage);
            }            
            return true;
        }

        /// <summary>
        /// 获取曲线速度等级数据
        /// </summary>
        public bool GetSpeedLevelMileage(int nLineID, float fltSpeed, ref List<MileageInfo> lstMileage)
        {
            if (m_dicCurveMileage.Count <= 0)
            {
                return false;
            }
            if (!m_dicCurveMileage.ContainsKey(nLineID))
            {
                return false;
            }
            List<MileageInfo> lstTemp = m_dicCurveMileage[nLineID];
            // Matches are appended to the caller's list without clearing it, and the method
            // returns true whenever that list ends non-empty, including items it already held
            // before the call.
            for (int i = 0; i < lstTemp.Count; i++)
            {
                MileageInfo info = lstTemp[i];
                // Keeps a segment when the level lies within 2 of its speed: a segment speed of 80
                // accepts levels from 78 through 82.
                if (Math.Abs(info.dbSpeed - 2) <= fltSpeed && fltSpeed <= Math.Abs(info.dbSpeed + 2))
                {
                    lstMileage.Add(info);
                }
            }
            if (lstMileage.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取速度等级数据
        /// </summary>
        public bool GetSpeedLevelStat(Algorithm.Signal signal, List<MileageInfo> lstMileage, 
            ref StableStat stat)
        {
            if (lstMileage.Count <= 0)
            {
                return false;
            }
            float[] signalStatMax;
            float[] fltTime;
            // The channel is read once over the whole preview window; each sample whose time lies
            // in a segment's half-open span from dbTimeStart up to but not including dbTimeEnd is
            // kept, and a sample inside two overlapping segments is counted twice.
            long lCount = GetPreviewAreaStatData(signal, out signalStatMax, out fltTime);
            if (lCount <= 0)
            {
                return false;
            }

            //获取选择范围内的速度与里程数据
            List<float> lstStatValue = new List<float>();
            for (int i = 0; i < lstMileage.Count; i++)
            {
                MileageInfo info = lstMileage[i];
                //获取此通道数据
                List<float> lstTemp = new List<float>();
                for (int k = 0; k < fltTime.Length; k++)
                {
                    if (info.dbTimeStart <= fltTime[k] && fltTime[k] < info.dbTimeEnd)
                    {
                        lstTemp.Add(signalStatMax[k]);
                    }
                }
                if (lstTemp != null && lstTemp.Count > 0)
                {
                    lstStatValue.AddRange(lstTemp);
                }
            }
            if (lstStatValue.Count <= 0)
            {
                return false;
            }

            CalcStatMaxAndAve(lstStatValue, ref stat);
            return true;
        }

        /// <summary>
        /// 计算最大值和平均值
        /// </summary>
        private void CalcStatMaxAndAve(List<float> lstStatValue, ref StableStat stat)
        {
            // Callers make sure the list is non-empty, since the first element seeds the maximum.
            // For values 3, 7 and 5 the maximum is 7 and the average is 15 / 3 = 5.
            float fltTotal = 0;
            stat.fltMax = lstStatValue[0];
            for (int i = 0; i < lstStatValue.Count; i++)
            {
                if (stat.fltMax < lstStatValue[i])
                {
                    stat.fltMax = lstStatValue[i];
                }
                fltTotal += lstStatValue[i];
            }
            stat.fltAve = fltTotal / lstStatValue.Count;
        }

        /// <summary>
        /// 获取预览区域统计值
        /// </summary>
        public long GetPreviewAreaStatData(Algorithm.Signal signal, out float[] lstYData, out float[] lstXData)
        {
            //获取开始大小值
            long lStart = (long)(m_DataArea.dbStartTime * signal.GetSampleFreq());
            // Start index and sample count are the window times multiplied by the sample frequency
            // and truncated: start 2.0 and end 5.0 at frequency 100 give start 200 and count 300.
            int lCount = (int)((m_DataArea.dbEndTime - m_DataArea.dbStartTime) * signal.GetSampleFreq());
            List<float[]> lstYMinData;
            // The per-sample minimum arrays are discarded; the returned count is what the signal
            // actually read, and callers treat zero or less as failure.
            long lRealCount = signal.ReadStatDataFromFile(m_DataArea.nInstantIndex, lStart, lCount,
                out lstYData, out lstXData, out lstYMinData);
            return lRealCount;
        }

        /// <summary>
        /// 获取速度等级统计值
        /// </summary>
        public bool GetSpeedLevelStat(Algorithm.Signal signal, Algorithm.Signal speedSignal, float fltSpeedLevel, ref StableStat stat)
        {
            // Samples are chosen by the speed signal's own values rather than by cached mileage
            // segments, using the same window of 2 around the speed as GetSpeedLevelMileage.
            if (speedSignal == null)
            {
                return false;
            }
            //获取速度大小值
            float[] signalSpeedMax;
            float[] fltTime;
            long lCount = GetPreviewAreaStatData(speedSignal, out signalSpeedMax, out fltTime);
            if (lCount <= 0)
            {
                return false;
            }

            //获取通道大小值
            float[] signalStatMax;
            float[] fltChannelTime;
            lCount = GetPreviewAreaStatData(signal, out signalStatMax, out fltChannelTime);
            if (lCount <= 0)
            {
                return false;
            }

            //获取符合速度等级的通道统计数据
            List<float> lstStatValue = new List<float>();
            // Each channel point is paired with the last speed point at or before its time, so the
            // two signals may be sampled at different rates.
            int j = 0;
            // The index j only moves forward, so both time arrays must be ascending; a channel
            // point earlier than the first speed point is paired with speed point 0.
            for (int i = 0; i < fltChannelTime.Length; i++ )
            {
                while (j + 1 < fltTime.Length && fltTime[j + 1] <= fltChannelTime[i])
                {
                    j++;
                }
                //符合速度等级
                if (Math.Abs(signalSpeedMax[j] - 2) <= fltSpeedLevel && fltSpeedLevel <= Math.Abs(signalSpeedMax[j] + 2))
                {
                    lstStatValue.Add(signalStatMax[i]);
                }
            }
            if (lstStatValue.Count <= 0)
            {
                return false;
            }

            //计算最大值和平均值
            CalcStatMaxAndAve(lstStatValue, ref stat);

            return true;
        }
    }
}
