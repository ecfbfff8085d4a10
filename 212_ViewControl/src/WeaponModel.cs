/*
 * Computes firing results from five recorded channels and saves inputs and results to XML. CalData
 * runs three passes, each sized by GetSignalInfoDataCount, rewound by ResetAllSignal and read
 * chunk by chunk through GetData. The first pass scans the data view window with CalStartEndTime
 * for start, end, peak-pressure and gun times. The second integrates voltage times current over
 * the integral window into E1, and the third integrates from start to end time into E2. CalResult
 * carries the latched flags and the running integral across chunks, and SaveLayOut and LoadLayOut
 * use the same element names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Xml;

using ObdeVio;
using Algorithm;
using  ExportDataPlugin;

namespace ViewControl
{
    public class WeaponModel : NotifyPropertyChanged
    {
        //TIMEDIGITAL值个数
        public const int TIMEDIGITAL_COUNT = 6;
        // 最大数据个数
        protected const int MAX_COUNT = 1024 * 1024 - 1;
        #region 参数
        /// <summary>
        /// SaveLayOut and LoadLayOut both use these element names, so renaming one means layouts
        /// saved under the old name are no longer matched on load.
        /// </summary>
        private const string XML_VoltageSignal = "VoltageSignal";
        private const string XML_CurrentSignal = "CurrentSignal";
        private const string XML_BottomSignal = "BottomSignal";
        private const string XML_TopSignal = "TopSignal";
        private const string XML_GunSignal = "GunSignal";
        private const string XML_StartResistanceCurvature = "StartResistanceCurvature"; //开膛判据始阻抗曲率
        private const string XML_StartTime = "StartTime"; //开膛时间
        private const string XML_StartVoltague = "StartVoltague"; //开膛电压
        private const string XML_StartCurrent = "StartCurrent"; //开膛电流
        private const string XML_StartBottom = "StartBottom"; //开膛底压
        private const string XML_StartTop = "StartTop"; //开膛顶压
        private const string XML_StartGun = "StartGun"; //开膛炮压
        private const string XML_MaxTime = "MaxTime"; //最大底压时间
        private const string XML_MaxVoltague = "MaxVoltague"; //最大底压时的电压
        private const string XML_MaxCurrent = "MaxCurrent"; //最大底压时的电流
        private const string XML_MaxPressure = "MaxPressure"; //最大底压
        private const string XML_EndResistanceCurvatureMin = "EndResistanceCurvatureMin"; //出炮口判据终阻抗曲率下限
        private const string XML_EndResistanceCurvatureMax = "EndResistanceCurvatureMax"; //出炮口判据终阻抗曲率上限
        private const string XML_EndTime = "EndTime"; //出炮口时间
        private const string XML_EndVoltague = "EndVoltague"; //出炮口电压
        private const string XML_EndCurrent = "EndCurrent"; //出炮口电流
        private const string XML_EndBottom = "EndBottom"; //出炮口底压
        private const string XML_EndTop = "EndTop"; //出炮口顶压
        private const string XML_EndGun = "EndGun"; //出炮口炮压
        private const string XML_GunTime = "GunTime"; //让弹时间
        private const string XML_GunValue = "GunValue"; //炮压判定值
        private const string XML_GunExtValue = "GunExtValue"; //炮压判定范围
        private const string XML_MaxGun = "MaxGun"; //最大炮压
        private const string XML_Speed = "Speed"; //速度
        private const string XML_Quality = "Quality"; //弹重
        private const string XML_E0 = "E0"; //装药动能
        private const string XML_IntegralUp = "IntegralUp"; //积分时间上限
        private const string XML_IntegralDown = "IntegralDown"; //积分时间下限
        private const string XML_E1 = "E1"; //E1
        private const string XML_E2 = "E2"; //E2
        private const string XML_Efficiency1 = "Efficiency1"; //效率1
        private const string XML_Efficiency2 = "Efficiency2"; //效率2
        private const string XML_Efficiency3 = "Efficiency3"; //效率3
        private const string XML_Velocity = "Velocity"; //Velocity
        #endregion

        /// <summary>
        /// Each wrapper holds a Signal plus the chunk most recently read for it. CalStartEndTime
        /// indexes all five by the same sample position up to the voltage chunk's length, so the
        /// other four chunks must be at least that long.
        /// </summary>
        public WpfSignal m_VoltageSignal;
        public WpfSignal m_CurrentSignal;
        public WpfSignal m_BottomSignal;
        public WpfSignal m_TopSignal;
        public WpfSignal m_GunSignal;

        /// <summary>
        /// Detection inputs and results share this block; the constructor sets the defaults for the
        /// thresholds.
        /// </summary>
        public float m_fltStartResistanceCurvature;
        public double m_dStartTime;
        public float m_fltStartVoltage;
        public float m_fltStartCurrent;
        public float m_fltStartBottom;
        public float m_fltStartTop;
        public double m_fltMaxTime;
        public float m_fltMaxVoltage;
        public float m_fltMaxCurrent;
        public float m_fltMaxPressure;
        public float m_fltEndResistanceCurvatureMin;
        public float m_fltEndResistanceCurvatureMax;
        public double m_dEndTime;
        public float m_fltEndVoltage;
        public float m_fltEndCurrent;
        public float m_fltEndBottom;
        public float m_fltEndTop;
        public float m_fltGunValue;
        public float m_fltGunExtValue;
        public double m_fltGunTime;
        public float m_fltMaxGun;
        public float m_fltSpeed;
        public float m_fltQuality;
        public float m_fltE0;
        /// <summary>
        /// The E1 integral window, in the same time units as the X data. m_dIntegralDown is its
        /// start and m_dIntegralUp its end, as passed to GetSignalInfoDataCount.
        /// </summary>
        public double m_dIntegralUp;
        public double m_dIntegralDown;
        public float m_fltE1;
        public float m_fltE2;
        public float m_fltEfficiency1;
        public float m_fltEfficiency2;
        public float m_fltEfficiency3;
        public float m_fltVelocity;
        /// <summary>
        /// Candidate signals that LoadLayOut matches saved identities against. It must be assigned
        /// before LoadLayOut or Dispose, because both dereference it.
        /// </summary>
        public List<Signal> m_lstSignal;

        /// <summary>
        /// The time window scanned by the first CalData pass.
        /// </summary>
        public double m_DataViewStartTime;
        public double m_DataViewEndTime;


        /// <summary>
        /// Per-run state shared by CalData, CalStartEndTime and the integration passes; it is reset
        /// at the start of each CalData.
        /// </summary>
        private CalResult m_CalResult;

        /// <summary>
        /// Evaluated once per instance at construction, from the configuration directory and a
        /// localized file name.
        /// </summary>
        public string ExportTemplateFileName = Path.Combine(Utility.CfgDir, MultiLanguage.GetText("TXT_WEAPON_EXPORTLANGUAGE"));

        public WeaponModel()
        {
            m_VoltageSignal = new WpfSignal();
            m_CurrentSignal = new WpfSignal();
            m_BottomSignal = new WpfSignal();
            m_TopSignal = new WpfSignal();
            m_GunSignal = new WpfSignal();

            // Default thresholds: start is detected at a slope of at least 1.154, end at a slope
            // in [-1.414, 0), and gun time at the first gun sample outside 3500 ± 100, that is,
            // below 3400 or above 3600.
            m_fltStartResistanceCurvature = 1.154f;
            m_fltEndResistanceCurvatureMin = -1.414f;
            m_fltEndResistanceCurvatureMax = 0.0f;
            m_fltGunValue = 3500.0f;
            m_fltGunExtValue = 100.0f;
            m_CalResult = new CalResult();
        }

        /// <summary>
        /// Releases the five wrappers and empties the shared signal list; m_lstSignal must be
        /// non-null or Clear throws.
        /// </summary>
        public void Dispose()
        {
            m_VoltageSignal.Dispose();
            m_CurrentSignal.Dispose();
            m_BottomSignal.Dispose();
            m_TopSignal.Dispose();
            m_GunSignal.Dispose();

            m_lstSignal.Clear();
            m_lstSignal = null;
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            // Only result fields are zeroed. Thresholds, Quality, E0 and the integral window are
            // inputs and survive a new calculation.
            m_dStartTime = 0;
            m_fltStartVoltage = 0;
            m_fltStartCurrent = 0;
            m_fltStartBottom = 0;
            m_fltStartTop = 0;
            m_fltMaxTime = 0;
            m_fltMaxVoltage = 0;
            m_fltMaxCurrent = 0;
            m_fltMaxPressure = 0;
            m_dEndTime = 0;
            m_fltEndVoltage = 0;
            m_fltEndCurrent = 0;
            m_fltEndBottom = 0;
            m_fltEndTop = 0;
            m_fltGunTime = 0;
            m_fltSpeed = 0;
            m_fltMaxGun = 0;
            m_fltE1 = 0;
            m_fltE2 = 0;
            m_fltEfficiency1 = 0;
            m_fltEfficiency2 = 0;
            m_fltEfficiency3 = 0;
            m_fltVelocity = 0;
        }

        /// <summary>
        /// 重置数据开始位置
        /// </summary>
        /// <param name="dataStartPos"></param>
        public void ResetAllSignal(long dataStartPos)
        {
            // Rewinds every reader to the same sample index so the five channels stay aligned by
            // position. Nulling the arrays drops the chunk left from the previous pass.
            m_VoltageSignal.dataPos = dataStartPos;
            m_CurrentSignal.dataPos = dataStartPos;
            m_BottomSignal.dataPos = dataStartPos;
            m_TopSignal.dataPos = dataStartPos;
            m_GunSignal.dataPos = dataStartPos;

            m_VoltageSignal.XData = null;
            m_VoltageSignal.YData = null;
            m_CurrentSignal.XData = null;
            m_CurrentSignal.YData = null;
            m_BottomSignal.XData = null;
            m_BottomSignal.YData = null;
            m_TopSignal.XData = null;
            m_TopSignal.YData = null;
            m_GunSignal.XData = null;
            m_GunSignal.YData = null;
        }

        /// <summary>
        /// Runs three passes in order; the third depends on the start and end times found by the
        /// first. Any exception is logged and swallowed, leaving the results computed so far, and
        /// the progress bar is closed in finally.
        /// </summary>
        public void CalData()
        {
            // Both resets are needed: ResetData clears the outputs and m_CalResult.Reset clears
            // the latched flags and maximum. Without the second, a new run would keep the previous
            // run's start and end times.
            ResetData();
            m_CalResult.Reset();

            ProgressBar.StartProcessBar();
            try
            {

                long dataStartPos = 0;
                long lTempLen, perEachTime;
                int readTimes;
                // Pass one covers the data view window. The voltage signal's rate and type decide
                // the chunking for all five channels.
                GetSignalInfoDataCount(m_VoltageSignal.m_Signal, m_DataViewStartTime, m_DataViewEndTime, out dataStartPos,
                   out lTempLen, out readTimes, out perEachTime);
                ResetAllSignal(dataStartPos);
                // Every chunk reads perEachTime samples except the last, which takes the
                // remainder: 500000 samples in chunks of 209715 are read as 209715, 209715 and
                // 80570.
                for (int i = 1; i <= readTimes; i++)
                {
                    long cnt;

                    if (i == readTimes)
                    {
                        cnt = lTempLen - (readTimes - 1) * perEachTime;
                    }
                    else
                    {
                        cnt = perEachTime;
                    }

                    // All five channels are read with the same count and cursor step, which keeps
                    // their chunks aligned by index.
                    GetData(m_VoltageSignal, cnt, perEachTime);
                    GetData(m_CurrentSignal, cnt, perEachTime);
                    GetData(m_BottomSignal, cnt, perEachTime);
                    GetData(m_TopSignal, cnt, perEachTime);
                    GetData(m_GunSignal, cnt, perEachTime);

                    // From the second chunk on, the pair straddling the chunk boundary is also
                    // tested, using the last point saved from the previous chunk.
                    CalStartEndTime(i != 1);

                    //保留最后一个点的值
                    m_VoltageSignal.m_lastXdata = m_VoltageSignal.XData[m_VoltageSignal.XData.Length - 1];
                    // Saved after the scan so the next chunk's boundary slope can use this chunk's
                    // final voltage and current point.
                    m_VoltageSignal.m_lastYdata = m_VoltageSignal.YData[m_VoltageSignal.YData.Length - 1];
                    m_CurrentSignal.m_lastXdata = m_CurrentSignal.XData[m_CurrentSignal.XData.Length - 1];
                    m_CurrentSignal.m_lastYdata = m_CurrentSignal.YData[m_CurrentSignal.YData.Length - 1];

                    // Shows the percentage done before this chunk: with 4 chunks the bar shows 0,
                    // 25, 50 and 75.
                    ProgressBar.DisplayProcessBar((int)((i - 1) / (double)readTimes * 100), MultiLanguage.GetText("TXT_WEAPON_STARTCAL"));
                }

                // Restarting the filter with the signal's sample rate keeps earlier state out of
                // E1. The integral then continues across all chunks of this pass.
                m_CalResult.ResetIntegral(m_VoltageSignal.m_Signal.GetSampleFreq());
                // Pass two spans m_dIntegralDown to m_dIntegralUp, independent of the detected
                // times.
                GetSignalInfoDataCount(m_VoltageSignal.m_Signal, m_dIntegralDown, m_dIntegralUp, out dataStartPos,
                  out lTempLen, out readTimes, out perEachTime);
                ResetAllSignal(dataStartPos);

                for (int i = 1; i <= readTimes; i++)
                {
                    long cnt;

                    if (i == readTimes)
                    {
                        cnt = lTempLen - (readTimes - 1) * perEachTime;
                    }
                    else
                    {
                        cnt = perEachTime;
                    }

                    // Only voltage and current are needed for the power product integrated in this
                    // pass.
                    GetData(m_VoltageSignal, cnt, perEachTime);
                    GetData(m_CurrentSignal, cnt, perEachTime);

                    //开始积分
                    m_CalResult.Integral(m_VoltageSignal.YData, m_CurrentSignal.YData, true);

                    ProgressBar.DisplayProcessBar((int)((i - 1) / (double)readTimes * 100), MultiLanguage.GetText("TXT_WEAPON_E1"));
                }
                // E1 is the running value left after the last chunk of the pass.
                m_fltE1 = m_CalResult.m_fltE1;

                // An end earlier than the start skips E2, the efficiencies and velocity, which
                // stay zero from ResetData while E1 keeps its value. When neither time was found,
                // both are 0 and the check passes; pass three then reads one sample, because
                // GetSignalInfoDataCount gives ceil(0) + 1 = 1.
                if (m_dEndTime < m_dStartTime)
                {
                    return;
                }
                // A fresh integral for E2, so E1's accumulation does not carry over.
                m_CalResult.ResetIntegral(m_VoltageSignal.m_Signal.GetSampleFreq());
                // Pass three spans the detected start time to the detected end time.
                GetSignalInfoDataCount(m_VoltageSignal.m_Signal, m_dStartTime, m_dEndTime, out dataStartPos,
                  out lTempLen, out readTimes, out perEachTime);
                ResetAllSignal(dataStartPos);

                for (int i = 1; i <= readTimes; i++)
                {
                    long cnt;

                    if (i == readTimes)
                    {
                        cnt = lTempLen - (readTimes - 1) * perEachTime;
                    }
                    else
                    {
                        cnt = perEachTime;
                    }

                    GetData(m_VoltageSignal, cnt, perEachTime);
                    GetData(m_CurrentSignal, cnt, perEachTime);

                    //开始积分
                    m_CalResult.Integral(m_VoltageSignal.YData, m_CurrentSignal.YData, false);

                    ProgressBar.DisplayProcessBar((int)((i - 1) / (double)readTimes * 100), MultiLanguage.GetText("TXT_WEAPON_E2"));
                }
                m_fltE2 = m_CalResult.m_fltE2;

                // These are float divisions, so an E0, E1 or Quality of zero yields infinity or
                // NaN rather than an exception.
                m_fltEfficiency1 = m_fltE1 / m_fltE0;
                m_fltEfficiency2 = m_fltE2 / m_fltE0;
                m_fltEfficiency3 = m_fltE2 / m_fltE1;
                // Solves E2 = Quality × v² / 2 for v; for example, E2 = 8 and Quality = 4 give
                // sqrt(4) = 2. A negative ratio gives NaN from Math.Sqrt.
                m_fltVelocity = (float)Math.Sqrt(2 * m_fltE2 / m_fltQuality);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers see no exception and are left with partial
                // results.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                ProgressBar.CloseProcessBar();
            }
        }

        /// <summary>
        /// 计算开始结束时间
        /// </summary>
        private void CalStartEndTime(bool isCal)
        {
            // Boundary case: the V/I slope between the previous chunk's last point and this
            // chunk's first point. It is skipped when either current is zero, to avoid dividing by
            // it.
            if (isCal && m_CurrentSignal.YData[0] != 0.0 && m_CurrentSignal.m_lastYdata != 0.0)
            {
                // Slope of resistance V/I over time. For example, resistance 1.0 at t = 0.001 and
                // 1.002 at t = 0.002 gives (1.002 - 1.0) / 0.001 = 2.0.
                m_CalResult.m_fltSlope = (m_VoltageSignal.YData[0] / m_CurrentSignal.YData[0] -
                    m_VoltageSignal.m_lastYdata / m_CurrentSignal.m_lastYdata) / (m_VoltageSignal.XData[0] - m_VoltageSignal.m_lastXdata);

                    if (!m_CalResult.m_bCalStart)
                    {
                        // Uses the same start rules as the in-chunk loop below, with the saved
                        // last point as the earlier sample.
                        if (m_CalResult.m_fltSlope == m_fltStartResistanceCurvature)
                        {
                            m_dStartTime = Math.Round(m_VoltageSignal.m_lastXdata,6);
                            m_fltStartVoltage = (float)m_VoltageSignal.m_lastYdata;
                            m_fltStartCurrent = (float)m_CurrentSignal.m_lastYdata;
                            m_fltStartBottom = (float)m_BottomSignal.m_lastYdata;
                            m_fltStartTop = (float)m_TopSignal.m_lastYdata;
                            // Latched in m_CalResult, so later chunks cannot move the start until
                            // the next CalData.
                            m_CalResult.m_bCalStart = true;
                        }
                        else if (m_CalResult.m_fltSlope > m_fltStartResistanceCurvature)
                        {
                            m_dStartTime = Math.Round((m_VoltageSignal.m_lastXdata + m_VoltageSignal.XData[0]) / 2,6);
                            m_fltStartVoltage = (float)m_VoltageSignal.m_lastYdata;
                            m_fltStartCurrent = (float)m_CurrentSignal.m_lastYdata;
                            m_fltStartBottom = (float)m_BottomSignal.m_lastYdata;
                            m_fltStartTop = (float)m_TopSignal.m_lastYdata;
                            m_CalResult.m_bCalStart = true;
                        }
                    }

                // End is the earlier sample of the first pair whose slope falls in [min, max). Max
                // is exclusive, so with the default window a slope of exactly 0 does not count.
                if (!m_CalResult.m_bCalEnd)
                {
                    if (m_CalResult.m_fltSlope >= m_fltEndResistanceCurvatureMin && m_CalResult.m_fltSlope < m_fltEndResistanceCurvatureMax)
                    {
                        m_dEndTime = Math.Round(m_VoltageSignal.m_lastXdata,6);
                        m_fltEndVoltage = ((float)m_VoltageSignal.m_lastYdata);
                        m_fltEndCurrent = ((float)m_CurrentSignal.m_lastYdata);
                        m_fltEndBottom = ((float)m_BottomSignal.m_lastYdata);
                        m_fltEndTop = ((float)m_TopSignal.m_lastYdata);
                        m_CalResult.m_bCalEnd = true;
                    }
                }
            }

            // Each index updates peak pressure and gun time, but a slope needs a following point.
            // The last index of a chunk is therefore left to the next chunk's boundary check.
            int cnt = m_VoltageSignal.YData.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (i < cnt - 1)
                {
                    // A pair with zero current is skipped rather than ending the scan.
                    if (m_CurrentSignal.YData[i + 1] == 0.0 || m_CurrentSignal.YData[i] == 0.0)
                    {
                        continue;
                    }
                    m_CalResult.m_fltSlope = (m_VoltageSignal.YData[i + 1] / m_CurrentSignal.YData[i + 1] -
                        m_VoltageSignal.YData[i] / m_CurrentSignal.YData[i]) / (m_VoltageSignal.XData[i + 1] - m_VoltageSignal.XData[i]);

                    if (!m_CalResult.m_bCalStart)
                    {
                        // Exact equality puts the start at the earlier sample. A slope above the
                        // threshold puts it at the midpoint of the two sample times, rounded to 6
                        // decimals: slope 2.0 with samples at 0.001 and 0.002 gives a start of
                        // 0.0015.
                        if (m_CalResult.m_fltSlope == m_fltStartResistanceCurvature)
                        {
                            m_dStartTime = Math.Round(m_VoltageSignal.XData[i],6);
                            m_fltStartVoltage = (float)m_VoltageSignal.YData[i];
                            m_fltStartCurrent = (float)m_CurrentSignal.YData[i];
                            m_fltStartBottom = (float)m_BottomSignal.YData[i];
                            m_fltStartTop = (float)m_TopSignal.YData[i];
                            m_CalResult.m_bCalStart = true;
                        }
                        else if (m_CalResult.m_fltSlope > m_fltStartResistanceCurvature)
                        {
                            m_dStartTime = Math.Round((m_VoltageSignal.XData[i] + m_VoltageSignal.XData[i + 1]) / 2,6);
                            m_fltStartVoltage = (float)m_VoltageSignal.YData[i];
                            m_fltStartCurrent = (float)m_CurrentSignal.YData[i];
                            m_fltStartBottom = (float)m_BottomSignal.YData[i];
                            m_fltStartTop = (float)m_TopSignal.YData[i];
                            m_CalResult.m_bCalStart = true;
                        }
                    }

                    // End detection runs independently of start detection, so an end can latch at
                    // an earlier sample than the start; CalData then skips E2.
                    if (!m_CalResult.m_bCalEnd)
                    {
                        if (m_CalResult.m_fltSlope >= m_fltEndResistanceCurvatureMin && m_CalResult.m_fltSlope < m_fltEndResistanceCurvatureMax)
                        {
                            m_dEndTime = Math.Round(m_VoltageSignal.XData[i],6);
                            m_fltEndVoltage = ((float)m_VoltageSignal.YData[i]);
                            m_fltEndCurrent = ((float)m_CurrentSignal.YData[i]);
                            m_fltEndBottom = ((float)m_BottomSignal.YData[i]);
                            m_fltEndTop = ((float)m_TopSignal.YData[i]);
                            m_CalResult.m_bCalEnd = true;
                        }
                    }
                }
                // Strict greater-than keeps the first of several equal maxima. The time is taken
                // from the current channel's X data at the same index.
                if (m_CalResult.m_fltMaxPressure < m_BottomSignal.YData[i])
                {
                    m_CalResult.m_fltMaxPressure = m_BottomSignal.YData[i];
                    m_fltMaxTime = (float)m_CurrentSignal.XData[i];
                    m_fltMaxVoltage = (float)m_VoltageSignal.YData[i];
                    m_fltMaxCurrent = (float)m_CurrentSignal.YData[i];
                    m_fltMaxPressure = (float)m_BottomSignal.YData[i];
                }
                // Gun time is the X of the first sample outside the band. With 3500 ± 100, a
                // reading of 3399 or 3601 latches it, but 3400 does not.
                if (!m_CalResult.m_bCalGun)
                {
                    if (m_GunSignal.YData[i] < m_fltGunValue - m_fltGunExtValue ||
                        m_GunSignal.YData[i] > m_fltGunValue + m_fltGunExtValue)
                    {
                        m_fltGunTime = m_GunSignal.XData[i];
                        m_CalResult.m_bCalGun = true;
                    }
                }
                // Recomputed at every index from the whole current gun chunk, so after the pass it
                // holds the maximum of the last chunk read.
                m_fltMaxGun = (float)m_GunSignal.YData.Max();
            }
        }

        /// <summary>
        /// Reads cnt samples from the wrapper's cursor into its XData and YData, then advances the
        /// cursor by perEachTime. The time span is position divided by sample rate: at rate 1000,
        /// position 2000 and cnt 500 it runs from 2.0 to 2.5. When the export cancel flag is set,
        /// nothing is read and the cursor stays put.
        /// </summary>
        private void GetData(WpfSignal wpfSignal, long cnt, long perEachTime)
        {
            if (ProgressBar.m_IsExportCanceled)
            {
                return;
            }
            Signal signal = wpfSignal.m_Signal;
            long curPos = wpfSignal.dataPos;
            double timeEnd = (curPos + cnt) / signal.GetSampleFreq();
            double timeStart = curPos / signal.GetSampleFreq();
            ExportDataProvider.GetDataEx(signal, 0, 0, timeStart, timeEnd, curPos, cnt, out wpfSignal.YData, out wpfSignal.XData);
            curPos += perEachTime;
            wpfSignal.dataPos = curPos;
        }

        /// <summary>
        /// Converts a time window into a start index, a sample count and a chunk plan.
        /// </summary>
        private void GetSignalInfoDataCount(Signal signal, double startTime, double endTime, out long dataStartPos,
            out long dataCount, out int readTimes, out long perEachTime)
        {
            // Both endpoints are included: rate 1000 over 0 to 1 gives ceil(1000) + 1 = 1001
            // samples. The start index is truncated, so time 0.0015 at rate 1000 starts at index
            // 1.
            dataCount = (long)Math.Ceiling(signal.GetSampleFreq() * (endTime - startTime)) + 1;
            dataStartPos = (long)(signal.GetSampleFreq() * startTime);

            // Other signal types are read in one piece covering the full count.
            readTimes = 1;
            perEachTime = dataCount;

            if ((signal.IsTimeSerial() ||
                 signal.IsStatSerial()))
            {
                //每次最多读取的点数 = 2^20 / 5(一组数据字节个数 float time,float gmax,float gmin,float min,float max)
                perEachTime = 209715;
                if (perEachTime < 1024)
                    perEachTime = 1024;
                // One more than the number of full chunks: 1001 samples gives 1 read, and 500000
                // gives 3.
                readTimes = (int)(dataCount / perEachTime + 1);
            }

        }

        #region XmlTemplateLoad
        /// <summary>
        /// Writes one child element per signal holding its identity, then each threshold, input and
        /// result as a named child.
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            XmlElement element = node.OwnerDocument.CreateElement(XML_VoltageSignal);
            m_VoltageSignal.SaveLayOut(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_CurrentSignal);
            m_CurrentSignal.SaveLayOut(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_BottomSignal);
            m_BottomSignal.SaveLayOut(element);
            node.AppendChild(element); 
            
            element = node.OwnerDocument.CreateElement(XML_TopSignal);
            m_TopSignal.SaveLayOut(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_GunSignal);
            m_GunSignal.SaveLayOut(element);
            node.AppendChild(element);

            node.AddChild(XML_StartResistanceCurvature, m_fltStartResistanceCurvature);
            node.AddChild(XML_StartTime, m_dStartTime);
            node.AddChild(XML_StartVoltague, m_fltStartVoltage);
            node.AddChild(XML_StartCurrent, m_fltStartCurrent);
            node.AddChild(XML_StartBottom, m_fltStartBottom);
            node.AddChild(XML_StartTop, m_fltStartTop);
            node.AddChild(XML_MaxTime, m_fltMaxTime);
            node.AddChild(XML_MaxVoltague, m_fltMaxVoltage);
            node.AddChild(XML_MaxCurrent, m_fltMaxCurrent);
            node.AddChild(XML_MaxPressure, m_fltMaxPressure);
            node.AddChild(XML_EndResistanceCurvatureMin, m_fltEndResistanceCurvatureMin);
            node.AddChild(XML_EndResistanceCurvatureMax, m_fltEndResistanceCurvatureMax);
            node.AddChild(XML_EndTime, m_dEndTime);
            node.AddChild(XML_EndVoltague, m_fltEndVoltage);
            node.AddChild(XML_EndCurrent, m_fltEndCurrent);
            node.AddChild(XML_EndBottom, m_fltEndBottom);
            node.AddChild(XML_EndTop, m_fltEndTop);
            node.AddChild(XML_GunTime, m_fltGunTime);
            node.AddChild(XML_GunValue, m_fltGunValue);
            node.AddChild(XML_GunExtValue, m_fltGunExtValue);
            node.AddChild(XML_MaxGun, m_fltMaxGun);
            node.AddChild(XML_Speed, m_fltSpeed);
            node.AddChild(XML_Quality, m_fltQuality);
            node.AddChild(XML_E0, m_fltE0);
            node.AddChild(XML_IntegralUp, m_dIntegralUp);
            node.AddChild(XML_IntegralDown, m_dIntegralDown);
            node.AddChild(XML_E1, m_fltE1);
            node.AddChild(XML_E2, m_fltE2);
            node.AddChild(XML_Efficiency1, m_fltEfficiency1);
            node.AddChild(XML_Efficiency2, m_fltEfficiency2);
            node.AddChild(XML_Efficiency3, m_fltEfficiency3);
            node.AddChild(XML_Velocity, m_fltVelocity);
        }

        /// <summary>
        /// Restores signals by matching saved identities against m_lstSignal, so that list must be
        /// filled first. All five signal elements must exist, because a missing one passes null to
        /// WpfSignal.LoadLayOut, which calls SelectSingleNode on it.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            // 填充数据
            m_VoltageSignal.LoadLayOut(node.SelectSingleNode(XML_VoltageSignal), m_lstSignal);
            m_CurrentSignal.LoadLayOut(node.SelectSingleNode(XML_CurrentSignal), m_lstSignal);
            m_BottomSignal.LoadLayOut(node.SelectSingleNode(XML_BottomSignal), m_lstSignal);
            m_TopSignal.LoadLayOut(node.SelectSingleNode(XML_TopSignal), m_lstSignal);
            m_GunSignal.LoadLayOut(node.SelectSingleNode(XML_GunSignal), m_lstSignal);

            node.GetValue(XML_StartResistanceCurvature, ref m_fltStartResistanceCurvature);
            node.GetValue(XML_StartTime, ref m_dStartTime);
            node.GetValue(XML_StartVoltague, ref m_fltStartVoltage);
            node.GetValue(XML_StartCurrent, ref m_fltStartCurrent);
            node.GetValue(XML_StartBottom, ref m_fltStartBottom);
            node.GetValue(XML_StartTop, ref m_fltStartTop);
            node.GetValue(XML_MaxTime, ref m_fltMaxTime);
            node.GetValue(XML_MaxVoltague, ref m_fltMaxVoltage);
            node.GetValue(XML_MaxCurrent, ref m_fltMaxCurrent);
            node.GetValue(XML_MaxPressure, ref m_fltMaxPressure);
            node.GetValue(XML_EndResistanceCurvatureMin, ref m_fltEndResistanceCurvatureMin);
            node.GetValue(XML_EndResistanceCurvatureMax, ref m_fltEndResistanceCurvatureMax);
            node.GetValue(XML_EndTime, ref m_dEndTime);
            node.GetValue(XML_EndVoltague, ref m_fltEndVoltage);
            node.GetValue(XML_EndCurrent, ref m_fltEndCurrent);
            node.GetValue(XML_EndBottom, ref m_fltEndBottom);
            node.GetValue(XML_EndTop, ref m_fltEndTop);
            node.GetValue(XML_GunTime, ref m_fltGunTime);
            node.GetValue(XML_GunValue, ref m_fltGunValue);
            node.GetValue(XML_GunExtValue, ref m_fltGunExtValue);
            node.GetValue(XML_MaxGun, ref m_fltMaxGun);
            node.GetValue(XML_Speed, ref m_fltSpeed);
            node.GetValue(XML_Quality, ref m_fltQuality);
            node.GetValue(XML_E0, ref m_fltE0);
            node.GetValue(XML_IntegralUp, ref m_dIntegralUp);
            node.GetValue(XML_IntegralDown, ref m_dIntegralDown);
            node.GetValue(XML_E1, ref m_fltE1);
            node.GetValue(XML_E2, ref m_fltE2);
            node.GetValue(XML_Efficiency1, ref m_fltEfficiency1);
            node.GetValue(XML_Efficiency2, ref m_fltEfficiency2);
            node.GetValue(XML_Efficiency3, ref m_fltEfficiency3);
            node.GetValue(XML_Velocity, ref m_fltVelocity);
        }
        #endregion
    }
}
