using System;
using System.IO;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace DHIWD
{
    /// <summary>
    /// 用Excel读取一个工作簿的第一页；每个对象有自己的Excel实例，可在多个线程中各读一个文件
    /// </summary>
    public class ExcelHelp : IDisposable
    {
        private Excel._Application app;
        private Excel._Workbook book;
        private Excel._Worksheet sheet;

        /// <summary>
        /// 打开文件并定位到第一页；文件不存在或Excel无法启动时返回false
        /// </summary>
        public bool Open(string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            try
            {
                app = new Excel.Application();
                app.Visible = false;
                app.DisplayAlerts = false;
                book = app.Workbooks.Open(fileName);
                sheet = book.Worksheets[1];
                return true;
            }
            catch (COMException)
            {
                Dispose();
                return false;
            }
        }

        /// <summary>
        /// 已用区域的行数与列数
        /// </summary>
        public void GetUsedRange(ref int usedRows, ref int usedColumns)
        {
            usedRows = sheet.UsedRange.Rows.Count;
            usedColumns = sheet.UsedRange.Columns.Count;
        }

        /// <summary>
        /// 读取从(row, column)起rowCount行columnCount列的文本，空单元格为""
        /// </summary>
        public string[,] GetRangeValue(int row, int column, int rowCount, int columnCount)
        {
            string[,] array = new string[rowCount, columnCount];
            Excel.Range range = sheet.get_Range(sheet.Cells[row, column], sheet.Cells[row + rowCount - 1, column + columnCount - 1]);
            object value = range.Value2;
            // 单个单元格的Value2不是数组
            object[,] data = value as object[,] ?? new object[,] { { value } };
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    object cell = data[i + data.GetLowerBound(0), j + data.GetLowerBound(1)];
                    array[i, j] = cell == null ? "" : cell.ToString();
                }
            }
            return array;
        }

        /// <summary>
        /// 关闭工作簿并退出Excel
        /// </summary>
        public void Dispose()
        {
            if (book != null)
            {
                book.Close(false);
                Marshal.FinalReleaseComObject(book);
            }
            if (app != null)
            {
                app.Quit();
                Marshal.FinalReleaseComObject(app);
            }
            sheet = null;
            book = null;
            app = null;
        }
    }
}
