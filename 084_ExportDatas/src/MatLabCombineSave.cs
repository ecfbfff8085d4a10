/*
 * Writes the selected signals into MATLAB MAT files through MatWriter, and chooses between the
 * combined and the split writer for the MAT exporter. SaveData routes by the first signal's kind:
 * time-series signals go into one file, statistic signals into one file, and CAN statistic signals
 * into one file per message name. Each writer path first reads a sample cap from the hardware ini
 * file and rejects exports whose doubles would exceed int.MaxValue bytes. It then writes each
 * signal as a column, in slices of up to DataCountEachTime values, updating the shared progress
 * bar and checking its cancel flag between slices. A cancel deletes the files written so far and
 * returns DATA_EXPORT_CANCELED.
 */
using Algorithm;
using MatOperator.IO.Mat5;
using MatOperator.IO.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.IO;
using ExportDatas.Source.DataExport;

namespace ExportDatas
{
    /// <summary>
    /// Works on the base's m_Signals, m_FileName, m_ExportParam, m_UseSelParam, m_InstantIndex and
    /// m_StartTime/m_EndTime, so these must be filled before SaveData runs.
    /// </summary>
    internal class MatLabCombineSave : MatLabSave
    {
        public MatLabCombineSave()
            : base()
        {

        }

        /// <summary>
        /// Passes on the export's source-data flag; the value returned is one of the DataExport
        /// result codes.
        /// </summary>
        protected override int SaveData(long dataCount, StrList fns = null)
        {
            return this.SaveToMatLab(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        /// <summary>
        /// Only m_Signals[0] is inspected, so a mixed list is written by the path chosen for its
        /// first signal. An empty list returns 0, the value of DATA_EXPORT_SUCCESS, with no file
        /// written. A first signal that is neither a time nor a statistic series returns 1, the
        /// value of DATA_EXPORT_FAILED.
        /// </summary>
        private int SaveToMatLab(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            if (m_Signals.Count == 0)
            {
                return 0;
            }

            if (m_Signals[0].IsTimeSerial())
            {
                return this.SaveSerialToMatLab(dataCount, bOutPutSourceData, fns);
            }
            if (m_Signals[0].IsStatSerial())
            {
                // CAN statistic signals take the per-message path, which writes a separate file
                // for each message name instead of m_FileName.
                if (m_Signals[0].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CAN)
                {
                    return this.SaveStatCANToMatLab(dataCount, bOutPutSourceData, fns);
                }
                return this.SaveStatToMatLab(dataCount, bOutPutSourceData, fns);
            }
            return 1;
        }

        /// <summary>
        /// Writes all signals as the columns of one double matrix of dataCount rows, one column
        /// after another, each column in slices read through PickData. Unlike the statistic paths,
        /// the header here has no SampleStartTime entry.
        /// </summary>
        private int SaveSerialToMatLab(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            #region 导出比较条件
            int MAX_18comparisons = (int)(1E9); //每次最多导出序列数
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            // The ini value caps the samples per export. A missing, unparsable, zero, negative or
            // too large value falls back to 1e9. For example, "5000000" gives maxLimit 5,000,000,
            // while "abc" leaves TryParse at 0 and so becomes 1,000,000,000.
            string type = ini.ReadString("SystemParameter", "MatLabDataCount", MAX_18comparisons.ToString());
            int maxLimit = 0;
            if (!string.IsNullOrEmpty(type))
            {
                int.TryParse(type, out maxLimit);
            }
            if (maxLimit <= 0 || maxLimit >= MAX_18comparisons)
            {
                maxLimit = MAX_18comparisons;
            }

            #endregion

            long startTime = 0;
            if (m_Signals.Count > 0)
            {
                // Converts the start time in seconds to a sample offset using the first signal's
                // rate. For example, 1000 Hz and m_StartTime 2.5 give 2500.
                startTime = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
            }

            long sampleCount = 0;
            // When saving in one file, the cap applies to all signals together. With maxLimit
            // 5,000,000, three signals of 2,000,000 samples give 6,000,000, so
            // DATA_EXPORT_MEMORY_OUT is returned before any file is touched.
            if (m_ExportParam.IsSaveInOneFile)
            {
                sampleCount = dataCount * m_Signals.Count;
            }
            else
            {
                sampleCount = dataCount;
            }

            if (sampleCount > maxLimit)
            {
                return DataExport.DATA_EXPORT_MEMORY_OUT;
            }

            int msgIdx = 0;
            int perStep = 100 / m_SignalCount;

            List<bool> lstExists = new List<bool>();

            //处理大数据序列保存MatLab的问题:把每一个信号单独处理，一个一个的保存。
            //具体每一个信号如何分割？以100万为一个段进行保存！！
            MatWriter save = null;
            try
            {
                // Rejects a matrix larger than int.MaxValue bytes. Four signals pass with up to
                // 67,108,863 samples each (4 × 67,108,863 × 8 = 2,147,483,616), and one more
                // sample fails. Passing this check also keeps the (int)dataCount cast below within
                // range.
                if (((dataCount * m_Signals.Count) * sizeof(double)) > int.MaxValue)
                {
                    return DataExport.DATA_EXPORT_MEMORY_OUT;
                }
                save = new MatWriter(m_FileName, (int)dataCount, m_Signals.Count, MatArrayType.mxDOUBLE_CLASS);
                // Unless only data is wanted, text variables describing the matrix are written
                // first: the sample count, the column count and the first signal's rate.
                if (!m_ExportParam.IsOnlyData)
                {
                    //添加文件头的数据
                    MatChar DataCount1 = new MatChar("DataCount", dataCount.ToString());
                    MatChar LineCount1 = new MatChar("LineCount", m_Signals.Count.ToString());
                    MatChar SampleFrequency1 = new MatChar("SampleFrequency", m_Signals[0].GetSampleFreq().ToString());
                    save.AddChar(DataCount1);
                    save.AddChar(LineCount1);
                    save.AddChar(SampleFrequency1);
                }

                bool bOther = false;
                // 1048576 equals DataCountEachTime, so SliceCount is dataCount divided by the
                // slice size, rounded up. For example, 2,500,000 samples give 2 full slices plus a
                // remainder, which makes 3 slices with bOther set.
                int SliceCount = (int)(dataCount / 1048576);
                if (dataCount % 1048576 != 0)
                {
                    bOther = true;
                    SliceCount += 1;
                }
                // Total slices across all signals, used as the denominator of the progress
                // percentage.
                int ColumnSize = SliceCount * m_Signals.Count;
                int CurColumn = 0;

                int PerSliceDataCount = DataCountEachTime;
                double[] pBuffer1 = new double[PerSliceDataCount];
                double[] pBuffer2 = new double[PerSliceDataCount];
                // PickData takes startTime by ref. Its first value is therefore kept here and
                // restored before each signal, so every column starts at the same offset.
                long preStartTime = startTime;
                for (int col = 0; col < m_Signals.Count; col++)
                {
                    Signal Sig = m_Signals[col];
                    // The shared cancel flag is checked before each column, before each slice and
                    // after each read. A break only leaves the loops; the writer is still
                    // completed, and the file is deleted further down.
                    if (ProgressBarUtil.m_IsExportCanceled == true)
                    {
                        break;
                    }
                    #region 保存单个信号的数据
                    //数据最后部分可能不足100万
                    PerSliceDataCount = DataCountEachTime;
                    startTime = preStartTime;
                    for (int slice = 0; slice < SliceCount; slice++)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled == true)
                        {
                            break;
                        }

                        // Only the last slice is shortened, to the remainder. For 2,500,000
                        // samples that is 2,500,000 − 2 × 1,048,576 = 402,848.
                        if (slice == SliceCount - 1)
                        {
                            if (bOther)
                            {
                                PerSliceDataCount = (int)(dataCount % DataCountEachTime);
                            }
                        }
                        for (int i = 0; i < PerSliceDataCount; i++)
                        {
                            pBuffer1[i] = 0.0;
                            pBuffer2[i] = 0.0;
                        }

                        // Fills pBuffer1 with this slice of the signal, starting at startTime,
                        // which PickData may move on for the next slice.
                        long pickDataCount = PickData(Sig, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref startTime, PerSliceDataCount, out pBuffer1, out pBuffer2);

                        // Progress is shown only when the export is not automatic. It is computed
                        // before CurColumn grows, so the first slice shows 0. With 3 slices and 2
                        // signals, the fifth slice shows 4 × 100 / 6 = 66.
                        if (m_UseSelParam.m_IsAutoExport == false)
                        {
                            ProgressBarUtil.DisplayProcessBar((int)(CurColumn * 100.0 / ColumnSize), Sig.GetName());
                        }
                        CurColumn++;

                        // A cancel raised while PickData was running keeps this slice out of the
                        // file.
                        if (ProgressBarUtil.m_IsExportCanceled == true)
                        {
                            break;
                        }
                        // The loops hand slices to the writer column by column and, within a
                        // column, in time order.
                        save.Add(PerSliceDataCount, pBuffer1);
                    }
                    #endregion
                }
                // Complete also runs after a cancel break, ahead of the File.Delete below.
                save.Complete();
            }
            catch (Exception ex)
            {
                // An exception is logged and the writer is completed if it exists. The code then
                // falls through to the cancel and result checks below.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                if (save != null)
                {
                    save.Complete();
                }
            }

            // A cancel removes the partly written m_FileName.
            if (ProgressBarUtil.m_IsExportCanceled == true)
            {
                File.Delete(m_FileName);
                return DataExport.DATA_EXPORT_CANCELED;
            }

            if (lstExists.Count == m_SignalCount)
            {
                msgIdx = DataExport.DATA_EXPORT_NULL;
            }
            else
            {
                msgIdx = DataExport.DATA_EXPORT_SUCCESS;
            }
            return msgIdx;
        }

