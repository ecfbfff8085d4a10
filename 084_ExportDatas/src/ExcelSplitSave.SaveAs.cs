/*
 * Writes one signal per xlsx workbook, either horizontally (points run across columns) or
 * vertically (points run down rows). CAN signals are grouped by message name. Other extensions go
 * through a text export and are then moved or converted. Each xlsx writer works the same way: it
 * sizes the sheet count with CalSheetCount and rejects counts of MAX_SHEET_COUNT or more. It then
 * picks an unused file name, creates the workbook in the shared m_Excel field, writes the data and
 * closes it. On an exception it closes the workbook, logs the error and returns ER_UnKow. Long
 * loops poll ProgressBarUtil.m_IsExportCanceled between steps.
 */
using Algorithm;
using ObdeVio;
using ExportDataPlugin;
using ExportDatas.Source.DataExport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ViewControl;

namespace ExportDatas
{
    /// <summary>
    /// 保存一个通道的数据
    /// </summary>
    internal partial class ExcelSplitSave : ExcelSave
    {
        /// <summary>
        /// Sizes the workbook from dataCount, then hands all row and sheet writing to
        /// OutHorizSignalData, passing the same sheet count.
        /// </summary>
        protected int SaveAsHorizionXLSX(Signal signal, long dataCount, StrList fns = null)
        {
            int retValue = (int)OperationResult.OK;

            try
            {
                // DATA_TOO_BIG is returned before any file is created.
                int columnCount = CalSheetCount(dataCount);
                if (columnCount >= MAX_SHEET_COUNT)
                {
                    return (int)OperationResult.DATA_TOO_BIG;
                }

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    retValue = (int)OperationResult.CANCELED;
                }

                // m_FileName is used as the target folder here. With signal "Ch1" and m_FileDT
                // "T", the file is Ch1_T.xlsx.
                string textPath1 = string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT, ".xlsx");
                string textPath = Path.Combine(m_FileName, textPath1);

                //excel名称有重复时重名
                int i = 1;
                // Tries Ch1_T_1.xlsx, then Ch1_T_2.xlsx and so on, until a name does not exist.
                // This keeps older exports from being overwritten.
                while (File.Exists(textPath))
                {
                    textPath1 = string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT + "_" + i.ToString(), ".xlsx");
                    textPath = Path.Combine(m_FileName, CheckFilePath(textPath1));
                    i++;
                }

                columnCount = CalSheetCount(dataCount);

