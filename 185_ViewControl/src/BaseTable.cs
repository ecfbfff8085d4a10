/*
 * Hosts an ActiveX MSFlexGrid inside a WPF user control and holds the table behaviour shared by
 * its subclasses: grid mouse events and the Delete key are re-raised as Windows Forms event args,
 * and redraw is suspended through a nesting counter while cells are rewritten. SetParam has to run
 * before any drawing, because it supplies the StaticStatusParam, the first data column, the page
 * view and the static column cap that DrawSampleStatusColumn and ChangeBaseValue read. In analysis
 * mode a click on row 2 toggles a base-value column. That column is stored as a position in the
 * shared StaticStatusParam and is shown by painting rows 2 onward. Export helpers split reads into
 * chunks and run a progress window on its own STA thread, which hands delegates back once the
 * window exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using AxMSFlexGridLib;
using DisplayCommon;

namespace ViewControl
{
    public class BaseTable : System.Windows.Controls.UserControl
    {
        protected const string StrFormat = "{0},\t";
        /// <summary>
        /// GetInfo divides this budget among the channels being read, so more channels give fewer
        /// samples per channel in each read.
        /// </summary>
        protected const int DataCountEachTime = 1024 * 1024; //每次导入通道后读取的数据总量(采样值个数)
        protected StaticStatusParam m_StaticStatusParam;
        protected bool m_IsAnalysis = false;

        /// <summary>
        /// Static, so every table instance shares one cap. Each SetParam call overwrites it from
        /// m_MaxBuffCount, and DrawSampleStatusColumn uses it to limit how many value columns are
        /// shown.
        /// </summary>
        public static int MaxColumnCount;
        /// <summary>
        /// 通道信息的首行：第0、1行为时间与样本状态表头(DrawSampleStatusColumn)，同TimeTable与YBHTable的 i + 2
        /// </summary>
        public const int BaseInfoStart = 2;
        public List<BaseChannel> ShowChannels;
        /// <summary>
        /// Grid column currently painted as the base value, or -1 when no column is painted.
        /// ResetSelectCell checks it before repainting the column to the normal colour.
        /// </summary>
        public int BaseValueCol = -1;
        /// <summary>
        /// First grid column that holds a sample value. SetParam sets it to 2 in analysis mode and
        /// 3 otherwise; 3 is the default until then.
        /// </summary>
        public int StartColIdx = 3;
        public int ReadTimes;      //读取的总次数
        public int PerEachTime;    //每次读取的数量

        public event Action<int> SelecLineChanged;
        public BaseChannel SelectChannel { get; set; }
        public PageSelectView PageSelectView { get; set; }

        #region MsGrid鼠标事件

        public event Action<MouseEventArgs> MsGridMouseDownEvent;
        public event Action<MouseEventArgs> MsGridMouseMoveEvent;
        public event Action<MouseEventArgs> MsGridMouseUpEvent;
        public event Action<KeyEventArgs> MsGridKeyDownEvent;

        protected AxMSFlexGrid DataGrid
        {
            get { return m_Grid; }
            set { m_Grid = value; }
        }

        private AxMSFlexGrid m_Grid = new AxMSFlexGrid();

        /// <summary>
        /// Button code 1 maps to Left and every other code maps to Right, so a middle-button event
        /// is also reported as Right.
        /// </summary>
        private MouseButtons GetMouseButtons(short button)
        {
            return (button == 1 ? MouseButtons.Left : MouseButtons.Right);
        }

        void m_Grid_MouseMoveEvent(object sender, DMSFlexGridEvents_MouseMoveEvent e)
        {
            // The click count is fixed at 1 and the wheel delta at 0, because the grid event
            // carries neither.
            MouseEventArgs args = new MouseEventArgs(GetMouseButtons(e.button), 1, e.x, e.y, 0);
            if (MsGridMouseMoveEvent != null)
            {
                MsGridMouseMoveEvent(args);
            }
        }

        void m_Grid_MouseDownEvent(object sender, DMSFlexGridEvents_MouseDownEvent e)
        {
            MouseEventArgs args = new MouseEventArgs(GetMouseButtons(e.button), 1, e.x, e.y, 0);
            if (MsGridMouseDownEvent != null)
            {
                MsGridMouseDownEvent(args);
            }
        }

        void m_Grid_MouseUpEvent(object sender, DMSFlexGridEvents_MouseUpEvent e)
        {
            MouseEventArgs args = new MouseEventArgs(GetMouseButtons(e.button), 1, e.x, e.y, 0);
            if (MsGridMouseUpEvent != null)
            {
                MsGridMouseUpEvent(args);
            }
        }

        void m_Grid_KeyDownEvent(object sender, DMSFlexGridEvents_KeyDownEvent e)
        {
			// Only key code 46 is forwarded, as Keys.Delete. Every other key pressed in the grid
			// raises nothing.
			if(e.keyCode == 46 && MsGridKeyDownEvent != null)
			{
				MsGridKeyDownEvent(new KeyEventArgs(Keys.Delete));
			}
        }
        #endregion

        public BaseTable()
        {
            // 窗体控件初始化
            ShowChannels = new List<BaseChannel>();

            // The handlers are attached once per instance here and detached in Dispose.
            m_Grid.MouseMoveEvent += m_Grid_MouseMoveEvent;
            m_Grid.MouseDownEvent += m_Grid_MouseDownEvent;
            m_Grid.MouseUpEvent += m_Grid_MouseUpEvent;
            m_Grid.KeyDownEvent += m_Grid_KeyDownEvent;
        }

        public virtual void Init()
        {
            DataGrid.BeginInit();
            this.DataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataGrid.Location = new System.Drawing.Point(0, 0);
            this.DataGrid.Name = "m_Grid";
            this.DataGrid.Size = new System.Drawing.Size(728, 112);
            this.DataGrid.TabIndex = 0;
            this.DataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        protected int m_FixedCount = 0;

        /// <summary>
        /// Calls nest: every FixedDraw must be paired with an UnFixedDraw. Redraw resumes only when
        /// the counter falls back to zero or below.
        /// </summary>
        public void FixedDraw()
        {
            m_FixedCount++;
            DataGrid.Redraw = false;
        }

        /// <summary>
        /// For example, RedrawAllDataGrid raises the count to 1 and DrawSampleStatusColumn raises
        /// it to 2. Its own UnFixedDraw brings the count back to 1, so redraw stays off until the
        /// outer call reaches 0.
        /// </summary>
        public void UnFixedDraw()
        {
            m_FixedCount--;
            if (m_FixedCount <= 0)
            {
                DataGrid.Redraw = true;
            }
        }

        /// <summary>
        /// Scrolls by exactly one row per wheel event, and does so only while the grid has focus.
        /// The top row is clamped between FixedRows and Rows - 1. For example, with FixedRows 2 and
        /// TopRow 2, a positive delta gives 1, which is clamped back to 2.
        /// </summary>
        public void CustomMouseWheel(object sender, MouseEventArgs e)
        {
            if (!DataGrid.Focused)
            {
                return;
            }
            int grdTopIdx = DataGrid.TopRow;
            int grdLastIdx = DataGrid.Rows;
            if (e.Delta < 0)
            {
                grdTopIdx++;
                if (grdTopIdx >= grdLastIdx)
                {
                    grdTopIdx = grdLastIdx - 1;
                }
            }
            else if (e.Delta > 0)
            {
                grdTopIdx--;
                if (grdTopIdx <= DataGrid.FixedRows)
                {
                    grdTopIdx = DataGrid.FixedRows;
                }
            }
            DataGrid.TopRow = grdTopIdx;
        }

        public virtual void SetParam(StaticStatusParam loadParam, bool isAnalysis, PageSelectView _PageSelectView)
        {
            m_StaticStatusParam = loadParam;
            m_IsAnalysis = isAnalysis;
            // Analysis tables start their values one column earlier. ChangeBaseValue's Col - 2
            // offset relies on that start column of 2.
            StartColIdx = m_IsAnalysis ? 2 : 3;
            PageSelectView = _PageSelectView;
            MaxColumnCount = m_StaticStatusParam.m_MaxBuffCount;
        }

        public virtual void DrawDataGridBaseInfoHeader()
        {
        }

        public void RedrawAllDataGrid()
        {
            FixedDraw();
            DrawDataGridBaseInfo();
            // The sample time and status header rows are drawn only in analysis mode, or when the
            // trigger condition is not in continuous-collect mode.
            if (m_IsAnalysis || m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode != Algorithm.PlaneTrigCondition.CONTINUE_COLLECT_MODE)
            {
                DrawSampleStatusColumn();
            }
            UnFixedDraw();
        }

        public virtual void DrawDataGridBaseInfo()
        {
        }

        public virtual void RefreshRealValue()
        {
        }

        public virtual void ClearAll()
        {

        }

        public void SetDataSource(List<BaseChannel> lstChannel)
        {
            ShowChannels = lstChannel;
            RedrawAllDataGrid();
        }

        public virtual void AddEvent()
        {
            DataGrid.ClickEvent += DataGrid_ClickEvent;
        }

        /// <summary>
        /// Any click updates the selected channel. In analysis mode, a click on row 2 in any column
        /// except 1 also toggles the base value; ChangeBaseValue itself ignores columns below 2.
        /// </summary>
        void DataGrid_ClickEvent(object sender, EventArgs e)
        {
            if (ShowChannels.Count == 0)
            {
                return;
            }
            FixedDraw();
            ChangeSelectLine();

            if (m_IsAnalysis)
            {
                if (DataGrid.Row == 2 && DataGrid.Col != 1)//基值列在第二列
                {
                    ChangeBaseValue();
                }
            }
            
            UnFixedDraw();
        }

        public virtual void RemoveEvent()
        {
            DataGrid.ClickEvent -= DataGrid_ClickEvent;
        }

        /// <summary>
        /// The column count comes from the first non-MTS channel and is capped at MaxColumnCount.
        /// When every channel is MTS, the full cap is used.
        /// </summary>
        public virtual void DrawSampleStatusColumn()
        {
            if (ShowChannels.Count == 0)
            {
                return;
            }
            FixedDraw();

            BaseChannel signalChnTemp = ShowChannels.Find(F => !F.m_IsMTS);
            int showColCount;

            if (signalChnTemp == null)
            {
                showColCount = MaxColumnCount;
            }
            else
            {
                showColCount = signalChnTemp.SignalValues.Count > MaxColumnCount ? MaxColumnCount : signalChnTemp.SignalValues.Count;
            }

            // Fixed columns before StartColIdx are kept. For example, 5 values with StartColIdx 3
            // give 8 columns.
            DataGrid.Cols = showColCount + StartColIdx;

            for (int i = StartColIdx; i < DataGrid.Cols; i++)
            {
                DataGrid.set_ColAlignment(i, 4);
                DataGrid.set_ColWidth(i, 2200);
            }
            if (m_IsAnalysis)
            {
                int col = StartColIdx;
                BaseChannel headerChn = signalChnTemp ?? ShowChannels[0];
                // Analysis mode writes the values oldest-first, one per column, starting at
                // StartColIdx.
                for (int i = 0; i < showColCount && i < headerChn.SignalValues.Count; i++)
                {
                    SignalValue signalValue = headerChn.SignalValues[i];
                    DataGrid.set_TextMatrix(0, col, signalValue.ValueTime);
                    DataGrid.set_TextMatrix(1, col, signalValue.SampleStatus);
                    col++;
                }
            }
            else
            {
                int col = StartColIdx;
                // Live mode writes newest-first from the last value of the first channel, stopping
                // after MaxColumnCount values or at the last column. For example, with 5 values
                // and a cap of 3, indexes 4, 3 and 2 fill columns 3, 4 and 5; at i = 2, Count - i
                // reaches 3 and the loop breaks.
                for (int i = ShowChannels[0].SignalValues.Count - 1; i >= 0; i--)
                {
                    if (i > ShowChannels[0].SignalValues.Count || col >= DataGrid.Cols)
                    {
                        break;
                    }
                    DataGrid.set_TextMatrix(0, col, ShowChannels[0].SignalValues[i].ValueTime);
                    DataGrid.set_TextMatrix(1, col, ShowChannels[0].SignalValues[i].SampleStatus);

                    if ((ShowChannels[0].SignalValues.Count - i) >= MaxColumnCount)
                    {
                        break;
                    }
                    col++;
                }
            }
            UnFixedDraw();
        }

        #region 设置基值

        protected void FireSelectionChanged(int index)
        {
            if (SelecLineChanged != null)
            {
                SelecLineChanged(index);
            }
        }

        /// <summary>
        /// CellBackColor paints only the current cell, so the loop moves Row and Col over each cell
        /// of the column. The user's cursor position is saved first and restored afterwards.
        /// </summary>
        public void ResetSelectCell()
        {
            if (BaseValueCol != -1)
            {
                int col = DataGrid.Col;
                int row = DataGrid.Row;
                for (int i = 2; i < DataGrid.Rows; i++)
                {
                    DataGrid.Col = BaseValueCol;
                    DataGrid.Row = i;
                    DataGrid.CellBackColor = CommonDefine.CommonColor;
                }
                BaseValueCol = -1;
                DataGrid.Col = col;
                DataGrid.Row = row;
            }
        }

        /// <summary>
        /// A row is matched to a channel by the display name in column 0. YBH channels must also
        /// match the data type in column 1. The previously selected channel's loaded signal is
        /// cleared before the search.
        /// </summary>
        public virtual void ChangeSelectLine()
        {
            if (ShowChannels.Count == 0)
            {
                return;
            }
            int row = DataGrid.Row;
            string dataName = DataGrid.get_TextMatrix(row, 0);
            if (SelectChannel != null)
            {
                SelectChannel.ClearLoadSignal();
            }
            foreach (BaseChannel curChannel in ShowChannels)
            {
                YBHChannel YBHChn = curChannel as YBHChannel;
                if (YBHChn == null)
                {
                    if (curChannel.DisplayName == dataName)
                    {
                        SelectChannel = curChannel;
                        break;
                    }
                }
                else
                {
                    string dataType = DataGrid.get_TextMatrix(row, 1);
                    if (YBHChn.DisplayName == dataName && YBHChn.DataType == dataType)
                    {
                        SelectChannel = curChannel;
                        break;
                    }
                }
            }

            // SelecLineChanged is raised only for non-MTS channels.
            if (SelectChannel != null && !SelectChannel.m_IsMTS)
            {
                FireSelectionChanged(0);
            }
        }

        /// <summary>
        /// Turns the clicked column into a position in the visible show-position list, counted
        /// across pages. For example, page 2 with m_MaxBuffCount 10 and Col 5 gives index (2 - 1) *
        /// 10 + 3 = 13, so the 14th visible entry's Pos is used.
        /// </summary>
        public void ChangeBaseValue()
        {
            if (ShowChannels.Count == 0 || DataGrid.Col < 2)
            {
                return;
            }

            int currentPageIndex = PageSelectView.GetCurrentPage();
            m_StaticStatusParam.GetTotalShowCount();
            int totalShowCount = m_StaticStatusParam.m_MaxBuffCount;
            int showChanIndex = DataGrid.Col - 2;
            int showColIndex = (currentPageIndex - 1) * totalShowCount + showChanIndex;
            int pos = m_StaticStatusParam.m_lstShowPos.FindAll(F => F.IsShow)[showColIndex].Pos;

            FixedDraw();

            // Any previously painted column is cleared first, so at most one column stays
            // highlighted.
            ResetSelectCell();
            BaseValueCol = DataGrid.Col;
            // Clicking the column that already holds the base value turns the base value off: both
            // BaseValueCol and m_BaseValueIndex go back to -1.
            if (pos != m_StaticStatusParam.m_BaseValueIndex)
            {
                for (int i = 2; i < DataGrid.Rows; i++)
                {
                    DataGrid.Col = BaseValueCol;
                    DataGrid.Row = i;
                    DataGrid.CellBackColor = CommonDefine.SelectColor;
                }
                m_StaticStatusParam.m_BaseValueIndex = pos;
            }
            else
            {
                BaseValueCol = -1;
                m_StaticStatusParam.m_BaseValueIndex = -1;
            }

            UnFixedDraw();
        }

        /// <summary>
        /// Restores the highlight after a redraw. It looks in the first non-MTS channel for the
        /// value whose Index equals the stored base index, counting columns from StartColIdx in
        /// list order. Nothing is painted when the feature is off, the index is -1, or no value
        /// matches.
        /// </summary>
        public void SetBaseValueColumn()
        {
            if (!m_StaticStatusParam.m_IsSetBaseValue)
            {
                return;
            }
            if (m_StaticStatusParam.m_BaseValueIndex == -1)
            {
                return;
            }

            BaseChannel signalChannel = ShowChannels.FirstOrDefault(F => !F.m_IsMTS);

            if (signalChannel != null && signalChannel.SignalValues.Count > 0)
            {
                int getColIdx = -1;
                int colIdx = StartColIdx;
                for (int i = 0; i < signalChannel.SignalValues.Count; i++)
                {
                    if (m_StaticStatusParam.m_BaseValueIndex == signalChannel.SignalValues[i].Index)
                    {
                        getColIdx = colIdx;
                        break;
                    }
                    colIdx++;
                }
                if (getColIdx != -1)
                {
                    BaseValueCol = getColIdx;
                    for (int row = 2; row < DataGrid.Rows; row++)
                    {
                        DataGrid.Row = row;
                        DataGrid.Col = getColIdx;
                        DataGrid.CellBackColor = CommonDefine.SelectColor;
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Detaches the four grid handlers added in the constructor, then disposes the grid.
        /// </summary>
        public virtual void Dispose()
        {
            m_Grid.MouseMoveEvent -= m_Grid_MouseMoveEvent;
            m_Grid.MouseDownEvent -= m_Grid_MouseDownEvent;
            m_Grid.MouseUpEvent -= m_Grid_MouseUpEvent;
            m_Grid.KeyDownEvent -= m_Grid_KeyDownEvent;
            m_Grid.Dispose();
        }

        /// <summary>
        /// Per-read count = DataCountEachTime / signalCount, with a floor of 1024, and reads =
        /// dataCount / per-read + 1. For example, 8 signals give 131072 per read, so 300000 samples
        /// need 2 + 1 = 3 reads. With 2048 signals the quotient 512 is raised to 1024. A
        /// signalCount of zero throws DivideByZeroException.
        /// </summary>
        protected void GetInfo(int signalCount, long dataCount, out int readTimes, out int perEachTime)
        {
            readTimes = 1;
            perEachTime = 1024;

            perEachTime = DataCountEachTime / signalCount;
            if (perEachTime < 1024)//最小1K
            {
                perEachTime = 1024;
            }
            readTimes = (int)(dataCount / perEachTime + 1);

        }
               

        public virtual bool SaveStaticData(string fileName)
        {
            return false;
        }

        public virtual bool SaveFatigueData(string fileName)
        {
            return false;
        }       

        /// <summary>
        /// Returns the YBH data type, or an empty string for any other channel kind.
        /// </summary>
        protected static string GetDataType(BaseChannel chn)
        {
            string dataType = "";
            if (chn is YBHChannel)
            {
                dataType = (chn as YBHChannel).DataType;
            }
            return dataType;
        }

        protected static bool IsText(string fileName)
        {
            // This is a case-sensitive substring test, so ".txt" anywhere in the path counts, not
            // only at the end.
            return fileName.Contains(".txt");
        }

        /// <summary>
        /// MTS channels keep exported values in ExportMTSData and all other channels use
        /// ExportData, so each list is cleared according to the channel kind.
        /// </summary>
        protected void ClearData(List<BaseChannel> lstChannel)
        {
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
            });
        }

        #region 进度条
        /// <summary>
        /// 进度条
        /// </summary>
        protected void StartProcessBar()
        {
            // The window needs an STA thread with its own message loop. Because the thread is a
            // background thread, it does not keep the process alive.
            Thread thread = new Thread(new ThreadStart(ThreadFunc));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            // The event is reset before the thread starts so that WaitOne blocks until ThreadFunc
            // has created the window and its handlers.
            m_WindowReady.Reset();
            thread.Start();
            // The handler fields are set on the new thread before the wait returns.
            m_WindowReady.WaitOne();
            ResetProcessBar();
            Thread.Sleep(100);
        }

        private ProcessBarWindow m_pbWin;
        private ResetEventHandler onReset;
        private DismissEventHandler onDismiss;
        private IncreaseEventHandler onIncrease;
        private readonly ManualResetEvent m_WindowReady = new ManualResetEvent(false);

        private void pbWin_CanelExport()
        {
            m_IsExportCanceled = true;
        }
        /// <summary>
        /// Runs on the progress thread. It creates the window, wires the cancel event and builds
        /// the three handlers, then signals m_WindowReady. ShowDialog blocks this thread until the
        /// window closes, and only then is m_pbWin cleared.
        /// </summary>
        private void ThreadFunc()
        {
            m_pbWin = new ProcessBarWindow();

            m_pbWin.CanelExport += pbWin_CanelExport;

            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);
            m_WindowReady.Set();

            m_pbWin.ShowDialog();
            m_pbWin = null;
        }

        /// <summary>
        /// Does nothing until StartProcessBar's thread has set the handler. Otherwise it runs the
        /// window's Increase with the step and message.
        /// </summary>
        protected void DisplayProcessBar(int step, string msg)
        {
            if (onIncrease != null)
            {
                Dispatcher.CurrentDispatcher.Invoke(onIncrease, new object[] { step, msg });
            }
        }

        protected void ResetProcessBar()
        {
            if (onReset != null)
            {
                Dispatcher.CurrentDispatcher.Invoke(onReset, new object[] { });
            }
        }

        /// <summary>
        /// Pauses briefly, then runs the window's Dismiss. Dismissing lets ShowDialog return on the
        /// progress thread.
        /// </summary>
        protected void CloseProcessBar()
        {
            if (onDismiss != null)
            {
                Thread.Sleep(55);
                Dispatcher.CurrentDispatcher.Invoke(onDismiss, new object[] { });
            }
        }

        private delegate void IncreaseEventHandler(int value, string title);

        private delegate void DismissEventHandler();

        private delegate void ResetEventHandler();


        #endregion

        /// <summary>
        /// Set to true by the progress window's cancel event. That event runs on the progress
        /// thread, so this flag is written from a different thread than the one reading it.
        /// </summary>
        protected bool m_IsExportCanceled = false;

    }

}
