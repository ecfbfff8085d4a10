/*
 * A WPF user control that hosts an MSFlexGrid table showing one row per channel and one column per
 * sampled value, with two fixed header rows (value time and sample state) and fixed name/unit
 * columns. Callers hand it channels through SetDataSource and then draw with DrawHeader and
 * DrawValues, or grow it with AddColumns. Grid clicks and key presses drive two SelectHelpers, one
 * for rows and one for columns, which call back into the background-colouring methods. Every batch
 * of grid writes runs between LockDraw and StartDraw so the grid repaints once. A progress window
 * on its own thread reports export progress and can set a cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Common;
using Display;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using System.Runtime;

namespace ViewControl
{
    /// <summary>
    /// Base class for the channel value tables; derived tables override SetParam, SetDataSource and
    /// SaveData and reuse the drawing, selection and progress bar code.
    /// </summary>
    public class BaseTable : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised with false after each row click handled by the row selection helper.
        /// </summary>
        public event Action<bool> SelectionChanged;

        /// <summary>
        /// Key code compared against the grid's key-down code; a match is forwarded to listeners as
        /// Keys.Delete.
        /// </summary>
        private const short DeleteCode = 46;
        protected const string m_StrFormat = "{0}\t";

        /// <summary>
        /// Kept from SetParam for derived classes; the base class only stores it.
        /// </summary>
        protected LoadExperimentParam m_LoadParam = null;
        /// <summary>
        /// Chooses the column order in DrawValues: true writes values oldest-first from the left,
        /// false writes them newest-first.
        /// </summary>
        protected bool m_IsAnalysis = false;

        /// <summary>
        /// Row i of the data area shows m_Channels[i], so the list order is the row order.
        /// </summary>
        protected List<BaseChannel> m_Channels;

        protected AxMSFlexGridLib.AxMSFlexGrid DataGrid
        {
            get { return m_MsGrid.DataGrid; }
        }

        protected MsGrid m_MsGrid;

        private SelectHelper m_RowSelectHelper;
        private SelectHelper m_ColSelectHelper;

        public event Action<MouseEventArgs> MsGridMouseDownEvent;
        public event Action<MouseEventArgs> MsGridMouseMoveEvent;
        public event Action<MouseEventArgs> MsGridMouseUpEvent;
        public event Action<KeyEventArgs> MsGridKeyDownEvent;
        /// <summary>
        /// Nesting depth of LockDraw calls not yet matched by StartDraw; redraw comes back only
        /// when it drops to zero.
        /// </summary>
        private int m_LockCount = 0;

        /// <summary>
        /// Set by the progress window's cancel event and cleared by ResetProcessBar.
        /// </summary>
        protected bool m_IsExportCanceled = false;
        private ProcessBarWindow m_pbWin = null;

        /// <summary>
        /// The grid handlers and the selection callbacks are wired here and removed again in
        /// Dispose.
        /// </summary>
        public BaseTable()
        {
            m_MsGrid = new MsGrid();
            m_MsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            DataGrid.MouseMoveEvent += new AxMSFlexGridLib.DMSFlexGridEvents_MouseMoveEventHandler(m_Grid_MouseMoveEvent);
            DataGrid.MouseDownEvent += new AxMSFlexGridLib.DMSFlexGridEvents_MouseDownEventHandler(m_Grid_MouseDownEvent);
            DataGrid.MouseUpEvent += new AxMSFlexGridLib.DMSFlexGridEvents_MouseUpEventHandler(m_Grid_MouseUpEvent);
            DataGrid.KeyDownEvent += new AxMSFlexGridLib.DMSFlexGridEvents_KeyDownEventHandler(m_Grid_KeyDownEvent);
            DataGrid.KeyUpEvent += new AxMSFlexGridLib.DMSFlexGridEvents_KeyUpEventHandler(m_Grid_KeyUpEvent);
            DataGrid.ClickEvent += new EventHandler(m_Grid_ClickEvent);

            m_Channels = new List<BaseChannel>();

            m_RowSelectHelper = new SelectHelper();
            m_RowSelectHelper.SetSelectBackGround += new Action<List<int>, System.Drawing.Color>(SetSelectRowBackGround);
            m_ColSelectHelper = new SelectHelper();
            m_ColSelectHelper.SetSelectBackGround += new Action<List<int>, System.Drawing.Color>(SetSelectColumnBackGround);
        }

        /// <summary>
        /// 加载试验时设置一些参数，比如取数方式和页面显示方式
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="loadParam"></param>
        /// <param name="isAnalysis"></param>
        public virtual void SetParam(IMainController mainController, LoadExperimentParam loadParam, bool isAnalysis)
        {
            m_LoadParam = loadParam;
            m_IsAnalysis = isAnalysis;
            // SetParam must run before row clicks so the row helper has its line limit from the
            // main controller.
            m_RowSelectHelper.MaxLineCount = mainController.GetChatMaxLineCount();
        }

        /// <summary>
        /// Turns each selected grid column into a record offset by subtracting the fixed columns,
        /// so with two fixed columns a selected column 5 gives record 3. It returns an empty list
        /// when there are no channels or the first channel has no values.
        /// </summary>
        public List<long> GetSelectRecordIndex()
        {
            List<long> lstRecord = new List<long>();
            if (m_Channels.Count == 0)
                return lstRecord;

            if (m_Channels[0].SignalValues.Count == 0)
                return lstRecord;

            foreach (int index in m_ColSelectHelper.SelectIndex)
            {
                lstRecord.Add(index - DataGrid.FixedCols);
            }

            return lstRecord;
        }

        /// <summary>
        /// Shrinks the grid to a single data column and blanks every cell in it, header rows
        /// included.
        /// </summary>
        public void ClearColumn()
        {
            LockDraw();
            DataGrid.Cols = DataGrid.FixedCols + 1;
            for (int row = 0; row < DataGrid.Rows; row++)
            {
                DataGrid.set_TextMatrix(row, DataGrid.Cols - 1, "");
            }
            StartDraw();
        }
        public void RefreshRealOrBalanceValue()
        {
            LockDraw();
            RefreshRealOrBalanceValueInternal();
            StartDraw();
        }

        /// <summary>
        /// Only acts when a derived table has added a third fixed column; it writes each channel's
        /// value into column 2 and colours that cell with the value's font colour. Row 2 + i
        /// assumes the two fixed header rows that DrawHeader sets.
        /// </summary>
        protected void RefreshRealOrBalanceValueInternal()
        {
            if (DataGrid.FixedCols <= 2)
                return;
            for (int i = 0; i < m_Channels.Count; i++)
            {
                int row = 2 + i;
                BaseChannel c = m_Channels[i];
                DataGrid.set_TextMatrix(row, 2, c.RealOrBalanceValue.Value);
                // CellBackColor applies to the current cell, so Col and Row must be set before it.
                DataGrid.Col = 2;
                DataGrid.Row = row;
                DataGrid.CellBackColor = c.RealOrBalanceValue.FontColor;
            }
        }

        /// <summary>
        /// Resets the grid to its header: row 0 the value times, row 1 the sample states (as DrawValues
        /// writes them), columns 0 and 1 the name and unit; channels and values are added after these.
        /// </summary>
        protected void DrawHeader()
        {
            DataGrid.Rows = 2;
            DataGrid.Cols = 2;
            DataGrid.FixedRows = 2;
            DataGrid.FixedCols = 2;
            DataGrid.set_TextMatrix(0, 0, ObdeVio.MultiLanguage.GetText(0x9768));
            DataGrid.set_TextMatrix(1, 0, ObdeVio.MultiLanguage.GetText(0x9769));
            DataGrid.set_TextMatrix(0, 1, "");
            DataGrid.set_TextMatrix(1, 1, "");
        }

        /// <summary>
        /// Blanks the first data row, which is the row right after the fixed rows, across every
        /// column.
        /// </summary>
        protected void ClearFirstRow()
        {
            int row = DataGrid.FixedRows;
            for (int col = 0; col < DataGrid.Cols; col++)
            {
                DataGrid.set_TextMatrix(row, col, "");
            }
        }

        /// <summary>
        /// Writes each channel's values into its row; only the first channel fills the time and
        /// state header rows and sets the column widths, so all channels are expected to share the
        /// same sample times.
        /// </summary>
        protected void DrawValues()
        {
            int rowDataStart = DataGrid.FixedRows;
            int columnDataStart = DataGrid.FixedCols;

            for (int i = 0; i < m_Channels.Count; i++)
            {
                BaseChannel channel = m_Channels[i];
                int columnValueCount = channel.SignalValues.Count;
                if (m_IsAnalysis)
                {
                    //方式一：分析页面
                    for (int j = 0; j < columnValueCount; j++)
                    {
                        SignalValue value = channel.SignalValues[j];
                        int column = columnDataStart + j;
                        if (i == 0)
                        {
                            DataGrid.set_TextMatrix(0, column, value.GetValueTime);
                            DataGrid.set_TextMatrix(1, column, value.SampleStatus);
                            DataGrid.set_ColWidth(column, GetStringWidth(new string[] { value.GetValueTime, value.SampleStatus }));
                        }
                        DataGrid.set_TextMatrix(rowDataStart + i, column, value.Value);
                    }
                }
                else
                {
                    //方式二：实时页面
                    int columnOffset = 0;
                    // Walks backwards so the newest value lands in the first data column: with
                    // three values and two fixed columns, value 2 goes to column 2, value 1 to
                    // column 3 and value 0 to column 4.
                    for (int j = columnValueCount - 1; j >= 0; j--)
                    {
                        SignalValue value = channel.SignalValues[j];
                        int column = columnDataStart + columnOffset;
                        if (i == 0)
                        {
                            DataGrid.set_TextMatrix(0, column, value.GetValueTime);
                            DataGrid.set_TextMatrix(1, column, value.SampleStatus);
                            DataGrid.set_ColWidth(column, GetStringWidth(new string[] { value.GetValueTime, value.SampleStatus }));
                        }
                        DataGrid.set_TextMatrix(rowDataStart + i, column, value.Value);
                        ++columnOffset;
                    }
                }
            }

            // Rewriting the cells leaves selected rows and columns without their colour, so it is
            // applied again from the helpers' current selection.
            SetSelectRowBackGroundInternal(m_RowSelectHelper.SelectIndex, SelectHelper.SelectColor);
            SetSelectColumnBackGroundInternal(m_ColSelectHelper.SelectIndex, SelectHelper.SelectColor);
        }

        /// <summary>
        /// Columns are added before DrawValues writes into them, all in one locked redraw.
        /// </summary>
        public void AddColumns(int columnCount)
        {
            LockDraw();
            DataGrid.Cols = DataGrid.Cols + columnCount;
            DrawValues();
            StartDraw();
        }

        /// <summary>
        /// Copies the channel references into the table's own list, so later changes to the
        /// caller's list do not reach the table; nothing is redrawn here.
        /// </summary>
        public virtual void SetDataSource(List<BaseChannel> lstChannel)
        {
            m_Channels.Clear();
            foreach (var channel in lstChannel)
            {
                m_Channels.Add(channel);
            }
        }

        /// <summary>
        /// Each removal builds a new delegate for the same method and instance, which compares
        /// equal to the one added in the constructor and so removes that subscription.
        /// </summary>
        public virtual void Dispose()
        {
            DataGrid.MouseMoveEvent -= new AxMSFlexGridLib.DMSFlexGridEvents_MouseMoveEventHandler(m_Grid_MouseMoveEvent);
            DataGrid.MouseDownEvent -= new AxMSFlexGridLib.DMSFlexGridEvents_MouseDownEventHandler(m_Grid_MouseDownEvent);
            DataGrid.MouseUpEvent -= new AxMSFlexGridLib.DMSFlexGridEvents_MouseUpEventHandler(m_Grid_MouseUpEvent);
            DataGrid.KeyDownEvent -= new AxMSFlexGridLib.DMSFlexGridEvents_KeyDownEventHandler(m_Grid_KeyDownEvent);
            DataGrid.KeyUpEvent -= new AxMSFlexGridLib.DMSFlexGridEvents_KeyUpEventHandler(m_Grid_KeyUpEvent);
            DataGrid.ClickEvent -= new EventHandler(m_Grid_ClickEvent);
            m_MsGrid.Dispose();

            m_RowSelectHelper.SetSelectBackGround -= new Action<List<int>, System.Drawing.Color>(SetSelectRowBackGround);
            m_ColSelectHelper.SetSelectBackGround -= new Action<List<int>, System.Drawing.Color>(SetSelectColumnBackGround);
        }

        /// <summary>
        /// The base table cannot save and returns false; derived tables supply the export.
        /// </summary>
        public virtual bool SaveData(string fileName, long totalPageCount, Func<long, List<BaseChannel>> ReadRecord)
        {
            return false;
        }

        protected static object GetObject(string str)
        {
            object value = str;
            return value;
        }

        /// <summary>
        /// Numeric text becomes a float so a spreadsheet cell holds a number: "3.5" gives 3.5f
        /// while "abc" or an empty string stays a string. Parsing follows the current culture.
        /// </summary>
        protected static object CheckIsFloatAndConvertToObject(string str)
        {
            object value;
            float f;
            if (!string.IsNullOrEmpty(str) && float.TryParse(str, out f))
                value = f;
            else
                value = str;
            return value;
        }

        /// <summary>
        /// Grid row numbers come from the position in the outer list plus one, and skipped null or
        /// empty rows still use up a number: for [a, null, b] the rows are 1 and 3. Columns are
        /// numbered from 1 the same way.
        /// </summary>
        protected static void AddRow(List<List<object>> lstlstData, OpenXmlExcel xmlExcel)
        {
            var lstRow = new ExcelRowsSet();
            for (int i = 0; i < lstlstData.Count; i++)
            {
                var lstValues = lstlstData[i];
                if (lstValues == null || lstValues.Count == 0)
                    continue;
                var excelRow = new ExcelRow();
                for (int j = 0; j < lstValues.Count; j++)
                {
                    AddExcelCell(i + 1, j + 1, lstValues[j], ref excelRow);
                }
                lstRow.Add(excelRow);
            }
            xmlExcel.AddRow(lstRow);
        }

        private static void AddExcelCell(int rowIndex, int columnIndex, object val, ref ExcelRow excelRow)
        {
            var excelCell = new ExcelCell();
            excelCell.X = rowIndex;
            excelCell.Y = columnIndex;
            excelCell.Value = val;
            excelRow.Cells.Add(excelCell);
        }

        protected static string GetDataType(BaseChannel chn)
        {
            string strType = "";
            if (chn is YBHChannel)
            {
                strType = (chn as YBHChannel).DataType;
            }

            return strType;
        }

        /// <summary>
        /// A plain substring test, so any name containing ".txt" anywhere counts as text.
        /// </summary>
        protected static bool IsText(string fileName)
        {
            return fileName.Contains(".txt");
        }
        
        /// <summary>
        /// Returns the widest of the measured strings in grid units, or 0 when none is given.
        /// </summary>
        protected int GetStringWidth(params string[] lst)
        {
            if (lst == null || lst.Length == 0)
                return 0;
            int width = GetStringWidth(lst[0]);
            for (int i = 1; i < lst.Length; i++)
            {
                int w = GetStringWidth(lst[i]);
                if (w > width)
                    width = w;
            }
            return width;
        }

        /// <summary>
        /// Measures the text in the control's font family and size in bold, adds 10 for padding and
        /// converts the result to grid width units.
        /// </summary>
        private int GetStringWidth(string str)
        {
            System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface(FontFamily, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, System.Windows.FontStretches.Normal);
            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(str, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, typeface, FontSize, System.Windows.Media.Brushes.Black);
            double width = formattedText.Width;
            width = width + 10;
            return GetMsFlexGridPlex(width);
        }

        /// <summary>
        /// Scales by 16: a 50 wide string plus 10 padding gives 960.
        /// </summary>
        protected static int GetMsFlexGridPlex(double width)
        {
            return (int)(width * 1.0 * 16);
        }

        /// <summary>
        /// Only grid button code 1 maps to Left; any other code, middle included, is reported as
        /// Right.
        /// </summary>
        private System.Windows.Forms.MouseButtons GetMouseButtons(short button)
        {
            switch (button)
            {
                case 1:
                    return System.Windows.Forms.MouseButtons.Left;
                default:
                    return System.Windows.Forms.MouseButtons.Right;
            }
        }

        /// <summary>
        /// The three mouse handlers repackage the grid's event as a Windows Forms MouseEventArgs
        /// with click count 1 and wheel delta 0 and pass it on.
        /// </summary>
        void m_Grid_MouseMoveEvent(object sender, AxMSFlexGridLib.DMSFlexGridEvents_MouseMoveEvent e)
        {
            MouseEventArgs args = new MouseEventArgs(GetMouseButtons(e.button), 1, e.x, e.y, 0);
            if (MsGridMouseMoveEvent != null)
                MsGridMouseMoveEvent(args);
        }

        void m_Grid_MouseDownEvent(object sender, AxMSFlexGridLib.DMSFlexGridEvents_MouseDownEvent e)
        {
            MouseEventArgs args = new MouseEventArgs(GetMouseButtons(e.button), 1, e.x, e.y, 0);
            if (MsGridMouseDownEvent != null)
                MsGridMouseDownEvent(args);
        }

        void m_Grid_MouseUpEvent(object sender, AxMSFlexGridLib.DMSFlexGridEvents_MouseUpEvent e)
        {
            MouseEventArgs args = new MouseEventArgs(GetMouseButtons(e.button), 1, e.x, e.y, 0);
            if (MsGridMouseUpEvent != null)
                MsGridMouseUpEvent(args);
        }

        void m_Grid_KeyDownEvent(object sender, AxMSFlexGridLib.DMSFlexGridEvents_KeyDownEvent e)
        {
            // The forwarded event always carries Keys.Delete, whatever the grid's shift state.
            if (e.keyCode == DeleteCode)
            {
                // 所有的删除都当作Delete处理
                if (MsGridKeyDownEvent != null)
                    MsGridKeyDownEvent(new KeyEventArgs(Keys.Delete));
            }
            // Both selection helpers get every key code, whether or not it was the delete key.
            m_RowSelectHelper.KeyDown(e.keyCode);
            m_ColSelectHelper.KeyDown(e.keyCode);
        }
        void m_Grid_KeyUpEvent(object sender, AxMSFlexGridLib.DMSFlexGridEvents_KeyUpEvent e)
        {
            m_RowSelectHelper.KeyUp();
            m_ColSelectHelper.KeyUp();
        }

        /// <summary>
        /// RowSel and ColSel identify the clicked cell; one click can reach the row helper, the
        /// column helper, both or neither, and only a row click raises SelectionChanged.
        /// </summary>
        void m_Grid_ClickEvent(object sender, EventArgs e)
        {
            if (m_Channels.Count == 0)
                return;
            int selectRow = DataGrid.RowSel;
            int selectCol = DataGrid.ColSel;
            if (IsDealRow(selectRow, selectCol))
            {
                m_RowSelectHelper.Click(selectRow);
                FireSelectionChanged();
            }
            if (IsDealCol(selectRow, selectCol))
            {
                m_ColSelectHelper.Click(selectCol);
            }
        }

        /// <summary>
        /// A row click counts only in the column right after the first channel's values: with two
        /// fixed columns and five values that is column 7. The row must be a data row and not the
        /// grid's last row.
        /// </summary>
        private bool IsDealRow(int selectRow, int selectCol)
        {
            //修改最后一列判断条件，原来是Cols - 2，会导致试验页面，最后一列无法选中问题
            if (selectCol != DataGrid.FixedCols + m_Channels[0].SignalValues.Count)
                return false;
            int firstRow = DataGrid.FixedRows;
            int lastRow = DataGrid.Rows - 1;
            if (selectRow >= firstRow && selectRow < lastRow)
                return true;
            return false;
        }

        private void SetSelectRowBackGround(List<int> lstRow, System.Drawing.Color color)
        {
            LockDraw();
            SetSelectRowBackGroundInternal(lstRow, color);
            StartDraw();
        }

        /// <summary>
        /// Only non-fixed rows are coloured, and only those listed in lstRow.
        /// </summary>
        private void SetSelectRowBackGroundInternal(List<int> lstRow, System.Drawing.Color color)
        {
            int firstRow = DataGrid.FixedRows;
            int lastRow = DataGrid.Rows;
            for (int i = firstRow; i < lastRow; i++)
            {
                if (lstRow.Contains(i))
                {
                    SetRowBackGround(i, color);
                }
            }
        }

        /// <summary>
        /// Colours fixed columns 0 to FixedCols - 2 of the row; with the two fixed columns of
        /// DrawHeader that is only the name column.
        /// </summary>
        private void SetRowBackGround(int row, System.Drawing.Color color)
        {
            for (int j = 0; j < DataGrid.FixedCols - 1; j++)
            {
                DataGrid.Row = row;
                DataGrid.Col = j;
                DataGrid.CellBackColor = color;
            }
        }

        private void FireSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(false);
        }

        /// <summary>
        /// Row minus 2 maps a grid row back to a channel index, which assumes the two fixed header
        /// rows; indexes beyond the channel list are skipped.
        /// </summary>
        public List<BaseChannel> GetSelectChannels()
        {
            List<BaseChannel> lstChannel = new List<BaseChannel>();
            foreach (int row in m_RowSelectHelper.SelectIndex)
            {
                int index = row - 2;
                if (m_Channels.Count > index)
                    lstChannel.Add(m_Channels[index]);
            }

            return lstChannel;
        }

        /// <summary>
        /// A column click counts only in the row right after the last channel: with two fixed rows
        /// and four channels that is row 6. The column must be a data column and not the grid's
        /// last column.
        /// </summary>
        private bool IsDealCol(int selectRow, int selectCol)
        {
            if (selectRow != DataGrid.FixedRows + m_Channels.Count)
                return false;
            int firstCol = DataGrid.FixedCols;
            int lastCol = DataGrid.Cols - 1;
            if (selectCol >= firstCol && selectCol < lastCol)
                return true;
            return false;
        }

        private void SetSelectColumnBackGround(List<int> lstColumn, System.Drawing.Color color)
        {
            LockDraw();
            SetSelectColumnBackGroundInternal(lstColumn, color);
            StartDraw();
        }

        private void SetSelectColumnBackGroundInternal(List<int> lstColumn, System.Drawing.Color color)
        {
            int firstColumn = DataGrid.FixedCols;
            int lastColumn = DataGrid.Cols;
            for (int i = firstColumn; i < lastColumn; i++)
            {
                if (lstColumn.Contains(i))
                {
                    SetColumnBackGround(i, color);
                }
            }
        }

        /// <summary>
        /// Colours the fixed header cells of the column, rows 0 to FixedRows - 1.
        /// </summary>
        private void SetColumnBackGround(int column, System.Drawing.Color color)
        {
            for (int j = 0; j < DataGrid.FixedRows; j++)
            {
                DataGrid.Row = j;
                DataGrid.Col = column;
                DataGrid.CellBackColor = color;
            }
        }

        /// <summary>
        /// Calls nest: two LockDraw calls need two StartDraw calls before the grid repaints.
        /// </summary>
        protected void LockDraw()
        {
            m_LockCount++;
            DataGrid.Redraw = false;
        }

        protected void StartDraw()
        {
            m_LockCount--;
            if (m_LockCount <= 0)
                DataGrid.Redraw = true;
        }

        #region process bar

        private delegate void ResetEventHandler();
        private delegate void IncreaseEventHandler(int value, string title);
        private delegate void DismissEventHandler();
        private ResetEventHandler onReset = null;
        private DismissEventHandler onDismiss = null;
        private IncreaseEventHandler onIncrease = null;
        /// <summary>
        /// Signalled by the window thread once the delegates below are set; StartProcessBar waits
        /// on it.
        /// </summary>
        private readonly ManualResetEvent m_WindowReady = new ManualResetEvent(false);


        /// <summary>
        /// Runs on the progress thread: creates the window, stores its methods as delegates,
        /// signals readiness, then blocks in ShowDialog until the window closes. The delegates keep
        /// pointing at that window after m_pbWin is cleared.
        /// </summary>
        private void ThreadFunc()
        {
            m_pbWin = new ProcessBarWindow();
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);

            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);
            m_WindowReady.Set();

            m_pbWin.ShowDialog();
            m_pbWin = null;
        }

        private void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }

        protected void StartProcessBar()
        {
            // WPF windows need a single-threaded apartment, and the background flag keeps this
            // thread from holding the process open.
            Thread t = new Thread(new ThreadStart(ThreadFunc));
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            // Reset before the thread starts so a Set left from an earlier run does not let
            // WaitOne return before the new window exists.
            m_WindowReady.Reset();
            t.Start();
            m_WindowReady.WaitOne();

            // The window thread has set onReset before the wait above returns. The 100 ms sleep
            // gives the window time to appear.
            ResetProcessBar();
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Does nothing until StartProcessBar has created a window and set onIncrease.
        /// </summary>
        protected void DisplayProcessBar(int step, string msg)
        {
            if (onIncrease != null)
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(onIncrease, step, msg);
        }

        protected void ResetProcessBar()
        {
            // A fresh run starts uncancelled even when no window exists.
            m_IsExportCanceled = false;
            if (onReset != null)
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(onReset);
        }

        /// <summary>
        /// Waits 55 ms, then runs the window's Dismiss; without an earlier StartProcessBar nothing
        /// happens.
        /// </summary>
        protected void CloseProcessBar()
        {
            if (onDismiss != null)
            {
                System.Threading.Thread.Sleep(55);
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(onDismiss);
            }
        }

        #endregion
    }
}