                // m_Excel is a field, so OutHorizSignalData writes into this workbook and the
                // catch block can close it.
                m_Excel = new OfficeReport.Excel.OpenXmlExcel();
                m_Excel.CreateExcel(textPath, columnCount);
               
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    retValue = (int)OperationResult.CANCELED;
                }

                OutHorizSignalData(signal, columnCount);
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                retValue = (int)ExportResult.ER_UnKow;
                // A failure while closing is swallowed, so the original exception is the one that
                // gets logged.
                try
                {
                    if (m_Excel != null)
                    {
                        m_Excel.Close();
                    }
                }
                catch (Exception) { }

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }


            return retValue;
        }


        /// <summary>
        /// 保存为横向的CSVxlsx
        /// 切割形态数据时 虽然允许读取的数据条数可能超过excel限制的1048576行 但我们不能在一个sheet页存超过1048575行 所以分两个页存储
        /// 实现在指定一个通道的时候把多个页数据保存到多个对应的通道的excel表格中去，
        /// 实现多个通道的数据保存成excel的时候只保存一个文件多个sheet表格
        /// 物理通道的Excel单元格所能存储的最大值只有256行×65535列
        /// 形态数据大于这个最大值 可是横向显示的话 行一定是固定的256行  列随着数据点增大而增多 所有不可能分批次保存通道数据 
        /// </summary>
        private int SaveBreakAsHorizonXLSX(Signal signal, long dataCount, StrList fns = null)
        {
            long signalDataCount = 0;
            int retValue = (int)OperationResult.OK;
            List<Signal> sgnlist = new List<Signal>();
            try
            {
                // The sheet count comes from GetRealDataCount for this signal. The dataCount
                // passed in is still used below as the end position for reading.
                signalDataCount = GetRealDataCount(signal, dataCount);
                int columnCount = CalSheetCount(signalDataCount);

                if (columnCount >= MAX_SHEET_COUNT)
                {
                    return (int)OperationResult.DATA_TOO_BIG;
                }

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    retValue = (int)OperationResult.CANCELED;
                }

                string textPath1 = string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT, ".xlsx");
                string textPath = Path.Combine(m_FileName, textPath1);

                //excel名称有重复时重名
                int i = 1;
                while (File.Exists(textPath))
                {
                    textPath1 = string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT + "_" + i.ToString(), ".xlsx");
                    textPath = Path.Combine(m_FileName, CheckFilePath(textPath1));
                    i++;
                }
                
                 m_Excel = new OfficeReport.Excel.OpenXmlExcel();
                m_Excel.CreateExcel(textPath, columnCount);

                // Start position in samples, truncated. For example, 100 Hz with a start of 1.25 s
                // gives 125.
                long startPos = (long)(signal.GetSampleFreq() * m_StartTime);
                List<double> timeDatas = new List<double>();
                List<double> datas = new List<double>();
                OfficeReport.Excel.Writers.ExcelRow oneRow = new OfficeReport.Excel.Writers.ExcelRow();
                List<OfficeReport.Excel.Writers.ExcelRow> totalWriterrows = new List<OfficeReport.Excel.Writers.ExcelRow>();
                // Set once a read moves startPos past dataCount; after that no more chunks are
                // read.
                bool flag = false;//是否已读取至结尾
                int count;
                int orderIdx;
                int nameIndex;
                List<double[]> tmpTimeDatas;
                List<double[]> tmpDatas;
                long tmpStartPos;
                List<double> tmpTimeDatas2;
                List<double> tmpDatas2;
                double[] tmpTimeData;
                double[] tmpData;
                long readDataCount;
                List<double> tmpTimeDatas3;
                List<double> tmpDatas3;
                int minCount;
                int j;
                // Fills sheets 1 to columnCount - 2, one sheet per pass. For example, columnCount
                // 5 fills sheets 1, 2 and 3.
                for (i = 1; i < columnCount - 1; i++)
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        retValue = (int)OperationResult.CANCELED;
                        break;
                    }
                    m_Excel.SetSheetIndex(i);

                    // count and orderIdx restart on each sheet. Sheet 1 first gets header rows
                    // from FillHorFirstPageHeader. Its orderIdx is then 2 for block serial
                    // signals, otherwise 1, which leaves COLUMN_MAX_COUNT - orderIdx point columns
                    // for this sheet.
                    count = 1;
                    orderIdx = 1;
                    if (i == 1)
                    {
                        FillHorFirstPageHeader(signal, ref totalWriterrows, ref oneRow, ref count);
                        orderIdx =signal.IsBlcokSerial()? 2:1;
                    }


                    tmpTimeDatas = new List<double[]>();
                    tmpDatas = new List<double[]>();
                    // Reads chunks of up to 1048576 points into the carry-over lists. It stops
                    // when they hold enough points for one sheet or when the end has been passed.
                    while (timeDatas.Count < COLUMN_MAX_COUNT - orderIdx && !flag)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            retValue = (int)OperationResult.CANCELED;
                            break;
                        }
                        tmpStartPos = startPos;
                        tmpTimeDatas2 = timeDatas;
                        tmpDatas2 = datas;
                        tmpTimeData = null;
                        tmpData = null;
                        // PickData advances tmpStartPos past what it read; the new position is
                        // copied back to startPos.
                        readDataCount = PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref tmpStartPos, 1048576, out tmpTimeData, out tmpData);//读取一屏数据
                        startPos = tmpStartPos;
                        // An empty read adds nothing, but the end check still runs so the loop can
                        // stop.
                        if (readDataCount == 0 || tmpTimeData.Length == 0)
                        {
                            tmpDatas2.AddRange(new List<double>(new double[0]));
                            tmpTimeDatas2.AddRange(new List<double>(new double[0]));
                            if (startPos > dataCount)
                            {
                                flag = true;
                            }
                            continue;
                        }
                        else
                        {
                            tmpDatas2.AddRange(new List<double>(tmpTimeData));
                            tmpTimeDatas2.AddRange(new List<double>(tmpData));
                            if (startPos > dataCount)
                            {
                                flag = true;
                            }
                        }


                    }

                    // These are the same list objects as timeDatas and datas. RemoveRange below
                    // trims the shared buffers, and whatever remains carries over to the next
                    // sheet.
                    tmpTimeDatas3 = timeDatas;
                    tmpDatas3 = datas;
                    // Let C be COLUMN_MAX_COUNT - orderIdx. At the end of the data, a buffer of C
                    // + 10 points puts C on this sheet and leaves 10 for the next. A smaller
                    // buffer goes out whole. If the end has not been reached, exactly C points are
                    // taken.
                    if (flag && tmpTimeDatas3.Count > 0)
                    {
                        //此时读取数据不满256列，剩余内容一并写入
                        if (tmpTimeDatas3.Count > COLUMN_MAX_COUNT - orderIdx)
                        {
                            tmpDatas.Add(tmpTimeDatas3.GetRange(0, COLUMN_MAX_COUNT - orderIdx).ToArray());
                            tmpTimeDatas.Add(tmpDatas3.GetRange(0, COLUMN_MAX_COUNT - orderIdx).ToArray());
                            tmpDatas3.RemoveRange(0, COLUMN_MAX_COUNT - orderIdx);
                            tmpTimeDatas3.RemoveRange(0, COLUMN_MAX_COUNT - orderIdx);
                        }
                        else
                        {
                            tmpDatas.Add(tmpTimeDatas3.ToArray());
                            tmpTimeDatas.Add(tmpDatas3.ToArray());
                            tmpDatas3.Clear();
                            tmpTimeDatas3.Clear();
                        }
                    }
                    else
                    {
                        tmpDatas.Add(tmpTimeDatas3.GetRange(0, COLUMN_MAX_COUNT - orderIdx).ToArray());
                        tmpTimeDatas.Add(tmpDatas3.GetRange(0, COLUMN_MAX_COUNT - orderIdx).ToArray());
                        tmpDatas3.RemoveRange(0, COLUMN_MAX_COUNT - orderIdx);
                        tmpTimeDatas3.RemoveRange(0, COLUMN_MAX_COUNT - orderIdx);
                    }

                    // 写Excel
                    // 写第0行，时间行
                    minCount = tmpTimeDatas[0].Length;
                    // Finds the shortest collected array. Only one is added per sheet here, so
                    // minCount is its length, and a zero length skips writing.
                    for (j = 0; j < tmpTimeDatas.Count; j++)
                    {
                        if (tmpTimeDatas[j].Length < minCount)
                        {
                            minCount = tmpTimeDatas[j].Length;

                        }
                    }
                    if (minCount != 0)
                    {
                        // Progress is (i - 1) / columnCount. For example, sheet 3 of 10 shows 20
                        // percent.
                        ProgressBarUtil.DisplayProcessBar((int)(((i - 1) / (double)columnCount) * 100), ObdeVio.MultiLanguage.GetText(4086));
                        sgnlist.Add(signal);
                        // SaveHorzData builds rows into oneRow and totalWriterrows and advances
                        // count and orderIdx. WriteToExcel then flushes them. sgnlist holds only
                        // this signal and is emptied afterward.
                        SaveHorzData(sgnlist, minCount, startPos, tmpDatas[0], tmpTimeDatas, ref count, ref orderIdx, ref oneRow, ref totalWriterrows);

                        WriteToExcel(ref oneRow, ref totalWriterrows);


                        sgnlist.Clear();
                        tmpTimeDatas.Clear();
                        tmpDatas.Clear();
                    }

                }
                m_Excel.Close();

            }
            catch (Exception ex)
            {
                retValue = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                    {
                        m_Excel.Close();
                    }
                }
                catch (Exception) { }
                
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return retValue;
        }

        protected int SaveAsVertXLSX(Signal signal, long dataCount, StrList fns = null)
        {
            // Returns OK without creating a file when no signals are set at all.
            if (m_Signals.Count == 0)
            {
                return (int)OperationResult.OK;
            }
            int retValue = (int)OperationResult.OK;

            try
            {
                int columnCount = CalSheetCount(dataCount);;
                // For stat signals, the sheet count comes from the number of stat records in the
                // selected span. endPos holds the span's point count, computed as in the non-block
                // case, and is not an end index.
                if (signal.IsStatSerial())
                {
                    long startPos = (long)(signal.GetSampleFreq() * m_StartTime);
                    long endPos = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                    long dataCounts = signal.GetReadStatDataCount(m_InstantIndex, startPos, endPos);
                    columnCount = CalSheetCount(dataCounts);
                }
                if (columnCount >= MAX_SHEET_COUNT)
                {
                    return (int)OperationResult.DATA_TOO_BIG;
                }

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    retValue = (int)OperationResult.CANCELED;
                }

                string textPath1 = string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT, ".xlsx");
                // Here the first name also goes through CheckFilePath, the same as the numbered
                // retries.
                string textPath = Path.Combine(m_FileName, CheckFilePath(textPath1));

                //excel名称有重复时重名
                int i = 1;
                while (File.Exists(textPath))
                {
                    textPath1 = string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT + "_" + i.ToString(), ".xlsx");
                    textPath = Path.Combine(m_FileName, CheckFilePath(textPath1));
                    i++;
                }

                m_Excel = new OfficeReport.Excel.OpenXmlExcel();
                m_Excel.CreateExcel(textPath, columnCount);
                // Writing starts at sheet 1, and OutVertSignalData writes the dataCount points
                // from there.
                m_Excel.SetSheetIndex(1);
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    retValue = (int)OperationResult.CANCELED;
                }

                OutVertSignalData(signal, dataCount);

                m_Excel.Close();
            }
            catch (Exception ex)
            {
                retValue = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                    {
                        m_Excel.Close();
                    }
                }
                catch (Exception) { }

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return retValue;
        }

        /// <summary>
        /// Works in two phases. First TextExport writes .txt files, with m_FileName and m_FileExt
        /// switched to .txt. Then the original extension is restored and each text file is either
        /// moved to a .csv name or converted to Excel with TextSaveAsExcel.
        /// </summary>
        protected int SaveAsCSV()
        {
            TextExport textSave = new TextExport();
            string fileExt = m_FileExt;
            m_FileExt = ".txt";
            // Replace changes every occurrence of the extension text. For example, "a.csv" becomes
            // "a.txt".
            m_FileName = m_FileName.Replace(fileExt, m_FileExt);
            bool bycsv = false;
            // Only a .csv target switches the formats and separator to commas. Any other extension
            // keeps the current separators and is converted to Excel later.
            if (string.Compare(fileExt, ".csv", true) == 0)
            {
                bycsv = true;
                m_Fmt = "{0},";
                m_Fmt2 = "{0},";
                m_Separator = ",";
            }

            StrList textSaveFilePath = new StrList();

            // m_DataExport is what TextExport reads, so it must see .txt too. TextExport adds the
            // paths of the files it writes to textSaveFilePath.
            m_DataExport.m_FileExt = m_FileExt;
            int value = textSave.SaveAsText(m_DataExport, textSaveFilePath);
            // The bar is closed after the text phase and opened again below for the move or
            // conversion phase.
            ProgressBarUtil.CloseProcessBar();

            // A failed text phase is returned as is, and nothing is moved or converted.
            if (value != (int)OperationResult.OK)
            {
                return value;
            }

            List<int> colArrArr = new List<int>();
            // A single entry of 1 is passed to TextSaveAsExcel for every conversion.
            colArrArr.Add(1);

            // Used by the single-file branch; it assumes TextExport produced at least one path.
            string textPath = textSaveFilePath[0];

            // Restores the extension so later file names and the branches below use the requested
            // format.
            m_FileName = m_FileName.Replace(m_FileExt, fileExt);
            m_FileExt = fileExt;

            ProgressBarUtil.StartProcessBar();

            try
            {
                if (m_ExportParam.IsSaveInOneFile)
                {
                    if (bycsv)
                    {
                        FileInfo fileinfo = new FileInfo(textPath);
                        if (fileinfo.Exists)
                        {
                            if (File.Exists(m_FileName))
                            {
                                // The existing target is deleted first, because FileInfo.MoveTo
                                // fails when the destination file exists.
                                File.Delete(m_FileName);
                            }
                            fileinfo.MoveTo(m_FileName);
                        }
                    }
                    else//切割数据时，floatdata在m_Signals中，Signals循环到最后值是空的
                    {
                        ProgressBarUtil.DisplayProcessBar(0, string.Format(ObdeVio.MultiLanguage.GetText(4109), ""));
                        ExcelSave.TextSaveAsExcel(textPath, m_FileName, colArrArr);
                    }
                }
                else
                {
                    if (bycsv)
                    {
                        // In the per-file case m_FileName is a folder. Each text file keeps its
                        // base name and gets the restored extension.
                        for (int i = 0; i < textSaveFilePath.Count; i++)
                        {
                            if (ProgressBarUtil.m_IsExportCanceled)
                            {
                                break;
                            }

                            string path = textSaveFilePath[i];

                            string destFileName = Path.Combine(m_FileName, Path.GetFileNameWithoutExtension(path) + m_FileExt);

                            FileInfo fileinfo = new FileInfo(path);
                            if (fileinfo.Exists)
                            {
                                if (File.Exists(destFileName))
                                {
                                    File.Delete(destFileName);
                                }
                                fileinfo.MoveTo(destFileName);
                            }

                        }
                    }
                    else//切割数据时，floatdata在m_Signals中，Signals循环到最后值是空的
                    {
                        for (int i = 0; i < textSaveFilePath.Count; i++)
                        {

                            if (ProgressBarUtil.m_IsExportCanceled)
                            {
                                value = (int)OperationResult.CANCELED;
                                break;
                            }
                            string oneSrcFile = textSaveFilePath[i];
                            string title = "";
                            // There can be more files than signals, so the title falls back to an
                            // empty string.
                            if (m_Signals.Count > i)
                            {
                                title = m_Signals[i].GetName();
                            }
                            // For example, file 1 of 4 shows 25 percent.
                            ProgressBarUtil.DisplayProcessBar((int)((i / (float)textSaveFilePath.Count) * 100), string.Format(ObdeVio.MultiLanguage.GetText(4109), title));
                            textPath = Path.Combine(m_FileName, Path.GetFileNameWithoutExtension(oneSrcFile) + m_FileExt);
                            ExcelSave.TextSaveAsExcel(oneSrcFile, textPath, colArrArr);
                        }
                        ProgressBarUtil.CloseProcessBar();
                    }
                }
                textSaveFilePath = null;
            }
            catch (Exception ex)
            {
                // On any error, logs it, shows the message, closes the bar and returns CANCELED.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                MessageBox.Show(ex.Message);
                ProgressBarUtil.CloseProcessBar();
                value = (int)OperationResult.CANCELED;
            }

            return value;
        }

        protected int SaveAsVertCanXLSX(List<Signal> signals)
        {
            int retValue = (int)OperationResult.OK;
            List<string> sheetNonums = new List<string>();
            // Groups signals by message name. Each group becomes one workbook, named after its
            // first signal.
            Dictionary<string, List<Signal>> sgndicts = new Dictionary<string, List<Signal>>();
            foreach (var sgn in signals)
            {
                string messageName = sgn.StrMessageName();
                if (!sgndicts.Keys.Contains(messageName))
                {
                    sgndicts.Add(messageName, new List<Signal>());
                }
                sgndicts[messageName].Add(sgn);
            }

            Signal mysgn;
            long len;
            int sheetmax, k;
            string strname1;

            try
            {
                foreach (KeyValuePair<string, List<Signal>> sgnpair in sgndicts)
                {
                    if (sgnpair.Value.Count == 0)
                        continue;
                    mysgn = sgnpair.Value[0];
                    len = 0;
                    // The data count and sheet count for the whole group are taken from its first
                    // signal only.
                    CalCanDataCount(mysgn, out len, m_InstantIndex);
                    sheetmax = CalCanSheetCount(len);
                    // The sheet count is capped at 10.
                    if (sheetmax > 10)
                    {
                        sheetmax = 10;
                    }//防止创建sheet页数超过10页出错

                    // Sheet names for key "M" with 3 sheets are "M", "M(1)" and "M(2)".
                    for (k = 0; k < sheetmax; k++)
                    {
                        strname1 = "";
                        if (k == 0)
                        {
                            strname1 = sgnpair.Key;
                        }
                        else
                        {
                            strname1 = sgnpair.Key + "(" + k + ")";
                        }
                        sheetNonums.Add(strname1);
                    }

                    string textPath1 = string.Format("{0}_{1}{2}", mysgn.GetName(), m_FileDT, ".xlsx");
                    string textPath = Path.Combine(m_FileName, CheckFilePath(textPath1));
                    int i = 1;
                    while (File.Exists(textPath))
                    {
                        textPath1 = string.Format("{0}_{1}{2}", mysgn.GetName(), m_FileDT + "_" + i.ToString(), ".xlsx");
                        textPath = Path.Combine(m_FileName, CheckFilePath(textPath1));
                        i++;
                    }

                    m_Excel = new OfficeReport.Excel.OpenXmlExcel();
                    m_Excel.CreateExcel(textPath, sheetNonums);


                    // When source data output is off, the workbook is created with its sheet names
                    // only and the method returns at once, so later groups are not processed.
                    if (!m_ExportParam.m_IsOutPutSourceData)
                    {
                        m_Excel.Close();
                        return retValue;
                    }

                    List<Signal> signalArray = sgnpair.Value;//保存的CAN信号
                   


                    m_Excel.SetSheetIndex(m_Excel.PageIndex + 1);

                    long dataStartPos = 0;
                    int totalBlockNum = 0;
                    long blockDataCnt = 0;
                    // The per-channel point count over the span comes from the first signal.
                    // CalPerChRead splits it into totalBlockNum blocks of blockDataCnt points and
                    // gives the start position.
                    long perChDataCnt = (long)Math.Ceiling(signalArray[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                    CalPerChRead(signalArray[0], out dataStartPos, perChDataCnt, out totalBlockNum, out blockDataCnt);//计算读取各个通道数据的位置和数量
                    Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                    // Each signal's read position is keyed by serial number and starts at
                    // dataStartPos. Two signals with the same serial number would make Add throw.
                    signalArray.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });//获取各个通道上一次读取数据的位置
                    
                    int rowCount = 1;
                    // Writes the header rows and moves rowCount past them.
                    OfficeReport.Excel.Writers.ExcelRowsSet tmprset = FillHeaderRowsSet(signalArray, m_InstantIndex, ref rowCount);                    
                    m_Excel.AddRow(tmprset);

                    List<OfficeReport.Excel.Writers.ExcelRow> oneRow = new List<OfficeReport.Excel.Writers.ExcelRow>();
                    for (int i1 = 1; i1 <= totalBlockNum; i1++)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            retValue = (int)OperationResult.CANCELED;
                            break;
                        }

                        long tmpsize = 0;
                        // The last block takes the remainder. 2501 points in blocks of 1000 read
                        // 1000, 1000 and 501; 3000 points read 1000 three times, because a zero
                        // remainder becomes a full block.
                        if (i1 == totalBlockNum)
                        {
                            tmpsize = perChDataCnt % blockDataCnt;
                            if (tmpsize == 0)
                            {
                                tmpsize = blockDataCnt;
                            }
                        }
                        else
                        {
                            tmpsize = blockDataCnt;
                        }


                        List<double[]> datas = new List<double[]>();
                        List<double[]> timedatas = new List<double[]>();
                        long tmpTimeStartPos = dataStartPos;
                        for (int j = 0; j < signalArray.Count; j++)
                        {
                            double[] expectedTime = null; double[] expectedData = null;                          
                            long tmplastpos = lastPoses[signalArray[j].GetSerialNumber()];
                            // Each signal continues from its own last position, and the advanced
                            // position is stored back so the next block carries on from there.
                            long readnum = PickData(signalArray[j], m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref tmplastpos, tmpsize, out expectedTime, out expectedData);
                            lastPoses[signalArray[j].GetSerialNumber()] = tmplastpos;
                            // Empty arrays keep the lists aligned with signalArray by index.
                            if (readnum == 0 || expectedTime.Length == 0)
                            {
                                datas.Add(new double[0]);
                                timedatas.Add(new double[0]);
                                continue;
                            }
                            else
                            {
                                datas.Add(expectedTime);
                                timedatas.Add(expectedData);
                                // dataStartPos follows the last successful read. tmpTimeStartPos
                                // keeps the block's start for SaveVertData.
                                dataStartPos = tmplastpos;
                            }
                        }


                        // Only rows that every signal has are written. For example, lengths 1000
                        // and 998 write 998 rows. If any signal read nothing, minCount is 0 and
                        // the whole block is skipped.
                        int minCount = datas[0].Length;
                        for (int j = 0; j < datas.Count; j++)
                        {
                            if (datas[j].Length < minCount)
                            {
                                minCount = datas[j].Length;
                            }
                        }
                        if (minCount != 0)
                        {
                            ProgressBarUtil.DisplayProcessBar((int)(((i1 - 1) / (double)totalBlockNum) * 100), mysgn.GetName());
                            // SaveVertData builds the block's rows into oneRow and advances
                            // rowCount; WriteToExcel then writes them to the sheet.
                            SaveVertData(signalArray, minCount, tmpTimeStartPos, timedatas[0], datas, ref rowCount, ref oneRow);//按时间顺序保存Signals
                            WriteToExcel(ref oneRow);
                        }
                    }

                    m_Excel.Close();

                }
                // A cancel seen at any point during the groups is reported as CANCELED.
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    retValue = (int)OperationResult.CANCELED;

                }

                m_Excel.Close();


            }
            catch (Exception ex)
            {
                retValue = (int)ExportResult.ER_UnKow;
                try
                {
                    if (m_Excel != null)
                    {
                        m_Excel.Close();
                    }
                }
                catch (Exception) { }

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }



            return retValue;

        }


    }
}
