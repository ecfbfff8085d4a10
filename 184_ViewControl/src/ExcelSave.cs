/*
 * Writes exported records to a new Excel workbook in batches, spreading them over as many sheets
 * as needed. SaveFile first fixes the per-sheet record limit and derives the sheet count.
 * GetTotalReadTimes then splits each sheet's share into batches whose size comes from
 * GetReadCount. For each batch, ReadRecord supplies record strings, which are loaded into
 * WpfRecord objects, turned into rows by ISave.GetExportData and appended through AddRow. A row
 * offset is kept per sheet and a record index across sheets, and the workbook is closed in
 * finally.
 */
using System.Collections.Generic;
using System.Linq;
using OfficeReport.Excel;
using System;
using OfficeReport.Excel.Writers;
using CommonInterface;

namespace ViewControl
{
    // 表格存储
    internal class ExcelSave : ISave
    {
        public override bool SaveFile(String fileName, int totalCount, Action<String> showTip, Action hideTip, List<string> lstHeader, Func<String, Int32, Int32, Boolean, List<String>> ReadRecord, bool isVerticalExport, List<string> lstDetail)
        {
            var readCount = GetReadCount(lstHeader.Count);
            int arravCount;
            if (isVerticalExport)
            {
                arravCount = 16000;
            }
            else
            {
                arravCount = 1000000;
            }
            //sheet数
            int sheetCount = totalCount / arravCount;
            //多余的记录数
            int remainingCount = totalCount % arravCount;
            // This is a ceiling division. For example, 35000 vertical records give 35000/16000 = 2
            // with 3000 left over, so 3 sheets. A totalCount of 0 gives no sheets, and nothing is
            // read.
            if (remainingCount != 0)
            {
                sheetCount++;
            }

            //总共读取的次数
            int allReadTimes;
            //每个sheet上的数据个数
            List<int> readCountOfThisSheet;
            List<int> readTimes;
            // Fills the per-sheet record counts and batch counts in sheet order. The returned
            // total only feeds the progress text.
            allReadTimes = GetTotalReadTimes(sheetCount, totalCount, arravCount, readCount, out readCountOfThisSheet, out readTimes);
            bool isSuccess = false;
            OpenXmlExcel excel = new OpenXmlExcel();
            // The workbook is created with all its sheets before the try block, so an exception
            // here leaves SaveFile instead of returning false.
            excel.CreateExcel(fileName, sheetCount);
            try
            {
                // index is not reset per sheet. It is the zero-based position of the next record
                // across the whole export and is passed to ReadRecord as the start.
                int index = 0;//当前读取到了哪一行，用于读记录
                int currentTimes = 0;//当前读取到了多少批次
                for (int i = 0; i < sheetCount; i++)
                {
                    //创建sheet
                    excel.SetSheetIndex(i + 1);
                    // This is the row offset within the current sheet, and it restarts at 0 for
                    // every sheet.
                    int sheetStartRowIndex = 0;//每个sheet中是从第几行开始添加记录
                    int totalReadCount = readCountOfThisSheet[i];//每个sheet要读取记录的总数
                    int readTime = readTimes[i];
                    for (int j = 0; j < readTime; j++)
                    {
                        string tip = StaticGlobal.CommonTipFormat + "  " + "(" + (currentTimes + 1) + "/" + allReadTimes + ")" + "批次";
                        Int32 count = 0;
                        // Batch sizes match the split made by GetTotalReadTimes: every batch but
                        // the last reads readCount, and the last reads the rest. For example,
                        // 16000 records with readCount 5000 read 5000, 5000, 5000, then 16000 -
                        // 3*5000 = 1000.
                        if (readTime == 1)
                        {
                            count = totalReadCount;
                        }
                        else
                        {
                            if (j == readTime - 1)
                            {
                                count = totalReadCount - (readTime - 1) * readCount;
                            }
                            else
                            {
                                count = readCount;
                            }
                        }
                        // The tip shows the batch number out of allReadTimes, and the final
                        // argument is true on every call.
                        List<String> lstRecord = ReadRecord(tip, index, count, true);
                        List<WpfRecord> lstWpfRecord = new List<WpfRecord>();
                        for (int kk = 0; kk < lstRecord.Count; kk++)
                        {
                            WpfRecord record = new WpfRecord();
                            record.LoadLayOut(lstRecord[kk]);
                            // Index is one-based and counts across sheets, so the first record of
                            // the second 16000-record sheet gets 16001.
                            record.Index = index + kk + 1;
                            lstWpfRecord.Add(record);
                        }
                        showTip("正在整合Excel数据");
                        // The last flag is true only for the first batch of the first sheet, and
                        // only in horizontal export.
                        List<List<string>> lstlstData = ISave.GetExportData(lstWpfRecord, isVerticalExport, lstHeader, lstDetail, !isVerticalExport && i == 0 && j == 0);
                        AddRow(sheetStartRowIndex, lstlstData, excel);
                        hideTip();
                        // The offset grows by every row returned, including empty ones that AddRow
                        // skips, so an empty row leaves a blank line instead of shifting later
                        // rows up.
                        sheetStartRowIndex += lstlstData.Count;
                        // This advances by the records actually returned, not by count, so after a
                        // short read the next batch starts right after the last record received.
                        index += lstRecord.Count;
                        currentTimes++;
                        lstlstData.Clear();
                        lstWpfRecord.Clear();
                        lstRecord.Clear();

                    }
                }
                isSuccess = true;
            }
            catch
            {
                // Exceptions during reading or writing are swallowed and reported only as false.
                isSuccess = false;
            }
            finally
            {
                excel.Close();
            }
            return isSuccess;
        }


