/*
 * Turns the signals passed to SetParam into an xlsx workbook through OpenXmlExcel, so SetParam
 * must run before Output. Output sizes the workbook with CalSheetCount and writes a
 * WaterPressModel info row on row 2. It then writes a column header plus maximum, minimum and
 * average rows from row 4; those statistics come from reading every signal in full, chunk by
 * chunk, in FillStatRowsSet. After that it reads the signals again in passes sized by CalPerChRead
 * and appends one row per sample through SaveVertData and WriteToExcel. A single row counter
 * passed by ref runs through all of these. When it passes ROW_MAX_COUNT,
 * CheckVertAndChangeToNextSheet flushes the buffered rows and moves to the next sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Common;
using ObdeVio;
using ExportDataPlugin;
using OfficeReport;

namespace ViewControl
{
    /// <summary>
    /// Export options. The constructor starts with index and count at zero, an empty OutputResult,
    /// three digits and channels not laid out in rows. In this document only
    /// IsExcelChannelsIntoRows is read, by CalSheetCount.
    /// </summary>
    public class ExportParam : ObdeVio.NotifyPropertyChanged
    {
        public ExportParam()
        {
            m_ValuesCount = 0;
            m_StartIndex = 0;
            OutputResult = "";
            DigitalCount = 3;
            IsExcelChannelsIntoRows = false;
        }

        public int DigitalCount
        {
            get;
            set;
        }

        public string OutputResult 
        { 
            get;
            set;
        }

        private int m_StartIndex;
        public int StartIndex
        {
            get
            {
                return m_StartIndex;
            }

            set
            {                                
                m_StartIndex = value;               
            }
        }

        private int m_ValuesCount;
        public int ValuesCount
        {
            get
            {
                return m_ValuesCount;
            }
            set
            {
                m_ValuesCount = value;
            }
        }

        /// <summary>
        /// 串口数据 波形数据 时下曲线数据excel导出时，设置 通道数据是否横排，true和visio一样，false按选择顺序排列
        /// </summary>
        public bool IsExcelChannelsIntoRows
        { get; set; }
    }

    /// <summary>
    /// Holds the state of one export: the workbook, the target path, a copy of the signal list, the
    /// controller used for progress tips and the WaterPressModel for the info row. m_IsFirst starts
    /// true and is cleared by the first non-block SaveVertData call; nothing in this class sets it
    /// back to true.
    /// </summary>
    class ExcelExport
    {
        /// <summary>
        /// Sample budget for one read pass, shared out among the signals. For example, four signals
        /// get 1048576 / 4 = 262144 samples each per pass.
        /// </summary>
        protected const int DataCountEachTime = 1048576;

        /// <summary>
        /// Used by CalSheetCount to size the workbook when channels go into rows, and by
        /// CheckAndChangeToNextSheet as the column limit.
        /// </summary>
        private const int HORIZ_MAX_COUNT = 16383;
        /// <summary>
        /// Used by CalSheetCount and by CheckVertAndChangeToNextSheet as the row limit for
        /// column-wise data.
        /// </summary>
        private const int ROW_MAX_COUNT = 1048575;

        /// <summary>
        /// Used in Output to show progress tips, so it must be set through SetParam before Output
        /// runs.
        /// </summary>
        private IMainController m_MainController=null;

        //导出参数
        private ExportParam m_ExportParam;

        //信号    
        private System.Collections.Generic.List<Signal> m_Signals = null;        
      
        //excel
        OfficeReport.Excel.OpenXmlExcel m_Excel;

        //文件名
        string m_FileName;

        //当前即时索引
        int m_InstantIndex;

        //用来计算frequency串口数据的绝对时间
        //标记上一次的时间
        protected double m_LastTime;

        protected bool m_IsFirst = true;

        /// <summary>
        /// Supplies the Time, Model, Name and Number values for row 2. SetWaterPressModelHeader
        /// reads it without a null check.
        /// </summary>
        WaterPressModel m_WaterPressModel;
        #region 公共接口

        public ExcelExport()
        {            
            m_Signals = new System.Collections.Generic.List<Signal>();
        }

        /// <summary>
        /// 确定时间数据保留的小数位数
        /// </summary>
        /// <returns></returns>
        private int GetDigitalCount()
        {

            // Fixed at 3. The value-rounding steps go through this method, not through
            // ExportParam.DigitalCount: the value in the max/min strings, the average row and the
            // optional average columns.
            int nDigitalCount=3;
            return nDigitalCount;
        }

        /// <summary>
        /// 时间格式化字符串
        /// </summary>
        /// <param name="timeDigital"></param>
        /// <returns></returns>
        private string GetTimeFormatString(int timeDigital)
        {
            // Adds one "f" for each digit past the first, with a cap of three. So 0 or 1 gives
            // ".f", 2 gives ".ff", and 3 or 5 gives ".fff".
            string TimeFormatString = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital >= 2)
            {
                if (timeDigital >= 3)
                {
                    timeDigital = 3;
                }

                for (int i = 2; i <= timeDigital; i++)
                {
                    TimeFormatString += "f";
                }
            }
            return TimeFormatString;
        }

        /// <summary>
        /// 设置导出excel的参数
        /// </summary>
        /// <param name="param">导出excel的参数</param>
        /// <param name="lstSignal">通道数据集合</param>
        /// <param name="filePath">导出的文件路径</param>
        public void SetParam(ExportParam exportParam, System.Collections.Generic.List<Signal> lstSignal, string filePath, IMainController MainController, WaterPressModel _WaterPressModel)
        {
            // The list is copied, so later edits to the caller's list do not change this export.
            // The Signal objects are still shared with the caller. All five values must be set
            // before Output is called.
            m_ExportParam = exportParam;
            m_Signals.Clear();
            foreach (Signal signal in lstSignal)
            {
                m_Signals.Add(signal);
            }
            m_FileName = filePath;
            m_MainController = MainController;
            m_WaterPressModel = _WaterPressModel;
        }

        /// <summary>
        /// 向行中添加一个单元格
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <param name="columnIndex">列索引</param>
        /// <param name="val">单元格内容</param>
        /// <param name="excelRow">行</param>
        private void AddExcelCell(int rowIndex, int columnIndex, string val, ref OfficeReport.Excel.Writers.ExcelRow excelRow)
        {
            // X holds the row and Y the column. Callers number both from 1: the info row is 2, the
            // header starts at row 4, and column 1 is the time column.
            OfficeReport.Excel.Writers.ExcelCell excelCell = new OfficeReport.Excel.Writers.ExcelCell();
            excelCell.X = rowIndex;
            excelCell.Y = columnIndex;
            excelCell.Value = val;
            excelRow.Cells.Add(excelCell);
        }

        /// <summary>
        /// 导出excel
        /// </summary>
        /// <returns>导出的结果 0 成功 其他不成功</returns>
        public int Output()
        {
            // An empty signal list returns 0, the success code, without creating a file.
            if (m_Signals.Count == 0)
            {
                return 0;
            }
            int nOutputStatus = 0;
            try
            {
                //创建excel文件
                int nSheetCount = CalSheetCount(m_Signals[0]);

                m_Excel = new OfficeReport.Excel.OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, nSheetCount);

                // Writing starts on sheet 1. CheckVertAndChangeToNextSheet later moves on from
                // PageIndex.
                m_Excel.SetSheetIndex(1, null);

                //计算每个通道读取数据的起始位置，截止位置，读取次数，每次读取范围
                long allReadStartPos, allReadCount, perEachTime;
                // The pass count and pass size come from the first signal, and every signal is
                // then read with that same plan.
                int timesCount;
                CalPerChRead(m_Signals[0], out allReadStartPos, out allReadCount, out timesCount, out perEachTime);
                // Row 2 is written straight into the workbook before any other rows.
                SetWaterPressModelHeader();
                // The header starts at row 4. The header row, then the max, min and average rows
                // each advance the counter, so data rows start at row 8. Building the header also
                // reads every signal in full to compute the statistics.
                int nFillRowIndex = 4;

                //填充标题
                OfficeReport.Excel.Writers.ExcelRowsSet headRow = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref nFillRowIndex);
                
                //填充excel表头
                m_Excel.AddRow(headRow);

                // Buffer of data rows. WriteToExcel swaps it for a fresh list after each flush, so
                // it never holds more than one pass.
                List<OfficeReport.Excel.Writers.ExcelRow> dataRow = new List<OfficeReport.Excel.Writers.ExcelRow>();

                for (int i = 1; i <= timesCount; i++)
                {
                    //每次读取的数量
                    long timeReadCount = 0;
                    // Example for a time series with allReadCount 600000 and perEachTime 262144:
                    // there are 3 passes, which read 262144, 262144 and 600000 % 262144 = 75712.
                    // For an exact multiple such as 524288 there are still 3 passes, and the third
                    // asks for a full chunk from the end of the data.
                    if (m_Signals[0].IsTimeSerial())
                    {
                        if (i == timesCount)
                        {
                            timeReadCount = allReadCount % perEachTime;
                            if (timeReadCount == 0)
                            {
                                timeReadCount = perEachTime;
                            }
                        }
                        else
                        {
                            timeReadCount = perEachTime;
                        }
                    }
                    else
                    {
                        // Series that are not time series ask for the full count on every pass.
                        timeReadCount = allReadCount;
                    }
                    //读取数据
                    System.Collections.Generic.List<double[]> Yschannels = new System.Collections.Generic.List<double[]>();

                    // GetSignalData's first out value is the x data, so these arrays hold x
                    // values, not averages.
                    System.Collections.Generic.List<double[]> averageChannels = new System.Collections.Generic.List<double[]>();
                    //初始时间
                    long startTime = allReadStartPos;
                    // Each signal gets the same start position and count, so row n of a pass lines
                    // up the same sample index across all channels.
                    for (int j = 0; j < m_Signals.Count; j++)
                    {
                        double[] ys = null;

                        double[] avg = null;

                        // The running sample position is divided by this signal's sample frequency
                        // and truncated to give the read start. For example, position 262144 at
                        // frequency 2 becomes 131072.
                        double dataStartPos = allReadStartPos / (m_Signals[j].GetSampleFreq());

                        long readRes = GetSignalData(m_Signals[j], (long)dataStartPos, timeReadCount, out avg, out ys);
                        // A failed or empty read still adds an empty array so that index j stays
                        // matched with m_Signals[j]. That empty array drops minPerCount to 0, and
                        // the whole pass then writes nothing.
                        if (readRes == 0 || ys.Length == 0)
                        {
                            Yschannels.Add(new double[0]);
                            averageChannels.Add(new double[0]);
                            continue;
                        }

                        Yschannels.Add(ys);
                        averageChannels.Add(avg);
                    }

                    // The position moves on by the requested count, not by the number of samples
                    // actually read.
                    allReadStartPos += timeReadCount;

                    // Keeping the shortest channel length means SaveVertData's yData[j][n] stays
                    // in range for every channel.
                    int minPerCount = (Yschannels[0]).Length;
                    for (int k = 0; k < Yschannels.Count; k++)
                    {
                        if ((Yschannels[k]).Length < minPerCount)
                        {
                            minPerCount = (Yschannels[k]).Length;
                        }
                    }

                    if (minPerCount != 0)
                    {
                        //更新进度
                        string textInformation = MultiLanguage.GetText(50554);
                        // Progress counts finished passes. For pass 2 of 4, (2 - 1) / 4 * 100 =
                        // 25.
                        m_MainController.ShowTip(string.Format(textInformation, (int)(((double)(i - 1) / timesCount) * 100)), false);

                        // The first signal's x data becomes the time column. Average data is null
                        // here, so no average columns are written.
                        SaveVertData(m_Signals, minPerCount, startTime,
                            averageChannels[0], Yschannels, null, ref nFillRowIndex, ref dataRow);
                        WriteToExcel(ref dataRow);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    if (m_Excel != null)
                    {
                        m_Excel.Close();
                    }
                }
                catch(Exception ex1)
                { }
                // Failures are logged and not rethrown; the caller gets a nonzero status.
                nOutputStatus = 1;
                // Cleanup errors from Close are swallowed so the first exception is the one
                // logged.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            // Close runs here only on success. The failure path already tried to close in the
            // catch block.
            if (nOutputStatus == 0)
            {
                m_Excel.Close();
            }
            return nOutputStatus;
        }


        /// <summary>
        /// Writes four label/value pairs across columns 1 to 8 of row 2, straight into the
        /// workbook. The labels come from MultiLanguage.GetText. This needs m_Excel to be created
        /// already and m_WaterPressModel to be set.
        /// </summary>
        private void SetWaterPressModelHeader()
        {
            OfficeReport.Excel.Writers.ExcelRowsSet SetHead = new OfficeReport.Excel.Writers.ExcelRowsSet();
            OfficeReport.Excel.Writers.ExcelRow excelSetHeadRow = new OfficeReport.Excel.Writers.ExcelRow();
            
            AddExcelCell(2, 1, MultiLanguage.GetText(50505), ref excelSetHeadRow);
            AddExcelCell(2, 2, m_WaterPressModel.Time, ref excelSetHeadRow);
            AddExcelCell(2, 3, MultiLanguage.GetText(50506), ref excelSetHeadRow);
            AddExcelCell(2, 4, m_WaterPressModel.Model, ref excelSetHeadRow);
            AddExcelCell(2, 5, MultiLanguage.GetText(50507), ref excelSetHeadRow);
            AddExcelCell(2, 6, m_WaterPressModel.Name, ref excelSetHeadRow);
            AddExcelCell(2, 7, MultiLanguage.GetText(50508), ref excelSetHeadRow);
            AddExcelCell(2, 8, m_WaterPressModel.Number, ref excelSetHeadRow);

            
            SetHead.Add(excelSetHeadRow);
            m_Excel.AddRow(SetHead);
            
        }

        /// <summary>
        /// 设置excel表头
        /// </summary>
        /// <param name="lstSignal">通道数据集合</param>
        /// <param name="nInstantIndex">当前即时索引</param>
        /// <param name="rowIndex">写表头第一行位置</param>
        private OfficeReport.Excel.Writers.ExcelRowsSet FillHeaderRowsSet(System.Collections.Generic.List<Signal> lstSignal, int nInstantIndex, ref int rowIndex)
        {
            // Column 1 is the time header and column k + 1 is signal k. This matches the column
            // order SaveVertData uses. rowIndex moves down one row here and three more in
            // FillStatRowsSet.
            OfficeReport.Excel.Writers.ExcelRowsSet RowsSet = new OfficeReport.Excel.Writers.ExcelRowsSet();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return RowsSet;
            }
            //获取第一个通道数据
            Signal s0 = lstSignal[0];

            //插入第一行header
            OfficeReport.Excel.Writers.ExcelRow timeRow = new OfficeReport.Excel.Writers.ExcelRow();
            string strHeader = "";
            int columnIndex = 1;
            strHeader = GetTimeHeader(s0, nInstantIndex);
            AddExcelCell(rowIndex, columnIndex, strHeader, ref timeRow);

            columnIndex++;
            foreach (Signal item in lstSignal)
            {
                strHeader = GetSignalHeader(item);
                AddExcelCell(rowIndex, columnIndex, strHeader, ref timeRow);
                columnIndex++;
            }
            RowsSet.Add(timeRow);
            rowIndex++;
            //插入统计信息
            FillStatRowsSet(ref RowsSet, lstSignal, ref rowIndex);
            return RowsSet;
        }


        /// <summary>
        /// 获取时间的header
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="nInstantIndex">当前即时索引</param>
        /// <returns></returns>
        protected string GetTimeHeader(Signal signal, int nInstantIndex)
        {
            // Block series label the time column with their x unit in brackets. Every other series
            // uses text 4037 from MultiLanguage.
            string timeHeader = ""; ;
            if (signal.IsBlcokSerial())
            {
                timeHeader = "[" + signal.GetXUnit() + "]";
            }
            else
            {
                timeHeader = MultiLanguage.GetText(4037);
            }
            return timeHeader;
        }

        /// <summary>
        /// 获取通道的header
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns></returns>
        protected string GetSignalHeader(Signal signal)
        {
            // Produces the name followed by the unit in brackets, such as "P1 [bar]".
            return string.Format("{0} [{1}]", signal.GetName(), signal.GetUnit());
        }

        /// <summary>
        /// 插入统计信息
        /// </summary>
        /// <param name="lstRow">excel表头集合</param>
        /// <param name="lstSignal">通道数据集合</param>
        /// <param name="rowIndex">下一行位置</param>
        private void FillStatRowsSet(ref OfficeReport.Excel.Writers.ExcelRowsSet lstRow, System.Collections.Generic.List<Signal> lstSignal, ref int rowIndex)
        {

            // Every signal is read for the first signal's total count, using the first signal's
            // frequency and chunk plan. Each channel's maximum and minimum are kept together with
            // their x positions.
            Signal firstSignal = lstSignal[0];
            long totalDataCount = lstSignal[0].GetTotalDataCount();
            int readTimes = 1;
            int perEachTime = DataCountEachTime;
            // GetInfo overwrites both starting values. Time series get chunks of DataCountEachTime
            // split across the signals; other series are read in one pass of the full count.
            GetInfo(firstSignal, lstSignal.Count, totalDataCount, out readTimes, out perEachTime);

            // Holds one entry per signal, in list order, so that wavePositions[i] matches
            // lstSignal[i] when the rows are written.
            System.Collections.Generic.List<StatPosition> wavePositions = new System.Collections.Generic.List<StatPosition>();
            //处理各个通道的数据
            //将要导出的每个通道的数据处理后插入excel的第一行列表
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal sItem = lstSignal[i];
                KeyValueList kvs = new KeyValueList();
                StatPosition sPosition = new StatPosition();
                long readDataStartPos = 0;
                //每次循环处理一路
                for (int j = 1; j <= readTimes; j++)
                {
                    // The counts for all passes except the last are perEachTime. With exact
                    // multiples the last pass works out to zero samples.
                    int perReadCount = 0;
                    // The last read takes what remains after the earlier reads.
                    if (j == readTimes)
                    {
                        //如果是该通道的最后一次计算
                        perReadCount = (int)(totalDataCount - (long)(readTimes - 1) * perEachTime);
                    }
                    else
                    {
                        perReadCount = perEachTime;
                    }

                    long endTime = readDataStartPos + perReadCount;
                    double endDataPos = endTime / firstSignal.GetSampleFreq();
                    // The start of every signal's chunk uses the first signal's frequency, not the
                    // signal's own.
                    double startTimePos = readDataStartPos / (firstSignal.GetSampleFreq());

                    double[] ys = null;

                    double[] avg = null;

                    long readRes = GetSignalData(sItem, (long)startTimePos, perReadCount, out avg, out ys);
                    // Skipped chunks add nothing to kvs. If every chunk is skipped, sPosition
                    // keeps the values StatPosition starts with.
                    if (readRes == 0 || ys.Length == 0)
                    {
                        continue;
                    }

                    #region 获取Y数据的最大值
                    for (int nYIndex = 0; nYIndex < ys.Length; nYIndex++)
                    {
                        double dY = ys[nYIndex];
                        // The first sample of the first chunk sets the starting maximum. The X
                        // value is taken only when the x array is long enough. Because the test is
                        // a strict >, ties keep the earliest sample: for 3, 7, 7 the maximum is 7
                        // at the second sample's x.
                        if (j == 1 && nYIndex == 0)
                        {
                            if (avg.Length > nYIndex)
                            {
                                sPosition.MaxValue.X = avg[nYIndex];
                            }
                            sPosition.MaxValue.Y = dY;
                        }
                        else
                        {
                            if (dY > sPosition.MaxValue.Y)
                            {
                                if (avg.Length > nYIndex)
                                {
                                    sPosition.MaxValue.X = avg[nYIndex];
                                }
                                sPosition.MaxValue.Y = dY;
                            }
                        }
                    }
                    #endregion


                    #region 获取Y数据的最小值
                    for (int nYIndex = 0; nYIndex < ys.Length; nYIndex++)
                    {
                        double dY = ys[nYIndex];

                        // Works the same way as the maximum: seeded from the first sample, and the
                        // strict < keeps the earliest of equal minimums.
                        if (j == 1 && nYIndex == 0)
                        {
                            if (avg.Length > nYIndex)
                            {
                                sPosition.MinValue.X = avg[nYIndex];
                            }
                            sPosition.MinValue.Y = dY;
                        }
                        else
                        {
                            if (dY < sPosition.MinValue.Y)
                            {
                                if (avg.Length > nYIndex)
                                {
                                    sPosition.MinValue.X = avg[nYIndex];
                                }
                                sPosition.MinValue.Y = dY;
                            }
                        }
                    }
                    #endregion

                    // Records the requested count with the chunk mean, both as strings;
                    // GetStatValue parses them back to weight the means. The key is perReadCount,
                    // not ys.Length.
                    KeyValue kv = new KeyValue();
                    kv.Key = perReadCount.ToString();
                    kv.Value = (ys.Average()).ToString();
                    kvs.Add(kv);
                    //马上释放内存，避免出现大数据量情况下抛出内存不足的异常
                    ys = null;
                    avg = null;
                    readDataStartPos = readDataStartPos + perReadCount;
                }

                // Turns the per-chunk means into one count-weighted mean. This happens only for
                // time series.
                GetStatValue(ref sPosition, sItem, kvs, readTimes, totalDataCount, perEachTime);

                wavePositions.Add(sPosition);

            }

            // Row layout is the label in column 1 and then one cell per signal, in the same order
            // as the header row.
            OfficeReport.Excel.Writers.ExcelRow excelRowMax = new OfficeReport.Excel.Writers.ExcelRow();
            AddExcelCell(rowIndex, 1, MultiLanguage.GetText(626), ref excelRowMax);

            int columnIndex = 2;
            for (int i = 0; i < wavePositions.Count; i++)
            {
                StatPosition pos = wavePositions[i];
                Signal sItem = lstSignal[i];
                // Each cell reads "value [@x]", so the x where the extreme occurred sits next to
                // its value.
                AddExcelCell(rowIndex, columnIndex, GetMaxMinOutPutString(sItem, pos.MaxValue.X, pos.MaxValue.Y), ref excelRowMax);
                columnIndex++;
            }
            rowIndex++;

            lstRow.Add(excelRowMax);

            OfficeReport.Excel.Writers.ExcelRow excelRowMin = new OfficeReport.Excel.Writers.ExcelRow();
            AddExcelCell(rowIndex, 1, MultiLanguage.GetText(625), ref excelRowMin);//最小值
            columnIndex = 2;
            for (int i = 0; i < wavePositions.Count; i++)
            {
                StatPosition pos = wavePositions[i];
                Signal sItem = lstSignal[i];
                AddExcelCell(rowIndex, columnIndex, GetMaxMinOutPutString(sItem, pos.MinValue.X, pos.MinValue.Y), ref excelRowMin);
                columnIndex++;
            }
            rowIndex++;

            lstRow.Add(excelRowMin);

            //平均值
            int nDigitalCount = GetDigitalCount();
            OfficeReport.Excel.Writers.ExcelRow excelRowPingJun = new OfficeReport.Excel.Writers.ExcelRow();

            AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4081), ref excelRowPingJun);
            columnIndex = 2;
            for (int i = 0; i < wavePositions.Count; i++)
            {
                StatPosition pos = wavePositions[i];
                // The weighted mean is rounded to GetDigitalCount places.
                AddExcelCell(rowIndex, columnIndex, ObdeVio.ExtFun.Round(pos.PingJunValue, nDigitalCount).ToString(), ref excelRowPingJun);
                columnIndex++;
            }
            rowIndex++;

            lstRow.Add(excelRowPingJun);

        }

        /// <summary>
        /// 读取信号数据
        /// </summary>
        /// <returns>若操作失败则返回0,否则返回相应的值</returns>
        private long GetSignalData(Signal signal, long start, long dataCount, out double[] xData, out double[] yData)
        {
            // A null signal returns 0 and leaves both arrays null. Callers test readRes before
            // ys.Length, so the null arrays are never dereferenced. The underlying read takes y
            // before x, which is the reverse of this method's out order.
            xData = null;
            yData = null;
            if (signal == null)
            {
                return 0;
            }

            return signal.ReadSerialDataFromFile(m_InstantIndex, start, dataCount, ref yData,
                    ref xData, true);

        }


        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="s0">第一个信号</param>
        /// <param name="signalCount">要导出的总信号数</param>
        /// <param name="dataCount">每个信号要读取的数据长度</param>
        /// <param name="readTimes">读取的次数</param>
        /// <param name="perEachTime">每次读取的数量</param>
        protected void GetInfo(Signal s0, int signalCount,
                               long dataCount, out int readTimes, out int perEachTime)
        {
            // These defaults hold for series that are neither time, stat nor block. For time
            // series, 2000 signals gives 1048576 / 2000 = 524, which is raised to the 1024 floor.
            // readTimes is dataCount / perEachTime + 1.
            readTimes = 1;
            perEachTime = 1024;


            if (s0.IsTimeSerial())
            {
                perEachTime = DataCountEachTime / (signalCount);
                if (perEachTime < 1024)
                {
                    perEachTime = 1024;
                }

                readTimes = (int)(dataCount / perEachTime + 1);
            }
            else if (s0.IsStatSerial() || s0.IsBlcokSerial())
            {
                readTimes = 1;
            }
        }

        /// <summary>
        /// 获取格式化后的最大、最小值字符串
        /// </summary>
        /// <param name="signal">信号通道</param>
        /// <param name="time">横坐标</param>
        /// <param name="val">纵坐标</param>
        /// <returns>格式化后的字符串</returns>
        protected string GetMaxMinOutPutString(Signal signal, double time, double val)
        {
            // The value is rounded to GetDigitalCount places and the x position to the signal's
            // own x digit count.
            string format = "{0} [@{1}]";

            string timeString = "";
            int digital = GetDigitalCount();
            int timeDigital = Signal.GetXDigitalCount(signal);
            string sDateFormatString = GetTimeFormatString(timeDigital);
            timeString = ObdeVio.ExtFun.Round(time, timeDigital).ToString();
            return string.Format(format, ObdeVio.ExtFun.Round(val, digital), timeString);
        }

        #endregion

        #region 检查和计算数据
        /// <summary>
        /// 计算通道总数据量所需要的sheet数量
        /// </summary>
        /// <returns>通道数据所需要的sheet数量</returns>
        protected int CalSheetCount(Signal signal)
        {
            // Example: 3000000 samples laid out vertically gives 3000000 / 1048575 = 2, plus 3,
            // for 5 sheets. With channels in rows, 50000 samples gives 50000 / 16383 = 3, plus 3,
            // for 6 sheets.
            long allReadStartPos = 0;            
            long allDataCount = CheckStartIndexAndDataCount(signal, out allReadStartPos);

            int sheetCount = 0;
            if (m_ExportParam.IsExcelChannelsIntoRows)
            {
                sheetCount = (int)(allDataCount / HORIZ_MAX_COUNT); //除数16383
            }
            else
            {
                sheetCount = (int)(allDataCount / ROW_MAX_COUNT); //除数xlsx是1048575                
            }
            sheetCount = sheetCount + 3;            
            return sheetCount;
        }

        //=============检查和读取数据===start==========
        /// <summary>
        /// 获取信号的数据量，起始索引为0
        /// </summary>
        /// <param name="signal">数据信号</param>
        /// <param name="StarIndex">输出对应信号的实际起始位置</param>
        /// <returns>返回所要读取的数据量</returns>
        private long CheckStartIndexAndDataCount(Signal signal, out long StarIndex)
        {
            // The export always covers the signal's whole data set, starting at index 0.
            long dataCount = signal.GetTotalDataCount();
            StarIndex = 0;
            return dataCount;
        }

        /// <summary>
        /// 获取开始数据的索引
        /// </summary>
        /// <returns></returns>
        private int GetDataStartIndex()
        {
            int nDataStartIndex = 0;

            return nDataStartIndex;
        }
        //=============检查数据===end==========

        //=============写入数据到excel start==========
        /// <summary>
        /// 将横向写excel (一列为时间，一列为各个通道数据)
        /// </summary>
        /// <param name="signals">signals 通道</param>
        /// <param name="dataCount">数据总</param>
        /// <param name="absoluteTimeStartPos">绝对开始索引</param>
        /// <param name="xData">时间缓存数据</param>
        /// <param name="yData">通道数据缓存</param>
        /// <param name="averageData">平均值数据缓存</param>
        /// <param name="rowIndex">excel文档行索引</param>
        /// <param name="dataRow">行数据集合</param>
        protected void SaveVertData(System.Collections.Generic.List<Signal> signals, int dataCount, long absoluteTimeStartPos,double[]xData, System.Collections.Generic.List<double[]> yData, System.Collections.Generic.List<double[]> averageData, ref int rowIndex, ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> dataRow)
        {
            // Writes one row per sample: the x value rounded to the signal's x digits in column 1,
            // then each channel's value. The first signal's type decides which layout branch is
            // used for every channel.
            int nDigitalCount = GetDigitalCount();
            int xDigitalCount = Signal.GetXDigitalCount(signals[0]);
            int type = signals[0].GetSignalType();
            long startTime = signals[0].GetStartSampleTime(m_InstantIndex);

            OfficeReport.Excel.Writers.ExcelCell excelCell;
            // Block series move rowIndex forward directly and never check whether the sheet is
            // full.
            if (signals[0].IsBlcokSerial())
            {
                for (int nRecordIndex = 0; nRecordIndex < dataCount; nRecordIndex++)
                {
                    OfficeReport.Excel.Writers.ExcelRow excelRow = new OfficeReport.Excel.Writers.ExcelRow();
                    int columIndex = 1;

                    //写入时间数据
                    excelCell = new OfficeReport.Excel.Writers.ExcelCell();
                    excelCell.X = rowIndex;
                    excelCell.Y = columIndex;
                    columIndex++;
                    // The time column holds the rounded x number, not a date string.
                    excelCell.Value = ObdeVio.ExtFun.Round(xData[nRecordIndex], xDigitalCount);
                    excelRow.Cells.Add(excelCell);

                    for (int j = 0; j < signals.Count; j++)
                    {
                        excelCell = new OfficeReport.Excel.Writers.ExcelCell();
                        excelCell.X = rowIndex;
                        excelCell.Y = columIndex;
                        columIndex++;
                        excelCell.Value = yData[j][nRecordIndex];
                        excelRow.Cells.Add(excelCell);                        
                    }
                    rowIndex++;
                    dataRow.Add(excelRow);
                }
            }
            else
            {
                // Time, stat and other non-block series take this branch, which checks for a page
                // change on every row.
                string sDateFormatString = GetTimeFormatString(xDigitalCount);

                if (m_IsFirst)
                {
                    m_LastTime = xData[0];
                    m_IsFirst = false;
                }
                double nFreq = signals[0].GetSampleFreq();
                

               
                for (int nRecordIndex = 0; nRecordIndex < dataCount; nRecordIndex++)
                {
                    OfficeReport.Excel.Writers.ExcelRow excelRow = new OfficeReport.Excel.Writers.ExcelRow();
                    int columIndex = 1;
                    

                    //写入时间数据
                    excelCell = new OfficeReport.Excel.Writers.ExcelCell();
                    excelCell.X = rowIndex;
                    excelCell.Y = columIndex;
                    columIndex++;
                    excelCell.Value = ObdeVio.ExtFun.Round(xData[nRecordIndex], xDigitalCount);
                    excelRow.Cells.Add(excelCell);

                    for (int j = 0; j < signals.Count; j++)
                    {
                        excelCell = new OfficeReport.Excel.Writers.ExcelCell();
                        excelCell.X = rowIndex;
                        excelCell.Y = columIndex;
                        columIndex++;
                        excelCell.Value = yData[j][nRecordIndex];
                        excelRow.Cells.Add(excelCell);

                        // With averages the layout per row is time, s1, s1 average, s2, s2
                        // average, and so on. Output passes null, so these columns are not written
                        // there.
                        if (signals[0].IsTimeSerial() && averageData != null)
                        {
                            excelCell = new OfficeReport.Excel.Writers.ExcelCell();
                            excelCell.X = rowIndex;
                            excelCell.Y = columIndex;
                            columIndex++;
                            excelCell.Value = ObdeVio.ExtFun.Round(averageData[j][nRecordIndex], nDigitalCount);
                            excelRow.Cells.Add(excelCell);
                        }
                    }
                    // The row is buffered before the page check, so a sheet change flushes it to
                    // the current sheet first.
                    dataRow.Add(excelRow);

                    //检查和转到下一页
                    CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
                }
            }
        }

        /// <summary>
        /// 将行数据写入excel（一行为时间数据，一行为通道数据）
        /// </summary>
        /// <param name="dataRow">列数据集合</param>
        protected void WriteToExcel(ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> dataRow)
        {
            // Only rows that contain cells are written. The buffer is replaced with a fresh list
            // only when something was written; otherwise it is left as it was.
            bool hasDate = false;
            OfficeReport.Excel.Writers.ExcelRowsSet dataRows = new OfficeReport.Excel.Writers.ExcelRowsSet();
            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    hasDate = true;
                    dataRows.Add(dataRow[i]);
                }
            }

            if (hasDate)
            {
                m_Excel.AddRow(dataRows);
                dataRow = new System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow>();
               
            }
        }

        /// <summary>
        /// 将行数据写入excel（第一个集合为时间数据，第二个集合为通道数据）
        /// </summary>
        /// <param name="timeRow">时间数据集合</param>
        /// <param name="dataRow">通道数据集合</param>
        protected void WriteToExcel(ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> timeRow, ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> dataRow)
        {
            // After writing, both lists are rebuilt with the same number of empty rows. This keeps
            // callers that fill rows by position lined up with those positions.
            bool hasDate = false;
            OfficeReport.Excel.Writers.ExcelRowsSet dataRows = new OfficeReport.Excel.Writers.ExcelRowsSet();
            for (int i = 0; i < timeRow.Count; i++)
            {
                if (timeRow[i].Cells.Count > 0)
                {
                    hasDate = true;
                    dataRows.Add(timeRow[i]);
                }
            }
            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    hasDate = true;
                    dataRows.Add(dataRow[i]);
                }
            }

            if (hasDate)
            {
                m_Excel.AddRow(dataRows);
                int firstCount = timeRow.Count;
                timeRow = new System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow>();
                for (int i = 0; i < firstCount; i++)
                {
                    timeRow.Add(new OfficeReport.Excel.Writers.ExcelRow());
                }

                int secondCount = dataRow.Count;
                dataRow = new System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow>();
                for (int i = 0; i < secondCount; i++)
                {
                    dataRow.Add(new OfficeReport.Excel.Writers.ExcelRow());
                }
            }
        }

        /// <summary>
        /// 检查和转到下一页excel
        /// </summary>
        /// <param name="rowIndex">当前行数</param>
        /// <param name="columIndex">当前列数</param>
        /// <param name="timeRow">时间数据集合</param>
        /// <param name="dataRow">通道数据集合</param>
        protected void  CheckAndChangeToNextSheet(ref int rowIndex, ref int columIndex, ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> timeRow, ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> dataRow)
                {

                    //当一页满了的时候，换一页
                    if (columIndex > HORIZ_MAX_COUNT)
                    {
                        //清除缓存
                        WriteToExcel(ref timeRow, ref dataRow);                        
                        // Buffered rows are written to the current sheet before the switch, so
                        // nothing spills onto the new sheet. The new sheet starts at row 1, column
                        // 1, with no header.
                        int nNextPage = m_Excel.PageIndex + 1;                        
                        m_Excel.SetSheetIndex(nNextPage, null);
                        //初始化位置
                        rowIndex = 1;
                        columIndex = 1;
                    }
                    else 
                    {
                        //列数加1                        
                        columIndex++;                        	
                    }
                }

        /// <summary>
        /// 检查和转到下一页excel
        /// </summary>
        /// <param name="rowIndex">当前行数</param>
        /// <param name="dataRow">通道数据集合</param>
        protected void CheckVertAndChangeToNextSheet(ref int rowIndex, ref System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow> dataRow)
        {
            //当一页满了的时候，换一页
            if (rowIndex > ROW_MAX_COUNT)
            {
                //清除缓存
                WriteToExcel(ref dataRow);
                // Buffered rows go to the current sheet before the switch. The check follows each
                // added row, so row 1048576 is the last one on a sheet and the next sheet starts
                // at row 1 with no header.
                int nNextPage = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(nNextPage, null);
                //初始化位置
                rowIndex = 1;
            }
            else
            {                
                // Below the limit, the counter moves on to the row after the one just buffered.
                rowIndex++;
            }
        }
        #endregion

        #region 计算通道量
        /// <summary>
        /// 计算每个通道读取数据的起始位置，截止位置，读取次数，每次读取范围
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="dataStartPos"></param>
        /// <param name="dataCount"></param>
        /// <param name="readTimes"></param>
        /// <param name="perEachTime"></param>
        protected void CalPerChRead(Signal signal, out long dataStartPos, out long dataCount, out int readTimes, out long perEachTime)
        {
            // Follows the same rule as GetInfo but uses m_Signals.Count and long values, and
            // always starts at 0. For example, three signals get 1048576 / 3 = 349525 per pass.
            long startPos = 0;            

            dataCount = CheckStartIndexAndDataCount(signal, out startPos);

            dataStartPos = startPos;

            perEachTime = DataCountEachTime / (m_Signals.Count);
            if (perEachTime < 1024)
            {
                perEachTime = 1024;
            }
            //计算要读取的次数
            readTimes = (int)(dataCount / perEachTime + 1);
        }

        /// <summary>
        /// 根据各段读取数据的平均值计算整个通道的平均值
        /// </summary>
        protected void GetStatValue(ref StatPosition statPosition, Signal signal, KeyValueList kvs, int readTimes, long dataCount, int perEachTime)
        {
            // Series that are not time series return early, so PingJunValue keeps whatever it
            // already held.
            if (!signal.IsTimeSerial() || statPosition == null)
            {
                return;
            }

            double pingjun = 0;
            if (kvs != null && kvs.Count > 0 && dataCount!=0)
            {
                double dSumValue = 0;
                long nSumCount = 0;
                foreach (KeyValue kv in kvs)
                {
                    // Example: chunks of 262144 with mean 2.0 and 75712 with mean 4.0 give (524288
                    // + 302848) / 337856 ≈ 2.45.
                    dSumValue += ObdeVio.ExtFun.ToDouble(kv.Key) * ObdeVio.ExtFun.ToDouble(kv.Value);
                    nSumCount += ObdeVio.ExtFun.ToInt(kv.Key);
                }
                // Stops a division by zero if the keys add up to zero or less.
                if (nSumCount <= 0)
                {
                    nSumCount = 1;
                }

                pingjun = dSumValue / nSumCount;
            }
            statPosition.PingJunValue = pingjun;
        }
        #endregion
    }


}
