/*
 * Wraps Excel COM automation and OLE DB file reading in static methods that share one Excel
 * application, one current workbook and one current worksheet. The usual order is Create, Open or
 * ActiveBook to set book and sheet, then the cell and range setters, then Save or SaveAs, then
 * Close to release the workbook, and Dispose last to quit Excel. The higher-level routines for
 * sensor info, balance factors, parameter sheets, model files and grid exports build on these
 * primitives. Each opens a file, reads or writes at fixed cell positions, and closes in a finally
 * block. Sensor and model files are read through the Jet or ACE OLE DB providers without starting
 * Excel. Because the state is static, any routine that opens or creates a workbook replaces the
 * one that was current before.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

using FenbeVel;

using ObdeVio;
namespace MSOffice
{
    public class MSExcel
    {
        /// <summary>
        /// Single Excel instance reused by every call until Dispose quits it and clears the field.
        /// </summary>
        static Excel._Application app = null;
        /// <summary>
        /// Current workbook and worksheet; every cell method acts on these, so opening or creating
        /// another workbook redirects all later calls.
        /// </summary>
        public static _Workbook book;
        public static _Worksheet sheet;
        /// <summary>
        /// Passed wherever a COM optional argument should take Excel's default.
        /// </summary>
        static object mis = Type.Missing;

        /// <summary>
        /// Jet text driver: the data source is the folder and the table name is the file name;
        /// HDR=YES makes the first line column names.
        /// </summary>
        static string connCSV = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Text;FMT=Delimited;HDR=YES'";
        /// <summary>
        /// ACE driver for workbooks; {1} sets HDR to Yes or No, and IMEX=1 makes columns with mixed
        /// types come back as text.
        /// </summary>
        static string connXlsx = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 12.0 Xml;HDR={1};IMEX=1'";

        #region 启动Excel基础方法
        /// <summary>
        /// Attaches to a running Excel when a process named EXCEL exists, otherwise starts a hidden
        /// instance with alerts off; needCreate forces a fresh instance and drops the reference to
        /// the old one.
        /// </summary>
        static void CreateApp(bool needCreate = false)
        {
            if (app == null)
            {
                var process = Process.GetProcessesByName("EXCEL");
                if (process.Length > 0)
                {
                    app = Marshal.GetActiveObject("Excel.Application") as Excel._Application;
                }
            }
            if (app == null || needCreate)
            {
                app = new Excel.Application();
                app.Visible = false;
                app.DisplayAlerts = false;
            }
        }

        /// <summary>
        /// Adds a workbook and deletes every sheet except the first, going from the last index down
        /// so earlier indices stay valid while sheets are removed.
        /// </summary>
        public static void Create(bool needCreate = false)
        {
            CreateApp(needCreate);
            book = app.Workbooks.Add(Missing.Value);
            sheet = book.Worksheets[1];
            for (int i = book.Worksheets.Count; i > 1; i--)
            {
                ((Excel._Worksheet)book.Worksheets[i]).Delete();
            }
        }

        public static void DelSheet(int index)
        {
            ((Excel._Worksheet)book.Worksheets[index]).Delete();
        }

        /// <summary>
        /// Returns false without touching Excel when the file is missing; otherwise the opened
        /// workbook and its first sheet become current.
        /// </summary>
        public static bool Open(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            CreateApp();
            book = app.Workbooks.Open(file);
            sheet = book.Worksheets[1];

            return true;
        }

        /// <summary>
        /// An index past the sheet count is ignored and the current sheet stays.
        /// </summary>
        public static void SwitchSheet(int sheetIndex)
        {
            if (book.Worksheets.Count >= sheetIndex)
                sheet = book.Worksheets[sheetIndex];
        }

        /// <summary>
        /// A .csv name is written with Excel's CSV format; any other name gets row 1 bolded and
        /// centred over columnCount columns and goes through Save, which picks xlsx or the legacy
        /// format by extension.
        /// </summary>
        private static void SaveAs(string fileName, int columnCount)
        {
            if (fileName.EndsWith(".csv", StringComparison.CurrentCultureIgnoreCase))
            {
                book.SaveAs(fileName, XlFileFormat.xlCSV, 
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlNoChange,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            else
            {
                SetHeader(1, columnCount);
                Save(fileName);
            }
        }

        /// <summary>
        /// Autofits the sheet being left, then inserts the new sheet after it and makes it current.
        /// A default name is localized text plus the sheet count minus one, so the suffix is 2 when
        /// the workbook then holds 3 sheets.
        /// </summary>
        public static void AddSheet(String name = null)
        {
            sheet.Cells.Columns.AutoFit();
            sheet = book.Worksheets.Add(mis, sheet, Missing.Value, Missing.Value);
            if (name == null)
                sheet.Name = string.Format("{0}{1}", MultiLanguage.GetText(4069), book.Worksheets.Count - 1);
            else
                sheet.Name = name;
        }

        public static void ChangeSheetName(string name)
        {
            sheet.Name = name;
        }

        /// <summary>
        /// The counts come from UsedRange, which starts at the first used cell and not necessarily
        /// at A1.
        /// </summary>
        public static void GetUsedRange(ref int usedRows, ref int usedColumns)
        {
            usedRows = sheet.UsedRange.Rows.Count;
            usedColumns = sheet.UsedRange.Columns.Count;
        }

        /// <summary>
        /// 设置单元格的值
        /// </summary>
        public static void SetCellValue(int row, int column, object value)
        {
            sheet.Cells[row, column] = value;
        }

        /// <summary>
        /// 设置单元格背景颜色
        /// </summary>
        public static void SetCellColor(int row, int column, Color color)
        {
            // ToOle turns the .NET colour into the OLE colour value that Interior.Color expects.
            sheet.Cells[row, column].Interior.Color = ColorTranslator.ToOle(color);
        }

        /// <summary>
        /// 设置单元格字体颜色
        /// </summary>
        public static void SetCellFontColor(int row, int column, int Index)
        {
            // Index is a position in the workbook's colour palette, not an RGB value.
            sheet.Cells[row, column].Font.ColorIndex = Index;
        }

        /// <summary>
        /// 设置合并单元格字体大小和字体名字
        /// </summary>
        public static void SetMergeFontSize(int row, int column, int column2, object valueSize, object valueName)
        {
            // Covers one row from column to column2; the cells are not merged here.
            Excel.Range range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row, column2]];
            range.Font.Size = valueSize;
            range.Font.Name = valueName;
        }

        /// <summary>
        /// 设置合并单元格的值
        /// </summary>
        public static void SetMergeCellValue(String column, int row, object value)
        {
            // Builds an A1-style address, so "B" and 3 give "B3"; the value goes to that address
            // with no merging.
            sheet.Range[column + row, Missing.Value].Value = value;
        }

        public static void SetMergeCellValue(int row, int column,int column2, Object value)
        {
            // Merges the cells from column to column2 on one row, centres them and writes the
            // value into the merged block.
            Excel.Range range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row, column2]];
            range.MergeCells = true;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.Value = value;
        }

        /// <summary>
        /// 设置公式
        /// </summary>
        public static void SetFunction(int row, int column, string function)
        {
            Excel.Range range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row, column]];
            range.Formula = function;
        }

        /// <summary>
        /// 设置条件公式
        /// </summary>
        public static void SetConditionFunction(int row, int column, string formatRules)
        {
            Excel.Range range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row, column]];
            // Adds an expression-type conditional format; the cell turns red whenever formatRules
            // evaluates to true.
            var formatConditions = range.FormatConditions.Add(XlFormatConditionType.xlExpression, Type.Missing, formatRules);
            formatConditions.Interior.Color = ColorTranslator.ToOle(Color.Red);
        }

        /// <summary>
        /// 设置合并行的值
        /// </summary>
        public static void SetMergeRowValue(int row1, int row2, int column, Object value)
        {
            // Merges one column from row1 down to row2 and places the value in the merged cell.
            Excel.Range range = sheet.Range[sheet.Cells[row1, column], sheet.Cells[row2, column]];
            range.MergeCells = true;
            range.Value = value;
        }
        /// <summary>
        /// 设置合并单元格区域内的值
        /// </summary>
        public static void SetRangeValue(int row, int column, int rowCount, int columnCount, Object value)
        {
            // The area is rowCount by columnCount starting at (row, column); for (2, 3, 2, 4) that
            // is C2:F3, merged into one cell holding the value.
            Excel.Range range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row + rowCount - 1, column + columnCount - 1]];
            range.MergeCells = true;
            range.Value = value;
        }

        public static void SetCellValidation(int row, int column, String value, bool isReadOnly = true)
        {
            // Adds list validation whose entries come from value, a comma-separated list.
            sheet.Cells[row, column].Validation.Add(XlDVType.xlValidateList, mis, mis, value, mis);
            // When not read-only, the error alert and input message are switched off, so values
            // outside the list can also be typed.
            if (!isReadOnly)
            {
                sheet.Cells[row, column].Validation.ShowError = false;
                sheet.Cells[row, column].Validation.ShowInput = false;
            }
        }

        public static void SetColNumberFormatLocal(int column)
        {
            // "@" is Excel's Text number format, so later entries keep their literal text.
            sheet.Columns[column, Missing.Value].NumberFormatLocal = "@";
        }

        public static void SetRowNumberFormatLocal(int row)
        {
            sheet.Rows[row, Missing.Value].NumberFormatLocal = "@";
        }
        public static string GetCellValue(int row, int column)
        {
            try
            {
                // Value2 gives the raw cell value, so dates arrive as serial numbers; both an
                // empty cell and any exception give "".
                var value = sheet.Cells[row, column].Value2;
                if (value == null) return "";
                return value.ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 在合并单元格范围内设置结果(速度更快)
        /// </summary>
        public static void SetRangeValue(int row, int column, int rowCount, int columnCount, Object[,] data, bool isAutoFit = true)
        {
            // Writes the whole array in one COM call instead of one call per cell; data should be
            // rowCount by columnCount, and the area runs as in the merging overload but stays
            // unmerged.
            Excel.Range range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row + rowCount - 1, column + columnCount - 1]];
            range.Value2 = data;
            if (isAutoFit)
            {
                range.Cells.Columns.AutoFit();
            }
        }

        public static string[,] GetRangeValue(int row, int column, int rowCount, int columnCount)
        {
            // Reads the block in one call and copies it into a zero-based string array; empty
            // cells become "".
            string[,] array = new string[rowCount, columnCount];
            int minColumn = column;
            int maxColumn = column + columnCount - 1;
            int minRow = row;
            int maxRow = row + rowCount - 1;

            object minColumnIndex = sheet.Cells[minRow, minColumn];
            object maxColumnIndex = sheet.Cells[maxRow, maxColumn];

            // The range is taken between two absolute cells; its Value2 array is one-based, so
            // data[i + 1, j + 1] matches array[i, j].
            Excel.Range fRange = sheet.UsedRange.Cells.get_Range(minColumnIndex, maxColumnIndex);
            object[,] data = fRange.Value2;

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    var value = data[i + 1, j + 1];
                    if (value == null)
                    {
                        array[i, j] = "";
                    }
                    else
                    {
                        array[i, j] = value.ToString();
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// 给单元格画细实线边框
        /// </summary>
        public static void SetBorder(int row, int column)
        {
            SetMergeBorder(row, column, row, column);
        }

        /// <summary>
        /// 给(row1,column1)到(row2,column2)的区域画细实线边框(含内部线)
        /// </summary>
        public static void SetMergeBorder(int row1, int column1, int row2, int column2)
        {
            Excel.Range range = sheet.Range[sheet.Cells[row1, column1], sheet.Cells[row2, column2]];
            // Setting LineStyle on Borders draws the outline and the inner grid lines of the whole
            // area.
            range.Borders.LineStyle = XlLineStyle.xlContinuous;
        }

        public static void SetHeader(int row, int column)
        {
            // Always starts at column 1, so column is the last column of the header row.
            Excel.Range range = sheet.Range[sheet.Cells[row, 1], sheet.Cells[row, column]];
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.Font.Bold = true;
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="rowIndex">从第几行开始删除</param>
        /// <param name="count">删除几行</param>
        public static void DeleteRows(int rowIndex, int count)
        {
            // Each delete pulls the following rows up, so the same row index is fetched and
            // deleted count times; any exception ends the loop silently.
            try
            {
                var range = sheet.Rows[rowIndex, mis];
                for (int i = 0; i < count; i++)
                {
                    range.Delete(XlDirection.xlDown);
                    range = sheet.Rows[rowIndex, mis];
                }
            }
            catch
            {

            }
        }

        public static void Txt2Excel(int row)
        {
            // Pastes the clipboard content with its top-left corner at column A of the given row.
            sheet.Paste(sheet.Range["A" + row], Missing.Value);
        }

        public static void Format()
        {
            sheet.Cells.Columns.AutoFit();
            sheet.Cells.Columns.HorizontalAlignment = XlHAlign.xlHAlignCenter;
        }

        /// <summary>
        /// Autofits the current sheet only; a .xlsx name is saved as Open XML and any other name in
        /// the legacy workbook format.
        /// </summary>
        public static void Save(string fileName, bool isAutoFit = true)
        {
            if (isAutoFit)
            {
                sheet.Cells.Columns.AutoFit();
            }
            if (fileName.EndsWith(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                book.SaveAs(fileName, XlFileFormat.xlOpenXMLWorkbook,
    Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlNoChange,
    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            else
            {
                book.SaveAs(fileName, XlFileFormat.xlWorkbookNormal,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlNoChange,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
        }

        // 插入图片
        private static void InsertPicture(string filePath, float picleft, float pictop, float width, float height)
        {
            // The picture is embedded in the workbook rather than linked to the file.
            sheet.Shapes.AddPicture(filePath, MsoTriState.msoFalse, MsoTriState.msoTrue,
                picleft, pictop, width, height);
        }
        // 插入图片
        public static void InsertPicture(String imagePath,
            int row1, int col1, int row2, int col2)
        {
            // A missing path returns quietly. Otherwise the picture is placed at the top-left of
            // the first cell and stretched to the size of the range spanned by both corner cells.
            if (string.IsNullOrEmpty(imagePath)
                || !File.Exists(imagePath)) return;
            Excel.Range pLeft, pRight;
            pLeft = sheet.Cells[row1, col1];
            pRight = sheet.Cells[row2, col2];
            Excel.Range range = sheet.get_Range(pLeft, pRight);
            float height = (float)range.Height;
            float width = (float)range.Width;
            float picleft = (float)pLeft.Left;
            float pictop = (float)pLeft.Top;
            InsertPicture(imagePath, picleft, pictop, width, height);
        }

        // 插入图片
        public static void InsertPicture(object cell, string filePath)
        {
            // Selects the cell so that Pictures.Insert places the image at the selection at its
            // own size.
            Excel.Range range = sheet.get_Range(cell, cell);
            range.Select();
            Excel.Pictures pictures = (Excel.Pictures)sheet.Pictures(mis);
            pictures.Insert(filePath, mis);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void Close()
        {
            // Releases the sheet and closes and releases the workbook, but leaves the Excel
            // application running for reuse.
            if (sheet != null)
            {
                Marshal.FinalReleaseComObject(sheet);
                sheet = null;
            }
            if (book != null)
            {
                book.Close();
                Marshal.FinalReleaseComObject(book);
                book = null;
            }
        }
        /// <summary>
        /// 释放后台进程
        /// </summary>
        public static void Dispose()
        {
            // Quits Excel, passes its window handle to Util.KillExcel, then releases the COM
            // object so the next call starts or attaches again.
            if (app != null)
            {
                app.Quit();
                Util.KillExcel(new IntPtr(app.Hwnd));
                Marshal.FinalReleaseComObject(app);
                app = null;
            }
        }
        #endregion
        /// <summary>
        /// 获取传感器信息
        /// </summary>
        public static List<SensorInfo> GetSensorInfo(string filePath, ref StrList resultNames, ref List<List<XY>> resultPoints)
        {
            var result = new List<SensorInfo>();
            try
            {
                // The file name is localized text inside filePath; a missing file returns an empty
                // list and leaves both ref arguments unchanged.
                var fileName = Path.Combine(filePath, MultiLanguage.GetText(16206));
                var conn = "";
                var sheetDataPath = "";
                if (fileName == null || !File.Exists(fileName))
                {
                    return result;
                }
                // A .csv file is queried through the text driver by file name, and any other file
                // through ACE on its first sheet, Sheet1$.
                if (fileName.EndsWith(".csv", StringComparison.CurrentCultureIgnoreCase))
                {
                    conn = string.Format(connCSV, Path.GetDirectoryName(fileName));
                    sheetDataPath = Path.GetFileName(fileName);
                }
                else
                {
                    conn = string.Format(connXlsx, fileName, "Yes");
                    sheetDataPath = "Sheet1$";
                }
                using (OleDbConnection connection = new OleDbConnection(conn))
                {
                    connection.Open();
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = string.Format("select * from [{0}]", sheetDataPath);
                        using (var dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                var column = new SensorInfo();
                                // The columns are read by position, and there must be at least
                                // eleven. A first column that cannot be converted to an Int32
                                // throws, and the catch then returns an empty list.
                                column.ID = dr[0] == System.DBNull.Value ? 0 : Convert.ToInt32(dr[0]);
                                column.SurveyPoint = dr[1] == System.DBNull.Value ? "" : dr[1].ToString();
                                column.SignalName = dr[2] == System.DBNull.Value ? "" : dr[2].ToString();
                                column.X = dr[3] == System.DBNull.Value ? "" : dr[3].ToString();
                                column.Y = dr[4] == System.DBNull.Value ? "" : dr[4].ToString();
                                column.Z = dr[5] == System.DBNull.Value ? "" : dr[5].ToString();
                                column.SensorID = dr[6] == System.DBNull.Value ? "" : dr[6].ToString();
                                column.Rand = dr[7] == System.DBNull.Value ? "" : dr[7].ToString();
                                column.Sensitivity = dr[8] == System.DBNull.Value ? "" : dr[8].ToString();
                                column.Description = dr[9] == System.DBNull.Value ? "" : dr[9].ToString();
                                column.LineType = dr[10] == System.DBNull.Value ? "" : dr[10].ToString();
                                result.Add(column);
                            }
                        }
                    }
                }

                // Collects the distinct trimmed non-empty LineType values in order of first
                // appearance; they become resultNames.
                var names = result.Where(F => F.LineType.Trim() != "").Select(F => F.LineType.Trim()).Distinct();
                resultNames = new StrList();
                resultNames.AddRange(names);
                names = null;

                // One point list per name is built in the same order as resultNames, so
                // resultPoints[k] belongs to resultNames[k].
                if (resultNames != null && resultNames.Count > 0)
                {
                    resultPoints = new List<List<XY>>();
                    foreach (var name in resultNames)
                    {
                        int i = 1;
                        // The match compares the stored LineType exactly with the trimmed name. ID
                        // counts 1, 2, 3 within each list because i restarts per name. X is the
                        // sensor ID and Y is the parsed X coordinate.
                        var points = result.Where(F => F.LineType == name)
                            .Select(F => new XY()
                            {
                                ID = i++,
                                X = F.ID,
                                Y = F.X.ToFloat(),
                            }).ToList();
                        resultPoints.Add(points);
                    }
                }
            }
            catch
            {
                // Any failure gives an empty list, while values already assigned to the ref
                // arguments stay assigned.
                result = new List<SensorInfo>();
            }
            return result;
        }

        /// <summary>
        /// 保存传感器信息
        /// </summary>
        public static bool SetSensorInfo(string[] data, string filePath = null)
        {
            try
            {
                String fileName = "";
                // Without filePath the localized file name is used as a relative path.
                if (filePath == null)
                {
                    fileName = MultiLanguage.GetText(16206);
                }
                else
                {
                    fileName = Path.Combine(filePath, MultiLanguage.GetText(16206));
                }
                if (!Open(fileName))
                {
                    return false;
                }

                int row = 0, column = 0;
                // Each line is comma-separated and its first field is an integer row key. All
                // fields are written from column 1 into Excel row key + 1, so "3,a,b" fills A4:C4
                // with 3, a and b.
                for (row = 0; row < data.Length; row++)
                {
                    var temp = data[row].Split(',');
                    for (column = 0; column < temp.Length; column++)
                    {
                        SetCellValue(1 + temp[0].ToInt(), column + 1, temp[column]);
                    }
                }
                // Saves in place and returns true; the finally block closes the workbook on every
                // path, including after an early false.
                book.Save();
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Write Sensor Info Data into File Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                return false;
            }
            finally
            {
                Close();
            }
        }
        /// <summary>
        /// 平衡因子
        /// </summary>
        public static bool SetBalanceFactor(string[] data, string filePath = null)
        {
            try
            {
                String fileName = "";
                if (filePath == null)
                {
                    fileName = MultiLanguage.GetText(16205);
                }
                else
                {
                    fileName = Path.Combine(filePath, MultiLanguage.GetText(16205));
                }
                if (!Open(fileName))
                {
                    return false;
                }
                int row = 0, column = 0;
                for (row = 0; row < data.Length; row++)
                {
                    var temp = data[row].Split(',');
                    // Starting at field 1 leaves the key out of the sheet; for "2,x,y" the values
                    // x and y land in B3 and C3.
                    for (column = 1; column < temp.Length; column++)
                    {
                        SetCellValue(1 + temp[0].ToInt(), column + 1, temp[column]);
                    }
                }
                book.Save();
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Write Balance Factor Data into File Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                return false;
            }
            finally
            {
                Close();
            }
        }
        /// <summary>
        /// 计算参数
        /// </summary>
        public static bool GetParamData(ref int[] balanceIDs, ref StrList referNames, ref List<List<XY>> referPoints,
            ref float[,] balanceFactors, string filePath)
        {
            try
            {
                var path = Path.Combine(filePath, MultiLanguage.GetText(16204));
                if (!Open(path))
                {
                    return false;
                }
                string str = "";
                string str1 = "";
                int row, column;
                int total = 0;
                // Cell A1 holds how many reference curves follow. Curve k uses column pair 2k-1
                // and 2k: row 2 gives its point count and name, and points start in row 4 with X
                // on the left and Y on the right.
                int referCount = int.Parse(sheet.Cells[1, 1].Value2.ToString());
                referPoints = new List<List<XY>>(referCount);
                referNames = new StrList();
                for (column = 1; column <= referCount; column++)
                {
                    referNames.Add(sheet.Cells[2, 2 * column].Value2.ToString());
                    total = int.Parse(sheet.Cells[2, 2 * column - 1].Value2.ToString());
                    var points = new List<XY>();
                    for (row = 0; row < total; row++)
                    {
                        str = sheet.Cells[4 + row, 2 * column - 1].Value2.ToString();
                        str1 = sheet.Cells[4 + row, 2 * column].Value2.ToString();
                        points.Add(new XY() { ID = row + 1, X = str.ToFloat(), Y = str1.ToFloat() });
                    }
                    referPoints.Add(points);
                }
                // Closes the first workbook before Open makes the balance factor file current; a
                // missing second file still returns false after the reference data was filled.
                book.Close();

                path = Path.Combine(filePath, MultiLanguage.GetText(16205));
                if (!Open(path))
                {
                    return false;
                }
                // Rows 1-6 of the balance file give six factor rows. Excel columns B-H fill
                // indices 0-6, and index 7 receives the row number 0-5, because row equals 7 once
                // the inner loop ends.
                balanceFactors = new float[6, 8];
                for (column = 0; column < 6; column++)
                {
                    for (row = 0; row < 7; row++)
                    {
                        str = sheet.Cells[column + 1, row + 2].Value2.ToString();
                        balanceFactors[column, row] = str.ToFloat();
                    }
                    balanceFactors[column, row] = column;
                }
                balanceIDs = new int[6];
                // Each ID is read again from column H of rows 1-6, the same cells that fill index
                // 6 of the factors.
                for (row = 0; row < balanceIDs.Length; row++)
                {
                    str = sheet.Cells[1 + row, 8].Value2.ToString();
                    balanceIDs[row] = str.ToInt();
                }
                return true;
            }
            catch
            {
                // Any unreadable cell, such as an empty Value2 or a bad number, makes the whole
                // call return false.
                return false;
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// 507测量/507标定结果导出
        /// </summary>
        public static void FDTPExport507(string fileName, StrList resultNames, List<String[]> data)
        {
            try
            {
                // flag is true when a new workbook had to be created, which decides between SaveAs
                // and a plain Save at the end.
                var flag = ActiveBook(fileName);
                var columnIdx = 1;
                var rowIdx = 3;
                // The localized text is split on commas; its first two parts label the two
                // sub-columns under each result name.
                var tips = MultiLanguage.GetText(16006).Split(',');
                // Each result name gets two columns: row 1 holds the merged name, row 2 the
                // labels, and rows from 3 the second and third fields of matching data entries,
                // converted to double.
                foreach (var rn in resultNames)
                {
                    SetMergeCellValue(1, columnIdx, columnIdx+1, rn);
                    SetCellValue(2, columnIdx, tips[0]);
                    SetCellValue(2, columnIdx + 1, tips[1]);
                    SetColNumberFormatLocal(columnIdx);
                    SetColNumberFormatLocal(columnIdx + 1);
                    rowIdx = 3;
                    var columnData = data.FindAll(F=> F[0] == rn);
                    foreach(var columnValue in columnData)
                    {
                        SetCellValue(rowIdx, columnIdx, columnValue[1].ToDouble());
                        SetCellValue(rowIdx++, columnIdx + 1, columnValue[2].ToDouble());
                    }
                    columnIdx += 2;
                }
                // With two names columnIdx ends at 5, so the header formatting covers row 2
                // columns 1 to 6.
                SetHeader(2, columnIdx+1);
                tips = null;

                if (flag)
                {
                    SaveAs(fileName, columnIdx + 1);
                }
                else
                {
                    book.Save();
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Save Data from DataGrid (507) Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
            }
            finally
            {
                // Closes with save on every path, and the workbook is not released here.
                book.Close(XlSaveAction.xlSaveChanges);
            }
        }

        private static String[] val = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        /// <summary>
        /// 获取EXCLE序号
        /// </summary>
        public static void GetExcleNum(int column, out string excleNum)
        {
            // Builds column letters in base 26 without a zero digit. 28 gives l = 1, s = 2 and
            // "AB"; 52 gives "AZ"; above 702, l exceeds 26, so l is converted recursively and the
            // last letter appended, giving "AAA" for 703.
            if (column > 26)
            {
                int l = (column - 1) / 26;
                int s = (column - 1) % 26 + 1;
                if (l > 26)
                {
                    GetExcleNum(l, out excleNum);
                    excleNum += val[s - 1];
                }
                else
                {
                    excleNum = val[l - 1] + val[s - 1];
                }
            }
            else
            {
                excleNum = val[column - 1];
            }
        }

        private static bool ActiveBook(string fileName)
        {
            var needCreateNew = true;
            CreateApp();
            // Reuses a workbook already open in Excel when its FullName equals fileName exactly,
            // making its first sheet current.
            for (int i = 1; i <= app.Workbooks.Count; i++)
            {
                if (app.Workbooks[i].FullName == fileName)
                {
                    book = app.Workbooks[i];
                    sheet = book.Sheets[1];
                    needCreateNew = false;
                }
            }
            // Otherwise any existing file is deleted and a blank single-sheet workbook is created.
            // The returned true tells the caller to SaveAs, since that workbook has no path yet.
            if (needCreateNew)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                Create();
            }
            return needCreateNew;
        }

        /// <summary>
        /// 数据导出
        /// </summary>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        /// <param name="strikes">需要删除标记的数据行(行号)</param>
        public static void DataGridExport(string fileName, int rowCount, int columnCount, object[,] data, int[] strikes)
        {
            try
            {
                var flag = ActiveBook(fileName);
                // The whole grid is written from A1 in one call.
                SetRangeValue(1, 1, rowCount, columnCount, data);
                // Each strike value is a zero-based data row; value k strikes through Excel row k
                // + 1 across columns 1 to columnCount.
                for (int i = 0; i < strikes.Length; i++)
                {
                    sheet.Range[sheet.Cells[strikes[i] + 1, 1], sheet.Cells[strikes[i] + 1, columnCount]].Font.Strikethrough = true;
                }

                if (flag)
                {
                    SaveAs(fileName, columnCount);
                }
                else
                {
                    book.Save();
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Save Data from DataGrid Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
            }
            finally
            {
                book.Close(XlSaveAction.xlSaveChanges);
            }
        }

        /// <summary>
        /// 读取模型文件
        /// </summary>
        public static StrList GetModelData(string fileName)
        {
            var result = new StrList();
            try
            {
                // HDR=No makes the first sheet row data too, so every row including any title
                // lines is returned.
                using (OleDbConnection connection = new OleDbConnection(string.Format(connXlsx, fileName, "No")))
                {
                    connection.Open();//打开数据连接
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "select * from [Sheet1$]";
                        using (var dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Joins the first four columns with spaces under the invariant
                                // culture, so decimals always use a dot whatever the machine's
                                // locale.
                                result.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3}",
                                    dr.GetValue(0), dr.GetValue(1), dr.GetValue(2), dr.GetValue(3)));
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                result = new StrList();
                Utility.WriteLog(string.Format("Get Model Data Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// 保存模型文件
        /// </summary>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        public static void SetModelData(string fileName, string header, int rowCount, int columnCount, object[,] data)
        {
            try
            {
                Create();
                //表头
                string[] temp = header.Split('\t');
                Excel.Range range = sheet.Range[sheet.Cells[1, 1], sheet.Cells[1, columnCount]];
                range.MergeCells = true;
                range.Value = temp[0].Trim();
                range = sheet.Range[sheet.Cells[2, 1], sheet.Cells[2, columnCount]];
                range.MergeCells = true;
                range.Value = temp[1].Trim();
                temp = null;
                
                // Data starts at row 3, whose first row is then bolded and centred as the column
                // header.
                SetRangeValue(3, 1, rowCount, columnCount, data);

                SetHeader(3, columnCount);
                // Saved as Open XML whatever extension fileName has.
                sheet.SaveAs(fileName, XlFileFormat.xlOpenXMLWorkbook, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Set Model Data Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// 显示打开的文件提示
        /// </summary>
        public static void ShowOpenFileTip(List<String> lstOpenFile)
        {
            if (lstOpenFile == null || lstOpenFile.Count == 0)
                return;

            WpfUtil.WinMsgBox(String.Join("\r\n", lstOpenFile.ToArray()) + MultiLanguage.GetText(18100), DHMsgBoxIcon.Error);
        }

        /// <summary>
        /// 获取打开的文件
        /// </summary>
        public static List<string> GetOpenFiles(string[] lstFileName)
        {
            var lstOpenFile = new List<String>();
            if (lstFileName != null && lstFileName.Length > 0)
            {
                foreach (var fileName in lstFileName)
                {
                    if (IsOpen(fileName))
                    {
                        lstOpenFile.Add(fileName);
                    }
                }
            }
            return lstOpenFile;
        }

        /// <summary>
        /// 判断文件是否打开
        /// </summary>
        public static bool IsOpen(string fileName)
        {
            // A missing file counts as not open.
            if (!File.Exists(fileName))
                return false;

            bool bIsOpen = false;
            FileStream fs = null;
            try
            {
                // Any failure to open the file for read and write, whatever its cause, is reported
                // as open.
                fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
            }
            catch
            {
                bIsOpen = true;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

            return bIsOpen;
        }

        /// <summary>
        /// Same attach-or-start logic as CreateApp. A failure is logged and Dispose runs, and the
        /// finally block starts a new hidden instance whenever app is still null.
        /// </summary>
        private static void CreateAppOnly()
        {
            try
            {
                if (app == null)
                {
                    var process = Process.GetProcessesByName("EXCEL");
                    if (process.Length > 0)
                    {
                        app = Marshal.GetActiveObject("Excel.Application") as Excel._Application;
                    }
                }
                if (app == null)
                {
                    app = new Excel.Application();
                    app.Visible = false;
                    app.DisplayAlerts = false;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                Dispose();
            }
            finally
            {
                if (app == null)
                {
                    app = new Excel.Application();
                    app.Visible = false;
                    app.DisplayAlerts = false;
                }
            }
        }

        /// <summary>
        /// 从Excel中某个区域复制到另一个Excel到某个区域
        /// </summary>
        public static void CopyExcel(string sourceFileName, string templateName, string desFileName,
            int sourceStartRowIdx, int sourceEndRowIdx, int sourceStartColumnIdx, int soureEndColumnIdx,
            int desStartRowIdx, int desEndRowIdx, int desStartColumnIdx, int desEndColumnIdx)
        {
            Workbook sourceWorkbook = null;
            Workbook desWorkbook = null;
            try
            {
                CreateAppOnly();

                // Both workbooks open in the shared instance without becoming the current book or
                // sheet.
                sourceWorkbook = app.Workbooks.Open(sourceFileName);
                desWorkbook = app.Workbooks.Open(templateName);

                Worksheet sourceWorksheet = sourceWorkbook.Worksheets[1];
                Worksheet desWorksheet = desWorkbook.Worksheets[1];
                Excel.Range sourceCpyRange = sourceWorksheet.get_Range(sourceWorksheet.Cells[sourceStartRowIdx, sourceStartColumnIdx],
                    sourceWorksheet.Cells[sourceEndRowIdx, soureEndColumnIdx]);
                Excel.Range desPasteRange = desWorksheet.get_Range(desWorksheet.Cells[desStartRowIdx, desStartColumnIdx],
                    desWorksheet.Cells[desEndRowIdx, desEndColumnIdx]);
                // Copy goes through the clipboard, and PasteSpecial with xlPasteAll carries
                // values, formulas and formats into the template range.
                sourceCpyRange.Copy();
                desPasteRange.PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Type.Missing, Type.Missing);

                // The result is saved under desFileName, deleting any existing file first, so the
                // template file itself is not overwritten.
                if (File.Exists(desFileName))
                {
                    File.Delete(desFileName);
                }

                desWorkbook.SaveAs(desFileName);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                //清除Excle对象
                if (sourceWorkbook != null)
                {
                    // Both workbooks are closed and released even after an error, while the Excel
                    // instance stays running.
                    sourceWorkbook.Close();
                    Marshal.FinalReleaseComObject(sourceWorkbook);
                    sourceWorkbook = null;
                }

                if (desWorkbook != null)
                {
                    desWorkbook.Close();
                    Marshal.FinalReleaseComObject(desWorkbook);
                    desWorkbook = null;
                }
            }
        }

        /// <summary>
        /// 设置列的宽度
        /// </summary>
        public static void SetColWidth(int col1, float width)
        {
            // ColumnWidth is measured in character widths, not points or pixels.
            sheet.Columns[col1, Missing.Value].ColumnWidth = width;
        }

        /// <summary>
        /// 设置列的自动换行
        /// </summary>
        public static void SetWrap(int col1)
        {
            sheet.Columns[col1, Missing.Value].WrapText = true;
        }

        /// <summary>
        /// 从Excle加载配置信息
        /// </summary>
        public static Dictionary<string, MeasureParam> LoadParamFromExcel(string fileName)
        {
            Dictionary<string, MeasureParam> measureParams = new Dictionary<string, MeasureParam>();
            try
            {
                if (!Open(fileName))
                {
                    return measureParams;
                }

                // Each worksheet becomes current in turn and is read into a MeasureParam keyed by
                // sheet name, which Excel keeps unique within a workbook.
                for (int i = 1; i <= book.Sheets.Count; i++)
                {
                    sheet = book.Worksheets[i];
                    measureParams.Add(sheet.Name, GetParamExcel());
                }
                return measureParams;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("LoadParamFromExcel Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                // On error a new Excel instance and blank workbook are created before null is
                // returned; the finally block then closes that workbook.
                Create(true);
                return null;
            }
            finally
            {
                Close();
            }
        }

        static MeasureParam GetParamExcel()
        {
            MeasureParam param = new MeasureParam();

            param.Name = sheet.Name;
            //通道名
            int column = 0, row = 0;
            List<ChnName> chnNames = new List<ChnName>();
            // Row 1 supplies one channel name per used column and every later used row supplies
            // values; a used range of 5 rows and 3 columns gives 3 names and 4 rows of 3 values.
            int rows = sheet.UsedRange.Rows.Count;
            int columns = sheet.UsedRange.Columns.Count;
            for (column = 1; column <= columns; column++)
            {
                chnNames.Add(new ChnName() { Name = GetCellValue(1, column) });
            }
            param.ChnNames = chnNames;

            int rowCount = rows - 1;
            int columnCount = columns;
            string[,] data = GetRangeValue(2, 1, rowCount, columnCount);
            List<List<ChnValue>> chnValues = new List<List<ChnValue>>();
            for (row = 0; row < rowCount; row++)
            {
                List<ChnValue> valueList = new List<ChnValue>();
                for (column = 0; column < columnCount; column++)
                {
                    valueList.Add(new ChnValue() { Value = data[row, column] });
                }
                chnValues.Add(valueList);
            }
            param.ChnValues = chnValues;
            return param;
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        public static bool SaveParamToExcel(string fileName, Dictionary<int, MeasureParam> measureParams, bool bSaveSelectValue)
        {
            try
            {
                // Starts from a workbook with one sheet; each entry fills the current sheet and
                // then inserts an empty sheet after it.
                Create();

                foreach (var param in measureParams.Values)
                {
                    SetParamExcel(param, bSaveSelectValue);
                    sheet = book.Worksheets.Add(mis, sheet, Missing.Value, Missing.Value);
                }
                // Removes the trailing empty sheet left by the last iteration, then returns to the
                // first sheet so Save autofits that one.
                book.Worksheets[book.Worksheets.Count].Delete();
                sheet = book.Worksheets[1];

                Save(fileName);
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("SaveParamToExcel Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                // After an error a fresh Excel instance and workbook replace the current ones, and
                // false is returned.
                Create(true);
                return false;
            }
            finally
            {
                Close();
            }
        }

        static void SetParamExcel(MeasureParam measureParam, bool bSaveSelectValue)
        {
            sheet.Name = measureParam.Name;
            // Columns A to C get the text format before any values are written.
            SetColNumberFormatLocal(1);
            SetColNumberFormatLocal(2);
            SetColNumberFormatLocal(3);
            int chnValueIndex = 0;
            int column = 1;
            foreach (var name in measureParam.ChnNames)
            {
                SetCellValue(1, column++, name.Name);
            }
            // The array is sized rows by channel names, with column - 1 being the name count once
            // the header loop ends.
            Object[,] data = new object[measureParam.ChnValues.Count, column - 1];
            foreach (var valueList in measureParam.ChnValues)
            {
                column = 0;
                foreach (var value in valueList)
                {
                    data[chnValueIndex, column++] = value.Value;
                    // When option lists are saved, each value with options gets list validation at
                    // Excel row index + 2; column has already been incremented, so it is the
                    // one-based column of that value.
                    if (bSaveSelectValue && value.Options != null && value.Options.Count > 0)
                    {
                        SetCellValidation(chnValueIndex + 2, column, string.Join(",", value.Options.ToArray()));
                    }
                }
                chnValueIndex++;
            }
            // The width passed is the value count of the last row, which is also the column count
            // used for the header.
            SetRangeValue(2, 1, chnValueIndex, column, data);
            data = null;

            SetHeader(1, column);
        }
    }
}
