/*
 * Exports the selected time range of m_Signals as text/CSV through TextExport or as an .xlsx
 * workbook through OpenXmlExcel. SaveData sizes the range, and SaveToExcel and SaveAsXLSX pick a
 * writer from the extension, the horizontal flag, the signal kind and the CAN split-time settings.
 * Each XLSX writer creates the workbook, writes headers, reads blocks per signal with PickData,
 * trims each block to the shortest signal, passes it to SaveVertData or SaveHorzData, flushes with
 * WriteToExcel and closes. Per-signal read positions live in dictionaries keyed by
 * GetSerialNumber, so each PickData call resumes where that signal stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using OfficeReport;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using ObdeVio;
using System.Windows;
using System.IO;

namespace ExportDatas
{
    /// <summary>
    /// Adds the combined-export strategies on top of ExcelSave. Its inherited fields (m_Signals,
    /// m_StartTime, m_EndTime, m_ExportParam, m_Excel, m_FileName, m_FileExt, m_DataExport) carry
    /// all input and the open workbook between these methods.
    /// </summary>
    class ExcelCombineSave : ExcelSave
    {
       
        public ExcelCombineSave()
        {
        }

        /// <summary>
        /// Derives the sample count of the selection and forwards it with the source-data flag. For
        /// a non-block signal at 1000 Hz over 0 to 2.5 the count is ceil(1000 × 2.5) + 1 = 2501,
        /// with both ends of the range included. SaveData reads m_Signals[0] before any count
        /// check, so at least one signal is expected here.
        /// </summary>
        protected override int SaveData(StrList fns = null)
        {
            long dataCount = 0;
            // Block signals take their count from GetMaxScreenSize instead of from the time range.
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                dataCount = (long)(Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
            }
            return SaveToExcel(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }
        /// <summary>
        /// 保存至Excel
        /// </summary>
        /// <param name="dataCount">数据量</param>
        /// <returns>保存是否成功</returns>
        protected int SaveToExcel(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            // The comparison ignores case, so .XLSX and .xlsx both take the workbook route. Every
            // other extension, .csv included, goes through the text export in SaveAsCSV.
            if (string.Compare(m_FileExt, ".xlsx", true) == 0 )
            {
                return SaveAsXLSX(dataCount, bOutPutSourceData, fns);
            }
            else
            {
                return SaveAsCSV();
            }
        }
        protected int SaveAsXLSX(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            // Horizontal output is split in two. Data that IsTriggerXlsx accepts, and statistic
            // signals, go to SaveBreakAsHorizonXLSX, which buffers across sheets; everything else
            // goes to SaveAsHorizionXLSX. Vertical output separates CAN signals, which are grouped
            // per message, from all others.
            if (m_ExportParam.m_IsHorizionExport)
            {
                if ((IsTriggerXlsx(m_Signals[0], dataCount) || m_Signals[0].IsStatSerial()))
                {
                    return SaveBreakAsHorizonXLSX(dataCount, fns);
                }
                return SaveAsHorizionXLSX(dataCount, fns);
            }
            else
            {
                if (m_Signals[0].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CAN)
                {
                    // Split-time export is used only when it is enabled and CanSplitTime lies in
                    // [0.001, 20], both ends inclusive. A value of 0 or 25 falls back to the plain
                    // per-message export. Both CAN paths ignore dataCount and derive their own
                    // counts.
                    if (m_ExportParam.IsCanSplitTime && m_ExportParam.CanSplitTime >= 0.001 && m_ExportParam.CanSplitTime <= 20)
                    {
                        return SaveAsVertCanXLSXSplitTime(m_Signals);
                    }
                    else
                    {
                        return SaveAsVertCanXLSX(m_Signals);
                    }
                }
                else
                {
                    return SaveAsVertXLSX(dataCount, fns);
                }               
            }
        }

        /// <summary>
        /// 以csv格式保存
        /// </summary>
        /// <returns></returns>
        protected int SaveAsCSV()
        {
            // Writes the data as text first. It then either moves that file to the .csv target or
            // converts it into the requested workbook format, so both routes share TextExport's
            // output.
            TextExport aTextExport = new TextExport();
            string srcExt = m_FileExt;

            // The original extension is kept in srcExt and is put back into m_FileExt only after
            // SaveAsText has succeeded.
            m_FileExt = ".txt";     //指定为文本，由函数调整为csv
            // string.Replace swaps every occurrence of the extension text and is case-sensitive,
            // so a target named run.csv makes the text writer produce run.txt.
            m_DataExport.m_FileName = m_FileName.Replace(srcExt, m_FileExt);
            bool bFlag = false;
            // Only a real .csv target switches the format strings and the separator to commas.
            // Other extensions keep TextExport's defaults and are converted afterwards.
            if (string.Compare(srcExt, ".csv", true) == 0)
            {
                bFlag = true;
                m_DataExport.m_Fmt = "{0},";
                m_DataExport.m_Fmt2 = "{0},";
                m_DataExport.m_Separator = ",";
            }

            StrList aStrList = new StrList();
            m_DataExport.m_FileExt = m_FileExt;
            // SaveAsText reports the file it actually wrote through aStrList, and the first entry
            // is used as the temporary file below. A non-zero result is returned unchanged, after
            // the progress bar is closed.
            int bRtn = aTextExport.SaveAsText(m_DataExport, aStrList);
            ProgressBarUtil.CloseProcessBar();
            if (( bRtn) != 0)
            {
                return bRtn;
            }

            List<int> aList = new List<int>();
            aList.Add(1);

            string tmpFile = aStrList[0];

            // From here on, m_DataExport and m_FileExt point at the final target again.
            m_DataExport.m_FileName = m_FileName;
            m_FileExt = srcExt;
            // A fresh progress bar covers the move or conversion phase, since the bar for the text
            // phase was closed above.
            ProgressBarUtil.StartProcessBar();
            try
            {
                if (bFlag)
                {
                    // For .csv the text file already holds the final content, so it is only moved.
                    // FileInfo.MoveTo throws when the destination exists, which is why an existing
                    // target is deleted first. If the temporary file is missing, nothing is moved
                    // and bRtn is still returned.
                    FileInfo tarFileInfo = new FileInfo(tmpFile);
                    if (tarFileInfo.Exists)
                    {
                        //如果存在这个文件,删除改文件
                        if (File.Exists(m_FileName))
                        {
                            File.Delete(m_FileName);
                        }
                        tarFileInfo.MoveTo(m_FileName);
                    }                                        
                }
                else
                {
                    // Other extensions convert the text file into a workbook with TextSaveAsExcel,
                    // passing along the single-entry list built above.
                    ProgressBarUtil.DisplayProcessBar(0, string.Format(MultiLanguage.GetText((int)LanguageID.IDC_EXPORT_OUT), ""));
                    ExcelSave.TextSaveAsExcel(tmpFile, m_FileName, aList);
                }
                aStrList = null;

            }
            catch (Exception ex)
            {
                // Any failure while moving or converting is logged and shown in a message box. It
                // is returned as ErrorCode.USER_CANCEL, the same code a cancelled export gives.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                MessageBox.Show(ex.Message);
                ProgressBarUtil.CloseProcessBar();
                bRtn = (int)ErrorCode.USER_CANCEL;
            }
            return bRtn;
        }
 
        protected int SaveAsVertXLSX(long dataCount, StrList fns = null)
        {
            // With no signals there is nothing to write. This counts as success, and no workbook
            // is created.
            if (m_Signals.Count == 0)
            {
                return (int)ErrorCode.SUCCEED;
            }

            int rtn = (int)ErrorCode.SUCCEED;
            // The sheet count follows the rows the first signal will produce. Statistic signals
            // instead count the records that GetReadStatDataCount reports for the selection.
            int sheetCount = CalSheetCount(GetRealDataCount(m_Signals[0], dataCount));
            if (m_Signals[0].IsStatSerial())
            {
                // The cast truncates: at 200 Hz and m_StartTime 1.234 the start index is 246.
                long dataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
                long selLength = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                long readLength = m_Signals[0].GetReadStatDataCount(m_InstantIndex, dataStartPos, selLength); 
                sheetCount = CalSheetCount(readLength);
            }
            // A sheet count above MAX_SHEET_COUNT aborts before any file is created and returns
            // ErrorCode.WRITE_ROW_MAX.
            if (sheetCount > MAX_SHEET_COUNT)
            {
                return (int)ErrorCode.WRITE_ROW_MAX;
            }
            try
            {
                ProgressBarUtil.StartProcessBar();
                m_Excel = new OpenXmlExcel();
                // All sheets are created up front. SetSheetIndex counts from 1, so rows begin on
                // the first sheet.
                m_Excel.CreateExcel(m_FileName, sheetCount);
                m_Excel.SetSheetIndex(1);
                int cyclicCnt;
                long screenNum;
                long dataStartPos;
                // CalPerChRead supplies the start sample, the block size screenNum and the block
                // count cyclicCnt that the loop below walks through.
                CalPerChRead(m_Signals[0], out dataStartPos, dataCount, out cyclicCnt, out screenNum);
                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                // Every signal starts reading at the first signal's start sample. Dictionary.Add
                // throws on a repeated serial number, and the catch turns that into
                // ExportResult.ER_UnKow.
                m_Signals.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos);});
                int rowStr = 1;
                // FillHeaderRowsSet advances rowStr past the header, so the first data block is
                // written just below it. SaveVertData keeps advancing the same counter.
                ExcelRowsSet headerRowsSet = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref rowStr);
                m_Excel.AddRow(headerRowsSet);
                // Without source data the workbook keeps only the header rows, and the method
                // reports success.
                if (!m_ExportParam.m_IsOutPutSourceData)
                {
                    m_Excel.Close();
                    return rtn;
                }
                List<ExcelRow> excelRows = new List<ExcelRow>();
                for (int i = 1; i <= cyclicCnt; i++ )
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    { 
                        rtn = (int)ErrorCode.USER_CANCEL;
                        break;
                    }
                    // Time signals are read in blocks of screenNum, with the remainder in the last
                    // block. For example, dataCount 2501, screenNum 1000 and three blocks give
                    // 1000, 1000 and 501. With dataCount 3000 the remainder is 0, so the last
                    // block stays 1000. Other signals request the whole dataCount on every pass.
                    long CalCount = 0;
                    if (m_Signals[0].IsTimeSerial())
                    {
                        if (i == cyclicCnt)
                        {
                            CalCount = dataCount % screenNum;
                            if (CalCount==0)
                            {
                                CalCount = screenNum;
                            }
                        }
                        else
                        {
                            CalCount = screenNum;
                        }
                    }
                    else
                    {
                        CalCount = dataCount;
                    }

                    List<double[]> xValuesList = new List<double[]>();
                    List<double[]> yValuesList = new List<double[]>();
                    // dataStartPos is not changed inside this loop, so every block passes the same
                    // start to SaveVertData. Per-signal progress lives only in lastPoses.
                    long yValStPos = dataStartPos;
                    for (int j = 0; j < m_Signals.Count; j++)
                    {
                        long lastpos = lastPoses[m_Signals[j].GetSerialNumber()];
                        double[] dispValues = null;
                        double[] tmeValues = null;
                        // PickData reads up to CalCount samples from lastpos and moves lastpos by
                        // ref. Display values go into xValuesList and time values into
                        // yValuesList, one entry per signal in m_Signals order.
                        long retCount = PickData(m_Signals[j], m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref lastpos, CalCount, out dispValues, out tmeValues);
                        lastPoses[m_Signals[j].GetSerialNumber()] = lastpos;//每个通道 y 值的数据类型可能不一样
                        // A signal that returns nothing still gets an empty array, so list
                        // positions stay aligned with m_Signals. That empty array then makes the
                        // whole block zero-length.
                        if (retCount == 0 || dispValues.Length == 0)
                        {
                            xValuesList.Add(new double[0]);
                            yValuesList.Add(new double[0]);
                        }
                        else
                        {
                            xValuesList.Add(dispValues);
                            yValuesList.Add(tmeValues);//每个通道 x 值的数据类型一样
                        }
                    }
                    // Only as many rows as the shortest signal returned are written. Reads of
                    // 1000, 1000 and 998 values give 998, and one empty signal skips the block.
                    int flushCount = xValuesList[0].Length;
                    for (int n = 0; n < xValuesList.Count; n++)
                    {
                        if (xValuesList[n].Length < flushCount)
                            flushCount = xValuesList[n].Length;
                    }
                    if (flushCount != 0)
                    {
                        // Progress shows the share of blocks finished before this one, so block 2
                        // of 4 shows 25 percent.
                        ProgressBarUtil.DisplayProcessBar((int)(((double)(i - 1) / cyclicCnt) * 100), MultiLanguage.GetText((int)LanguageID.IDS_STRING6002));
                        // Only the first signal's time array is passed. It goes along with every
                        // signal's display array and the shared row counter.
                        SaveVertData(m_Signals, flushCount, yValStPos, yValuesList[0], xValuesList, ref rowStr, ref excelRows);
                        WriteToExcel(ref excelRows);  
                    }
                }
                // Close also runs after a cancel break, and the method then returns USER_CANCEL.
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                // Exceptions from any step, including sheet creation and PickData, are reported as
                // ExportResult.ER_UnKow rather than as an ErrorCode.
                rtn = (int)ExportResult.ER_UnKow;
                // Close is attempted even after a failure so the file is released. A second
                // failure on close is ignored, and the method returns the failure code.
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return rtn;
        }
        /// <summary>
        /// 整屏保存，分段输出
        /// </summary>
        private int SaveBreakAsHorizonXLSX(long dataCount, StrList fns = null)
        {
            // Each signal is read in large chunks into its own list, and each sheet takes one
            // capacity's worth of values from the front; the rest carries over. An empty signal
            // list succeeds without creating a file.
            if (m_Signals.Count == 0)
            {
                return (int)ErrorCode.SUCCEED;
            }
            long realDataCount = 0;
            int rtn = (int)ErrorCode.SUCCEED;
            try
            {
                realDataCount = GetRealDataCount(m_Signals[0], dataCount);
                int sheetCount = CalSheetCount(realDataCount);
                // Here, reaching MAX_SHEET_COUNT exactly already aborts with WRITE_ROW_MAX. This
                // return happens inside the try, before the workbook or progress bar is started.
                if (sheetCount >= MAX_SHEET_COUNT)
                {
                    return (int)ErrorCode.WRITE_ROW_MAX;
                }

                ProgressBarUtil.StartProcessBar();
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, sheetCount);
                long dataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
                // This is the end of the selection in samples. Starting at 500 with dataCount
                // 2501, the end is 3001.
                long dataEndPos = dataStartPos + dataCount;

                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                m_Signals.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });

                // xDataList and yDataList are created once, outside the sheet loop, so samples
                // read past one sheet's capacity stay buffered and open the next sheet. In this
                // method xDataList receives time values and yDataList display values.
                Dictionary<string, List<double>> xDataList = new Dictionary<string, List<double>>();
                m_Signals.ForEach(F => { xDataList.Add(F.GetSerialNumber(), new List<double>()); });
                Dictionary<string, List<double>> yDataList = new Dictionary<string, List<double>>();
                m_Signals.ForEach(F => { yDataList.Add(F.GetSerialNumber(), new List<double>()); });

                if (!m_ExportParam.m_IsOutPutSourceData)
                {
                    m_Excel.Close();
                    return rtn;
                }
                // headerRow and excelRows are shared by all sheets and are updated by reference
                // through FillHorFirstPageHeader, SaveHorzData and WriteToExcel.
                ExcelRow headerRow = new ExcelRow();
                List<ExcelRow> excelRows = new List<ExcelRow>();

                bool isEnd = false;             //超过dataCount时，将设置为true，依据xDataList是否为空跳出循环

                // Sheets 1 to sheetCount − 2 are filled, so with sheetCount 4 that is sheets 1 and
                // 2.
                for (int shtIndex = 1; shtIndex < sheetCount - 1; shtIndex++)
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        rtn = (int)ErrorCode.USER_CANCEL;
                        break;
                    }

                    m_Excel.SetSheetIndex(shtIndex);
                    int column = 1;
                    int startLineIndex = 1;
                    if (shtIndex == 1)
                    {
                        FillHorFirstPageHeader(ref excelRows, ref headerRow, ref column);
                        startLineIndex = m_Signals[0].IsBlcokSerial()?2:1;
                    }

                    List<double[]> lstHeaderVal = new List<double[]>();
                    List<double[]> lstSourceVal = new List<double[]>();

                    long yStPos = dataStartPos;
                    // Reading continues until the first signal's buffer holds a sheet's worth or
                    // the end is flagged. Each pass asks every signal for up to 1048576 samples,
                    // so a buffer can overshoot capacity; the overflow waits for the next sheet.
                    while (xDataList[m_Signals[0].GetSerialNumber()].Count < COLUMN_MAX_COUNT - startLineIndex && !isEnd)
                    {
                        for (int j = 0; j < m_Signals.Count; j++)
                        {
                            long lastpos = lastPoses[m_Signals[j].GetSerialNumber()];
                            List<double> xValues = xDataList[m_Signals[j].GetSerialNumber()];
                            List<double> yValues = yDataList[m_Signals[j].GetSerialNumber()];
                            double[] dispValues = null;
                            double[] tmeValues = null;
                            long retCount = PickData(m_Signals[j], m_InstantIndex,
                                m_UseSelParam.m_dbYellowLine,
                                ref lastpos, 1048576, out dispValues, out tmeValues);
                            lastPoses[m_Signals[j].GetSerialNumber()] = lastpos;
                            // Ends up holding the read position of the last signal read, and that
                            // position alone is compared with the end of the selection.
                            dataStartPos = lastpos;

                            if (retCount == 0 || dispValues.Length == 0)
                            {
                                // Appending an empty list leaves the buffers unchanged, so only
                                // the end test matters in this branch.
                                yValues.AddRange(new List<double>(new double[0]));
                                xValues.AddRange(new List<double>(new double[0]));
                                // The end is flagged once the read position passes the end of the
                                // selection. The outer loop then drains whatever is still buffered.
                                if (dataStartPos > dataEndPos)
                                {
                                    isEnd = true;
                                }
                            }
                            else
                            {
                                yValues.AddRange(new List<double>(dispValues));
                                xValues.AddRange(new List<double>(tmeValues));
                                if (dataStartPos > dataEndPos)
                                {
                                    isEnd = true;
                                }
                                if (ProgressBarUtil.m_IsExportCanceled)
                                {
                                    rtn = (int)ErrorCode.USER_CANCEL;
                                    // This break leaves only the for loop over signals. The while
                                    // condition is then evaluated again, and the result code stays
                                    // USER_CANCEL.
                                    break;
                                }
                            }
                        }
                    }

                    //已经读完了数据写入book中
                    //fill data to the temporary excel 
                    for (int i = 0; i < m_Signals.Count; i++)
                    {
                        List<double> xValues = xDataList[m_Signals[i].GetSerialNumber()];
                        List<double> yValues = yDataList[m_Signals[i].GetSerialNumber()];


                        // Once the end is flagged, a buffer may hold less than a sheet. With
                        // capacity C, a buffer of C + 500 writes C values and keeps 500; a buffer
                        // of 300 writes all 300 and is emptied.
                        if (isEnd && xValues.Count > 0)
                        {
                            if (xValues.Count > COLUMN_MAX_COUNT - startLineIndex)//转存剩余的数据到xDataList,yDataList中，下次再循环读取
                            {
                                lstSourceVal.Add(xValues.GetRange(0, COLUMN_MAX_COUNT - startLineIndex).ToArray());
                                lstHeaderVal.Add(yValues.GetRange(0, COLUMN_MAX_COUNT - startLineIndex).ToArray());
                                xValues.RemoveRange(0, COLUMN_MAX_COUNT - startLineIndex);
                                yValues.RemoveRange(0, COLUMN_MAX_COUNT - startLineIndex);
                            }
                            else
                            {
                                lstSourceVal.Add(xValues.ToArray());
                                lstHeaderVal.Add(yValues.ToArray());
                                xValues.Clear();
                                yValues.Clear();
                            }
                        }
                        else
                        {
                            lstSourceVal.Add(xValues.GetRange(0, COLUMN_MAX_COUNT - startLineIndex).ToArray());
                            lstHeaderVal.Add(yValues.GetRange(0, COLUMN_MAX_COUNT - startLineIndex).ToArray());
                            xValues.RemoveRange(0, COLUMN_MAX_COUNT - startLineIndex);
                            yValues.RemoveRange(0, COLUMN_MAX_COUNT - startLineIndex);
                        }

                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            rtn = (int)ErrorCode.USER_CANCEL;
                            break;
                        }
                    }
                    // The written width is the shortest display array across signals. On an end
                    // sheet where one buffer is already empty, nothing is written.
                    int flushCount = lstHeaderVal[0].Length;//激活本次需写入文件中通道数量
                    for (int n = 0; n < lstHeaderVal.Count; n++)
                    {
                        if (lstHeaderVal[n].Length < flushCount)
                            flushCount = lstHeaderVal[n].Length;
                    }

                    if (flushCount != 0)
                    {
                        ProgressBarUtil.DisplayProcessBar((int)(((double)(shtIndex - 1) / sheetCount) * 100), MultiLanguage.GetText((int)LanguageID.IDS_STRING6002));

                        // The start passed here is dataStartPos, which by now holds the read
                        // position reached by the last signal read. lstSourceVal[0] supplies the
                        // first signal's times.
                        SaveHorzData(m_Signals, flushCount, dataStartPos, lstSourceVal[0], lstHeaderVal,
                            ref column, ref startLineIndex, ref headerRow, ref excelRows);

                        WriteToExcel(ref headerRow, ref excelRows);
                        lstSourceVal.Clear();
                        lstHeaderVal.Clear();
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            rtn = (int)ErrorCode.USER_CANCEL;
                            break;
                        }
                    }
                }
                // A cancel seen anywhere above, including inside the buffering loops, becomes
                // USER_CANCEL before the workbook is closed.
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    rtn = (int)ErrorCode.USER_CANCEL;
                }
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                rtn = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            
            return rtn;
        }

        /// <summary>
        /// 抽点输出，模拟特征，数据量不限
        /// </summary>
        protected int SaveAsExtractHorizionXLSX(long dataCount, StrList fns = null)
        {
            if (m_Signals.Count == 0)
            {
                return (int)ErrorCode.SUCCEED;
            }
            int rtn = (int)ErrorCode.SUCCEED;
            try
            {
                // sheetCount comes straight from dataCount here, without GetRealDataCount.
                // Reaching MAX_SHEET_COUNT aborts with WRITE_ROW_MAX.
                int sheetCount = CalSheetCount(dataCount);
                if (sheetCount >= MAX_SHEET_COUNT)
                {
                    return (int)ErrorCode.WRITE_ROW_MAX;
                }
                ProgressBarUtil.StartProcessBar();
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, sheetCount);
                long dataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);

                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                Array.ForEach(m_Signals.ToArray(), F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });

                if (!m_ExportParam.m_IsOutPutSourceData)
                {
                    m_Excel.Close();
                    return rtn;
                }
                ExcelRow headerRow = new ExcelRow();
                List<ExcelRow> excelRows = new List<ExcelRow>();

                // Sheets 1 to sheetCount − 2 are visited. Each one starts with fresh buffers, so
                // unlike SaveBreakAsHorizonXLSX nothing read for one sheet carries over to the
                // next.
                for (int shtIndex = 1; shtIndex < sheetCount - 1; shtIndex++)
                {
                    Dictionary<string, List<double>> xDataList = new Dictionary<string, List<double>>();
                    m_Signals.ForEach(F => { xDataList.Add(F.GetSerialNumber(), new List<double>()); });
                    Dictionary<string, List<double>> yDataList = new Dictionary<string, List<double>>();
                    m_Signals.ForEach(F => { yDataList.Add(F.GetSerialNumber(), new List<double>()); });

                    m_Excel.SetSheetIndex(shtIndex);
                    int pointToRead =0; //指定最大读数
                    int column = 1;
                    int startLineIndex = 1;
                    if (shtIndex == 1)
                    {
                        FillHorFirstPageHeader(ref excelRows, ref headerRow, ref column);
                        if (dataCount>16382L)
                        {
                            pointToRead = 16382;
                        }
                        else
                        {
                            pointToRead = (int)dataCount;
                        }
                        startLineIndex = 2;
                    }
                    else
                    {
                        pointToRead = COLUMN_MAX_COUNT;
                    }
                    List<double[]> lstHeaderVal = new List<double[]>();
                    List<double[]> lstSourceVal = new List<double[]>();

                    long yStPos = dataStartPos;
                
                    // IterorCount is pointToRead divided by ChouDianCount with integer division,
                    // so 16382 / 4 gives 4095. A ChouDianCount of 0 throws here, and control
                    // passes to the catch.
                    int IterorCount = pointToRead / m_ExportParam.ChouDianCount;
                  
                     //循环读取,直到此工作表要求的数据全部采集完成

                    while (xDataList[m_Signals[0].GetSerialNumber()].Count != COLUMN_MAX_COUNT - startLineIndex)
                    {
                        // The enclosing while loop ends only when the first signal's buffer equals
                        // capacity exactly, or when the end test below breaks out.
                        for (int j = 0; j < m_Signals.Count; j++)
                        {
                            long lastpos = lastPoses[m_Signals[j].GetSerialNumber()];
                            List<double> xValues = xDataList[m_Signals[j].GetSerialNumber()];
                            List<double> yValues = yDataList[m_Signals[j].GetSerialNumber()];
                            double[] dispValues = null;
                            double[] tmeValues = null;
                            long retCount = PickData(m_Signals[j], m_InstantIndex,
                                m_UseSelParam.m_dbYellowLine,
                                ref lastpos, pointToRead, out dispValues, out tmeValues);
                            lastPoses[m_Signals[j].GetSerialNumber()] = lastpos;
                            // dataStartPos takes each signal's new position in turn. After the
                            // loop it holds the last signal's position, which the end test below
                            // uses.
                            dataStartPos = lastpos;

                            if (retCount == 0 || dispValues.Length == 0)
                            {
                                yValues.AddRange(new List<double>(new double[0]));
                                xValues.AddRange(new List<double>(new double[0]));

                            }
                            else
                            {
                                yValues.AddRange(new List<double>(dispValues));
                                xValues.AddRange(new List<double>(tmeValues));

                            }
                        }
                        // When one more full read would overflow the sheet, a shorter top-up read
                        // is made. With capacity C = COLUMN_MAX_COUNT − startLineIndex, a buffer
                        // of C − 10 and ChouDianCount 4, it requests 10 × 4 = 40 samples per
                        // signal.
                        if (xDataList[m_Signals[0].GetSerialNumber()].Count + IterorCount > COLUMN_MAX_COUNT - startLineIndex)
                        {
                            int iMaxPointNum;
                            iMaxPointNum = COLUMN_MAX_COUNT - xDataList[m_Signals[0].GetSerialNumber()].Count - startLineIndex;
                            long pointToRead2 = iMaxPointNum * m_ExportParam.ChouDianCount;
                            
                            for (int j = 0; j < m_Signals.Count; j++)
                            {
                                long lastpos = lastPoses[m_Signals[j].GetSerialNumber()];
                                List<double> xValues = xDataList[m_Signals[j].GetSerialNumber()];
                                List<double> yValues = yDataList[m_Signals[j].GetSerialNumber()];
                                double[] dispValues = null;
                                double[] tmeValues = null;
                                long retCount = PickData(m_Signals[j], m_InstantIndex,
                                    m_UseSelParam.m_dbYellowLine,
                                    ref lastpos, pointToRead2, out dispValues, out tmeValues);
                                lastPoses[m_Signals[j].GetSerialNumber()] = lastpos;
                                dataStartPos = lastpos;
                                if (retCount == 0 || dispValues.Length == 0)
                                {
                                    yValues.AddRange(new List<double>(new double[0]));
                                    xValues.AddRange(new List<double>(new double[0]));
                                }
                                else
                                {
                                    yValues.AddRange(new List<double>(dispValues));
                                    xValues.AddRange(new List<double>(tmeValues));                                   
                                }
                            }
                        }

                        // Reading stops when the next ChouDianCount samples would pass the
                        // selection end, freq × m_StartTime + dataCount. At 1000 Hz, m_StartTime 2
                        // and dataCount 5000 the end is 7000, so a position of 6997 with
                        // ChouDianCount 4 ends the sheet.
                        if (dataStartPos + m_ExportParam.ChouDianCount > (long)(m_Signals[0].GetSampleFreq() * m_StartTime) + dataCount)
                        {
                            break;
                        }
                    }

                    //已经读完了数据写入book中
                    //fill data to the temporary excel
                    for (int i = 0; i < m_Signals.Count; i++)
                    {
                        List<double> xValues = xDataList[m_Signals[i].GetSerialNumber()];
                        List<double> yValues = yDataList[m_Signals[i].GetSerialNumber()];
                        // Everything buffered for this sheet is written. The buffers are discarded
                        // with the sheet, so no overflow is kept.
                        lstSourceVal.Add(xValues.ToArray());
                        lstHeaderVal.Add(yValues.ToArray());
                    }
                    int flushCount = lstHeaderVal[0].Length;//激活本次需写入文件中通道数量
                    for (int n = 0; n < lstHeaderVal.Count; n++)
                    {
                        if (lstHeaderVal[n].Length < flushCount)
                            flushCount = lstHeaderVal[n].Length;
                    }

                    if (flushCount != 0)
                    {
                        SaveHorzData(m_Signals, flushCount, dataStartPos, lstSourceVal[0], lstHeaderVal,
                            ref column, ref startLineIndex, ref headerRow, ref excelRows);

                        WriteToExcel(ref headerRow, ref excelRows);
                        lstSourceVal.Clear();
                        lstHeaderVal.Clear();
                    }
                 
                }
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    rtn = (int)ErrorCode.USER_CANCEL;
                }
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return rtn;
        }
        
        private int SaveAsHorizionXLSX(long dataCount, StrList fns = null)
        {
            if (m_Signals.Count == 0)
            {
                return (int)ErrorCode.SUCCEED;
            }
            int rtn = (int)ErrorCode.SUCCEED;
            try
            {

                // When IsChouDian is set, columnCount scales the per-sheet read size; otherwise it
                // is 1.
                int columnCount = m_ExportParam.IsChouDian ? m_ExportParam.ChouDianCount : 1;
                int sheetCount = CalSheetCount(dataCount);
                if (sheetCount >= MAX_SHEET_COUNT)
                {
                    return (int)ErrorCode.WRITE_ROW_MAX;
                }
                ProgressBarUtil.StartProcessBar();
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, sheetCount);
                long dataStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);

                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                m_Signals.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });
                // hasReadCout counts the samples consumed by earlier sheets. It limits a later
                // sheet's read to what remains of dataCount.
                long hasReadCout = 0;
                if (!m_ExportParam.m_IsOutPutSourceData)
                {
                    m_Excel.Close();
                    return rtn;
                }
                ExcelRow headerRow = new ExcelRow();
                List<ExcelRow> excelRows = new List<ExcelRow>();

                for (int shtIndex = 1; shtIndex < sheetCount - 1; shtIndex++)
                {
                    m_Excel.SetSheetIndex(shtIndex);
                    int readCount = 0;
                    int column = 1;
                    int startLineIndex = 1;
                    if (shtIndex == 1)
                    {
                        // On the first sheet the header rows set is written and column is advanced
                        // past it. One ExcelRow is added per signal, and the time header goes into
                        // headerRow at the next column.
                        ExcelRowsSet headerRowsSet = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref column);
                        m_Excel.AddRow(headerRowsSet);

                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            excelRows.Add(new ExcelRow());
                        }

                        int cell = column;
                        if (m_ExportParam.IsSaveTime)
                        {
                            string strHeader = GetTimeHeader(m_Signals[0],m_InstantIndex);
                            ExcelCell excelCell = new ExcelCell();
                            excelCell.X = cell++; excelCell.Y = startLineIndex; excelCell.Value = strHeader;
                            headerRow.Cells.Add(excelCell);
                        }
                        // The mark slot is only skipped here; no cell is written into it.
                        if (m_ExportParam.m_IsSaveMark)
                        {
                            cell++;//时间标志 在数据的Y轴方向上面留个位置。
                        }

                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            string strHeader = GetSignalHeader(m_Signals[i]);
                            ExcelCell excelCell = new ExcelCell();
                            excelCell.X = cell++; excelCell.Y = startLineIndex; excelCell.Value = strHeader;
                            // On the first sheet, a signal's header cell is added only when
                            // IsSaveChannelNumber is set. Later sheets always add the cell, with
                            // empty text when the flag is off.
                            if (m_ExportParam.IsSaveChannelNumber)
                            {
                                excelRows[i].Cells.Add(excelCell);
                            }
                        }

                        // For the first sheet, if dataCount / columnCount is above 16382, the read
                        // is COLUMN_MAX_COUNT × columnCount − 1 samples; otherwise it is all of
                        // dataCount. With columnCount 1 and dataCount 10000, the whole range is
                        // read on sheet 1.
                        if ((dataCount / columnCount) > 16382)
                        {
                            readCount = COLUMN_MAX_COUNT * columnCount - 1;
                        }
                        else
                        {
                            readCount = (int)dataCount;
                        }
                        startLineIndex = m_Signals[0].IsBlcokSerial()?2:1;
                    }
                    else
                    {
                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            excelRows.Add(new ExcelRow());
                        }
                        int cell = column;
                        if (m_ExportParam.IsSaveTime)
                        {
                            string strHeader = GetTimeHeader(m_Signals[0], m_InstantIndex);
                            ExcelCell excelCell = new ExcelCell();
                            excelCell.X = cell++; excelCell.Y = 1; excelCell.Value = strHeader;
                            headerRow.Cells.Add(excelCell);
                        }
                        if (m_ExportParam.m_IsSaveMark)
                        {
                            cell++;
                        }
                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            string strHeader = GetSignalHeader(m_Signals[i]);
                            ExcelCell excelCell = new ExcelCell();
                            excelCell.X = cell++; excelCell.Y = 1; excelCell.Value = m_ExportParam.IsSaveChannelNumber ? strHeader : "";
                            excelRows[i].Cells.Add(excelCell);
                        }
                        // Later sheets compare the remaining samples against 16383 instead. They
                        // read either COLUMN_MAX_COUNT × columnCount or exactly the remainder.
                        // With dataCount 40000 and 30000 already read, 10000 remain and all of
                        // them are requested.
                        if ((dataCount - hasReadCout) / columnCount > 16383L)
                        {
                            readCount = COLUMN_MAX_COUNT * columnCount;
                        }
                        else
                        {
                            readCount = (int)(dataCount - hasReadCout);
                        }
                    }
                    
                    List<double[]> xValuesList = new List<double[]>();
                    List<double[]> yValuesList = new List<double[]>();
                    // yValStPos fixes this sheet's start before the reads below move dataStartPos.
                    long yValStPos = dataStartPos;
                    for (int i = 0; i < m_Signals.Count; i++)
                    {
                        long lastpos = lastPoses[m_Signals[i].GetSerialNumber()];
                        double[] dispValues=null;
                        double[] tmeValues=null;
                        long retCount = PickData(m_Signals[i], m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref lastpos, readCount, out dispValues, out tmeValues);
                        lastPoses[m_Signals[i].GetSerialNumber()] = lastpos;
                        // dataStartPos takes each signal's position after its read, so it ends at
                        // the last signal's position.
                        dataStartPos = lastpos;
                        if (retCount == 0 || dispValues.Length == 0)
                        {
                            xValuesList.Add(new double[0]);
                            yValuesList.Add(new double[0]);
                        }
                        else
                        {
                            xValuesList.Add(dispValues);
                            yValuesList.Add(tmeValues);
                        }
                    }
                    int flushCount = xValuesList[0].Length;
                    for (int n = 0; n < xValuesList.Count; n++ )
                    {
                        if (xValuesList[n].Length < flushCount)
                            flushCount = xValuesList[n].Length;
                    }
                    // Positions and the consumed count advance by the requested readCount, not by
                    // flushCount, and only when something was written. A sheet with an empty
                    // signal leaves hasReadCout unchanged.
                    if (flushCount != 0)
                    {
                        SaveHorzData(m_Signals, flushCount, yValStPos, yValuesList[0], xValuesList, ref column, ref startLineIndex, ref headerRow, ref excelRows);                  
                        WriteToExcel(ref headerRow, ref excelRows);                        
                        dataStartPos += readCount;
                        hasReadCout += readCount;
                    }
                }
                // The cancel flag is read only here, after all sheets, to choose the return code.
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    rtn = (int)ErrorCode.USER_CANCEL;
                }
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                rtn = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return rtn;
        }
       
        protected int SaveAsHoriCanXLSX(List<Signal> signals, long dataCount)
        {
            // Signals are grouped by StrMessageName, one sheet per message, in order of first
            // appearance. Signals keep their input order inside a group, and the list of names
            // doubles as the sheet titles.
            List<string> aTitleNames = new List<string>();
            int flushCount = 0;
            List<List<Signal>> SignalGroupList = new List<List<Signal>>();
            foreach (Signal F in signals)
            {
                var sMessageName = F.StrMessageName();
                if (!aTitleNames.Contains(sMessageName))
                {
                    aTitleNames.Add(sMessageName);
                    SignalGroupList.Add(new List<Signal>());
                }
            }

            foreach (Signal F in signals)
            {
                var sMessageName = F.StrMessageName();
                // Each signal is added to the group whose title equals its message name. The names
                // are unique, so it lands in exactly one group.
                for (int Index = 0; Index < aTitleNames.Count; Index++)
                {
                    if (aTitleNames[Index].Equals(sMessageName))
                    {
                        SignalGroupList[Index].Add(F);
                    }
                }
            }

            int sheetcount = aTitleNames.Count();
            m_Excel = new OpenXmlExcel();
            // CreateExcel receives the names, so sheet iSht, counted from 1, belongs to
            // SignalGroupList[iSht − 1].
            m_Excel.CreateExcel(m_FileName, aTitleNames);
            int iSht = 1;
            // Without source data, only the named sheets are created. The method has no catch of
            // its own, so exceptions from here propagate to the caller.
            if (!m_ExportParam.m_IsOutPutSourceData)
            {
                m_Excel.Close();
                return flushCount;
            }
            foreach (List<Signal> signallist in SignalGroupList)
            {
                m_Excel.SetSheetIndex(iSht);

                long dataStartPos;
                int cyclicCnt;
                long screenNum;
                // Each group sizes its blocks from its own first signal, with the same dataCount
                // for every group.
                CalPerChRead(signallist[0], out dataStartPos, dataCount, out cyclicCnt, out screenNum);

                // write header rows set
                int rowStr = 1;
                ExcelRowsSet headerRowsSet = FillHeaderRowsSet(signallist,m_InstantIndex, ref rowStr);
                m_Excel.AddRow(headerRowsSet);
                List<ExcelRow> excelRows = new List<ExcelRow>();

                for (int i = 1; i <= cyclicCnt; i++)
                {
                    // A cancel break ends only the current group's block loop. Each remaining
                    // group still gets its sheet header before its first block check breaks again.
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        flushCount = (int)ErrorCode.USER_CANCEL;
                        break;
                    }

                    long CalCount = 0;
                    // Non-block groups use screenNum blocks with the remainder last, as in
                    // SaveAsVertXLSX. Block groups request the whole dataCount on every pass.
                    if (!signallist[0].IsBlcokSerial())
                    {
                        if (i == cyclicCnt)
                        {
                            CalCount = dataCount % screenNum;
                            if (CalCount==0)
                            {
                                CalCount = screenNum;
                            }
                        }
                        else
                        {
                            CalCount = screenNum;
                        }
                    }
                    else
                    {
                        CalCount = dataCount;
                    }

                    List<double[]> xValuesList = new List<double[]>();
                    List<double[]> yValuesList = new List<double[]>();
                    long yValStPos = dataStartPos;
                    for (int j = 0; j < signallist.Count; j++)
                    {
                        double[] dispValues = null;
                        double[] tmeValues = null;
                        // Every signal in a group reads from the start position of this block.
                        long pickPos = yValStPos;
                        long retCount = PickData(signallist[j], m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref pickPos, CalCount, out dispValues, out tmeValues);
                        if (retCount == 0 || dispValues.Length == 0)
                        {
                            xValuesList.Add(new double[0]);
                            yValuesList.Add(new double[0]);
                        }
                        else
                        {
                            xValuesList.Add(dispValues);
                            yValuesList.Add(tmeValues);
                        }
                    }
                    // After the group is read, the position moves forward by CalCount.
                    dataStartPos += CalCount;             

                    // Rows are limited to the shortest signal of the group. An empty read skips
                    // the block, while dataStartPos has already moved on by CalCount.
                    int minLen = xValuesList[0].Length;
                    for (int j = 0; j < xValuesList.Count; j++)
                    {
                        if (xValuesList[j].Length < minLen) minLen = xValuesList[j].Length;
                    }
                    if (minLen != 0)
                    {
                        ProgressBarUtil.DisplayProcessBar((int)(((double)(i - 1) / cyclicCnt) * 100), MultiLanguage.GetText((int)LanguageID.IDS_STRING6002));
                        SaveVertData(signallist, minLen, yValStPos, yValuesList[0], xValuesList, ref rowStr, ref excelRows);
                        WriteToExcel(ref excelRows);
                    }
                }
                iSht++;
            }
            m_Excel.Close();
            // flushCount stays 0 unless a cancel set it to USER_CANCEL, and that value is the
            // method's result.
            return flushCount;
        }
        protected int SaveAsVertCanXLSX(List<Algorithm.Signal> signals)
        {
            int rtn = (int)ErrorCode.SUCCEED;

            // sheettitle is built in the same order in which MapSignals is enumerated below. Its
            // positions map to 1-based sheet indexes in CreateExcel.
            List<string> sheettitle = new List<string>();
            Dictionary<String, List<Signal>> MapSignals = new Dictionary<string, List<Signal>>();

            foreach (Algorithm.Signal signal in signals)
            {
                string sMessageName = signal.StrMessageName();
                if (!MapSignals.Keys.Contains(sMessageName))
                {
                    MapSignals.Add(sMessageName, new List<Signal>());
                }
                MapSignals[sMessageName].Add(signal);
            }

            // The progress bar starts before the try, so exceptions from the sizing pass below are
            // not caught by this method.
            ProgressBarUtil.StartProcessBar();
            foreach (var entry in MapSignals)
            {
                if (entry.Value.Count == 0)
                {
                    continue;
                }

                Algorithm.Signal tSignal = entry.Value[0];
                long dataCount = 0;
                // Each message's sheet count comes from CalCanDataCount and CalCanSheetCount. The
                // first sheet is named after the message, and later ones add a counter: three
                // sheets for MsgA give MsgA, MsgA(1) and MsgA(2).
                CalCanDataCount(tSignal, out dataCount, m_InstantIndex);
                int sheetCount = CalCanSheetCount(dataCount);
                if (sheetCount > 10)//目前最大控制10个工作表格
                {
                    sheetCount = 10;
                }
                for (int i = 0; i < sheetCount; i++)
                {
                    string sheetName = "";
                    if (i == 0)
                    {
                        sheetName = entry.Key;
                    }
                    else
                    {
                        sheetName = entry.Key + "(" + i + ")";
                    }
                    sheettitle.Add(sheetName);
                }

            }

            try
            {
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, sheettitle);

                if (!m_ExportParam.m_IsOutPutSourceData)
                {
                    m_Excel.Close();
                    return rtn;
                }
                foreach (var entry in MapSignals)
                {
                    List<Algorithm.Signal> encodeSignals = entry.Value;

                    int sheet = 0;
                    // The sheet index is found by exact title match, which hits only the
                    // unnumbered sheet named after the message. The loop keeps the last match and
                    // falls back to 0, which is sheet 1, when none matches. All rows of a message
                    // go to that one sheet.
                    for (int i = 0; i < sheettitle.Count; i++)
                    {
                        if (entry.Key.Equals(sheettitle[i]))
                        {
                            sheet = i;
                        }
                    }

                    m_Excel.SetSheetIndex(sheet + 1);

                    // totalReadCount is computed per message from its first signal's rate. At 100
                    // Hz over 0 to 3 it is ceil(300) + 1 = 301.
                    long totalReadCount = (long)(Math.Ceiling(encodeSignals[0].GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
                    int totalWriteCount;
                    long screenNum;
                    long dataStartPos;
                    CalPerChRead(encodeSignals[0], out dataStartPos, totalReadCount, out totalWriteCount, out screenNum);

                    Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                    encodeSignals.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });


                    int rowStr = 1;
                    ExcelRowsSet headerRowsSet = FillHeaderRowsSet(encodeSignals, m_InstantIndex, ref rowStr);
                    m_Excel.AddRow(headerRowsSet);

                    List<ExcelRow> excelRows = new List<ExcelRow>();
                    for (int i = 1; i <= totalWriteCount; i++)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            rtn = (int)ErrorCode.USER_CANCEL;
                            break;
                        }
                        long CalCount = 0;                       
                        // The last block takes the remainder. 301 samples with screenNum 100 give
                        // 100, 100, 100 and then 301 % 100 = 1.
                        if (i == totalWriteCount)
                        {
                            CalCount = totalReadCount % screenNum;
                            if (CalCount==0)
                            {
                                CalCount = screenNum;
                            }
                        }
                        else
                        {
                            CalCount = screenNum;
                        }

                        List<double[]> xValuesList = new List<double[]>();
                        List<double[]> yValuesList = new List<double[]>();
                        long yValStPos = dataStartPos;
                        for (int j = 0; j < encodeSignals.Count; j++)
                        {
                            if (ProgressBarUtil.m_IsExportCanceled)
                            {
                                rtn = (int)ErrorCode.USER_CANCEL;
                                break;
                            }
                            double[] dispValues=null;
                            double[] tmeValues=null;                           
                            long lastpos = lastPoses[encodeSignals[j].GetSerialNumber()];                           
                            long retCount = PickData(encodeSignals[j], m_InstantIndex, m_UseSelParam.m_dbYellowLine, 
                                ref lastpos, CalCount, out dispValues, out tmeValues);
                            lastPoses[encodeSignals[j].GetSerialNumber()] = lastpos;
                            
                            if (retCount == 0 || dispValues.Length == 0)
                            {
                                xValuesList.Add(new double[0]);
                                yValuesList.Add(new double[0]);
                            }
                            else
                            {                               
                                xValuesList.Add(dispValues);
                                yValuesList.Add(tmeValues);                                
                                // Only successful reads move dataStartPos, so after the loop it
                                // holds the position of the last signal that returned data.
                                // yValStPos keeps the block start for SaveVertData.
                                dataStartPos = lastpos;
                            }
                        }

                        int minLen = xValuesList[0].Length;
                        for (int j = 0; j < xValuesList.Count; j++)
                        {
                            if (xValuesList[j].Length < minLen) minLen = xValuesList[j].Length;
                        }
                        if (minLen != 0)
                        {
                            ProgressBarUtil.DisplayProcessBar((int)(((double)(i - 1) / totalWriteCount) * 100), MultiLanguage.GetText((int)LanguageID.IDS_STRING6002));
                            SaveVertData(encodeSignals, minLen, yValStPos, yValuesList[0], xValuesList, ref rowStr, ref excelRows);
                            WriteToExcel(ref excelRows);
                        }
                    }
                }
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    rtn = (int)ErrorCode.USER_CANCEL;
                }
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                rtn = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return rtn;
        }
        /// <summary>
        /// 整秒导出
        /// </summary>
        /// <param name="signals"></param>
        /// <returns></returns>
        protected int SaveAsVertCanXLSXSplitTime(List<Algorithm.Signal> signals)
        { 
            int rtn = (int)ErrorCode.SUCCEED;
            ProgressBarUtil.StartProcessBar();
            // There is one row per CanSplitTime step, with both ends included and the quotient
            // truncated. From 0 to 10 with a step of 0.5 that is (int)20 + 1 = 21 rows; with a
            // step of 3 it is (int)3.33 + 1 = 4.
            int totalRow = (int)((m_EndTime - m_StartTime) / m_ExportParam.CanSplitTime) + 1;
            // The workbook gets CalCanSheetCount(totalRow) sheets, but all rows below are written
            // to sheet 1.
            int sheetcount = CalCanSheetCount(totalRow);
            try
            {
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, sheetcount);
                int rowStr = 1;
                m_Excel.SetSheetIndex(1);
                ExcelRowsSet headerRowsSet = FillHeaderRowsSet(signals,m_InstantIndex, ref rowStr);
                m_Excel.AddRow(headerRowsSet);
                if (!m_ExportParam.m_IsOutPutSourceData)
                {
                    m_Excel.Close();
                    return rtn;
                }

                List<double[]> xValuesList = new List<double[]>();
                List<double[]> yValuesList = new List<double[]>();
                List<ExcelRow> excelRows = new List<ExcelRow>();
                // dataPos is the first signal's start sample. It is the start position passed to
                // SaveVertData for all signals.
                long dataPos = (long)(m_StartTime * signals[0].GetSampleFreq());
               
                for (int j = 0; j < signals.Count; j++)
                {
                    Algorithm.Signal dispSignal = signals[j];
                    double[] yvalues = new double[totalRow];
                    double[] xvalues = new double[totalRow];
                    // Each signal keeps its own position, starting at its own rate × m_StartTime.
                    long pickPos = (long)(dispSignal.GetSampleFreq() * m_StartTime);
                    for (int i = 0; i < totalRow; i++)
                    {

                        // This is the window size in samples, truncated: a step of 0.5 at 100 Hz
                        // gives 50. Row 0 requests only half a window, which is 25 in that
                        // example.
                        long canSplitTimeResult = (long)(m_ExportParam.CanSplitTime * dispSignal.GetSampleFreq());
                        // A cancel ends this signal's rows, and rows not reached keep 0 for both
                        // value and time. Later signals break at their first row.
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            rtn = (int)ErrorCode.USER_CANCEL;
                            break;
                        }
                        if (i == 0)
                        {
                            canSplitTimeResult = (long)(0.5 * canSplitTimeResult);
                        }

                        double[] displayValues = null;
                        double[] timeValues = null;
                        long retCount = PickData(dispSignal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, 
                            ref pickPos, canSplitTimeResult, out displayValues, out timeValues);
                        
                        // Each row keeps only the first value of its window, and an empty read
                        // writes 0. The row time is computed from the step, not from the data: row
                        // 3 with step 0.5 and m_StartTime 2 gets 3.5.
                        if (retCount == 0 || displayValues.Length == 0)
                        {
                            yvalues[i] = 0;
                            xvalues[i] = m_ExportParam.CanSplitTime * i + m_StartTime;
                        }
                        else
                        {                           
                            yvalues[i] = displayValues[0];
                            xvalues[i] = m_ExportParam.CanSplitTime * i + m_StartTime;
                        }
                    }
                    // As in the other writers, xValuesList holds display values and yValuesList
                    // holds times. That is why yvalues goes to xValuesList and xvalues goes to
                    // yValuesList.
                    xValuesList.Add(yvalues);
                    yValuesList.Add(xvalues);

                    ProgressBarUtil.DisplayProcessBar((int)(((double)(j + 1) / signals.Count) * 100), MultiLanguage.GetText((int)LanguageID.IDS_STRING6002));
                }
                // The progress bar closes before the rows are written. All signals are then
                // written in one SaveVertData call over totalRow rows, with yValuesList[0] as the
                // time array.
                ProgressBarUtil.CloseProcessBar();
                SaveVertData(signals, totalRow, dataPos, yValuesList[0], xValuesList, ref rowStr, ref excelRows);
                WriteToExcel(ref excelRows);
                sheetcount++;
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    rtn = (int)ErrorCode.USER_CANCEL;
                }
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                rtn = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return rtn;
        }

  
    }
}
