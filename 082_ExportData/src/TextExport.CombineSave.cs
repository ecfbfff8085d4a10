/*
 * Writes signal exports to text. CombineSave uses the export parameters to choose between a
 * statistics-only pass and the ChouDian, ChouDianCZ or SaveSourceData paths, and SaveAscData
 * formats one block of samples as rows. In the statistics-only pass, NotSaveSourceData reads each
 * signal chunk by chunk and keeps a read position for each signal. It collects each chunk's count
 * and mean along with max/min, finalizes them with GetStatValue and hands them to BuildStatText,
 * which writes header lines, an optional label row and one row per signal. m_IsFirst and
 * m_LastTime carry the previous x value from one SaveAscData call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ObdeVio;
using Algorithm;
using ExportDataPlugin;

namespace ExportData
{
    public partial class TextExport : DataExport
    {
        /// <summary>
        /// data is stored signal after signal: the value of signal sc at row i sits at data[i +
        /// dataCount * sc], so with dataCount 100 the third sample of signal 2 is data[202]. Values
        /// are converted using m_Signals by index, so signalCount must not exceed m_Signals.Count.
        /// The signal argument only supplies the x digit count and the sample frequency.
        /// </summary>
        private void SaveAscData(StreamWriter sw, double[] xData, double[] data, double[] dataAve,
                     long dataCount, Signal signal, int signalCount)
        {
            int nDecLen = GetDigitalCount();
            int nXDecLen = Signal.GetXDigitalCount(signal);
            bool UseOfflineTime = m_ExportParam.IsSaveTime;
            string strFmt = "HH:mm:ss.fffffff";

            DateTime dt = new DateTime(0L);
            // m_LastTime is seeded only on the first call, so each later call compares its first x
            // value with the last one of the previous block and can detect a gap across a block
            // boundary.
            if (m_IsFirst)
            {
                m_LastTime = xData[0];
                m_IsFirst = false;
            }
            double fs = signal.GetSampleFreq();

            for (int i = 0; i < dataCount; i++)
            {
                if (UseOfflineTime)
                {
                    if (!m_IsTxt)
                    {
                        // Non-txt output shows x as a time of day by adding the seconds to
                        // DateTime tick zero, so 3661.5 prints 01:01:01.5000000; a day or more
                        // wraps past midnight.
                        sw.Write(m_Fmt, dt.AddSeconds(xData[i]).ToString(strFmt));
                    }
                    else
                    {
                        if (m_ExportParam.IsTrigExistBlankLine)
                        {
                            // A blank line marks a jump of at least two sample periods. At 1000
                            // Hz, steps of 0.001 s pass, but a jump from 1.000 to 1.002 inserts
                            // one. m_LastTime only advances while this option is on.
                            if (xData[i] - m_LastTime >= 2d / fs)
                            {
                                sw.Write(Environment.NewLine);
                            }
                            m_LastTime = xData[i];
                        }
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], nXDecLen));
                    }
                }

                for (int sc = 0; sc < signalCount; sc++)
                {
                    string strValue = TransforData(m_Signals[sc].GetSignalType(), m_Signals[sc].GetMeasureType(), data[i + dataCount * sc], nDecLen);
                    sw.Write(m_Fmt, strValue);
                }
                // The average column uses m_Fmt2 and is written only for rows that dataAve covers,
                // so a shorter array leaves the later rows without it.
                if (dataAve != null)
                {
                    if (dataAve.Length > i)
                    {
                        sw.Write(m_Fmt2, ObdeVio.ExtFun.Round(dataAve[i], nDecLen));
                    }
                }
                sw.WriteLine("");
            }
        }

        /// <summary>
        /// The source-data flag is checked first, so IsChouDian has no effect when source data is
        /// not output. The result is whatever the chosen path returns.
        /// </summary>
        private int CombineSave(long dataCount, StrList fns = null)
        {
            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                return NotSaveSourceData(dataCount, fns);
            }

            if (m_ExportParam.IsChouDian)
            {
                if (m_ExportParam.m_IsHorizionExport)
                {
                    return ChouDianCZ(dataCount, fns);
                }
                return ChouDian(dataCount, fns);
            }
            return SaveSourceData(dataCount, fns);
        }

        private int NotSaveSourceData(long dataCount, StrList fns = null)
        {
            int nRet = 0;
            Signal signal;
            int nLen;
            int dataOffset;
            // nLen is used below as the chunk count and dataOffset as the samples per chunk.
            GetInfo(m_Signals[0], m_Signals.Count, dataCount, out nLen, out dataOffset);

            StreamWriter sw = null;
            long dataStartPos = 0;
            StatPosition[] lstStatPosition = new StatPosition[m_Signals.Count];
            KeyValueList[] lstKeyValueList = new KeyValueList[m_Signals.Count];
            int i = 0;
            for (i = 0; i < m_Signals.Count; i++)
            {
                lstStatPosition[i] = new StatPosition();
                lstKeyValueList[i] = new KeyValueList();
            }

            Dictionary<string, long> lastPoses = new Dictionary<string, long>();
            // Every signal starts at the same sample index, taken from signal 0's frequency times
            // m_StartTime; for example, 500 Hz and 2 s give 1000. Positions are keyed by serial
            // number, so signals that share one also share and advance a single entry.
            long firstPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
            m_Signals.ForEach(s => lastPoses[s.GetSerialNumber()] = firstPos);
            if (fns != null)
            {
                // The name is added before the file is opened, so it is listed even if writing
                // later fails.
                fns.Add(m_FileName);
            }
            // Any existing file is overwritten.
            sw = new StreamWriter(m_FileName, false, Encoding.UTF8);
            try
            {
                double[] dataY = null;
                double[] dataAve = null;
                long dataLen = 0;
                #region 开始导出数据

                int zeroCount = 0;

                for (int sc = 1; sc <= nLen; sc++)
                {
                    // Cancelling closes the stream and returns 4 without writing the statistics
                    // block.
                    if (m_IsExportCanceled)
                    {
                        CloseStream(sw);
                        return 4;
                    }
                    dataY = null;
                    dataAve = null;
                    for (int j = 0; j < m_Signals.Count; j++)
                    {
                        signal = m_Signals[j];
                        StatPosition statPos = lstStatPosition[j];
                        KeyValueList answerList = lstKeyValueList[j];
                        if (m_IsExportCanceled)
                        {
                            CloseStream(sw);
                            return 4;
                        }

                        // Chunked signals read dataOffset samples, and the last chunk reads the
                        // remainder, so dataCount 2500 with dataOffset 1000 gives 1000, 1000, 500.
                        // Other signals read all dataCount samples in every chunk. The stat-serial
                        // test looks at signal 0, while the time-serial test looks at the current
                        // signal.
                        if (signal.IsTimeSerial() || IsStatSerialSignal(m_Signals[0]))
                        {
                            dataLen = (sc == nLen) ? dataCount % dataOffset : dataOffset;
                        }
                        else
                        {
                            dataLen = dataCount;
                        }

                        //增加断点续传支持
                        dataStartPos = lastPoses[signal.GetSerialNumber()];
                        // The window is also passed in seconds; at 1000 Hz, position 2000 and
                        // length 500 give 2.0 to 2.5 s.
                        double endTime = (dataStartPos + dataLen) / signal.GetSampleFreq();
                        double beginTime = dataStartPos / signal.GetSampleFreq();
                        GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, beginTime, endTime,
                            dataStartPos, dataLen, out dataY, out dataAve);
                        // The position advances by dataOffset rather than dataLen, and the stored
                        // value lets the next chunk of this signal continue from there.
                        dataStartPos += dataOffset;
                        //记录断点续传信息
                        lastPoses[signal.GetSerialNumber()] = dataStartPos;

                        #region 保存数据

                        if (dataY.Length > 0)
                        {
                            // Each non-empty chunk records its sample count and mean as strings
                            // for GetStatValue to combine. SetMaxMin folds the chunk into the
                            // running values held in statPos.
                            answerList.Add(new KeyValue { Key = dataY.Length.ToString(), Value = dataY.Average().ToString() });
                            SetMaxMin(dataY, dataAve, ref statPos, null);
                        }
                        else
                        {
                            zeroCount++;
                        }

                        #endregion
                    }
                }

                #endregion

                //写入参数行
                int nIndex = 0;
                while (nIndex < m_Signals.Count)
                {
                    // Statistics for all signals are finalized before any text is written, because
                    // BuildStatText reads the whole array.
                    GetStatValue(ref lstStatPosition[nIndex], m_Signals[nIndex],
                                 lstKeyValueList[nIndex], nLen, dataCount, dataOffset);
                    nIndex++;
                }
                BuildStatText(sw, m_FileName, m_Signals[0], m_InstantIndex, lstStatPosition);

                // A result of 2 means no chunk returned data; the statistics block has still been
                // written at this point.
                if (zeroCount == m_SignalCount * nLen)
                {
                    nRet = 2;
                }

                CloseStream(sw);
            }
            catch (Exception ex)
            {
                CloseStream(sw);
                // Errors are logged and reported as 3 after closing the stream.
                Utility.WriteLog(ex.StackTrace + ex.Message, Utility.LogLevel.Error);
                nRet = 3;
            }
            return nRet;
        }

        /// <summary>
        /// Writes optional sample-date and sample-frequency lines, then an optional label row, then
        /// one row per signal. Labels and values are emitted under the same flags in the same
        /// order, so a new statistic must be added to both lists to keep the columns aligned. The
        /// start time comes from the passed signal's start sample time for the instant index, read
        /// with DateTime.FromBinary.
        /// </summary>
        private void BuildStatText(StreamWriter sw, string fn, Signal signal, int nInstantIndex, StatPosition[] lstStatPosition)
        {
            int digCount = 0;
            DateTime baseTime = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
            bool showXColumn = m_ExportParam.IsSaveTime;

            if (m_ExportParam.IsSaveSampleDate)
            {
                sw.WriteLine("{0}：{1}", ObdeVio.MultiLanguage.GetText(4033), baseTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (m_ExportParam.IsSaveSampleFreq)
            {
                sw.WriteLine("{0}：{1}Hz", ObdeVio.MultiLanguage.GetText(4034), signal.GetSampleFreq());
            }

            if (m_ExportParam.IsSaveChannelNumber)
            {
                // The first label cell depends on the signal. Type 30 gets its own text.
                // Otherwise, when the x column is shown, block serials show their x unit in
                // brackets, relative-time exports get a fixed label, and absolute ones get a label
                // containing the start time. Without the x column an empty cell is written, so the
                // statistic labels stay above their values, which follow the signal name.
                if (signal.GetSignalType() == 30)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4038));
                }
                else if (showXColumn)
                {
                    string strUnit = "";
                    if (signal.IsBlcokSerial())
                    {
                        strUnit = "[" + signal.GetXUnit() + "]";
                    }
                    else if (m_ExportParam.IsRelativeTime)
                    {
                        strUnit = ObdeVio.MultiLanguage.GetText(4037);
                    }
                    else
                    {
                        strUnit = string.Format(ObdeVio.MultiLanguage.GetText(4039), baseTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    sw.Write(m_Fmt, strUnit);
                }
                else
                {
                    sw.Write(m_Fmt, "");
                }

                if (m_ExportParam.IsSaveMaxValue)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(626));
                }
                if (m_ExportParam.IsSaveMinValue)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(625));
                }
                if (m_ExportParam.IsSavePingJun)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4081));
                }
                if (m_ExportParam.IsSaveBiaoZhun)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4082));
                }
                if (m_ExportParam.IsSaveJunFang)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(10404));
                }
                if (m_ExportParam.IsSaveFengFeng)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4083));
                }
                if (m_ExportParam.IsSavePianDu)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4084));
                }
                if (m_ExportParam.IsSaveFengDu)
                {
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4085));
                }
                sw.WriteLine("");
            }

            // Rows are written whether or not the label row was. Each row starts with the signal
            // name and uses one digit count for every statistic.
            for (; digCount < m_Signals.Count; digCount++)
            {
                Signal tmpSignal = m_Signals[digCount];
                StatPosition stat = lstStatPosition[digCount];
                int nDigit = GetDigitalCount();
                sw.Write(m_Fmt, tmpSignal.GetName());

                if (m_ExportParam.IsSaveMaxValue)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.MaxValue.Y, nDigit));
                }

                if (m_ExportParam.IsSaveMinValue)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.MinValue.Y, nDigit));
                }

                if (m_ExportParam.IsSavePingJun)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.PingJunValue, nDigit));
                }
                if (m_ExportParam.IsSaveBiaoZhun)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.BiaoZhunValue, nDigit));
                }

                if (m_ExportParam.IsSaveJunFang)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.JunFangValue, nDigit));
                }

                if (m_ExportParam.IsSaveFengFeng)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.FengFengValue, nDigit));
                }

                if (m_ExportParam.IsSavePianDu)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.PianDuValue, nDigit));
                }

                if (m_ExportParam.IsSaveFengDu)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(stat.FengDuValue, nDigit));
                }

                sw.WriteLine("");
            }
        }

    }
}