        /// <summary>
        /// 得到要读取的次数
        /// </summary>
        /// <param name="totalCount">数据库中的记录总条数, total </param>
        /// <param name="maxCount">maxCount</param>
        static private int GetTotalReadTimes(int sheetCount, int totalCount, int maxCount, int readCountEveryTime, out List<int> lstReadCountOfThisSheet, out List<int> lstReadTimes)
        {
            lstReadCountOfThisSheet = new List<int>();
            lstReadTimes = new List<int>();
            int times = 0;
            for (int i = 0; i < sheetCount; i++)
            {
                int readCountOfThisSheet = 0;
                if (sheetCount == 1)
                {
                    readCountOfThisSheet = totalCount;
                }
                else
                {
                    // Every sheet but the last holds maxCount records and the last holds the rest.
                    // With 35000 records and maxCount 16000 that gives 16000, 16000, 3000. With
                    // readCountEveryTime 5000 the batch counts are 4, 4, 1, for a total of 9.
                    if (i == sheetCount - 1)
                    {
                        readCountOfThisSheet = totalCount - (sheetCount - 1) * maxCount;
                    }
                    else
                    {
                        readCountOfThisSheet = maxCount;
                    }
                }
                // This is a ceiling division again, so readCountEveryTime must be nonzero or it
                // throws.
                int readTimes = readCountOfThisSheet / readCountEveryTime;
                int remaining = readCountOfThisSheet % readCountEveryTime;
                if (remaining != 0)
                {
                    readTimes++;
                }

                times += readTimes;
                lstReadCountOfThisSheet.Add(readCountOfThisSheet);
                lstReadTimes.Add(readTimes);
            }
            return times;
        }
        /// <summary>
        /// Builds one ExcelRowsSet for the whole batch and hands it to the workbook in a single
        /// AddRow call.
        /// </summary>
        static private void AddRow(int startRowIndex, List<List<string>> lstlstData, OpenXmlExcel xmlExcel)
        {
            ExcelRowsSet rowSet = new ExcelRowsSet();
            for (int i = 0; i < lstlstData.Count; i++)
            {
                List<string> lstData = lstlstData[i];
                if (lstData != null && lstData.Count != 0)
                {
                    ExcelRow row = new ExcelRow();
                    for (int j = 0; j < lstData.Count; j++)
                    {
                        // Rows and columns are one-based, and rows continue from startRowIndex, so
                        // batch row i lands on sheet row startRowIndex + i + 1.
                        AddExcelCell(startRowIndex + i + 1, j + 1, lstData[j], ref row);
                    }
                    rowSet.Add(row);
                }
            }
            xmlExcel.AddRow(rowSet);
        }
        /// <summary>
        /// ExcelRow is passed by reference only to receive the new cell in its Cells list. X holds
        /// the row and Y the column.
        /// </summary>
        static private void AddExcelCell(int rowIndex, int columnIndex, string val, ref ExcelRow excelRow)
        {
            ExcelCell cell = new ExcelCell();
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }
    }
}
