/*
 * Writes a set of signals into an Excel workbook through OpenXmlExcel, in one of two layouts: each
 * channel as a row with samples across columns, or each channel as a column with samples down
 * rows. SetParam must be called first. It stores the export parameters, a private copy of the
 * signal list, the target path, the controller used for progress tips and the file counters.
 * Output then sizes the workbook from the first signal's sample range and writes the header rows.
 * It reads every signal in chunks, trims each chunk to the shortest signal and turns it into cells
 * buffered in ExcelRow lists, which WriteToExcel flushes and empties. Output returns 10 when the
 * estimated sheet count reaches 512 and 0 otherwise, including after an exception has been logged.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using Algorithm;
namespace MilaRix
{
    /// <summary>
    /// Holds per-export state; calling SetParam again replaces the signal list rather than
    /// appending to it, and each Output call creates a new workbook object.
    /// </summary>
    class ExcelExport
    {
        /// <summary>
        /// Total number of samples, summed over all channels, that CalPerChRead aims to read per
        /// chunk in vertical mode; it is divided by the channel count to get the per-channel chunk
        /// size.
        /// </summary>
        protected const int DataCountEachTime = 1048576;
        /// <summary>
        /// Most sample columns placed on one sheet in horizontal mode, one below the 16384-column
        /// limit of an xlsx worksheet.
        /// </summary>
        private const int HORIZ_MAX_COUNT = 16383;
        /// <summary>
        /// Row number after which the vertical path moves to a new sheet; with the check in
        /// CheckVertAndChangeToNextSheet, the last row written on a sheet is 1048576, the xlsx
        /// maximum.
        /// </summary>
        private const int ROW_MAX_COUNT = 1048575;


        /// <summary>
        /// Used only for ShowTip progress messages and for HideTip once the workbook is closed.
        /// </summary>
        private Common.IMainController m_MainController;
        private MDExportParam m_ExportParam;
        private List<Signal> m_Signals;
        /// <summary>
        /// Created anew in each Output call; every buffered row reaches the file through it.
        /// </summary>
        private OpenXmlExcel m_Excel;
        private string m_FileName;
        /// <summary>
        /// m_totalFileCount and m_currentFileIndex feed only the progress text, as its first two
        /// format arguments.
        /// </summary>
        int m_totalFileCount = 0;
        int m_currentFileIndex = 0;
        /// <summary>
        /// Never assigned after its initializer, so every read and every start-time lookup uses
        /// instant 0.
        /// </summary>
        int m_InstantIndex = 0;
        #region Construction

        public ExcelExport()
        {
            m_Signals = new List<Signal>();
        }
        #endregion
        #region 基本的参数设置
        /// <summary>
        /// Number of decimal places used when rounding signal values in SaveHorzData and
        /// SaveVertData; fixed at 3.
        /// </summary>
        private int GetDigitalCount()
        {
            return 3;
        }

        /// <summary>
        /// Builds a DateTime format with one to three fractional-second digits: values below 2 keep
        /// the single f, 2 gives ff, and 3 or more is capped at fff, so 5 yields yyyy-MM-dd
        /// HH:mm:ss.fff.
        /// </summary>
        private string GetTimeFormatString(int timeDigital)
        {
            string TimeFormatString = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital >= 2)
            {
                if (timeDigital >= 3)
                    timeDigital = 3;
                for (int i = 2; i <= timeDigital; i++)
                    TimeFormatString += "f";
            }
            return TimeFormatString;
        }
        #endregion
        /// <summary>
        /// Must run before Output. The signals are copied into m_Signals, so later changes to the
        /// caller's list do not affect the export, and a null lstSignal throws in the foreach.
        /// </summary>
        public void SetParam(MDExportParam exportParam, List<Signal> lstSignal, string filePath, Common.IMainController MainController, int totalFileCount, int currentFileIndex)
        {
            m_ExportParam = exportParam;
            m_Signals.Clear();
            foreach (Signal signal in lstSignal)
            {
                this.m_Signals.Add(signal);
            }
            m_FileName = filePath;
            m_MainController = MainController;
            this.m_totalFileCount = totalFileCount;
            this.m_currentFileIndex = currentFileIndex;
        }

        #region 纵向
        /// <summary>
        /// 填充附加信息列（纵向按行导出时用）
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, string val, ref ExcelRow excelRow)
        {
            // X carries the row and Y the column, the same convention SaveHorzData and
            // SaveVertData use when they build cells directly.
            ExcelCell ec = new ExcelCell();
            ec.X = rowIndex;
            ec.Y = columnIndex;
            ec.Value = val;
            excelRow.Cells.Add(ec);
        }
        /// <summary>
        /// 括号备注说明行
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="rowIndex"></param>
        private ExcelRowsSet FillHeaderRowsSet(List<Signal> lstSignal, ref int rowIndex)
        {
            ExcelRowsSet rowSet = new ExcelRowsSet();
            // An empty signal list yields an empty set without moving rowIndex, so callers that
            // add the set write nothing.
            if (lstSignal == null || lstSignal.Count == 0)
                return rowSet;

            ExcelRow row1 = new ExcelRow();
            // The title cell at row 1, column 1 joins one localized text with either the
            // application version or the configured comment, chosen by IsUseMDServerComment.
            if (m_ExportParam.IsUseMDServerComment)
            {
                row1.Cells.Add(new ExcelCell() { X = 1, Y = 1, Value = (ObdeVio.MultiLanguage.GetText(38140) + ViewControl.ViewUtil.GetVersion()) });
            }
            else
            {
                row1.Cells.Add(new ExcelCell() { X = 1, Y = 1, Value = (ObdeVio.MultiLanguage.GetText(38140) + m_ExportParam.MDServerComment) });
            }
            rowSet.Add(row1);
            // rowIndex advances by one so the rows that follow start on row 2.
            rowIndex++;
            return rowSet;
        }
        /// <summary>
        /// 时间段和备注行
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="rowIndex"></param>
        private ExcelRow FillVertTwoRowsSet(List<Signal> lstSignal, ref int rowIndex)
        {
            ExcelRow row1 = new ExcelRow();
            if (lstSignal == null || lstSignal.Count == 0)
                return row1;

            // Columns 1 and 2 hold the two time labels and signal names start at column 3,
            // matching the date-time, x value and signal columns SaveVertData writes under them.
            int j = 1;
            //入库时间和触发时间
            AddExcelCell(rowIndex, j, ObdeVio.MultiLanguage.GetText(38141), ref row1);
            j++;         
            
            AddExcelCell(rowIndex, j, ObdeVio.MultiLanguage.GetText(38142), ref row1);
            j++;
            
            foreach (Signal signalData in lstSignal)
            {
                AddExcelCell(rowIndex, j, signalData.GetName(), ref row1);
                j++;
            }
            rowIndex++;
            return row1;
        }

        /// <summary>
        /// 单位行
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="rowIndex"></param>
        private ExcelRow FillVertThirdRowsSet(List<Signal> lstSignal, ref int rowIndex)
        {
            ExcelRow row3 = new ExcelRow();
            if (lstSignal == null || lstSignal.Count == 0)
                return row3;
            int j = 1;

            // The unit row is placed at row 3 whatever rowIndex holds; in vertical mode it follows
            // the title and the name row, so the two agree.
            AddExcelCell(3, j, "hh:mm:ss", ref row3);
            j++;

            AddExcelCell(3, j, "s", ref row3);
            j++;

            // The foreach casts each element to CFileSerialSignal, so every signal passed here
            // must be of that type or the loop throws InvalidCastException.
            foreach (CFileSerialSignal signalData in lstSignal)
            {
                AddExcelCell(3, j, signalData.GetUnit(), ref row3);
                j++;
            }
            rowIndex++;
            return row3;
        }

        private List<ExcelRow> FillVertOtherRowsSet(List<Signal> lstSignal, ref int rowIndex)
        {
            List<ExcelRow> listrowGroup = new List<ExcelRow>();
            return listrowGroup;
        }
        /// <summary>
        /// 检查输出数据的个数以及启示位置
        /// </summary>
        /// <param name="signal">要输出的通道</param>
        /// <returns>要输出的个数</returns>
        private long CheckStartIndexAndDataCount(Signal signal, ref long StarIndex)
        {
            long dataCount = 0;
            long totalCount = signal.GetTotalDataCount();
            long theoryCount = m_ExportParam.ValuesCount;
            // With a selected range, a negative start is clamped to 0 and the count is ValuesCount
            // cut down to what remains: 1000 samples, start 900 and ValuesCount 200 give start 900
            // and count 100, and a start past the end gives 0.
            if (m_ExportParam.IsExportSelectedRange)
            {
                long index0 = m_ExportParam.StartIndex;
                if (index0 < 0)
                    index0 = 0;
                StarIndex = index0;
                if (index0 + theoryCount > totalCount)
                {
                    dataCount = totalCount - index0;
                    if (dataCount < 0)
                        dataCount = 0;
                }
                else
                    dataCount = theoryCount;
            }
            else
            {
                // Without a selected range the whole signal is exported from sample 0.
                StarIndex = 0;
                dataCount = totalCount;
            }

            return dataCount;
        }
        /// <summary>
        /// 从文件读取信号数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="start"></param>
        /// <param name="dataCount"></param>
        /// <param name="xData"></param>
        /// <param name="yData"></param>
        private long GetSignalData(Signal signal, long start, long dataCount, out double[] xData, out double[] yData)
        {
            xData = null;
            yData = null;
            // A null signal returns 0 with both arrays null; the callers test the count first, so
            // they never read the null arrays.
            if (signal == null)
                return 0;
            // The y buffer comes before the x buffer in this call, the reverse order of this
            // method's own out parameters.
            long actualCount = signal.ReadSerialDataFromFile(m_InstantIndex, start, dataCount, ref yData, ref xData, true);
            return actualCount;
        }

        /// <summary>
        /// Returns where data starts: the first data column in horizontal mode or the first data
        /// row in vertical mode. A configured value is kept only if it is at least 4, or at least 8
        /// when channel information is included; a configured 2 becomes 4 or 8. In vertical mode
        /// rows 1 to 3 hold title, names and units, so data begins below them.
        /// </summary>
        private int GetDataStartIndex()
        {
            int dataStartIndex = 0;
            if (!m_ExportParam.IsExcelIncludeChannelInformation)
            {
                if (m_ExportParam.DataStartColumnOrRowIndex < 4)
                    dataStartIndex = 4;
                else
                    dataStartIndex = m_ExportParam.DataStartColumnOrRowIndex;
            }
            else
            {
                if (m_ExportParam.DataStartColumnOrRowIndex < 8)
                    dataStartIndex = 8;
                else
                    dataStartIndex = m_ExportParam.DataStartColumnOrRowIndex;
            }

            return dataStartIndex;
        }
        /// <summary>
        /// 横向输出时，写入表头行并准备数据行（时间、保存时间数据、数据行）
        /// </summary>
        private void Hor_HeaderRowsFill(ref int rowIndex, ref List<ExcelRow> timeRow, ref List<ExcelRow> dataRow)
        {
            // The title row goes straight to the first sheet; rowIndex is 2 afterwards and the
            // labels are laid out from there.
            ExcelRowsSet rowSet = FillHeaderRowsSet(m_Signals, ref rowIndex);
            m_Excel.AddRow(rowSet);

            // timeRow[0] collects the date-time row and timeRow[1] the x value row; the optional
            // third row gets no cells here or in SaveHorzData, so WriteToExcel skips it.
            timeRow.Add(new ExcelRow());
            timeRow.Add(new ExcelRow());
            if (m_ExportParam.IsExcelIncludeChannelInformation)
            {
                timeRow.Add(new ExcelRow());
            }
            // One buffered row per signal in m_Signals order; SaveHorzData relies on dataRow[j]
            // belonging to m_Signals[j].
            for (int signalsGroupIndex = 0; signalsGroupIndex < m_Signals.Count; signalsGroupIndex++)
            {
                dataRow.Add(new ExcelRow());
            }
            // Labels go in columns 1 and 2 on consecutive rows (date-time at rowIndex, x value
            // next, then one row per signal), the same X positions SaveHorzData gives the sample
            // cells; rowIndex itself is not advanced here.
            int j = rowIndex;
            ExcelRow saveTimeRow = timeRow[0];
            AddExcelCell(j, 1, ObdeVio.MultiLanguage.GetText(38141), ref saveTimeRow);//入库时间
            AddExcelCell(j, 2, "hh:mm:ss", ref saveTimeRow);
            j++;
            ExcelRow triggerTimeRow = timeRow[1];
            AddExcelCell(j, 1, ObdeVio.MultiLanguage.GetText(38142), ref triggerTimeRow);//触发时间
            AddExcelCell(j, 2, "s", ref triggerTimeRow);
            j++;

            for (int k = 0; k < m_Signals.Count; k++)
            {
                ExcelRow signalRow = dataRow[k];
                AddExcelCell(j, 1, m_Signals[k].GetName(), ref signalRow);
                AddExcelCell(j, 2, m_Signals[k].GetUnit(), ref signalRow);
                j++;
            }
        }
        #endregion
        public int Output()
        {
            // No workbook is created when there are no signals.
            if (m_Signals.Count == 0)
                return 0;

            int retVal = 0;
            try
            {//先根据取数据位置和要取的数据个数求出sheet数，在这个基础再加上两个头sheet和尾部sheet
                // The sheet count, and in both modes the sample range, come from the first signal
                // only.
                int estimateSheetCount = CalSheetCount(m_Signals[0]);
                // An estimate of 512 sheets or more stops before any file is created and returns
                // 10.
                if (estimateSheetCount >= 512)
                {
                    return 10;
                }
                int sheetIndex = 1;

                #region 横向导出
                if (m_ExportParam.IsExcelChannelsIntoRows)
                {
                    m_Excel = new OpenXmlExcel();
                    // The workbook is created with every estimated sheet up front; the loop below
                    // fills sheets 1 to estimateSheetCount - 2.
                    m_Excel.CreateExcel(m_FileName, estimateSheetCount);

                    long index0 = 0;
                    // index0 is the read position, totalCountReaded the number of samples to
                    // export, and count how many have been consumed so far.
                    long totalCountReaded = CheckStartIndexAndDataCount(m_Signals[0], ref index0);
                    long count = 0L;
                    List<ExcelRow> timeRow = new List<ExcelRow>(); List<ExcelRow> dataRow = new List<ExcelRow>();
                    // Worked example: 40000 samples give 40000 / 16383 + 3 = 5 sheets, so sheets 1
                    // to 3 are filled; with data starting at column 4, sheet 1 takes 16379
                    // samples, sheet 2 takes 16383 and sheet 3 the remaining 7238.
                    for (int sheetIndexIn = 1; sheetIndexIn < estimateSheetCount - 1; sheetIndexIn++)
                    {
                        int readcount = 0;/*每次读取的个数*/
                        m_Excel.SetSheetIndex(sheetIndexIn, null);

                        // Later sheets start at row 1 and column 1 with no labels, so their data
                        // fills the sheet from the first column.
                        int rowIndex = 1; int columnIndex = 1;
                        if (sheetIndexIn == 1)
                        {
                            Hor_HeaderRowsFill(ref rowIndex, ref timeRow, ref dataRow);
                            // The first sheet loses the columns before the data start, so its read
                            // is capped at HORIZ_MAX_COUNT minus that index.
                            if (totalCountReaded > HORIZ_MAX_COUNT - GetDataStartIndex())
                            {
                                readcount = HORIZ_MAX_COUNT - GetDataStartIndex();
                            }
                            else
                            {
                                readcount = (int)totalCountReaded;
                            }
                            columnIndex = GetDataStartIndex();
                        }
                        else
                        {
                            if ((totalCountReaded - count) > HORIZ_MAX_COUNT)
                            {
                                readcount = HORIZ_MAX_COUNT;
                            }
                            else
                            {
                                readcount = (int)(totalCountReaded - count);
                            }
                        }
                        long haveReadCount = 0;

                        List<double[]> signalDatas = new List<double[]>();
                        List<double[]> signalXDatas = new List<double[]>();
                        // Every signal is read from the same index0 with the same count, so sample
                        // i lines up across channels.
                        for (int i = 0; i < m_Signals.Count; i++)
                        {
                            double[] datas = null;
                            double[] xData = null;
                            haveReadCount = GetSignalData(m_Signals[i], index0, readcount, out xData, out datas);
                            if (haveReadCount == 0 || datas.Length == 0)
                            {
                                signalDatas.Add(new double[0]);//保持各信号的索引一致
                                signalXDatas.Add(new double[0]);
                            }
                            else
                            {
                                signalDatas.Add(datas);
                                signalXDatas.Add(xData);
                            }
                        }

                        // Only the length shared by all signals is written, so a channel that
                        // returned nothing keeps the whole chunk from being written.
                        int minCount = signalDatas[0].Length;
                        for (int k = 0; k < signalDatas.Count; k++)
                        {
                            if (signalDatas[k].Length < minCount)
                                minCount = signalDatas[k].Length;
                        }
                        // When nothing was read, index0 and count stay put and the next sheet
                        // repeats the same request; otherwise both advance by readcount, not by
                        // minCount.
                        if (minCount != 0)
                        {
                            // sheetIndex travels here as the running sample counter for the
                            // progress percentage; SaveHorzData increments it once per sample.
                            SaveHorzData(m_Signals, minCount, signalXDatas[0], signalDatas, ref rowIndex, ref columnIndex, ref timeRow, ref dataRow, ref sheetIndex);

                            // Flushing once per sheet writes the buffered rows to the current
                            // sheet and leaves the same number of empty rows for the next one.
                            WriteToExcel(ref timeRow, ref dataRow);
                            index0 += readcount;
                            count += readcount;
                        }

                    }

                    m_Excel.Close();
                    m_MainController.HideTip();
                }

                #endregion
                else//纵向导出
                {
                    // CalPerChRead splits the range into chunks; the first signal decides start
                    // and count for all channels.
                    estimateSheetCount = CalSheetCount(m_Signals[0]);
                    m_Excel = new OpenXmlExcel();
                    m_Excel.CreateExcel(m_FileName, estimateSheetCount);
                    m_Excel.SetSheetIndex(1, null);
                    long dataStartPos, dataCount; int readTimes; long perEachTime;
                    CalPerChRead(m_Signals[0], out dataStartPos, out dataCount, out readTimes, out perEachTime);

                    //填充header
                    int rowIndex = 1;
                    // Header rows are the title on row 1, names on row 2 and units on row 3; rows
                    // without cells are dropped before AddRow.
                    ExcelRowsSet rowSetHeader = FillHeaderRowsSet(m_Signals, ref rowIndex);
                    m_Excel.AddRow(rowSetHeader);
                    //填充附加信息
                    ExcelRowsSet rowSetBrace3 = new ExcelRowsSet();
                    ExcelRow vertRow2 = FillVertTwoRowsSet(m_Signals, ref rowIndex);
                    if (vertRow2.Cells.Count != 0)
                    {
                        rowSetBrace3.Add(vertRow2);
                    }
                    ExcelRow vertRow3 = FillVertThirdRowsSet(m_Signals, ref rowIndex);
                    if (vertRow3.Cells.Count != 0)
                    {
                        rowSetBrace3.Add(vertRow3);
                    }
                    m_Excel.AddRow(rowSetBrace3);
                    if (m_ExportParam.IsExcelIncludeChannelInformation)
                    {
                        ExcelRowsSet rowSetBrace = new ExcelRowsSet();
                        List<ExcelRow> vertOtherRows = FillVertOtherRowsSet(m_Signals, ref rowIndex);
                        foreach (ExcelRow row in vertOtherRows)
                        {
                            if (row.Cells.Count != 0)
                            {
                                rowSetBrace.Add(row);
                            }
                        }
                        m_Excel.AddRow(rowSetBrace);
                    }
                    //填充数据
                    List<ExcelRow> dataRow = new List<ExcelRow>();
                    // In vertical mode the data start index is a row number; it is passed to
                    // SaveVertData as rowIndex and carries on across chunks and sheets.
                    int columnIndex = GetDataStartIndex();
                    for (int i = 1; i <= readTimes; i++)
                    {
                        long readCount = 0;
                        // The last chunk reads the remainder. With 4 signals perEachTime is
                        // 1048576 / 4 = 262144, so 600000 samples give readTimes 3 and chunks of
                        // 262144, 262144 and 600000 % 262144 = 75712; a remainder of 0 requests a
                        // full chunk.
                        if (i == readTimes)
                        {
                            readCount = dataCount % perEachTime;
                            if (readCount == 0)
                            {
                                readCount = perEachTime;
                            }
                        }
                        else
                        {
                            readCount = perEachTime;
                        }

                        List<double[]> signalDatas = new List<double[]>();
                        List<double[]> signalXDatas = new List<double[]>();
                        for (int j = 0; j < m_Signals.Count; j++)
                        {
                            double[] datas = null;
                            double[] xData = null;
                            long realCount = GetSignalData(m_Signals[j], dataStartPos, readCount, out xData, out datas);
                            if (realCount == 0 || datas.Length == 0)
                            {
                                signalDatas.Add(new double[0]);
                                signalXDatas.Add(new double[0]);
                            }
                            else
                            {
                                signalDatas.Add(datas);
                                signalXDatas.Add(xData);
                            }
                        }
                        // The position advances by the requested count, whatever number of samples
                        // came back.
                        dataStartPos += readCount;
                        //判断其中最小的长度是多少
                        int minCount = signalDatas[0].Length;
                        for (int k = 0; k < signalDatas.Count; k++)
                        {
                            if (signalDatas[k].Length < minCount)
                                minCount = signalDatas[k].Length;
                        }
                        if (minCount != 0)
                        {
                            // columnIndex serves as the row cursor here and sheetIndex as the
                            // progress counter; both are updated by reference across chunks.
                            SaveVertData(m_Signals, minCount, signalXDatas[0], signalDatas, ref columnIndex, ref dataRow, ref sheetIndex);
                            // Rows still buffered after the chunk go to the current sheet; rows
                            // belonging to earlier sheets were already flushed inside
                            // SaveVertData.
                            WriteToExcel(ref dataRow);
                        }
                    }
                }
                m_Excel.Close();
                m_MainController.HideTip();
            }
            catch (Exception e)
            {
                // Close is attempted once more and any error from it is ignored; the first
                // exception is logged with its stack trace and Output still returns 0.
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception) { }
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }

            return retVal;
        }
        /// <summary>
        /// 获取要输出的Excel表数量
        /// </summary>
        /// <returns></returns>
        protected int CalSheetCount(Signal signal)
        {
            // Full sheets of data plus 3: 40000 samples horizontally give 2 + 3 = 5, and 2000000
            // samples vertically give 1 + 3 = 4.
            long start = 0;
            long dataCount = CheckStartIndexAndDataCount(signal, ref start);
            int sheetCount = 0;
            if (m_ExportParam.IsExcelChannelsIntoRows)
            {
                sheetCount = (int)(dataCount / HORIZ_MAX_COUNT);
            }
            else
            {
                sheetCount = (int)(dataCount / ROW_MAX_COUNT);
            }
            sheetCount += 3; //添加两个头sheet和尾部一个尾部sheet
            return sheetCount;
        }

        protected void SaveHorzData(List<Signal> signals, int dataCount,
            double[] xData, List<double[]> yData, ref int rowIndex, ref int columIndex,
            ref List<ExcelRow> timeRow, ref List<ExcelRow> dataRow, ref int currentSaveDataIndex)
        {
            long beginIndex = 0, totalDataCount = 0;
            // The total is recomputed from signals[0] only to scale the progress percentage.
            totalDataCount = CheckStartIndexAndDataCount(signals[0], ref beginIndex);
            int YValueDigits = GetDigitalCount();
            // x values are rounded to the first signal's x digit count before they are written.
            int xIntervalDigital = Algorithm.Signal.GetXDigitalCount(signals[0]);
            long startTime = signals[0].GetStartSampleTime(m_InstantIndex);
            string sTimeFormat = GetTimeFormatString(xIntervalDigital);
            long sampleFeq = (long)signals[0].GetSampleFreq();
            for (int i = 0; i < dataCount; i++)
            {
                // Cells are placed by row: X starts at rowIndex for the date-time, then the x
                // value, then one row per signal, while Y is the sample column, which grows by one
                // per sample.
                int actCol = rowIndex;
                ExcelCell ec = new ExcelCell();
                ec.X = actCol;
                actCol++;
                ec.Y = columIndex;
                int readVarified = 0;
                // Each sample's date-time comes from the first signal's start time and its x
                // value, so all channels share one time axis.
                DateTime t = signals[0].GetValueTime(startTime, xData[i], 0, out readVarified, i);

                ec.Value = t;
                timeRow[0].Cells.Add(ec);

                ec = new ExcelCell();
                ec.X = actCol;
                actCol++;
                ec.Y = columIndex;
                ec.Value = ObdeVio.ExtFun.Round(xData[i], xIntervalDigital);
                timeRow[1].Cells.Add(ec);

                int incount = 1;
                for (int j = 0; j < signals.Count; j++)
                {
                    ec = new ExcelCell();
                    ec.X = actCol + j * incount;
                    ec.Y = columIndex;
                    object val = null;
                    // Time-series signals of year-month or year-month-day measure type are
                    // converted with ConvertToValrolorTime; all other values are rounded to
                    // GetDigitalCount() decimals.
                    bool isTime = signals[j].IsTimeSerial() && (m_Signals[j].GetMeasureType() == MeasureType.mtTimeYearMonth || m_Signals[j].GetMeasureType() == MeasureType.mtTimeYearMonthDay);
                    if (isTime)
                    {
                        val = Signal.ConvertToValrolorTime(yData[j][i]);
                    }

                    else
                    {
                        val = ObdeVio.ExtFun.Round(yData[j][i], YValueDigits);
                    }
                    ec.Value = val;
                    dataRow[j].Cells.Add(ec);
                }

                string text = ObdeVio.MultiLanguage.GetText(38169);
                // The percentage uses integer arithmetic on the running counter, so counter 500 of
                // 2000 shows 25.
                m_MainController.ShowTip(string.Format(text, this.m_currentFileIndex, this.m_totalFileCount, (currentSaveDataIndex * 100 / totalDataCount)), false);
                currentSaveDataIndex++;

                columIndex++;

            }
        }

        /// <summary>
        /// Turns one chunk into one ExcelRow per sample, with the date-time in column 1, the
        /// rounded x value in column 2 and each signal from column 3 at row rowIndex; each row is
        /// appended to dataRow and the sheet check runs after it.
        /// </summary>
        protected void SaveVertData(List<Signal> signals, int dataCount, double[] xData, List<double[]> yData, ref int rowIndex, ref List<ExcelRow> dataRow, ref int currentSaveDataIndex)
        {
            long beginIndex = 0, totalDataCount = 0;
            totalDataCount = CheckStartIndexAndDataCount(signals[0], ref beginIndex);

            int YValueDigits = GetDigitalCount();
            int xIntervalDigital = Algorithm.Signal.GetXDigitalCount(signals[0]);
            short signalType = (short)signals[0].GetSignalType();
            long startTime = signals[0].GetStartSampleTime(m_InstantIndex);
            for (int i = 0; i < dataCount; i++)
            {
                ExcelRow row1 = new ExcelRow();
                int actCol = 1;

                int readVarified = 0;
                DateTime t = signals[0].GetValueTime(startTime, xData[i], 0, out readVarified, i);
                ExcelCell ec = new ExcelCell();
                ec.X = rowIndex;
                ec.Y = actCol;
                ec.Value = t;
                row1.Cells.Add(ec);
                actCol++;

                ec = new ExcelCell();
                ec.X = rowIndex;
                ec.Y = actCol;
                ec.Value = ObdeVio.ExtFun.Round(xData[i], xIntervalDigital);
                row1.Cells.Add(ec);
                actCol++;

                for (int j = 0; j < signals.Count; j++)
                {
                    ec = new ExcelCell();
                    ec.X = rowIndex;
                    ec.Y = actCol;
                    actCol++;
                    object val = null;
                    bool isTime = signals[j].IsTimeSerial() && (m_Signals[j].GetMeasureType() == MeasureType.mtTimeYearMonth || m_Signals[j].GetMeasureType() == MeasureType.mtTimeYearMonthDay);
                    if (isTime)
                    {
                        val = Signal.ConvertToValrolorTime(yData[j][i]);
                    }
                    else
                    {
                        val = ObdeVio.ExtFun.Round(yData[j][i], YValueDigits);
                    }
                    ec.Value = val;
                    row1.Cells.Add(ec);
                }
                dataRow.Add(row1);
                // The row is added before the check so that a sheet switch flushes it together
                // with the rows numbered for the same sheet.
                CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
                string text = ObdeVio.MultiLanguage.GetText(38169);
                m_MainController.ShowTip(string.Format(text, this.m_currentFileIndex, this.m_totalFileCount, (currentSaveDataIndex * 100 / totalDataCount)), false);
                currentSaveDataIndex++;
            }
        }

        /// <summary>
        /// Sends all non-empty rows as one set and replaces the list with a new empty one; when
        /// every row is empty the list is left as it was.
        /// </summary>
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            bool writeToExcel = false;
            ExcelRowsSet rowSet = new ExcelRowsSet();
            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    writeToExcel = true;
                    rowSet.Add(dataRow[i]);
                }
            }

            if (writeToExcel)
            {
                m_Excel.AddRow(rowSet);
                dataRow = new List<ExcelRow>();
            }
        }

        /// <summary>
        /// Writes time rows before signal rows, skipping empty ones, then recreates both lists with
        /// the same number of empty rows so per-signal positions stay valid for the next sheet.
        /// </summary>
        protected void WriteToExcel(ref List<ExcelRow> timeRow, ref List<ExcelRow> dataRow)
        {
            bool writeToExcel = false;
            ExcelRowsSet rowSet = new ExcelRowsSet();
            for (int i = 0; i < timeRow.Count; i++)
            {
                if (timeRow[i].Cells.Count > 0)
                {
                    writeToExcel = true;
                    rowSet.Add(timeRow[i]);
                }
            }
            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    writeToExcel = true;
                    rowSet.Add(dataRow[i]);
                }
            }

            if (writeToExcel)
            {
                m_Excel.AddRow(rowSet);
                int timeRowCount = timeRow.Count;
                timeRow = new List<ExcelRow>();
                for (int i = 0; i < timeRowCount; i++)
                {
                    timeRow.Add(new ExcelRow());
                }
                int dataCount = dataRow.Count;
                dataRow = new List<ExcelRow>();
                for (int i = 0; i < dataCount; i++)
                {
                    dataRow.Add(new ExcelRow());
                }
            }
        }

        /// <summary>
        /// Horizontal sheet check: past HORIZ_MAX_COUNT it flushes the buffered rows to the current
        /// sheet, selects the sheet after PageIndex and restarts at row 1, column 1; otherwise it
        /// only advances the column.
        /// </summary>
        protected void CheckAndChangeToNextSheet(ref int rowIndex, ref int columIndex, ref List<ExcelRow> timeRow, ref List<ExcelRow> dataRow)
        {
            if (columIndex > HORIZ_MAX_COUNT)
            {
                WriteToExcel(ref timeRow, ref dataRow);
                int newIndex = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(newIndex, null);
                rowIndex = 1;
                columIndex = 1;
            }
            else
            {
                columIndex++;
            }
        }
        /// <summary>
        /// 纵向时检查是否需要将数据写入下一个工作表
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="dataRow"></param>
        protected void CheckVertAndChangeToNextSheet(ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            // rowIndex is the row just filled. A row at 1048575 only moves the cursor to 1048576;
            // after the row at 1048576 the pending rows are flushed, the next sheet is selected
            // and writing resumes at row 1. Flushing before SetSheetIndex keeps rows on the sheet
            // they were numbered for.
            if (rowIndex > ROW_MAX_COUNT)
            {
                WriteToExcel(ref dataRow);
                int newIndex = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(newIndex, null);
                rowIndex = 1;
            }
            else
            {
                rowIndex++;
            }
        }

        /// <summary>
        /// perEachTime is the per-channel chunk size: DataCountEachTime split over the channels but
        /// never below 1024, so with 2000 signals 1048576 / 2000 = 524 is raised to 1024.
        /// </summary>
        protected void CalPerChRead(Signal signal, out long dataStartPos, out long dataCount, out int readTimes, out long perEachTime)
        {
            long start = 0;
            dataCount = CheckStartIndexAndDataCount(signal, ref start);
            dataStartPos = start;
            readTimes = 1;
            perEachTime = dataCount;

            perEachTime = DataCountEachTime / m_Signals.Count;
            if (perEachTime < (2048 / 2))
            {
                perEachTime = (2048 / 2);
            }
            // readTimes is dataCount / perEachTime + 1, counting a final partial chunk that Output
            // reads as the remainder.
            readTimes = (int)(dataCount / perEachTime + 1);
        }

    }
}
