/*
 * Exports the active run's recorded signals to a text file or an Excel workbook. OutPut stores the
 * parameters and project and collects the active signals. Save_Export then picks the format from
 * OutputType, gets a path from a save dialog and stops if none was chosen. Both paths read all of
 * the active run's data at once, convert the float series to double and write rows made of an
 * optional time cell plus one cell per signal. The text path writes in blocks with a progress bar
 * and can be cancelled. The Excel path builds every row in memory, writes them in one call and
 * closes the workbook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using MilaRix;
using FenbeVel;
using ExportData;
using ExportDataPlugin;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using OpenXmlExcel = OfficeReport.Excel.OpenXmlExcel;

namespace MilaRix
{
    public class MeasureExport : ExportData.TextExport
    {
        /// <summary>
        /// Set only through the SetFileName callback passed to the save dialog.
        /// </summary>
        private string m_FileName;  // 导出文件的名称
        /// <summary>
        /// A new workbook is created for each Excel export and closed in that method's finally
        /// block.
        /// </summary>
        private OpenXmlExcel m_Excel;  // 2007下导出需要一次性写入

        /// <summary>
        /// 采样界面调用导出
        /// </summary>
        /// <param name="param"></param>
        /// <param name="usesel"></param>
        /// <param name="project"></param>
        /// <param name="baseControl"></param>
        /// <returns></returns>
        public bool OutPut(ExportParam param, ExportUserSelTmpParam usesel, CommonControl baseControl, IProject project = null)
        {
            // A null param returns before any field is changed.
            if (param == null) return false;
            m_ExportParam = param;
            m_UseSelParam = usesel;
            m_Project = project;

            // Only run signals of type 1 are collected into m_Signals. Both export paths read
            // m_Signals[0], so at least one has to be found.
            List<int> runTypes = new List<int> { 1 };
            project.FindActiveRunSignal(runTypes, ref m_Signals, true, false);

            return Save_Export();
        }


        /// <summary>
        /// 保存导出
        /// </summary>
        private bool Save_Export()
        {
            bool bRet = false;
            // Only output types 2 and 0 are handled. Any other value returns false without opening
            // a dialog.
            switch (m_ExportParam.OutputType)
            {
                case 2: // 文本
                    // The dialog hands the chosen path to SetFileName, so the check below reads
                    // what this call set.
                    OpenFile(461);
                    if (string.IsNullOrEmpty(m_FileName))
                        return false;   //未选择文件路径则返回
                    bRet = TextExport();
                    break;
                case 0:
                    OpenFile(4059);
                    if (string.IsNullOrEmpty(m_FileName))
                        return false;   //未选择文件路径则返回
                    bRet = ExcelExport();
                    break;
            }
            return bRet;
        }


        /// <summary>
        /// 文本格式导出数据
        /// </summary>
        /// <returns></returns>
        private bool TextExport()
        {
            bool bRet = SaveSourceDataWhileSampling();
            return bRet;
        }

        /// <summary>
        /// 采样过程中导出原始数据
        /// </summary>
        private bool SaveSourceDataWhileSampling()
        {
            // The first signal supplies the start time, sample frequency and digit counts for the
            // whole file.
            Signal signalInfo = m_Signals[0];

            StreamWriter swDataFile = null;
            try
            {
                Project.DHProject dhProject = m_Project as Project.DHProject;
                if (dhProject == null)
                {
                    return false;
                }
                Project.Run activeRun = dhProject.GetActiveRun();
                if (activeRun == null)
                {
                    return false;
                }
                List<string> signalNameList;
                List<float[]> yDatas;
                double[] xDatas;
                // ReadAllData returns the row count. The block copies below assume that xDatas and
                // each array in yDatas hold at least that many values, with the y arrays in the
                // same order as signalNameList.
                int ReadDataLen = activeRun.ReadAllData(out signalNameList, out yDatas, out xDatas);

                List<double[]> yDataList = new List<double[]>();
                foreach (var model in yDatas)
                {
                    yDataList.Add(Array.ConvertAll<float, double>(model, c => (double)c));
                }

                swDataFile = BuildTextHeaderWhileSampling(m_FileName, m_InstantIndex, signalNameList);

                signalInfo.GetStartSampleTime(m_InstantIndex);
                int splitTime = 1;
                // About 2^20 values are shared among the signals: 8 signals give 131072 rows per
                // block. The 1024 floor applies with many signals; 2000 signals give 524, which is
                // raised to 1024.
                int sampleNum = 1048576 / m_Signals.Count;
                if (sampleNum < 1024)
                    sampleNum = 1024;
                // The block count rounds up. For example, 300000 rows at 131072 per block gives 3
                // blocks: 131072, 131072 and 37856. When the rows divide exactly, no extra block
                // is added, and the last block is reset to a full sampleNum below.
                splitTime = (ReadDataLen + sampleNum - 1) / sampleNum;

                int startIndex = 0;

                for (int i = 1; i <= splitTime; i++)
                {
                    // Cancellation is checked before each block. The partly written file is closed
                    // and deleted.
                    if (m_IsExportCanceled)
                    {
                        CloseStream(swDataFile);
                        File.Delete(m_FileName);
                        return false;
                    }
                    int dataCount = 0;
                    // Only time-series signals are split into blocks. Otherwise each block takes
                    // ReadDataLen rows starting at startIndex.
                    if (m_Signals[0].IsTimeSerial())
                    {
                        if (i == splitTime)
                        {
                            dataCount = ReadDataLen % sampleNum;
                            if (dataCount == 0)
                                dataCount = sampleNum;
                        }
                        else
                            dataCount = sampleNum;
                    }
                    else
                        dataCount = ReadDataLen;

                    double[] xData = new double[dataCount];
                    List<double> yData = new List<double>();

                    Array.ConstrainedCopy(xDatas, startIndex, xData, 0, dataCount);

                    // yData is laid out signal by signal. With 3 signals and 100 rows, signal 0
                    // fills indexes 0–99 and signal 1 fills 100–199, which is why SaveVerticalData
                    // reads row r of column col at r + dataCount * col.
                    foreach (var item in yDataList)
                    {
                        double[] temp = new double[dataCount];
                        Array.ConstrainedCopy(item, startIndex, temp, 0, dataCount);
                        yData.AddRange(temp);
                    }


                    double[] data2 = yData.ToArray();
                    startIndex += dataCount;

                    // Progress is reported before each block is written. With 3 blocks it shows 0,
                    // 33 and 66, so it never reaches 100 here.
                    DisplayProcessBar((int)(((double)(i - 1) / splitTime) * 100), ObdeVio.MultiLanguage.GetText(4086));
                    SaveVerticalData(swDataFile, data2, xData, null, dataCount, signalNameList.Count, signalInfo, null);
                }
                CloseStream(swDataFile);
                // The text path returns true after a complete write. Save_Export passes this
                // value through.
                return true;
            }
            catch (Exception e)
            {
                // On any exception the error is logged, the writer closed and false returned.
                // Whatever was already written stays on disk.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
                CloseStream(swDataFile);
                return false;
            }
        }

        /// <summary>
        /// 生成文本头信息
        /// </summary>
        /// <param name="fn"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="singalNames"></param>
        /// <returns></returns>
        private StreamWriter BuildTextHeaderWhileSampling(string fn, int nInstantIndex, List<string> singalNames)
        {
            if (File.Exists(fn))
            {
                File.Delete(fn);
            }
            StreamWriter swDataFile = null;
            // The encoding depends only on IsSaveChannelNumber: UTF-8 when channel names are
            // saved, the system default otherwise.
            if (m_ExportParam.IsSaveChannelNumber)
            {
                swDataFile = new StreamWriter(fn, false, Encoding.UTF8);
            }
            else
            {
                swDataFile = new StreamWriter(fn, false, Encoding.Default);
            }

            if (m_ExportParam.IsSaveSampleDate)
            {
                swDataFile.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4033));
            }
           
            // The name row is written only when names are saved and everything goes into one file,
            // and only then does the header end with a line break. Otherwise a sample-date cell
            // shares its line with the first data row.
            if (m_ExportParam.IsSaveChannelNumber)
            {
                bool isExistButton = false;
                if (m_ExportParam.IsSaveInOneFile)
                {
                    isExistButton = true;
                    foreach (string sg in singalNames)
                    {
                        swDataFile.Write(m_Fmt, sg);
                    }
                }
                if (isExistButton)
                {
                    swDataFile.WriteLine();
                }
            }
            return swDataFile;
        }

        /// <summary>
        /// Writes dataCount rows. Each row has an optional time cell, one cell per signal and an
        /// optional average cell. Relative mode writes the x value rounded to xdc digits. Absolute
        /// mode turns x into a date-time string using the signal's start time and super-add info.
        /// </summary>
        private void SaveVerticalData(StreamWriter sw, double[] data, double[] xData, double[] dataAve, long dataCount, int signalCount, Signal signal, string[] sns = null)
        {
            int dc = GetDigitalCount();
            int xdc = Signal.GetXDigitalCount(signal);
            int m_UserType = signal.GetSignalType();
            long nStartBackTime = signal.GetStartSampleTime(0);

            bool isSaveTime = m_ExportParam.IsSaveTime;
            int timeType = GetTimeType();
            if (m_ExportParam.IsRelativeTime)
            {
                double freq = signal.GetSampleFreq();
                for (int r = 0; r < dataCount; r++)
                {
                    if (isSaveTime)
                    {
                        //当导出波形数据到TXT文本文件，并且导出选项中选择显示数据空行
                        if (m_ExportParam.IsTrigExistBlankLine)
                        {
                            //波形数据中采样时间上存在空行
                            double temp = xData[r] - m_LastTime;
                            // A blank line goes in where consecutive x values are at least two
                            // sample periods apart: at 1000 Hz, a jump of 0.002 or more adds one.
                            // m_LastTime carries over between calls, so a gap at a block border is
                            // still found.
                            if (temp >= 2 / freq)
                            {
                                sw.Write(Environment.NewLine);
                            }
                            m_LastTime = xData[r];
                        }
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[r], xdc));
                    }
                    for (int col = 0; col < signalCount; col++)
                    {
                        string sss = TransforData(m_Signals[col].GetSignalType(), m_Signals[col].GetMeasureType(), data[r + dataCount * col], dc);
                        sw.Write(m_Fmt, sss);
                    }
                    if (null != dataAve && dataAve.Length > r)
                    {
                        sw.Write(m_Fmt2, ObdeVio.ExtFun.Round(dataAve[r], dc));
                    }
                    sw.WriteLine();
                }
            }
            else
            {
                string timeFormatStr = GetTimeFormatString(xdc);
                // The flag is cleared here, so m_LastTime is seeded from the first x value only
                // while m_IsFirst is still set.
                if (m_IsFirst)
                {
                    m_LastTime = xData[0];
                    m_IsFirst = false;
                }
                var machineList = GetAllOutputMachine(signal);
                double freq = signal.GetSampleFreq();

                List<SUPERADD_SAMPLEPOS> superInfo = signal.GetSuperAddInfo();

                for (int r = 0; r < dataCount; r++)
                {
                    if (isSaveTime)
                    {
                        string strXDataTime;
                        int nMilliSecond = 0;
                        strXDataTime = signal.GetValueTime(superInfo, nStartBackTime, xData[r], timeType, out nMilliSecond, 0).ToString(timeFormatStr);
                        // GPS time appends the milliseconds as three decimals. For 250 ms the text
                        // "0.250" loses its first character, leaving ".250" after the time text.
                        if (m_ExportParam.IsGPSTime)
                        {
                            string timeStr = string.Format("{0:F3}", nMilliSecond / 1000.0);
                            strXDataTime = strXDataTime + timeStr.Substring(1, timeStr.Length - 1);
                        }
                        sw.Write(m_Fmt, strXDataTime);
                    }

                    for (int col = 0; col < signalCount; col++)
                    {
                        string val = TransforData(m_Signals[col].GetSignalType(), m_Signals[col].GetMeasureType(), data[r + dataCount * col], dc);
                        sw.Write(m_Fmt, val);
                    }
                    if (null != dataAve && dataAve.Length > r)
                    {
                        sw.Write(ObdeVio.ExtFun.Round(dataAve[r], dc));
                    }
                    sw.WriteLine();
                }
            }
            sns = null;
        }


        /// <summary>
        /// Excel表格导出
        /// </summary>
        /// <returns></returns>
        private bool ExcelExport()
        {
            try
            {
                Project.DHProject dhProject = m_Project as Project.DHProject;
                if (dhProject == null)
                {
                    return false;
                }
                Project.Run activeRun = dhProject.GetActiveRun();
                if (activeRun == null)
                {
                    return false;
                }
                List<string> signalNameList;
                List<float[]> yDatas;
                double[] xDatas;
                int ReadDataLen = activeRun.ReadAllData(out signalNameList, out yDatas, out xDatas);

                List<double[]> yDataList = new List<double[]>();
                foreach (var model in yDatas)
                {
                    yDataList.Add(Array.ConvertAll<float, double>(model, c => (double)c));
                }

                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, 3);    //设置导出窗体总页数为3
                m_Excel.SetSheetIndex(1, null);

                // Converts m_StartTime into a sample index using the first signal's rate, for
                // example 1000 Hz and 2.5 give 2500. Each row r then passes index 2500 + r to
                // GetValueTime.
                long absoluteTimeStartPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
                int row_Index = 1;
                // row_Index moves past the header only if a header row was produced, so data rows
                // start directly below it.
                ExcelRowsSet excelRows = FillHeaderBySignalNameListRowsSet(signalNameList, m_InstantIndex, ref row_Index);
                m_Excel.AddRow(excelRows);

                List<ExcelRow> dataRow = new List<ExcelRow>();
                // Every data row is collected in dataRow first and then handed to the workbook in
                // a single WriteToExcel call.
                SaveVertData(m_Signals, ReadDataLen, absoluteTimeStartPos, xDatas, yDataList, null, ref row_Index, ref dataRow);

                WriteToExcel(ref dataRow);
            }
            catch (Exception ee)
            {
                // An exception gives false without logging. The finally block closes the workbook
                // in both outcomes.
                return false;
            }
            finally
            {
                if (m_Excel != null)
                {
                    m_Excel.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one ExcelRow per sample with 1-based columns: an optional time part, one cell per
        /// signal, then one average cell for each signal that has a value at row r. With
        /// IsShowAllTime, both the rounded x value and the converted time get a column, so signals
        /// start at column 3 instead of 2. Without IsSaveTime, they start at column 1.
        /// </summary>
        protected void SaveVertData(List<Signal> signals, int dataCount, long absoluteTimeStartPos, double[] xData, List<double[]> yData, List<double[]> averageData, ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            int dc = GetDigitalCount();
            int xdc = Signal.GetXDigitalCount(signals[0]);
            int m_UserType = signals[0].GetSignalType();

            int timeType = GetTimeType();
            long nStartBackTime = signals[0].GetStartSampleTime(m_InstantIndex);
            string timeFormatStr = GetTimeFormatString(xdc);
            if (m_IsFirst)
            {
                m_LastTime = xData[0];
                m_IsFirst = false;
            }
            var machineList = GetAllOutputMachine(signals[0]);
            double freq = signals[0].GetSampleFreq();
            List<SampleEvent> sampleEventsList = new List<SampleEvent>();
            if (m_ExportParam.m_IsSaveMark && m_Project != null)
            {
                sampleEventsList = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
            }
            ExcelCell xCell = null;
            int nMilliSecond = 0;

            List<SUPERADD_SAMPLEPOS> superInfo = signals[0].GetSuperAddInfo();

            for (int r = 0; r < dataCount; r++)
            {
                ExcelRow excelRow = new ExcelRow() { };
                int y_Index = 1;
                if (m_ExportParam.IsSaveTime)
                {
                    if (m_ExportParam.IsShowAllTime)
                    {
                        xCell = new ExcelCell();
                        xCell.X = rowIndex; xCell.Y = y_Index++;
                        xCell.Value = ObdeVio.ExtFun.Round(xData[r], xdc);
                        excelRow.Cells.Add(xCell);

                        xCell = new ExcelCell();
                        xCell.X = rowIndex; xCell.Y = y_Index++;
                        // This second time cell is added to the row at the shared Add call after
                        // the if/else.
                        xCell.Value = signals[0].GetValueTime(superInfo, nStartBackTime, xData[r], timeType, out nMilliSecond, absoluteTimeStartPos + r);
                    }
                    else
                    {
                        xCell = new ExcelCell();
                        xCell.X = rowIndex; xCell.Y = y_Index++;
                        if (m_ExportParam.IsRelativeTime)
                        {
                            xCell.Value = ObdeVio.ExtFun.Round(xData[r], xdc);
                        }
                        else
                        {
                            xCell.Value = signals[0].GetValueTime(superInfo, nStartBackTime, xData[r], timeType, out nMilliSecond, absoluteTimeStartPos + r);
                        }
                    }
                    excelRow.Cells.Add(xCell);
                }

                for (int col = 0; col < signals.Count; col++)
                {
                    xCell = new ExcelCell();
                    xCell.X = rowIndex; xCell.Y = y_Index++;
                    // Values come from yData[col][r], while type checks use m_Signals[col].
                    // ExcelExport passes m_Signals as signals, so the two match there, and yData
                    // needs one array per signal.
                    object val = ExcelTransforData(m_Signals[col].IsTimeSerial(), m_Signals[col].GetMeasureType(), yData[col][r], dc);
                    xCell.Value = val;
                    excelRow.Cells.Add(xCell);
                }

                if (null != averageData)
                {
                    // 导出平均值
                    for (int i = 0; i < signals.Count; i++)
                    {
                        if (averageData[i].Length > r)
                        {
                            xCell = new ExcelCell();
                            xCell.X = rowIndex; xCell.Y = y_Index++;
                            xCell.Value = ExcelTransforData(m_Signals[i].IsTimeSerial(), m_Signals[i].GetMeasureType(), averageData[i][r], dc);
                            excelRow.Cells.Add(xCell);
                        }
                    }
                }
                // rowIndex is passed by reference, so the caller sees the row after the last data
                // row.
                rowIndex = rowIndex + 1;
                dataRow.Add(excelRow);
            }
        }

        /// <summary>
        /// 生成Excel表头
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="rowIndex"></param>
        private ExcelRowsSet FillHeaderBySignalNameListRowsSet(List<string> lstSignal, int nInstantIndex, ref int rowIndex)
        {
            ExcelRowsSet excelRows = new ExcelRowsSet();
            // Without signal names, no header is produced and rowIndex stays unchanged.
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return excelRows;
            }
            ExcelRow excelRow = null;
            bool isSaveRow = false;

            // The sample-date cell and the channel-name cells use the same rowIndex, so they form
            // one sheet row: the date in column 1 and names from column 2. That matches the data
            // layout with a single time column.
            if (m_ExportParam.IsSaveSampleDate)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, string.Format("{0}", MultiLanguage.GetText(4033)), ref excelRow);
                isSaveRow = true;
                excelRows.Add(excelRow);
            }
            if (m_ExportParam.IsSaveChannelNumber)
            {
                excelRow = new ExcelRow();
                if (m_ExportParam.IsSaveInOneFile)
                {
                    int column = 2;
                    // Names are added only for vertical export. Horizontal export gets no name
                    // row.
                    if (!m_ExportParam.m_IsHorizionExport)
                    {
                        isSaveRow = true;
                        foreach (string sgName in lstSignal)
                        {
                            AddExcelCell(rowIndex, column, sgName, ref excelRow);
                            column++;
                        }
                        excelRows.Add(excelRow);
                    }
                }
            }
            // rowIndex advances once for the whole header, for example from 1 to 2.
            if (isSaveRow)
            {
                rowIndex++;
            }
            return excelRows;
        }

        private void AddExcelCell(int rowIndex, int columnIndex, string val, ref ExcelRow excelRow)
        {
            ExcelCell excelCell = new ExcelCell();
            excelCell.X = rowIndex; excelCell.Y = columnIndex;
            excelCell.Value = val;
            excelRow.Cells.Add(excelCell);
        }

        /// <summary>
        /// Rows without cells are dropped. If every row is empty, nothing is written and dataRow
        /// keeps its contents. Otherwise the remaining rows go out in one AddRow call, and the
        /// caller's list is replaced with a new empty one through the ref parameter.
        /// </summary>
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            bool isFull = false;
            ExcelRowsSet excelRowsSet = new ExcelRowsSet();
            for (int r = 0; r < dataRow.Count; r++)
            {
                if (dataRow[r].Cells.Count > 0)
                {
                    isFull = true;
                    excelRowsSet.Add(dataRow[r]);
                }
            }
            if (isFull)
            {
                m_Excel.AddRow(excelRowsSet);
                dataRow = new List<ExcelRow>();
            }
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="filterID">过滤类型</param>
        public void OpenFile(int filterID)
        {
            // The dialog returns the path through the SetFileName callback rather than a return
            // value.
            WpfUtil.SaveFile(filterID, ValteRio.Desktop, SetFileName, 4030, false);
        }

        /// <summary>
        /// 设置文件路径
        /// </summary>
        /// <param name="fileName"></param>
        public void SetFileName(string fileName)
        {
            m_FileName = fileName;
        }
    }
}
