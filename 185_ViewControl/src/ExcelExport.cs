/*
 * Writes the channel data held by a StaticStatusParam into a multi-sheet Excel workbook through
 * OpenXmlExcel, in two layouts: SaveStaticExcel builds one ExcelRow per channel, and
 * SaveFatigueExcel builds one ExcelRow per sample. Both split the total sample count into sheets
 * of a fixed size, which is divided by YLYBH_Coief when DataType is 1 or 2. Each sheet's window
 * goes to one of three fillers chosen by DataType: 0 for raw values, 1 for paired με/MPa columns,
 * and 2 for values computed by the selected algorithms. The collected rows then go to
 * WriteToExcel. A progress window runs on its own STA thread, and its cancel action sets
 * m_IsExportCanceled, which the sheet loops and most fill loops poll. A canceled export deletes
 * the file.
 */
using Algorithm;
using ObdeVio;
using OfficeReport.Excel.Writers;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ViewControl
{
    public class ExcelExport
    {
        /// <summary>
        /// Private events that ThreadFunc binds to the progress window's Increase, Dismiss and
        /// Reset methods. They stay null until that thread has run far enough, so each raising
        /// method checks for null first.
        /// </summary>
        private delegate void IncreaseEventHandler(int value, string title);
        private event IncreaseEventHandler onIncrease;
        private delegate void DismissEventHandler();
        private event DismissEventHandler onDismiss;
        private delegate void ResetEventHandler();
        private event ResetEventHandler onReset;

        /// <summary>
        /// Workbook writer for the current save. Each save method creates a new one, WriteToExcel
        /// appends to it, and the save closes it at the end.
        /// </summary>
        private OfficeReport.Excel.OpenXmlExcel m_Excel;

        /// <summary>
        /// Largest number of samples put on one sheet: HORIZ_MAX_COUNT on the SaveStaticExcel path
        /// and ROW_MAX_COUNT on the SaveFatigueExcel path. For DataType 1 or 2 both are divided by
        /// YLYBH_Coief, which gives 5460 either way through integer division (16380/3 and 16382/3).
        /// </summary>
        private const int HORIZ_MAX_COUNT = 16380;
        private const int ROW_MAX_COUNT = 16382;
        private const int YLYBH_Coief = 3;


        /// <summary>
        /// Set from the progress window's cancel action on the window's thread, and polled by the
        /// save and fill loops on the exporting thread.
        /// </summary>
        protected bool m_IsExportCanceled;
        private StaticStatusParam m_StaticStatusParam;
        private ProcessBarWindow m_pbWin;

        public ExcelExport(StaticStatusParam _StaticStatusParam)
        {
            this.m_StaticStatusParam = _StaticStatusParam;
        }

        #region --- ProcessBar ---
        /// <summary>
        /// Starts the progress window on a background STA thread, where ShowDialog blocks until the
        /// window closes. It then tries a reset and pauses 100 ms; the reset is skipped when
        /// ThreadFunc has not yet bound the events.
        /// </summary>
        protected void StartProcessBar()
        {
            System.Threading.Thread threadNotify = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadFunc));
            threadNotify.SetApartmentState(System.Threading.ApartmentState.STA);
            threadNotify.IsBackground = true;
            threadNotify.Start();

            ResetProcessBar();
            System.Threading.Thread.Sleep(100);
        }
        private void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }
        /// <summary>
        /// Runs on the progress thread. It creates the window, routes the window's cancel action to
        /// pbWin_CanelExport, binds the three events to the window's methods, and then blocks in
        /// ShowDialog. m_pbWin is cleared only after the window closes.
        /// </summary>
        private void ThreadFunc()
        {
            m_pbWin = new ProcessBarWindow();
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);
            this.onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            this.onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            this.onReset = new ResetEventHandler(m_pbWin.Reset);
            m_pbWin.ShowDialog();
            m_pbWin=null;

        }
        /// <summary>
        /// Raises onIncrease with the step and message through Dispatcher.CurrentDispatcher.Invoke,
        /// which runs it synchronously. Does nothing until the events have been bound.
        /// </summary>
        protected void DisplayProcessBar(int step, string msg)
        {
            if (this.onIncrease != null)
            {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(this.onIncrease, step, msg);
            }
        }

        protected void ResetProcessBar()
        {
            if (this.onReset != null)
            {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(this.onReset);
            }
        }

        /// <summary>
        /// Waits 55 ms and then raises onDismiss. When the events were never bound, it returns at
        /// once without waiting.
        /// </summary>
        protected void CloseProcessBar()
        {
            if (this.onDismiss != null)
            {
                System.Threading.Thread.Sleep(55);
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(this.onDismiss);
            }
        }
        #endregion


        /// <summary>
        /// Sheet count for the per-sample layout: the truncated quotient of the sample count by the
        /// per-sheet limit, plus one. With 40000 samples a time export gives 40000/16382 = 2, so 3
        /// sheets. Otherwise the limit is 16382/3 = 5460, giving 7 + 1 = 8 sheets. Zero samples
        /// still give 1 sheet, and an exact multiple such as 16382 gives 2.
        /// </summary>
        protected int CalHorizSheetCount(int dataCount,bool IsTimeExport=true)
        {
            int nSheetCount = dataCount / ROW_MAX_COUNT;
            if (!IsTimeExport)
            {
                nSheetCount = dataCount / (ROW_MAX_COUNT / YLYBH_Coief);
            }
            nSheetCount++;
            return nSheetCount;
        }

        /// <summary>
        /// Same rule using HORIZ_MAX_COUNT. For example, 20000 samples give 20000/16380 + 1 = 2
        /// sheets for a time export and 20000/5460 + 1 = 4 otherwise.
        /// </summary>
        protected int CalVerticalSheetCount(int dataCount,bool IsTimeExport=true)
        {
            int nSheetCount = dataCount / HORIZ_MAX_COUNT;
            if (!IsTimeExport)
            {
                nSheetCount = dataCount / (HORIZ_MAX_COUNT / YLYBH_Coief);
            }
            nSheetCount++;
            return nSheetCount;
        }

        /// <summary>
        /// Appends one cell to the given row, storing the first argument in X and the second in Y.
        /// The vertical fillers pass a fixed channel position first and a growing sample position
        /// second, so one ExcelRow holds a whole channel. The horizontal fillers pass the sample
        /// row first, so one ExcelRow holds a whole sample.
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref OfficeReport.Excel.Writers.ExcelRow excelRow)
        {
             OfficeReport.Excel.Writers.ExcelCell cell=new ExcelCell();
             cell.X = rowIndex;
             cell.Y = columnIndex;
             cell.Value = val;
             excelRow.Cells.Add(cell);
        }

        /// <summary>
        /// Exports in the layout where each channel is one ExcelRow. The sheet count is computed
        /// before any window or file is created, and 512 or more sheets returns false with nothing
        /// written. In every other case it returns true, including after a cancel, when the file is
        /// deleted.
        /// </summary>
        public bool SaveStaticExcel(List<BaseChannel> lstChannel,  string fileName,int DataType)
        {
            int nSampleCount = m_StaticStatusParam.GetTotalShowCount();
            bool isOk=false;
            int nSheetCount = CalVerticalSheetCount(nSampleCount, DataType == 0);
            if (nSheetCount >= 512)
                return false;
            StartProcessBar();
            m_Excel = new OfficeReport.Excel.OpenXmlExcel();
            m_Excel.CreateExcel(fileName, nSheetCount);
            long nTotalRow = nSampleCount;
            long nProcessedRow = 0;
            // Per-sheet sample limit: 16380 for DataType 0 and 5460 for DataType 1 and 2. Any
            // other DataType also uses 5460 here and in the sheet count, but it matches no filler
            // below, so its sheets get no rows.
            int nMaxCount = DataType == 0 ? HORIZ_MAX_COUNT : HORIZ_MAX_COUNT / YLYBH_Coief;
            for (int i = 1; i < nSheetCount+1; i++)
            {
                if (m_IsExportCanceled)
                {
                    break;
                }
               m_Excel.SetSheetIndex(i);
                int nCount = 0;
                // Both branches take the smaller of the remaining samples and the limit, since
                // nProcessedRow is still 0 on the first sheet. With 20000 samples and DataType 1
                // the sheets get 5460, 5460, 5460, then 20000 - 16380 = 3620.
                if (i == 1)
                {
                    if (nTotalRow > nMaxCount)
                        nCount = nMaxCount;
                    else
                        nCount = (int)nTotalRow;
                }
                else
                {
                    if (nTotalRow - nProcessedRow > nMaxCount)
                        nCount = nMaxCount;
                    else
                        nCount = (int)(nTotalRow - nProcessedRow);
                }
                List<ExcelRow> dataRow = new List<ExcelRow>();
                switch (DataType)
                {
                    case 0:
                        VerticalTimeFillRowsSet(lstChannel,i, nSheetCount, nCount, ref dataRow);
                        break;
                    case 1:
                        VerticalYLFillRowsSet(lstChannel, i, nSheetCount, nCount, ref dataRow);
                        break;
                    case 2:
                        VerticalYBHFillRowsSet(lstChannel, i, nSheetCount, nCount, ref dataRow);
                        break;
                }
                

                // Empties each channel's export buffer once the sheet has been filled. MTS
                // channels keep theirs in ExportMTSData, the others in ExportData.
                lstChannel.ForEach(F =>
                {
                    if (F.m_IsMTS)
                    {
                        (F as MTSChannel).ExportMTSData.Clear();
                    }
                    else
                    {
                        F.ExportData.Clear();
                    }
                }
                    );
                // A canceled sheet is not written, even if some rows were filled before the
                // cancel.
                if (dataRow.Count > 0 && !m_IsExportCanceled)
                {
                    WriteToExcel(ref dataRow);
                }
                // Advances by this sheet's count so the next sheet's remainder is computed from
                // it.
                nProcessedRow += nCount;
            }
            CloseProcessBar();
            m_Excel.Close();
            // Runs after Close and removes the partly written file.
            if (m_IsExportCanceled)
            {
                System.IO.File.Delete(fileName);
            }
            isOk = true;
            return isOk; 
        }

        /// <summary>
        /// Fills one sheet with raw values. X = 1 and X = 2 hold the header texts, then the time
        /// and status of each sample. Each channel gets X = 3, 4, ..., with its name and unit at Y
        /// = 1 and 2 and its values from Y = 3 on.
        /// </summary>
        private void VerticalTimeFillRowsSet(List<BaseChannel> lstChn, int sheetIndex, int sheetCount, int ReadCount, ref List<ExcelRow> lstdataRow)
        {
            if (lstChn == null || lstChn.Count == 0)
                return;
            ExcelRow firstRow = new ExcelRow();
            ExcelRow secondRow = new ExcelRow();
            AddExcelCell(1, 1, MultiLanguage.GetText(50860), ref firstRow);
            AddExcelCell(1,2,MultiLanguage.GetText(50861),ref firstRow);
            AddExcelCell(2, 1, MultiLanguage.GetText(50865), ref secondRow);
            AddExcelCell(2, 2, "", ref secondRow);
            // First sample of this sheet; sheet 2 starts at 16380, the DataType 0 limit used by
            // SaveStaticExcel.
            int TotalPos = (sheetIndex - 1) * HORIZ_MAX_COUNT;
            int columnIndex = 3;

            List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
            for (int i = 0; i < lstChn.Count; i++)
            {
                if (m_IsExportCanceled)
                    return;
                int rowIndex = 3;
                ExcelRow rowDH = new ExcelRow();
                AddExcelCell(columnIndex, 1, lstChn[i].DisplayName, ref rowDH);
                AddExcelCell(columnIndex, 2, lstChn[i].ChannelUnit, ref rowDH);

                // Times and statuses are read once for the whole window, on the first channel. The
                // loop indexes lstSampleStatus up to ReadCount, so the reader must return at least
                // that many entries.
                if (i == 0)//时间和状态相同，不重复放置
                {
                    this.m_StaticStatusParam.GetSampleStatusData(TotalPos, ReadCount, out lstSampleStatus);
                    for (int j = 0; j < ReadCount; j++)
                    {

                        // DateTime.FromBinary turns the stored 64-bit value into a DateTime, which
                        // is then formatted with CommonDefine.TimeFormat.
                        AddExcelCell(1, rowIndex, DateTime.FromBinary(lstSampleStatus[j].m_Time).ToString(CommonDefine.TimeFormat), ref firstRow);
                        AddExcelCell(2, rowIndex, lstSampleStatus[j].m_Status, ref secondRow);
                        rowIndex++;
                    }
                    lstdataRow.Add(firstRow);
                    lstdataRow.Add(secondRow);
                }
                rowIndex = 3;
                List<float> lstData;
                List<string[]> lstUniaxialData;
                if (lstChn[i].m_IsMTS)
                {
                    // MTS channels return a string array per sample, and only the first element of
                    // each array is exported.
                    this.m_StaticStatusParam.GetMTSData(lstChn[i] as MTSChannel, TotalPos, ReadCount, out lstUniaxialData);
                    for (int j = 0; j < ReadCount; j++)
                    {
                        AddExcelCell(columnIndex, rowIndex, lstUniaxialData[j][0], ref rowDH);
                        rowIndex++;
                    }
                }
                else
                {
                    // With false, lstData is indexed one value per sample. The YL filler passes
                    // true and reads two values per sample.
                    this.m_StaticStatusParam.GetDHData(lstChn[i], false, TotalPos, ReadCount, out lstData);
                    for (int j = 0; j < ReadCount; j++)
                    {
                        AddExcelCell(columnIndex, rowIndex, lstChn[i].GetObjectValue(lstData[j]), ref rowDH);
                        rowIndex++;
                    }
                }
                lstdataRow.Add(rowDH);
                columnIndex++;
                // Progress is reported once per channel, with the sheet number and sheet count
                // formatted into text 50890.
                DisplayProcessBar((int)((i - 1) / (double)lstChn.Count * 100), String.Format(MultiLanguage.GetText(50890), sheetIndex, sheetCount));
            }
        }

        /// <summary>
        /// Works like the time filler, except that each non-MTS channel takes two adjacent columns,
        /// με then MPa, while an MTS channel takes one. For channels [A, MTS B, C] the columns are
        /// 3 and 4 for A, 5 for B, and 6 and 7 for C.
        /// </summary>
        private void VerticalYLFillRowsSet(List<BaseChannel> lstChn, int sheetIndex, int sheetCount, int ReadCount, ref List<ExcelRow> lstdataRow)
        {
            if (lstChn == null || lstChn.Count == 0)
                return;
            ExcelRow firstRow = new ExcelRow();
            ExcelRow secondRow = new ExcelRow();
            AddExcelCell(1, 1, MultiLanguage.GetText(50860), ref firstRow);
            AddExcelCell(1, 2, MultiLanguage.GetText(50861), ref firstRow);
            AddExcelCell(2, 1, MultiLanguage.GetText(50865), ref secondRow);
            AddExcelCell(2, 2, "", ref secondRow);
            // Evaluated as ((sheetIndex - 1) * 16380) / 3, so sheet 2 starts at 5460, the DataType
            // 1 limit.
            int TotalPos = (sheetIndex - 1) * HORIZ_MAX_COUNT / YLYBH_Coief;
            int columnIndex = 3;

            List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
            for (int i = 0; i < lstChn.Count; i++)
            {
                if (m_IsExportCanceled)
                    return;
                int rowIndex = 3;
                ExcelRow rowDH = new ExcelRow();
                ExcelRow rowYL = new ExcelRow();
                AddExcelCell(columnIndex, 1, lstChn[i].DisplayName, ref rowDH);
                if (!lstChn[i].m_IsMTS)
                {
                    // MTS channels still add a stress row, but it has no cells,
                    // so WriteToExcel drops it.
                    AddExcelCell(columnIndex, 2, "με", ref rowDH);
                    AddExcelCell(columnIndex + 1, 1, lstChn[i].DisplayName, ref rowYL);
                    AddExcelCell(columnIndex + 1, 2, "MPa", ref rowYL);
                }

                if (i == 0)//时间和状态相同，不重复放置
                {
                    this.m_StaticStatusParam.GetSampleStatusData(TotalPos, ReadCount, out lstSampleStatus);
                    for (int j = 0; j < ReadCount; j++)
                    {
                        AddExcelCell(1, rowIndex, DateTime.FromBinary(lstSampleStatus[j].m_Time).ToString(CommonDefine.TimeFormat), ref firstRow);
                        AddExcelCell(2, rowIndex, lstSampleStatus[j].m_Status, ref secondRow);
                        rowIndex++;
                    }
                    lstdataRow.Add(firstRow);
                    lstdataRow.Add(secondRow);
                }
                rowIndex = 3;
                List<float> lstData;
                List<string[]> lstUniaxialData;
                if (lstChn[i].m_IsMTS)
                {
                    this.m_StaticStatusParam.GetMTSData(lstChn[i] as MTSChannel, TotalPos, ReadCount, out lstUniaxialData);
                    for (int j = 0; j < ReadCount; j++)
                    {
                        AddExcelCell(columnIndex, rowIndex, lstUniaxialData[j][0], ref rowDH);
                        rowIndex++;
                    }
                    columnIndex += 1;
                }
                else
                {
                    // With true, lstData interleaves two values per sample: index 2j goes to the
                    // με column and index 2j + 1 to the MPa column.
                    this.m_StaticStatusParam.GetDHData(lstChn[i], true, TotalPos, ReadCount, out lstData);
                    for (int j = 0; j < ReadCount; j++)
                    {
                        AddExcelCell(columnIndex, rowIndex, lstChn[i].GetObjectValue(lstData[j * 2]), ref rowDH);
                        AddExcelCell(columnIndex + 1, rowIndex, lstChn[i].GetObjectValue(lstData[j * 2 + 1]), ref rowYL);
                        rowIndex++;
                    }
                    columnIndex += 2;
                }
                lstdataRow.Add(rowDH);
                lstdataRow.Add(rowYL);
                DisplayProcessBar((int)((i - 1) / (double)lstChn.Count * 100), String.Format(MultiLanguage.GetText(50890), sheetIndex, sheetCount));
            }
        }


        /// <summary>
        /// Fills a sheet with values computed by the selected algorithms. All algorithm outputs for
        /// this window are first merged into ybhData keyed by Signal. Each listed channel then gets
        /// a column only when its source signal has an entry there.
        /// </summary>
        private void VerticalYBHFillRowsSet(List<BaseChannel> lstSignal, int sheetIndex, int sheetCount, int ReadCount, ref List<ExcelRow> lstdataRow)
        {
            if (lstSignal == null || lstSignal.Count == 0)
                return;
            ExcelRow firstRow = new ExcelRow();
            ExcelRow secondRow = new ExcelRow();
            AddExcelCell(1, 1, MultiLanguage.GetText(50885), ref firstRow);
            AddExcelCell(1, 2, MultiLanguage.GetText(50886), ref firstRow);
            AddExcelCell(2, 1, MultiLanguage.GetText(50865), ref secondRow);
            AddExcelCell(2, 2, "", ref secondRow);
            int TotalPos = (sheetIndex - 1) * HORIZ_MAX_COUNT / YLYBH_Coief;
            int columnIndex = 3;
            List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
            Dictionary<Signal, float[]> ybhData = new Dictionary<Signal, float[]>();
            for (int i = 0; i < m_StaticStatusParam.m_lstSelYBHAlgorithm.Count; i++)
            {
                DHAlgorithm algorithm = m_StaticStatusParam.m_lstSelYBHAlgorithm[i];
                // A null result is skipped; this covers an algorithm with no source signals and
                // output that is not a Signal-to-float[] dictionary.
                Dictionary<Signal, float[]> dic= GetYBHData(algorithm, TotalPos, ReadCount);
                if (dic == null)
                    continue;
                for (int j = 0; j < dic.Count; j++)
                {
                    Signal key = dic.Keys.ToList()[j];
                    float[] value;
                    // Dictionary.Add throws if two algorithms return the same Signal.
                    if (dic.TryGetValue(key, out value))
                        ybhData.Add(key, value);
                }
            }
            int rowIndex = 3;
            for (int ct = 0; ct < lstSignal.Count; ct++)
            {
                // The time and status rows are filled only on the first listed channel.
                if (ct == 0)
                {
                    rowIndex = 3;
                    this.m_StaticStatusParam.GetSampleStatusData(TotalPos, ReadCount, out lstSampleStatus);
                    for (int i = 0; i < ReadCount; i++)
                    {
                        AddExcelCell(1, rowIndex, DateTime.FromBinary(lstSampleStatus[i].m_Time).ToString(CommonDefine.TimeFormat), ref firstRow);
                        AddExcelCell(2, rowIndex, lstSampleStatus[i].m_Status, ref secondRow);
                        rowIndex++;
                    }
                    lstdataRow.Add(firstRow);
                    lstdataRow.Add(secondRow);
                }
                rowIndex = 3;
                float[] lstData;
                // A channel without computed output leaves its column empty, because columnIndex
                // still advances below.
                if (ybhData.TryGetValue(lstSignal[ct].GetSourceSignal() , out lstData))
                {
                    ExcelRow rowDH = new ExcelRow();
                    AddExcelCell(columnIndex, 1, lstSignal[ct].DisplayName, ref rowDH);
                    AddExcelCell(columnIndex, 2,GetDataType( lstSignal[ct]), ref rowDH);
                    for (int i = 0; i < ReadCount; i++)
                    {
                        AddExcelCell(columnIndex, rowIndex, lstSignal[ct].GetObjectValue(lstData[i]), ref rowDH);
                        rowIndex++;
                    }
                    lstdataRow.Add(rowDH);
                }
                columnIndex++;
                DisplayProcessBar((int)((ct - 1) / (double)lstSignal.Count * 100), String.Format(MultiLanguage.GetText(50890), sheetIndex, sheetCount));
            }
        }
       

        /// <summary>
        /// Exports in the layout where each sample is one ExcelRow, using ROW_MAX_COUNT. For
        /// example, 20000 samples with DataType 0 give 20000/16382 + 1 = 2 sheets, holding 16382
        /// and 3618 samples. The 512-sheet limit, cancel handling, return value and file deletion
        /// all follow SaveStaticExcel.
        /// </summary>
        public bool SaveFatigueExcel(List<BaseChannel> lstChannel, string fileName, int DataType)
        {
            int nSampleCount = m_StaticStatusParam.GetTotalShowCount();
            bool isOk = false;
            int nSheetCount = CalHorizSheetCount(nSampleCount, DataType == 0);
            if (nSheetCount >= 512)
                return false;
            StartProcessBar();
            m_Excel = new OfficeReport.Excel.OpenXmlExcel();
            m_Excel.CreateExcel(fileName, nSheetCount);
            long nTotalRow = nSampleCount;
            long nProcessedRow = 0;
            // The limit is 16382 for DataType 0 and 16382/3 = 5460 for DataType 1 and 2.
            int nMaxCount = DataType == 0 ? ROW_MAX_COUNT : ROW_MAX_COUNT / YLYBH_Coief;
            for (int i = 1; i < nSheetCount + 1; i++)
            {
                if (m_IsExportCanceled)
                {
                    break;
                }
                m_Excel.SetSheetIndex(i);
                int nCount = 0;
                if (i == 1)
                {
                    if (nTotalRow > nMaxCount)
                        nCount = nMaxCount;
                    else
                        nCount = (int)nTotalRow;
                }
                else
                {
                    if (nTotalRow - nProcessedRow > nMaxCount)
                        nCount = nMaxCount;
                    else
                        nCount = (int)(nTotalRow - nProcessedRow);
                }
                List<ExcelRow> dataRow = new List<ExcelRow>();
                switch (DataType)
                {
                    case 0:
                        HorTimeFillRowsSet(lstChannel, i, nSheetCount, nCount, ref dataRow);
                        break;
                    case 1:
                        HorYLFillRowsSet(lstChannel, i, nSheetCount, nCount, ref dataRow);
                        break;
                    case 2:
                        HorYBHFillRowsSet(lstChannel, i, nSheetCount, nCount, ref dataRow);
                        break;
                }


                // The horizontal fillers read these buffers by sample index starting at 0, so the
                // buffers are emptied before the next sheet's reads.
                lstChannel.ForEach(F =>
                {
                    if (F.m_IsMTS)
                    {
                        (F as MTSChannel).ExportMTSData.Clear();
                    }
                    else
                    {
                        F.ExportData.Clear();
                    }
                }
                    );
                if (dataRow.Count > 0 && !m_IsExportCanceled)
                {
                    WriteToExcel(ref dataRow);
                }
                nProcessedRow += nCount;
            }
            CloseProcessBar();
            m_Excel.Close();
            if (m_IsExportCanceled)
            {
                File.Delete(fileName);
            }
            isOk = true;
            return isOk;
        }

        /// <summary>
        /// Fills one sheet with one row per sample. Row 1 holds header text and the channel names
        /// from Y = 3 on; row 2 holds header text and the units, with no Y = 2 cell. Each data row,
        /// at X = 3, 4, ..., holds the time, the status and one cell per channel.
        /// </summary>
        private void HorTimeFillRowsSet(List<BaseChannel> lstChn, int sheetIndex, int sheetCount, int ReadCount, ref List<ExcelRow> lstdataRow)
        {
            if (lstChn == null || lstChn.Count == 0)
                return;

            int TotalPos =(sheetIndex-1)* ROW_MAX_COUNT ;
            List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
            List<float> lstData;
            List<string[]> lstUniaxialData;
            ExcelRow firstRow = new ExcelRow();
            ExcelRow secondRow = new ExcelRow();
            AddExcelCell(1, 1, MultiLanguage.GetText(50860), ref firstRow);
            AddExcelCell(1, 2, MultiLanguage.GetText(50865), ref firstRow);
            AddExcelCell(2, 1, MultiLanguage.GetText(50861), ref secondRow);
            
            // This pass writes the headers and triggers the channel reads. The out lists go
            // unused, because the rows below take their values from ExportData and ExportMTSData.
            for (int i = 0; i < lstChn.Count; i++)
            {
                if (m_IsExportCanceled)
                    break;
                int columnIndex = 3;
                AddExcelCell(1, columnIndex + i, lstChn[i].DisplayName, ref firstRow);
                AddExcelCell(2, columnIndex + i, lstChn[i].ChannelUnit, ref secondRow);
                BaseChannel chn = lstChn[i];
                if (chn.m_IsMTS)
                {
                    this.m_StaticStatusParam.GetMTSData(chn as MTSChannel, TotalPos, ReadCount, out lstUniaxialData);
                }
                else
                {
                    this.m_StaticStatusParam.GetDHData(chn, false, TotalPos, ReadCount, out lstData);
                }
            }
            lstdataRow.Add(firstRow);
            lstdataRow.Add(secondRow);
            // The number of data rows follows the returned status count, and each channel buffer
            // is indexed with the same i.
            this.m_StaticStatusParam.GetSampleStatusData(TotalPos, ReadCount, out lstSampleStatus);
            int nRow = 3;
            for (int i = 0; i < lstSampleStatus.Count; i++)
            {
                if (m_IsExportCanceled)
                    return;
                ExcelRow dataRow = new ExcelRow();
                AddExcelCell(nRow, 1, DateTime.FromBinary(lstSampleStatus[i].m_Time).ToString(CommonDefine.TimeFormat), ref dataRow);
                AddExcelCell(nRow, 2, lstSampleStatus[i].m_Status, ref dataRow);
                int k = 3;
                for (int j = 0; j < lstChn.Count; j++)
                {
                    BaseChannel chn = lstChn[j];
                    if (chn.m_IsMTS)
                    {
                        // An MTS channel with an empty buffer leaves its cell blank. k still
                        // advances, so later channels keep their columns.
                        if ((chn as MTSChannel).ExportMTSData.Count > 0)
                        {
                            AddExcelCell(nRow, k, (chn as MTSChannel).ExportMTSData[i][0], ref dataRow);
                        }


                    }
                    else
                    {
                        AddExcelCell(nRow, k, lstChn[j].GetObjectValue(chn.ExportData[i]), ref dataRow);
                    }
                    k++;
                }
                lstdataRow.Add(dataRow);
                nRow++;
                DisplayProcessBar((int)((i - 1) / (double)lstSampleStatus.Count * 100), String.Format(MultiLanguage.GetText(50890), sheetIndex, sheetCount));
            }
        }

        /// <summary>
        /// Horizontal counterpart of the YL layout. Non-MTS channels take a με column and an MPa
        /// column, with values from ExportData[2i] and ExportData[2i + 1]; MTS channels take one
        /// column.
        /// </summary>
        private void HorYLFillRowsSet(List<BaseChannel> lstChn, int sheetIndex, int sheetCount, int ReadCount, ref List<ExcelRow> lstdataRow)
        {
            if (lstChn == null || lstChn.Count == 0)
                return;
            // Uses the literal 3, which equals YLYBH_Coief, so sheet 2 starts at 16382/3 = 5460.
            int TotalPos = (sheetIndex - 1) * (ROW_MAX_COUNT / 3);
            List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
            List<float> lstData;
            List<string[]> lstUniaxialData;
            ExcelRow firstRow = new ExcelRow();
            ExcelRow secondRow = new ExcelRow();
            AddExcelCell(1, 1, MultiLanguage.GetText(50860), ref firstRow);
            AddExcelCell(1, 2, MultiLanguage.GetText(50865), ref firstRow);
            AddExcelCell(2, 1, MultiLanguage.GetText(50861), ref secondRow);
            int columnIndex = 3;
            for (int i = 0; i < lstChn.Count; i++)
            {
                if (m_IsExportCanceled)
                    break;
                BaseChannel chn = lstChn[i];
                if (chn.m_IsMTS)
                {
                    AddExcelCell(1, columnIndex, lstChn[i].DisplayName, ref firstRow);
                    AddExcelCell(2, columnIndex, lstChn[i].ChannelUnit, ref secondRow);
                    this.m_StaticStatusParam.GetMTSData(chn as MTSChannel, TotalPos, ReadCount, out lstUniaxialData);
                    columnIndex += 1;
                }
                else
                {
                    AddExcelCell(1, columnIndex, lstChn[i].DisplayName, ref firstRow);
                    AddExcelCell(2, columnIndex, "με", ref secondRow);
                    columnIndex += 1;
                    AddExcelCell(1, columnIndex, lstChn[i].DisplayName, ref firstRow);
                    AddExcelCell(2, columnIndex, "MPa", ref secondRow);
                    columnIndex += 1;
                    this.m_StaticStatusParam.GetDHData(chn, true, TotalPos, ReadCount, out lstData);
                }

            }
            lstdataRow.Add(firstRow);
            lstdataRow.Add(secondRow);
            this.m_StaticStatusParam.GetSampleStatusData(TotalPos, ReadCount, out lstSampleStatus);
            int nRow = 3;
            for (int i = 0; i < lstSampleStatus.Count; i++)
            {
                if (m_IsExportCanceled)
                    break;
                ExcelRow dataRow = new ExcelRow();
                AddExcelCell(nRow, 1, DateTime.FromBinary(lstSampleStatus[i].m_Time).ToString(CommonDefine.TimeFormat), ref dataRow);
                AddExcelCell(nRow, 2, lstSampleStatus[i].m_Status, ref dataRow);
                // Reset for each sample so the cell columns repeat the header positions built
                // above.
                columnIndex = 3;
                for (int j = 0; j < lstChn.Count; j++)
                {
                    BaseChannel chn = lstChn[j];
                    if (chn.m_IsMTS)
                    {
                        if ((chn as MTSChannel).ExportMTSData.Count > 0)
                        {
                            AddExcelCell(nRow, columnIndex, (chn as MTSChannel).ExportMTSData[i][0], ref dataRow);
                        }
                        columnIndex += 1;
                    }
                    else
                    {
                        AddExcelCell(nRow, columnIndex, lstChn[j].GetObjectValue(chn.ExportData[i * 2]), ref dataRow);
                        columnIndex += 1;
                        AddExcelCell(nRow, columnIndex, lstChn[j].GetObjectValue(chn.ExportData[i * 2 + 1]), ref dataRow);
                        columnIndex += 1;
                    }
                }
                lstdataRow.Add(dataRow);
                nRow++;
                DisplayProcessBar((int)((i - 1) / (double)lstSampleStatus.Count * 100), String.Format(MultiLanguage.GetText(50890), sheetIndex, sheetCount));
            }
            // Empties all buffers at the end of this filler; SaveFatigueExcel clears them again
            // after it returns.
            lstChn.ForEach(F =>
            {
                F.ExportData.Clear();
                if (F.m_IsMTS)
                {
                    (F as MTSChannel).ExportMTSData.Clear();
                }
            }
                    );
        }

        /// <summary>
        /// Horizontal counterpart of the computed-value layout. Channel j's header and values sit
        /// at column 3 + j, and a channel whose source signal has no computed output leaves its
        /// cells blank.
        /// </summary>
        private void HorYBHFillRowsSet(List<BaseChannel> lstChn, int sheetIndex, int sheetCount, int ReadCount, ref List<ExcelRow> lstdataRow)
        {
            if (lstChn == null || lstChn.Count == 0)
                return;
            ExcelRow firstRow = new ExcelRow();
            ExcelRow secondRow = new ExcelRow();
            AddExcelCell(1, 1, MultiLanguage.GetText(50885), ref firstRow);
            AddExcelCell(1, 2, MultiLanguage.GetText(50865), ref firstRow);
            AddExcelCell(2, 1, MultiLanguage.GetText(50886), ref secondRow);
            AddExcelCell(2, 2, "", ref secondRow);
            // The header rows go into the list before the channel names and types are appended to
            // them.
            lstdataRow.Add(firstRow);
            lstdataRow.Add(secondRow);
            int columnIndex = 3;
            for (int i = 0; i < lstChn.Count; i++)
            {
                BaseChannel chn = lstChn[i];
                string chnName = chn.DisplayName;
                AddExcelCell(1, columnIndex + i, chnName, ref firstRow);
                AddExcelCell(2, columnIndex + i, GetDataType(chn), ref secondRow);
            }

            // Sheet 2 starts at 16382/3 = 5460, the per-sheet limit for DataType 2.
            int TotalPos = (sheetIndex - 1) * (ROW_MAX_COUNT / YLYBH_Coief);
            List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
            Dictionary<Signal, float[]> ybhData = new Dictionary<Signal, float[]>();
            for (int i = 0; i < m_StaticStatusParam.m_lstSelYBHAlgorithm.Count; i++)
            {
                DHAlgorithm algorithm = m_StaticStatusParam.m_lstSelYBHAlgorithm[i];
                Dictionary<Signal, float[]> dic = GetYBHData(algorithm, TotalPos, ReadCount);
                if (dic == null)
                    continue;
                for (int j = 0; j < dic.Count; j++)
                {
                    Signal key = dic.Keys.ToList()[j];
                    float[] value;
                    if (dic.TryGetValue(key, out value))
                        ybhData.Add(key, value);
                }
            }
            columnIndex = 3;
            this.m_StaticStatusParam.GetSampleStatusData(TotalPos, ReadCount, out lstSampleStatus);
            int nRow = 3;
            for (int i = 0; i < lstSampleStatus.Count; i++)
            {
                if (m_IsExportCanceled)
                    return;
                ExcelRow dataRow = new ExcelRow();
                AddExcelCell(nRow, 1, DateTime.FromBinary(lstSampleStatus[i].m_Time).ToString(CommonDefine.TimeFormat), ref dataRow);
                AddExcelCell(nRow, 2, lstSampleStatus[i].m_Status, ref dataRow);
                for (int j = 0; j < lstChn.Count; j++)
                {
                    BaseChannel chn = lstChn[j];
                    float[] lstData;
                    // lstData is indexed by status position, so each computed array must be at
                    // least as long as the status list.
                    if (ybhData.TryGetValue(chn.GetSourceSignal(), out lstData))
                        AddExcelCell(nRow, columnIndex + j, chn.GetObjectValue(lstData[i]), ref dataRow);
                }
                lstdataRow.Add(dataRow);
                nRow++;
                DisplayProcessBar((int)((i - 1) / (double)lstSampleStatus.Count * 100), String.Format(MultiLanguage.GetText(50890), sheetIndex, sheetCount));
            }
        }

        #region ---Read Data---
        /// <summary>
        /// Reads every source signal of the algorithm for the window and passes them to
        /// GetParamValue under the key "MTSYBHData". Returns the result when it is a
        /// Signal-to-float[] dictionary and null otherwise. An algorithm without source signals
        /// also gives null.
        /// </summary>
        private Dictionary<Signal, float[]> GetYBHData(DHAlgorithm ybhAlgorithm, int startPos, int count)
        {
            Dictionary<Signal, float[]> lstData = new Dictionary<Signal, float[]>();
            List<float> temp;
            foreach (Signal source in ybhAlgorithm.SourceSignals)
            {
                GetDHData(source, startPos, count, out temp);
                // Dictionary.Add throws if a signal appears twice in SourceSignals.
                lstData.Add(source, temp.ToArray());
            }
            if (lstData.Count == 0)
                return null;
            object dic;
            ybhAlgorithm.GetParamValue("MTSYBHData", lstData, out dic);
            Dictionary<Signal, float[]> d = dic as Dictionary<Signal, float[]>;
            return d;
        }

        /// <summary>
        /// Reads one signal's values for a window of samples. GetAnalysisPosAndCount splits the
        /// window into file positions and counts, and each piece is read with ReadDataFromFile. The
        /// values are concatenated in order, and the status arrays are discarded.
        /// </summary>
        public void GetDHData(Signal chn, int startIdx, int readCount, out List<float> lstData)
        {
            lstData = new List<float>();

            List<AnalysisPosAndCount> lstPosAndCount = this.m_StaticStatusParam.GetAnalysisPosAndCount(startIdx, readCount);
            foreach (AnalysisPosAndCount item_posAndCount in lstPosAndCount)
            {
                CMTSSampleStatus[] lstSampleStatus;
                float[] temp;
                this.m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(chn, false, item_posAndCount.Pos, item_posAndCount.Count, out lstSampleStatus, out temp);
                lstData.AddRange(temp);
            }
        }
        #endregion

        /// <summary>
        /// Writes only the rows that have at least one cell, as a single ExcelRowsSet per call.
        /// </summary>
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            bool hasData =false;
            OfficeReport.Excel.Writers.ExcelRowsSet rowSet = new OfficeReport.Excel.Writers.ExcelRowsSet();
            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    hasData = true;
                    rowSet.Add(dataRow[i]);
                }
            }
            // When every row is empty, nothing is written and the caller's list is left as it was.
            if (hasData)
            {
                m_Excel.AddRow(rowSet);
                dataRow = new List<ExcelRow>();//AddRow后Clear会造成数据丢失，所以重新new
            }
        }

        /// <summary>
        /// Text for the type header of computed-value columns: the channel's DataType for a
        /// YBHChannel, and an empty string for any other channel.
        /// </summary>
        protected static string GetDataType(BaseChannel chn)
        {
            string sResult = "";
            if (chn is YBHChannel)
            {
                sResult = (chn as YBHChannel).DataType;
            }
            return sResult;
        }

    }
}