        /// <summary>
        /// Follows the same flow as the time-series writer, with three differences. The slice count
        /// comes from the selected time range instead of dataCount, the header adds
        /// SampleStartTime, and the buffers are reallocated whenever the slice length changes.
        /// </summary>
        private int SaveStatToMatLab(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            #region 导出比较条件
            int MAX_18comparisons = (int)(1E9); //每次最多导出序列数
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string type = ini.ReadString("SystemParameter", "MatLabDataCount", MAX_18comparisons.ToString());
            int maxLimit = 0;
            if (!string.IsNullOrEmpty(type))
            {
                int.TryParse(type, out maxLimit);
            }
            if (maxLimit <= 0 || maxLimit >= MAX_18comparisons)
            {
                maxLimit = MAX_18comparisons;
            }

            #endregion

            long startTime = 0;
            if (m_Signals.Count > 0)
            {
                startTime = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
            }

            long sampleCount = 0;
            if (m_ExportParam.IsSaveInOneFile)
            {
                sampleCount = dataCount * m_Signals.Count;
            }
            else
            {
                sampleCount = dataCount;
            }

            if (sampleCount > maxLimit)
            {
                return DataExport.DATA_EXPORT_MEMORY_OUT;
            }

            int msgIdx = 0;
            int perStep = 100 / m_SignalCount;

            List<bool> lstExists = new List<bool>();

            //处理大数据序列保存MatLab的问题,把每一个信号单独处理，一个一个的保存。
            //具体每一个信号如何分割？以100万为一个段进行保存！！
            MatWriter save = null;
            try
            {
                if (((dataCount * m_Signals.Count) * sizeof(double)) > int.MaxValue)
                {
                    return DataExport.DATA_EXPORT_MEMORY_OUT;
                }
                save = new MatWriter(m_FileName, (int)dataCount, m_Signals.Count, MatArrayType.mxDOUBLE_CLASS);
                if (!m_ExportParam.IsOnlyData)
                {
                    //添加文件头的数据
                    MatChar DataCount1 = new MatChar("DataCount", dataCount.ToString());
                    MatChar LineCount1 = new MatChar("LineCount", m_Signals.Count.ToString());
                    MatChar SampleFrequency1 = new MatChar("SampleFrequency", m_Signals[0].GetSampleFreq().ToString());
                    // SampleStartTime is the first signal's recorded start, read as a binary
                    // DateTime and moved forward by m_StartTime seconds. It is written with the
                    // current culture's default format.
                    MatChar SampleStartTime1 = new MatChar("SampleStartTime", 
                        DateTime.FromBinary(m_Signals[0].GetStartSampleTime(m_InstantIndex)).AddSeconds(m_StartTime).ToString());
                    save.AddChar(DataCount1);
                    save.AddChar(LineCount1);
                    save.AddChar(SampleFrequency1);
                    save.AddChar(SampleStartTime1);
                }
                // Counts the points in the selected range, rounded up and counting both ends. For
                // example, 10 Hz from 0 to 5.05 s gives ceil(50.5) + 1 = 52, which is one slice of
                // 52 values.
                long pointCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                bool bOther = false;
                int SliceCount = (int)(pointCount / 1048576);
                if (pointCount % 1048576 != 0)
                {
                    bOther = true;
                    SliceCount += 1;
                }
                int ColumnSize = SliceCount * m_Signals.Count;
                int CurColumn = 0;

                int PerSliceDataCount = DataCountEachTime;
                double[] pBuffer1 = new double[PerSliceDataCount];
                double[] pBuffer2 = new double[PerSliceDataCount];
                // Kept so that each signal restarts from the same offset, because PickData moves
                // startTime by ref.
                long preStartTime = startTime;
                for (int col = 0; col < m_Signals.Count; col++)
                {
                    Signal Sig = m_Signals[col];
                    #region 保存单个信号的数据
                    if (ProgressBarUtil.m_IsExportCanceled == true)
                    {
                        break;
                    }
                    //数据最后部分可能不足100万
                    PerSliceDataCount = DataCountEachTime;
                    startTime = preStartTime;
                    for (int slice = 0; slice < SliceCount; slice++)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled == true)
                        {
                            break;
                        }

                        if (slice == SliceCount - 1)
                        {
                            if (bOther)
                            {
                                // The last slice takes the remainder of pointCount. For example,
                                // 1,200,000 points give slices of 1,048,576 and 151,424.
                                PerSliceDataCount = (int)(pointCount % DataCountEachTime);
                            }
                        }
                        //按本段数据量重新分配数组缓存，数组中的数值都调为0
                        if (pBuffer1.Length != PerSliceDataCount)
                        {
                            pBuffer1 = new double[PerSliceDataCount];
                            pBuffer2 = new double[PerSliceDataCount];
                        }

                        for (int i = 0; i < PerSliceDataCount; i++)
                        {
                            pBuffer1[i] = 0.0;
                            pBuffer2[i] = 0.0;
                        }

                        long pickDataCount = this.PickData(Sig, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref startTime, PerSliceDataCount, out pBuffer1, out pBuffer2);

                        if (m_UseSelParam.m_IsAutoExport == false)
                        {
                            // Same progress rule as the time-series writer: the percentage of
                            // slices done before this one, shown only for interactive exports.
                            ProgressBarUtil.DisplayProcessBar((int)(CurColumn * 100.0 / ColumnSize), Sig.GetName());
                        }
                        CurColumn++;

                        if (ProgressBarUtil.m_IsExportCanceled == true)
                        {
                            break;
                        }
                        save.Add(PerSliceDataCount, pBuffer1);
                    }
                    #endregion
                }
                save.Complete();
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                if (save != null)
                {
                    save.Complete();
                }
            }

