/*
 * Exports signal data to a formatted text file after running each segment of samples through a
 * Choudian processor. ChouDianCZ opens the file and writes its header through BuildTextHeader. It
 * then walks every signal in segments, feeds each segment's samples and averages into a fresh
 * Choudian, and passes its Y, X and average outputs to WriteChouDianCZFile. That method writes one
 * row per output point plus a closing line of averages. A sample count and mean for each segment
 * are collected along the way and turned into statistics, which are written back once every signal
 * is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

using ObdeVio;
using Algorithm;
using ExportDataPlugin;

namespace ExportData
{
    public partial class TextExport : DataExport
    {
        #region 畸点测量txt格式化输出
        /// <summary>
        /// Method: 畸点测量txt格式化输出
        /// Parameters: @dataCount：导出数据总数；@fns 要导出数据的文件路径
        /// Returns: 返回0：成功导出数据；返回3：导出出错；返回4：用户终止导出
        /// Desc: 畸点测量txt格式化输出
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ChouDianCZ(long dataCount, StrList fns)
        {
            // Stays 0 unless the catch sets 3; a cancel returns 4 straight away, and the finally
            // block still closes the stream on that path.
            int nRet = 0;
            StatPosition[] lstPoses;
            StreamWriter sw;
            KeyValueList[] lstSignalAverage;
            int nSignal;
            Choudian choudian;
            Signal signal;
            KeyValueList kvList;
            double dStartPos, dEndPos;
            double[] dataTemp;
            double[] aveTemp;
            StatPosition statPos;
            bool fitstFlag;
            int fileCount = 0, cntPerFile = 0, count = 0;
            int i;
            long dataCountPerFile;
            long lDataStartPos;

            // Built from the first signal only, this opens the stream that every later write and
            // the final CloseStream share, and supplies lstPoses, the per-signal statistics slots.
            sw = BuildTextHeader(m_FileName, m_Signals[0], m_InstantIndex, false, out lstPoses);
            // One list per signal, collecting a sample count and mean for each segment;
            // GetStatValue reads it at the end.
            lstSignalAverage = new KeyValueList[m_Signals.Count];
            for (nSignal = 0; nSignal < m_Signals.Count; nSignal++)
            {
                lstSignalAverage[nSignal] = new KeyValueList();
            }
            // Sample index where the export starts, at the first signal's rate: 1000 Hz and
            // m_StartTime 2.5 give 2500.
            lDataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);

            try
            {
                try
                {
                    // GetInfo splits the export into fileCount segments of up to cntPerFile
                    // samples.
                    GetInfo(m_Signals[0], m_Signals.Count, dataCount, out fileCount, out cntPerFile);
                    for (int j = 0; j < m_Signals.Count; j++)
                    {
                        dataCountPerFile = 0;
                        // The dataCount argument is replaced by the inclusive sample count of the
                        // time window at the first signal's rate: 1000 Hz over 0 to 2 s gives
                        // 2001.
                        dataCount = (long)(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                        // Segments are numbered from 1 so the last one is the case i == fileCount.
                        for (i = 1; i <= fileCount; i++)
                        {
                            // Checked before every segment; returning here leaves the try, so the
                            // finally block still closes the stream.
                            if (m_IsExportCanceled)
                            {
                                return 4;
                            }

                            // Time and statistic series are cut into segments; any other series is
                            // fetched as one block of the whole count.
                            if (m_Signals[0].IsTimeSerial() || m_Signals[0].IsStatSerial()) //如果是文本型
                            {
                                // With dataCount 2001 and cntPerFile 1000, earlier segments take
                                // 1000 samples and the last takes 2001 % 1000 = 1.
                                if (i == fileCount)
                                {
                                    dataCountPerFile = dataCount % cntPerFile;
                                }
                                else
                                {
                                    dataCountPerFile = cntPerFile;
                                }
                            }
                            else
                            {
                                dataCountPerFile = dataCount;
                            }

                            // A new Choudian per segment, so no result carries over between
                            // segments or signals.
                            choudian = new Choudian();
                            choudian.SetChoudianCount(m_ExportParam.ChouDianCount, m_ExportParam.IsOutPutChouDianAve);
                            // Output buffers must match the length of the X buffer, because
                            // WriteChouDianCZFile indexes all three arrays in step.
                            choudian.m_YDesData = new double[choudian.m_XDesData.Count()];
                            choudian.m_AverageDesData = new double[choudian.m_XDesData.Count()];

                            //计算畸点
                            signal = m_Signals[j];
                            kvList = lstSignalAverage[j];
                            // Turns the sample window from lDataStartPos to lDataStartPos +
                            // dataCountPerFile into seconds at this signal's rate: start 2500,
                            // 1000 samples at 1000 Hz gives 2.5 s to 3.5 s.
                            dEndPos = lDataStartPos + dataCountPerFile;
                            dEndPos = dEndPos / signal.GetSampleFreq();
                            dStartPos = lDataStartPos / signal.GetSampleFreq();
                            dataTemp = null;
                            aveTemp = null;
                            // Fetches the raw samples and matching averages for the window; Deal
                            // is told the returned count, not the array length.
                            count = (int)GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, dStartPos, dEndPos, lDataStartPos, dataCountPerFile, out dataTemp, out aveTemp);
                            choudian.Deal(count, dataTemp, aveTemp);
                            //小于该通道最小时间，记录是该通道结果的结尾
                            if (dataTemp.Length == 0)
                            {
                                // An empty segment adds no statistics entry, writes no rows and
                                // does not move lDataStartPos.
                                continue;
                            }
                            // Stores the segment's length and mean as text; GetStatValue later
                            // gets the whole list together with fileCount, dataCount and
                            // cntPerFile.
                            kvList.Add(new KeyValue() { Key = dataTemp.Length.ToString(), Value = dataTemp.Average().ToString() });
                            // Only signals that have a slot in lstPoses get their maximum and
                            // minimum tracked.
                            if (lstPoses.Length > j)
                            {
                                statPos = lstPoses[j];
                                SetMaxMin(dataTemp, aveTemp, ref statPos, null);
                            }

                            // Only the first signal writes with fitstFlag set to true.
                            fitstFlag = true;
                            if (j != 0)
                            {
                                fitstFlag = false;
                            }
                            WriteChouDianCZFile(sw, m_Signals[j], choudian.m_YDesData, choudian.m_XDesData, choudian.m_AverageDesData, fitstFlag);
                            // Moves the window on, so the next segment starts where this one
                            // ended.
                            lDataStartPos += dataCountPerFile;
                        }
                        // Rewinds to the export start, so the next signal covers the same time
                        // window.
                        lDataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
                    }
                    //计算平均值
                    for (int j = 0; j < m_Signals.Count; j++)
                    {
                        // Runs only after every segment of every signal is written, and needs
                        // lstPoses to have at least as many entries as m_Signals.
                        GetStatValue(ref lstPoses[j], m_Signals[j], lstSignalAverage[j], fileCount, dataCount, cntPerFile);
                        WriteBackStatValue(sw, m_Signals[j], lstPoses[j], false);
                    }
                }
                catch (Exception)
                {
                    // Any failure while fetching, processing or writing maps to 3; rows already
                    // written stay in the file, and the stream is still closed.
                    nRet = 3;
                }
            }
            finally
            {
                CloseStream(sw);
            }
            return nRet;
        }
        #region WriteChouDianCZFile
        /// <summary>
        /// Writes one row per output point: an optional time column taken from the matching X
        /// value, then the converted Y value. After all the rows, the averages go on a single line,
        /// followed by a line break. xDatas must be at least as long as dataTemp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteChouDianCZFile(StreamWriter sw, Signal signal, double[] dataTemp, double[] xDatas, double[] aveTemp, bool fitstFlag = true)
        {
            int nDigitalCount = GetDigitalCount();


            // Start time of instant 0, which GetValueTime combines with each X value.
            long startPos = signal.GetStartSampleTime(0);

            //时间格式

            int timeType = GetTimeType();
            string formatStr = GetTimeFormatString(nDigitalCount);



            // Starts empty, so GetValueTime gets an empty list when super times are not saved.
            List<SUPERADD_SAMPLEPOS> lstSuperTime = new List<SUPERADD_SAMPLEPOS>();
            if (m_ExportParam.IsSaveSuperTime)
            {
                lstSuperTime = signal.GetSuperAddInfo();
            }

            int iMicSecond = 0;
            for (int j = 0; j < dataTemp.Length; j++)
            {

                #region 时间转换，存储
                if (m_ExportParam.IsSaveTime)
                {
                    // Computed for every row that saves times, even when the relative-time branch
                    // then writes the raw X value instead.
                    DateTime time = signal.GetValueTime(lstSuperTime, startPos, xDatas[j], timeType, out iMicSecond);
                    string temp = time.ToString(formatStr);
                    if (m_ExportParam.IsGPSTime)
                    {
                        // iMicSecond 250 formats as "0.250"; dropping the first character leaves
                        // ".250", which is appended to the time text.
                        string str = string.Format("{0:F3}", iMicSecond / 1000.0);
                        temp = temp + str.Substring(1, str.Length - 1);  // The last three digits are the milliseconds appended to the time text.
                        sw.Write(m_Fmt, temp);
                    }
                    else if (m_ExportParam.IsRelativeTime)
                    {
                        sw.Write(m_Fmt, xDatas[j]);
                    }
                    else
                    {
                        sw.Write(m_Fmt, temp);
                    }
                    sw.Write(m_Fmt, "");
                }
                #endregion

                #region 数据转换，插入最前面

                // Writes the converted value once for each row.
                string translateStr = TransforData(signal.GetSignalType(), signal.GetMeasureType(), dataTemp[j], nDigitalCount);
                sw.Write(m_Fmt, translateStr);
                // Each value is followed by an empty field written with the same format, as the
                // time column is.
                sw.Write(m_Fmt, "");
                #endregion
                sw.WriteLine();
            }

            int avgCount = 0;
            while (true)
            {
                // The loop ends once every average is written; an empty aveTemp gives only the
                // line break, which also ends this block before the next segment's rows.
                if (avgCount >= aveTemp.Length)
                {
                    sw.WriteLine();
                    return;
                }

                #region 平均值转换

                // Averages are only rounded to the digit count, not passed through TransforData as
                // the values are.
                sw.Write(m_Fmt, Math.Round(aveTemp[avgCount], nDigitalCount));

                sw.Write(m_Fmt, "");

                #endregion
                avgCount++;
            }

        }
        #endregion
        #region WriteChouDianFile
        /// <summary>
        /// Writes the signals side by side. Each row i holds an optional time from the first
        /// signal's X values, then each signal's converted value and, when averages exist and are
        /// requested, its average. xDatas[0], every datas[j] and every dataAves[j] must hold at
        /// least dataCount entries, and datas must not have more entries than m_Signals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteChouDianFile(StreamWriter sw, List<double[]> datas, List<double[]> xDatas, List<double[]> dataAves, long dataCount)
        {
            Signal signal = m_Signals[0];
            //小数点
            int nDigitalCount = GetDigitalCount();
            int nXdigitalCount = Signal.GetXDigitalCount(signal);
            //通道类型
            int nAttr = signal.GetSignalType();
            long startPos = signal.GetStartSampleTime(0);

            bool isTime = m_ExportParam.IsSaveTime;
            int timeType = GetTimeType();

            // The time text here uses the X digit count, whereas WriteChouDianCZFile uses the data
            // digit count.
            string formatStr = GetTimeFormatString(nXdigitalCount);


            List<SUPERADD_SAMPLEPOS> lstSuperTime = new List<SUPERADD_SAMPLEPOS>();
            if (m_ExportParam.IsSaveSuperTime)
            {
                lstSuperTime = signal.GetSuperAddInfo();
            }

            int iMicSecond = 0;
            for (int i = 0; i < dataCount; i++)
            {
                #region 时间转换，存储
                if (isTime)
                {
                    string temp = signal.GetValueTime(lstSuperTime, startPos, xDatas[0][i], timeType, out iMicSecond).ToString(formatStr);
                    if (m_ExportParam.IsGPSTime)
                    {
                        string str = string.Format("{0:F3}", iMicSecond / 1000.0);
                        temp = temp + str.Substring(1, str.Length - 1);
                        sw.Write(m_Fmt, temp);
                    }
                    else if (m_ExportParam.IsRelativeTime)
                    {
                        sw.Write(m_Fmt, xDatas[0][i]);
                    }
                    else
                    {
                        sw.Write(m_Fmt, temp);
                    }
                    sw.Write(m_Fmt, "");
                }
                #endregion

                #region 数据转换，存储 
                for (int j = 0; j < datas.Count; j++)
                {
                    string translateStr = TransforData(m_Signals[j].GetSignalType(), m_Signals[j].GetMeasureType(), datas[j][i], nDigitalCount);
                    sw.Write(m_Fmt, translateStr);
                    sw.Write(m_Fmt, "");

                    if (dataAves.Count != 0 && m_ExportParam.IsOutPutChouDianAve)
                    {
                        // Written directly rather than through m_Fmt; the empty field after it is
                        // written whether or not there is an average.
                        sw.Write(ExtFun.Round(dataAves[j][i], nDigitalCount));
 
                    }
                    sw.Write(m_Fmt, "");





                }

                #endregion
                sw.WriteLine();
            }
        }
        #endregion

        #region BuildChouDianHeader
        /// <summary>
        /// Method: 创建畸点测量txt的格式
        /// Parameters: @fn：文件路径；@signals：通道；nInstantIndex 标识
        /// Returns: 文件流
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StreamWriter BuildChouDianHeader(string fn, List<Signal> signals, int nInstantIndex, out StatPosition[] lstStatPosition)
        {
            // Any existing file is deleted, so the writer starts a new one.
            if (File.Exists(fn))
            {
                File.Delete(fn);
            }
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            // A hardware setting of 1 for IsSingleExtraTrig puts a "TOP" line and a blank line
            // before the header.
            bool bTOP = ini.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;
            StreamWriter sw = null;
            // UTF-8 when channel numbers are saved, otherwise the platform's default encoding.
            if (m_ExportParam.IsSaveChannelNumber)
            {
                sw = new StreamWriter(fn, false, System.Text.Encoding.UTF8);
            }
            else
            {
                sw = new StreamWriter(fn, false, System.Text.Encoding.Default);
            }
            if (bTOP)
            {
                sw.WriteLine("TOP");
                sw.WriteLine("");
            }
            DateTime startDate = DateTime.FromBinary(signals[0].GetStartSampleTime(nInstantIndex));

            // 是否有位号
            if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
            {
                // The mark heading is written only for non-horizontal exports; a horizontal export
                // with channel numbers writes an empty field instead, and either way the line ends
                // just below.
                sw.Write(m_Fmt, MultiLanguage.GetText(1916));

            }
            //水平导出不要位号
            if (m_ExportParam.IsSaveChannelNumber && m_ExportParam.m_IsHorizionExport)
            {
                sw.Write(m_Fmt, "");

            }
            sw.WriteLine();
            // 是否有详细信息
            if (m_ExportParam.IsSaveDetail)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4036));
                // The detail row lists m_Signals, not the signals argument.
                m_Signals.ForEach((s) => { sw.Write(m_Fmt, s.GetSignalDetail()); });
                sw.WriteLine();
            }

            int nLength = m_Signals.Count;
            // One new StatPosition for each signal in m_Signals, for the export to fill in later.
            lstStatPosition = new StatPosition[nLength];
            for (int i = 0; i < nLength; i++)
            {
                lstStatPosition[i] = new StatPosition();
            }

            return sw;
        }
        #endregion
        #endregion
    }
}
