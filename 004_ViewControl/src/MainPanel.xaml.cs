/*
 * Edits a table of per-channel coefficients, runs the calculation held in AmpGlobal and writes
 * coefficients and results to Excel workbooks. Init must run after construction: it stores the
 * shared AmpGlobal, fills the channel-count and step lists, syncs the controls with the stored
 * settings, prepares the preview chart and starts a one-second timer. Control handlers write the
 * user's choices back into AmpGlobal. The calculate button and the timer both call CalData, and
 * only while sampling and while every coefficient has a signal and a nonzero position. m_CalLock
 * keeps CalData and the result export apart, and the timer skips a tick instead of waiting.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ViewControl;
using ObdeVio;
using FenbeVel;
using Display;
using Algorithm;
using CCoord = Algorithm.DPOS;

namespace ViewControl
{
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Shared state for the whole panel: signals, coefficients, settings, results and the
        /// controller. The handlers read and write it, so Init must set it before the user changes
        /// any control.
        /// </summary>
        private AmpGlobal m_Amp;
        // 刷新数据用的定时器
        private System.Timers.Timer m_Timer;
        /// <summary>
        /// True only while DoExportRes runs inside m_CalLock. RefreshLine checks it first, so a
        /// tick during export returns without touching the lock.
        /// </summary>
        private bool m_bIsExport;
        // Held while CalData or the result export runs, so they never overlap.
        private readonly object m_CalLock = new object();

        public MainPanel()
        {
            InitializeComponent();
            // Handlers are wired here, before Init, and they dereference m_Amp, so Init must run
            // before any control changes.
            AddEvent();
        }

        private void InitTimer()
        {
            // 定时器
            m_Timer = new System.Timers.Timer(1000);
            // System.Timers.Timer raises Elapsed on a thread-pool thread. RefreshLine therefore
            // runs off the UI thread every second and relies on m_CalLock to stay clear of
            // button-driven calculations.
            m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(RefreshLine);
            m_Timer.Start();
        }

        public void Init(AmpGlobal amp)
        {
            // m_Amp is assigned before the combo boxes are touched. Setting their selection below
            // fires the handlers wired in the constructor, and those handlers use m_Amp.
            m_Amp = amp;
            commonPreview.InitChat(null);

            cbbChns.Items.Clear();
            cbbStep.Items.Clear();
            // Rounds the signal count down to even, then offers every even count from 4 up to it.
            // For example, 9 signals give nCount 8 and items 4, 6, 8. With fewer than 4 signals
            // the list stays empty.
            int nCount = amp.m_lstSignal.Count % 2 == 0 ? amp.m_lstSignal.Count : (amp.m_lstSignal.Count - 1);
            for (int i = 2; i <= nCount / 2; ++i)
            {
                cbbChns.Items.Add(i * 2);
            }
            // Step choices are 2 through 19.
            for (int i = 2; i < 20; ++i)
            {
                cbbStep.Items.Add(i);
            }
            // The stored channel count is selected only if it is one of the offered values;
            // otherwise the combo box is left with no selection after the Clear above.
            if (cbbChns.Items.Contains(amp.m_ChnNum))
            {
                cbbChns.SelectedItem = amp.m_ChnNum;
            }

            cbbType.SelectedIndex = amp.m_Type;
            cbbStep.SelectedItem = amp.m_Step;

            // Any nonzero m_CalType checks the second radio button.
            if (amp.m_CalType == 0)
            {
                rbCaltype0.IsChecked = true;
            }
            else
            {
                rbCaltype1.IsChecked = true;
            }

            InitCommonPreview();

            GetLeftTable().InitUI(amp);

            // The timer starts last, so no tick can run CalData before the controls, chart and
            // table have been set up.
            InitTimer();
        }

        private void InitCommonPreview()
        {
            // Puts the chart into table scale mode for its first line and resets its rendering,
            // then selects the preview signals. btnCal_Click sends the same two commands after
            // recalculating.
            Command command = new Command((int)SYSTEM_COMMAND.SET_SCALE_TYPE);
            command.m_wParam = SCALE_TYPE.SCALE_TABLE;
            command.m_nLineIndex = 0;
            commonPreview.GetChat().ReceiveOperateID(command);
            ExtFun.SendCmd(commonPreview.GetChat(), (int)DISPLAY_COMMAND.RESET_RENDER, true);

            commonPreview.ChangeSelectLine(m_Amp.m_PreviewSignal, true);
        }

        public LeftTable GetLeftTable()
        {
            return m_LeftTable;
        }

        public void Dispose()
        {
            // Stop is called before the reference is dropped, so the timer raises no new Elapsed
            // events while the panel is being torn down.
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer = null;
            }

            // Handlers are detached before the table and chart are disposed, so no control event
            // reaches them afterwards.
            RemoveEvent();
            m_LeftTable.Dispose();
            commonPreview.CloseChat();
            host1.Dispose();
        }

        public void SetStyleParam(StyleParamter styleParamter)
        {
            // Converts the System.Drawing color from the style settings to a WPF color channel by
            // channel, alpha included, and paints the left table background with it.
            System.Drawing.Color drawColor = styleParamter.ClrChartPanel;
            System.Windows.Media.Color mediaClr = System.Windows.Media.Color.FromArgb(
                drawColor.A, drawColor.R, drawColor.G, drawColor.B);

            System.Windows.Media.Brush brush = new SolidColorBrush(mediaClr);
            GetLeftTable().Background = brush;
        }

        private void AddEvent()
        {
            // 添加事件
            cbbChns.SelectionChanged += new SelectionChangedEventHandler(
                cbbChns_SelectionChanged);
            cbbType.SelectionChanged += new SelectionChangedEventHandler(
                cbbType_SelectionChanged);
            cbbStep.SelectionChanged += new SelectionChangedEventHandler(
                cbbStep_SelectionChanged);
            rbCaltype0.Checked += new RoutedEventHandler(rbChecktype_Checked);
            rbCaltype1.Checked += new RoutedEventHandler(rbChecktype_Checked);
            btnImport.Click += new RoutedEventHandler(btnImport_Click);
            btnSave.Click += new RoutedEventHandler(btnSave_Click);
            btnCal.Click += new RoutedEventHandler(btnCal_Click);
            btnOutputRes.Click += new RoutedEventHandler(btnOutputRes_Click);
            btnExit.Click += new RoutedEventHandler(btnExit_Click);
        }

        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal when they
        /// have the same target and method.
        /// </summary>
        private void RemoveEvent()
        {
            // 去除事件
            cbbChns.SelectionChanged -= new SelectionChangedEventHandler(
                cbbChns_SelectionChanged);
            cbbType.SelectionChanged -= new SelectionChangedEventHandler(
                cbbType_SelectionChanged);
            cbbStep.SelectionChanged -= new SelectionChangedEventHandler(
                cbbStep_SelectionChanged);
            rbCaltype0.Checked -= new RoutedEventHandler(rbChecktype_Checked);
            rbCaltype1.Checked -= new RoutedEventHandler(rbChecktype_Checked);
            btnImport.Click -= new RoutedEventHandler(btnImport_Click);
            btnSave.Click -= new RoutedEventHandler(btnSave_Click);
            btnCal.Click -= new RoutedEventHandler(btnCal_Click);
            btnOutputRes.Click -= new RoutedEventHandler(btnOutputRes_Click);
            btnExit.Click -= new RoutedEventHandler(btnExit_Click);
        }

        private void cbbChns_SelectionChanged(
            object sender, SelectionChangedEventArgs e)
        {
            if (cbbChns.SelectedItem == null)
            {
                return;
            }

            // Items were added as ints in Init, so their text parses back to the same number. The
            // table is rebuilt for that count, and the left grid is refreshed from the resulting
            // Coeffs.
            int nChnValue = int.Parse(cbbChns.SelectedItem.ToString());
            m_Amp.RefreshTable(nChnValue);
            m_LeftTable.RefreshData(m_Amp.Coeffs);
        }

        private void cbbType_SelectionChanged(
            object sender, SelectionChangedEventArgs e)
        {
            if (cbbType.SelectedItem == null)
            {
                return;
            }

            // The numeric setting comes from the item's Tag, not its position; any nonzero tag is
            // stored as type 1.
            string strTag = (cbbType.SelectedItem as
                System.Windows.Controls.ComboBoxItem).Tag.ToString();
            int nTypeValue = ObdeVio.ExtFun.ToInt(strTag);
            if (nTypeValue == 0)
            {
                m_Amp.m_Type = 0;
            }
            else
            {
                m_Amp.m_Type = 1;
            }
        }

        private void cbbStep_SelectionChanged(
            object sender, SelectionChangedEventArgs e)
        {
            if (cbbStep.SelectedItem == null)
            {
                return;
            }

            // Step items are plain ints, so SelectedValue is the item itself and its text parses
            // back to the step.
            string strTag = cbbStep.SelectedValue.ToString();
            m_Amp.m_Step = int.Parse(strTag);
        }

        private void rbChecktype_Checked(
            object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler. Checked fires for the one being checked, and
            // its Tag carries the calculation type.
            RadioButton radio = sender as RadioButton;
            string strTag = radio.Tag.ToString();
            m_Amp.SetCalType(ObdeVio.ExtFun.ToInt(strTag));
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFile =
                new System.Windows.Forms.OpenFileDialog();

            openFile.Filter = MultiLanguage.GetText(4050);
            openFile.Title = MultiLanguage.GetText(8239);
            openFile.InitialDirectory = Environment.GetFolderPath(
                Environment.SpecialFolder.Desktop);

            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The tip stays up while the workbook is read. It is hidden once ReadInfo returns,
                // including when ReadInfo bails out early.
                m_Amp.m_MainController.ShowTip(MultiLanguage.GetText(38377), false);

                ReadInfo(openFile.FileName);

                m_Amp.m_MainController.HideTip();

                // 如果是正在采集
                if (m_Amp.m_MainController.IsSampling())
                {
                    // 将点数设置给通道
                    m_Amp.PrepareSample();
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFile =
                new System.Windows.Forms.SaveFileDialog();
            saveFile.Filter = MultiLanguage.GetText(4050);
            saveFile.FileName = String.Format(
                MultiLanguage.GetText(38351));
            if (saveFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            DoExport(Utility.CheckFilePath(
                saveFile.FilterIndex, saveFile.Filter ,saveFile.FileName));
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            // Calculating needs live sampling data; without it an error box is shown and nothing
            // runs.
            if (!m_Amp.m_MainController.IsSampling())
            {
                WpfUtil.WinMsgBox(
                    38375, DHMsgBoxIcon.MSGDIALOG_ICON_ERROR);
                return;
            }

            // Stops at the first coefficient that has no matched signal or has position 0, and
            // names its ID in a warning. CalData runs only when every coefficient passes;
            // RefreshLine applies the same checks silently.
            foreach (WPFCoefficient coeff in  m_Amp.Coeffs)
            {
                if (coeff.Signal == null)
                {
                    DHMsgBox.Show(
                        string.Format(MultiLanguage.GetText(38376),
                        coeff.ID.ToString()), DHMsgBoxIcon.MSGDIALOG_ICON_WARNING);
                    return;
                }
                if (coeff.Pos == 0)
                {
                    DHMsgBox.Show(
                        string.Format(MultiLanguage.GetText(38380),
                        coeff.ID.ToString()), DHMsgBoxIcon.MSGDIALOG_ICON_WARNING);
                    return;
                }
            }

            // The lock makes the button wait for a calculation the timer may be running on another
            // thread, rather than run alongside it.
            lock (m_CalLock)
            {
                m_Amp.CalData();
            }

            // After recalculating, the preview lines are reselected, and the chart is put back
            // into table scale and redrawn.
            commonPreview.ChangeSelectLine(m_Amp.m_PreviewSignal, true);

            Command command = new Command((int)SYSTEM_COMMAND.SET_SCALE_TYPE);
            command.m_wParam = SCALE_TYPE.SCALE_TABLE;
            command.m_nLineIndex = 0;
            commonPreview.GetChat().ReceiveOperateID(command);
            ExtFun.SendCmd(commonPreview.GetChat(), (int)DISPLAY_COMMAND.RESET_RENDER, true);
        }

        private void btnOutputRes_Click(object sender, RoutedEventArgs e)
        {
            // Exporting results needs both calculated data and at least one preview signal; each
            // missing one gets its own error box.
            if (m_Amp.m_lstResultData.Count == 0)
            {
                WpfUtil.WinMsgBox(
                    38389, DHMsgBoxIcon.MSGDIALOG_ICON_ERROR);
                return;
            }

            if (m_Amp.m_PreviewSignal.Count == 0)
            {
                WpfUtil.WinMsgBox(
                    38379, DHMsgBoxIcon.MSGDIALOG_ICON_ERROR);
                return;
            }

            System.Windows.Forms.SaveFileDialog saveFile =
                new System.Windows.Forms.SaveFileDialog();
            saveFile.Filter = MultiLanguage.GetText(4050);
            saveFile.FileName = String.Format(
                MultiLanguage.GetText(38368));
            if (saveFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // The lock blocks timer calculations for the whole export. m_bIsExport lets ticks
            // return early without even trying the lock.
            lock (m_CalLock)
            {
                m_bIsExport = true;
                DoExportRes(Utility.CheckFilePath(
                    saveFile.FilterIndex, saveFile.Filter,saveFile.FileName));
                m_bIsExport = false;
            }
        }

        void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // 退出应用
            m_Amp.m_AmpControl.DealChart();
        }

        #region 定时器

        /// <summary>
        /// Runs on a timer thread once a second. It recalculates only while sampling is on, no
        /// export is running, and every coefficient has a signal and a nonzero position.
        /// </summary>
        protected void RefreshLine(object sender,
            System.Timers.ElapsedEventArgs es)
        {
            if (m_bIsExport)
            {
                return;
            }

            if (!m_Amp.m_MainController.IsSampling())
            {
                return;
            }

            foreach (WPFCoefficient coeff in m_Amp.Coeffs)
            {
                if (coeff.Signal == null)
                {
                    return;
                }
                if (coeff.Pos == 0)
                {
                    return;
                }
            }
            
            // TryEnter returns at once if a button calculation or an export holds the lock, so
            // this tick is skipped rather than queued. The finally releases the lock even if
            // CalData throws.
            if (System.Threading.Monitor.TryEnter(m_CalLock))
            {
                try
                {
                    m_Amp.CalData();
                }
                finally
                {
                    System.Threading.Monitor.Exit(m_CalLock);
                }
            }
        }

        #endregion

        #region 数据的导入和导出
        private void ReadInfo(string sFileName)
        {
            // If the workbook cannot be opened, an error box is shown and the coefficients are
            // left unchanged.
            if (!MSOffice.MSExcel.Open(sFileName))
            {
                WpfUtil.WinMsgBox(38373, DHMsgBoxIcon.MSGDIALOG_ICON_ERROR);
                return;
            }

            int nRow = 0;
            int nCol = 0;
            MSOffice.MSExcel.GetUsedRange(ref nRow, ref nCol);

            // Data starts at row 3, after the title and header rows that DoExport writes, so fewer
            // than 3 used rows means no coefficients. More than 8 columns does not match that
            // layout.
            if (nRow < 3 || nCol > 8)
            {
                MSOffice.MSExcel.Close();
                WpfUtil.WinMsgBox(38374, DHMsgBoxIcon.MSGDIALOG_ICON_ERROR);
                return;
            }

            // 开始读取系数
            ObservableCollection<WPFCoefficient> lst =
                new ObservableCollection<WPFCoefficient>();
            // Builds a fresh list with one coefficient per data row. The current Coeffs are
            // replaced only after the whole sheet is read.
            for (int i = 3; i <= nRow; ++i)
            {
                WPFCoefficient coeff = new WPFCoefficient();

                // 第1，和第K＋1分别是上下两个区域
                if(i - 2 == 1 || i-2 == (nRow - 2)/2 + 1)
                {
                    // The class name is read only for the first row of each half. For example,
                    // nRow 10 gives 8 data rows and (10-2)/2+1 = 5, so rows 3 and 7 carry it and
                    // the other rows keep the default.
                    coeff.ClassName = MSOffice.MSExcel.GetCellValue(i, 1);
                }

                // The ID comes from column 2, converted with ToInt.
                coeff.ID = ObdeVio.ExtFun.ToInt(MSOffice.MSExcel.GetCellValue(i, 2));

                // 比较通道信息
                foreach (Signal sig in m_Amp.m_lstSignal)
                {
                    // Column 3 must equal a signal's name exactly, and the first match sets both
                    // Signal and ChnName. With no match both stay unset, and btnCal_Click later
                    // refuses to calculate and names this ID.
                    if (sig.GetName() == MSOffice.MSExcel.GetCellValue(i, 3))
                    {
                        coeff.Signal = sig;
                        coeff.ChnName = MSOffice.MSExcel.GetCellValue(i, 3);
                        break;
                    }
                }
                // Columns 4 to 8 hold K1, Coefficient1, K2, Coefficient2 and Pos, the same columns
                // DoExport writes.
                coeff.K1 = MSOffice.MSExcel.GetCellValue(i, 4);
                coeff.Coefficient1 = ObdeVio.ExtFun.ToFloat(MSOffice.MSExcel.GetCellValue(i, 5));
                coeff.K2 = MSOffice.MSExcel.GetCellValue(i, 6);
                coeff.Coefficient2 = ObdeVio.ExtFun.ToFloat(MSOffice.MSExcel.GetCellValue(i, 7));
                coeff.Pos = ObdeVio.ExtFun.ToInt(MSOffice.MSExcel.GetCellValue(i, 8));

                lst.Add(coeff);
            }
            MSOffice.MSExcel.Close();

            // 刷新通道数
            cbbChns.SelectedValue = lst.Count % 2 == 0 ? lst.Count : (lst.Count - 1);
            // The SelectedValue set just above can fire cbbChns_SelectionChanged, which rebuilds
            // and refreshes the table before the imported list is assigned. Assigning and
            // refreshing here afterwards makes the grid show the file's rows. The count is rounded
            // down to even, so 7 rows select 6.
            m_Amp.Coeffs = lst;
            m_LeftTable.RefreshData(m_Amp.Coeffs);
        }

        private void DoExport(string sFileName)
        {
            // The tip is hidden after the workbook is closed, whether or not the save succeeded.
            m_Amp.m_MainController.ShowTip(MultiLanguage.GetText(38378), false);

            bool bSuccess = true;
            try
            {
                // Writes the layout ReadInfo expects: a title merged across 8 columns in row 1,
                // headers in row 2, then coefficient i in row 3 + i. Columns 5 and 7 share the
                // same header text.
                MSOffice.MSExcel.Create(false);
                MSOffice.MSExcel.SetMergeCellValue(1, 1,
                    8, MultiLanguage.GetText(38359));

                MSOffice.MSExcel.SetCellValue(2, 1, MultiLanguage.GetText(38360));
                MSOffice.MSExcel.SetCellValue(2, 2, MultiLanguage.GetText(38361));
                MSOffice.MSExcel.SetCellValue(2, 3, MultiLanguage.GetText(38362));
                MSOffice.MSExcel.SetCellValue(2, 4, MultiLanguage.GetText(38370));
                MSOffice.MSExcel.SetCellValue(2, 5, MultiLanguage.GetText(38363));
                MSOffice.MSExcel.SetCellValue(2, 6, MultiLanguage.GetText(38371));
                MSOffice.MSExcel.SetCellValue(2, 7, MultiLanguage.GetText(38363));
                MSOffice.MSExcel.SetCellValue(2, 8, MultiLanguage.GetText(38372));
                for (int i = 0; i < m_Amp.Coeffs.Count; ++i)
                {
                    WPFCoefficient coeff = m_Amp.Coeffs[i];
                    MSOffice.MSExcel.SetCellValue(3 + i, 1, coeff.ClassName);
                    MSOffice.MSExcel.SetCellValue(3 + i, 2, coeff.ID.ToString());
                    MSOffice.MSExcel.SetCellValue(3 + i, 3, coeff.ChnName);
                    MSOffice.MSExcel.SetCellValue(3 + i, 4, coeff.K1);
                    MSOffice.MSExcel.SetCellValue(3 + i, 5,
                        coeff.Coefficient1.ToString());
                    MSOffice.MSExcel.SetCellValue(3 + i, 6, coeff.K2);
                    MSOffice.MSExcel.SetCellValue(3 + i, 7,
                        coeff.Coefficient2.ToString());
                    MSOffice.MSExcel.SetCellValue(3 + i, 8,
                        coeff.Pos.ToString());
                }
                // The border spans row 1 through the last data row, 2 + Coeffs.Count, across 8
                // columns; 6 coefficients give rows 1 to 8.
                MSOffice.MSExcel.SetMergeBorder(1, 1,
                    2 + m_Amp.Coeffs.Count, 8);

                MSOffice.MSExcel.Save(sFileName, true);
            }
            catch (Exception e)
            {
                bSuccess = false;
                DHMsgBox.Show(e.Message, DHMsgBoxIcon.MSGDIALOG_ICON_WARNING);
            }
            finally
            {
                // Close runs in finally, so the workbook is released even when writing or saving
                // throws.
                MSOffice.MSExcel.Close();
            }

            m_Amp.m_MainController.HideTip();

            // The prompt to open the file appears only after a successful save.
            if (bSuccess && DHMsgBox.Show(3711,
                DHMsgBoxIcon.MSGDIALOG_ICON_QUESTION))
            {
                System.Diagnostics.Process.Start(sFileName);
            }
        }

        private void DoExportRes(string sFileName)
        {
            bool bFlag = false;
            // An existing file gets a new block appended rather than being overwritten.
            if (System.IO.File.Exists(sFileName))
            {
                bFlag = true;
            }

            bool bSuccess = true;
            try
            {
                int nRow = 1;
                int nCol = 1;

                // 存在则打开打开文件
                if (bFlag)
                {
                    if (!MSOffice.MSExcel.Open(sFileName))
                    {
                        WpfUtil.WinMsgBox(38373, DHMsgBoxIcon.MSGDIALOG_ICON_ERROR);
                        // This early return still reaches the finally, so Close runs; the tip has
                        // not been shown yet at this point.
                        return;
                    }

                    MSOffice.MSExcel.GetUsedRange(ref nRow, ref nCol);

                    // Appending starts two rows below the last used row, leaving one empty row
                    // between blocks: 7 used rows put the new block at rows 9 to 11. A new
                    // workbook starts at row 1.
                    nRow = nRow + 2;
                }
                else // 创建
                {
                    MSOffice.MSExcel.Create(false);
                }

                m_Amp.m_MainController.ShowTip(MultiLanguage.GetText(38385), false);

                // 导数值到excel里面去
                QueryCommand command = new QueryCommand(
                    (int)SYSTEM_COMMAND.GET_PARAMETER);
                // Asks the chart for the active cursor on the focused line. Its x coordinate is
                // the point where both result lines are read below.
                command.m_OperateID = (int)DISPLAY_COMMAND.GET_FOCUS_ACTIVE_LINE_INFO;
                commonPreview.GetChat().Query(command);

                CURSOR cursor = (CURSOR)command.m_wParam;
                CCoord coord = cursor.GetActiveCoordValue();
                double x = coord.x;
                
                // 矩阵
                Matrix matrix = m_Amp.m_Matrix;

                // Each export adds a three-row block: a header row with the time, the channel
                // names and two result labels, then one row for each half of the matrix.
                MSOffice.MSExcel.SetCellValue(
                    nRow, 1, DateTime.Now.ToString("yyyy/MM/dd HH:mm"));

                for (int i = 0; i < m_Amp.Coeffs.Count; ++i)
                {
                    MSOffice.MSExcel.SetCellValue(
                        nRow, 2 + i, m_Amp.Coeffs[i].ChnName);
                }
                MSOffice.MSExcel.SetCellValue(nRow, 2 + m_Amp.Coeffs.Count,
                    MultiLanguage.GetText(38390));
                MSOffice.MSExcel.SetCellValue(nRow, 3 + m_Amp.Coeffs.Count,
                    MultiLanguage.GetText(38391));

                MSOffice.MSExcel.SetCellValue(
                    nRow + 1, 1, MultiLanguage.GetText(38357));
                // The first half of matrix.arr fills the C1 row from column 2, and the second loop
                // writes the other half to the C2 row. With 8 values, each row gets 4.
                for (int i = 0; i < matrix.arr.Length / 2; ++i)
                {
                    // C1行
                    MSOffice.MSExcel.SetCellValue(
                        nRow + 1, 2 + i, matrix.arr[i].ToString());
                }
                // 加上以后计算的值
                float fValue = 0;
                if (m_Amp.GetCursorValue(0, true, x, ref fValue))
                {
                    MSOffice.MSExcel.SetCellValue(nRow + 1,
                        2 + m_Amp.Coeffs.Count, fValue);
                }
                if (m_Amp.GetCursorValue(0, false, x, ref fValue))
                {
                    MSOffice.MSExcel.SetCellValue(nRow + 1,
                        3 + m_Amp.Coeffs.Count, fValue);
                }

                MSOffice.MSExcel.SetCellValue(
                    nRow + 2, 1, MultiLanguage.GetText(38358));
                for (int i = 0; i < matrix.arr.Length / 2; ++i)
                {
                    // C2行
                    MSOffice.MSExcel.SetCellValue(nRow + 2, 2 + i,
                        matrix.arr[i + matrix.arr.Length / 2].ToString());
                }
                // 加上以后计算的值
                if (m_Amp.GetCursorValue(1, true, x, ref fValue))
                {
                    MSOffice.MSExcel.SetCellValue(nRow + 2,
                        2 + m_Amp.Coeffs.Count, fValue);
                }
                if (m_Amp.GetCursorValue(1, false, x, ref fValue))
                {
                    MSOffice.MSExcel.SetCellValue(nRow + 2,
                        3 + m_Amp.Coeffs.Count, fValue);
                }

                // Save is inside the try, so a failed save shows the exception text and skips the
                // prompt to open the file.
                MSOffice.MSExcel.Save(sFileName, true);
            }
            catch (Exception e)
            {
                bSuccess = false;
                DHMsgBox.Show(e.Message, DHMsgBoxIcon.MSGDIALOG_ICON_WARNING);
            }
            finally
            {
                // The finally closes the workbook on every path, including the early return when
                // opening fails.
                MSOffice.MSExcel.Close();
            }

            m_Amp.m_MainController.HideTip();

            if (bSuccess && DHMsgBox.Show(3711,
                DHMsgBoxIcon.MSGDIALOG_ICON_QUESTION))
            {
                System.Diagnostics.Process.Start(sFileName);
            }
        }
        #endregion
    }
}
