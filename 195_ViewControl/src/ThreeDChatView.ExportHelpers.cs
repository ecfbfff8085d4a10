/*
 * Handles this chart view's mouse-button overrides, restyling and data export, and provides small
 * static helpers that each cast an object argument to one concrete type and read, set or call a
 * single member. SaveText and SaveExcel take the same path for each chart in controls:
 * GetExportData supplies a column header list, a row key list and a row-by-column value table, and
 * GetFilePath picks an unused file name in the target folder. Each chart is written to its own
 * file. Each export returns true only if at least one chart's file was written without an
 * exception.
 */
using System;
using System.Collections.Generic;
using Display;
using ObdeVio;
using Algorithm;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media;
using DHMedia;
using System.Drawing;
using System.IO;


namespace ViewControl
{
    internal partial class ThreeDChatView : Chat
    {
        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        /// <param name="point">鼠标左键抬起位置</param>
        /// <param name="pWnd"></param>
        /// <returns>若处理返回true</returns>
        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            // Returns false, so the left-button release is reported as not handled by this view;
            // the right-button overrides below do the same.
            return false;
        }
        /// <summary>
        /// 右键按下事件
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>

        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 右键抬起事件
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }//<remarks>IView接口方法--无任何操作</remarks>
        /// <summary>
        /// 重置界面样式
        /// </summary>
        public override void ReSetStyleParam()
        {
            // The base reset runs first, and both steps below read m_CurrentStyle. The parent's
            // background changes only when m_Parent is a ThreeDControl, but every chart is
            // restyled either way.
            base.ReSetStyleParam();
            ThreeDControl p = m_Parent as ThreeDControl;
            if (null != p)
            {
                p.SetBackGround(FenbeVel.ElriTix.GetColorBrush(m_CurrentStyle.ClrChartPanel));
            }
            controls.ForEach(F => { F.SetStyle(m_CurrentStyle); });//<remarks>UserDefined成员--所有图形根据m_CurrentStyle重置</remarks>
        }
        /// <summary>
        /// 根据文件名和图形数据源生成文件路径
        /// </summary>
        /// <param name="fileFolder">文件夹名</param>
        /// <param name="threeDChat">图像</param>
        /// <param name="fileSuffix">后缀</param>
        /// <returns>文件路径</returns>
        private string GetFilePath(string fileFolder, ThreeDChat threeDChat, string fileSuffix)
        {
            // The base name is the chart's RunSerialNumber only when ChatSignal is set; a blank or
            // whitespace name falls back to localized text 2484.
            string str = "";
            if (threeDChat.ChatSignal != null)
                str = threeDChat.RunSerialNumber;
            else
                str = "";
            if (string.IsNullOrWhiteSpace(str))
                str = MultiLanguage.GetText(2484);
            // This finds the first free name by probing. If "ABC.txt" exists it tries "ABC_1.txt",
            // then "ABC_2.txt", and returns the first path that does not exist, so an existing
            // file is never chosen.
            int index = 1;
            string FilePath = Path.Combine(fileFolder, str + fileSuffix);
            while (File.Exists(FilePath))
            {
                FilePath = Path.Combine(fileFolder, str + "_" + index.ToString() + fileSuffix);
                index++;
            }
            return FilePath;
        }
        /// <summary>
        /// 保存图像数据为txt格式
        /// </summary>
        /// <param name="fileFolder">文件夹</param>
        /// <returns>保存是否成功</returns>
        public bool SaveText(string fileFolder)
        {
            // Stays false when controls is empty or when every chart's write throws; it becomes
            // true after the first chart is written completely.
            bool bFirst = false;
            // The time flag picks which localized unit text (2486 or 2487) is appended to every
            // header value, in both the text and the Excel export.
            int unitTextId = time ? 2486 : 2487;
            foreach (ThreeDChat F in controls)//<remarks>UserDefined成员--获取数据原文</remarks>
            {
                List<float> list1;
                List<List<float>> list2;
                List<float> list3;
                // list1 holds the column headers, list3 the row keys, and list2[i][j] the value
                // for row i and column j. list2 needs at least list3.Count rows, each with at
                // least list1.Count values. Otherwise the loops throw, the exception is swallowed,
                // and the file keeps whatever was already written.
                F.GetExportData(out list1, out list2, out list3, true);
                // The writer is created outside the try, so a failure to open the file leaves
                // SaveText with an exception instead of moving on to the next chart. The path is
                // new, so overwrite mode simply creates the file.
                StreamWriter sw = new StreamWriter(GetFilePath(fileFolder, F, ".txt"), false);
                try
                {
                    // Cells are separated by two tabs. For list1 = {10, 20} the header line is the
                    // 2485 label, then "10" and "20", each followed by the unit text.
                    sw.Write("{0}\t\t", MultiLanguage.GetText(2485));
                    for (int i = 0; i < list1.Count; i++)
                    {
                        sw.Write("{0}{1}\t\t", list1[i], MultiLanguage.GetText(unitTextId));
                    }
                    sw.WriteLine();
                    for (int i = 0; i < list3.Count; i++)
                    {
                        sw.Write("{0}\t\t", list3[i]);
                        for (int j = 0; j < list1.Count; j++)
                        {
                            sw.Write("{0}\t\t", list2[i][j]);
                        }
                        sw.WriteLine();
                    }
                    // Reached only if every row was written, so a chart that fails partway does
                    // not count as a success.
                    if (!bFirst) bFirst = true;
                }
                catch { }
                finally
                {
                    // Closing in finally releases the file handle even after a swallowed
                    // exception, before the next chart's file is opened.
                    if (null != sw)
                    {
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            return bFirst;
        }
        /// <summary>
        /// 保存图像数据为excel格式
        /// </summary>
        /// <param name="fileFolder">文件夹</param>
        /// <returns>保存是否成功</returns>
        public bool SaveExcel(string fileFolder)
        {
            bool bFirst = false;
            int unitTextId = time ? 2486 : 2487;
            foreach (ThreeDChat F in controls)//<remarks>UserDefined成员--获取数据原文</remarks>
            {
                List<float> list1;
                List<List<float>> list2;
                List<float> list3;
                F.GetExportData(out list1, out list2, out list3, true);
                // A new workbook object is made for each chart, so each chart gets its own .xlsx
                // file.
                OfficeReport.Excel.OpenXmlExcel excel = new OfficeReport.Excel.OpenXmlExcel();
                try
                {
                    excel.CreateExcel(GetFilePath(fileFolder, F, ".xlsx"), 1);
                    excel.SetSheetIndex(1, null);
                    OfficeReport.Excel.Writers.ExcelRowsSet rowsSet = new OfficeReport.Excel.Writers.ExcelRowsSet();
                    OfficeReport.Excel.Writers.ExcelRow row = new OfficeReport.Excel.Writers.ExcelRow();
                    // Cell coordinates start at 1. The label goes in row 1, column 1, and the
                    // headers in columns 2 onward. Row key list3[0] lands in row 2, column 1, and
                    // list2[0][0] in row 2, column 2.
                    AddExcelCell(1, 1, string.Format("{0}", MultiLanguage.GetText(2485)), ref row);
                    for (int i = 0; i < list1.Count; i++)
                        AddExcelCell(1, i + 2, string.Format("{0}{1}", list1[i], MultiLanguage.GetText(unitTextId)), ref row);
                    rowsSet.Add(row);
                    for (int i = 0; i < list3.Count; i++)
                    {
                        // A fresh row object is made for each data row. Reusing the header row
                        // would merge all cells into one row entry.
                        row = new OfficeReport.Excel.Writers.ExcelRow();
                        AddExcelCell(i + 2, 1, list3[i], ref row);
                        for (int j = 0; j < list1.Count; j++)
                            AddExcelCell(i + 2, j + 2, list2[i][j], ref row);
                        rowsSet.Add(row);
                    }
                    // All rows are collected first and handed to the workbook in a single call.
                    excel.AddRow(rowsSet);
                    if (!bFirst) bFirst = true;
                }
                catch { }
                finally
                {
                    // Close runs even when creating or filling the workbook threw.
                    excel.Close();
                }
            }
            return bFirst;
        }
        /// <summary>
        /// 增加excel数据表格
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <param name="columnIndex">列索引</param>
        /// <param name="val">数据</param>
        /// <param name="excelRow">excel行</param>
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref OfficeReport.Excel.Writers.ExcelRow excelRow)
        {
            // X holds the row and Y the column, both starting at 1 as set by SaveExcel.
            OfficeReport.Excel.Writers.ExcelCell excelCell = new OfficeReport.Excel.Writers.ExcelCell();
            excelCell.X = rowIndex;
            excelCell.Y = columnIndex;
            excelCell.Value = val;
            excelRow.Cells.Add(excelCell);
        }
        private bool IsOrderSignal(Signal signal)
        {
            // A null signal returns false before GetSignalType is called. Only type codes 184 and
            // 39 give true.
            if (null == signal) return false;
            bool result = false;
            if (signal.GetSignalType() == 184 || signal.GetSignalType() == 39)//<remarks>UserDefined成员-波形投影图和矩阵图</remarks>
                result = true;
            return result;
        }
        /// <summary>
        /// Gives true for every signal type except 110. ChatSignal must be non-null, or the call
        /// throws.
        /// </summary>
        private static bool IsNonPolarChat(ThreeDChat F) => (F.ChatSignal.GetSignalType() != 110);
        private static Signal SelectChatSignal(ThreeDChat F) => F.ChatSignal;
        private void DeleteSignalController(Signal F) => DeleteController(F);
        /// <summary>
        /// Despite the name, the value returned is the current chart's MaxXCount.
        /// </summary>
        private static int GetCurrentChartIndex(ThreeDChat F) => F.CurrentChart.MaxXCount;
        /// <summary>
        /// 设置最大行数并重置图形数据
        /// </summary>
        /// <param name="F">图像</param>
        private void ApplyMaxLineCount(ThreeDChat F)
        {
            // The view-wide maxLineCount is assigned before both resets, so the chart data and the
            // current chart are reset with the new count already in place.
            F.LineCount = maxLineCount;
            F.ResetChatData(true);
            F.CurrentChart.Reset();
        }
        /// <summary>
        /// Changes only the file name on avi; nothing is opened or written here.
        /// </summary>
        private void SetAviFrame(string A) => avi.FileName = A;
        /// <summary>
        /// The helpers from here on take object parameters and cast them directly. A wrong type
        /// throws InvalidCastException, and a null target throws NullReferenceException when its
        /// member is used.
        /// </summary>
        internal static object GetAssicateSignal(object b)
        {
            return ((Signal)b).AssicateSignal;
        }
        internal static void InvalidateControl(object b)
        {
            ((System.Windows.Forms.Control)b).Invalidate();
        }
        internal static object GetWpfContent(object b)
        {
            return ((WpfControl)b).Content;
        }
        internal static object GetDispatcher(object b)
        {
            // Returns the Dispatcher that owns the WPF object, which callers can use to reach that
            // object's thread.
            return ((System.Windows.Threading.DispatcherObject)b).Dispatcher;
        }
        internal static object GetCurrentApplication()
        {
            // Application.Current is null when no WPF Application has been created in the process.
            return System.Windows.Application.Current;
        }
        internal static int GetChatCount(object b)
        {
            // The argument must be exactly a List<ThreeDChat>; another collection type fails the
            // cast.
            return ((List<ThreeDChat>)b).Count;
        }
        internal static object GetCurrentChartObject(object b)
        {
            return ((ThreeDChat)b).CurrentChart;
        }
        internal static void SetRunSerialNumber(object b, object e)
        {
            ((ThreeDChat)b).RunSerialNumber = (string)e;
        }
        internal static object GetChatSignalObject(object b)
        {
            return ((ThreeDChat)b).ChatSignal;
        }
        internal static void SetOverlap(object b, int value)
        {
            ((ThreeDChat)b).Overlap = value;
        }
        internal static void SetLineCount(object b, int value)
        {
            ((ThreeDChat)b).LineCount = value;
        }
        internal static void SetXDotLen(object b, int value)
        {
            ((ThreeDChat)b).XDotLen = value;
        }
        internal static void SetYDotLen(object b, int value)
        {
            ((ThreeDChat)b).YDotLen = value;
        }
        internal static void SetZDotLen(object b, int value)
        {
            ((ThreeDChat)b).ZDotLen = value;
        }
        internal static void SetLinear(object b, AXIS_Y_TYPE value)
        {
            ((ThreeDChat)b).Linear = value;
        }
        internal static void SetRainbow(object b, int value)
        {
            ((ThreeDChat)b).Rainbow = value;
        }
        internal static void SetTime(object b, int value)
        {
            ((ThreeDChat)b).Time = value;
        }
        internal static void SetSlicing(object b, bool value)
        {
            ((ThreeDChat)b).Slicing = value;
        }
        internal static void SetAutoZAxis(object b, bool value)
        {
            ((ThreeDChat)b).IsAutoZAxis = value;
        }
        internal static void SetInputZ(object b, bool value)
        {
            ((ThreeDChat)b).IsInputZ = value;
        }
        internal static void SetXSelectIndex(object b, int value)
        {
            ((ThreeDChat)b).XSelectIndex = value;
        }
        internal static void SetYSelectIndex(object b, int value)
        {
            ((ThreeDChat)b).YSelectIndex = value;
        }
        internal static void SetManualMinX(object b, float value)
        {
            ((ThreeDChat)b).ManualMinX = value;
        }
        internal static void SetManualMinZ(object b, float value)
        {
            ((ThreeDChat)b).ManualMinZ = value;
        }
        internal static void SetManualMaxX(object b, float value)
        {
            ((ThreeDChat)b).ManualMaxX = value;
        }
        internal static void SetManualMaxZ(object b, float value)
        {
            ((ThreeDChat)b).ManualMaxZ = value;
        }
        internal static void SetManualMinY(object b, float value)
        {
            ((ThreeDChat)b).ManualMinY = value;
        }
        internal static void SetManualMaxY(object b, float value)
        {
            ((ThreeDChat)b).ManualMaxY = value;
        }
        internal static void SetChatStyle(object b, object e)
        {
            ((ThreeDChat)b).SetStyle((StyleParamter)e);
        }
        internal static double GetSignalMaxCoordValue(object b)
        {
            return ((Signal)b).GetMaxCoordValue();
        }
        internal static double GetSignalMinCoordValue(object b)
        {
            return ((Signal)b).GetMinCoordValue();
        }
        internal static void SetChatDesigner(object b, bool bDesign)
        {
            ((ThreeDChat)b).SetDesigner(bDesign);
        }
        internal static void FireControlKeyDown(object b, object e)
        {
            ((ThreeDControl)b).FireKeyDownEvent((KeyEventArgs)e);
        }
        internal static void FireControlMouseUp(object b, object e)
        {
            ((ThreeDControl)b).FireMouseUpEvent((MouseEventArgs)e);
        }
        internal static void FireControlMouseMove(object b, object e)
        {
            ((ThreeDControl)b).FireMouseMoveEvent((MouseEventArgs)e);
        }
        internal static void RefreshControlParamPanel(object b)
        {
            ((ThreeDControl)b).RefreshParamPanel();
        }
        internal static object GetControlCurrentPanel(object b)
        {
            return ((ThreeDControl)b).GetCurrentPanel();
        }
        internal static int AddChild(object b, object e)
        {
            // Returns the index at which the WPF collection placed the new child.
            return ((UIElementCollection)b).Add((System.Windows.UIElement)e);
        }
        internal static object GetPanelChildren(object b)
        {
            // Returns the live Children collection, which is the type that AddChild, RemoveChild
            // and GetChildCount cast to.
            return ((System.Windows.Controls.Panel)b).Children;
        }
        internal static object Get3DUserControl(object b)
        {
            // Gets the user control exposed through the I3DView interface.
            return ((BRARENIA.I3DView)b).GetUserControl();
        }
        internal static void RemoveChild(object b, object e)
        {
            ((UIElementCollection)b).Remove((System.Windows.UIElement)e);
        }
        internal static int GetChildCount(object b)
        {
            return ((UIElementCollection)b).Count;
        }
        internal static void SetGridRows(object b, int e)
        {
            ((System.Windows.Controls.Primitives.UniformGrid)b).Rows = e;
        }
        internal static void DisposeChat(object b)
        {
            ((ThreeDChat)b).Dispose();
        }
    }
}
