/*
 * Writes stability statistics to an Excel workbook through MSOffice.MSExcel. SaveTableData lays
 * out a title row, an optional row of curve headers and a row of speed headers, then one block per
 * source signal built by GetGroupInfo. GetOutPutInfo splits each block into two-row pairs, one
 * output with two statistic rows each. Columns 1 to 3 hold labels and values start at column 4,
 * and the workbook is created, filled, formatted, saved and closed within one call.
 */
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// Header text plus the number of sheet columns it spans when merged.
    /// </summary>
    public struct ColumnParam
    {
        public string m_ColumnName;
        public int m_ColumnCount;

        public ColumnParam(string columnName, int columnCount)
        {
            this.m_ColumnName = columnName;
            this.m_ColumnCount = columnCount;
        }
    }

    public class FileHelper
    {
        /// <summary>
        /// Columns 1 to 3 are label columns; data columns start after them.
        /// </summary>
        private const int baseColumnCount = 3;
        private const int StatCount = 2;

        /// <summary>
        /// Returns false without touching the file when there are no records, no curve list or no
        /// speeds. An empty curve list is allowed and only skips that header row; otherwise returns
        /// true after saving.
        /// </summary>
        public static bool SaveTableData(List<WpfRecord> Records, List<ColumnParam> lstXianKuang, List<ColumnParam> lstSpeed, string TrainName, string fileName)
        {
            bool ret = false;
            if (Records == null || Records.Count == 0
                || lstXianKuang == null || lstSpeed == null || lstSpeed.Count == 0)
                return ret;
            // An existing file at fileName is deleted before the new workbook is saved there.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            MSOffice.MSExcel.Create(false);
            WpfRecord wpfRecord = Records[0];
            // The title spans the label columns plus one column per speed of the first record;
            // with 4 speeds it ends at column 7.
            int titleEndColumnIndex = baseColumnCount + wpfRecord.SpeedCount;

            int startRowIndex = 1;
            MSOffice.MSExcel.SetMergeCellValue(startRowIndex, 1, 3, MultiLanguage.GetText(3710));
            MSOffice.MSExcel.SetMergeBorder(startRowIndex, 1, startRowIndex, baseColumnCount);
            MSOffice.MSExcel.SetMergeCellValue(startRowIndex, baseColumnCount + 1, titleEndColumnIndex, TrainName);
            MSOffice.MSExcel.SetMergeBorder(startRowIndex, baseColumnCount + 1, startRowIndex, titleEndColumnIndex);

            int startColumnIndex = baseColumnCount + 1;
            int endColumnIndex;

            //显示线框
            if (lstXianKuang.Count > 0)
            {
                startRowIndex++;

                MSOffice.MSExcel.SetMergeCellValue(startRowIndex, 1, 3, MultiLanguage.GetText(3705));
                MSOffice.MSExcel.SetMergeBorder(startRowIndex, 1, startRowIndex, 3);

                foreach (ColumnParam item in lstXianKuang)
                {
                    // Each curve header spans m_ColumnCount columns from the running start column:
                    // starting at 4 with a count of 3 it covers columns 4 to 6, and the next
                    // header begins at 7.
                    endColumnIndex = startColumnIndex + item.m_ColumnCount - 1;
                    MSOffice.MSExcel.SetMergeCellValue(startRowIndex, startColumnIndex, endColumnIndex, item.m_ColumnName);
                    MSOffice.MSExcel.SetMergeBorder(startRowIndex, startColumnIndex, startRowIndex, endColumnIndex);
                    startColumnIndex = endColumnIndex + 1;
                }
            }
            // Speed header row: one single cell per speed, from column 4 on.
            startRowIndex++;
            MSOffice.MSExcel.SetMergeCellValue(startRowIndex, 1, 3, MultiLanguage.GetText(3714));
            MSOffice.MSExcel.SetMergeBorder(startRowIndex, 1, startRowIndex, 3);

            startColumnIndex = baseColumnCount + 1;
            foreach (ColumnParam item in lstSpeed)
            {
                MSOffice.MSExcel.SetCellValue(startRowIndex, startColumnIndex, item.m_ColumnName);
                MSOffice.MSExcel.SetBorder(startRowIndex, startColumnIndex);
                startColumnIndex++;
            }

            startRowIndex++;

            // GetGroupInfo removes every entry from Records while grouping, so the caller's list
            // is empty after this call.
            List<List<WpfRecord>> lstRecord = GetGroupInfo(Records);

            if (lstRecord != null)
            {
                int RecordRowCount;
                int OutPutColumCount;
                string name;
                List<List<WpfRecord>> lstOutPutRecord;

                foreach (List<WpfRecord> item in lstRecord)
                {
                    RecordRowCount = item.Count;
                    name = item[0].RecordName;
                    // Column 1 is merged over all rows of the group and holds the record name of
                    // its first entry.
                    SetMergeRowValueAndBorder(startRowIndex, startRowIndex + RecordRowCount - 1, 1, name);

                    // Rows are written in pairs; with an odd group size the last record gets no
                    // output or statistic cells, though its row is still covered by the column 1
                    // merge and by the row advance.
                    OutPutColumCount = item.Count / 2;

                    lstOutPutRecord = GetOutPutInfo(item);

                    if (lstOutPutRecord != null && lstOutPutRecord.Count > 0)
                    {
                        for (int i = 0; i < OutPutColumCount; i++)
                        {
                            List<WpfRecord> lstGroupRecord = lstOutPutRecord[i];
                            WpfRecord speedRecord = lstGroupRecord[0];
                            name = speedRecord.OutPutName;
                            // Pair i occupies rows startRowIndex + 2i and + 2i + 1; the output
                            // name of its first record is merged over both rows in column 2.
                            SetMergeRowValueAndBorder(startRowIndex + i * 2, startRowIndex + i * 2 + 1, 2, name);
                            for (int j = 0; j < lstGroupRecord.Count; j++)
                            {
                                WpfRecord itemRecord = lstGroupRecord[j];
                                MSOffice.MSExcel.SetCellValue(startRowIndex + i * 2 + j, 3, itemRecord.StatName);
                                MSOffice.MSExcel.SetBorder(startRowIndex + i * 2 + j, 3);
                                var col = itemRecord.WpfValues;
                                if (col != null && col.Count > 0)
                                {
                                    for (int k = 0; k < col.Count; k++)
                                    {
                                        // The leading apostrophe makes Excel store the value as
                                        // text instead of converting it.
                                        MSOffice.MSExcel.SetCellValue(startRowIndex + i * 2 + j, 4 + k, "'" + col[k].m_fltVal);
                                        MSOffice.MSExcel.SetBorder(startRowIndex + i * 2 + j, 4 + k);
                                    }
                                }
                            }
                        }
                    }
                    startRowIndex += RecordRowCount;
                }
            }


            // Any exception from the Excel calls above is not caught here and propagates to the
            // caller.
            MSOffice.MSExcel.Format();
            MSOffice.MSExcel.Save(fileName, false);
            MSOffice.MSExcel.Close();
            ret = true;

            return ret;
        }
        /// <summary>
        /// 获取线框名信息 GetGroupInfo
        /// </summary>
        /// <param name="Records"></param>
        /// <returns></returns>
        private static List<List<WpfRecord>> GetGroupInfo(List<WpfRecord> Records)
        {
            // Groups records by m_SourceSignal in order of first appearance: take the first
            // remaining record, collect all records whose m_SourceSignal == its signal, remove
            // them, and repeat. The first record always matches itself, so each pass shrinks the
            // list until it is empty.
            List<List<WpfRecord>> lstRecord = new List<List<WpfRecord>>();
            if (Records != null && Records.Count > 0)
            {
                while (Records.Count > 0)
                {
                    WpfRecord wpfRecord = Records[0];
                    Algorithm.Signal signal = wpfRecord.m_SourceSignal;
                    List<WpfRecord> lstGroupRecord = Records.Where(s => s.m_SourceSignal == signal).ToList();

                    if (lstGroupRecord != null && lstGroupRecord.Count > 0)
                    {
                        lstRecord.Add(lstGroupRecord);
                        lstGroupRecord.ForEach(F => Records.Remove(F));

                    }
                }
            }
            return lstRecord;
        }

        /// <summary>
        /// 两行一组
        /// </summary>
        /// <param name="Records"></param>
        /// <returns></returns>
        private static List<List<WpfRecord>> GetOutPutInfo(List<WpfRecord> Records)
        {
            List<List<WpfRecord>> lstRecord = new List<List<WpfRecord>>();
            if (Records != null && Records.Count > 0)
            {
                // Pairs consecutive records: 5 records give count 2 and the pairs (0,1) and (2,3),
                // and record 4 is left out.
                int count = Records.Count / 2;

                for (int i = 0; i < count; i++)
                {
                    List<WpfRecord> list = new List<WpfRecord>();
                    list.Add(Records[2 * i]);
                    list.Add(Records[2 * i + 1]);
                    lstRecord.Add(list);
                }
            }
            return lstRecord;
        }
        /// <summary>
        /// 合并单元格,并加边框
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="row2"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        private static void SetMergeRowValueAndBorder(int row1, int row2, int column, object value)
        {
            // Merges rows row1 to row2 in a single column, writes the value there and borders the
            // merged range.
            MSOffice.MSExcel.SetMergeRowValue(row1, row2, column, value);
            MSOffice.MSExcel.SetMergeBorder(row1, column, row2, column);
        }
    }
}
