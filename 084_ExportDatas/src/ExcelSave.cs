/*
 * Writes the selected signals to Excel sheets as rows and cells, including header rows, optional
 * statistics rows and the sampled data itself. Save copies the export settings into inherited
 * fields and then calls the virtual SaveData. The shared helpers build ExcelRow lists in memory
 * and hand them to m_Excel.AddRow. OutHorizSignalData and OutVertSignalData read each signal in
 * chunks through PickData, lay the values out with SaveHorzData or SaveVertData, and flush with
 * WriteToExcel. The Check…AndChangeToNextSheet helpers move to the next sheet when a row or column
 * limit is passed. Cell X is the row and Y is the column; m_LastTime and m_IsFirst carry gap
 * detection across chunk calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Linq;
using MSOffice;
using Algorithm;
using Display;
using ExportDatas.Source.DataExport;
using OfficeReport.Excel.Writers;
using OfficeReport.Excel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using ObdeVio;

namespace ExportDatas
{
    /// <summary>
    /// Fills the fields it inherits from Save (file name, project, export parameters, signal list,
    /// time window) and reads them back in every layout method. Most helpers assume InitParams has
    /// already run.
    /// </summary>
    class ExcelSave : Save
    {
        /// <summary>
        /// These are one less than the xlsx sheet limits of 16384 columns and 1048576 rows.
        /// CalCanSheetCount, CalSheetCount and the sheet-switch checks all compare counts against
        /// these values.
        /// </summary>
        protected const int COLUMN_MAX_COUNT = 16383;
        protected const int ROW_MAX_COUNT = 1048575;
        protected const int MAX_SHEET_COUNT = 512;
        /// <summary>
        /// Number of text lines gathered into one clipboard paste by TextSaveAsExcel. The paste
        /// start rows are derived from multiples of this value.
        /// </summary>
        private const int RowCount = 65536;
        /// <summary>
        /// These signal type codes are compared with GetSignalType() in SaveHorzData and
        /// SaveVertData. A match picks the tunnel table, the rain-flow table or the paired-x pulse
        /// layout instead of the generic per-sample layout.
        /// </summary>
        private const int TUNNEL_SIGNAL_TYPE = 30;
        private const int FATIGUE_SIGNAL_TYPE = 51;
        private const int VALROLOR_PULSE_SIGNAL_TYPE = 15;
        /// <summary>
        /// Octave x values within 0.1 of either constant are written as the text from
        /// FormatOctaveString, using the signal's "WeightType" parameter. They are not written as
        /// rounded numbers.
        /// </summary>
        private const double OCTAVE_GENERAL_COLLECT_X = -10000;
        private const double OCTAVE_FREQWEIGHT_COLLECT_X = -20000;
        /// <summary>
        /// When a time-serial signal has one of these measure types, ExcelTransforData converts its
        /// values with Signal.ConvertToValrolorTime instead of rounding them.
        /// </summary>
        private const int MEASURE_TIMEPATH_FLOAT = 56;
        private const int MEASURE_TIMEPATH_INT = 57;
        /// <summary>
        /// Holds the x value of the previous sample so that blank-line gap detection keeps working
        /// across separate SaveHorzData/SaveVertData calls for later chunks of the same signal.
        /// </summary>
        protected double m_LastTime = 0;
        /// <summary>
        /// When true, the next default-branch layout call seeds m_LastTime from its first x value,
        /// so no gap is detected at the start. Save, OutVertSignalData and every sheet of
        /// OutHorizSignalData reset it to true.
        /// </summary>
        protected bool m_IsFirst = true;
        /// <summary>
        /// Every header and data row ends up here through AddRow. SetSheetIndex and PageIndex
        /// choose the target sheet, so the field must be set before any writing method runs.
        /// </summary>
        protected OfficeReport.Excel.OpenXmlExcel m_Excel;
        protected ExportDatas.Source.DataExport.DataExport m_DataExport;


        /// <summary>
        /// Returns 2 when the signal list is empty. Otherwise it returns whatever SaveData returns,
        /// which is -1 from this class's own SaveData.
        /// </summary>
        public int Save(Source.DataExport.DataExport dataExport)
        {
            m_DataExport = dataExport;
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;

            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;

            // InitParams must run before PickData is created and before the count check, because
            // it sets m_Signals and the time window that later steps read.
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);

            m_PickData = new Source.PickData.PickData(dataExport.m_ExportParam);

            // An empty selection stops here, before SaveData, so no workbook content is produced.
            if (m_Signals.Count <= 0)
                return 2;

            // Resets gap detection so the first sample of this export does not look like a jump
            // from an earlier export's last time.
            m_IsFirst = true;

            return SaveData();
        }

        /// <summary>
        /// m_UseSelParam is dereferenced right away, so exportUserSelTmpParam must not be null. The
        /// start time, end time and instant index taken here bound every later PickData read.
        /// </summary>
        protected void InitParams(ExportParam exportParam, ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmpParam, ViewControl.CommonControl baseControl, List<Algorithm.Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;

            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            m_InstantIndex = m_UseSelParam.m_nInstantIndex;

            // m_DataQuery is replaced only when the control implements ISignalInfoQuery; otherwise
            // it is left untouched. The octave branches fall back to it for "WeightType" only when
            // it is non-null.
            if (baseControl is Algorithm.ISignalInfoQuery)
                m_DataQuery = baseControl as Algorithm.ISignalInfoQuery;

            if (baseControl != null)
                m_ChatShortName = baseControl.ChatShortName;
        }

        /// <summary>
        /// This virtual version writes nothing and returns -1, which Save passes back to its
        /// caller.
        /// </summary>
        protected virtual int SaveData(ObdeVio.StrList fns = null)
        {
            return -1;
        }

        /// <summary>
        /// Gives the ceiling of dataCount divided by the column limit for horizontal export, or by
        /// the row limit otherwise, with a minimum of 1.
        /// </summary>
        protected int CalCanSheetCount(long dataCount)
        {
            int sheetCount = 0;
            if(m_ExportParam.m_IsHorizionExport)
            {
                // Worked example: 40000 points horizontally give 40000 / 16383 = 2, remainder
                // 7234, so the result is 3 sheets. Vertically, exactly 1048575 points give 1
                // sheet.
                if (dataCount % COLUMN_MAX_COUNT > 0)
                    sheetCount = (int)(dataCount / COLUMN_MAX_COUNT) + 1;
                else
                    sheetCount = (int)(dataCount / COLUMN_MAX_COUNT);
            }
            else
            {
                if (dataCount % ROW_MAX_COUNT > 0)
                    sheetCount = (int)(dataCount / ROW_MAX_COUNT) + 1;
                else
                    sheetCount = (int)(dataCount / ROW_MAX_COUNT);
            }

            // A dataCount of zero would give zero sheets, so the result is raised to one.
            if (sheetCount == 0)
                sheetCount = 1;

            return sheetCount;
        }

        /// <summary>
        /// The point count is first divided by the decimation factor from ChouDianCount when
        /// IsChouDian is set, then by the sheet limit, and 3 is added.
        /// </summary>
        protected int CalSheetCount(long dataCount)
        {
            int chouDianCount = 1;
            if (m_ExportParam.IsChouDian)
                chouDianCount = m_ExportParam.ChouDianCount;
            // A zero or negative decimation factor is treated as 1 so the divisions below cannot
            // divide by zero.
            if (chouDianCount <= 0)
                chouDianCount = 1;

            int saveCount = 0;
            if (m_ExportParam.m_IsHorizionExport)
                saveCount = (int)(dataCount / chouDianCount / COLUMN_MAX_COUNT);
            else
                saveCount = (int)(dataCount / chouDianCount / ROW_MAX_COUNT);
            // OutHorizSignalData writes sheets 1 to sheetcount - 2. Example: 40000 horizontal
            // points with factor 1 give 40000 / 16383 = 2, plus 3 is 5, so sheets 1, 2 and 3
            // receive data.
            saveCount = saveCount + 3;

            // When source data is not exported, a single sheet is reported whatever the point
            // count.
            if (!m_ExportParam.m_IsOutPutSourceData)
                saveCount = 1;
            return saveCount;
        }

        /// <summary>
        /// 根据采样频率和起始结束时间取得数据个数，数据个数要考虑断点情况
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="dataCount"></param>
        /// <returns></returns>
        protected Int64 GetRealDataCount(Algorithm.Signal signal, Int64 dataCount)
        {
            // Converts the start time to a sample index. Example: 1000 Hz and a start of 2 s give
            // position 2000, from which GetNoDataInfo scans dataCount samples.
            Int64 nStartTriggerPos = (Int64)(signal.GetSampleFreq() * m_StartTime);

            List<DATAPOS> lstDJTInfo = null;
            // Each reported gap's nPerDataCount is subtracted. Example: 10000 samples with gaps of
            // 300 and 200 leave 9500. When GetNoDataInfo returns false, the count is returned
            // unchanged.
            if (signal.GetNoDataInfo(nStartTriggerPos, dataCount, out lstDJTInfo))
            {
                foreach (DATAPOS djt in lstDJTInfo)
                {
                    dataCount -= djt.nPerDataCount;
                }
            }

            return dataCount;
        }

        /// <summary>
        /// 填充第一页的表头，做出此函数主要是因为无论怎么考虑多数据文件，
        /// 成功列数和数据列数的对应关系很难建立，所以第一页做单独处理，
        /// 第一页只查看数据的第一部分
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="dataRow"></param>
        /// <param name="timeRow"></param>
        /// <param name="rowIndex"></param>
        protected void FillHorFirstPageHeader(Algorithm.Signal signal, ref List<ExcelRow> dataRow, ref ExcelRow timeRow
            , ref int rowIndex)
        {
            // The header rows are written straight away for one signal. rowIndex comes back
            // pointing at the first row after them.
            ExcelRowsSet headerSet = FillHeaderRowsSet(new List<Algorithm.Signal>() { signal }, m_InstantIndex, ref rowIndex);
            m_Excel.AddRow(headerSet);

            dataRow.Add(new ExcelRow());

            ExcelCell cell;
            // In horizontal layout each series is a row, so this counter walks rows despite its
            // name. Example: with 3 header rows rowIndex is 4, so the time title goes in row 4,
            // row 5 is reserved for marks, and the signal name goes in row 6, all in column 1.
            int columIndex = rowIndex;
            if (m_ExportParam.IsSaveTime)
            {
                string tilteStr = GetTimeHeader(signal, m_InstantIndex);
                cell = new ExcelCell();
                cell.X = columIndex;
                columIndex++;
                cell.Y = 1;
                cell.Value = tilteStr;
                timeRow.Cells.Add(cell);
            }
            // Skips one row so that SaveHorzData's event row, which uses the same position, lands
            // between the time row and the signal row.
            if (m_ExportParam.m_IsSaveMark)
            {
                columIndex++;
            }
            string titleStrOne = GetSignalHeader(signal);

            cell = new ExcelCell();
            cell.X = columIndex;
            columIndex++;
            cell.Y = 1;
            cell.Value = titleStrOne;
            dataRow[0].Cells.Add(cell);
        }

        /// <summary>
        /// Same layout as the single-signal overload, but for every signal in m_Signals. There is
        /// one data row per signal, in list order, and the time title is taken from the first
        /// signal.
        /// </summary>
        protected void FillHorFirstPageHeader(ref List<ExcelRow> dataRow, ref ExcelRow timeRow
            , ref int rowIndex)
        {
            ExcelRowsSet headerSet = FillHeaderRowsSet(m_Signals, m_InstantIndex, ref rowIndex);
            m_Excel.AddRow(headerSet);

            // dataRow[i] must exist for every signal index because SaveHorzData later appends each
            // signal's cells to dataRow[j].
            for (int i = 0; i < m_Signals.Count; i++ )
            {
                dataRow.Add(new ExcelRow());
            }

            ExcelCell cell;
            int columIndex = rowIndex;
            if (m_ExportParam.IsSaveTime)
            {
                string tilteStr = GetTimeHeader(m_Signals[0], m_InstantIndex);
                cell = new ExcelCell();
                cell.X = columIndex;
                columIndex++;
                cell.Y = 1;
                cell.Value = tilteStr;
                timeRow.Cells.Add(cell);
            }

            if (m_ExportParam.m_IsSaveMark)
            {
                columIndex++;
            }

            for (int i = 0; i < m_Signals.Count; i++)
            {
                string titleStrOne = GetSignalHeader(m_Signals[i]);

                cell = new ExcelCell();
                cell.X = columIndex;
                columIndex++;
                cell.Y = 1;
                cell.Value = titleStrOne;
                dataRow[i].Cells.Add(cell);
            }
        }

        /// <summary>
        /// 填充导出文件头，
        /// </summary>
        protected ExcelRowsSet FillHeaderRowsSet(List<Algorithm.Signal> lstSignal,
            int nInstantIndex, ref int rowIndex)
        {
            // Each optional header row that is added moves rowIndex down by one, so callers know
            // where data may start. Most rows take their values from the first signal only.
            ExcelRowsSet lstRow = new ExcelRowsSet();

            // No signals means no header rows, and rowIndex stays unchanged.
            if (lstSignal == null || lstSignal.Count == 0)
                return lstRow;
            bool isHasTimeColum = m_ExportParam.IsSaveTime;
            Algorithm.Signal signal = lstSignal[0];

            ExcelRow excelRow = null;
            //是否存在采用时间
            if (m_ExportParam.IsSaveSampleDate)
            {
                excelRow = new ExcelRow();

                // GetStartSampleTime returns a binary DateTime value for the chosen instant, which
                // is formatted to the second after a localized label.
                DateTime dt = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
                AddExcelCell(rowIndex, 1, string.Format("{0}:{1}", MultiLanguage.GetText(4033),
                    dt.ToString("yyyy-MM-dd HH:mm:ss")), ref excelRow);

                lstRow.Add(excelRow);
                rowIndex++;
            }
            //是否存在采用频率
            if (m_ExportParam.IsSaveSampleFreq)
            {
                excelRow = new ExcelRow();

                AddExcelCell(rowIndex, 1, string.Format("{0}:{1}Hz", MultiLanguage.GetText(4034),
                    signal.GetSampleFreq()), ref excelRow);

                lstRow.Add(excelRow);
                rowIndex++;
            }


            //是否存在通道号
            if (m_ExportParam.IsSaveChannelNumber)
            {
                // A row is built here but only kept when some cell sets isNeedSaveRow. A
                // horizontal export without statistics therefore adds no row, even though an empty
                // first cell was created.
                bool isNeedSaveRow = false;
                excelRow = new ExcelRow();
                string valText = "";
                int columIndex = 1;
                // Horizontal layout puts an empty cell in column 1 so the signal names start in
                // column 2. Vertical layout puts the mark and time titles first so they sit above
                // their data columns.
                if (m_ExportParam.m_IsHorizionExport)
                {
                    valText = "";
                    AddExcelCell(rowIndex, columIndex, valText, ref excelRow);
                    columIndex++;
                }
                else
                {
                    if (m_ExportParam.m_IsSaveMark)
                    {
                        AddExcelCell(rowIndex, columIndex, MultiLanguage.GetText(1916), ref excelRow);
                        columIndex++;
                    }

                    // A tunnel signal gets its own fixed column title instead of the time header.
                    // IsSaveTime is not checked on this path.
                    if (signal.GetSignalType() == TUNNEL_SIGNAL_TYPE)
                    {
                        isNeedSaveRow = true;
                        valText = MultiLanguage.GetText(4038);
                        AddExcelCell(rowIndex, columIndex, valText, ref excelRow);
                        columIndex++;
                    }
                    else if (isHasTimeColum)
                    {
                        isNeedSaveRow = true;
                        valText = GetTimeHeader(signal, nInstantIndex);
                        AddExcelCell(rowIndex, columIndex, valText, ref excelRow);
                        columIndex++;
                    }
                }
                // Signal names are placed across this row for vertical export, or for horizontal
                // export when statistics are present, so the statistics rows below line up under a
                // named column per signal.
                bool hasStat = IsExistStatValueExport();
                if (m_ExportParam.IsSaveInOneFile)
                {
                    if (!m_ExportParam.m_IsHorizionExport || hasStat)
                    {
                        isNeedSaveRow = true;
                        foreach (Algorithm.Signal sign in lstSignal)
                        {
                            valText = GetSignalHeader(sign);
                            AddExcelCell(rowIndex, columIndex, valText, ref excelRow);
                            columIndex++;
                        }
                    }
                }
                else
                {
                    // In per-file mode only the first signal is named, followed by an empty
                    // trailing cell. The same pattern of an empty third cell appears in the detail
                    // row.
                    if (!m_ExportParam.m_IsHorizionExport || hasStat)
                    {
                        isNeedSaveRow = true;
                        valText = GetSignalHeader(signal);
                        AddExcelCell(rowIndex, columIndex, valText, ref excelRow);
                        columIndex++;
                        AddExcelCell(rowIndex, columIndex, "", ref excelRow);
                    }
                }
                // Only a row that received real header content is added and counted in rowIndex.
                if (isNeedSaveRow)
                {
                    lstRow.Add(excelRow);
                    rowIndex++;
                }
            }
            {
                //增加统计信息
                if (m_ExportParam.IsSaveDetail)
                {
                    // The label goes in column 1 and the descriptions start in column 2, one per
                    // signal in one-file mode. This matches the column layout of the statistics
                    // rows.
                    excelRow = new ExcelRow();
                    AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4036), ref excelRow);
                    if (m_ExportParam.IsSaveInOneFile)
                    {
                        int colNum = 2;
                        foreach (Algorithm.Signal sign in lstSignal)
                        {
                            AddExcelCell(rowIndex, colNum, GetDesc(sign), ref excelRow);
                            colNum++;
                        }
                    }
                    else
                    {
                        AddExcelCell(rowIndex, 2, GetDesc(signal), ref excelRow);
                        AddExcelCell(rowIndex, 3, "", ref excelRow);
                    }
                    lstRow.Add(excelRow);
                    rowIndex++;
                }

                // Statistics rows are appended whether or not the channel or detail rows were
                // written. FillStatRowsSet returns at once when no statistic is selected.
                FillStatRowsSet(ref lstRow, lstSignal, ref rowIndex);
            }
            return lstRow;
        }
        /// <summary>
        /// 增加统计导出
        /// </summary>
        /// <param name="lstRow"></param>
        /// <param name="lstSignal"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private void FillStatRowsSet(ref ExcelRowsSet lstRow, List<Algorithm.Signal> lstSignal, ref int rowIndex)
        {
            // None of the eight statistic flags is set, so the data is not read and no rows are
            // added.
            if (!m_ExportParam.IsSaveMaxValue && !m_ExportParam.IsSaveMinValue && !m_ExportParam.IsSavePingJun
                && !m_ExportParam.IsSaveBiaoZhun && !m_ExportParam.IsSaveJunFang && !m_ExportParam.IsSaveFengFeng
                && !m_ExportParam.IsSavePianDu && !m_ExportParam.IsSaveFengDu)
                return;
            Algorithm.Signal signal = lstSignal[0];
            // The window is counted inclusively. Example: 1000 Hz from 0 to 2 s gives 2001 points.
            // The first signal's rate is used for every signal in the list.
            Int64 dataCount = (long)(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;

            int times = 1;
            int perEachTime = 1024;
            // GetInfo decides how many chunks (times) of perEachTime points to read, so that large
            // windows are not loaded in one piece.
            GetInfo(signal, lstSignal.Count, dataCount, out times, out perEachTime);

            List<StatPosition> lstStatPos = new List<StatPosition>();
            int sigIdx;
            Algorithm.Signal signalTmp;
            for (sigIdx = 0; sigIdx < lstSignal.Count; sigIdx++)
            {
                signalTmp = lstSignal[sigIdx];
                KeyValueList lstStat = new KeyValueList();

                StatPosition statPos = new StatPosition();
                // Each signal starts from its own sample index for the start time. PickData
                // advances this index through the ref argument after each chunk.
                Int64 statDataStartPos = (long)(signalTmp.GetSampleFreq() * m_StartTime);

                for (int i = 1; i <= times; i++)
                {
                    // The percentage is the fraction of chunks already done. Example: times = 4
                    // shows 0, 25, 50 and 75.
                    ProgressBarUtil.DisplayProcessBar((int)(((i - 1) / (double)times) * 100),
                        string.Format(ObdeVio.MultiLanguage.GetText(4111), signalTmp.GetName()));

                    int timeEachCount = 0;
                    if (i == times)
                    {
                        timeEachCount = (int)(dataCount % perEachTime);
                    }
                    else
                    {
                        timeEachCount = perEachTime;
                    }

                    double[] dataValue = null;
                    double[] xData = null;
                    // Reads up to timeEachCount points with the yellow-line setting. A chunk that
                    // yields nothing is skipped, and nothing is added for it to the per-chunk
                    // averages.
                    Int64 succDataCount = PickData(signalTmp, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref statDataStartPos,
                        timeEachCount, out dataValue, out xData);
                    if (succDataCount == 0 || dataValue.Length == 0) continue;
                    if (m_ExportParam.IsSaveMaxValue)
                    {
                        for (int j = 0; j < dataValue.Length; j++)
                        {
                            double tmp = dataValue[j];
                            // The very first value of the first chunk seeds the maximum, so
                            // earlier values from a default StatPosition never win. The x position
                            // is stored only when xData has a matching entry.
                            if (i == 1 && j == 0)
                            {
                                if (xData.Length > j)
                                    statPos.MaxValue.X = xData[j];
                                statPos.MaxValue.Y = tmp;
                                continue;
                            }
                            // A strict comparison keeps the earliest position when the same peak
                            // value appears again.
                            if (tmp > statPos.MaxValue.Y)
                            {
                                if (xData.Length > j)
                                    statPos.MaxValue.X = xData[j];
                                statPos.MaxValue.Y = tmp;
                            }
                        }
                    }
                    if (m_ExportParam.IsSaveMinValue)
                    {

                        for (int j = 0; j < dataValue.Length; j++)
                        {
                            double tmp = dataValue[j];
                            if (i == 1 && j == 0)
                            {
                                if (xData.Length > j)
                                    statPos.MinValue.X = xData[j];
                                statPos.MinValue.Y = tmp;
                                continue;
                            }
                            if (tmp < statPos.MinValue.Y)
                            {
                                if (xData.Length > j)
                                    statPos.MinValue.X = xData[j];
                                statPos.MinValue.Y = tmp;
                            }
                        }
                    }
                    // Each chunk adds its point count as the key and its mean as the value, both
                    // as strings, giving GetStatValue the pieces to combine chunk means.
                    KeyValue kv = new KeyValue();
                    kv.Key = timeEachCount.ToString();
                    kv.Value = dataValue.Average().ToString();
                    lstStat.Add(kv);
                    dataValue = null;
                    xData = null;
                }
                // statPos is passed by ref together with the per-chunk averages, the chunk count
                // and the chunk size, so GetStatValue can finish the statistics that the loop did
                // not compute.
                GetStatValue(ref statPos, signalTmp, lstStat, times, dataCount, perEachTime);
                lstStatPos.Add(statPos);
            }
            ExcelRow excelRow = null;
            // Each selected statistic adds one row with a localized label in column 1 and one
            // value per signal from column 2 on, in the order of lstSignal. Each row moves
            // rowIndex down by one.
            if (m_ExportParam.IsSaveMaxValue)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(626), ref excelRow);

                int colNumber = 2;
                for (int i = 0; i < lstStatPos.Count; i++)
                {
                    StatPosition statPos = lstStatPos[i];
                    Algorithm.Signal sign = lstSignal[i];
                    AddExcelCell(rowIndex, colNumber, GetMaxMinOutPutString(sign, statPos
                        .MaxValue.X, statPos.MaxValue.Y), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }
            if (m_ExportParam.IsSaveMinValue)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(625), ref excelRow);

                int colNumber = 2;
                for (int i = 0; i < lstStatPos.Count; i++)
                {
                    StatPosition statPos = lstStatPos[i];
                    Algorithm.Signal sign = lstSignal[i];
                    AddExcelCell(rowIndex, colNumber, GetMaxMinOutPutString(sign, statPos
                        .MinValue.X, statPos.MinValue.Y), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }
            // Mean, standard deviation and the other derived values are rounded to the digit count
            // used for the data values. Maximum and minimum are formatted with their x position by
            // GetMaxMinOutPutString.
            int digitalCount = GetDigitalCount();
            if (m_ExportParam.IsSavePingJun)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4081), ref excelRow);

                int colNumber = 2;
                foreach (StatPosition spij in lstStatPos)
                {
                    AddExcelCell(rowIndex, colNumber, ExtFun.Round(spij.PingJunValue, digitalCount).ToString(), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }

            if (m_ExportParam.IsSaveBiaoZhun)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4082), ref excelRow);

                int colNumber = 2;
                foreach (StatPosition spbz in lstStatPos)
                {
                    AddExcelCell(rowIndex, colNumber, ExtFun.Round(spbz.BiaoZhunValue, digitalCount).ToString(), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }

            if (m_ExportParam.IsSaveJunFang)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(10404), ref excelRow);

                int colNumber = 2;
                foreach (StatPosition stjf in lstStatPos)
                {
                    AddExcelCell(rowIndex, colNumber, ExtFun.Round(stjf.JunFangValue, digitalCount).ToString(), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }
            if (m_ExportParam.IsSaveFengFeng)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4083), ref excelRow);

                int colNumber = 2;
                foreach (StatPosition stjf in lstStatPos)
                {
                    AddExcelCell(rowIndex, colNumber, ExtFun.Round(stjf.FengFengValue, digitalCount).ToString(), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }
            if (m_ExportParam.IsSavePianDu)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4084), ref excelRow);

                int colNumber = 2;
                foreach (StatPosition stjf in lstStatPos)
                {
                    AddExcelCell(rowIndex, colNumber, ExtFun.Round(stjf.PianDuValue, digitalCount).ToString(), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }
            if (m_ExportParam.IsSaveFengDu)
            {
                excelRow = new ExcelRow();
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4085), ref excelRow);

                int colNumber = 2;
                foreach (StatPosition stjf in lstStatPos)
                {
                    AddExcelCell(rowIndex, colNumber, ExtFun.Round(stjf.FengDuValue, digitalCount).ToString(), ref excelRow);
                    colNumber++;
                }
                rowIndex++;
                lstRow.Add(excelRow);
            }
        }
        /// <summary>
        /// Lays out one chunk horizontally: each sample takes a new column, with the time in
        /// timeRow and each signal's value in dataRow[j]. columIndex is shared by ref, so the next
        /// chunk continues where this one stopped. rowIndex is the row of the time cells, and the
        /// signal rows follow it.
        /// </summary>
        protected void SaveHorzData(List<Algorithm.Signal> signals, int dataCount
            , Int64 absoluteTimeStartPos, double[] xData, List<double[]> yData, ref int rowIndex, ref int columIndex
            , ref ExcelRow timeRow, ref List<ExcelRow> dataRow)
        {
            int placeCount = GetDigitalCount();
            int xPlaceCount = Signal.GetXDigitalCount(signals[0]);
            int signalType = signals[0].GetSignalType();
            int timeType = CommonUtil.GetTimeType(m_ExportParam);
            Int64 tmStart = signals[0].GetStartSampleTime(m_InstantIndex);

            // In the octave, pulse and block branches, signal j goes in row columIndexTmp + j.
            // columIndexTmp has already moved past the time row when time is saved, so signal rows
            // start just below it.
            if (SIGNAL_TYPE.IsOctaveSignal(signalType))
            {
                for (int i = 0; i < dataCount; i++)
                {
                    int columIndexTmp = rowIndex;
                    if (m_ExportParam.IsSaveTime)
                    {
                        ExcelCell cell = new ExcelCell();
                        cell.X = columIndexTmp;
                        columIndexTmp++;
                        cell.Y = columIndex;

                        // Collected-value x positions are written as text built from the weight
                        // type. If neither the signal nor m_DataQuery supplies a "WeightType"
                        // parameter, the cell is left empty.
                        if (Math.Abs(xData[i] - OCTAVE_GENERAL_COLLECT_X) < 0.1
                            || Math.Abs(xData[i] - OCTAVE_FREQWEIGHT_COLLECT_X) < 0.1)
                        {
                            cell.Value = "";
                            string strType = "WeightType";
                            object val;
                            if (signals[0].GetParamValue(strType, null, out val)
                            || (m_DataQuery != null && m_DataQuery.GetParamValue(signalType, signals[0].GetSerialNumber(), strType, out val)))
                            {
                                cell.Value = Display.ViewDefine.FormatOctaveString(xData[i], (int)val);
                            }
                        }
                        else
                        {
                            cell.Value = ExtFun.Round(xData[i], xPlaceCount);
                        }

                        timeRow.Cells.Add(cell);
                    }
                    for (int j = 0; j < signals.Count; j++)
                    {
                        ExcelCell cell = new ExcelCell();
                        cell.X = columIndexTmp + j;
                        cell.Y = columIndex;
                        // ExcelTransforData either rounds the value to placeCount digits or
                        // converts it to a time value, depending on the signal's series and
                        // measure type.
                        object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                        cell.Value = val;
                        dataRow[j].Cells.Add(cell);
                    }
                    columIndex++;
                }
            }
            else
                switch (signalType)
                {
                    // Tunnel and fatigue signals replace the whole data table with their own
                    // layout, so the time row collected so far is cleared and not written.
                    case TUNNEL_SIGNAL_TYPE:
                        {
                            timeRow.Cells.Clear();
                            FillTunnelRows(signals[0], dataCount, placeCount, yData, ref dataRow, ref rowIndex);
                        }
                        break;
                    case FATIGUE_SIGNAL_TYPE:
                        {
                            timeRow.Cells.Clear();
                            FatigueRainFlowExcel(signals[0], dataCount, placeCount, yData, ref dataRow, ref rowIndex);
                        }
                        break;
                    case VALROLOR_PULSE_SIGNAL_TYPE:
                        {
                            // Each pulse column covers the interval from x[i] to x[i+1], so xData
                            // must hold at least dataCount + 1 entries. Example: x values 0.5 and
                            // 0.75 give the label "0.5-0.75".
                            for (int i = 0; i < dataCount; i++)
                            {
                                int columIndexTmp = rowIndex;
                                string timeStr = ExtFun.Round(xData[i], xPlaceCount) + "-" + ExtFun.Round(xData[i + 1], xPlaceCount);
                                if (m_ExportParam.IsSaveTime)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = columIndexTmp;
                                    columIndexTmp++;
                                    cell.Y = columIndex;

                                    cell.Value = timeStr;

                                    timeRow.Cells.Add(cell);
                                }

                                for (int j = 0; j < signals.Count; j++)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = columIndexTmp + j;
                                    cell.Y = columIndex;
                                    object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                                    cell.Value = val;
                                    dataRow[j].Cells.Add(cell);
                                }
                                columIndex++;
                            }
                        }
                        break;
                    default:
                        {
                            // Block-serial data is written without gap detection, events or
                            // absolute time conversion; x values are written rounded.
                            if (signals[0].IsBlcokSerial() == true)
                            {
                                for (int i = 0; i < dataCount; i++)
                                {
                                    int columIndexTmp = rowIndex;
                                    if (m_ExportParam.IsSaveTime)
                                    {
                                        ExcelCell cell = new ExcelCell();
                                        cell.X = columIndexTmp;
                                        columIndexTmp++;
                                        cell.Y = columIndex;
                                        cell.Value = ExtFun.Round(xData[i], xPlaceCount);
                                        timeRow.Cells.Add(cell);
                                    }
                                    for (int j = 0; j < signals.Count; j++)
                                    {
                                        ExcelCell cell = new ExcelCell();
                                        cell.X = columIndexTmp + j;
                                        cell.Y = columIndex;
                                        object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                                        cell.Value = val;
                                        dataRow[j].Cells.Add(cell);
                                    }
                                    columIndex++;
                                }
                                break;
                            }

                            string dataFormat = CommonUtil.GetTimeFormatString(xPlaceCount);
                            // The first sample seen after a reset seeds m_LastTime, so the first
                            // gap check compares a sample with itself.
                            if (m_IsFirst)
                            {
                                m_LastTime = xData[0];
                                m_IsFirst = false;
                            }
                            double samplefreq = signals[0].GetSampleFreq();

                            ExcelRow sampleEventRow = new ExcelRow();

                            List<SampleEvent> lstEvent = new List<SampleEvent>();
                            // Events are only fetched when marks are exported and a project is
                            // loaded. Otherwise the list stays empty, and mark cells get a null
                            // value.
                            if (m_ExportParam.m_IsSaveMark && m_Project != null)
                            {
                                lstEvent = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
                            }

                            var lstSaveInfo = signals[0].GetSuperAddInfo();
                            int predictIndex = 0;
                            for (int i = 0; i < dataCount; i++)
                            {
                                // A jump of at least two sample periods skips one column, which
                                // leaves a blank column in the sheet. Example: at 1000 Hz the
                                // threshold is 0.002 s, so samples 0.001 s apart do not trigger it
                                // but a jump of 0.005 s does.
                                if (m_ExportParam.IsTrigExistBlankLine)
                                {
                                    double spos = xData[i] - m_LastTime;
                                    // A jump counts as a gap only when the time difference is at
                                    // least two sample periods.
                                    if (spos >= (2 / samplefreq)) // 2 理论误差超过一个数据点
                                    {
                                        columIndex++;
                                    }

                                    m_LastTime = xData[i];
                                }


                                int columIndexTmp = rowIndex;
                                if (m_ExportParam.IsSaveTime)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = columIndexTmp;
                                    columIndexTmp++;
                                    cell.Y = columIndex;
                                    // With horizontal export every default-branch cell moves one
                                    // column right of columIndex, so data starts after the name
                                    // cells in column 1.
                                    if (m_ExportParam.m_IsHorizionExport)
                                    {
                                        cell.Y += 1;
                                    }
                                    if (m_ExportParam.IsRelativeTime)
                                    {
                                        cell.Value = ExtFun.Round(xData[i], xPlaceCount);
                                    }
                                    else
                                    {
                                        // Absolute time comes from the signal's added-info list,
                                        // its start time and the absolute sample index
                                        // absoluteTimeStartPos + i. predictIndex receives an index
                                        // from the call but is not read again here.
                                        cell.Value = signals[0].GetValueTime(lstSaveInfo, tmStart, xData[i], timeType, out predictIndex
                                        , (absoluteTimeStartPos + i));
                                    }
                                    timeRow.Cells.Add(cell);
                                }
                                if (m_ExportParam.m_IsSaveMark)
                                {
                                    // The mark row's title is added once, at the first sample, and
                                    // only when dataRow[0] already holds cells, which is the case
                                    // when a header was prepared for this sheet.
                                    if (i == 0 && dataRow[0].Cells.Count > 0)
                                    {
                                        ExcelCell evcell = new ExcelCell();
                                        evcell.X = columIndexTmp;
                                        evcell.Y = 1;
                                        evcell.Value = MultiLanguage.GetText(1916);
                                        sampleEventRow.Cells.Add(evcell);

                                    }
                                    ExcelCell cell1 = new ExcelCell();
                                    cell1.X = columIndexTmp;
                                    cell1.Y = columIndex;
                                    if (m_ExportParam.m_IsHorizionExport)
                                    {
                                        cell1.Y += 1;
                                    }
                                    // An event matches when its position equals x times the sample
                                    // rate. Example: x = 1.5 s at 1000 Hz looks for an event at
                                    // position 1500. An event with no text gets the localized
                                    // placeholder 4116.
                                    SampleEvent sampleEvent = lstEvent.Find(F => SignalAttri.IsValueEqual(F.m_nEventPos, (xData[i] * samplefreq)));

                                    object eventValue1 = null;
                                    if (sampleEvent != null)
                                    {
                                        eventValue1 = string.IsNullOrEmpty(sampleEvent.m_strEvent) ? MultiLanguage.GetText(4116) : sampleEvent.m_strEvent;
                                    }

                                    cell1.Value = eventValue1;
                                    sampleEventRow.Cells.Add(cell1);
                                    columIndexTmp++;
                                }

                                // Value cells sit in the row after the mark row when marks are
                                // enabled, because columIndexTmp was advanced past it.
                                for (int j = 0; j < signals.Count; j++)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = columIndexTmp + j;
                                    if (m_ExportParam.m_IsHorizionExport)
                                    {
                                        cell.Y = columIndex + 1;
                                    }
                                    else
                                    {
                                        cell.Y = columIndex;
                                    }
                                    object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                                    cell.Value = val;

                                    dataRow[j].Cells.Add(cell);
                                }

                                columIndex++;
                            }

                            // The event row is put in front of the signal rows so that it is
                            // written right after the time row. This also adds one entry to the
                            // dataRow list.
                            if (sampleEventRow.Cells.Count > 0)
                            {
                                dataRow.Insert(0, sampleEventRow);
                            }
                        }
                        break;
                }
        }

        /// <summary>
        /// Lays out one chunk vertically: each sample becomes its own ExcelRow at rowIndex, with
        /// columns for the optional mark, the time and then one column per signal. rowIndex is
        /// shared by ref across chunks, and the default branch can switch sheets partway through.
        /// </summary>
        protected void SaveVertData(List<Algorithm.Signal> signals, int dataCount, Int64 absoluteTimeStartPos, double[] xData,List<double[]> yData, ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            int placeCount = GetDigitalCount();
            int xPlaceCount = Signal.GetXDigitalCount(signals[0]);
            int signalType = signals[0].GetSignalType();
            int timeType = CommonUtil.GetTimeType(m_ExportParam);
            Int64 tmStart = signals[0].GetStartSampleTime(m_InstantIndex);

            // The octave rows advance rowIndex directly without checking the row limit, and the
            // function returns here so the type switch below is not reached.
            if (SIGNAL_TYPE.IsOctaveSignal(signalType))
            {
                for (int i = 0; i < dataCount; i++)
                {
                    ExcelRow excelRow = new ExcelRow();

                    int colIndex = 1;
                    if (m_ExportParam.IsSaveTime)
                    {
                        ExcelCell cell = new ExcelCell();
                        cell.X = rowIndex;
                        cell.Y = colIndex;
                        
                        if (Math.Abs(xData[i] - OCTAVE_GENERAL_COLLECT_X) < 0.1
                            || Math.Abs(xData[i] - OCTAVE_FREQWEIGHT_COLLECT_X) < 0.1)
                        {
                            cell.Value = "";
                            string strType = "WeightType";
                            object val;
                            if (signals[0].GetParamValue(strType, null, out val)
                            || (m_DataQuery != null && m_DataQuery.GetParamValue(signalType, signals[0].GetSerialNumber(), strType, out val)))
                            {
                                cell.Value = Display.ViewDefine.FormatOctaveString(xData[i], (int)val);
                            }
                        }
                        else
                        {
                            cell.Value = ExtFun.Round(xData[i], xPlaceCount);
                        }

                        excelRow.Cells.Add(cell);
                        colIndex++;
                    }
                    for (int j = 0; j < signals.Count; j++)
                    {
                        ExcelCell cell = new ExcelCell();
                        cell.X = rowIndex;
                        cell.Y = colIndex;
                        colIndex++;
                        object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                        cell.Value = val;
                        excelRow.Cells.Add(cell);
                    }
                    rowIndex++;
                    dataRow.Add(excelRow);
                }
                return;
            }
            // Tunnel and fatigue tables are built by the same helpers as in horizontal export, and
            // they replace the contents of dataRow.
            switch (signalType)
            {
                case TUNNEL_SIGNAL_TYPE:
                    {
                        FillTunnelRows(signals[0], dataCount, placeCount, yData, ref dataRow, ref rowIndex);
                    }
                    break;
                case FATIGUE_SIGNAL_TYPE:
                    {
                        FatigueRainFlowExcel(signals[0], dataCount, placeCount, yData, ref dataRow, ref rowIndex);
                    }
                    break;
                case VALROLOR_PULSE_SIGNAL_TYPE:
                    {
                        // Each row's time cell labels the interval x[i] to x[i+1], so xData needs
                        // at least dataCount + 1 values.
                        for (int i = 0; i < dataCount; i++)
                        {
                            ExcelRow excelRow = new ExcelRow();
                            int colIndex = 1;
                            string timeStr = ExtFun.Round(xData[i], xPlaceCount) + "-" + ExtFun.Round(xData[i + 1], xPlaceCount);
                            if (m_ExportParam.IsSaveTime)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = rowIndex;
                                cell.Y = colIndex;
                                colIndex++;

                                cell.Value = timeStr;
                                excelRow.Cells.Add(cell);
                            }

                            for (int j = 0; j < signals.Count; j++)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = rowIndex;
                                cell.Y = colIndex;
                                colIndex++;
                                object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                                cell.Value = val;

                                excelRow.Cells.Add(cell);
                            }
                            rowIndex++;
                            dataRow.Add(excelRow);
                        }
                    }
                    break;
                default:
                    {
                        if (signals[0].IsBlcokSerial() == true)
                        {
                            for (int i = 0; i < dataCount; i++)
                            {
                                ExcelRow excelRow = new ExcelRow();
                                int colIndex = 1;
                                if (m_ExportParam.IsSaveTime)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = colIndex;
                                    colIndex++;
                                    cell.Value = ExtFun.Round(xData[i], xPlaceCount);
                                    excelRow.Cells.Add(cell);
                                }
                                for (int j = 0; j < signals.Count; j++)
                                {
                                    ExcelCell cell = new ExcelCell();
                                    cell.X = rowIndex;
                                    cell.Y = colIndex;
                                    colIndex++;

                                    object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                                    cell.Value = val;

                                    excelRow.Cells.Add(cell);
                                }
                                rowIndex++;
                                dataRow.Add(excelRow);
                            }
                            break;
                        }
                        string dataFormat = CommonUtil.GetTimeFormatString(xPlaceCount);

                        // The first sample after a reset seeds m_LastTime, so that sample does not
                        // count as a gap.
                        if (m_IsFirst)
                        {
                            m_LastTime = xData[0];
                            m_IsFirst = false;
                        }

                        double samplefreq = signals[0].GetSampleFreq();

                        List<SampleEvent> lstEvent = new List<SampleEvent>();
                        if (m_ExportParam.m_IsSaveMark && m_Project != null)
                        {
                            lstEvent = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
                        }

                        var lstSaveInfo = signals[0].GetSuperAddInfo();
                        int predictIndex = 0;
                        for (int i = 0; i < dataCount; i++)
                        {
                            ExcelRow excelRow = new ExcelRow(); // 每一行

                            // A jump of at least two sample periods calls the row check once more
                            // before the row is written. This leaves one empty row, or starts a
                            // new sheet if the limit has been reached.
                            if (m_ExportParam.IsTrigExistBlankLine)
                            {
                                double spos = xData[i] - m_LastTime;
                                if (spos >= (2 / samplefreq)) // 2 理论误差超过一个数据点
                                {

                                    // At the row limit this flushes the rows collected so far and
                                    // moves to a new sheet, so the gap row is not carried over.
                                    CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
                                }

                                m_LastTime = xData[i];
                            }


                            int colIndex = 1;

                            // In vertical layout the mark column comes before the time column; in
                            // horizontal layout the mark row comes after the time row.
                            if (m_ExportParam.m_IsSaveMark)
                            {
                                ExcelCell cell1 = new ExcelCell();
                                cell1.X = rowIndex;
                                cell1.Y = colIndex;
                                colIndex++;
                                SampleEvent sampleEvent = lstEvent.Find(F => SignalAttri.IsValueEqual(F.m_nEventPos, (xData[i] * samplefreq)));

                                object eventValue = null;
                                if (sampleEvent != null)
                                {
                                    // Event text in vertical layout ends with a trailing space; an
                                    // event with empty text gets the localized placeholder
                                    // instead.
                                    eventValue = string.IsNullOrEmpty(sampleEvent.m_strEvent) ? MultiLanguage.GetText(4116) : (sampleEvent.m_strEvent + " ");
                                }

                                cell1.Value = eventValue;
                                excelRow.Cells.Add(cell1);
                            }
                            if (m_ExportParam.IsSaveTime)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = rowIndex;
                                cell.Y = colIndex;
                                colIndex++;
                                if (m_ExportParam.IsRelativeTime)
                                {
                                    cell.Value = ExtFun.Round(xData[i], xPlaceCount);
                                }
                                else
                                {
                                    cell.Value = signals[0].GetValueTime(lstSaveInfo, tmStart, xData[i], timeType,
                                            out predictIndex, (absoluteTimeStartPos + i));
                                }
                                excelRow.Cells.Add(cell);
                            }

                            for (int j = 0; j < signals.Count; j++)
                            {
                                ExcelCell cell = new ExcelCell();
                                cell.X = rowIndex;
                                cell.Y = colIndex;
                                colIndex++;
                                object val = ExcelTransforData(m_Signals[j].IsTimeSerial(), m_Signals[j].GetMeasureType(), yData[j][i], placeCount);
                                cell.Value = val;
                                excelRow.Cells.Add(cell);
                            }

                            // The row is added before the limit check, so the check decides
                            // whether the next row stays on this sheet.
                            dataRow.Add(excelRow);

                            // Worked example: a row written at 1048575 moves rowIndex to 1048576.
                            // The row written there is the sheet's last one, and the next check
                            // flushes it and resets rowIndex to 1 on a new sheet.
                            CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
                        }

                    }
                    break;
            }

        }

        /// <summary>
        /// Writes one signal horizontally over sheets 1 to sheetcount - 2. Each sheet holds one
        /// block of up to COLUMN_MAX_COUNT columns and starts with fresh time and data rows.
        /// </summary>
        protected void OutHorizSignalData(Algorithm.Signal signal, int sheetcount)
        {
            if (!m_ExportParam.m_IsOutPutSourceData)
                return;

            // This is the inclusive count of points to write, with the product rounded up.
            // Example: 1000 Hz from 0 to 50 s gives 50001.
            long neeadSaveTotalCount = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            Int64 dataStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
            int chouDianCount = 1;
            if (m_ExportParam.IsChouDian)
                chouDianCount = m_ExportParam.ChouDianCount;

            long succSaveCount = 0;
            List<Signal> tmpsignals = new List<Signal>();
            tmpsignals.Add(signal);
            // Sheet 0 is not written by this loop; the first data sheet is index 1.
            for (int i = 1; i < (sheetcount - 1); i++)
            {
                // Cancellation is checked before each sheet, so sheets already written stay in the
                // workbook.
                if (ProgressBarUtil.m_IsExportCanceled)
                    return;

                long nSaveCountTmp =  0;
                m_Excel.SetSheetIndex(i);
                int rowIndex = 1;
                int columIndex = 1;
                ExcelRow timeRow = new ExcelRow();
                List<ExcelRow> dataRow = new List<ExcelRow>();
                dataRow.Add(new ExcelRow());
                // Only the first data sheet gets the full header set. Later sheets repeat just the
                // time title and the signal name in column 1.
                if (i == 1)
                {
                    ExcelRowsSet headerSet = FillHeaderRowsSet(new List<Algorithm.Signal>() { signal }, m_InstantIndex, ref rowIndex);

                    m_Excel.AddRow(headerSet);

                    int columnIndexTmp = rowIndex;
                    ExcelCell cell;
                    if (m_ExportParam.IsSaveTime)
                    {
                        string tilteStr = GetTimeHeader(signal, m_InstantIndex);
                        cell = new ExcelCell();
                        cell.X = columnIndexTmp;
                        columnIndexTmp++;
                        cell.Y = 1;
                        cell.Value = tilteStr;
                        timeRow.Cells.Add(cell);
                    }
                    if (m_ExportParam.m_IsSaveMark)
                    {
                        columnIndexTmp++;
                    }
                    string titleStrOne = GetSignalHeader(signal);
                    cell = new ExcelCell();
                    cell.X = columnIndexTmp;
                    columnIndexTmp++;
                    cell.Y = 1;
                    cell.Value = titleStrOne;
                    dataRow[0].Cells.Add(cell);
                    m_IsFirst = true;

                    // The block branch of SaveHorzData writes data at Y = columIndex, so starting
                    // at 2 keeps column 1 for the titles. The default branch starts at 1 but adds
                    // one itself in horizontal mode.
                    columIndex = signal.IsBlcokSerial() ? 2 : 1;

                    // Example with factor 1: 50001 points exceed 16382, so the first sheet
                    // requests 16383 - 1 = 16382 points. The request is scaled by the decimation
                    // factor because PickData returns fewer points than it reads.
                    if ((neeadSaveTotalCount / chouDianCount) > 16382)//少一列，列名
                        nSaveCountTmp = COLUMN_MAX_COUNT * ((long)chouDianCount) - 1;
                    else
                        nSaveCountTmp = (int)neeadSaveTotalCount;
                }
                else
                {
                    int columnIndexTmp = rowIndex;
                    ExcelCell cell;
                    if (m_ExportParam.IsSaveTime)
                    {
                        string tilteStr = GetTimeHeader(signal, m_InstantIndex);
                        cell = new ExcelCell();
                        cell.X = columnIndexTmp;
                        columnIndexTmp++;
                        cell.Y = 1;
                        cell.Value = tilteStr;
                        timeRow.Cells.Add(cell);
                    }
                    if (m_ExportParam.m_IsSaveMark)
                    {
                        columnIndexTmp++;
                    }
                    string titleStrOne = GetSignalHeader(signal);
                    cell = new ExcelCell();
                    cell.X = columnIndexTmp;
                    columnIndexTmp++;
                    cell.Y = 1;
                    cell.Value = titleStrOne;
                    dataRow[0].Cells.Add(cell);

                    m_IsFirst = true;

                    columIndex = signal.IsBlcokSerial() ? 2 : 1;

                    // Later sheets take a full 16383 × factor points or whatever remains.
                    // Continuing the example: 33619 remaining gives 16383, then 17236 gives 16383,
                    // and 853 remain for the sheet after that.
                    if ((neeadSaveTotalCount - succSaveCount) / chouDianCount > 16383)
                        nSaveCountTmp = COLUMN_MAX_COUNT * ((long)chouDianCount);
                    else
                        nSaveCountTmp = (neeadSaveTotalCount - succSaveCount);
                }

                Int64 absoluteTimeStartPos = dataStartPos;
                double[] dataValue = null;
                double[] xData = null;
                // dataStartPos is advanced by PickData, so the next sheet continues right after
                // this block, while absoluteTimeStartPos keeps this block's start for absolute
                // time stamps.
                Int64 succDataCount = PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref dataStartPos,
                    nSaveCountTmp, out dataValue, out xData);

                if (succDataCount == 0 || dataValue.Length == 0) continue;

                // The requested count, not the number returned, is added, so the remaining count
                // falls by the full block size on each sheet.
                succSaveCount += nSaveCountTmp;

                List<double[]> yData = new List<double[]>();
                yData.Add(dataValue);

                // The fresh rows from this sheet are laid out and then flushed at once. The time
                // row goes first, followed by the data rows.
                SaveHorzData(tmpsignals, (int)succDataCount, absoluteTimeStartPos, xData, yData, ref rowIndex, ref columIndex, ref timeRow,
                    ref dataRow);
                WriteToExcel(ref timeRow, ref dataRow);
            }
        }

        /// <summary>
        /// 导出竖排数据，即一行全部为同一道的数据，因为单个道即使按501万导出，即使导出501w+的行，行的信息已经足够文件打开和操作，
        /// 不在需要进行进一步的分割
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="dataCount"></param>
        protected void OutVertSignalData(Algorithm.Signal signal, long dataCount)
        {

            Int64 dataStartPos;
            int readTimes;
            long perEachTime;
            // CalPerChRead supplies the start sample index, the number of reads and the chunk
            // size. Block-serial signals are read in one pass.
            CalPerChRead(signal, out dataStartPos, dataCount, out readTimes, out perEachTime);

            int rowIndex = 1;

            // The header rows are written before the source-data check, so a statistics-only
            // export still gets its header and statistics rows.
            ExcelRowsSet lstRow = FillHeaderRowsSet(new List<Algorithm.Signal>() { signal }, m_InstantIndex, ref rowIndex);
            m_Excel.AddRow(lstRow);

            // Without source data the export of this signal ends after its header and statistics.
            if (!m_ExportParam.m_IsOutPutSourceData)
                return;

            List<ExcelRow> dataRow = new List<ExcelRow>();

            List<Algorithm.Signal> tmsignals = new List<Algorithm.Signal>();
            tmsignals.Add(signal);

            m_IsFirst = true;
            for (int i = 1; i <= readTimes; i++)
            {
                if (ProgressBarUtil.m_IsExportCanceled)
                    return;

                Int64 timeEachCount = 0;
                // Non-block signals read full chunks, and the last read takes the remainder.
                // Example: 2500000 points with 1048576 per read give 3 reads of 1048576, 1048576
                // and 402848.
                if (!signal.IsBlcokSerial())
                {
                    if (i == readTimes)
                    {
                        // A remainder of zero means the last chunk is a full one, so it is set
                        // back to perEachTime.
                        timeEachCount = dataCount % perEachTime;
                        if (timeEachCount == 0)
                            timeEachCount = perEachTime;
                    }
                    else
                    {
                        timeEachCount = perEachTime;
                    }
                }
                else
                {
                    timeEachCount = dataCount;
                }

                Int64 absoluteTimeStartPos = dataStartPos;
                double[] dataValue = null;
                double[] xData = null;
                Int64 succDataCount = PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref dataStartPos,
                    timeEachCount, out dataValue, out xData);
                if (succDataCount == 0 || dataValue.Length == 0) continue;

                List<double[]> yData = new List<double[]>();
                yData.Add(dataValue);

                // rowIndex carries over between chunks, so rows keep counting on the same sheet
                // until SaveVertData's check switches sheets. Each chunk's rows are flushed right
                // after it is laid out.
                SaveVertData(tmsignals, (int)succDataCount, absoluteTimeStartPos, xData, yData, ref rowIndex, ref dataRow);

                WriteToExcel(ref dataRow);
            }
        }

        /// <summary>
        /// Called after each row is added. It increments rowIndex, or once rowIndex has passed
        /// ROW_MAX_COUNT it writes the pending rows, selects sheet PageIndex + 1 and resets
        /// rowIndex to 1. Timings for both steps are printed to the console.
        /// </summary>
        protected void CheckVertAndChangeToNextSheet(ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            // The flush must come before the sheet change so that the pending rows land on the
            // sheet they were numbered for.
            if (rowIndex > ROW_MAX_COUNT)
            {
                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();

                WriteToExcel(ref dataRow);
                watch.Stop();
                Console.WriteLine("WriteToExcel " + dataRow.Count + " Time: " + watch.ElapsedMilliseconds.ToString());
                
                watch.Restart();
                // The next sheet is chosen relative to the current PageIndex, so the switch keeps
                // working however many sheets earlier exports created.
                int i = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(i);
                watch.Stop();
                Console.WriteLine("SetSheetIndex " + dataRow.Count + " Time: " + watch.ElapsedMilliseconds.ToString());
                
                rowIndex = 1;
                return;
            }
            rowIndex++;
        }

        /// <summary>
        /// Works like the vertical check but for columns: past COLUMN_MAX_COUNT it flushes, selects
        /// the next sheet and resets the index to 1; otherwise it increments the index.
        /// </summary>
        protected void CheckHoriAndChangeToNextSheet(ref int columnIndex, ref List<ExcelRow> dataRow)
        {
            if (columnIndex > COLUMN_MAX_COUNT)
            {
                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();

                WriteToExcel(ref dataRow);
                watch.Stop();
                Console.WriteLine("WriteToExcel " + dataRow.Count + " Time: " + watch.ElapsedMilliseconds.ToString());

                watch.Restart();
                int i = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(i);
                watch.Stop();
                Console.WriteLine("SetSheetIndex " + dataRow.Count + " Time: " + watch.ElapsedMilliseconds.ToString());

                columnIndex = 1;
                return;
            }
            columnIndex++;
        }

        /// <summary>
        /// Time-path measure types on time-serial signals become time values; every other value is
        /// rounded to digitalCount places.
        /// </summary>
        private object ExcelTransforData(bool isTimeSeriel, int measureType, double data, int digitalCount)
        {
            if (isTimeSeriel && (measureType == MEASURE_TIMEPATH_FLOAT ||
                    measureType == MEASURE_TIMEPATH_INT))
            {
                return (Signal.ConvertToValrolorTime(data));
            }
            else
            {
                return (ExtFun.Round(data, digitalCount));
            }
        }

        /// <summary>
        /// Builds a table with one row per tunnel entry. The values come in groups of three, and
        /// the names come from the signal's "SignalNameList" parameter.
        /// </summary>
        private void FillTunnelRows(Algorithm.Signal signal, int dataCount, int digitalCount, List<double[]> yData, ref List<ExcelRow> dataRow, ref int rowIndex)
        {
            object obj;
            signal.GetParamValue("SignalNameList", null, out obj);
            string[] signNameList = (string[])obj;

            // Any rows passed in are discarded. One title row plus one row per name is created, so
            // dataRow[i + 1] exists for every name index.
            dataRow.Clear();
            for (int i = 0; i < (signNameList.Length +1); i++)
            {
                dataRow.Add(new ExcelRow());
            }

            // The column titles come from one localized string split on commas, one cell per
            // piece, across row rowIndex.
            string[] titleStr = MultiLanguage.GetText(2652).Split(',');
            ExcelRow excelRow = dataRow[0];

            for (int i = 0; i < titleStr.Length; i++)
            {
                AddExcelCell(rowIndex, i + 1, titleStr[i], ref excelRow);
            }
            rowIndex++;

            double[] dataForStride = yData[0];

            // Each group of three values becomes one row. Example: dataCount 6 gives two rows,
            // using values 0–2 and 3–5. signNameList must have at least dataCount / 3 names.
            for (int i = 0; i < (dataCount / 3); i++)
            {
                excelRow = dataRow[i + 1];
                AddExcelCell(rowIndex, 1, signNameList[i], ref excelRow);
                AddExcelCell(rowIndex, 2, ExtFun.Round(dataForStride[3 * i], digitalCount).ToString(), ref excelRow);
                AddExcelCell(rowIndex, 3, ExtFun.Round(dataForStride[3 * i + 1], digitalCount).ToString(), ref excelRow);
                AddExcelCell(rowIndex, 4, ExtFun.Round(dataForStride[3 * i + 2], digitalCount).ToString(), ref excelRow);

                rowIndex++;
            }
        }

        /// <summary>
        /// Builds a rain-flow table: rows are range bins from coordData[0], and column pairs are
        /// mean bins from coordData[1] with their counts. Returns false when the coordinate
        /// parameter or the block data is missing, or when any step throws.
        /// </summary>
        private bool FatigueRainFlowExcel(Algorithm.Signal signal, int dataCount, int digitalCount, List<double[]> yData, ref List<ExcelRow> dataRow, ref int rowIndex)
        {
            object obj;
            signal.GetParamValue("RainFlowCoordData", null, out obj);
            if (obj == null)
                return false;
            float[] DownLimitYs = null;
            float[] UpLimitYs = null;
            int max = signal.GetMaxScreenSize();
            // The block data is read from sample 0 up to the signal's maximum screen size. Only
            // DownLimitYs supplies the cell counts; UpLimitYs is read but only checked for null.
            signal.ReadBlockDataFromFile(0, 0, max, ref DownLimitYs, ref UpLimitYs);
            if (DownLimitYs == null || UpLimitYs == null)
            {
                return false;
            }
            try
            {
                // The parameter must be a jagged float array holding at least the two edge lists.
                // A different type or shape throws, and the catch turns that into a false result.
                float[][] coordData = (float[][])obj;

                dataRow.Clear();
                dataRow.Add(new ExcelRow());
                ExcelRow excelRow = dataRow[0];
                AddExcelCell(rowIndex, 1, MultiLanguage.GetText(51650), ref excelRow);
                AddExcelCell(rowIndex, 2, MultiLanguage.GetText(51651), ref excelRow);
                int columnIndex = 3;
                // Each interval between adjacent edges adds a numbered label column followed by a
                // second label column. Example: 5 edges give 4 pairs, filling columns 3 to 10.
                for (int k = 1; k < coordData[0].Length; k++)
                {
                    AddExcelCell(rowIndex, columnIndex, (MultiLanguage.GetText(51653) + k), ref excelRow);
                    columnIndex++;
                    AddExcelCell(rowIndex, columnIndex, MultiLanguage.GetText(51652), ref excelRow);
                    columnIndex++;
                }

                rowIndex++;
                // dataRow[j] is created just before it is used. Row 0 holds the titles, so there
                // is one data row for each interval between adjacent coordData[0] edges.
                for (int j = 1; j < coordData[0].Length; j++)
                {
                    dataRow.Add(new ExcelRow());
                    excelRow = dataRow[j];
                    int i = 1;
                    // The row number shown is rowIndex - 2. Example: the first data row written at
                    // rowIndex 3 is labelled 1.
                    AddExcelCell(rowIndex, i, (rowIndex - 2).ToString(), ref excelRow);
                    i++;
                    // The range label joins two adjacent edges with "~". Example: edges 10 and 20
                    // give "10~20".
                    AddExcelCell(rowIndex, i, coordData[0][j - 1].ToString() + "~" + coordData[0][j].ToString(), ref excelRow);
                    i++;
                    for (int k = 1; k < coordData[1].Length; k++)
                    {
                        AddExcelCell(rowIndex, i, coordData[1][k - 1].ToString() + "~" + coordData[1][k].ToString(), ref excelRow);
                        i++;
                        // DownLimitYs is read as a flattened matrix of mean rows, with
                        // (coordData[0].Length - 1) entries per row. Example: 5 X-edges give 4
                        // entries per row, and range j=1, mean k=2 reads index 4.
                        AddExcelCell(rowIndex, i, DownLimitYs[((k - 1) * (coordData[0].Length - 1)) + j - 1].ToString(), ref excelRow);
                        i++;
                    }
                    rowIndex++;
                }
            }
            catch (Exception)
            {
                // Any failure while filling the table returns false. The rows added before the
                // failure stay in dataRow.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every cell built through this helper puts the row number in X and the column number in
        /// Y. Callers pass cell positions in that order.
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
        /// Only rows with at least one cell are sent, grouped in a single AddRow call. A list of
        /// empty rows is left untouched and nothing is written.
        /// </summary>
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            bool bFindData = false;
            ExcelRowsSet excelRow = new ExcelRowsSet();

            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    bFindData = true;
                    excelRow.Add(dataRow[i]);
                }
            }

            // After a write the caller's list is replaced with an empty one. Layouts that index
            // dataRow[j] must add rows again before the next chunk.
            if (bFindData)
            {
                m_Excel.AddRow(excelRow);
                dataRow = new List<ExcelRow>();
            }
        }


        /// <summary>
        /// Writes the time row first and then every non-empty data row as one set, so the time
        /// cells come before the values on the sheet.
        /// </summary>
        protected void WriteToExcel(ref ExcelRow timeRow, ref List<ExcelRow> dataRow)
        {
            bool bFindData = false;
            ExcelRowsSet excelRow = new ExcelRowsSet();
            // An empty time row, for example one cleared for tunnel or fatigue tables, is left
            // out, and only the data rows are written.
            if (timeRow.Cells.Count > 0)
            {
                bFindData = true;
                excelRow.Add(timeRow);
            }


            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    bFindData = true;
                    excelRow.Add(dataRow[i]);
                }
            }

            if (bFindData)
            {
                m_Excel.AddRow(excelRow);
                timeRow = new ExcelRow();

                // After writing, the same number of empty data rows is recreated. Per-signal
                // indexing with dataRow[j] then keeps working for the next chunk in horizontal
                // layout.
                int colCnt = dataRow.Count;
                dataRow = new List<ExcelRow>();
                for (int i = 0; i < colCnt; i++)
                {
                    dataRow.Add(new ExcelRow());
                }
            }
        }

        /// <summary>
        /// Works out where reading starts and how to split it. Block-serial signals read dataCount
        /// points in one pass from the start sample index.
        /// </summary>
        protected void CalPerChRead(Algorithm.Signal signal, out long dataStartPos, long dataCount, out int readTimes, out long perEachTime)
        {
            dataStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
            readTimes = 1;
            perEachTime = dataCount;

            if (!signal.IsBlcokSerial())
            {
                bool isSaveInOneFile = m_ExportParam.IsSaveInOneFile;
                bool isChouDian = m_ExportParam.IsChouDian;
                long preDataCountEachTime = DataCountEachTime;

                // In one-file mode without decimation, the per-read budget DataCountEachTime is
                // shared among all signals. Example: 8 signals and a budget of 4,000,000 give
                // 500,000 points per read.
                if (isSaveInOneFile && !isChouDian)
                {
                    perEachTime = preDataCountEachTime / m_Signals.Count;
                }
                else
                {
                    // Per-file or decimated export uses a fixed size of 1048576 points per read.
                    perEachTime = 1048576;
                }
                if (perEachTime < 1024)
                    perEachTime = 1024;

                // The chunk size is kept at 1024 or more, and the read count is the whole quotient
                // plus one. Example: 1,200,000 points at 500,000 per read give 3 reads.
                readTimes = (int)(dataCount / perEachTime + 1);
            }
        }

        /// <summary>
        /// Builds an Excel file from a text file by pasting blocks of lines through the clipboard
        /// into an MSExcel instance, then saves the workbook and deletes the text file.
        /// System.Windows.Clipboard needs an STA thread.
        /// </summary>
        protected static void TextSaveAsExcel(string txtFN, string xlsxFN, List<int> colNumberIndex)
        {

            int rowIndex = 1;
            int preSaveCount = 1;
            

            using (StreamReader sr = new StreamReader(txtFN))
            {
                string strLine = sr.ReadLine();
                StringBuilder sb = new StringBuilder();

                MSExcel.Create(false);  //OpenXml 不支持填写外部文件，故先创建大存储的excel
                for (int i = 0; i < colNumberIndex.Count; i++)
                {
                    MSExcel.SetColNumberFormatLocal(colNumberIndex[i]);
                }

                // rowIndex counts lines on the current sheet and starts at 1. preSaveCount tracks
                // how many lines that sheet has taken, and both are reset when a new sheet is
                // added.
                while (strLine != null)
                {
                    sb.AppendLine(strLine);

                    // Double spaces are removed before each paste. A full block is pasted every
                    // RowCount lines.
                    if (rowIndex % RowCount == 0)
                    {
                        sb.Replace("  ", "");
                        System.Windows.Clipboard.SetText(sb.ToString());
                        sb.Length = 0;
                        // The start row is that of the block just completed. Example: rowIndex
                        // 65536 pastes at row 1, and 131072 pastes at row 65537.
                        MSExcel.Txt2Excel((rowIndex / RowCount - 1) * RowCount + 1);
                    }
                    // Once a sheet has taken more than DataCountEachTime lines, a new sheet is
                    // added and the column number formats are applied to it again, because they
                    // were set per sheet.
                    if (preSaveCount > DataCountEachTime)
                    {
                        rowIndex = 1;
                        preSaveCount = 1;
                        MSExcel.AddSheet(null);

                        for (int i = 0; i < colNumberIndex.Count; i++)
                        {
                            MSExcel.SetColNumberFormatLocal(colNumberIndex[i]);
                        }
                    }
                    rowIndex++;
                    preSaveCount++;
                    strLine = sr.ReadLine();
                }

                // The last partial block is pasted after the last full block. Example: 70000 lines
                // leave rowIndex at 70001, so the paste starts at 70001 / 65536 × 65536 + 1 =
                // 65537.
                if (rowIndex > 1)
                {
                    sb.Replace("  ", "");
                    System.Windows.Clipboard.SetText(sb.ToString());
                    sb.Length = 0;
                    // The clipboard is cleared only after this final paste; the earlier pastes
                    // leave their text on it.
                    MSExcel.Txt2Excel(rowIndex / RowCount * RowCount + 1);
                    System.Windows.Clipboard.Clear();
                }
                sb = null;

            }
            // The workbook is saved and closed before the source text file is deleted, so the text
            // is removed only after the save call.
            MSExcel.Save(xlsxFN, true);
            MSExcel.Close();
            File.Delete(txtFN);
        }
    }
}
