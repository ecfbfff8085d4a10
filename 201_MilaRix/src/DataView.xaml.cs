/*
 * Builds a spreadsheet-like grid of per-signal, per-run results for the current project and lets
 * the user compute, browse, edit, reorder, save and export them. Every cell, headers included, is
 * a WpfContent kept in one flat collection in row-major order: first a header row (ID, channel,
 * vessel number, then one header per run), then one row per signal. Column count, the Grid
 * definitions, the layout XML, the Excel and Word exports and the vessel-number lookup all index
 * that flat list as rows times column count. SetParam must run first, because it supplies the
 * project and the main controller that most other methods use. The static VesseleParam instance
 * carries the threshold, the minimum amplitude and the find-from-max flag between the calculation,
 * search and edit steps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Common;
using ObdeVio;
using MSOffice;
using FenbeVel;
using Algorithm;
using PreviewControl;
using ViewControl;
using ExtFun = ObdeVio.ExtFun;

namespace MilaRix
{
    public partial class DataView : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Joins the 1-based machine and channel numbers in the channel column; machine 0, channel
        /// 4 is shown as "1-5".
        /// </summary>
        const string ChannelNameSplit = "-";
        const string LayOutFileName = "Data.xml";
        const string XML_ROOT = "root";
        const string XML_WPFCONTENTS = "WpfContents";
        /// <summary>
        /// FFT block length used for every exported frequency chart, paired with each signal's own
        /// sample frequency.
        /// </summary>
        const int WordExportDefaultAnalysisBlockSize = 1024;
        /// <summary>
        /// The ID, channel number and vessel number columns that come before the per-run columns;
        /// the column count is always this value plus the number of run headers.
        /// </summary>
        const int FixedColumnCount = 3;

        /// <summary>
        /// Bound as the ListBox ItemsSource in the constructor, so adding to or clearing this
        /// collection updates the displayed grid directly; its order defines each cell's row and
        /// column.
        /// </summary>
        ObservableCollection<WpfContent> m_Contents { get; set; }
        ProjectItem m_ProjectItem;
        IProject m_IProject;
        /// <summary>
        /// Left and right move items for run headers, looked up from resources;
        /// moveContextMenu_Opened expects item 0 to be "left" and item 1 to be "right".
        /// </summary>
        ContextMenu m_MoveContextMenu;

        public DataView()
        {
            InitializeComponent();
            // The backing fields are set directly so the Grid definition reset does not run before
            // the Grid exists; Grid_Loaded applies the counts later.
            _ColumnCount = 0;
            _RowCount = 0;

            m_Contents = new ObservableCollection<WpfContent>();
            m_ContentListBox.ItemsSource = m_Contents;

            m_MoveContextMenu = this.TryFindResource("moveContextMenu") as ContextMenu;
        }

        // 从主界面传入对象
        IMainController m_MainController;
        /// <summary>
        /// Binds the view to the controller's project, replaces the ProjectItem used to resolve run
        /// signals, and reloads the saved layout for that project.
        /// </summary>
        public void SetParam(IMainController iMainController)
        {
            // Detaching before attaching keeps handlers from stacking when SetParam is called more
            // than once; removing a freshly created delegate works because delegates for the same
            // target and method compare equal.
            RemoveEvent();
            IProject iProject = iMainController.GetIProject();
            m_IProject = iProject;
            m_MainController = iMainController;
            m_ProjectItem = new ProjectItem(iProject);

            ChangeCurrentProject();
            AddEvent();
        }

        // 切换当前打开工程
        public void ChangeCurrentProject()
        {
            // Rebuilds the grid from the layout file only; the run selection is applied later
            // through ChangeSelectRun.
            LoadLayOut(); // 读取原来保存的布局数据
        }

        // 切换当前工程选择的Run
        public void ChangeSelectRun(List<RunInfo> lstRunInfo)
        {
            // Every change of run selection rebuilds the whole grid, carrying over results already
            // computed.
            RefreshListBox(lstRunInfo);
        }

        // 清空内容
        void ClearContent()
        {
            m_Contents.Clear();
        }

        // 刷新列表框表格内容
        void RefreshListBox(List<RunInfo> lstRunInfo)
        {
            // 1、根据lstRunInfo构造ProjecItem
            // 2、展示ProjectItem
            List<WpfSignalResult> oldWpfSignalResult = GetWpfSignalResult();
            // The previous results are captured above before this clear, so they can be copied
            // into the rebuilt cells further down.
            ClearContent();

            m_ProjectItem.FindItems(lstRunInfo);
            List<RunItem> lstRunItem = m_ProjectItem.m_lstRunItem;
            // With no runs the grid stays empty and the row and column counts are not recomputed,
            // so the Grid keeps its previous definitions.
            if (lstRunItem == null || lstRunItem.Count == 0)
            {
                return;
            }

            // 第一行：ID列，通道号，点号，RUN名称
            // 表头
            AddContent(CellType.IdHeader, MultiLanguage.GetText((int)MultiLanguageEnum.MLE_ID));
            AddContent(CellType.ChannelNumberHeader, MultiLanguage.GetText((int)MultiLanguageEnum.MLE_ChannelNumber));
            AddContent(CellType.VesselNumberHeader, MultiLanguage.GetText((int)MultiLanguageEnum.MLE_VesselNumber));
            foreach (RunItem runItem in lstRunItem)
            {
                // Run headers can be edited and carry the run serial number, which the move
                // handlers later use to map a header back to its RunInfo.
                AddContent(CellType.RunNameHeader, runItem.m_RunInfo.Name, true, null, runItem.m_RunInfo.RunSerialNumber, runItem.m_RunInfo.Name);
            }
            // 表内容
            List<Signal> lstSignal = lstRunItem[0].m_lstSignal;
            int signalsCount = lstSignal.Count;
            // 每一行
            for (int i = 0; i < signalsCount; i++)
            {
                Signal signal = lstSignal[i];
                AddContent(CellType.IdValue, (i + 1).ToString());
                // Displays the 1-based machine and channel indices; machine 1, channel 2 (0-based)
                // gives "2-3".
                AddContent(CellType.ChannelNumberValue, (signal.GetMachineID() + 1).ToString() + ChannelNameSplit + (signal.GetMacChnID() + 1).ToString());
                // The vessel number cell starts empty but stores the 0-based machine and channel
                // ids, which SetVesselNumber matches against imported keys.
                AddContent(CellType.VesselNumberValue, "", true, null, "", "", signal.GetMachineID(), signal.GetMacChnID());
                // 每个Run的结果
                for (int j = 0; j < lstRunItem.Count; j++)
                {
                    RunItem runItem = lstRunItem[j];
                    // One result cell per run in this signal's row, in the same order as the run
                    // headers, so the cell at column 3 + j belongs to run j.
                    AddContent(CellType.SignalResult, "", false, runItem.m_lstSignal[i], runItem.m_RunInfo.RunSerialNumber, runItem.m_RunInfo.Name);
                }
            }

            // 重新放回原来数据
            List<WpfSignalResult> newWpfSignalResult = GetWpfSignalResult();
            foreach (WpfSignalResult newWpfSignal in newWpfSignalResult)
            {
                foreach (WpfSignalResult oldWpfSignal in oldWpfSignalResult)
                {
                    if (newWpfSignal.IsSameSignal(oldWpfSignal) && oldWpfSignal.IsCalResult()) // 是相同的信号且已有计算结果
                    {
                        newWpfSignal.CopyResult(oldWpfSignal);
                        break;
                    }
                }
            }

            // These three run only after all cells are added, because the row count is the cell
            // count divided by the column count; 2 runs and 4 signals give 5 columns and 25 cells,
            // so 5 rows.
            SetColumnCount();
            SetRowCount();
            SetWpfContentRowColumn();
        }

        // 获取当前应该分配的Id
        int GetId()
        {
            // Ids are 1-based positions at insertion time, so each cell's Id matches its index in
            // the collection plus one after a rebuild; export bitmap names reuse it.
            return m_Contents.Count + 1;
        }
        // 往列表框加入一个显示内容
        void AddContent(CellType cellType, string content, bool isCanModify = false, Signal signal = null, string runSerial = "", string runName = "", int machineId = -1, int channelId = -1)
        {
            // The factory picks the concrete cell type from cellType; result cells become
            // WpfSignalResult and run headers WpfRunHeader, which later casts rely on.
            WpfContent wpfContent = CreateContentFactroy.CreateWpfContent(GetId(), cellType, content, isCanModify, signal, runSerial, runName, machineId, channelId);
            m_Contents.Add(wpfContent);
        }
        // 关于列表框的事件
        void AddEvent()
        {
            // Subscribes the three interaction handlers; RemoveEvent mirrors these lines one for
            // one, so any handler added here must also be removed there.
            m_ContentListBox.SelectionChanged += new SelectionChangedEventHandler(m_ContentListBox_SelectionChanged);
            m_ContentListBox.KeyDown += new KeyEventHandler(ListBox_KeyDown);
            m_ContentListBox.MouseDoubleClick += new MouseButtonEventHandler(ListBox_MouseDoubleClick);
        }
        void RemoveEvent()
        {
            m_ContentListBox.SelectionChanged -= new SelectionChangedEventHandler(m_ContentListBox_SelectionChanged);
            m_ContentListBox.KeyDown -= new KeyEventHandler(ListBox_KeyDown);
            m_ContentListBox.MouseDoubleClick -= new MouseButtonEventHandler(ListBox_MouseDoubleClick);
        }

        // 获取当前选择的WPF控件
        WpfContent GetCurrentSelect()
        {
            // Returns the first cell flagged as selected; the selection handlers clear the old
            // flag before setting a new one, so at most one cell is expected to be flagged.
            WpfContent result = null;
            foreach (WpfContent w in m_Contents)
            {
                if (w.GetIsSelect())
                {
                    result = w;
                    break;
                }
            }
            return result;
        }
        // 查找超阈值
        public void FindYuValue()
        {
            // Moves the highlight to the next result at or above the threshold, cycling through
            // matches on repeated calls.
            string yuvalue = VesseleParam.Instance.GetYuValue();
            if (string.IsNullOrEmpty(yuvalue)) { MessageBox.Show(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_StrayVibManager_ThresholdHint)); return; }

            // 去除当前的高亮行
            WpfContent oldSelect = GetCurrentSelect();
            // The previous highlight is cleared first, but the reference is kept to find where to
            // continue the cycle.
            if (oldSelect != null) { oldSelect.SetSelect(false); }

            // 计算结果
            List<WpfSignalResult> results = GetWpfSignalResult();
            // Results with empty content are left out of the comparison, so cells not yet
            // calculated never count as matches.
            if (results.Count==0) { return; }

            List<WpfSignalResult> nonEmptyResult = new List<WpfSignalResult>();
            foreach (WpfSignalResult result in results)
            {
                if (!string.IsNullOrEmpty(result.Content))
                {
                    nonEmptyResult.Add(result);
                }
            }
            if (nonEmptyResult.Count==0) { return; }

            // 大于阈值
            float threshold = ExtFun.ToFloat(yuvalue);
            List<WpfSignalResult> resultShow = new List<WpfSignalResult>();
            foreach (WpfSignalResult result in nonEmptyResult)
            {
                // Matches use greater-or-equal here, while the Word export keeps only values
                // strictly above the threshold.
                if (ExtFun.ToFloat(result.GetResult().m_Value)>=threshold)
                {
                    resultShow.Add(result);
                }
            }

            WpfSignalResult resultFocus = null;
            // When nothing reaches the threshold, the first non-empty result in
            // WpfSignalResult.Sort order gets the focus instead.
            if (resultShow.Count == 0) // 没有大于阈值的结果 显示最小的那个
            {
                List<WpfSignalResult> resultTemp = new List<WpfSignalResult>(nonEmptyResult);
                resultTemp.Sort(WpfSignalResult.Sort);
                // The sort runs on a copy so the list of non-empty results is left in grid order.
                resultFocus = resultTemp[0];
            }
            else
            {
                resultShow.Sort(WpfSignalResult.Sort); // 排序一下
                // This flag is set after a confirmed edit in ModifyWindow; it restarts the cycle
                // at the first match once and is then reset.
                if (VesseleParam.Instance.GetIsFindFromMax()) // 从左上角开始查找
                {
                    // Clearing the flag here makes the next call continue from the current
                    // highlight instead of starting over.
                    VesseleParam.Instance.SetIsFindFromMax(false);
                    resultFocus = resultShow[0];
                }
                else
                {
                    // With no earlier highlight the search starts at the first match in sorted
                    // order.
                    if (oldSelect == null)
                    {
                        resultFocus = resultShow[0];
                    }
                    else
                    {
                        // Compares by reference to find the previous highlight among the matches;
                        // if it is not a match (for example a header cell) index stays -1 and
                        // nothing is highlighted.
                        int index = -1;
                        for (int i = 0; i < resultShow.Count; i++) // 查找oldSelect的索引
                        {
                            WpfSignalResult result = resultShow[i];
                            if (result == oldSelect)
                            {
                                index = i;
                                break;
                            }
                        }
                        // Steps to the following match and wraps to the first after the last; with
                        // 3 matches and the highlight on index 2, index becomes 0.
                        if (index != -1) // 找到了
                        {
                            if (index == resultShow.Count - 1)
                            {
                                index = 0;
                            }
                            else
                            {
                                index++;
                            }
                            resultFocus = resultShow[index];
                        }
                    }
                }
            }

            // Only the chosen result is selected and scrolled into view; the ListBox selection
            // itself is not changed here.
            if (resultFocus != null)
            {
                resultFocus.SetSelect(true); // 设置选择
                // ScrollIntoView is needed because the grid can hold many more rows than fit on
                // screen.
                m_ContentListBox.ScrollIntoView(resultFocus); // 滚动到可视区域
            }
        }
        // 计算
        public void Cal()
        {
            // If any cell already has a result the user must confirm, because CalResult
            // recalculates every result cell and replaces earlier results.
            bool isExistCalResult = IsExistCalResult();
            bool isContinue = true;
            if (isExistCalResult)
            {
                if (MessageBox.Show(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_FoundOtherResult), MultiLanguage.GetText((int)MultiLanguageEnum.MLE_Hint), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    isContinue = false;
                }
            }
            if (isContinue)
            {
                // true makes a missing minimum amplitude show a hint instead of returning
                // silently.
                CalResult(true);
            }
        }
        // 计算结果
        private void CalResult(bool isShowTip)
        {
            // The minimum amplitude is read as text from the shared parameters and converted once
            // per result call below.
            string minamp = VesseleParam.Instance.GetMinAmp();
            if (string.IsNullOrEmpty(minamp)) // 没有设置小幅值
            {
                if (isShowTip)
                {
                    MessageBox.Show(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_StrayVibManager_AmpHint));
                }
                return;
            }

            // 去除当前的高亮行
            WpfContent oldSelect = GetCurrentSelect();
            if (oldSelect != null) { oldSelect.SetSelect(false); }

            // 计算结果
            try
            {
                string hint=MultiLanguage.GetText((int)MultiLanguageEnum.MLE_StrayVibManager_Analysing);
                List<WpfSignalResult> allSignalResult = GetWpfSignalResult();
                // Groups result cells by run serial so calculation proceeds run by run; each group
                // keeps the cells' order from the grid.
                Dictionary<string, List<WpfSignalResult>> keyWpfSignal = new Dictionary<string, List<WpfSignalResult>>();
                foreach (WpfSignalResult result in allSignalResult)
                {
                    string runSerial = result.GetRunSerial();
                    if (keyWpfSignal.ContainsKey(runSerial))
                    {
                        keyWpfSignal[runSerial].Add(result);
                    }
                    else
                    {
                        List<WpfSignalResult> lstResult = new List<WpfSignalResult>();
                        lstResult.Add(result);
                        keyWpfSignal.Add(runSerial, lstResult);
                    }
                }

                // Each result is calculated in place with the minimum amplitude, and the tip shows
                // the run and signal name of the current one.
                foreach (string key in keyWpfSignal.Keys)
                {
                    List<WpfSignalResult> lstWpfSignalResult = keyWpfSignal[key];
                    foreach (WpfSignalResult wpfSignalResult in lstWpfSignalResult)
                    {
                        string log = string.Format(hint, wpfSignalResult.GetRunName() + "-" + wpfSignalResult.GetSignal().GetName());
                        m_MainController.ShowTip(log,false);
                        // An exception from any result ends the whole loop; results calculated
                        // before it stay, later ones keep their previous state.
                        wpfSignalResult.CalResult(ExtFun.ToFloat(minamp));
                    }
                }
            }
            catch { }
            finally
            {
                // Runs on both success and failure so the progress tip is always hidden.
                m_MainController.HideTip();
            }
        }

        // 查找对应类型的内容列表
        List<WpfContent> GetContents(CellType cellType)
        {
            // Linear scan in grid order, so the returned cells keep their row-major order; callers
            // rely on this for run header order.
            List<WpfContent> result = new List<WpfContent>();
            foreach (WpfContent wpfContent in m_Contents)
            {
                if (wpfContent.CellType == cellType)
                {
                    result.Add(wpfContent);
                }
            }
            return result;
        }
        // 是否有计算结果
        bool IsExistCalResult()
        {
            // Stops at the first result cell that already has a computed value.
            bool isExistCalResult = false;
            List<WpfSignalResult> lstWpfSignalResult = GetWpfSignalResult();
            foreach (WpfSignalResult wpfSignalResult in lstWpfSignalResult)
            {
                if (wpfSignalResult.IsCalResult())
                {
                    isExistCalResult = true;
                    break;
                }
            }
            return isExistCalResult;
        }
        // 获取WpfSignalResult
        List<WpfSignalResult> GetWpfSignalResult()
        {
            // Filters by cell type and then by runtime type, so a SignalResult cell that is not a
            // WpfSignalResult is skipped instead of failing a cast.
            List<WpfSignalResult> results = new List<WpfSignalResult>();
            List<WpfContent> contents = GetContents(CellType.SignalResult);
            foreach (WpfContent content in contents)
            {
                if (content is WpfSignalResult)
                {
                    WpfSignalResult result = content as WpfSignalResult;
                    results.Add(result);
                }
            }
            return results;
        }

        // 列表框选择发生改变
        void m_ContentListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection, such as during a rebuild, raises this event with no selected
            // item, which returns here.
            object objItem = m_ContentListBox.SelectedItem;
            if (objItem == null) { return; }

            WpfContent oldSelect = objItem as WpfContent;
            // Header cells and other cell types without selection support keep the existing
            // highlight.
            if (!WpfContent.IsSupportSelect(oldSelect.CellType)) { return; }

            // 去除当前的高亮行
            WpfContent wpfContent = GetCurrentSelect();
            if (wpfContent != null) { wpfContent.SetSelect(false); }
            // 给当前选择的行加高亮
            oldSelect.SetSelect(true);
        }

        // 列表框双击事件
        void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The original source is the visual element that was hit, whose DataContext is the
            // cell under the pointer.
            ShowWindow(e.OriginalSource);
        }
        // 列表框键盘去下事件
        void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter opens the edit window; other keys keep the ListBox's default behavior.
            if (e.Key == Key.Return)
            {
                ShowWindow(e.OriginalSource);
            }
        }
        // 显示了修改窗口
        void ShowWindow(object obj)
        {
            // Opens ModifyWindow only for a calculated result cell whose recalculation returns at
            // least one ResultInfo.
            WpfSignalResult wpfSignalResult = null;
            List<ResultInfo> lstResultInfo = null;
            bool isExistResult = CheckIsExistResult(obj,out wpfSignalResult,out lstResultInfo);
            if (isExistResult)
            {
                ShowWindow(wpfSignalResult, lstResultInfo);
            }
        }
        /// <summary>
        /// Returns true and fills both outputs when the element belongs to a calculated result
        /// cell; result can be set while the method still returns false.
        /// </summary>
        bool CheckIsExistResult(object sender, out WpfSignalResult result, out List<ResultInfo> lstResultInfo)
        {
            result = null;
            lstResultInfo = null;
            bool isExistResult = false;
            if (sender is FrameworkElement)
            {
                FrameworkElement ele = sender as FrameworkElement;
                // Only elements bound to a WpfSignalResult qualify; header and label cells fail
                // this test.
                if (ele.DataContext is WpfSignalResult)
                {
                    result = ele.DataContext as WpfSignalResult;
                    // Cells that were never calculated do not open the window.
                    if (result.IsCalResult())
                    {
                        lstResultInfo = new List<ResultInfo>();
                        try
                        {
                            m_MainController.ShowTip(string.Format(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_StrayVibManager_Analysing),""),false);
                            // This overload fills lstResultInfo with the detailed results shown in
                            // the window; any exception is swallowed and leaves the list as far as
                            // it got.
                            result.CalResult(ExtFun.ToFloat(VesseleParam.Instance.GetMinAmp()),ref lstResultInfo);
                        }
                        catch { }
                        finally
                        {
                            m_MainController.HideTip();
                        }
                        // An empty list means nothing to edit, so no window is opened.
                        if (lstResultInfo.Count>0)
                        {
                            isExistResult = true;
                        }
                    }
                }
            }
            return isExistResult;
        }
        void ShowWindow(WpfSignalResult wpfSignalResult,List<ResultInfo> lstResultInfo)
        {
            // The window is modal and owned by the main window, so it stays on top and blocks the
            // grid until closed.
            ModifyWindow win = new ModifyWindow();
            win.Owner = Application.Current.MainWindow;
            win.SetParam(wpfSignalResult,ExtFun.ToFloat(VesseleParam.Instance.GetMinAmp()),lstResultInfo);
            win.ShowDialog();
            // After a confirmed edit the next threshold search starts again from the first match.
            if (win.IsOK) VesseleParam.Instance.SetIsFindFromMax(true);
        }

        // 显示文本框
        void DisplayContentTextBox_Click(object sender, MouseButtonEventArgs e)
        {
            // Closes every open editor first, so only one cell can be in edit mode at a time.
            foreach (WpfContent wpfContent in m_Contents)
            {
                wpfContent.IsTextBlockVisible = true;
                wpfContent.IsTextBoxVisible = false;
            }

            // 当前双击的
            TextBlock resultTextBlock = sender as TextBlock;
            // The sender is the TextBlock inside the template; its DataContext is the cell.
            if (resultTextBlock == null) { return; }
            WpfContent wpfContent2 = GetWpfContent(resultTextBlock);
            if (wpfContent2 == null) { return; }

            // Cells created with isCanModify false, such as IDs, channel numbers and result
            // values, stay read-only.
            if (!wpfContent2.IsCanModify) { return; } // 不可以编辑

            // Swaps the display to the TextBox, which is expected to be bound to the same cell.
            wpfContent2.IsTextBlockVisible = false;
            wpfContent2.IsTextBoxVisible = true;
        }
        // 内容文本框 快捷键事件
        void ContentTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits through the same path as losing focus, so both ways of finishing
                // an edit behave the same.
                ContentTextBox_LostFocus(sender, e);
            }
        }
        // 内容文本框 失去焦点事件
        void ContentTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox resultTextBox = sender as TextBox;
            if (resultTextBox == null) { return; }
            WpfContent wpfContent = GetWpfContent(resultTextBox);
            if (wpfContent == null) { return; }

            // 文本框 改成
            wpfContent.Content = resultTextBox.Text;

            // Returns the cell to display mode after its Content has been updated from the
            // TextBox.
            wpfContent.IsTextBlockVisible = true;
            wpfContent.IsTextBoxVisible = false;
        }
        // 从对象中取得一个WpfContent  因为WpfContent作为了对象的绑定数据源
        WpfContent GetWpfContent(FrameworkElement element)
        {
            // Elements in the template take the cell as DataContext; any other DataContext gives
            // null, and callers then do nothing.
            WpfContent result = null;
            if (element.DataContext is WpfContent)
            {
                result = element.DataContext as WpfContent;
            }
            return result;
        }

        // 移动
        private void SetMoveContextMenuEnable(bool isLeftEnable, bool isRightEnable)
        {
            ((MenuItem)(m_MoveContextMenu.Items[0])).IsEnabled = isLeftEnable;
            ((MenuItem)(m_MoveContextMenu.Items[1])).IsEnabled = isRightEnable;
        }
        /// <summary>
        /// Returns the ListBox's own selection, which can differ from the highlight flag set by
        /// FindYuValue.
        /// </summary>
        private WpfContent GetListBoxSelectItem()
        {
            object obj = m_ContentListBox.SelectedItem;
            if (obj == null) { return null; }
            return obj as WpfContent;
        }
        private void moveContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Both items are disabled first, so any selection that is not a movable header leaves
            // the menu inactive.
            SetMoveContextMenuEnable(false, false);
            WpfContent wpfContent = GetListBoxSelectItem();
            if (wpfContent != null)
            {
                // IsSupportMove decides by cell type; only run headers are expected to pass.
                bool isSupportMove = WpfContent.IsSupportMove(wpfContent.CellType);
                if (isSupportMove)
                {
                    List<WpfContent> lstContent = GetContents(CellType.RunNameHeader);
                    List<WpfRunHeader> lstRunNameHeader = new List<WpfRunHeader>();
                    foreach (WpfContent content in lstContent)
                    {
                        lstRunNameHeader.Add(content as WpfRunHeader);
                    }
                    // Run headers in grid order give each header's column position among the runs.
                    int index = lstRunNameHeader.IndexOf(wpfContent as WpfRunHeader);
                    // The first header cannot move left and the last cannot move right; with three
                    // headers and the middle one selected (index 1), both items are enabled.
                    SetMoveContextMenuEnable(index != 0, index != lstRunNameHeader.Count - 1);
                }
            }
        }
        // 向左移动
        private void LeftMoveClick(object sender, RoutedEventArgs e)
        {
            // The menu's enabled state guards these handlers, so a header is expected to have a
            // left neighbor here.
            WpfContent wpfContent = GetListBoxSelectItem();
            if (wpfContent == null) { return; }

            // Cells that are not run headers end the handler without change.
            WpfRunHeader currentWpfRunHeader = wpfContent as WpfRunHeader;
            if (currentWpfRunHeader == null) { return; }

            List<WpfContent> lstContent = GetContents(CellType.RunNameHeader);
            List<WpfRunHeader> lstRunNameHeader = new List<WpfRunHeader>();
            foreach (WpfContent content in lstContent)
            {
                lstRunNameHeader.Add(content as WpfRunHeader);
            }

            // Swaps the header with its left neighbor in a copied list; the grid itself is changed
            // only by the rebuild below.
            int index = lstRunNameHeader.IndexOf(currentWpfRunHeader);
            WpfRunHeader temp = lstRunNameHeader[index - 1];
            lstRunNameHeader[index - 1] = lstRunNameHeader[index];
            lstRunNameHeader[index] = temp;

            // Rebuilding from the reordered headers moves the whole result column, and the rebuild
            // copies computed results into the new cells.
            RefreshListBox(lstRunNameHeader);
        }

        // 向右移动
        private void RightMoveClick(object sender, RoutedEventArgs e)
        {
            WpfContent wpfContent = GetListBoxSelectItem();
            if (wpfContent == null) { return; }

            WpfRunHeader currentWpfRunHeader = wpfContent as WpfRunHeader;
            if (currentWpfRunHeader == null) { return; }

            List<WpfContent> lstContent = GetContents(CellType.RunNameHeader);
            List<WpfRunHeader> lstRunNameHeader = new List<WpfRunHeader>();
            foreach (WpfContent content in lstContent)
            {
                lstRunNameHeader.Add(content as WpfRunHeader);
            }

            int index = lstRunNameHeader.IndexOf(currentWpfRunHeader);
            // Mirror of LeftMoveClick: swaps the header with its right neighbor before rebuilding.
            WpfRunHeader temp = lstRunNameHeader[index];
            lstRunNameHeader[index] = lstRunNameHeader[index+1];
            lstRunNameHeader[index+1] = temp;

            RefreshListBox(lstRunNameHeader);
        }
        void RefreshListBox(List<WpfRunHeader> lstRunHeader)
        {
            // Translates headers back to RunInfo by serial number, keeping header order; a header
            // whose serial is no longer in the project is dropped.
            List<RunInfo> lstRunInfo = new List<RunInfo>();
            List<RunInfo> lstAllRunInfo = m_IProject.GetRunInfo();
            foreach (WpfRunHeader head in lstRunHeader)
            {
                foreach (RunInfo info in lstAllRunInfo)
                {
                    // Serial numbers are compared as strings, so they must match exactly.
                    if (head.GetRunSerial() == info.RunSerialNumber)
                    {
                        lstRunInfo.Add(info);
                        break;
                    }
                }
            }
            // The rebuild can be slow, so a wait tip is shown and always hidden; an exception here
            // leaves the grid as far as the rebuild got.
            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_PleaseWait), false);
                RefreshListBox(lstRunInfo);
            } catch (Exception) { }
            finally
            {
                m_MainController.HideTip();
            }
        }
        // 加载测点号
        public void LoadVesselNumber(string fileName)
        {
            // A missing file returns without any message.
            if (!System.IO.File.Exists(fileName)) return;
            Dictionary<string, string> dicNameNumber = new Dictionary<string, string>();
            // 找到数据  2012-07-17 Key是名称  Value是测点号
            bool isSuccess = false;
            try
            {
                // Reads pairs from the first worksheet columns of an Excel file and fills the
                // vessel number cells.
                m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_LoadingPointNumber), false);

                // A file Excel cannot open shows a warning and returns; the finally block still
                // runs and hides the tip.
                bool isExist = MSExcel.Open(fileName);
                if (isExist == false)
                {
                    MSExcel.Dispose();
                    WpfUtil.WinMsgBox((int)MultiLanguageEnum.MLE_File_CannotOpenFile, DHMsgBoxIcon.Warning);
                    return;
                }
                // Reading begins at row 2, so row 1 is never read.
                int row = 2;

                // Column 1 holds the channel key and column 2 the vessel number.
                while (true)
                {
                    string num = MSExcel.GetCellValue(row, 1);
                    string col = MSExcel.GetCellValue(row, 2);
                    // The row counter advances before the stop check so the loop always moves
                    // forward.
                    row++;
                    // The first row with either cell blank ends the import, so any rows after a
                    // gap are ignored.
                    if (string.IsNullOrEmpty(num) || string.IsNullOrEmpty(col)) // 结束了
                    {
                        break;
                    }
                    // Keys without a dash are skipped because SetVesselNumber splits the key at
                    // the dash.
                    if (num.Contains("-")) // 保证是6-5的形式
                    {
                        // A repeated key keeps the value from the last row where it appears.
                        if (dicNameNumber.ContainsKey(num))
                        {
                            dicNameNumber[num] = col;
                        }
                        else
                        {
                            dicNameNumber.Add(num, col);
                        }
                    }
                }

                // Only reached when every row was read without an exception, which decides the
                // success message below.
                SetVesselNumber(dicNameNumber);
                isSuccess = true;
            }
            catch (Exception) { }
            finally
            {
                // Excel is released on every path, including failures.
                m_MainController.HideTip();
                MSExcel.Dispose();
            }

            // Any exception during reading or assignment ends up in the failure message.
            if (isSuccess)
            {
                DHMsgBox.Show((int)MultiLanguageEnum.MLE_File_ImportPointNameSuccess, DHMsgBoxIcon.Information, null, false, 9);
            }
            else
            {
                DHMsgBox.Show((int)MultiLanguageEnum.MLE_File_ImportPointNameFailure, DHMsgBoxIcon.Information, null, false, 9);
            }
        }
        // 设置测点号
        void SetVesselNumber(Dictionary<string, string> dicNameNumber)
        {
            // Vessel number cells come one per signal row, in grid order.
            List<WpfContent> lstVesselNumber = GetContents(CellType.VesselNumberValue);
            if (lstVesselNumber.Count == 0) { return; }
            List<WpfSignalContent> lstContent = new List<WpfSignalContent>();
            foreach (WpfContent content in lstVesselNumber)
            {
                lstContent.Add(content as WpfSignalContent);
            }
            // No cells or no entries leave all vessel numbers unchanged.
            if (dicNameNumber == null || dicNameNumber.Count == 0) { return; }
            foreach (string key in dicNameNumber.Keys)
            {
                // Splits the key at its first dash: the characters from position 2 up to the dash
                // give the machine number, the rest after the dash the channel number.
                int index = key.IndexOf("-");
                // For a key whose dash sits at index 4, Substring(2, 2) takes characters 2 and 3
                // as the machine number.
                int machineId = ExtFun.ToInt(key.Substring(2, index - 2));
                int channelId = ExtFun.ToInt(key.Substring(index + 1));
                foreach (WpfSignalContent content in lstContent)
                {
                    // Imported numbers are 1-based and the stored ids 0-based, so machine 3,
                    // channel 5 in the file matches the cell with ids 2 and 4; only the first
                    // matching cell is set.
                    if (content.GetMachineId() == machineId - 1 && content.GetChannelId() == channelId - 1)
                    {
                        content.Content = dicNameNumber[key];
                        break;
                    }
                }
            }
        }
        // 释放
        public void Dispose()
        {
            // The layout is saved before detaching and disposing, so the grid contents still exist
            // when written.
            SaveLayOut();
            // Handlers are detached so the disposed view no longer reacts to ListBox input.
            RemoveEvent();
            // ProjectItem is released and set to null; SetParam creates a new one.
            if (m_ProjectItem != null)
            {
                m_ProjectItem.Dispose();
                m_ProjectItem = null;
            }
        }

        // 属性改变
        public void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged for bindings on this control; nothing is raised when no
            // handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region 保存打开工程的时候 需要保存 当前的工程内容
        // --------------------------------------------------------------------------------
        /// <summary>
        /// 保存工程的时候 保存当前工程界面的布局
        /// </summary>
        /// <returns></returns>
        public void SaveLayOut()
        {
            // Writes every cell, in grid order, to Data.xml in the project directory; a project
            // without a directory is not saved.
            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            string directory = PathHelper.GetProjectDirectory(projectInfo);
            if (string.IsNullOrEmpty(directory)) { return; }
            string layOutfileName = Path.Combine(directory, LayOutFileName);
            // The old file is deleted first so the new document replaces it completely.
            if (File.Exists(layOutfileName))
            {
                File.Delete(layOutfileName);
            }
            // 创建一个xml
            XmlElement startElement;
            // The root element comes from the shared XML helper; all cells go under a single
            // WpfContents element.
            XmlDocument doc = Utility.NewXmlDoc(XML_ROOT, out startElement);
            XmlElement wpfContentsElement = doc.CreateElement(XML_WPFCONTENTS);

            // Each cell writes its own state into its element, and the element order keeps the
            // row-major layout that LoadLayOut restores.
            foreach (WpfContent wpfContent in m_Contents)
            {
                XmlElement wpfContentElement = doc.CreateElement("WpfContent");
                wpfContent.SaveLayOut(wpfContentElement);
                wpfContentsElement.AppendChild(wpfContentElement);
            }

            startElement.AppendChild(wpfContentsElement);

            // Written on every save even with no cells, in which case an empty WpfContents element
            // is stored.
            doc.Save(layOutfileName);
        }
        // --------------------------------------------------------------------------------
        /// <summary>
        /// 工程打开的时候 需要加载工程列表中的内容
        /// </summary>
        /// <returns></returns>
        private void LoadLayOut()
        {
            // The grid is cleared first, so a project without a layout file opens with an empty
            // grid.
            ClearContent();
            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            string directory = PathHelper.GetProjectDirectory(projectInfo);
            // Without a project directory the grid stays empty and the counts are not recomputed.
            if (string.IsNullOrEmpty(directory)) { return; }
            string layOutfileName = Path.Combine(directory, LayOutFileName);

            // A missing file or root returns with the grid still cleared.
            XmlNode startNode = Utility.GetXmlNode(layOutfileName, XML_ROOT);
            if (startNode == null)
            {
                return;
            }

            XmlNode wpfContentsNode = startNode.SelectSingleNode(XML_WPFCONTENTS);
            if (wpfContentsNode != null)
            {
                XmlNodeList wpfContentNodes = wpfContentsNode.SelectNodes("WpfContent");
                if (wpfContentNodes != null && wpfContentNodes.Count > 0)
                {
                    try
                    {
                        m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_Project_LoadLastLayout), false);
                        // Cells are recreated in file order, which rebuilds the same row-major
                        // layout that was saved.
                        for (int index = 0; index < wpfContentNodes.Count; index++)
                        {
                            XmlNode wpfContentNode = wpfContentNodes[index];
                            // Each cell rebuilds itself from its node against the current project;
                            // an exception stops loading, and the cells read so far stay.
                            WpfContent wpfContent = WpfContent.LoadLayOut(m_IProject, wpfContentNode);
                            m_Contents.Add(wpfContent);
                        }
                    }
                    catch { }
                    finally
                    {
                        m_MainController.HideTip();
                    }
                }
            }

            // Counts are recomputed from the loaded headers and cells, as after a normal rebuild.
            SetColumnCount();
            SetRowCount();
            SetWpfContentRowColumn();
        }
        #endregion

        #region 栅格和行划分
        // 列数
        int _ColumnCount;
        /// <summary>
        /// Setting the count redefines the Grid columns right away.
        /// </summary>
        int ColumnCount
        {
            get
            {
                return _ColumnCount;
            }
            set
            {
                // The backing field is stored first because the reset reads it.
                _ColumnCount = value;
                ResetGridColumnDefinitions();
            }
        }
        // 行数
        int _RowCount;
        /// <summary>
        /// Setting the count redefines the Grid rows right away.
        /// </summary>
        int RowCount
        {
            get
            {
                return _RowCount;
            }
            set
            {
                // The backing field is stored first because the reset reads it.
                _RowCount = value;
                ResetGridRowDefinitions();
            }
        }
        /// <summary>
        /// The panel that lays out the ListBox cells; it is null until Grid_Loaded runs, and the
        /// resets skip their work until then.
        /// </summary>
        Grid m_Grid;
        void ResetGridColumnDefinitions()
        {
            // Before the Grid is loaded only the count is kept; Grid_Loaded applies it later.
            if (m_Grid == null) { return; }
            m_Grid.ColumnDefinitions.Clear();
            // Three or fewer columns means no run columns, and the Grid keeps no column
            // definitions.
            if (_ColumnCount <= 3) { return; }

            // Fixed widths for the ID, channel and vessel number columns: 50, 80 and 80 pixels.
            m_Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Pixel) });
            m_Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(80, GridUnitType.Pixel) });
            m_Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(80, GridUnitType.Pixel) });
            // Run columns share the remaining width equally, each at least 120 pixels; 2 runs give
            // 5 columns in all.
            for (int i = 0; i < (_ColumnCount - FixedColumnCount); i++)
            {
                m_Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star),MinWidth=120 });
            }
        }
        void ResetGridRowDefinitions()
        {
            if (m_Grid == null) { return; }
            m_Grid.RowDefinitions.Clear();
            // Every row has a fixed height of 25 pixels, the header row included.
            for (int i = 0; i < _RowCount; i++)
            {
                m_Grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            }
        }

        // 计算列数
        void SetColumnCount()
        {
            List<WpfContent> lstContent = GetContents(CellType.RunNameHeader);
            // One column per run header plus the three fixed columns.
            ColumnCount = FixedColumnCount + lstContent.Count;
        }
        // 计算行数
        void SetRowCount()
        {
            int rowCount = 0;
            int contentCount = m_Contents.Count;
            // Both counts must be positive, which avoids a division by zero and gives 0 rows for
            // an empty grid.
            if (_ColumnCount > 0 && contentCount > 0)
            {
                // Integer division relies on the grid being a full rectangle, such as 25 cells in
                // 5 columns giving 5 rows.
                rowCount = contentCount / _ColumnCount;
            }
            RowCount = rowCount;
        }

        // 设置列表框元素的行列
        void SetWpfContentRowColumn()
        {
            // Passes the column count to each cell so it can place itself; this must run after
            // ColumnCount is updated.
            foreach (WpfContent content in m_Contents)
            {
                content.SetRowColumn(_ColumnCount);
            }
        }

        // Grid加载完毕
        void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // The Grid is taken from the event because it sits inside the ListBox's template and
            // cannot be reached by name.
            m_Grid = sender as Grid;
            ResetGridColumnDefinitions();
            ResetGridRowDefinitions();
        }
        #endregion

        #region 支持导出EXCEL和WORD 暂时全部使用默认值 只支持频率周期图
        // --------------------------------------------------------------------------------
        /// <summary>
        /// 保存Excel
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveExcel(string fileName)
        {
            // 获取值
            List<string> lstContent = m_Contents.Select(s => s.Content).ToList();
            // Writes every cell as text to a new workbook using the current column count; an empty
            // grid returns false without starting Excel.
            int count = lstContent.Count;
            if (count == 0) { return false; } // 没有内容
            bool isSuccess = false;

            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_Export_ExportExcel), false);
                // An exception anywhere in the export returns false, and Excel is closed in the
                // finally block.
                MSExcel.Create(false);
                int columnCount = _ColumnCount;
                // Rows are the cell count divided by the column count, the same rectangular layout
                // used for the Grid.
                int everyRowCount = count / _ColumnCount; // 每行的个数
                for (int rowIndex = 0; rowIndex < everyRowCount; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    {
                        // Excel cells are 1-based, and the leading apostrophe makes Excel keep
                        // values such as "1-5" as text.
                        MSExcel.SetCellValue(rowIndex + 1, columnIndex + 1, "'" + lstContent[rowIndex * columnCount + columnIndex]);
                    }
                }
                // The export only counts as successful once the file has been saved.
                MSExcel.Save(fileName, true);
                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                m_MainController.HideTip();
                // Excel is closed on every path, including failures.
                MSExcel.Close();
            }

            return isSuccess;
        }
        // 填充图表图片
        void FillBitmap(out List<string> lstName, out List<string> lstTimeChartBitmap, out List<string> lstFFTChartBitmap)
        {
            // Charts are written to a VesselData folder under the temp path, which is emptied on
            // each call so old images do not mix in.
            string directory = System.IO.Path.GetTempPath();
            if (!directory.EndsWith("\\")) { directory = directory + "\\"; }
            directory = directory + "VesselData\\";
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }

            // Deleting every file here means a locked file raises out of this method.
            string[] results = System.IO.Directory.GetFiles(directory);
            foreach (string result in results)
            {
                System.IO.File.Delete(result);
            }

            lstTimeChartBitmap = new List<string>();
            lstFFTChartBitmap = new List<string>();
            lstName = new List<string>();

            // Without a threshold the three lists stay empty, and the Word export then has text
            // only.
            string yuvalue = VesseleParam.Instance.GetYuValue();
            if (string.IsNullOrEmpty(yuvalue)) { return; }

            // 计算结果
            List<WpfSignalResult> results2 = GetWpfSignalResult();
            if (results2.Count == 0) { return; }

            float threshold = ExtFun.ToFloat(yuvalue);
            List<WpfSignalResult> resultShow = new List<WpfSignalResult>();
            foreach (WpfSignalResult result in results2)
            {
                // Only results strictly above the threshold get charts.
                if (ExtFun.ToFloat(result.GetResult().m_Value) > threshold)
                {
                    resultShow.Add(result);
                }
            }
            if (resultShow.Count == 0) { return; }

            // Run headers are used to find the run name of each result by column index.
            List<WpfContent> lstRunHeader = GetContents(CellType.RunNameHeader);

            // One preview of 554 by 277 pixels is reused for every chart, so each image must be
            // saved before the next refresh.
            CommonPreview preview = ChartHelper.CreateChart();
            preview.Width = 554;
            preview.Height = 277;
            FFTCal analysis = new FFTCal();
            foreach (WpfSignalResult result in resultShow)
            {
                Signal signal = result.GetSignal();
                float sampleFreq = signal.GetSampleFreq();
                // The FFT is set up again for each signal because sample frequencies can differ
                // between signals.
                analysis.SetParam(WordExportDefaultAnalysisBlockSize, sampleFreq);

                float minTime = 0, maxTime = 0;
                // The time chart covers the result's own time range.
                result.GetMinMaxTime(out minTime, out maxTime);
                ChartHelper.RefreshTimeChart(preview, signal, minTime, maxTime);
                string bitmapFileName1 = directory + "time" + result.Id + ".bmp";
                preview.ExportImage.Save(bitmapFileName1);
                lstTimeChartBitmap.Add(bitmapFileName1);

                // The frequency chart is computed at the result's time with the fixed block size.
                ChartHelper.RefreshFFTChart(preview, signal, result.GetResult().m_Time, WordExportDefaultAnalysisBlockSize, analysis);
                string bitmapFileName2 = directory + "fft" + result.Id + ".bmp";
                preview.ExportImage.Save(bitmapFileName2);
                lstFFTChartBitmap.Add(bitmapFileName2);

                // B213--RUN1
                int columnIndex = result.ColumnIndex;
                WpfContent content1 = null;
                // The run header sharing the result's column supplies the run name.
                foreach (WpfContent content in lstRunHeader)
                {
                    if (content.ColumnIndex == columnIndex)
                    {
                        content1 = content;
                        break;
                    }
                }
                // Stays empty when no header matches, and the label then holds only the vessel
                // number.
                string name1 = "";
                if (content1 != null)
                {
                    name1 = content1.Content;
                }

                // Row index of the result, used to reach the vessel number cell in the same row.
                int rowIndex = result.RowIndex;
                // Row-major index of the vessel number cell: row 3 in a 5-column grid gives 3 * 5
                // + 3 - 1 = 17.
                string name2 = m_Contents[rowIndex * _ColumnCount + FixedColumnCount - 1].Content;

                string name3 = name2; // 5-B213;
                // The label joins the vessel number and run name with a dash, such as "P7-Run2";
                // if either is empty, only the other is used.
                if (!string.IsNullOrEmpty(name1))
                {
                    if (!string.IsNullOrEmpty(name3))
                    {
                        name3 = name3 + "-";
                    }
                    name3 = name3 + name1;
                }
                lstName.Add(name3);
            }

            // The three lists stay parallel, one entry per exported result, which SaveWord relies
            // on when indexing them.
            preview.CloseChat();
        }
        // 保存WORD
        public bool SaveWord(string fileName)
        {
            bool ret = false;
            try
            {
                // Builds a Word document with the cell table first and then the time and frequency
                // charts for results above the threshold.
                m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_Export_ExportExcel), false);
                // 1、文字部分
                List<string> lstContent = m_Contents.Select(s => s.Content).ToList();
                int count = lstContent.Count;
                // Returning inside try still runs the finally block, which hides the tip and
                // releases Word.
                if (count == 0) { return false; } // 没有内容
                int columnCount = _ColumnCount;
                int rowCount = count / _ColumnCount;
                // The same row-major layout as the Grid is copied into a two-dimensional array for
                // the Word table.
                string[,] arrContent = new string[rowCount, columnCount];
                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    {
                        arrContent[rowIndex, columnIndex] = lstContent[rowIndex * columnCount + columnIndex];
                    }
                }

                // Creates the document, adds a caption, then the whole grid as one table followed
                // by a page break before the charts.
                MSOffice.MSWord.Create();
                MSOffice.MSWord.SetCaption(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_Statistics_StrayVib), 12);
                MSOffice.MSWord.MoveDown();
                MSOffice.MSWord.CreateAndFillTable(rowCount, columnCount, arrContent);
                // The page break keeps the charts apart from the table.
                MSOffice.MSWord.StartNewPage();

                // 2、图像部分
                m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_Export_ExportChart), false);
                List<string> lstName;
                List<string> lstTimeChartBitmap;
                List<string> lstFFTChartBitmap;
                // The chart images are produced only after the table is written.
                FillBitmap(out lstName,out lstTimeChartBitmap,out lstFFTChartBitmap);

                int count2 = lstName.Count;
                string hint = MultiLanguage.GetText((int)MultiLanguageEnum.MLE_StrayVibManager_AnalysingChart);
                for (int i=0;i<count2;i++)
                {
                    // The progress tip shows the 1-based chart number and the total, such as 2 of
                    // 5.
                    m_MainController.ShowTip(string.Format(hint, i + 1, count2), false);
                    string name = lstName[i];
                    string timeFileName = lstTimeChartBitmap[i];
                    string fftFileName = lstFFTChartBitmap[i];

                    // Each result gets its label, then a titled time chart and a titled frequency
                    // chart.
                    MSOffice.MSWord.AddParagraph(name, 12); // 标题
                    MSOffice.MSWord.MoveDown();
                    MSOffice.MSWord.AddParagraph(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_TimeChart), 12); // 标题
                    MSOffice.MSWord.MoveDown();
                    MSOffice.MSWord.AddPicture(timeFileName);// 时间图
                    // The twenty cursor moves place the frequency chart below the time picture.
                    for (int index = 0; index < 20; index++)
                    {
                        MSOffice.MSWord.MoveDown();
                    }
                    MSOffice.MSWord.AddParagraph(MultiLanguage.GetText((int)MultiLanguageEnum.MLE_FreqChart), 12); // 标题
                    MSOffice.MSWord.MoveDown();
                    MSOffice.MSWord.AddPicture(fftFileName);// 频率图
                    // A page break follows each result except the last, so the document does not
                    // end with an empty page.
                    if (i != lstName.Count - 1)
                    {
                        MSOffice.MSWord.StartNewPage();
                    }
                }

                // Success is reported only after the document is saved.
                MSOffice.MSWord.Save(fileName);
                ret = true;
            }
            catch (Exception) { ret = false; }
            finally 
            {
                m_MainController.HideTip();
                // Word is released on every path, including the early return and failures.
                MSOffice.MSWord.Dispose();
            }
            return ret;
        }
        #endregion
    }
}
