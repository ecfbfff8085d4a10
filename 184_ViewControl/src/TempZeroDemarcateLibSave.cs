/*
 * Exports zero-drift calibration library records into a copy of an embedded Excel template, one
 * record per row. SaveFile deletes any existing file and writes the xls or xlsx template resource
 * chosen by the path's ending. It opens the file through MSOffice.MSExcel, writes each record's
 * fields across its row, and then saves and closes the file in finally.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// 存储零漂标定库记录
    /// </summary>
    class TempZeroDemarcateLibSave
    {
        /// <summary>
        /// SaveFile takes the column count from the first record and caps it at this value, so
        /// fields past the eighth are never written.
        /// </summary>
        static int needDadaColumnCount = 8;//需要填充数据的最多列数，对应填充数据列表的列数

        private string GetTempZeroDemarcateLibTemplateFileName(string filePath)
        {
            var basePath = "ViewControl.Source.Report.";
            // A path ending in text 1062 from MultiLanguage, compared case-insensitively, selects
            // the xlsx template. Any other path gets the xls one.
            if (filePath.EndsWith(MultiLanguage.GetText(1062), StringComparison.CurrentCultureIgnoreCase))
            {
                return basePath +  "LP-DH3820-1.xlsx";
            }
            return basePath + "LP-DH3820-1.xls";
        }

        /// <summary>
        /// 导出零漂标定库记录
        /// </summary>
        /// <param name="lstlstdata">需要导出的列表内容，外层列表代表一条记录，内存列表代表该记录的各个字段</param>
        /// <returns></returns>
        public bool SaveFile(string filePath, List<List<string>> lstlstData)
        {
            bool bResult = false;
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                Utility.CreateFileFromResource(this.GetType(), GetTempZeroDemarcateLibTemplateFileName(filePath), filePath);//读取模版文密
                MSOffice.MSExcel.Open(filePath);//填充数据
                if (lstlstData.Count > 0)
                {
                    int columeCount = 0;
                    // Only the first record sets the column count. A shorter later record stops at
                    // its own length through the check below.
                    columeCount = lstlstData[0].Count;
                    if (columeCount > needDadaColumnCount)
                    {
                        columeCount = needDadaColumnCount;
                    }
                    if (columeCount > 0)
                    {
                        for (int m = 0; m < lstlstData.Count; m++)
                        {
                            for (int n = 0; n < columeCount; n++)
                            {
                                if (n >= lstlstData[m].Count)
                                {
                                    break;
                                }
                                // Empty fields are skipped but keep their position, leaving a
                                // blank cell rather than shifting the next field left.
                                if (!string.IsNullOrEmpty(lstlstData[m][n]))
                                {
                                    // Field n of record m goes to row m + 5, column n + 2 in
                                    // MSExcel's numbering, so the first field of the first record
                                    // lands at (5, 2).
                                    MSOffice.MSExcel.SetCellValue(m + 5, n + 2, lstlstData[m][n]);
                                }
                            }
                        }
                    }
                }
                bResult = true;
            }
            catch
            {
                // Any exception is swallowed and reported only as false.
                bResult = false;
            }
            finally
            {
                // Save and Close still run after a caught exception, so the file keeps whatever
                // was written before the failure.
                MSOffice.MSExcel.Save(filePath, true);
                MSOffice.MSExcel.Close();
            }
            return bResult;
        }
    }
}
