/*
 * Exports signal data to a text or ASC file in batches, either as the full source samples or
 * decimated through Choudian. Both export methods build the file header first. For each batch they
 * read every signal's slice through GetExportDataEx, record the batch's length and mean in a
 * KeyValueList per signal, and update the typical max/min positions. After the last batch,
 * GetStatValue turns those entries into column header values and WriteBackStatValue writes them
 * before the stream is closed. Outcomes come back as integer codes: 0 success, 3 exception, 4
 * canceled, and in SaveSourceData also 2 (all empty) and 10 (size limit).
 */
using Algorithm;
using ObdeVio;
using ExportDataPlugin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ExportData
{
    /// <summary>
    /// 文本文件数据导出
    /// </summary>
    public partial class TextExport : DataExport
    {
        /// <summary>
        /// 保留源数据使用的真实数据
        /// </summary>
        /// <param name="dataCount">导出信号值长度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SaveSourceData(long dataCount, StrList fns = null)
        {
            // The first signal supplies the sample rate for the start position, the header and the
            // batch layout, so m_Signals must hold at least one signal.
            Signal signalBase = m_Signals[0];
            int emptyCount = 0;
            int dataLen = 100 / m_SignalCount;//计算每个信号的进度范围
            int maxDataCount, subDataCount;
            // GetInfo yields the batch count and the typical batch length. If it gives 3 batches
            // of 1000 for dataCount 2500, the loop reads 1000, 1000 and then 2500 % 1000 = 500
            // samples.
            GetInfo(signalBase, m_Signals.Count, dataCount, out maxDataCount, out subDataCount);//计算当前要读取的数据的长度及每次导出的典型长度
            StreamWriter swData = null;
            try
            {
                // Only BuildTextHeader fills this, so for ASC output it stays empty and the
                // max/min tracking and stat write-back are skipped.
                StatPosition[] typicalPos = new StatPosition[0];
                KeyValueList[] statValueList = new KeyValueList[m_Signals.Count];
                for (int i = 0; i < m_Signals.Count; i++)
                {
                    statValueList[i] = new KeyValueList();
                }
                // Each signal keeps its own read position keyed by its name, and all positions
                // start at the sample index of m_StartTime.
                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                // For example, 1000 Hz and a start time of 2.5 s give sample 2500.
                long dataStartPos = (long)(signalBase.GetSampleFreq() * m_StartTime);//导出波形起始点
                m_Signals.ForEach(s => lastPoses[s.GetName()] = dataStartPos);

                if (!m_IsTxt)
                {
                    swData = BuildAscHeader(m_FileName, signalBase, m_InstantIndex);
                }
                else
                {
                    swData = BuildTextHeader(m_FileName, signalBase, m_InstantIndex, false, out typicalPos);
                }
                // The file name is recorded right after the header is created, so the caller's
                // list holds it even if the export later fails or is canceled.
                if (null != fns)
                {
                    fns.Add(m_FileName);
                }

                for (int subIndex = 1; subIndex <= maxDataCount; subIndex++)
                {
                    // Cancellation is checked once per batch and again per signal; the partial
                    // file is deleted and 4 is returned.
                    if (m_IsExportCanceled)
                    {
                        CloseStream(swData);
                        File.Delete(m_FileName);
                        return 4;
                    }
                    // Within a batch, lstTempData collects each signal's samples end to end and
                    // lstReadRealCount holds their counts in signal order. subDataLen and
                    // lstMaxXData keep the longest read and its X axis, which becomes the written
                    // X column.
                    List<double> lstTempData = new List<double>();
                    double[] lstData = null;
                    double[] lstXData = null;
                    long subDataLen = 0;
                    double[] lstMaxXData = new double[subDataLen];
                    List<long> lstReadRealCount = new List<long>();
                    for (int i = 0; i < m_Signals.Count; i++)
                    {
                        Signal signal = m_Signals[i];
                        KeyValueList statValues = statValueList[i];
                        if (m_IsExportCanceled)
                        {
                            CloseStream(swData);
                            File.Delete(m_FileName);
                            return 4;
                        }
                        long readLen;
                        // Time-series signals, or any signal when the first one is a stat series,
                        // are read batch by batch. Other signals are read with the full dataCount
                        // in every batch.
                        if (signal.IsTimeSerial() || m_Signals[0].IsStatSerial())
                        {
                            readLen = (subIndex == maxDataCount) ? dataCount % subDataCount : subDataCount;
                        }
                        else
                        {
                            readLen = dataCount;
                        }
                        long startPos = lastPoses[signal.GetName()];
                        // Example: start 2500 and length 1000 at 1000 Hz give a window from 2.5 s
                        // to 3.5 s.
                        double endTime = (startPos + readLen) / signal.GetSampleFreq();
                        double startTime = startPos / signal.GetSampleFreq();
                        long realReadCount = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, startTime, endTime,
                            startPos, readLen, out lstData, out lstXData);//读取数据
                        // The count is added before the empty check, so the list keeps one entry
                        // per signal in the order FillData expects.
                        lstReadRealCount.Add(realReadCount);
                        if (realReadCount > subDataLen)
                        {
                            subDataLen = realReadCount;
                            lstMaxXData = lstXData;
                        }
                        // The position advances by the typical batch length rather than readLen;
                        // only the final, shorter batch differs, and nothing is read after it.
                        startPos += subDataCount;
                        lastPoses[signal.GetName()] = startPos;
                        // An empty read adds no stats or samples. The result is 2 only when every
                        // signal is empty in every batch.
                        if (lstData.Length == 0)
                        {
                            emptyCount++;
                            continue;
                        }
                        // Each batch adds one entry per signal, with the sample count as key and
                        // the mean as value, for GetStatValue to use later.
                        statValues.Add(new KeyValue { Key = lstData.Length.ToString(), Value = lstData.Average().ToString() });
                        if (typicalPos.Length > i)
                        {
                            StatPosition sp = typicalPos[i];
                            this.SetMaxMin(lstData, lstXData, ref sp, null);
                        }
                        lstTempData.AddRange(lstData);
                    }

                    double[] lstFillData;
                    // Pads every signal to the longest read so the writer gets blocks of equal
                    // length.
                    FillData(lstTempData, subDataLen, lstReadRealCount, out lstFillData);
                    lstTempData = null;
                    if (lstFillData.Length > 0)
                    {
                        // Once CheckFileSizeLimit reports the limit, the export stops with 10 and
                        // no further batches are read.
                        if (CheckFileSizeLimit(ref swData))
                        {
                            return 10;
                        }
                        WriteData2File(swData, lstFillData, lstMaxXData, null, subDataLen, m_SignalCount,
                                signalBase, null);
                        lstFillData = null;
                        lstXData = null;
                    }

                    // Progress uses the count of finished batches; batch 2 of 4 shows 25%.
                    DisplayProcessBar((int)((subIndex - 1) / (double)maxDataCount * 100),
                        MultiLanguage.GetText(626) + "/" + MultiLanguage.GetText(625));
                }

                //峰峰值写入文件列头
                for (int i = 0; i < m_Signals.Count; i++)
                {
                    // Only signals that got a typical position from the text header receive
                    // statistics in the column header.
                    if (typicalPos.Length <= i)
                    {
                        continue;
                    }
                    GetStatValue(ref typicalPos[i], m_Signals[i], statValueList[i], maxDataCount, dataCount, subDataCount);
                    WriteBackStatValue(swData, m_Signals[i], typicalPos[i], false);
                }
                // The hardware config decides whether an END marker closes the file; a missing key
                // reads as 0 and nothing is appended.
                CommonIniFile config = new CommonIniFile(ValteRio.HardWareCfgPath);
                bool isSingleExtraTrig = config.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;
                if (isSingleExtraTrig)
                {
                    swData.WriteLine("");
                    swData.WriteLine("END");
                }
                CloseStream(swData);

                // Example: with 2 signals over 3 batches, it takes 6 empty reads to return 2.
                return (emptyCount == m_SignalCount * maxDataCount) ? 2 : 0;
            }
            catch (Exception ex)
            {
                // The exception is logged, the stream closed and 3 returned. Unlike on cancel, the
                // partial file is not deleted.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                CloseStream(swData);
                return 3;
            }
        }

        /// <summary>
        /// Rearranges the concatenated samples into one block of readMaxCount values per signal, in
        /// signal order, and zero-fills the tail of any shorter signal. With counts [3, 2] and
        /// readMaxCount 3, a0 a1 a2 b0 b1 becomes a0 a1 a2 b0 b1 0. Null or empty input, or
        /// readMaxCount 0, yields an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillData(List<double> lstTempData,  long readMaxCount,  List<long> lstReadRealCount
            , out double[] lstData)
        {
            lstData = new double[0];
            if (null == lstTempData || lstTempData.Count == 0 || 0 == readMaxCount || null == lstReadRealCount || lstReadRealCount.Count == 0)
            {
                return;
            }

            int signalCount = lstReadRealCount.Count;
            lstData = new double[readMaxCount * signalCount];
            double[] temp = lstTempData.ToArray();

            for (int index = 0; index < signalCount; index++)
            {
                double[] tempData = new double[readMaxCount];
                long startPos = 0;
                if (0 == index)
                {
                    startPos = 0;
                }
                else
                {
                    // The source offset is the sum of the counts of all earlier signals, e.g. 3
                    // for the second signal above.
                    for (int lenIndex = 0; lenIndex < index; lenIndex++)
                    {
                        startPos += lstReadRealCount[lenIndex];
                    }
                }
                // Copying into a fresh zeroed buffer first is what provides the padding for
                // shorter reads.
                Array.Copy(temp, startPos, tempData, 0, lstReadRealCount[index]);
                Array.Copy(tempData, 0, lstData, index * readMaxCount, readMaxCount);
            }
        }

        /// <summary>
        /// 抽点导出数据
        /// </summary>
        /// <param name="dataCount">导出信号值长度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ChouDian(long dataCount, ObdeVio.StrList fns = null)
        {
            List<double[]> lstMaxData_zwj = new List<double[]>();//峰峰值存储文件
            List<double[]> lstTimeData_zwj = new List<double[]>();
            List<double[]> lstTimeData_zxz = new List<double[]>();
            long realReadCount = 0;
            int dataLen = 100 / m_SignalCount;
            // The passed dataCount is replaced by the inclusive sample count of the time range;
            // 1000 Hz from 1 s to 3 s gives 2001.
            dataCount = (long)(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            long dataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);

            int maxDataCount, batchLen;
            GetInfo(m_Signals[0], m_Signals.Count, dataCount, out maxDataCount, out batchLen);
            StatPosition[] typicalPos;
            // The header is built before the try block, so a failure here reaches the caller
            // instead of returning 3.
            StreamWriter swData = BuildTextHeader(m_FileName, m_Signals[0], m_InstantIndex, false, out typicalPos);
            KeyValueList[] statValueList = new KeyValueList[m_Signals.Count];

            try
            {
                for (int i = 0; i < m_Signals.Count; i++)
                {
                    statValueList[i] = new KeyValueList();
                }
                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                // Unlike SaveSourceData, all signals read the same window from the shared
                // dataStartPos, which advances by readLen after each batch.
                m_Signals.ForEach(s => lastPoses[s.GetName()] = dataStartPos);

                for (int subIndex = 1; subIndex <= maxDataCount; subIndex++)
                {
                    // These lists hold one decimated array per signal for the current batch only.
                    lstMaxData_zwj.Clear();
                    lstTimeData_zwj.Clear();
                    lstTimeData_zxz.Clear();
                    if (m_IsExportCanceled)
                    {
                        CloseStream(swData);
                        File.Delete(m_FileName);
                        return 4;
                    }

                    long readLen;
                    // Batching depends only on the first signal's type, and the same readLen
                    // applies to every signal.
                    if (m_Signals[0].IsTimeSerial() || m_Signals[0].IsStatSerial())
                    {
                        readLen = (subIndex == maxDataCount) ? dataCount % batchLen : batchLen;
                    }
                    else
                    {
                        readLen = dataCount;
                    }

                    for (int index = 0; index < m_Signals.Count; index++)
                    {
                        Signal signal = m_Signals[index];
                        KeyValueList values = statValueList[index];
                        // A new Choudian is set up per signal and batch from the export
                        // parameters: the decimation count and whether averages are output.
                        Choudian cd = new Choudian();
                        cd.SetChoudianCount(m_ExportParam.ChouDianCount, m_ExportParam.IsOutPutChouDianAve);
                        double endTime = (dataStartPos + readLen) / signal.GetSampleFreq();
                        double startTime = dataStartPos / signal.GetSampleFreq();
                        double[] lstData = null, lstDataX = null;
                        realReadCount = GetExportDataEx(signal, m_InstantIndex,
                            m_YellowLinePos, startTime, endTime, dataStartPos, readLen, out lstData, out lstDataX);

                        // Deal gets the real count, which can be shorter than readLen. Its Y, X
                        // and average outputs are gathered in signal order for WriteChouDianFile.
                        cd.Deal((int)realReadCount, lstData, lstDataX);

                        lstMaxData_zwj.Add(cd.m_YDesData);
                        lstTimeData_zwj.Add(cd.m_XDesData);

                        lstTimeData_zxz.Add(cd.m_AverageDesData);

                        // Statistics use the undecimated samples. An empty read makes Average
                        // throw, and the catch turns that into 3.
                        values.Add(new KeyValue { Key = lstData.Length.ToString(), Value = lstData.Average().ToString() });
                        if (typicalPos.Length <= index)
                        {
                            continue;
                        }
                        StatPosition sp = typicalPos[index];
                        this.SetMaxMin(lstData, lstDataX, ref sp, null);
                    }

                    dataStartPos += readLen;

                    // The segment count is readLen divided by ChouDianCount in integer division. For
                    // example, 1000 samples with ChouDianCount 300 gives 3 segments.
                    WriteChouDianFile(swData, lstMaxData_zwj, lstTimeData_zwj, lstTimeData_zxz, readLen / m_ExportParam.ChouDianCount);
                }

                // After all batches, each signal's collected entries become header statistics that
                // are written back into the file.
                for (int index = 0; index < m_Signals.Count; index++)
                {
                    GetStatValue(ref typicalPos[index], m_Signals[index], statValueList[index], maxDataCount, dataCount, batchLen);
                    WriteBackStatValue(swData, m_Signals[index], typicalPos[index], false);
                }
                CloseStream(swData);

                return 0;
            }
            catch (Exception)
            {
                // Errors are not logged here; the partial file is kept and 3 is returned.
                CloseStream(swData);
                return 3;
            }
        }
    }
}