            // Only m_FileName is deleted, because this path writes a single file.
            if (ProgressBarUtil.m_IsExportCanceled == true)
            {
                File.Delete(m_FileName);
                return DataExport.DATA_EXPORT_CANCELED;
            }

            if (lstExists.Count == m_SignalCount)
            {
                msgIdx = DataExport.DATA_EXPORT_NULL;
            }
            else
            {
                msgIdx = DataExport.DATA_EXPORT_SUCCESS;
            }
            return msgIdx;
        }

        /// <summary>
        /// Groups the signals by CAN message name and writes one MAT file per message, holding that
        /// message's signals as columns. For each group, dataCount is replaced by the count
        /// CalCanDataCount gives for the group's first signal, and that count sizes the header, the
        /// writer and the byte check. The slices still follow the selected time range.
        /// </summary>
        private int SaveStatCANToMatLab(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            #region 导出比较条件
            int MAX_18comparisons = (int)(1E9); //每次最多导出序列数
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string type = ini.ReadString("SystemParameter", "MatLabDataCount", MAX_18comparisons.ToString());
            int maxLimit = 0;
            if (!string.IsNullOrEmpty(type))
            {
                int.TryParse(type, out maxLimit);
            }
            if (maxLimit <= 0 || maxLimit >= MAX_18comparisons)
            {
                maxLimit = MAX_18comparisons;
            }

            #endregion

            // Signals with the same StrMessageName share one list, in their order in m_Signals.
            // The dictionary's keys also rebuild the file names to delete on cancel.
            Dictionary<string, List<Signal>> SignalList = new Dictionary<string, List<Signal>>();
            string messageName;

            foreach (Signal pSignal in m_Signals)
            {
                messageName = pSignal.StrMessageName();
                if (!SignalList.Keys.Contains(messageName))
                {
                    SignalList.Add(messageName, new List<Signal>());
                }
                SignalList[messageName].Add(pSignal);
            }

            long startTime = 0;

            // This cap uses the dataCount passed in. It is checked before the per-message counts
            // replace that value.
            long sampleCount = 0;
            if (m_ExportParam.IsSaveInOneFile)
            {
                sampleCount = dataCount * m_Signals.Count;
            }
            else
            {
                sampleCount = dataCount;
            }

            if (sampleCount > maxLimit)
            {
                return DataExport.DATA_EXPORT_MEMORY_OUT;
            }

            int msgIdx = 0;
            int perStep = 100 / m_SignalCount;

            List<bool> lstExists = new List<bool>();

            //处理大数据序列保存MatLab的问题，把每一个信号单独处理，一个一个的保存。
            //具体每一个信号如何分割？以100万为一个段进行保存！！
            MatWriter save = null;
            string saveFile;
            try
            {
                long maxCount;
                Signal sigTmp;
                long pointCount;
                string filePath;
                MatChar DataCount2, LineCount2, SampleFrequency2, SampleStartTime2;
                long preStartTime;
                bool bOther;
                int SliceCount;
                int ColumnSize;
                int CurColumn;
                int PerSliceDataCount;
                double[] pBuffer1;
                double[] pBuffer2;
                Signal st;
                int curIdx;
                long pickDataCount;
                #region 计算真实数据量
                foreach (KeyValuePair<string, List<Signal>> kvp in SignalList)
                {
                    // The start offset uses m_Signals[0]'s rate for every group. It is recomputed
                    // for each group because PickData moves it during the previous one.
                    startTime = 0;
                    if (m_Signals.Count > 0)
                    {
                        startTime = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
                    }

                    if (kvp.Value.Count == 0)
                    {
                        continue;
                    }

                    // sigTmp stands for the whole group: its rate, start time and message name
                    // feed the header, the point count and the file name. For example, m_FileName
                    // "C:\out\run.mat" and message "Msg1" give "C:\out\runMsg1.mat".
                    sigTmp = kvp.Value[0];

                    maxCount = 0;
                    // After this, dataCount holds the current message's own count. It is used for
                    // the rest of this group.
                    this.CalCanDataCount(sigTmp, out maxCount, m_InstantIndex);
                    if (maxCount != dataCount)
                    {
                        dataCount = maxCount;
                    }

                    //数据量不能超过2G的最大缓存限制
                    if (((dataCount * kvp.Value.Count) * sizeof(double)) > int.MaxValue)
                    {
                        // Returning here leaves the files of earlier messages in place, each
                        // already completed.
                        return DataExport.DATA_EXPORT_MEMORY_OUT;
                    }

                    //计算每个CAN消息的保存文件名
                    saveFile = this.m_FileName.Replace(".mat", sigTmp.StrMessageName() + ".mat");

                    //创建保存到Mat5Writer对象
                    save = new MatWriter(saveFile, (int)dataCount, kvp.Value.Count, MatArrayType.mxDOUBLE_CLASS);
                    // The header describes this message only: its count, its number of signals,
                    // and sigTmp's rate and start time.
                    if (!m_ExportParam.IsOnlyData)
                    {
                        //添加文件头的数据
                        DataCount2 = new MatChar("DataCount", dataCount.ToString());
                        LineCount2 = new MatChar("LineCount", kvp.Value.Count.ToString());
                        SampleFrequency2 = new MatChar("SampleFrequency", sigTmp.GetSampleFreq().ToString());
                        SampleStartTime2 = new MatChar("SampleStartTime", 
                            DateTime.FromBinary(sigTmp.GetStartSampleTime(m_InstantIndex)).AddSeconds(m_StartTime).ToString());
                        save.AddChar(DataCount2);
                        save.AddChar(LineCount2);
                        save.AddChar(SampleFrequency2);
                        save.AddChar(SampleStartTime2);
                    }
                    //如果数据预览范围选定了范围，那么对点数进行缩减
                    pointCount = (long)Math.Ceiling(sigTmp.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                    bOther = false;
                    // pointCount above uses the group's rate over the selected range. Since
                    // 1048576 equals DataCountEachTime, SliceCount is pointCount divided by the
                    // slice size, rounded up.
                    SliceCount = (int)(pointCount / 1048576);
                    if (pointCount % 1048576 != 0)
                    {
                        bOther = true;
                        SliceCount += 1;
                    }
                    ColumnSize = SliceCount * kvp.Value.Count;
                    CurColumn = 0;

                    PerSliceDataCount = DataCountEachTime;
                    // Fresh buffers for each message. They are reallocated below when a slice has
                    // a different length.
                    pBuffer1 = new double[PerSliceDataCount];
                    pBuffer2 = new double[PerSliceDataCount];

                    #region 保存单个CAN消息的多组信号数据
                    // Each signal of the message restarts from this offset, because PickData
                    // advances startTime by ref.
                    preStartTime = startTime;
                    for (int col = 0; col < kvp.Value.Count; col++)
                    {
                        st = kvp.Value[col];
                        if (ProgressBarUtil.m_IsExportCanceled == true)
                        {
                            break;
                        }
                        //数据最后部分可能不足100万
                        PerSliceDataCount = DataCountEachTime;
                        startTime = preStartTime;
                        for (int slice = 0; slice < SliceCount; slice++)
                        {
                            if (ProgressBarUtil.m_IsExportCanceled == true)
                            {
                                break;
                            }

                            if (slice == SliceCount - 1)
                            {
                                if (bOther)
                                {
                                    PerSliceDataCount = (int)(pointCount % DataCountEachTime);
                                }
                            }
                            //按本段数据量重新分配数组缓存，数组中的数值都调为0
                            if (pBuffer1.Length != PerSliceDataCount)
                            {
                                pBuffer1 = new double[PerSliceDataCount];
                                pBuffer2 = new double[PerSliceDataCount];
                            }

                            for (curIdx = 0; curIdx < PerSliceDataCount; curIdx++)
                            {
                                pBuffer1[curIdx] = 0.0;
                                pBuffer2[curIdx] = 0.0;
                            }
                            pickDataCount = this.PickData(st, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref startTime, PerSliceDataCount, out pBuffer1, out pBuffer2);

                            // A slice for which PickData returns no values is skipped. Nothing is
                            // added to the file, and the progress count does not move.
                            if (pickDataCount == 0)
                            {
                                continue;
                            }

                            if (m_UseSelParam.m_IsAutoExport == false)
                            {
                                ProgressBarUtil.DisplayProcessBar((int)(CurColumn * 100.0 / ColumnSize), st.GetName());
                            }
                            CurColumn++;

                            if (ProgressBarUtil.m_IsExportCanceled == true)
                            {
                                break;
                            }
                            //这里保存PerSliceDataCount个长度的数组数据，不是pickDataCount
                            save.Add(PerSliceDataCount, pBuffer1);
                        }
                    }
                    #endregion
                    // Completing save and setting it to null here stops the catch block from
                    // completing a finished writer a second time if a later message fails.
                    if (save != null)
                    {
                        save.Complete();
                        save = null;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only the writer of the message in progress is completed. Messages after it are
                // not written.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                if (save != null)
                {
                    save.Complete();
                }
            }

            if (ProgressBarUtil.m_IsExportCanceled == true)
            {
                // Every message's file is created, even after a cancel, so each is removed.
                foreach (string key in SignalList.Keys)
                {
                    // The file names are rebuilt from the keys with the same replacement rule used
                    // when writing.
                    File.Delete(this.m_FileName.Replace(".mat", key + ".mat"));
                }
                return DataExport.DATA_EXPORT_CANCELED;
            }
            if (lstExists.Count == m_SignalCount)
            {
                msgIdx = DataExport.DATA_EXPORT_NULL;
            }
            else
            {
                msgIdx = DataExport.DATA_EXPORT_SUCCESS;
            }
            return msgIdx;
        }

    }

    /// <summary>
    /// MAT export entry point. SaveData hands this exporter to a MatLabSave chosen by
    /// IsSaveInOneFile and returns that object's result code.
    /// </summary>
    internal class MatLabExport : DataExport
    {
        public MatLabExport()
        {
        }

        protected override int SaveData()
        {
            return SaveAsMatLab();
        }

        protected int SaveAsMatLab()
        {
            MatLabSave save = this.CreateSaveMatLab();
            // The save object receives this exporter itself. Its return value is the code that
            // Save checks and ShowTip reports.
            return save.Save(this, null);
        }

        protected MatLabSave CreateSaveMatLab()
        {
            MatLabSave matLabSave = null;
            // By the time this runs, ResetSaveFileType may already have changed IsSaveInOneFile.
            if (this.m_ExportParam.IsSaveInOneFile)
            {
                matLabSave = new MatLabCombineSave();
            }
            else
            {
                matLabSave = new MatLabSplitSave();
            }

            return matLabSave;
        }
    }
}
