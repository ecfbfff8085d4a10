using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace MSOffice
{
    /// <summary>
    /// One workbook written to one file through Excel. Unlike MSExcel it keeps its own Excel instance,
    /// book and sheet. Excel is started on the first call, so a machine without Excel reports the
    /// failure from that call; Save writes the book to the file given to the constructor.
    /// </summary>
    public class ExcelFile : IDisposable
    {
        string m_FileName;
        Excel._Application m_App;
        _Workbook m_Book;
        _Worksheet m_Sheet;

        public ExcelFile(string fileName)
        {
            m_FileName = fileName;
        }

        _Worksheet Sheet
        {
            get
            {
                if (m_Sheet == null)
                {
                    m_App = new Excel.Application();
                    m_App.Visible = false;
                    m_App.DisplayAlerts = false;
                    m_Book = File.Exists(m_FileName) ? m_App.Workbooks.Open(m_FileName) : m_App.Workbooks.Add(Missing.Value);
                    m_Sheet = m_Book.Worksheets[1];
                }
                return m_Sheet;
            }
        }

        /// <summary>
        /// 重命名工作表
        /// </summary>
        public void SetSheetName(string oldName, string newName)
        {
            _Worksheet sheet = Sheet.Name == oldName ? Sheet : m_Book.Worksheets[oldName];
            sheet.Name = newName;
        }

        /// <summary>
        /// 合并单元格，如 Merge("A1", "K1")
        /// </summary>
        public void Merge(string cell1, string cell2)
        {
            Sheet.get_Range(cell1, cell2).MergeCells = true;
        }

        public void SetValue(int row, int column, object value)
        {
            Sheet.Cells[row, column] = value;
        }

        public void SetFontSize(int row, int column, int size, bool bold)
        {
            Sheet.Cells[row, column].Font.Size = size;
            Sheet.Cells[row, column].Font.Bold = bold;
        }

        public void SetRowHeight(int row, double height)
        {
            Sheet.Cells[row, 1].RowHeight = height;
        }

        public void SetBackColor(int row, int column, Color color)
        {
            Sheet.Cells[row, column].Interior.Color = ColorTranslator.ToOle(color);
        }

        /// <summary>
        /// 给 cell1 到 cell2 的区域画上细实线边框
        /// </summary>
        public void SetBorderColor(string cell1, string cell2)
        {
            Sheet.get_Range(cell1, cell2).Borders.LineStyle = XlLineStyle.xlContinuous;
        }

        public void Save()
        {
            Sheet.Columns.AutoFit();
            m_Book.SaveAs(m_FileName, m_FileName.EndsWith(".xlsx", StringComparison.CurrentCultureIgnoreCase)
                ? XlFileFormat.xlOpenXMLWorkbook : XlFileFormat.xlWorkbookNormal,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlNoChange,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
        }

        /// <summary>
        /// 关闭工作簿并退出 Excel；Excel 未启动时什么也不做
        /// </summary>
        public void Close()
        {
            if (m_Book != null)
            {
                m_Book.Close(false);
                Marshal.FinalReleaseComObject(m_Book);
                m_Book = null;
                m_Sheet = null;
            }
            if (m_App != null)
            {
                m_App.Quit();
                Marshal.FinalReleaseComObject(m_App);
                m_App = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
