/*
 * Exports the selected signals' samples to spreadsheet files. For .xlsx, Output writes workbooks
 * directly through OpenXmlExcel. Other extensions are first written as text by FileSaveAsText,
 * then moved into place (CSV) or converted with DataExport.TextSaveAsExcel. Output picks a
 * horizontal or vertical layout, one workbook or one per signal, plain or ChouDian data, and a
 * per-message path for signal type 32. Each path reads chunks with GetExportDataEx, places cells
 * with SaveHorzData or SaveVertData and flushes them with WriteToExcel into the sheet last
 * selected on m_Excel. Each sheet therefore follows the order: select sheet, header, data, flush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeReport.Excel;
using Display;
using System.IO;
using OfficeReport.Excel.Writers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using ExportDataPlugin;
using Algorithm;
using ObdeVio;
using Math = System.Math;


namespace ExportData
{
    /// <summary>
    /// Inherits from TextExport. The xlsx route writes cells through m_Excel. Every other format
    /// reuses FileSaveAsText and then renames or converts the resulting text files. Row and column
    /// counters travel between methods by ref, while gap tracking lives in m_IsFirst and
    /// m_LastTime, so helpers must run in the order the export paths call them.
    /// </summary>
    public class ExcelExport : TextExport
    {
        /// <summary>
        /// Column cap used when dividing a horizontal sample count into sheets, and the column
        /// bound in CheckAndChangeToNextSheet. The horizontal writers place at most 16382 samples
        /// per sheet. When column 1 holds the channel header, data starts in column 2 and the last
        /// data column is 16383, equal to this value.
        /// </summary>
        private const int HORIZ_MAX_COUNT = 16383;
        /// <summary>
        /// Row cap. Vertical sample counts are divided by it to size workbooks,
        /// CheckVertAndChangeToNextSheet moves to the next sheet once a row index passes it, and
        /// CreateCANExcl clamps its row counts to it.
        /// </summary>
        private const int ROW_MAX_COUNT = 1048575;
        /// <summary>
        /// The workbook being written. Output, CreateCANExcl and the per-file loops assign a new
        /// instance for each file. Every other method adds rows to whichever sheet was last chosen
        /// with SetSheetIndex, so a sheet must be selected before rows are added.
        /// </summary>
        private OpenXmlExcel    m_Excel = null;

        /// <summary>
        /// Counts how many samples of the signal fall between m_StartTime and m_EndTime. In
        /// vertical mode it subtracts the gap lengths reported by GetNoDataInfo, so only stored
        /// samples are counted. In horizontal mode the gaps stay in the count. The sheet-count
        /// methods use this value to size the workbook.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetRealDataCount(Signal signal)
        {
            // The count takes the ceiling and adds one, so both ends of the range are included;
            // the start position truncates instead. Example: 1000 Hz from 0.5 s to 2.5 s gives
            // ceil(2000) + 1 = 2001 samples, starting at position 500.
            long lDataCount = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            long lDataStartPos = (long)(signal.GetSampleFreq() * m_StartTime);

            List<DATAPOS> lstNoInfo = new List<DATAPOS>();
            if (signal.GetNoDataInfo(lDataStartPos, lDataCount, out lstNoInfo))
            {
                // Each DATAPOS entry's nPerDataCount is removed only in vertical mode. If
                // GetNoDataInfo returns false, the full count stands.
                if (!m_ExportParam.m_IsHorizionExport)
                {
                    foreach (DATAPOS var in lstNoInfo)
                    {
                        lDataCount -= var.nPerDataCount;
                    }
                }
            }

            return lDataCount;
        }

        #region "导出工程总控制部分"

        /// <summary>
        /// Runs the xlsx export and returns 0, or 4 once m_IsExportCanceled was seen. It branches
        /// on m_IsHorizionExport and on IsSaveInOneFile. In horizontal mode each signal is a row
        /// and samples run across columns; in vertical mode samples run down rows. IsSaveInOneFile
        /// chooses one workbook at m_FileName, or one workbook per signal inside the folder
        /// m_FileName. Any exception is logged, the workbook is closed if possible, and the status
        /// set so far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int Output()
        {
            int nOutputSuccessful = 0;

            // With no signals, nothing is created and 0 is returned, the same value as success.
            if (m_Signals == null || m_Signals.Count == 0)
            {
                return 0;
            }

            try
            {
                StartProcessBar();
                if (m_ExportParam.m_IsHorizionExport)
                {
                    // Horizontal, one workbook: every signal gets its own row on shared sheets.
                    // All sample positions are computed from the first signal's sample rate.
                    if (m_ExportParam.IsSaveInOneFile)//横向保存在一个文件中
                    {
                        m_Excel = new OpenXmlExcel();

                        // The count is the data-sheet quotient plus 3, and the loop below fills
                        // sheets 1 through count - 2. GetSaveInOneFileSheetCount returns -1 once
                        // any count reaches 512.
                        int nSheetCount = GetSaveInOneFileSheetCount();
                        m_Excel.CreateExcel(m_FileName, nSheetCount);

                        long lTotalCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                        long lDataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);

                        long lPerSheetCount = 0;

                        // Without source data output, the workbook just created is closed at once
                        // and this path writes no header rows.
                        if (!m_ExportParam.m_IsOutPutSourceData)
                        {
                            m_Excel.Close();
                            return nOutputSuccessful;
                        }

                        // ChouDian applies when it is enabled, ChouDianCount exceeds 1 and the
                        // first signal is time-serial. OutCDInOneFileSignal then fills every sheet
                        // and closes the workbook itself, so this returns without another Close.
                        if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && m_Signals[0].IsTimeSerial())
                        {
                            m_Excel.SetSheetIndex(1, null);
                            OutCDInOneFileSignal(m_Signals);
                            return nOutputSuccessful;
                        }

                        //记录需要前补点数的统计信号
                        Dictionary<Signal, double?> dicSColPoint = new Dictionary<Signal, double?>();
                        // Each statistics-serial signal starts with a null entry. After each read,
                        // the entry holds the last value of the second output array, which later
                        // reads use to move their start forward.
                        foreach (Signal var in m_Signals)
                        {
                            if (var.IsStatSerial())
                            {
                                dicSColPoint.Add(var, null);
                            }
                        }

                        // These row buffers persist across all sheets. The header methods append
                        // one data row and one average row per signal. WriteToExcel empties them
                        // after each flush but keeps the same number of rows, so dataRow[j] stays
                        // valid.
                        ExcelRow TimeRow = new ExcelRow();
                        List<ExcelRow> lstDataRow = new List<ExcelRow>();
                        List<ExcelRow> lstAverageRow = new List<ExcelRow>();

                        //根据sheet数进行输出
                        for (int i = 1; i < nSheetCount - 1; i++)
                        {
                            // Sheets 1 to nSheetCount - 2 hold data. Example: 20,000 samples give
                            // 20000 / 16383 = 1, plus 3, so 4 sheets. Sheet 1 takes 16,382 samples
                            // and sheet 2 the remaining 3,618.
                            m_Excel.SetSheetIndex(i, null);

                            int nPerSheetCount = 0;

                            int rowIndex = 1;
                            // Only the first sheet gets the full header block from
                            // FillHeaderRowsSet. Later sheets get just the time and channel header
                            // cells, in column 1, from FillHorSignalInfo.
                            if (i == 1)
                            {
                                //第一个Sheet单独处理
                                FillHorFirstPageHeader(ref lstDataRow, ref lstAverageRow, ref TimeRow, ref rowIndex);
                                if (lTotalCount > 16382)
                                {
                                    nPerSheetCount = 16382;
                                }
                                else
                                {
                                    nPerSheetCount = (int)lTotalCount;
                                }
                            }
                            else
                            {
                                //头部保存信息
                                FillHorSignalInfo(ref lstDataRow, ref lstAverageRow, ref TimeRow, ref rowIndex);
                                // lPerSheetCount counts the samples already placed, so the last
                                // sheet takes only what remains of lTotalCount.
                                if (lTotalCount - lPerSheetCount > 16382)
                                {
                                    nPerSheetCount = 16382;
                                }
                                else
                                {
                                    nPerSheetCount = (int)(lTotalCount - lPerSheetCount);
                                }
                            }

                            // When channel numbers are saved, column 1 holds the header cells and
                            // data starts in column 2, so 16,382 samples end in column 16,383.
                            int nColIndex = 1;
                            if (m_ExportParam.IsSaveChannelNumber)
                            {
                                nColIndex = 2;
                            }

                            List<double[]> lstyData = new List<double[]>();
                            List<double[]> lstyAverageData = new List<double[]>();
                            //获取原始数据，并进行处理
                            for (int iN = 0; iN < m_Signals.Count; iN++)
                            {
                                double[] yData = null;
                                double[] yAverageData = null;
                                long lReadStartPos = lDataStartPos;

                                // Times come from the shared start position divided by each
                                // signal's own rate. A signal with a different sample rate
                                // therefore reads a different time span for the same count.
                                double dEndTime = (lDataStartPos + nPerSheetCount) / m_Signals[iN].GetSampleFreq();
                                double dStartTime = (lDataStartPos) / m_Signals[iN].GetSampleFreq();

                                if (dicSColPoint.ContainsKey(m_Signals[iN]))
                                {
                                    if (dicSColPoint[m_Signals[iN]] != null)
                                    {
                                        // A statistics signal's next position is the last recorded
                                        // value times the sample rate, plus 2 × the analysis block
                                        // size, minus 1. Example: last value 1.5 at 100 Hz with
                                        // block size 64 gives 150 + 128 - 1 = 277. If the sheet
                                        // starts before 2.77 s, this signal reads from position
                                        // 277 instead.
                                        long nColPoint = (long)(dicSColPoint[m_Signals[iN]].Value * m_Signals[iN].GetSampleFreq()) + 2 * m_Signals[iN].GetAnalysisBlockSize() - 1;
                                        //统计信号的下一个计算点在读取起点之后时，后移读取范围
                                        if (dStartTime < nColPoint / m_Signals[iN].GetSampleFreq())
                                        {
                                            // The shift applies to this signal's read only.
                                            lReadStartPos = nColPoint;
                                            dStartTime = nColPoint / m_Signals[iN].GetSampleFreq();
                                            dEndTime = (nColPoint + nPerSheetCount) / m_Signals[iN].GetSampleFreq();
                                        }
                                    }
                                }

                                // GetExportDataEx returns the number of usable values, and a zero
                                // return is handled as an empty read below. It fills yData with
                                // values and also fills a second array, which the per-file paths
                                // name xData and use as x coordinates.
                                long needReadCount = GetExportDataEx(m_Signals[iN], m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lReadStartPos, nPerSheetCount, out yData, out yAverageData);

                                //刷新统计信号记录的的点数
                                if (dicSColPoint.ContainsKey(m_Signals[iN]) && yAverageData != null && yAverageData.Length > 0)
                                {
                                    // Only a non-empty second array updates the record, so an
                                    // empty read keeps the previous value.
                                    dicSColPoint[m_Signals[iN]] = yAverageData[yAverageData.Length - 1];
                                }

                                // A zero return or an empty yData stores empty arrays, so list
                                // positions still line up with m_Signals.
                                if (needReadCount == 0 || yData.Length == 0)
                                {
                                    //表示读到了block末尾
                                    lstyData.Add(new double[0]);
                                    lstyAverageData.Add(new double[0]);
                                }
                                else
                                {
                                    lstyData.Add(yData);
                                    lstyAverageData.Add(yAverageData);
                                }
                            }

                            // nLog is the shortest length across signals, so every signal writes
                            // the same number of columns. A single empty signal makes it 0.
                            int nLog = lstyData[0].Length;
                            for (int j = 0; j < lstyData.Count; j++)
                            {
                                if (lstyData[j].Length < nLog)
                                {
                                    nLog = lstyData[j].Length;
                                }
                            }

                            // When nLog is 0, nothing is written and neither lDataStartPos nor
                            // lPerSheetCount advances, so the next sheet requests the same range
                            // again.
                            if (nLog != 0)
                            {
                                // The first signal's second array supplies the x values for the
                                // time row. lDataStartPos is the absolute index of the first
                                // column, used for absolute time labels.
                                SaveHorzData(m_Signals, nLog, lDataStartPos, lstyAverageData[0], lstyData, null, ref rowIndex, ref nColIndex, ref TimeRow, ref lstDataRow, ref lstAverageRow);
                                WriteToExcel(ref TimeRow, ref lstDataRow, ref lstAverageRow);

                                lDataStartPos += nPerSheetCount;
                                lPerSheetCount += nPerSheetCount;
                            }
                        }
                    }
                    else//横向保存在多个文件
                    {
                        // Horizontal, one workbook per signal. Each file is named from the signal
                        // name and m_FileDT, inside the folder m_FileName.
                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            // Computed before the cancel check; -1 comes back when the count
                            // reaches 512.
                            int nSheetCount = GetCurrentSignalSheetCount(m_Signals[i]);
                            if (m_IsExportCanceled)
                            {
                                nOutputSuccessful = 4;
                                break;
                            }

                            // Progress shows the share of signals already done. With 4 signals,
                            // the third file shows (2 / 4) × 100 = 50.
                            DisplayProcessBar((int)((((float)(i + 0)) / m_Signals.Count) * 100), string.Format(MultiLanguage.GetText(4109), m_Signals[i].GetName()));

                            string fileName = string.Format("{0}_{1}{2}", m_Signals[i].GetName(), m_FileDT, ".xlsx");
                            string fullPath = Path.Combine(m_FileName, CheckFilePath(fileName));

                            // If the name is taken, _1, _2 and so on are appended after m_FileDT
                            // until a free name is found. CheckFilePath is applied to each
                            // candidate before it is combined with the folder.
                            int counter = 1;
                            //文件格式：通道名称_年月日时分秒_计数(后缀)
                            while (File.Exists(fullPath))
                            {
                                fileName = string.Format("{0}_{1}{2}", m_Signals[i].GetName(), string.Concat(m_FileDT, "_", counter.ToString()), ".xlsx");
                                fullPath = Path.Combine(m_FileName, CheckFilePath(fileName));
                                counter++;
                            }

                            m_Excel = new OpenXmlExcel();
                            m_Excel.CreateExcel(fullPath, nSheetCount);

                            if (m_IsExportCanceled)
                            {
                                nOutputSuccessful = 4;
                                break;
                            }

                            // The ChouDian test looks at m_Signals[0].IsTimeSerial for every file
                            // in this loop.
                            if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && m_Signals[0].IsTimeSerial())
                            {
                                OutHorizChouDianSignalData(m_Signals[i], nSheetCount);
                            }
                            else
                            {
                                OutHorizSignalData(m_Signals[i], nSheetCount);
                            }

                            // Each per-signal workbook is closed before the loop creates the next
                            // one.
                            m_Excel.Close();
                        }
                    }

                    m_Excel.Close();
                }
                else
                {
                    if (m_ExportParam.IsSaveInOneFile)
                    {
                        //一个通道是一个sheet
                        int nSheetCount = GetSaveInOneFileSheetCount();
                        // If the first signal has type 32, the whole list goes to CreateCANExcl.
                        // That method builds its own workbook, with one sheet per message name,
                        // and does not use nSheetCount.
                        if (m_Signals[0].GetSignalType() == 32)
                        {
                            nOutputSuccessful = CreateCANExcl(m_Signals);
                        }
                        else if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && m_Signals[0].IsTimeSerial())
                        {
                            m_Excel = new OpenXmlExcel();
                            m_Excel.CreateExcel(m_FileName, nSheetCount);
                            //将打开的sheet定位到输出的页
                            m_Excel.SetSheetIndex(1, null);
                            OutCDInOneFileSignal(m_Signals);
                        }
                        else
                        {
                            // Vertical, one workbook: all signals share sheet 1, and each row
                            // holds one sample position across every signal.
                            m_Excel = new OpenXmlExcel();
                            m_Excel.CreateExcel(m_FileName, nSheetCount);
                            m_Excel.SetSheetIndex(1, null);

                            //计算采集的
                            CalPerChRead(m_Signals[0], out long lStartPos, out long lCount, out int nTimes, out long lEachCount);
                            // CalPerChRead, just above, supplies the first signal's start
                            // position, total count and chunking. In this mode each chunk is
                            // DataCountEachTime divided by the number of signals, and never less
                            // than 1024.
                            int nRowIndex = 1;
                            //首先将头转成行并填入excel中
                            ExcelRowsSet excelRowSet = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref nRowIndex);
                            // The header block is written first and leaves nRowIndex at the first
                            // free row for data.
                            m_Excel.AddRow(excelRowSet);
                            // Without source data, the header rows are the whole file.
                            if (!m_ExportParam.m_IsOutPutSourceData)
                            {
                                m_Excel.Close();
                                return nOutputSuccessful;
                            }
                            List<ExcelRow> lstDataRow = new List<ExcelRow>();
                            //循环已采集对应的次数
                            for (int iTimes = 1; iTimes <= nTimes; iTimes++)
                            {
                                if (m_IsExportCanceled)
                                {
                                    nOutputSuccessful = 4;
                                    break;
                                }

                                //末个读数可能不够一次，应单独读取

                                long lPerCount = 0;
                                // Time-serial data is read in chunks, and the last chunk takes the
                                // remainder. Example: 2,500,000 samples in chunks of 1,048,576
                                // take 3 passes of 1,048,576, 1,048,576 and 402,848. A remainder
                                // of 0 is replaced by a full chunk. Other signal kinds read the
                                // whole count on every pass.
                                if (m_Signals[0].IsTimeSerial())
                                {
                                    if (iTimes == nTimes)
                                    {
                                        lPerCount = lCount % lEachCount;
                                        if (lPerCount == 0)
                                        {
                                            lPerCount = lEachCount;
                                        }
                                    }
                                    else
                                    {
                                        lPerCount = lEachCount;
                                    }
                                }
                                else
                                {
                                    lPerCount = lCount;
                                }


                                List<double[]> yDataList = new List<double[]>();
                                List<double[]> yAverageDataList = new List<double[]>();
                                // lStartPoint keeps this chunk's first absolute position for the
                                // time labels, because lStartPos moves on once the reads finish.
                                long lStartPoint = lStartPos;
                                for (int i = 0; i < m_Signals.Count; i++)
                                {
                                    double dEndTime = (lStartPos + lPerCount) / m_Signals[i].GetSampleFreq();
                                    double dStartTime = (lStartPos) / m_Signals[i].GetSampleFreq();

                                    double[] yData = null;
                                    double[] yAverageData = null;
                                    long r = GetExportDataEx(m_Signals[i], m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lStartPos, lPerCount, out yData, out yAverageData);

                                    if (r == 0 || yData.Length == 0)
                                    {
                                        //表示读到了block末尾
                                        yDataList.Add(new double[0]);
                                        yAverageDataList.Add(new double[0]);
                                    }
                                    else
                                    {
                                        yDataList.Add(yData);
                                        yAverageDataList.Add(yAverageData);
                                    }
                                }
                                // The position advances by the requested count even when fewer
                                // values came back.
                                lStartPos += lPerCount;

                                // As in the horizontal path, the shortest array decides how many
                                // rows are written, so all signals are cut to a common length.
                                int nLog = yDataList[0].Length;
                                for (int i = 0; i < yDataList.Count; i++)
                                {
                                    if (yDataList[i].Length < nLog)
                                    {
                                        nLog = yDataList[i].Length;
                                    }
                                }

                                if (nLog != 0)
                                {
                                    DisplayProcessBar((iTimes - 1) * 100 / nTimes, MultiLanguage.GetText(4086));

                                    // The first signal's second array is passed as the x values.
                                    // SaveVertData may itself flush and switch to the next sheet
                                    // when rows pass ROW_MAX_COUNT; WriteToExcel then flushes
                                    // whatever is left.
                                    SaveVertData(m_Signals, nLog, lStartPoint, yAverageDataList[0], yDataList, null, ref nRowIndex, ref lstDataRow);
                                    WriteToExcel(ref lstDataRow);
                                }
                            }
                        }
                    }
                    else//一个通道是一个文件
                    {
                        // Vertical, one workbook per signal, named the same way as in the
                        // horizontal per-file branch.
                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            int nSheetCount = GetCurrentSignalSheetCount(m_Signals[i]);
                            if (m_IsExportCanceled)
                            {
                                nOutputSuccessful = 4;
                                break;
                            }

                            DisplayProcessBar((int)((((float)(i + 0)) / m_Signals.Count) * 100), string.Format(MultiLanguage.GetText(4109), m_Signals[i].GetName()));

                            string fileName = string.Format("{0}_{1}{2}", m_Signals[i].GetName(), m_FileDT, ".xlsx");
                            string fullPath = Path.Combine(m_FileName, CheckFilePath(fileName));

                            int counter = 1;
                            //文件格式：通道名称_年月日时分秒_计数(后缀)
                            while (File.Exists(fullPath))
                            {
                                fileName = string.Format("{0}_{1}{2}", m_Signals[i].GetName(), string.Concat(m_FileDT, "_", counter.ToString()), ".xlsx");
                                fullPath = Path.Combine(m_FileName, CheckFilePath(fileName));
                                counter++;
                            }

                            // The sheet count for this workbook is recomputed with CalSheetCount
                            // and capped at 511, replacing the value from
                            // GetCurrentSignalSheetCount.
                            nSheetCount = CalSheetCount(m_Signals[i]);
                            if (nSheetCount >= 512)
                            {
                                nSheetCount = 511;
                            }

                            m_Excel = new OpenXmlExcel();
                            m_Excel.CreateExcel(fullPath, nSheetCount);
                            m_Excel.SetSheetIndex(1, null);
                            if (m_IsExportCanceled)
                            {
                                nOutputSuccessful = 4;
                                break;
                            }

                            // OutVertSignalData writes the header and data onto sheet 1 and moves
                            // to later sheets as rows pass ROW_MAX_COUNT.
                            OutVertSignalData(m_Signals[i]);
                            m_Excel.Close();
                        }
                    }
                }

                // A cancel seen anywhere, including inside helpers that simply break out of their
                // loops, sets the status to 4 here.
                if (m_IsExportCanceled)
                {
                    nOutputSuccessful = 4;
                }

                m_Excel.Close();
            }
            catch (Exception e)
            {
                // The inner try keeps a failure during Close from hiding the original exception,
                // which is logged with its stack trace.
                try
                {
                    if (m_Excel != null)
                    {
                        m_Excel.Close();
                    }
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }

            return nOutputSuccessful;
        }

        #endregion

        /// <summary>
        /// 计算当前通道需要sheet的数量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetCurrentSignalSheetCount(Signal signal)
        {
            // Chooses the ChouDian or plain sheet count for one signal and returns -1 once it
            // reaches 512. Example: a vertical signal with 3,000,000 samples gives 3000000 /
            // 1048575 = 2, plus 3, so 5.
            int ret = 0;
            if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && signal.IsTimeSerial())
            {
                ret = CalChouDianSheetCount(signal);
            }
            else
            {
                ret = CalSheetCount(signal);
            }

            if (ret >= 512)
            {
                return -1;
            }
            return ret;
        }

        /// <summary>
        /// 获取保存到一个文件中需要分配sheet的数量
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSaveInOneFileSheetCount()
        {
            // Starts at -1 and keeps the largest count seen. Every pass computes the count from
            // m_Signals[0]. Any count of 512 or more makes the method return -1 at once.
            int nMaxCount = -1;
            for (int i = 0; i < m_Signals.Count; i++)
            {
                int nSheetCount = 0;
                if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && m_Signals[0].IsTimeSerial())
                {
                    nSheetCount = CalChouDianSheetCount(m_Signals[0]);
                }
                else
                {
                    //计算当前需要几个sheet装下完整数据
                    nSheetCount = CalSheetCount(m_Signals[0]);
                }

                if (nSheetCount >= 512)
                {
                    return -1;
                }

                if (nSheetCount > nMaxCount)
                {
                    nMaxCount = nSheetCount;
                }
            }

            return nMaxCount;
        }

        #region "横向导出"

        /// <summary>
        /// Writes the full header block to the current sheet and sets up the horizontal buffers:
        /// one data row and one average row per signal. If channel numbers are saved, it also adds
        /// column-1 header cells on the rows SaveHorzData will use. The time row comes first, then
        /// a skipped row for marks, then one row per signal, or two when ChouDian averages are
        /// output for time-serial data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillHorFirstPageHeader(ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow, ref ExcelRow timeRow, ref int rowIndex)
        {
            ExcelRowsSet rowset = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref rowIndex);
            m_Excel.AddRow(rowset);

            // The buffers are indexed like m_Signals, so SaveHorzData can add signal j's cells to
            // dataRow[j].
            int nValue = m_Signals.Count;
            for (int i = 0; i < nValue; i++)
            {
                dataRow.Add(new ExcelRow());
                averageRow.Add(new ExcelRow());
            }

            if (!m_ExportParam.IsSaveChannelNumber)
            {
                return;
            }

            ExcelCell cell = null;
            // nChannelIndex starts at the first free row after the header block and advances one
            // row per item, mirroring nTempRow in SaveHorzData.
            int nChannelIndex = rowIndex;
            if (m_ExportParam.IsSaveTime)
            {
                string strHeader = GetTimeHeader(m_Signals[0], m_InstantIndex);

                cell = new ExcelCell();
                cell.X = nChannelIndex;
                nChannelIndex++;
                cell.Y = 1;
                cell.Value = strHeader;
                timeRow.Cells.Add(cell);
            }

            //迹标事件占一行
            if (m_ExportParam.m_IsSaveMark)
            {
                // The mark row gets no header cell here. SaveHorzData writes its label in column 1
                // while placing the first sample.
                nChannelIndex++;
            }

            for (int iIndex = 0; iIndex < m_Signals.Count; iIndex++)
            {
                string strHeader = GetSignalHeader(m_Signals[iIndex]);

                cell = new ExcelCell();
                cell.X = nChannelIndex;
                //平均值占一行
                if (m_ExportParam.IsOutPutChouDianAve && m_Signals[0].IsTimeSerial())
                {
                    // When averages are output, each signal takes two rows, value then average, so
                    // the next signal's header skips one row.
                    nChannelIndex++;
                }
                nChannelIndex++;
                cell.Y = 1;
                cell.Value = strHeader;
                dataRow[iIndex].Cells.Add(cell);
            }
        }

        /// <summary>
        /// Same as FillHorFirstPageHeader but without the header block. Each later sheet therefore
        /// repeats only the time and channel header cells in column 1, starting at rowIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillHorSignalInfo(ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow, ref ExcelRow timeRow, ref int rowIndex)
        {
            ExcelCell cell = null;

            int nValue = m_Signals.Count;
            for (int i = 0; i < nValue; i++)
            {
                dataRow.Add(new ExcelRow());
                averageRow.Add(new ExcelRow());
            }

            if (!m_ExportParam.IsSaveChannelNumber)
            {
                return;
            }

            int nChannelIndex = rowIndex;
            if (m_ExportParam.IsSaveTime)
            {
                string strTimeHeader = GetTimeHeader(m_Signals[0], m_InstantIndex);

                cell = new ExcelCell();
                cell.X = nChannelIndex;
                nChannelIndex++;
                cell.Y = 1;
                cell.Value = strTimeHeader;
                timeRow.Cells.Add(cell);
            }

            //迹标事件占一行
            if (m_ExportParam.m_IsSaveMark)
            {
                nChannelIndex++;
            }

            for (int i = 0; i < m_Signals.Count; i++)
            {
                string strHeader = GetSignalHeader(m_Signals[i]);

                cell = new ExcelCell();
                cell.X = nChannelIndex;
                //平均值占一行
                if (m_ExportParam.IsOutPutChouDianAve && m_Signals[0].IsTimeSerial())
                {
                    nChannelIndex++;
                }
                nChannelIndex++;
                cell.Y = 1;
                cell.Value = strHeader;
                dataRow[i].Cells.Add(cell);
            }
        }

        #endregion

        #region "纵向导出"

        /// <summary>
        /// Vertical counterpart used on the first ChouDian sheet. It writes the header block and
        /// sizes the row buffers per signal. It puts the time header into timeRow at column 1 of
        /// the current row without advancing rowIndex. A saved mark adds one row to rowIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillVerFirstPageHeader(ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow, ref ExcelRow timeRow, ref int rowIndex)
        {
            ExcelRowsSet rowset = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref rowIndex);
            m_Excel.AddRow(rowset);

            int nValue = m_Signals.Count;
            for (int i = 0; i < nValue; i++)
            {
                dataRow.Add(new ExcelRow());
                averageRow.Add(new ExcelRow());
            }

            ExcelCell cell = null;
            if (m_ExportParam.IsSaveTime)
            {
                string strHeader = GetTimeHeader(m_Signals[0], m_InstantIndex);
                cell = new ExcelCell();
                cell.X = rowIndex;
                cell.Y = 1;
                cell.Value = strHeader;
                timeRow.Cells.Add(cell);
            }

            if (m_ExportParam.m_IsSaveMark)
            {
                rowIndex++;
            }
        }

        /// <summary>
        /// Used for later vertical ChouDian sheets. It puts the time header in column 1 at rowIndex
        /// and advances one row, skips one more row for marks, then writes a row of signal headers.
        /// Afterwards rowIndex points at the first data row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillVerSignalInfo(ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow, ref ExcelRow timeRow, ref int rowIndex)
        {
            ExcelCell cell = null;
            String strHeader;
            for (int i = 0; i < m_Signals.Count; i++)
            {
                dataRow.Add(new ExcelRow());
                averageRow.Add(new ExcelRow());
            }

            if (m_ExportParam.IsSaveTime)
            {
                string strTimeHeader = GetTimeHeader(m_Signals[0], m_InstantIndex);
                cell = new ExcelCell();
                cell.X = rowIndex;
                rowIndex++;
                cell.Y = 1;
                cell.Value = strTimeHeader;
                timeRow.Cells.Add(cell);
            }

            if (m_ExportParam.m_IsSaveMark)
            {
                rowIndex++;
            }

            for (int i = 0; i < m_Signals.Count; i++)
            {
                strHeader = GetSignalHeader(m_Signals[i]);

                cell = new ExcelCell();
                cell.X = rowIndex;
                // Signal i's header sits in column i + 2, leaving column 1 for time.
                cell.Y = i + 2;
                cell.Value = strHeader;
                dataRow[i].Cells.Add(cell);
            }

            rowIndex++;
        }

        #endregion

        /// <summary>
        /// 计算抽点情况下的Sheet数量
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int CalChouDianSheetCount(Signal signal)
        {
            // Sheet count for ChouDian exports. Block-serial signals, and exports without source
            // data, get 3. Otherwise the real sample count is divided by ChouDianCount (at least
            // 1), then by the column or row cap, and 3 is added.
            if (signal.IsBlcokSerial())
            {
                return 3;
            }

            long lCount = GetRealDataCount(signal);
            int nCount = 1;

            if (m_ExportParam.IsChouDian)
            {
                nCount = m_ExportParam.ChouDianCount;
            }

            if (nCount <= 0)
            {
                nCount = 1;
            }

            int nRealCount = 0;
            if (m_ExportParam.m_IsHorizionExport)
            {
                // Example: 1,000,000 samples, ChouDianCount 10, horizontal: 1000000 / 10 / 16383 =
                // 6, plus 3, so 9 sheets. Sheets 1 to 7 each take up to 163,820 raw samples,
                // 1,146,740 in all, which covers the range.
                nRealCount = (int)(lCount / nCount / HORIZ_MAX_COUNT);
            }
            else
            {
                nRealCount = (int)(lCount / nCount / ROW_MAX_COUNT);
            }

            nRealCount += 3;

            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                nRealCount = 3;
            }

            return nRealCount;
        }

        /// <summary>
        /// 计算需要分配的Sheet数量
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int CalSheetCount(Signal signal)
        {
            // Plain sheet count: 3 for block-serial signals, or when no source data is output.
            // Otherwise the real count is divided by the column or row cap, and 3 is added.
            long lCount = 0;
            int nCount = 0;
            if (signal.IsBlcokSerial())
            {
                return 3;
            }

            lCount = GetRealDataCount(signal);

            // For type 32, the count is replaced by the CANCount parameter, queried with the
            // string "instant index,start position,count - 1". Example: instant 0, start 500 and
            // count 2001 give "0,500,2000". If the query fails, the sample count stays as it was.
            if (signal.GetSignalType() == 32)
            {
                //CAN总线按帧数计算
                string strParam = "";
                strParam = strParam + m_InstantIndex;
                strParam = strParam + ",";
                strParam = strParam + (long)(signal.GetSampleFreq() * m_StartTime);
                strParam = strParam + ",";
                strParam = strParam + (lCount - 1);

                object objValue;
                if (signal.GetParamValue("CANCount", strParam, out objValue))
                {
                    lCount = (long)objValue;
                }
            }

            // Integer division: 16,382 horizontal samples give 0, so the +3 below yields 3 sheets
            // with a single data sheet.
            if (m_ExportParam.m_IsHorizionExport)
            {
                nCount = (int)(lCount / HORIZ_MAX_COUNT);
            }
            else
            {
                nCount = (int)(lCount / ROW_MAX_COUNT);
            }

            nCount += 3;

            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                return 3;
            }

            if (nCount == 0)
            {
                return 1;
            }

            return nCount;
        }

        /// <summary>
        /// Writes one signal's ChouDian data horizontally into the workbook Output has opened. Each
        /// sheet reads up to 16,382 × ChouDianCount raw samples. The chunk is reduced by
        /// Choudian.Deal into x, value and average arrays, placed by SaveHorzData and flushed. The
        /// workbook is closed at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OutHorizChouDianSignalData(Signal signal, int sheetcount)
        {
            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                return;
            }

            // SetChoudianCount receives the factor and whether averages are output; the same
            // Choudian instance handles every sheet.
            Choudian choudian = new Choudian();
            choudian.SetChoudianCount(m_ExportParam.ChouDianCount, m_ExportParam.IsOutPutChouDianAve);

            //横向多文件档块
            long lEndPos = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            // lEndPos is a sample count measured from m_StartTime, not a position; lStartPos -
            // lFirstPos is how much has been read so far.
            long lStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
            long lFirstPos = lStartPos;

            List<Signal> lstSrcSignals = new List<Signal>();
            lstSrcSignals.Add(signal);

            // Sheets 1 to sheetcount - 2 hold data. A cancel stops the loop, but the workbook is
            // still closed below.
            for (int z = 1; z < sheetcount - 1; z++)
            {
                if (m_IsExportCanceled)
                {
                    break;
                }

                long lStart = 0;
                m_Excel.SetSheetIndex(z, null);
                int nRowIndex = 1;
                int nColIndex = 1;

                ExcelRow timeRow = new ExcelRow();
                List<ExcelRow> lstDataRow = new List<ExcelRow>();
                lstDataRow.Add(new ExcelRow());
                List<ExcelRow> lstAverageRow = new List<ExcelRow>();
                lstAverageRow.Add(new ExcelRow());

                int nChouDianCount = m_ExportParam.ChouDianCount;

                // The header block goes only on sheet 1, where it advances nRowIndex. Later sheets
                // start their header cells at row 1.
                if (z == 1)
                {
                    ExcelRowsSet headerSet = FillHeaderRowsSet(lstSrcSignals, m_InstantIndex, ref nRowIndex);
                    m_Excel.AddRow(headerSet);
                }

                //头部保存信息
                if (m_ExportParam.IsSaveChannelNumber)
                {
                    int nHeaderRow = nRowIndex;
                    ExcelCell cell = null;
                    if (m_ExportParam.IsSaveTime)
                    {
                        cell = new ExcelCell();
                        cell.X = nHeaderRow;
                        cell.Y = 1;
                        cell.Value = GetTimeHeader(signal, m_InstantIndex);
                        timeRow.Cells.Add(cell);
                        nHeaderRow++;
                    }

                    if (m_ExportParam.m_IsSaveMark)
                    {
                        nHeaderRow++;
                    }

                    cell = new ExcelCell();
                    cell.X = nHeaderRow;
                    cell.Y = 1;
                    cell.Value = GetSignalHeader(signal);
                    lstDataRow[0].Cells.Add(cell);

                    // m_IsFirst is set again, so the next SaveHorzData call takes its first x as
                    // the baseline for gap detection. This happens only when channel numbers are
                    // saved.
                    m_IsFirst = true;
                    nColIndex = 2;
                }

                if (z == 1)
                {
                    // Example: with ChouDianCount 10 and 200,000 samples, sheet 1 reads 163,820
                    // and sheet 2 reads 200,000 - 163,820 = 36,180.
                    if (lEndPos > 16382 * nChouDianCount)
                    {
                        lStart = 16382 * nChouDianCount;
                    }
                    else
                    {
                        lStart = (int)lEndPos;
                    }
                }
                else
                {
                    if (lEndPos - (lStartPos - lFirstPos) > 16382 * nChouDianCount)
                    {
                        lStart = (16382 * nChouDianCount);
                    }
                    else
                    {
                        lStart = lEndPos - (lStartPos - lFirstPos);
                    }
                }

                double dEndTime = (lStartPos + lStart) / signal.GetSampleFreq();
                double dStartTime = lStartPos / signal.GetSampleFreq();
                double[] yData = null;
                double[] yAverageData = null;

                long needReadCount = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lStartPos, lStart, out yData, out yAverageData);
                // The position moves by the requested length before the empty check, so an empty
                // chunk is passed over rather than read again.
                lStartPos += lStart;
                if (needReadCount == 0 || yData.Length == 0)
                {
                    // With nothing read, the sheet keeps only its header cells, which are never
                    // flushed; the next sheet reads on after the empty chunk.
                    continue;
                }

                // Deal receives the count returned by the read and reports how many reduced points
                // it left in m_XDesData, m_YDesData and m_AverageDesData. A result of 0 places
                // nothing, but the flush still runs.
                int nChoudianValue = choudian.Deal((int)needReadCount, yData, yAverageData);
                if (nChoudianValue > 0)
                {
                    List<double[]> lstyData = new List<double[]>();
                    lstyData.Add(choudian.m_YDesData);
                    List<double[]> lstyAverageData = new List<double[]>();
                    lstyAverageData.Add(choudian.m_AverageDesData);

                    //横纵向切换为横向输出
                    SaveHorzData(lstSrcSignals, nChoudianValue, 0, choudian.m_XDesData, lstyData, lstyAverageData, ref nRowIndex, ref nColIndex, ref timeRow, ref lstDataRow, ref lstAverageRow);
                }
                // Flushes this sheet's header and data cells. If nothing was added, it returns
                // without writing.
                WriteToExcel(ref timeRow, ref lstDataRow, ref lstAverageRow);
            }

            m_Excel.Close();
        }

        #region "横向输出数据"

        /// <summary>
        /// Writes one signal horizontally without ChouDian, up to 16,382 samples per sheet. It
        /// applies the statistics-signal start shift as the one-workbook path does, but writes time
        /// labels from the position before any shift.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OutHorizSignalData(Signal signal, int sheetcount)
        {
            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                return;
            }

            //横向多文件档块
            long lEndPos = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            long lStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
            // lWriteCount totals the requested lengths, so sheet sizes follow the requested range
            // even when a shift has moved lStartPos.
            long lWriteCount = 0;

            List<Signal> lstSrcSignals = new List<Signal>();
            lstSrcSignals.Add(signal);

            //记录需要前补点数的统计信号
            Dictionary<Signal, double?> dicSColPoint = new Dictionary<Signal, double?>();
            // Only a statistics-serial signal gets an entry, so the shift below never applies to
            // other kinds.
            if (signal.IsStatSerial())
            {
                dicSColPoint.Add(signal, null);
            }

            for (int z = 1; z < sheetcount - 1; z++)
            {
                if (m_IsExportCanceled)
                {
                    break;
                }

                long lStart = 0;
                m_Excel.SetSheetIndex(z, null);
                int nRowIndex = 1;
                int nColIndex = 1;

                ExcelRow timeRow = new ExcelRow();
                List<ExcelRow> lstDataRow = new List<ExcelRow>();
                lstDataRow.Add(new ExcelRow());
                List<ExcelRow> lstAverageRow = new List<ExcelRow>();
                lstAverageRow.Add(new ExcelRow());

                if (z == 1)
                {
                    ExcelRowsSet firstRowSet = FillHeaderRowsSet(lstSrcSignals, m_InstantIndex, ref nRowIndex);
                    m_Excel.AddRow(firstRowSet);
                }

                //头部保存信息
                if (m_ExportParam.IsSaveChannelNumber)
                {
                    int nHeaderRow = nRowIndex;
                    ExcelCell cell = null;
                    if (m_ExportParam.IsSaveTime)
                    {
                        cell = new ExcelCell();
                        cell.X = nHeaderRow;
                        cell.Y = 1;
                        cell.Value = GetTimeHeader(signal, m_InstantIndex);
                        timeRow.Cells.Add(cell);
                        nHeaderRow++;
                    }

                    if (m_ExportParam.m_IsSaveMark)
                    {
                        nHeaderRow++;
                    }

                    cell = new ExcelCell();
                    cell.X = nHeaderRow;
                    cell.Y = 1;
                    cell.Value = GetSignalHeader(signal);
                    lstDataRow[0].Cells.Add(cell);

                    m_IsFirst = true;
                    nColIndex = 2;
                }

                if (z == 1)
                {
                    if (lEndPos > 16382)
                    {
                        lStart = 16382;
                    }
                    else
                    {
                        lStart = (int)lEndPos;
                    }
                }
                else
                {
                    if (lEndPos - lWriteCount > 16382)
                    {
                        lStart = 16382;
                    }
                    else
                    {
                        lStart = lEndPos - lWriteCount;
                    }
                }

                // lAbsoluteStartPos holds the position before any statistics shift, and
                // SaveHorzData uses it for absolute time labels.
                long lAbsoluteStartPos = lStartPos;
                double dEndTime = (lStartPos + lStart) / signal.GetSampleFreq();
                double dStartTime = lStartPos / signal.GetSampleFreq();
                double[] yData = null;
                double[] xData = null;

                if (dicSColPoint.ContainsKey(signal))
                {
                    if (dicSColPoint[signal] != null)
                    {
                        long nColPoint = (long)(dicSColPoint[signal].Value * signal.GetSampleFreq()) + 2 * signal.GetAnalysisBlockSize() - 1;
                        //统计信号的下一个计算点在读取起点之后时，后移读取范围
                        if (dStartTime < nColPoint / signal.GetSampleFreq())
                        {
                            // Here the shift changes lStartPos itself, so every later sheet
                            // continues from the shifted position plus the chunk length.
                            lStartPos = nColPoint;
                            dStartTime = nColPoint / signal.GetSampleFreq();
                            dEndTime = (nColPoint + lStart) / signal.GetSampleFreq();
                        }
                    }
                }

                long lRet = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lStartPos, lStart, out yData, out xData);

                if (dicSColPoint.ContainsKey(signal) && xData != null && xData.Length > 0)
                {
                    dicSColPoint[signal] = xData[xData.Length - 1];
                }

                lStartPos += lStart;
                lWriteCount += lStart;

                // An empty read skips this sheet after the positions have moved, so the sheet
                // keeps no data.
                if (lRet == 0 || yData.Length == 0)
                {
                    continue;
                }

                List<double[]> lstyData = new List<double[]>();
                lstyData.Add(yData);

                //横纵向切换为横向输出
                SaveHorzData(lstSrcSignals, (int)lRet, lAbsoluteStartPos, xData, lstyData, null, ref nRowIndex, ref nColIndex, ref timeRow, ref lstDataRow, ref lstAverageRow);
                // Flushes this sheet's rows. The buffers are rebuilt for every sheet at the top of
                // the loop.
                WriteToExcel(ref timeRow, ref lstDataRow, ref lstAverageRow);
            }
        }

        #endregion

        #region "纵向输出数据"

        /// <summary>
        /// Writes one signal vertically, starting on sheet 1 of the current workbook. The header
        /// block comes first, then chunked reads sized by CalPerChRead. Each chunk goes through
        /// Choudian.Deal when ChouDian applies to this time-serial signal, or straight to
        /// SaveVertData otherwise. Rows are flushed after every chunk, and SaveVertData switches
        /// sheets once the row cap is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OutVertSignalData(Signal signal)
        {
            //纵向多文件档块
            CalPerChRead(signal, out long lStartPos, out long lTotalCount, out int nReadTimes, out long lEachReadCount);

            Choudian choudian = new Choudian();
            // Choudian is configured only when ChouDian applies; otherwise Deal is never called on
            // it.
            if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && signal.IsTimeSerial())
            {
                choudian.SetChoudianCount(m_ExportParam.ChouDianCount, m_ExportParam.IsOutPutChouDianAve);
            }

            int rowIndex = 1;
            List<Signal> lstSrcSignals = new List<Signal>();
            lstSrcSignals.Add(signal);

            ExcelRowsSet rowSet = FillHeaderRowsSet(lstSrcSignals, m_InstantIndex, ref rowIndex);
            m_Excel.AddRow(rowSet);

            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                return;
            }

            List<ExcelRow> lstDataRow = new List<ExcelRow>();
            // Reset once per signal, so the first sample read becomes the baseline for blank-row
            // gaps.
            m_IsFirst = true;

            for (int iTimes = 1; iTimes <= nReadTimes; iTimes++)
            {
                if (m_IsExportCanceled)
                {
                    break;
                }

                //末个读数可能不够一次，应单独读取
                long lPerCount = 0;
                // Unlike the one-workbook path, statistics-serial signals are chunked here too;
                // other kinds read the whole count on every pass. Example: for 1,500,000 samples
                // in chunks of 1,048,576, readTimes is 2, and the reads are 1,048,576 then
                // 451,424.
                if (signal.IsTimeSerial() || signal.IsStatSerial())
                {
                    if (iTimes == nReadTimes)
                    {
                        lPerCount = lTotalCount % lEachReadCount;
                        if (lPerCount == 0)
                        {
                            lPerCount = lEachReadCount;
                        }
                    }
                    else
                    {
                        lPerCount = lEachReadCount;
                    }
                }
                else
                {
                    lPerCount = lTotalCount;
                }

                long lStartPoint = lStartPos;
                double dEndTime = (lStartPos + lPerCount) / signal.GetSampleFreq();
                double dStartTime = lStartPos / signal.GetSampleFreq();

                double[] yData = null;
                double[] xData = null;
                long lRet = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lStartPos, lPerCount, out yData, out xData);
                lStartPos += lPerCount;

                if (lRet == 0 || yData.Length == 0)
                {
                    //表示读到了block末尾
                    continue;
                }

                if (m_ExportParam.IsChouDian && m_ExportParam.ChouDianCount > 1 && signal.IsTimeSerial())
                {
                    int nChoudianValue = choudian.Deal((int)lRet, yData, xData);
                    if (nChoudianValue > 0)
                    {
                        List<double[]> lstyData = new List<double[]>();
                        lstyData.Add(choudian.m_YDesData);
                        List<double[]> lstAverageData = new List<double[]>();
                        lstAverageData.Add(choudian.m_AverageDesData);

                        // ChouDian output passes 0 as the absolute start, and its x values come
                        // from m_XDesData.
                        SaveVertData(lstSrcSignals, nChoudianValue, 0, choudian.m_XDesData, lstyData, lstAverageData, ref rowIndex, ref lstDataRow);
                    }
                }
                else
                {
                    List<double[]> lstyData = new List<double[]>();
                    lstyData.Add(yData);

                    // Plain output passes lStartPoint, the chunk's first absolute position, for
                    // absolute time labels.
                    SaveVertData(lstSrcSignals, (int)lRet, lStartPoint, xData, lstyData, null, ref rowIndex, ref lstDataRow);
                }

                WriteToExcel(ref lstDataRow);
            }
        }

        #endregion

        /// <summary>
        /// Fills dataRow with a table for type 51. The RainFlowCoordData parameter holds two arrays
        /// of bin edges, temp[0] and temp[1]. The sheet gets a header row, then one row per
        /// interval of temp[0], each with a range label and a value for every interval of temp[1].
        /// Returns false when the parameter or the block data is missing, or on any exception,
        /// leaving any rows already built in dataRow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool FatigueRainFlowExcel(Signal signal, int dataCount, int digitalCount, List<double[]> yData, ref List<ExcelRow> dataRow, ref int rowIndex)
        {
            object objValue;
            signal.GetParamValue("RainFlowCoordData", null, out objValue);
            if (objValue == null)
            {
                return false;
            }

            float[] times = null;
            float[] counts = null;

            // Reads block data from position 0 for GetMaxScreenSize samples; times supplies the
            // table values.
            int nSampleCount = signal.GetMaxScreenSize();
            // Reads the counts as one flat array. times is indexed row-major as (meanBin ×
            // rangeBins + rangeBin).
            signal.ReadBlockDataFromFile(0, 0, nSampleCount, ref times, ref counts);
            if (times == null || counts == null)
            {
                return false;
            }

            try
            {
                float[][] temp = (float[][])objValue;//存储雨流计数信息
                // dataRow is cleared, so this table replaces any rows still waiting to be flushed.
                dataRow.Clear();
                dataRow.Add(new ExcelRow());
                ExcelRow row = dataRow[0];
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(51650), ref row);
                AddExcelCell(rowIndex, 2, MultiLanguage.GetText(51651), ref row);
                int j = 3;
                // Header row: two label columns, then a pair of columns per interval of temp[0].
                // With 4 edges, that is 3 pairs, 8 columns in all.
                for (int i = 1; i < temp[0].Length; i++)
                {
                    AddExcelCell(rowIndex, j, MultiLanguage.GetText(51653) + i, ref row);
                    j++;

                    AddExcelCell(rowIndex, j, MultiLanguage.GetText(51652), ref row);
                    j++;

                }
                rowIndex++;


                // One row per interval of temp[0]. The first column numbers the row as rowIndex -
                // 2, and the second shows the interval as lower~upper.
                for (int i = 1; i < temp[0].Length; i++)
                {
                    dataRow.Add(new ExcelRow());
                    row = dataRow[i];
                    j = 1;
                    AddExcelCell(rowIndex, j, (rowIndex - 2).ToString(), ref row);
                    j++;

                    AddExcelCell(rowIndex, j, temp[0][i - 1].ToString() + "~" + temp[0][i].ToString(), ref row);
                    j++;

                    for (int k = 1; k < temp[1].Length; k++)
                    {
                        AddExcelCell(rowIndex, j, temp[1][k - 1].ToString() + "~" + temp[1][k].ToString(), ref row);
                        j++;

                        // Example: with temp[0] holding 4 edges (3 intervals), row i = 2 and
                        // column pair k = 2 read times[(2 - 1) × 3 + 2 - 1] = times[4].
                        AddExcelCell(rowIndex, j, times[(k - 1) * (temp[0].Length - 1) + i - 1].ToString(), ref row);
                        j++;
                    }

                    rowIndex++;
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a table for type 30. dataRow is cleared and given one row per name from
        /// SignalNameList, plus a header row whose columns come from splitting text 2652 at commas.
        /// Values are read from yData[0] in triples: entry i uses buffer[3i], [3i+1] and [3i+2],
        /// rounded to digitalCount. Example: dataCount 9 gives 3 rows. names must hold at least
        /// dataCount / 3 entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillTunnelRows(Signal signal, int dataCount, int digitalCount, List<double[]> yData, ref List<ExcelRow> dataRow, ref int rowIndex)
        {
            object objValue;
            signal.GetParamValue("SignalNameList", null, out objValue);
            string[] names = (string[])objValue;
            dataRow.Clear();
            for (int i = 0; i < names.Length + 1; i++)
            {
                dataRow.Add(new ExcelRow());
            }
            string[] colName = ObdeVio.MultiLanguage.GetText(2652).Split(',');
            ExcelRow firstRow = dataRow[0];
            int j;
            for (j = 0; j < colName.Length; j++)
            {
                AddExcelCell(rowIndex, j + 1, colName[j], ref firstRow);
            }

            rowIndex++;


            double[] buffer = yData[0];
            for (int i = 0; i < dataCount / 3; i++)
            {
                ExcelRow row = dataRow[i + 1];
                AddExcelCell(rowIndex, 1, names[i], ref row);
                AddExcelCell(rowIndex, 2, ObdeVio.ExtFun.Round(buffer[3 * i], digitalCount).ToString(), ref row);
                AddExcelCell(rowIndex, 3, ObdeVio.ExtFun.Round(buffer[3 * i + 1], digitalCount).ToString(), ref row);
                AddExcelCell(rowIndex, 4, ObdeVio.ExtFun.Round(buffer[3 * i + 2], digitalCount).ToString(), ref row);
                rowIndex++;
            }
        }

        /// <summary>
        /// Turns one chunk into horizontal cells and advances columIndex one column per sample. The
        /// time row at rowIndex holds x labels, an optional mark row follows, then one row per
        /// signal, or two with averages. Octave data and types 30, 51 and 15 have their own
        /// layouts, and so does block-serial data. Cells go into the ref buffers only; nothing
        /// reaches the sheet until WriteToExcel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SaveHorzData(List<Signal> signals, int dataCount, long absoluteTimeStartPos, double[] xData, List<double[]> yData, List<double[]> averageData, 
            ref int rowIndex, ref int columIndex, ref ExcelRow timeRow, ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow)
        {
            //粒度保存数据
            int digitalCount = GetDigitalCount();
            int nXDigitalCount = Signal.GetXDigitalCount(signals[0]);
            int nSigType = signals[0].GetSignalType();
            int nTimeType = GetTimeType();
            long lStartTime = signals[0].GetStartSampleTime(m_InstantIndex);
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(nSigType))//倍频程数据是一点一列排列
            {
                // For octave data, columIndex is set to 2 at the start of every call when channel
                // numbers are saved.
                if (m_ExportParam.IsSaveChannelNumber)
                {
                    columIndex = 2;
                }
                for (int i = 0; i < dataCount; i++)
                {
                    int nTempRow = rowIndex;
                    if (m_ExportParam.IsSaveTime)
                    {
                        ExcelCell cell = new ExcelCell();
                        cell.X = nTempRow;
                        nTempRow++;
                        cell.Y = columIndex;
                        // x values within 0.1 of -10000 or -20000 are labelled by
                        // ViewDefine.FormatOctaveString with the WeightType parameter. That
                        // parameter is taken from the signal, or else from m_DataQuery; if neither
                        // supplies it, the cell stays empty.
                        if (Math.Abs(xData[i] + 10000) < 0.1 || Math.Abs(xData[i] + 20000) < 0.1)
                        {
                            cell.Value = "";
                            string paramName = "WeightType";
                            object objWeightType;
                            if (signals[0].GetParamValue(paramName, null, out objWeightType)
                                || (m_DataQuery != null && m_DataQuery.GetParamValue(nSigType, signals[0].GetSerialNumber(), paramName, out objWeightType)))
                            {
                                cell.Value = ViewDefine.FormatOctaveString(xData[i], (int)objWeightType);
                            }

                        }
                        else
                        {
                            cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                        }
                        timeRow.Cells.Add(cell);
                    }

                    for (int j = 0; j < signals.Count; j++)
                    {
                        ExcelCell excel = new ExcelCell();
                        excel.X = nTempRow + j;
                        excel.Y = columIndex;

                        // Type and measure type come from m_Signals[j], using the same index as
                        // the signals argument.
                        Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(),yData[j][i], digitalCount);

                        excel.Value = obj;
                        dataRow[j].Cells.Add(excel);
                    }
                    //每读一遍点写入sheet一行
                    columIndex += 1;
                }
            }
            else
            {
                switch (nSigType)
                {
                    // Types 30 and 51 rebuild dataRow as their own tables and clear the time row,
                    // so no time labels are flushed with them.
                    case 30://自动隧道-隧道指标
                        timeRow.Cells.Clear();
                        FillTunnelRows(signals[0], dataCount, digitalCount, yData, ref dataRow, ref rowIndex);
                        break;
                    case 51://疲劳分析
                        timeRow.Cells.Clear();
                        FatigueRainFlowExcel(signals[0], dataCount, digitalCount, yData, ref dataRow, ref rowIndex);
                        break;
                    case 15://脉冲响应信号
                        // Type 15 labels each column with the span xData[i]-xData[i + 1], so xData
                        // needs dataCount + 1 values.
                        for (int i = 0; i < dataCount; i++)
                        {
                            int nTempRow = rowIndex;
                            string strValue = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount) + "-" + ObdeVio.ExtFun.Round(xData[i + 1], nXDigitalCount);
                            if (m_ExportParam.IsSaveTime)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = nTempRow;
                                nTempRow++;
                                cell.Y = columIndex;
                                cell.Value = strValue;
                                timeRow.Cells.Add(cell);
                            }
                            for (int j = 0; j < signals.Count; j++)
                            {
                                ExcelCell excel = new ExcelCell();
                                excel.X = nTempRow + j;
                                excel.Y = columIndex;
                                //脉冲响应类型+内容
                                Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], digitalCount);
                                excel.Value = obj;
                                dataRow[j].Cells.Add(excel);
                            }
                            columIndex += 1;
                        }
                        break;
                    default:
                        // Block-serial data writes plain rounded x values, with no marks, gaps or
                        // averages, then returns.
                        if (signals[0].IsBlcokSerial())
                        {
                            for (int i = 0; i < dataCount; i++)
                            {
                                int nTempRow = rowIndex;
                                if (m_ExportParam.IsSaveTime)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = nTempRow;
                                    nTempRow++;
                                    cell.Y = columIndex;
                                    cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                                    timeRow.Cells.Add(cell);
                                }
                                for (int j = 0; j < signals.Count; j++)
                                {
                                    ExcelCell excel = new ExcelCell();
                                    excel.X = nTempRow + j;
                                    excel.Y = columIndex;
                                    Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(),yData[j][i], digitalCount);
                                    excel.Value = obj;
                                    dataRow[j].Cells.Add(excel);
                                }
                                columIndex += 1;
                            }
                            return;
                        }

                        string strTimeFormat = GetTimeFormatString(nXDigitalCount);

                        // m_LastTime carries the previous x across calls. On the first call after
                        // m_IsFirst is set, it starts at this chunk's first x, so the first sample
                        // is never treated as a gap.
                        if (m_IsFirst)
                        {
                            m_LastTime = xData[0];
                            m_IsFirst = false;
                        }

                        double samplefreq = signals[0].GetSampleFreq();

                        //添加差行显示--start
                        List<SampleEvent> smpleEventList = new List<SampleEvent>();
                        // Marks come from the active run's sample events, but only when marks are
                        // saved and m_Project is set. Otherwise the list stays empty and every
                        // mark cell is null.
                        if (m_ExportParam.m_IsSaveMark && m_Project != null)
                        {
                            smpleEventList = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
                        }
                        ExcelRow markRow = new ExcelRow();//默认第一行添加一个迹标事件行、时间行下边
                        
                        //添加差行显示--end
                        List<SUPERADD_SAMPLEPOS> lstSuperInfo = signals[0].GetSuperAddInfo();

                        int nValueDigitalCount = 0;
                        Predicate<SampleEvent> match = null;
                        for (int i = 0; i < dataCount; i++)
                        {
                            // A step of at least two sample periods adds one blank column.
                            // Example: at 1000 Hz the threshold is 0.002 s, so x values 0.010 then
                            // 0.013 leave one column empty.
                            if (m_ExportParam.IsTrigExistBlankLine)
                            {
                                double factTime = xData[i] - m_LastTime;
                                if (factTime >= 2 / samplefreq)
                                {
                                    columIndex += 1;
                                }

                                m_LastTime = xData[i];
                            }

                            int nTempRow = rowIndex;

                            if (m_ExportParam.IsSaveTime)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = nTempRow;
                                nTempRow++;
                                cell.Y = columIndex;

                                if (m_ExportParam.IsRelativeTime)
                                {
                                    cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                                }
                                else
                                {
                                    // Absolute time comes from GetValueTime, using the super-add
                                    // info, the start sample time and position
                                    // absoluteTimeStartPos + i, formatted by GetTimeFormatString.
                                    string strValue = signals[0].GetValueTime(lstSuperInfo, lStartTime, xData[i], nTimeType, out nValueDigitalCount, absoluteTimeStartPos + i).ToString(strTimeFormat);
                                    cell.Value = strValue;
                                }
                                timeRow.Cells.Add(cell);
                            }

                            if (m_ExportParam.m_IsSaveMark)
                            {
                                // The mark row's label goes in column 1, only on the first sample
                                // and only when dataRow[0] already holds a channel header cell.
                                if (i == 0 && dataRow[0].Cells.Count>0)//添加差行显示
                                {
                                    ExcelCell excelCell = new ExcelCell();
                                    excelCell.X = nTempRow;
                                    excelCell.Y = 1;
                                    excelCell.Value = ObdeVio.MultiLanguage.GetText(1916);
                                    markRow.Cells.Add(excelCell);
                                }
                                ExcelCell cell = new ExcelCell();
                                cell.X = nTempRow;
                                cell.Y = columIndex;

                                List<SampleEvent> smps = smpleEventList;
                                // The predicate is built once but captures the loop variable i, so
                                // each Find compares event positions with the current x times the
                                // sample rate.
                                if (match == null)
                                {
                                    match = delegate(SampleEvent F)
                                    {
                                        return SignalAttri.IsValueEqual(F.m_nEventPos, xData[i] * samplefreq);
                                    };
                                }

                                SampleEvent FindObject = smps.Find(match);
                                object strValue = null;
                                if (FindObject != null)
                                {
                                    // An event without text gets fallback text 4116.
                                    strValue = string.IsNullOrEmpty(FindObject.m_strEvent) ? MultiLanguage.GetText(4116) : FindObject.m_strEvent;
                                }

                                cell.Value = strValue;

                                markRow.Cells.Add(cell);//添加差行显示
                                nTempRow++;
                            }

                            // With averages (time-serial first signal and averageData present),
                            // signal j uses rows 2j and 2j + 1 below nTempRow.
                            int nCellColumn = 1;
                            if (m_ExportParam.IsOutPutChouDianAve && signals[0].IsTimeSerial() && averageData != null)
                            {
                                nCellColumn = 2;
                            }

                            for (int j = 0; j < signals.Count; j++)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = nTempRow + j * nCellColumn;
                                cell.Y = columIndex;

                                Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], digitalCount);

                                cell.Value = obj;
                                dataRow[j].Cells.Add(cell);

                                if (m_ExportParam.IsOutPutChouDianAve && signals[0].IsTimeSerial() && averageData != null)
                                {
                                    cell = new ExcelCell();
                                    cell.X = nTempRow + 1 + j * nCellColumn;

                                    // The average cell's column is columIndex + 1 when channel
                                    // numbers are saved, and columIndex otherwise.
                                    if (m_ExportParam.IsSaveChannelNumber)
                                    {
                                        cell.Y = columIndex + 1;
                                    }
                                    else
                                    {
                                        cell.Y = columIndex;
                                    }

                                    cell.Value = ObdeVio.ExtFun.Round(averageData[j][i], digitalCount);
                                    averageRow[j].Cells.Add(cell);
                                }

                            }
                            columIndex += 1;
                        }
                        //添加差行显示--start
                        if (markRow.Cells.Count > 0)
                        {
                            // The mark row goes first in dataRow, so WriteToExcel emits it right
                            // after the time row.
                            dataRow.Insert(0, markRow);
                        }
                        //添加差行显示--end
                        break;
                }
            }

        }

        /// <summary>
        /// Vertical counterpart of SaveHorzData: each sample becomes one ExcelRow appended to
        /// dataRow. The row has columns for the mark, the time (one or two columns) and each
        /// signal, plus an average column per signal when averages are present. The default path
        /// calls CheckVertAndChangeToNextSheet after every row. The other layouts advance rowIndex
        /// themselves without a sheet check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SaveVertData(List<Signal> signals, int dataCount, long absoluteTimeStartPos, double[] xData, List<double[]> yData, List<double[]> averageData, ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            //粒度保存数据
            int digitalCount = GetDigitalCount();
            int nXDigitalCount = Signal.GetXDigitalCount(signals[0]);
            int nSigType = signals[0].GetSignalType();
            //根据绝对时间和相对时间转换数据
            int nTimeType = GetTimeType();
            long lStartTime = signals[0].GetStartSampleTime(m_InstantIndex);
            // Octave rows: an optional x label in column 1, with the same sentinel handling as the
            // horizontal path, then one column per signal.
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(nSigType))//倍频程数据是一点一列排列
            {
                for (int i = 0; i < dataCount; i++)
                {
                    ExcelRow row = new ExcelRow();
                    int nTempCol = 1;
                    if (m_ExportParam.IsSaveTime)
                    {
                        ExcelCell cell = new ExcelCell();
                        cell.X = rowIndex;
                        cell.Y = nTempCol;
                        if (Math.Abs(xData[i] + 10000) < 0.1 || Math.Abs(xData[i] + 20000) < 0.1)
                        {
                            cell.Value = "";
                            string paramName = "WeightType";
                            object objWeightType;
                            if (signals[0].GetParamValue(paramName, null, out objWeightType)
                                || (m_DataQuery != null && m_DataQuery.GetParamValue(nSigType, signals[0].GetSerialNumber(), paramName, out objWeightType)))
                            {
                                cell.Value = ViewDefine.FormatOctaveString(xData[i], (int)objWeightType);
                            }

                        }
                        else
                        {
                            cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                        }
                        row.Cells.Add(cell);
                        nTempCol++;
                    }

                    for (int j = 0; j < signals.Count; j++)
                    {
                        ExcelCell excel = new ExcelCell();
                        excel.X = rowIndex;
                        excel.Y = nTempCol;
                        nTempCol++;

                        Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(),yData[j][i], digitalCount);

                        excel.Value = obj;
                        row.Cells.Add(excel);
                    }
                    rowIndex++;
                    dataRow.Add(row);
                }
            }
            else
            {
                switch (nSigType)
                {
                    // Types 30 and 51 rebuild dataRow as their own tables.
                    case 30:
                        FillTunnelRows(signals[0], dataCount, digitalCount, yData, ref dataRow, ref rowIndex);
                        break;
                    case 51:
                        FatigueRainFlowExcel(signals[0], dataCount, digitalCount, yData, ref dataRow, ref rowIndex);
                        break;
                    case 15:
                        for (int i = 0; i < dataCount; i++)
                        {
                            ExcelRow row = new ExcelRow();
                            int nTempCol = 1;
                            string strValue = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount) + "-" + ObdeVio.ExtFun.Round(xData[i + 1], nXDigitalCount);
                            if (m_ExportParam.IsSaveTime)
                            {                                
                                ExcelCell cell = new ExcelCell();
                                cell.X = rowIndex;
                                cell.Y = nTempCol;
                                nTempCol++;
                                cell.Value = strValue;
                                row.Cells.Add(cell);
                            }
                            for (int j = 0; j < signals.Count; j++)
                            {
                                ExcelCell excel = new ExcelCell();
                                excel.X = rowIndex;
                                excel.Y = nTempCol;
                                nTempCol++;
                                Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(),yData[j][i], digitalCount);
                                excel.Value = (obj);
                                row.Cells.Add(excel);
                            }
                            rowIndex++;
                            dataRow.Add(row);
                        }
                        break;
                    default:
                        if (signals[0].IsBlcokSerial())
                        {
                            for (int i = 0; i < dataCount; i++)
                            {
                                ExcelRow row = new ExcelRow();
                                int nTempCol = 1;
                                if (m_ExportParam.IsSaveTime)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = nTempCol;
                                    nTempCol++;
                                    cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                                    row.Cells.Add(cell);
                                }

                                for (int j = 0; j < signals.Count; j++)
                                {
                                    ExcelCell excel = new ExcelCell();
                                    excel.X = rowIndex;
                                    excel.Y = nTempCol;
                                    nTempCol++;
                                    Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], digitalCount);
                                    excel.Value = (obj);
                                    row.Cells.Add(excel);
                                }
                                rowIndex++;
                                dataRow.Add(row);
                            }
                            return;
                        }

                        string strTimeFormat = GetTimeFormatString(nXDigitalCount);

                        // As in SaveHorzData, m_IsFirst makes the first x of this call the gap
                        // baseline.
                        if (m_IsFirst)
                        {
                            m_LastTime = xData[0];
                            m_IsFirst = false;
                        }

                        double samplefreq = signals[0].GetSampleFreq();

                        //添加差行显示--start
                        List<SampleEvent> smpleEventList = new List<SampleEvent>();
                        if (m_ExportParam.m_IsSaveMark && m_Project != null)
                        {
                            smpleEventList = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
                        }

                        //添加差行显示--end
                        List<SUPERADD_SAMPLEPOS> lstSuperInfo = signals[0].GetSuperAddInfo();

                        int nValueDigitalCount = 0;
                        Predicate<SampleEvent> match = null;
                        for (int i = 0; i < dataCount; i++)
                        {
                            ExcelRow dataValueRow = new ExcelRow();
                            if (m_ExportParam.IsTrigExistBlankLine)
                            {
                                double factTime = xData[i] - m_LastTime;
                                if (factTime >= 2 / samplefreq)
                                {
                                    // A gap of two or more sample periods advances rowIndex
                                    // without adding a row, which leaves one blank row, or moves
                                    // to the next sheet once the cap is passed.
                                    CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
                                }

                                m_LastTime = xData[i];
                            }

                            int nTempCol = 1;
                            // In vertical rows the mark column comes first, matching the mark
                            // header column in FillHeaderRowsSet.
                            if (m_ExportParam.m_IsSaveMark)
                            {
                                ExcelCell cell = new ExcelCell();

                                cell.X = rowIndex;
                                cell.Y = nTempCol;
                                nTempCol++;

                                List<SampleEvent> smps = smpleEventList;
                                if (match == null)
                                {
                                    match = delegate(SampleEvent F)
                                    {
                                        return SignalAttri.IsValueEqual(F.m_nEventPos, xData[i] * samplefreq);
                                    };
                                }

                                SampleEvent FindObject = smps.Find(match);
                                object strValue = null;
                                if (FindObject != null)
                                {
                                    // Event text gets a trailing space here; fallback text 4116
                                    // does not.
                                    strValue = string.IsNullOrEmpty(FindObject.m_strEvent) ? MultiLanguage.GetText(4116) : FindObject.m_strEvent + " ";
                                }
                                cell.Value = strValue;
                                dataValueRow.Cells.Add(cell);
                            }

                            if (m_ExportParam.IsSaveTime)
                            {
                                ExcelCell cell = null;
                                //同时显示绝对时间和相对时间
                                if (m_ExportParam.IsShowAllTime)
                                {
                                    // IsShowAllTime writes relative time, then absolute time, in
                                    // two columns; the header in FillHeaderRowsSet advances two
                                    // columns for this.
                                    cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = nTempCol;
                                    nTempCol++;
                                    cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                                    dataValueRow.Cells.Add(cell);

                                    cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = nTempCol;
                                    nTempCol++;

                                    string strValue = signals[0].GetValueTime(lstSuperInfo, lStartTime, xData[i], nTimeType, out nValueDigitalCount, absoluteTimeStartPos + i).ToString(strTimeFormat);
                                    cell.Value = strValue;
                                    
                                }
                                else
                                {
                                    cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = nTempCol;
                                    nTempCol++;
                                    if (m_ExportParam.IsRelativeTime)
                                    {
                                        cell.Value = ObdeVio.ExtFun.Round(xData[i], nXDigitalCount);
                                    }
                                    else
                                    {
                                        string strValue = signals[0].GetValueTime(lstSuperInfo, lStartTime, xData[i], nTimeType, out nValueDigitalCount, absoluteTimeStartPos + i).ToString(strTimeFormat);
                                        cell.Value = strValue;
                                    }
                                }   
                                dataValueRow.Cells.Add(cell);
                            }

                            for (int j = 0; j < signals.Count; j++)
                            {
                                ExcelCell cell = new ExcelCell();
                                
                                cell.X = rowIndex;
                                cell.Y = nTempCol;
                                nTempCol++;

                                Object obj = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], digitalCount);

                                cell.Value = obj;
                                dataValueRow.Cells.Add(cell);

                                // The average column directly follows its signal's value column.
                                if (m_ExportParam.IsOutPutChouDianAve && signals[0].IsTimeSerial() && averageData != null)
                                {
                                    cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = nTempCol;
                                    nTempCol++;

                                    cell.Value = ObdeVio.ExtFun.Round(averageData[j][i], digitalCount);
                                    dataValueRow.Cells.Add(cell);
                                }

                            }
                            dataRow.Add(dataValueRow);
                            // The row is added before the check, so the row whose index passes the
                            // cap is still written on the current sheet before the switch.
                            CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Writes all non-empty rows of dataRow to the current sheet as one set, then replaces
        /// dataRow with an empty list. When no row has cells, nothing is written and dataRow keeps
        /// its rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            bool bResult = false;
            ExcelRowsSet rowsSet = new ExcelRowsSet();

            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    bResult = true;
                    rowsSet.Add(dataRow[i]);
                }
            }

            if (bResult)
            {
                m_Excel.AddRow(rowsSet);
                dataRow = new List<ExcelRow>();
            }

            return;
        }

        /// <summary>
        /// Writes the time row, then each signal's data row followed by its average row, skipping
        /// empty rows. After a write, all three buffers are replaced with empty rows. dataRow and
        /// averageRow each get as many rows as dataRow had, so indexes like dataRow[j] stay valid
        /// for the next chunk. With nothing to write, the buffers are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void WriteToExcel(ref ExcelRow timeRow, ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow)
        {
            bool bResult = false;
            ExcelRowsSet rowsSet = new ExcelRowsSet();

            if (timeRow.Cells.Count > 0)
            {
                bResult = true;
                rowsSet.Add(timeRow);
            }

            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    bResult = true;
                    rowsSet.Add(dataRow[i]);
                }

                // averageRow can be shorter than dataRow, for example after a mark row is
                // inserted; the length check keeps the index in range.
                if (averageRow.Count > i && averageRow[i].Cells.Count > 0)
                {
                    bResult = true;
                    rowsSet.Add(averageRow[i]);
                }
            }

            if (!bResult)
            {
                return;
            }

            m_Excel.AddRow(rowsSet);

            timeRow = new ExcelRow();
            int nRowCount = dataRow.Count;
            dataRow = new List<ExcelRow>();
            averageRow = new List<ExcelRow>();
            for (int i = 0; i < nRowCount; i++)
            {
                dataRow.Add(new ExcelRow());
                averageRow.Add(new ExcelRow());
            }

            return;
        }

        /// <summary>
        /// Horizontal sheet switch. Once columIndex exceeds HORIZ_MAX_COUNT, it flushes the
        /// buffers, selects the sheet after PageIndex and resets row and column to 1. Otherwise it
        /// moves one column to the right.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CheckAndChangeToNextSheet(ref int rowIndex, ref int columIndex, ref ExcelRow timeRow, ref List<ExcelRow> dataRow, ref List<ExcelRow> averageRow)
        {
            if (columIndex > HORIZ_MAX_COUNT)
            {
                WriteToExcel(ref timeRow, ref dataRow, ref averageRow);
                m_Excel.SetSheetIndex(m_Excel.PageIndex + 1, null);

                rowIndex = 1;
                columIndex = 1;
            }
            else
            {
                columIndex++;
            }
        }

        /// <summary>
        /// Advances rowIndex after a vertical row. Once rowIndex exceeds ROW_MAX_COUNT, it flushes
        /// dataRow, selects the sheet after PageIndex and restarts at row 1. Rows 1 through
        /// 1,048,576 are therefore filled before the switch. The new sheet gets no header rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CheckVertAndChangeToNextSheet(ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            int currentSheetIndex = 1;

            if (rowIndex > ROW_MAX_COUNT)
            {
                // The stopwatch timings of the flush and the sheet switch only go to the console;
                // they do not affect the export.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                WriteToExcel(ref dataRow);
                sw.Stop();

                object[] debug = new object[4];
                debug[0] = "WriteToExcel ";
                debug[1] = dataRow.Count;
                debug[2] = " Time: ";
                debug[3] = sw.ElapsedMilliseconds.ToString();
                Console.WriteLine(string.Concat(debug));

                sw.Restart();
                currentSheetIndex = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(currentSheetIndex, null);
                sw.Stop();

                debug = new object[4];
                debug[0] = "SetSheetIndex ";
                debug[1] = dataRow.Count;
                debug[2] = " Time: ";
                debug[3] = sw.ElapsedMilliseconds.ToString();
                Console.WriteLine(string.Concat(debug));

                rowIndex = 1;
            }
            else
            {
                rowIndex++;
            }
        }

        /// <summary>
        /// Returns the signal's start position and sample count for the export range, plus how to
        /// split the read. Signals that are neither time-serial nor statistics-serial are read in
        /// one pass. For the rest, the chunk is DataCountEachTime / signal count in one-workbook
        /// mode without ChouDian, and 1,048,576 otherwise, never less than 1024. readTimes is count
        /// / chunk + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CalPerChRead(Signal signal, out long dataStartPos, out long dataCount, out int readTimes, out long perEachTime)
        {
            dataCount = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            dataStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
            readTimes = 1;
            perEachTime = dataCount;

            //非时间序列和统计序列一次读完
            if (!signal.IsTimeSerial() && !signal.IsStatSerial())
            {
                return;
            }

            if (m_ExportParam.IsSaveInOneFile && !m_ExportParam.IsChouDian)
            {
                //单文档情况下，按通道数均分每次读取的点数
                perEachTime = DataCountEachTime / m_Signals.Count;
            }
            else
            {
                perEachTime = 1048576;
            }

            if (perEachTime < 1024)
            {
                perEachTime = 1024;
            }

            // Example: 3,000,001 samples in chunks of 1,048,576 give 3000001 / 1048576 = 2, plus
            // 1, so 3 reads, the last of 902,849 samples. With 8 signals sharing one workbook,
            // each chunk is one eighth of DataCountEachTime, raised to 1024 if smaller.
            readTimes = (int)(dataCount / perEachTime + 1);
        }

        /// <summary>
        /// 输出CAN导出的excl文件  一个CAN信号一个sheet
        /// </summary>
        /// <param name="signals"></param>
        /// <returns>成功返回 0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int CreateCANExcl(List<Signal> signals)
        {
            // Writes the signals, grouped by StrMessageName, into one workbook at m_FileName, one
            // sheet per group. Each group is read in chunks sized from its first signal, written
            // vertically by SaveVertData and flushed; row counts are clamped so rows stop at
            // ROW_MAX_COUNT. Returns 4 on cancel, otherwise 0. The workbook stays open for
            // Output's final Close unless no source data is requested.
            int nOutputSuccessful = 0;
            //CAN总线
            List<string> signalName = new List<string>(); //查重列表
            List<List<Signal>> canGroup = new List<List<Signal>>();
            //将CAN按messageid分组

            for (int i = 0; i < signals.Count; i++)
            {
                // The first pass collects distinct message names in first-seen order, with one
                // empty group per name. Example: A(m1), B(m2), C(m1) give names m1, m2 and groups
                // [A, C], [B].
                string curStr = signals[i].StrMessageName();
                if (signalName.Contains(curStr))
                {
                    //包含就不添加了
                    continue;
                }
                else
                {
                    signalName.Add(curStr);
                    canGroup.Add(new List<Signal>());
                }
            }

            // The second pass puts each signal into the group whose name matches, keeping the
            // original signal order within each group.
            for (int canIdx = 0; canIdx < signals.Count; canIdx++)
            {
                string curStr = signals[canIdx].StrMessageName();
                for (int i = 0; i < signalName.Count; i++)
                {
                    if (signalName[i].Equals(curStr))
                    {
                        canGroup[i].Add(signals[canIdx]);
                        break;
                    }
                }
            }
            m_Excel = new OpenXmlExcel();
            // This overload takes the list of names, giving one sheet per group in the same order
            // as canGroup.
            m_Excel.CreateExcel(m_FileName, signalName);
            int sheetcount = 1;

            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                m_Excel.Close();
                return nOutputSuccessful;
            }

            foreach (var canList in canGroup)
            {
                // Sheets are selected by position, starting at 1, in group order.
                m_Excel.SetSheetIndex(sheetcount, null);
                CalPerChRead(canList[0], out long lStartPos, out long lCount, out int nTimes,
                    out long lEachCount);
                int nRowIndex = 1;
                //首先将头转成行并填入excel中
                ExcelRowsSet excelRowSet = FillHeaderRowsSet(canList, m_InstantIndex, ref nRowIndex);
                m_Excel.AddRow(excelRowSet);
                List<ExcelRow> lstDataRow = new List<ExcelRow>();
                //循环已采集对应的次数
                for (int iTimes = 1; iTimes <= nTimes; iTimes++)
                {
                    if (m_IsExportCanceled)
                    {
                        nOutputSuccessful = 4;
                        break;
                    }

                    //末个读数可能不够一次，应单独读取

                    long lPerCount = 0;
                    // There is no IsTimeSerial check here: the remainder rule applies to every
                    // group, and a remainder of 0 is replaced by a full chunk.
                    if (iTimes == nTimes)
                    {
                        lPerCount = lCount % lEachCount;
                        if (lPerCount == 0)
                        {
                            lPerCount = lEachCount;
                        }
                    }
                    else
                    {
                        lPerCount = lEachCount;
                    }


                    List<double[]> yDataList = new List<double[]>();
                    List<double[]> yAverageDataList = new List<double[]>();
                    long lStartPoint = lStartPos;
                    long lRet = 0;
                    // Every signal in the group reads the same positions, converted to times with
                    // its own sample rate.
                    for (int i = 0; i < canList.Count; i++)
                    {
                        double dEndTime = (lStartPos + lPerCount) / canList[i].GetSampleFreq();
                        double dStartTime = (lStartPos) / canList[i].GetSampleFreq();

                        double[] yData = null;
                        double[] yAverageData = null;
                        lRet = GetExportDataEx(canList[i], m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lStartPos, lPerCount, out yData, out yAverageData);

                        if (lRet == 0 || yData.Length == 0)
                        {
                            //表示读到了block末尾
                            yDataList.Add(new double[0]);
                            yAverageDataList.Add(new double[0]);
                        }
                        else
                        {
                            yDataList.Add(yData);
                            yAverageDataList.Add(yAverageData);
                        }
                    }
                    lStartPos += lPerCount;

                    // The shortest array across the group's signals sets the row count for this
                    // chunk.
                    int nLog = yDataList[0].Length;
                    for (int i = 0; i < yDataList.Count; i++)
                    {
                        if (yDataList[i].Length < nLog)
                        {
                            nLog = yDataList[i].Length;
                        }
                    }

                    if (nLog != 0)
                    {
                        // Example: at row 1,048,000 with 2000 values, the count drops to 1048575 -
                        // 1048000 = 575. After those rows nRowIndex is 1,048,575, and the group
                        // stops.
                        if (nRowIndex + nLog > ROW_MAX_COUNT)
                        {
                            nLog = ROW_MAX_COUNT - nRowIndex; //确保超出行数上限时直接跳出
                        }

                        DisplayProcessBar((iTimes - 1) * 100 / nTimes, MultiLanguage.GetText(4086));
                        SaveVertData(canList, nLog, lStartPoint, yAverageDataList[0], yDataList, null, ref nRowIndex, ref lstDataRow);
                        WriteToExcel(ref lstDataRow);
                        // Reaching the row cap ends this group's reads; the next group goes to the
                        // next sheet.
                        if (nRowIndex >= ROW_MAX_COUNT) break;
                    }
                }

                sheetcount++;
            }

            return nOutputSuccessful;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OutCDInOneFileSignal(List<Signal> signallist)
        {
            // Writes all signals in ChouDian mode into the one workbook Output has opened,
            // horizontally or vertically. For each data sheet it fills the headers and reads up to
            // 16,382 × ChouDianCount raw samples per signal from a shared position. Each signal is
            // reduced with Choudian.Deal, and the reduced arrays are written with the last x
            // array. The workbook is closed at the end, unless the method returns early because no
            // source data is requested.
            ExcelRow TimeRow = new ExcelRow();
            List<ExcelRow> lstDataRow = new List<ExcelRow>();
            List<ExcelRow> lstAverageRow = new List<ExcelRow>();

            //第一步：确认生成对应的Sheet数

            int nSheetCount = CalChouDianSheetCount(m_Signals[0]);

            List<double[]> lstDatas = new List<double[]>();
            List<double[]> lstAverageDatas = new List<double[]>();

            double[] dTimes = null;

            int nTotalCount = 0;

            Choudian choudian = new Choudian();
            choudian.SetChoudianCount(m_ExportParam.ChouDianCount, m_ExportParam.IsOutPutChouDianAve);

            // A sample count from m_StartTime. Later sheets compare it with the count already
            // read.
            long lEndPos = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            // Positions come from the first signal's sample rate; each signal's time window is
            // then derived with its own rate.
            long lStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
            long lFirstPos = lStartPos;

            //第二步：遍历并保存数据至Sheet
            for (int z = 1; z < nSheetCount - 1; z++)
            {
                // nSheetCount comes from the first signal, and sheets 1 to nSheetCount - 2 are
                // filled. The per-sheet value lists are cleared at the top of each pass.
                m_Excel.SetSheetIndex(z, null);
                int lActualAmount = 0;
                lstDatas.Clear();
                lstAverageDatas.Clear();

                int nRowValue = 1;
                int nColValue = 1;

                if (m_ExportParam.m_IsHorizionExport)
                {
                    if (z == 1)
                    {
                        FillHorFirstPageHeader(ref lstDataRow, ref lstAverageRow, ref TimeRow, ref nRowValue);
                        if (!m_ExportParam.m_IsOutPutSourceData)
                        {
                            return;
                        }
                        // Example: with ChouDianCount 5 and 100,000 samples, the cap is 81,910, so
                        // sheet 1 reads 81,910 and sheet 2 reads 18,090.
                        if (lEndPos > 16382 * m_ExportParam.ChouDianCount)
                        {
                            lActualAmount = 16382 * m_ExportParam.ChouDianCount;
                        }
                        else
                        {
                            lActualAmount = (int)lEndPos;
                        }
                    }
                    else
                    {
                        //头部保存信息
                        FillHorSignalInfo(ref lstDataRow, ref lstAverageRow, ref TimeRow, ref nRowValue);
                        if (lEndPos - (lStartPos - lFirstPos) > 16382 * m_ExportParam.ChouDianCount)
                        {
                            lActualAmount = 16382 * m_ExportParam.ChouDianCount;
                        }
                        else
                        {
                            lActualAmount = (int)(lEndPos - (lStartPos - lFirstPos));
                        }
                    }
                    if (m_ExportParam.IsSaveChannelNumber)
                    {
                        nColValue = 2;
                    }
                }
                else
                {
                    //纵向输出
                    //头部保存信息
                    if (z == 1)
                    {
                        FillVerFirstPageHeader(ref lstDataRow, ref lstAverageRow, ref TimeRow, ref nRowValue);
                        if (!m_ExportParam.m_IsOutPutSourceData)
                        {
                            return;
                        }
                        if (lEndPos > 16382 * m_ExportParam.ChouDianCount)
                        {
                            lActualAmount = 16382 * m_ExportParam.ChouDianCount;
                        }
                        else
                        {
                            lActualAmount = (int)lEndPos;
                        }
                    }
                    else
                    {
                        FillVerSignalInfo(ref lstDataRow, ref lstAverageRow, ref TimeRow, ref nRowValue);
                        if (lEndPos - (lStartPos - lFirstPos) > 16382 * m_ExportParam.ChouDianCount)
                        {
                            lActualAmount = 16382 * m_ExportParam.ChouDianCount;
                        }
                        else
                        {
                            lActualAmount = (int)(lEndPos - (lStartPos - lFirstPos));
                        }
                    }
                }

                foreach (Signal sign in signallist)
                {
                    // Fresh y and average arrays, sized from the current x array, are assigned
                    // before each signal's Deal.
                    choudian.m_YDesData = new double[choudian.m_XDesData.Count()];
                    choudian.m_AverageDesData = new double[choudian.m_XDesData.Count()];
                    double dEndTime = (lStartPos + lActualAmount) / sign.GetSampleFreq();
                    double dStartTime = (lStartPos + 0) / sign.GetSampleFreq();
                    double[] dAmplitudes = null;
                    double[] dAverages = null;
                    if (m_IsExportCanceled)
                    {
                        break;
                    }
                    long lRet = GetExportDataEx(sign, m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, lStartPos,
                        lActualAmount, out dAmplitudes, out dAverages);
                    if (lRet != 0)
                    {
                        if (dAmplitudes.Length != 0)
                        {
                            // nTotalCount and dTimes end up from the last signal that returned
                            // data, and that count is used for every signal when writing.
                            nTotalCount = choudian.Deal((int)lRet, dAmplitudes, dAverages);
                            if (nTotalCount > 0)
                            {
                                lstDatas.Add(choudian.m_YDesData);
                                lstAverageDatas.Add(choudian.m_AverageDesData);
                            }
                            dTimes = choudian.m_XDesData;
                        }
                    }
                }

                // The shared position advances once per sheet for all signals, by the requested
                // amount.
                lStartPos += lActualAmount;

                if (m_ExportParam.m_IsHorizionExport)
                {
                    // The data lists are cleared at the start of each sheet, so they hold this
                    // sheet's values only.
                    SaveHorzData(signallist, nTotalCount, 0, dTimes, lstDatas,
                        lstAverageDatas, ref nRowValue, ref nColValue, ref TimeRow, ref lstDataRow, ref lstAverageRow);
                    WriteToExcel(ref TimeRow, ref lstDataRow, ref lstAverageRow);
                }
                else
                {
                    SaveVertData(signallist, nTotalCount, 0, dTimes, lstDatas, lstAverageDatas, ref nRowValue,
                        ref lstDataRow);
                    WriteToExcel(ref lstDataRow);
                }

            }
            m_Excel.Close();
        }

        #region "文本导出"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FileSaveAs_XLSX()
        {
            // Entry point for .xlsx: delegates to Output and returns its status.
            return Output();
        }

        #endregion

        #region"表头输出"
        /// <summary>
        /// Appends one string cell to excelRow, with X as the row and Y as the column.
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, string val, ref ExcelRow excelRow)
        {
            ExcelCell cell = new ExcelCell();
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }

        /// <summary>
        /// 返回表头数据行
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private ExcelRowsSet FillHeaderRowsSet(List<Signal> lstSignal, int nInstantIndex, ref int rowIndex)
        {
            // Builds the header block from the first signal in lstSignal and returns it as a row
            // set, advancing rowIndex once per row added. The rows are sample date, sample rate,
            // channel-name row, detail row, then statistics rows. Columns line up with the data
            // writers, including an empty spacer column per signal when ChouDian averages are
            // output. A null or empty list gives an empty set and leaves rowIndex unchanged.
            string strAveHeader = string.Empty;
            string strTimeHeader = string.Empty;

            ExcelRowsSet firstRowSet = new ExcelRowsSet();

            if (lstSignal == null || lstSignal.Count == 0)
            {
                return firstRowSet;
            }

            bool bTime = m_ExportParam.IsSaveTime;
            Signal signalOne = lstSignal[0];

            ExcelRow excelRow = null;
            if (m_ExportParam.IsSaveSampleDate)
            {
                excelRow = new ExcelRow();
                // The start sample time is decoded with DateTime.FromBinary and written as
                // yyyy-MM-dd HH:mm:ss after text 4033.
                DateTime timeStart = DateTime.FromBinary(signalOne.GetStartSampleTime(nInstantIndex));
                AddExcelCell(rowIndex, 1, string.Format("{0}:{1}", MultiLanguage.GetText(4033), timeStart.ToString("yyyy-MM-dd HH:mm:ss")), ref excelRow);
                firstRowSet.Add(excelRow);
                rowIndex++;
            }
            if (m_ExportParam.IsSaveSampleFreq)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, string.Format("{0}:{1}Hz", MultiLanguage.GetText(4034), signalOne.GetSampleFreq()), ref excelRow);
                firstRowSet.Add(excelRow);
                rowIndex++;
            }

            bool bChouDian = IsChouDian(signalOne);
            if (m_ExportParam.IsSaveChannelNumber)
            {
                bool bOutputChn = false;

                excelRow = new ExcelRow();
                string strHeader = "";

                int nColumnIndex = 1;
                // Horizontal headers leave column 1 empty here; the per-row labels come from
                // FillHorFirstPageHeader. This cell alone does not mark the row for output.
                if (m_ExportParam.m_IsHorizionExport)
                {
                    strHeader = "";
                    AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                    nColumnIndex++;
                }
                else
                {
                    if (m_ExportParam.m_IsSaveMark)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, MultiLanguage.GetText(1916), ref excelRow);
                        nColumnIndex++;
                    }

                    // Vertical: an optional mark column, then either the type 30 name column or
                    // the time column, which takes two columns when IsShowAllTime is set.
                    if (signalOne.GetSignalType() == 30)
                    {
                        bOutputChn = true;
                        strHeader = MultiLanguage.GetText(4038);
                        AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                        nColumnIndex++;
                    }
                    else if (bTime)
                    {
                        if (m_ExportParam.IsShowAllTime)
                        {
                            bOutputChn = true;
                            strHeader = GetTimeHeader(signalOne, nInstantIndex);
                            AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                            nColumnIndex += 2;
                        }
                        else
						{
                            bOutputChn = true;
                            strHeader = GetTimeHeader(signalOne, nInstantIndex);
                            AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                            nColumnIndex++;
                        }
                    }
                }

                bool bStatValueExport = IsExistStatValueExport();

                // Signal header cells follow only in vertical mode or when IsExistStatValueExport
                // is true. One workbook lists every signal; one file per signal lists the first
                // signal and then an empty cell.
                if (m_ExportParam.IsSaveInOneFile)
                {
                    if (!m_ExportParam.m_IsHorizionExport || bStatValueExport)
                    {
                        bOutputChn = true;
                        foreach (var sig in lstSignal)
                        {
                            strHeader = GetSignalHeader(sig);
                            AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                            nColumnIndex++;

                            if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                            {
                                strHeader = string.Empty;
                                AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                                nColumnIndex++;
                            }
                        }
                    }
                }
                else
                {
                    if (!m_ExportParam.m_IsHorizionExport || bStatValueExport)
                    {
                        bOutputChn = true;
                        strHeader = GetSignalHeader(signalOne);
                        AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                        nColumnIndex++;
                        strHeader = string.Empty;
                        AddExcelCell(rowIndex, nColumnIndex, strHeader, ref excelRow);
                    }
                }

                // The channel row is added only if some cell set bOutputChn, so a horizontal row
                // holding just the empty cell is dropped.
                if (bOutputChn)
                {
                    firstRowSet.Add(excelRow);
                    rowIndex++;
                }
            }

            // Detail row: label 4036 in column 1 and each signal's description from column 2, with
            // the same spacer columns as above.
            if (m_ExportParam.IsSaveDetail)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4036), ref excelRow);
                if (m_ExportParam.IsSaveInOneFile)
                {
                    int nColumnIndex = 2;
                    foreach (var sig in lstSignal)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, GetDesc(sig), ref excelRow);
                        nColumnIndex++;

                        if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                        {
                            strAveHeader = string.Empty;
                            AddExcelCell(rowIndex, nColumnIndex, strAveHeader, ref excelRow);
                            nColumnIndex++;
                        }
                    }
                }
                else
                {
                    AddExcelCell(rowIndex, 2, GetDesc(signalOne), ref excelRow);
                    strAveHeader = string.Empty;
                    AddExcelCell(rowIndex, 3, strAveHeader, ref excelRow);
                }

                firstRowSet.Add(excelRow);
                rowIndex++;
            }

            //是否保存统计信号（如maxvalue,peak等）
            FillStatRowsSet(ref firstRowSet, lstSignal, ref rowIndex);
            return firstRowSet;
        }

        /// <summary>
        /// Adds one row per selected statistic, with one column per signal from column 2. Each
        /// signal is read in passes sized by GetInfo. Maximum and minimum are tracked together with
        /// their x positions, and each pass's length and average are kept for GetStatValue, which
        /// fills in the remaining values. Returns at once when no statistic is selected.
        /// </summary>
        private void FillStatRowsSet(ref ExcelRowsSet lstRow, List<Signal> lstSignal, ref int rowIndex)
        {
            if (!m_ExportParam.IsSaveMaxValue && !m_ExportParam.IsSaveMinValue && !m_ExportParam.IsSavePingJun
                && !m_ExportParam.IsSaveBiaoZhun && !m_ExportParam.IsSaveJunFang && !m_ExportParam.IsSaveFengFeng
                && !m_ExportParam.IsSavePianDu && !m_ExportParam.IsSaveFengDu)
            {
                return;
            }

            Signal signal = lstSignal[0];

            bool bChouDian = IsChouDian(signal);
            // This count truncates instead of taking the ceiling used elsewhere. Example: 1000 Hz
            // over 2.0005 s gives 2000 + 1 = 2001 here, but 2001 + 1 = 2002 in CalPerChRead.
            long lDataCount = (long)(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;

            int nCalcTimes = 1;   //当前信号计算次数
            int nCalcCount = 1024;//当前信号每次计算的点数
            GetInfo(signal, lstSignal.Count, lDataCount, out nCalcTimes, out nCalcCount);

            List<StatPosition> lstStatPosition = new List<StatPosition>();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal sig = lstSignal[i];
                KeyValueList dValues = new KeyValueList();
                StatPosition statPosInfo = new StatPosition();

                long nStartPos = (long)(sig.GetSampleFreq() * m_StartTime);
                for (int j = 1; j <= nCalcTimes; j++)
                {
                    DisplayProcessBar((int)(((j - 1) / (float)nCalcTimes) * 100), string.Format(MultiLanguage.GetText(4111), sig.GetName()));
                    int nAmount;
                    if (j == nCalcTimes)
                    {
                        // The last pass takes lDataCount % nCalcCount. Example: if GetInfo gives 5
                        // passes of 1024 for 5000 samples, the last pass reads 5000 % 1024 = 904,
                        // for 5000 in total.
                        nAmount = (int)(lDataCount % nCalcCount);
                    }
                    else
                    {
                        nAmount = nCalcCount;
                    }

                    double dEndTime = (nStartPos + nAmount) / signal.GetSampleFreq();
                    double dStartTime = (nStartPos) / signal.GetSampleFreq();

                    double[] dValue = null;
                    double[] xValue = null;
                    long lRet = GetExportDataEx(sig, m_InstantIndex, m_YellowLinePos, dStartTime, dEndTime, nStartPos, nAmount, out dValue, out xValue);
                    if (lRet != 0)
                    {
                        if (dValue.Length != 0)
                        {
                            if (m_ExportParam.IsSaveMaxValue)
                            {
                                for (int n = 0; n < dValue.Length; n++)
                                {
                                    double dFirstValue = dValue[n];
                                    // The first value of the first pass seeds the maximum; after
                                    // that, only larger values replace it, together with their x.
                                    if (j == 1 && n == 0)   //第一个文件，首个数据
                                    {
                                        if (xValue.Length > n)
                                        {
                                            statPosInfo.MaxValue.X = xValue[n];
                                        }

                                        statPosInfo.MaxValue.Y = dFirstValue;
                                    }
                                    else
                                    {
                                        if (dFirstValue > statPosInfo.MaxValue.Y)
                                        {
                                            if (xValue.Length > n)
                                            {
                                                statPosInfo.MaxValue.X = xValue[n];
                                            }
                                            statPosInfo.MaxValue.Y = dFirstValue;
                                        }
                                    }
                                }
                            }
                            if (m_ExportParam.IsSaveMinValue)
                            {
                                for (int n = 0; n < dValue.Length; n++)
                                {
                                    double dFirstValue = dValue[n];
                                    if (j == 1 && n == 0)   //第一个文件，首个数据
                                    {
                                        if (xValue.Length > n)
                                        {
                                            statPosInfo.MinValue.X = xValue[n];
                                        }

                                        statPosInfo.MinValue.Y = dFirstValue;
                                    }
                                    else
                                    {
                                        if (dFirstValue < statPosInfo.MinValue.Y)
                                        {
                                            if (xValue.Length > n)
                                            {
                                                statPosInfo.MinValue.X = xValue[n];
                                            }
                                            statPosInfo.MinValue.Y = dFirstValue;
                                        }
                                    }
                                }
                            }

                            // Each pass stores its length as the key and its average as a string
                            // value, for GetStatValue to combine.
                            KeyValue dicKeyValue = new KeyValue();
                            dicKeyValue.Key = nAmount.ToString();
                            dicKeyValue.Value = dValue.Average().ToString();
                            dValues.Add(dicKeyValue);

                            dValue = null;
                            xValue = null;
                            // nStartPos moves on only when a read returns data, so after an empty
                            // pass the next pass starts from the same position.
                            nStartPos += nAmount;
                        }
                    }
                }

                GetStatValue(ref statPosInfo, sig, dValues, nCalcTimes, lDataCount, nCalcCount);
                lstStatPosition.Add(statPosInfo);
            }

            ExcelRow averageRow = null;
            if (m_ExportParam.IsSaveMaxValue)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(626), ref averageRow);

                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    Signal sig = lstSignal[i];

                    AddExcelCell(rowIndex, nColumnIndex, GetMaxMinOutPutString(sig, stat.MaxValue.X, stat.MaxValue.Y), ref averageRow);
                    nColumnIndex++;
                    // Spacer cells keep the statistics columns aligned with the signal columns
                    // when averages are shown.
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, string.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            if (m_ExportParam.IsSaveMinValue)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(625), ref averageRow);

                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    Signal sig = lstSignal[i];

                    AddExcelCell(rowIndex, nColumnIndex, GetMaxMinOutPutString(sig, stat.MinValue.X, stat.MinValue.Y), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, string.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            // The remaining statistics are rounded to GetDigitalCount digits.
            int nDigitalCount = GetDigitalCount();
            if (m_ExportParam.IsSavePingJun)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4081), ref averageRow);
                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    AddExcelCell(rowIndex, nColumnIndex, ObdeVio.ExtFun.Round(stat.PingJunValue, nDigitalCount).ToString(), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, String.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            if (m_ExportParam.IsSaveBiaoZhun)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4082), ref averageRow);
                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    AddExcelCell(rowIndex, nColumnIndex, ObdeVio.ExtFun.Round(stat.BiaoZhunValue, nDigitalCount).ToString(), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, String.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            if (m_ExportParam.IsSaveJunFang)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(10404), ref averageRow);
                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    AddExcelCell(rowIndex, nColumnIndex, ObdeVio.ExtFun.Round(stat.JunFangValue, nDigitalCount).ToString(), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, String.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            if (m_ExportParam.IsSaveFengFeng)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4083), ref averageRow);
                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    AddExcelCell(rowIndex, nColumnIndex, ObdeVio.ExtFun.Round(stat.FengFengValue, nDigitalCount).ToString(), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, String.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            if (m_ExportParam.IsSavePianDu)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4084), ref averageRow);
                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    AddExcelCell(rowIndex, nColumnIndex, ObdeVio.ExtFun.Round(stat.PianDuValue, nDigitalCount).ToString(), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, String.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }

            if (m_ExportParam.IsSaveFengDu)
            {
                averageRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4085), ref averageRow);
                int nColumnIndex = 2;
                for (int i = 0; i < lstStatPosition.Count; i++)
                {
                    StatPosition stat = lstStatPosition[i];
                    AddExcelCell(rowIndex, nColumnIndex, ObdeVio.ExtFun.Round(stat.FengDuValue, nDigitalCount).ToString(), ref averageRow);
                    nColumnIndex++;
                    if (bChouDian && m_ExportParam.IsOutPutChouDianAve)
                    {
                        AddExcelCell(rowIndex, nColumnIndex, String.Empty, ref averageRow);
                        nColumnIndex++;
                    }
                }

                rowIndex++;
                lstRow.Add(averageRow);
            }
        }

        #endregion

        /// <summary>
        /// Overrides the base save hook and runs the spreadsheet export.
        /// </summary>
        protected override int SaveData(ViewControl.CommonControl baseControl)
        {
            return FileSaveAsExcel();
        }

        protected override bool InitParam()
        {
            if (!base.InitParam())
            {
                return false;
            }

            // Succeeds only when the base setup succeeds and MSOffice.Util reports Excel
            // installed.
            return MSOffice.Util.OfficeInstalled("Excel", false);
        }

        private int FileSaveAsExcel()
        {
            // Peak and valley lists are written first, when enabled, whatever the chosen format.
            SaveValleyList();
            
            //析出文件扩展名
            if (String.Compare(m_FileExt, ".xlsx", true) == 0)
            {
                //采用 openxml 方式导出
                return FileSaveAs_XLSX();
            }

            // Every extension other than .xlsx (compared without regard to case) takes the text
            // route.
            return FileSaveAs_XlS_CSV();
        }

        /// <summary>
        /// 选择Excel导出格式导出数据文件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FileSaveAs_XlS_CSV()
        {
            // Text route for formats other than .xlsx. It exports text through FileSaveAsText
            // under a .txt name, then renames the files to .csv or converts them with
            // DataExport.TextSaveAsExcel. m_FileExt and m_FileName are switched to .txt for the
            // text export and switched back afterwards. CSV output sets comma formats and a comma
            // separator before the text export.
            int nOutputSuccessful = 0;

            string strFileExt = m_FileExt;

            //先导出为文本文件，再转存到指定格式的文档中
            m_FileExt = ".txt";
            // Replace swaps every occurrence of the extension text in the path; for example,
            // out.xls becomes out.txt.
            m_FileName = m_FileName.Replace(strFileExt, m_FileExt);

            bool bCsv = false;
            if (String.Compare(strFileExt, ".csv", true) == 0)
            {
                bCsv = true;
                m_Fmt = "{0},";
                m_Fmt2 = "{0},";
                m_Separator = ",";
            }

            ObdeVio.StrList lstFile = new ObdeVio.StrList();
            // A non-zero status from the text export is returned at once, with m_FileExt and
            // m_FileName still set to .txt.
            nOutputSuccessful = FileSaveAsText(lstFile);
            CloseProcessBar();
            if (nOutputSuccessful != 0)
            {
                return nOutputSuccessful;
            }

            List<int> lstParam = new List<int>();
            lstParam.Add(1);
            // In one-workbook mode the first listed text file is the source. lstParam, holding the
            // single value 1, is passed unchanged to every conversion.
            string strTextFile = lstFile[0];

            m_FileName = m_FileName.Replace(m_FileExt, strFileExt);
            m_FileExt = strFileExt;
            StartProcessBar();

            try
            {
                if (m_ExportParam.IsSaveInOneFile)
                {
                    if (bCsv)
                    {
                        // CSV needs no conversion: the text file is moved onto m_FileName,
                        // replacing any existing file there.
                        FileInfo fileInfo = new FileInfo(strTextFile);
                        if (fileInfo.Exists)
                        {
                            if (File.Exists(m_FileName))
                            {
                                File.Delete(m_FileName);
                            }
                            fileInfo.MoveTo(m_FileName);
                        }
                    }
                    else
                    {
                        DisplayProcessBar(0, string.Format(MultiLanguage.GetText(4109), ""));
                        //调用Excel应用程序
                        DataExport.TextSaveAsExcel(strTextFile, m_FileName, lstParam);
                    }
                }
                else if (bCsv)
                {
                    for (int i = 0; i < lstFile.Count; i++)
                    {
                        if (m_IsExportCanceled)
                        {
                            break;
                        }

                        string srcFileName = lstFile[i];
                        // In per-file mode m_FileName is a folder: each text file keeps its base
                        // name there and takes the target extension.
                        string destName = Path.Combine(m_FileName, Path.GetFileNameWithoutExtension(srcFileName) + m_FileExt);
                        FileInfo fileInfo = new FileInfo(srcFileName);
                        if (fileInfo.Exists)
                        {
                            if (File.Exists(destName))
                            {
                                File.Delete(destName);
                            }
                            fileInfo.MoveTo(destName);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < lstFile.Count; i++)
                    {
                        if (m_IsExportCanceled)
                        {
                            nOutputSuccessful = 4;
                            break;
                        }
                        string strName = "";
                        if (m_Signals.Count > i)
                        {
                            strName = m_Signals[i].GetName();
                        }
                        DisplayProcessBar((int)((i + 0) / (float)(lstFile.Count) * 100), (string.Format(MultiLanguage.GetText(4109), strName)));

                        // Conversion targets are named the same way. The progress text uses the
                        // signal at the same index when one exists, and an empty name otherwise.
                        string destName = Path.Combine(m_FileName, Path.GetFileNameWithoutExtension(lstFile[i]) + m_FileExt);

                        //调用Excel应用程序
                        DataExport.TextSaveAsExcel(lstFile[i], destName, lstParam);
                    }

                    CloseProcessBar();
                }
            }
            catch (Exception e)
            {
                // Errors are logged, shown in a message box and reported as 4.
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
                System.Windows.Forms.MessageBox.Show(e.Message);
                CloseProcessBar();
                nOutputSuccessful = 4;
            }

            return nOutputSuccessful;
        }

        /// <summary>
        /// 保存峰谷值列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveValleyList()
        {
            // Reads an integer flag from the hardware configuration file. A value of 0, which is
            // also the default when the entry is missing, disables the peak and valley lists.
            ObdeVio.CommonIniFile iniFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            bool bEnable = iniFile.ReadInt("SystemParameter", "IsWuhanDh5905", 0) != 0;
            if (!bEnable)
            {
                return;
            }

            if (!m_ExportParam.IsSaveValleyList && !m_ExportParam.IsSavePeakList)
            {
                return;
            }

            // PeakValleyListExport receives the signals, settings, file name, extension, time
            // range and m_FileDT, and writes its own output.
            PeakValleyListExport saveUtil = new PeakValleyListExport(m_Signals, m_ExportParam, m_FileName, m_FileExt, m_StartTime, m_EndTime, m_FileDT);
            saveUtil.Output();
        }
    }
}
