/*
 * Computes heat-flow and pressure results for each channel from the averages of pairs of cursor
 * windows placed on recorded signal data. CalData walks the channel list and skips channels
 * already calculated unless forced. It sends each remaining channel to PressCal or HeatFlowCal,
 * which read window averages through GetFourCursorResult and store rounded values through
 * AddResultValue on the channel's cursor info. The calibration figures they read (resistances,
 * initial pressure, coefficient, sensor PCK) sit in the channel's m_CalResult, which FillCalResult
 * fills from measurement-channel info, so it must run before a calculation. A failure does not
 * stop the loop; each channel's localized error text is appended to one returned string, which is
 * empty when nothing failed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using Algorithm;
using ObdeVio;
using GalnoDor;
using MSOffice;

namespace Algorithm
{
    /// <summary>
    /// Has only static members and keeps no state between calls; all results go into the
    /// ChannelCursorInfo objects passed in.
    /// </summary>
    internal class HeatFlowAlgorithm
    {
       
        private const int datacount = 10000;

        /// <summary>
        /// 计算热流值，如果有温度积分也在里面算
        /// </summary>
        /// <param name="bForceCal">False：只计算未计算过的，True：强制重新计算</param>
        public static string CalData(List<HeatFlowAnalysis.ChannelCursorInfo> lstInfo, int xDigitalCount, int yDigitalCount, bool bForceCal)
        {
            // A first pass returns a single message when no channel has its first cursor set, so
            // no per-channel errors are produced in that case.
            bool bHasVaildCursor = false;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                if (lstInfo[i].IsSetFirstCursorData())
                {
                    bHasVaildCursor = true;
                    break;
                }
            }
            string strResult = "";
            if (!bHasVaildCursor)
            {
                return MultiLanguage.GetText(18127);
            }
            // A channel counts as done through m_CalResult.m_bCal, and bForceCal overrides that
            // flag.
            for (int i = 0; i < lstInfo.Count; i++)
            {
                if (bForceCal || !lstInfo[i].m_CalResult.m_bCal)
                {
                    // A channel without a first cursor is reported only when it would have been
                    // calculated as heat flow or pressure; any other channel is skipped silently.
                    if (!lstInfo[i].IsSetFirstCursorData())
                    {
                        if (lstInfo[i].IsCalHeat() || lstInfo[i].m_bPress)
                        {
                            strResult += (lstInfo[i].m_Signal.GetName() + MultiLanguage.GetText(18128));
                        }
                        continue;
                    }
                    // Non-integral heat flow reads the second cursor window pair on the separate
                    // heat signal, so it needs the second cursor; integral heat flow and pressure
                    // use only the first pair.
                    if (lstInfo[i].IsCalHeat() && !lstInfo[i].m_bIntergral && !lstInfo[i].IsSetSecondCursorData())//不是积分计算，且没有温度通道游标
                    {
                        strResult += (lstInfo[i].m_Signal.GetName() + MultiLanguage.GetText(18129));
                    }
                    else
                    {
                        string strError;
                        // Pressure takes precedence: a channel flagged both as pressure and as
                        // heat is run only through PressCal.
                        if (lstInfo[i].m_bPress)
                        {
                            if (!PressCal(lstInfo[i], xDigitalCount, yDigitalCount, out strError))
                            {
                                strResult += strError;
                            }
                        }
                        else if (lstInfo[i].IsCalHeat())
                        {
                            if (!HeatFlowCal(lstInfo[i], xDigitalCount, yDigitalCount, out strError))
                            {
                                strResult += strError;
                            }
                        }
                    }
                }
            }
            // The messages are concatenated with no separator; an empty string means every handled
            // channel succeeded or was skipped.
            return strResult;
        }

        /// <summary>
        /// Picks text 18188 only when the signal is time-serial and its UseMvCoief parameter reads
        /// false; if the parameter cannot be read or the signal is not time-serial, text 18189 is
        /// kept.
        /// </summary>
        private static string GetResultStatus(Signal signal)
        {
            string strStatus = MultiLanguage.GetText(18189);
            bool isGetOldData = true;
            if (signal.IsTimeSerial())
            {
                object value;
                object value2 = null;
                if (signal.GetParamValue("UseMvCoief", value2, out value))
                {
                    isGetOldData = (bool)value;
                }
                if (!isGetOldData)
                {
                    strStatus = MultiLanguage.GetText(18188);
                }
            }
            return strStatus;
        }


        /// <summary>
        /// 热流计算
        /// </summary>
        /// <returns></returns>
        protected static bool HeatFlowCal(HeatFlowAnalysis.ChannelCursorInfo cursorinfo, int xDigitalCount, int yDigitalCount, out string strError)
        {
            strError = "";
            var channel = cursorinfo.m_Signal;
            var calResult = cursorinfo.m_CalResult;
            if (!calResult.m_IsValid)
            {
                strError = channel.GetName() + MultiLanguage.GetText(18130);
                return false;
            }

            // m_bIntergral decides both the signal and the window pair that are read: integral
            // mode uses the channel itself with the first pair, otherwise the heat signal with the
            // second pair. bIsPress is passed on as the isGetFirst flag.
            Signal tempPressSignal;
            bool bIsPress;
            if (cursorinfo.m_bIntergral)
            {
                tempPressSignal = channel;
                bIsPress = true;
            }
            else
            {
                tempPressSignal = cursorinfo.m_HeatSignal;
                bIsPress = false;
            }
            // isCalVolValue is null in both reads, so the signal's UseMvCoief setting is left as
            // it is.
            var data = cursorinfo.GetCursorData();
            double tempPressValue = 0;
            bool bGet = GetFourCursorResult(bIsPress, tempPressSignal, data, null, out tempPressValue);
            if (!bGet)
            {
                strError = channel.GetName() + MultiLanguage.GetText(18131);
                return false;
            }
            // pressValue comes from the channel itself with the same window choice and is stored
            // as the averaged value.
            double pressValue = 0;
            bGet = GetFourCursorResult(bIsPress, channel, data, null, out pressValue);
            if (!bGet)
            {
                strError = channel.GetName() + MultiLanguage.GetText(18131);
                return false;
            }

            float fltSensorPCK = cursorinfo.m_CalResult.SensorPCK;
            float fltCoief = cursorinfo.m_CalResult.Coief;
            // deltU is fixed at 1 for every heat-flow calculation.
            float deltU = 1.0f;
            HeatFlowAnalysis.HEATFLOW_INFO heatFlowInfo = new HeatFlowAnalysis.HEATFLOW_INFO(fltSensorPCK, fltCoief, deltU);

            double heatflow = 0;
            double integralValue = 0;
            if (cursorinfo.m_bIntergral)
            {
                if (cursorinfo.m_bTempeThermo)
                {
                    heatflow = HeatFlowAnalysis.HeatFlowIntegralResult.GetHeatFlow1(heatFlowInfo, tempPressValue);
                }
                else
                {
                    // For a resistance-based sensor the initial pressure is scaled by KRC, the
                    // share of initial resistance left after removing lead resistance; InitResis
                    // 100 and LeadResis 10 give KRC 0.9. An InitResis within 1E-10 of zero is
                    // refused so it is never divided by.
                    float initResis = cursorinfo.m_CalResult.InitResis;
                    float leadResis = cursorinfo.m_CalResult.LeadResis;
                    if (Math.Abs(initResis) < 1E-10)
                    {
                        strError = channel.GetName() + MultiLanguage.GetText(18132);
                        return false;
                    }
                    double KRC = (initResis - leadResis) / initResis;
                    heatflow = HeatFlowAnalysis.HeatFlowIntegralResult.GetHeatFlow1(heatFlowInfo,
                                                   cursorinfo.m_CalResult.InitPressure * KRC, tempPressValue);
                }
                // In integral mode the stored integral value is the raw window difference, and the
                // heat flow is derived from it.
                integralValue = tempPressValue;
            }
            else
            {
                // In non-integral mode the window difference is the heat flow, and the integral
                // value is derived from it: 0.002 × Coief 2 × uo 5 / PCK 10 × 1e7 = 20000.
                heatflow = tempPressValue;
                float PCK = cursorinfo.m_CalResult.SensorPCK;
                float Coief = cursorinfo.m_CalResult.Coief;
                float uo = cursorinfo.GetUo();
                integralValue = (tempPressValue * Coief * uo) / PCK * 1e7;
            }
            // All three values are rounded to yDigitalCount digits; xDigitalCount is only handed
            // on to AddResultValue.
            double dbAverageS = ObdeVio.ExtFun.Round(pressValue, yDigitalCount);
            integralValue = ObdeVio.ExtFun.Round(integralValue, yDigitalCount);
            heatflow = ObdeVio.ExtFun.Round(heatflow, yDigitalCount);
            cursorinfo.AddResultValue(xDigitalCount, heatflow, dbAverageS, integralValue, GetResultStatus(channel), cursorinfo.m_CalResult);

            return true;
        }

        /// <summary>
        /// 压力计算
        /// </summary>
        /// <returns></returns>
        protected static bool PressCal(HeatFlowAnalysis.ChannelCursorInfo cursorInfo, int xDigitalCount, int yDigitalCount, out string strError)
        {
            strError = "";
            MSOffice.CalcResult result = cursorInfo.m_CalResult;
            Signal channel = cursorInfo.m_Signal;
            if (!result.m_IsValid)
            {
                strError = channel.GetName() + MultiLanguage.GetText(18130);
                return false;
            }
            // Both reads use the first window pair on the same channel and differ only in the
            // forced unit: false means current, true means voltage.
            var data = cursorInfo.GetCursorData();
            double tempValue = 0;
            bool bGet = GetFourCursorResult(true, channel, data, false, out tempValue);
            if (!bGet)
            {
                strError = channel.GetName() + MultiLanguage.GetText(18131);
                return false;
            }

            double pressValue = 0;
            bGet = GetFourCursorResult(true, channel, data, true, out pressValue);
            if (!bGet)
            {
                strError = channel.GetName() + MultiLanguage.GetText(18131);
                return false;
            }

            // The current-based difference goes into the integral slot and the voltage-based one
            // into the averaged slot; heat flow is recorded as 0 for pressure channels.
            tempValue = ObdeVio.ExtFun.Round(tempValue, yDigitalCount);
            pressValue = ObdeVio.ExtFun.Round(pressValue, yDigitalCount);
            cursorInfo.AddResultValue(xDigitalCount, 0, pressValue, tempValue, GetResultStatus(channel), result);

            return true;
        }

        private static bool GetCurrentVolStatus(Signal signal)
        {
            bool isGetOldData = true;
            if (signal.IsTimeSerial())
            {
                object value = null;
                object value2;
                if (signal.GetParamValue("UseMvCoief", value, out value2))
                {
                    isGetOldData = (bool)value2;
                }
            }
            return isGetOldData;
        }

        /// <summary>
        /// 获取四游标第一个区间或者第二个区间均值差
        /// </summary>
        /// <param name="isGetFirst">是否取第一个区间</param>
        /// <param name="isCalVolValue">是否按电压值计算,null表示按照原始通道设置计算，true表示按照电压值，false表示按照电流值</param>
        /// <returns></returns>
        protected static bool GetFourCursorResult(bool isGetFirst, Signal signal, HeatFlowAnalysis.CursorData cursorData, bool? isCalVolValue, out double dbAverage)
        {
            dbAverage = 0;
            if (signal == null)
            {
                return false;
            }

            // When a unit is forced on a time-serial signal, the current UseMvCoief value is saved
            // (true if it cannot be read) and restored after both reads, so the caller's setting
            // is kept.
            bool isGetOldData = true;
            object value;
            if (isCalVolValue != null && signal.IsTimeSerial())
            {
                object value2 = null;
                if (signal.GetParamValue("UseMvCoief", value2, out value))
                {
                    isGetOldData = (bool)value;
                }
                signal.SetParamValue("UseMvCoief", (bool)isCalVolValue);
            }
            AverageCalc firstCalc = new AverageCalc();
            AverageCalc secondCalc = new AverageCalc();

            long screenStartPos = 0;
            int instantIndex = 0;
            long left1 = 0;
            long right1 = 0;
            long left2 = 0;
            long right2 = 0;
            if (isGetFirst)
            {
                screenStartPos = cursorData.ScreenStartPos;
                instantIndex = cursorData.InstantIndex;
                left1 = cursorData.Left1;
                right1 = cursorData.Right1;
                left2 = cursorData.Left2;
                right2 = cursorData.Right2;
            }
            else
            {
                // The second window set has no instant index of its own, so its reads use index 0.
                screenStartPos = cursorData.nSecondScreenStartPos;
                left1 = cursorData.nSecondLeft1;
                right1 = cursorData.nSecondRight1;
                left2 = cursorData.nSecondLeft2;
                right2 = cursorData.nSecondRight2;
            }

            // Cursors may be placed in either order; the swap makes each pair run from the lower
            // position to the higher.
            long tmp = 0;
            if (left1 > right1)
            {
                tmp = left1;
                left1 = right1;
                right1 = tmp;
            }

            if (left2 > right2)
            {
                tmp = left2;
                left2 = right2;
                right2 = tmp;
            }

            // Cursor positions are relative to the screen start. The right cursor is inclusive:
            // left 10, right 14 and screen start 1000 give start 1010, end 1015 and a read of 5
            // samples. When both cursors coincide, the requested length stays 0.
            long start = left1 + screenStartPos;
            long end = right1 + screenStartPos;

            if (end != start)
            {
                end++;
            }

            bool bNoError1 = false;
            float[] dataValue = null;
            float[] time = null;
            signal.ReadSerialDataFromFile(instantIndex, start, end - start, ref dataValue, ref time, false);
            if (dataValue.Length != 0)
            {
                bNoError1 = true;
                firstCalc.CalcAverageValue(dataValue);
            }

            start = left2 + screenStartPos;
            end = right2 + screenStartPos;

            if (end != start)
            {
                end++;
            }

            dataValue = null;

            bool bNoError2 = false;
            signal.ReadSerialDataFromFile(instantIndex, start, end - start, ref dataValue, ref time, false);
            if (dataValue.Length != 0)
            {
                bNoError2 = true;
                secondCalc.CalcAverageValue(dataValue);
            }

            // The result is the mean of the second window minus the mean of the first. It is set
            // even when a read came back empty, but the method then returns false.
            dbAverage = (secondCalc.GetAverageValue() - firstCalc.GetAverageValue());
            if (isCalVolValue != null && signal.IsTimeSerial())
            {
                signal.SetParamValue("UseMvCoief", isGetOldData);
            }
            return (bNoError1 && bNoError2);
        }

        /// <summary>
        /// Copies placement and calibration data from the measurement-channel info into the
        /// existing m_CalResult object that HeatFlowCal and PressCal later read; name, color,
        /// status and serial number come from the signal.
        /// </summary>
        public static void FillCalResult(MSOffice.MeasureTempChanInfo info, Signal signal, ref HeatFlowAnalysis.ChannelCursorInfo channelCursorInfo)
        {
            MSOffice.CalcResult result = channelCursorInfo.m_CalResult;
            result.m_RunName = channelCursorInfo.m_RunName;
            result.m_Unit = signal.GetUnit();

            result.Tag = info.Tag;
            result.m_PointPosition = info.PointPosition;
            result.m_PointId = info.PointId;
            result.CoordinateX = info.CoordinateX;
            result.CoordinateY = info.CoordinateY;
            result.CoordinateZ = info.CoordinateZ;
            result.SerialType = info.SerialType;
            result.SensorID = info.SensorID;
            result.ModelFaceConvert = info.ModelFaceConvert;
            result.DemarcateData = info.DemarcateData;
            result.LineId = info.LineId;
            result.OutLet = info.OutLet;
            result.UpFreq = info.UpFreq;
            result.DownFreq = info.DownFreq;
            result.Filter = info.Filter;
            result.InitPressure = info.InitPressure;
            result.InitResis = info.InitResis;
            result.LeadResis = info.LeadResis;
            result.Coief = info.Coief;
            result.SensorPCK = info.SensorPCK;
            result.SensorSlope = info.SensorSlope;
            result.SensorInter = info.SensorInter;
            result.PressUnit = info.PressUnit;
            result.m_fltRand = info.Rand;
            result.PFIChannelName = info.BlowUpChannelName;
            result.Pluse = info.Pluse;
            result.BlowUpMacWorkType = info.BlowUpChannelName;
            if (signal != null)
            {
                result.ChannelName = signal.GetName();
                result.Color = signal.GetColor();
                result.ChannelStatus = signal.GetSignalDetail();
                result.m_SN = signal.GetSerialNumber();
            }
        }
    }


}
