/*
 * Exports accuracy calibration library records into a copy of an embedded Excel template, with one
 * sheet per value column. SaveFile deletes any existing file, writes the xls or xlsx template
 * resource to the path and opens it through MSOffice.MSExcel. For each sheet index it calls
 * GetSheetData, which takes that column from every record and folds the values four to a row. The
 * workbook is saved and closed in the finally block. The return value reports only whether an
 * exception occurred.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// 精度标定数据库数据导出会创建专门的文档
    /// </summary>
    class AccuracyDemarcateLibSave
    {
        /// <summary>
        /// This is also the fold width: GetNeedAddRowCount and GetSheetData place this many records
        /// side by side in one output row, and SaveFile writes at most this many cells per row.
        /// </summary>
        static int columnCount = 4; //一个sheet的列数
        /// <summary>
        /// SaveFile caps the sheet count taken from the first record at this value, so value
        /// columns past the eighth are not exported.
        /// </summary>
        static int maxSheetCount = 8;//最多能填充的sheet数

        /// <summary>
        /// 根据列表获取需要向excel中添加的行数,该函数主要是因为sheet中列很少或者6个，
        /// 而数据行数可能很多，该函数把每一行  对应的多列转换为多行显示
        /// </summary>
        public int GetNeedAddRowCount(List<List<string>> lstlstData)
        {
            int newRowCount = 0;
            if (lstlstData.Count > 0)
            {
                // This is a ceiling division of the record count by columnCount, and it gives zero
                // for an empty list. For example, 9 records give 9/4 = 2 with remainder 1, so 3
                // rows, while 8 records give exactly 2.
                if (lstlstData.Count % columnCount == 0)
                {
                    newRowCount = lstlstData.Count / columnCount;
                }
                else
                {
                    newRowCount = lstlstData.Count / columnCount + 1;
                }
            }
            return newRowCount;
        }

        /// <summary>
        /// 获取某一个sheet上所有的数据
        /// </summary>
        /// <param name="lstlstData">从数据库中获取的数据，一条列表中有sheet数的个数</param>
        /// <param name="sheeIndex">当前正在填写的sheet</param>
        /// <returns></returns>
        public List<List<string>> GetSheetData(List<List<string>> lstlstData, int sheeIndex)
        {
            int index = 0;
            // The sheet index doubles as the column read from each record. Sheet 0 takes every
            // record's first value, sheet 1 the second, and so on.
            int columnIndex = sheeIndex;//当前的列，只用于填充一列上的数据
            List<List<string>> lstlstDataNew = new List<List<string>>();
            int needAddRowCount = GetNeedAddRowCount(lstlstData);
            for (int kk = 0; kk < needAddRowCount; kk++)
            {
                List<string> lstData = new List<string>();
                for (int jj = 0; jj < columnCount; jj++)
                {
                    // Record kk*4+jj lands in output row kk. With 10 records, row 2 reads records
                    // 8 and 9 and then stops at the end of the list.
                    index = columnCount * kk + jj;
                    // A record too short for this column ends the whole output row, not just this
                    // cell, so the later records in the same group of four are not read for this
                    // sheet.
                    if (index >= lstlstData.Count || columnIndex >= lstlstData[index].Count)//因为每一行的数据个数不一样，所以判断条件很多
                    {
                        break;
                    }
                    // Empty values are dropped rather than kept as gaps, so the remaining values
                    // shift left within the row.
                    if (!String.IsNullOrEmpty(lstlstData[index][columnIndex]))
                    {
                        lstData.Add(lstlstData[index][columnIndex]);
                    }
                }
                // Rows that collect nothing are omitted, so the result can have fewer rows than
                // GetNeedAddRowCount and later rows move up.
                if (lstData != null && lstData.Count != 0)
                {
                    lstlstDataNew.Add(lstData);
                }
            }
            return lstlstDataNew;
        }

        private string GetAccuracyDemarcateLibTemplateFileName(string filePath)
        {
            var basePath = "ViewControl.Source.Report.";
            // The path's ending is compared case-insensitively with text 1062 from MultiLanguage.
            // A match selects the xlsx template and anything else gets the xls one. The returned
            // string is the resource name passed to Utility.CreateFileFromResource.
            if (filePath.EndsWith(MultiLanguage.GetText(1062), StringComparison.CurrentCultureIgnoreCase))
            {
                return basePath + "YB-DH3820-1.xlsx";
            }
            return basePath + "YB-DH3820-1.xls";
        }

        public bool SaveFile(string filePath, List<List<string>> lstlstData)
        {
            bool bResult = false;
            try
            {
                // The old file is removed first so the template copy starts as a fresh file.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                Utility.CreateFileFromResource(this.GetType(), GetAccuracyDemarcateLibTemplateFileName(filePath), filePath);//读取模版文密
                MSOffice.MSExcel.Open(filePath);//填充数据

                if (lstlstData.Count > 0)
                {
                    int actualSheetCount = 0;//实际需要填充的sheet数
                    // Only the first record's length sets the sheet count. Shorter later records
                    // are handled by the bounds checks in GetSheetData.
                    actualSheetCount = lstlstData[0].Count;//实际读取出来的数据表中纪录的sheet数
                    if (actualSheetCount > maxSheetCount)
                    {
                        actualSheetCount = maxSheetCount;
                    }
                    if (actualSheetCount > 0)
                    {
                        for (int i = 0; i < actualSheetCount; i++)
                        {
                            // SwitchSheet is given i + 1, so data column 0 goes to the sheet
                            // MSExcel numbers 1.
                            MSOffice.MSExcel.SwitchSheet(i + 1);
                            List<List<string>> lstlstDataNew = GetSheetData(lstlstData, i);
                            if (lstlstDataNew != null && lstlstDataNew.Count != 0)
                            {
                                // This is recomputed from the full record list and is never
                                // smaller than lstlstDataNew.Count, so the second loop condition
                                // is what actually bounds m.
                                int newRowCount = GetNeedAddRowCount(lstlstData);
                                for (int m = 0; m < newRowCount && m < lstlstDataNew.Count; m++)
                                {
                                    for (int n = 0; n < columnCount; n++)
                                    {
                                        if (n >= lstlstDataNew[m].Count)
                                        {
                                            break;
                                        }
                                        if (!string.IsNullOrEmpty(lstlstDataNew[m][n]))
                                        {
                                            // Folded row m and position n map to row m + 7 and
                                            // column n + 3 in MSExcel's numbering, so a sheet's
                                            // first value goes to (7, 3).
                                            MSOffice.MSExcel.SetCellValue(m + 7, n + 3, lstlstDataNew[m][n]);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                bResult = true;
            }
            catch
            {
                // Any exception from deleting, copying, opening or writing is swallowed and shows
                // up only as false.
                bResult = false;
            }
            finally
            {
                // Save and Close run even after a caught exception, so whatever was written before
                // the failure is still saved.
                MSOffice.MSExcel.Save(filePath, true);
                MSOffice.MSExcel.Close();
            }
            return bResult;
        }
    }
}
