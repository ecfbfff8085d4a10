/*
 * Edits a set of targets, each holding an ordered list of GongKuang rows that each pick a signal,
 * beside a Windows Forms preview chart. SetParam must run first: it gathers eligible signals from
 * the project's runs, then InitView takes the manager's nested row lists and load-signal list by
 * reference and binds both grids, so edits change the manager's data directly. TPATargets holds
 * one summary row per target and ListTPAGongKuangs that target's rows at index TargetNo - 1; each
 * structural edit updates both, then AddGongKuangs rebuilds the collection shown in dataGrid2.
 * Text edits commit on Enter or on focus loss.
 */
using Algorithm;
using ObdeVio;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MilaRix {

    public partial class AddTPATargetView : UserControl, ITPAView {
        /// <summary>
        /// 构造
        /// </summary>
        public AddTPATargetView() {
            InitializeComponent();
            // Only the collections this control owns are created here; ListTPAGongKuangs and
            // lstLoadSignals stay null until InitView takes them from the manager during SetParam.
            TPAGongKuangs = new ObservableCollection<WpfTPATargetViewParam>();
            TPATargets = new ObservableCollection<WpfAddTPATargetParam>();
            m_Listobject = new List<object>();

            InitChart();
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void InitView() {
            // These are the manager's own lists, not copies, so every Add, Remove or Clear made
            // through these fields is seen through m_TPAManagerParam too.
            ListTPAGongKuangs = m_TPAManagerParam.m_ListTPAGongKuangs;
            lstLoadSignals = m_TPAManagerParam.lstLoadSignals;

            m_targetsNum.Text = m_TPAManagerParam.m_ListTPAGongKuangs.Count.ToString();
            dataGrid.ItemsSource = TPATargets;
            dataGrid2.ItemsSource = TPAGongKuangs;
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void InitChart() {
            // The chart is a Windows Forms control, so it is docked to fill m_Panel and added to
            // that panel's Controls collection.
            m_Chart = new CommonPreview();
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(m_Chart);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            List<string> list = new List<string>();
            // Each target's rows are checked in turn, reusing list. A row without a signal stops
            // at once, and duplicate GongKuang names leave list shorter than the row count.
            // Example: rows named A, B, A give list {A, B}, and 2 differs from 3, so message 50029
            // is shown and nothing is stored.
            foreach (List<WpfAddTPATargetParam> ListTPAGongKuang in ListTPAGongKuangs) {
                foreach (WpfAddTPATargetParam item in ListTPAGongKuang) {
                    if (item.SelectedSignal == null) {
                        MessageBox.Show(MultiLanguage.GetText(50028));
                        return;
                    }
                    if (!list.Contains(item.GongKuangName)) {
                        list.Add(item.GongKuangName);
                    }
                }
                if (list.Count != ListTPAGongKuang.Count) {
                    MessageBox.Show(MultiLanguage.GetText(50029));
                    return;
                }
                list.Clear();
            }
            // The signals still free are recorded on the manager only after every target passes
            // both checks.
            m_TPAManagerParam.m_listCanSelectSignals = ListSignalCanSelect();
            MessageBox.Show(MultiLanguage.GetText(50030));
        }

        private void TextTargetName_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                // Enter reuses the focus-loss handler so both paths commit the same way.
                TextTargetName_LostFocus(sender, e);
            }
        }

        private void TextTargetName_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tBox = sender as TextBox;
            if (tBox == null || (!(tBox.DataContext is WpfAddTPATargetParam))) {
                return;
            }

            string name = tBox.Text;
            WpfAddTPATargetParam WpfAddTPATargetParam = tBox.DataContext as WpfAddTPATargetParam;
            // Unchanged text returns early, so pressing Enter and then leaving the box does not
            // rebuild the grid a second time.
            if (WpfAddTPATargetParam.TargetName == name) {
                return;
            }

            WpfAddTPATargetParam.TargetName = name;
            // Every row of the target gets the new name, because dataGrid2 and the menu handlers
            // match rows to a target by TargetName.
            for (int i = 0; i < ListTPAGongKuangs[WpfAddTPATargetParam.TargetNo - 1].Count; i++) {
                ListTPAGongKuangs[WpfAddTPATargetParam.TargetNo - 1][i].TargetName = name;
            }

            AddGongKuangs();
        }

        private void TextGongKuangNum_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                TextGongKuangNum_LostFocus(sender, e);
            }
        }

        private void TextGongKuangNum_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tBox = sender as TextBox;
            if (tBox == null || (!(tBox.DataContext is WpfAddTPATargetParam))) {
                return;
            }

            int num;
            // IntegerCheck accepts only digits, so text such as "-3" or "2.5" fails here. TryParse
            // rejects digit strings too long for int, and those are refused here as well.
            if (IntegerCheck(tBox.Text.ToString())) {
                // Example: "0" passes the digit check yet fails num < 1, so message 50009 is shown
                // and the count stays as it was.
                if (!int.TryParse(tBox.Text, out num) || num < 1) {
                    MessageBox.Show(MultiLanguage.GetText(50009));
                    return;
                }
            }
            else {
                MessageBox.Show(MultiLanguage.GetText(50009));
                return;
            }

            int gongKuangNum = ExtFun.ToInt(tBox.Text);
            WpfAddTPATargetParam WpfAddTPATargetParam = tBox.DataContext as WpfAddTPATargetParam;
            // An unchanged count returns here and leaves the target's rows untouched.
            if (WpfAddTPATargetParam.GongKuangNum == gongKuangNum) {
                return;
            }

            WpfAddTPATargetParam.GongKuangNum = gongKuangNum;
            // Changing the count discards all of the target's rows, with their names and chosen
            // signals, and creates num blank rows that carry the target's number and name.
            ListTPAGongKuangs[WpfAddTPATargetParam.TargetNo - 1].Clear();
            for (int i = 0; i < num; i++) {
                WpfAddTPATargetParam newItem = new WpfAddTPATargetParam();
                newItem.TargetName = WpfAddTPATargetParam.TargetName;
                newItem.TargetNo = WpfAddTPATargetParam.TargetNo;
                HeadLisGongKuangParam headLisGongKuangParam = new HeadLisGongKuangParam();
                // The header name starts as whatever GongKuangName a new row begins with;
                // textGongKuangName_LostFocus keeps the two in step afterwards.
                headLisGongKuangParam.m_HeadGongKuangName = newItem.GongKuangName;
                headLisGongKuangParam.m_ListHeadFrame = new List<HeadListFrame>();
                newItem.m_HeadLisGongKuangParam = headLisGongKuangParam;
                ListTPAGongKuangs[WpfAddTPATargetParam.TargetNo - 1].Add(newItem);
            }

            AddGongKuangs();
        }

        /// <summary>
        /// 整理显示工况信息
        /// </summary>
        public void AddGongKuangs() {
            // Rebuilds dataGrid2's source from scratch: one entry per target, holding the same row
            // objects as ListTPAGongKuangs, so edits made through dataGrid2 land in the manager's
            // lists. Each inner list needs at least one row, because the header name comes from
            // its first row.
            TPAGongKuangs.Clear();
            for (int i = 0; i < TPATargets.Count; i++) {
                WpfTPATargetViewParam targetViewParam = new WpfTPATargetViewParam();
                targetViewParam.m_WpfAddTPATargetParam = new ObservableCollection<WpfAddTPATargetParam>();
                targetViewParam.TargetViewName = ListTPAGongKuangs[i][0].TargetName;
                for (int n = 0; n < ListTPAGongKuangs[i].Count; n++) {
                    // Index is rewritten to each row's position, which textGongKuangName_LostFocus
                    // and MenuAddItem_Click use to find the row again. For example, after an
                    // insert at position 1, the old rows 1 and 2 become 2 and 3.
                    ListTPAGongKuangs[i][n].Index = n;
                    targetViewParam.m_WpfAddTPATargetParam.Add(ListTPAGongKuangs[i][n]);
                }
                TPAGongKuangs.Add(targetViewParam);
            }
            // Stale grid references are dropped here; datagridcolumn_Loaded adds the grids back as
            // they load.
            m_Listobject.Clear();
        }

        private void textGongKuangName_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                textGongKuangName_LostFocus(sender, e);
            }
        }

        private void textGongKuangName_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tBox = sender as TextBox;
            if (tBox == null || (!(tBox.DataContext is WpfAddTPATargetParam))) {
                return;
            }

            string name = tBox.Text;
            WpfAddTPATargetParam WpfAddTPATargetParam = tBox.DataContext as WpfAddTPATargetParam;
            if (WpfAddTPATargetParam.GongKuangName == name) {
                return;
            }

            WpfAddTPATargetParam.GongKuangName = name;
            // The row is also reached by TargetNo and Index, so its header name stays equal to
            // GongKuangName, the value btnOK_Click checks for duplicates within a target.
            ListTPAGongKuangs[WpfAddTPATargetParam.TargetNo - 1][WpfAddTPATargetParam.Index].m_HeadLisGongKuangParam.m_HeadGongKuangName = name;
            ListTPAGongKuangs[WpfAddTPATargetParam.TargetNo - 1][WpfAddTPATargetParam.Index].GongKuangName = name;
        }

        /// <summary>
        /// 设置目标数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_targetsNum_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                m_targetsNum_LostFocus(sender, e);
            }
        }

        private void m_targetsNum_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tb = sender as TextBox;

            int num;
            if (IntegerCheck(tb.Text.ToString())) {
                if (!int.TryParse(tb.Text, out num) || num < 1) {
                    MessageBox.Show(MultiLanguage.GetText(50009));
                    return;
                }
            }
            else {
                MessageBox.Show(MultiLanguage.GetText(50009));
                return;
            }

            // Targets are rebuilt only when the count changes or none exist yet, so entering the
            // current count keeps all rows. A rebuild first calls ClearAllListDatas on the
            // manager.
            if (TPATargets.Count < 1 || TPATargets.Count != num) {
                TPATargets.Clear();
                m_TPAManagerParam.ClearAllListDatas();
                for (int i = 0; i < num; i++) {
                    WpfAddTPATargetParam newItem = new WpfAddTPATargetParam();
                    // Example: num = 3 gives TargetNo 1, 2 and 3, named text 50008 followed by 1,
                    // 2 and 3.
                    newItem.TargetNo = i + 1;
                    newItem.TargetName = MultiLanguage.GetText(50008) + (i + 1).ToString();
                    HeadLisGongKuangParam headLisGongKuangParam = new HeadLisGongKuangParam();
                    headLisGongKuangParam.m_HeadGongKuangName = newItem.GongKuangName;
                    headLisGongKuangParam.m_ListHeadFrame = new List<HeadListFrame>();
                    newItem.m_HeadLisGongKuangParam = headLisGongKuangParam;
                    TPATargets.Add(newItem);

                    List<WpfAddTPATargetParam> listWpfAddTPATargetParams = new List<WpfAddTPATargetParam>();
                    // Each target's row list starts as GongKuangNum references to this same target
                    // row; TextGongKuangNum_LostFocus later replaces them with separate rows.
                    for (int j = 0; j < newItem.GongKuangNum; j++) {
                        listWpfAddTPATargetParams.Add(newItem);
                    }
                    ListTPAGongKuangs.Add(listWpfAddTPATargetParams);
                }

                AddGongKuangs();
            }
        }

        /// <summary>
        /// 整数判断
        /// </summary>
        public bool IntegerCheck(string str) {
            string character = "";
            // The pattern needs one or more characters, all of them digits, so an empty box fails;
            // "007" passes and later parses to 7.
            if (Regex.IsMatch(str.Trim(character.ToCharArray()), @"^[0-9]\d*$")) {
                return true;
            }
            return false;
        }

        private void SelectSiganl_DropDownOpened(object sender, EventArgs e) {
            ComboBox cBox = sender as ComboBox;
            if (cBox == null) {
                return;
            }
            if (cBox.DataContext == null) {
                return;
            }

            WpfAddTPATargetParam WpfAddTPATargetParam = cBox.DataContext as WpfAddTPATargetParam;
            WPFSignal selectWPFSignal = WpfAddTPATargetParam.SelectWPFSignal;
            List<Signal> lstCanUsedSignal = new List<Signal>();
            if (WpfAddTPATargetParam.SelectedSignal != null) {
                lstCanUsedSignal.Add(WpfAddTPATargetParam.SelectedSignal);
            }

            List<WPFSignal> lstWPFSignal = new List<WPFSignal>();
            List<Algorithm.Signal> currentLstSelect;
            // currentLstSelect holds every row's chosen signal, this row's own included, plus the
            // load signals, so the list offers only signals that nothing uses yet.
            GetCurrentSelect(out currentLstSelect);
            foreach (Signal item in m_lstAllSignal) {
                if (currentLstSelect.Contains(item)) {
                    continue;
                }
                if (item == null) {
                    continue;
                }
                WPFSignal wpfItem = new WPFSignal();
                wpfItem.SelectedWPFSignal = item;
                string strFileName;
                // A signal with no run entry leaves strFileName null, and its item then reads as
                // "_" followed by the signal name.
                m_dictFFTFileName.TryGetValue(item, out strFileName);
                wpfItem.SelectedSignalName = strFileName + "_" + item.GetName();
                lstWPFSignal.Add(wpfItem);
                lstCanUsedSignal.Add(item);
            }
            // A fresh list is built on each opening, so it reflects choices made in other rows
            // since the last opening.
            cBox.ItemsSource = lstWPFSignal;
        }

        private void SignalsDropDownClosed(object sender, EventArgs e) {
            ComboBox cBox = sender as ComboBox;
            if (cBox == null) {
                return;
            }

            // Uses the same two-child layout as TextBlock_MouseLeftButtonDown, in reverse: child 0
            // is shown and focused again and child 1 is hidden.
            if ((!(cBox.Parent is Grid))) {
                return;
            }
            Grid parentGrid = cBox.Parent as Grid;
            parentGrid.Children[0].Visibility = System.Windows.Visibility.Visible;
            parentGrid.Children[0].Focus();
            parentGrid.Children[1].Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 获取所有可选择的通道
        /// </summary>
        public List<Signal> ListSignalCanSelect() {
            // The result is m_lstAllSignal minus every signal used by a row or by the load list,
            // kept in m_lstAllSignal's order.
            List<Signal> listCanSelectSignal = new List<Signal>();
            List<Algorithm.Signal> currentLstSelect;
            GetCurrentSelect(out currentLstSelect);

            foreach (Signal item in m_lstAllSignal) {
                if (!currentLstSelect.Contains(item)) {
                    listCanSelectSignal.Add(item);
                }
            }
            return listCanSelectSignal;
        }

        public void GetCurrentSelect(out List<Algorithm.Signal> lstSelect) {
            lstSelect = new List<Algorithm.Signal>();
            // Rows are read through TPAGongKuangs, so only rows present at the last AddGongKuangs
            // count. A signal used twice appears twice, which Contains checks ignore.
            foreach (WpfTPATargetViewParam targetViewParam in TPAGongKuangs) {
                foreach (WpfAddTPATargetParam item in targetViewParam.m_WpfAddTPATargetParam) {
                    if (item.SelectedSignal != null) {
                        lstSelect.Add(item.SelectedSignal);
                    }
                }
            }
            foreach (var item in lstLoadSignals) {
                lstSelect.Add(item);
            }
        }

        public void GetLoadSignals(List<WpfAddTargetParam> lst) {
            // The contents are replaced in place so the manager's list, shared through InitView,
            // sees the new load signals; InitView must have run first.
            lstLoadSignals.Clear();
            foreach (WpfAddTargetParam item in lst) {
                lstLoadSignals.Add(item.Signal);
            }
        }

        private void ComboBox_Loaded(object sender, RoutedEventArgs e) {
            ComboBox combobox = sender as ComboBox;
            if (combobox == null) {
                return;
            }
            // Opens the list as soon as the combo box is loaded.
            combobox.IsDropDownOpen = true;
        }

        public void SetParam(TPAManagerParam _TPAManagerParam) {
            m_TPAManagerParam = _TPAManagerParam;
            // With no runs the method returns before InitView, leaving the grids unbound and the
            // row lists null.
            List<RunInfo> lstRunInfo = m_TPAManagerParam.m_Project.GetRunInfo();
            if (lstRunInfo == null || lstRunInfo.Count == 0) {
                return;
            }

            List<int> lstSignalType = new List<int>();
            lstSignalType.Add(11);
            List<Signal> lstRunSignals = new List<Signal>();
            m_lstAllSignal = new List<Signal>();
            // The dictionary belongs to the manager and is emptied and refilled here;
            // Dictionary.Add throws if the same signal object is returned for two runs.
            m_dictFFTFileName = m_TPAManagerParam.m_dictFFTFileName;
            m_dictFFTFileName.Clear();
            foreach (RunInfo item in lstRunInfo) {
                lstRunSignals.Clear();
                // lstRunSignals is cleared before each run so it holds only that run's signals,
                // filtered by the single type code in lstSignalType.
                m_TPAManagerParam.m_Project.FindRunSignal(item.RunSerialNumber, lstSignalType, ref lstRunSignals, true, false);
                foreach (Signal signalItem in lstRunSignals) {
                    FFTAttri fftAttri = signalItem.GetAttri() as FFTAttri;
                    // Only signals whose FFT attribute has m_nType 5 are kept, each mapped to its
                    // run's name for the drop-down labels.
                    if (fftAttri.m_nType == 5) {
                        m_dictFFTFileName.Add(signalItem, item.Name);
                        m_lstAllSignal.Add(signalItem);
                    }
                }
            }

            // Mixed block sizes or an empty signal pool also return before the grids are bound.
            if (!m_TPAManagerParam.IsSameBlockSize(m_lstAllSignal) || m_lstAllSignal.Count == 0) {
                return;
            }

            ModalParam.GetDir(m_lstAllSignal[0].GetDirection(), 0);

            InitView();

            // Adds one summary row per stored target, numbered and named from its first row, with
            // GongKuangNum set to the stored row count; an empty inner list fails on [0].
            foreach (List<WpfAddTPATargetParam> wpfAddTPATargetParams in m_TPAManagerParam.m_ListTPAGongKuangs) {
                WpfAddTPATargetParam target = new WpfAddTPATargetParam();
                target.TargetNo = wpfAddTPATargetParams[0].TargetNo;
                target.TargetName = wpfAddTPATargetParams[0].TargetName;
                target.GongKuangNum = wpfAddTPATargetParams.Count;
                TPATargets.Add(target);
            }

            AddGongKuangs();
        }

        #region ViewTools

        /// <summary>
        /// Acts on the selected row of the selected target's nested grid. The loop iterates over
        /// a copy because AddGongKuangs clears m_Listobject. A target's last condition is never
        /// removed.
        /// </summary>
        private void MenuDelItem_Click(object sender, RoutedEventArgs e) {
            WpfTPATargetViewParam selectTargetViewParam = dataGrid2.SelectedItem as WpfTPATargetViewParam;
            if (selectTargetViewParam == null) {
                return;
            }

            if (MessageBox.Show(MultiLanguage.GetText(50031), MultiLanguage.GetText(50032), MessageBoxButton.OKCancel) != MessageBoxResult.OK) {
                return;
            }

            // Results are discarded as soon as the user confirms, before any row is found, so they
            // are gone even if no row ends up removed.
            m_TPAManagerParam.ClearResultDatas();
            m_TPAManagerParam.m_Headparam.Clear();
            string name = selectTargetViewParam.TargetViewName;
            foreach (object item in new List<object>(m_Listobject)) {
                DataGrid dataGrid = item as DataGrid;
                WpfAddTPATargetParam newItem = dataGrid.SelectedItem as WpfAddTPATargetParam;
                if (newItem == null || newItem.TargetName != name) {
                    continue;
                }

                // Example: a target with rows A and B loses the selected one; with only A left, a
                // second delete does nothing.
                if (ListTPAGongKuangs[newItem.TargetNo - 1].Count > 1) {
                    ListTPAGongKuangs[newItem.TargetNo - 1].Remove(newItem);
                    // Keeps the summary row's count equal to the list length shown in dataGrid.
                    TPATargets[newItem.TargetNo - 1].GongKuangNum = ListTPAGongKuangs[newItem.TargetNo - 1].Count;
                    AddGongKuangs();
                }
            }
        }

        private void MenuAddItem_Click(object sender, RoutedEventArgs e) {
            WpfTPATargetViewParam selectTargetViewParam = dataGrid2.SelectedItem as WpfTPATargetViewParam;
            if (selectTargetViewParam == null) {
                return;
            }

            string name = selectTargetViewParam.TargetViewName;
            // Iterates a copy for the same reason as MenuDelItem_Click. The new row goes right
            // after the selected one: selecting Index 1 among three rows inserts at 2, giving four
            // rows that AddGongKuangs renumbers 0 to 3.
            foreach (object item in new List<object>(m_Listobject)) {
                DataGrid dataGrid = item as DataGrid;
                WpfAddTPATargetParam selectItem = dataGrid.SelectedItem as WpfAddTPATargetParam;
                if (selectItem == null || selectItem.TargetName != name) {
                    continue;
                }

                WpfAddTPATargetParam newItem = new WpfAddTPATargetParam();
                newItem.TargetName = selectItem.TargetName;
                newItem.TargetNo = selectItem.TargetNo;
                HeadLisGongKuangParam headLisGongKuangParam = new HeadLisGongKuangParam();
                headLisGongKuangParam.m_HeadGongKuangName = newItem.GongKuangName;
                headLisGongKuangParam.m_ListHeadFrame = new List<HeadListFrame>();
                newItem.m_HeadLisGongKuangParam = headLisGongKuangParam;
                ListTPAGongKuangs[selectItem.TargetNo - 1].Insert(selectItem.Index + 1, newItem);
                TPATargets[selectItem.TargetNo - 1].GongKuangNum = ListTPAGongKuangs[selectItem.TargetNo - 1].Count;
                AddGongKuangs();
            }
        }

        private void datagridcolumn_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            DataGrid dataGrid = sender as DataGrid;
            WpfAddTPATargetParam newItem = dataGrid.SelectedItem as WpfAddTPATargetParam;
            if (newItem == null) {
                return;
            }

            // Selecting a row highlights that row's signal in the preview chart.
            m_Chart.ChangeSelectLine(newItem.SelectedSignal, false);
        }

        #endregion

        #region ITPAView

        /// <summary>
        /// Created in the constructor and released by Dispose, after which it is null.
        /// </summary>
        private CommonPreview m_Chart;

        /// <summary>
        /// Eligible signals collected by SetParam, the pool that the drop-downs and
        /// ListSignalCanSelect draw from.
        /// </summary>
        private List<Signal> m_lstAllSignal;

        /// <summary>
        /// One summary row per target, bound to dataGrid; position i matches ListTPAGongKuangs[i]
        /// and TargetNo i + 1.
        /// </summary>
        private ObservableCollection<WpfAddTPATargetParam> TPATargets;

        /// <summary>
        /// 工况参数
        /// </summary>
        private List<List<WpfAddTPATargetParam>> ListTPAGongKuangs;

        /// <summary>
        /// Per-target groups bound to dataGrid2, rebuilt only by AddGongKuangs.
        /// </summary>
        private ObservableCollection<WpfTPATargetViewParam> TPAGongKuangs;

        /// <summary>
        /// Signals taken by the load list, which are left out of every signal choice here.
        /// </summary>
        private List<Signal> lstLoadSignals;
        private TPAManagerParam m_TPAManagerParam;

        /// <summary>
        /// Nested row grids registered by datagridcolumn_Loaded; the menus and
        /// dataGrid2_SelectionChanged read their selected rows.
        /// </summary>
        private List<object> m_Listobject;

        /// <summary>
        /// Maps each signal to the name of the run it came from, used in drop-down labels.
        /// </summary>
        private Dictionary<Signal, string> m_dictFFTFileName;

        public void Dispose() {
            // The null check lets Dispose run more than once while the chart is closed only the
            // first time.
            if (m_Chart != null) {
                m_Chart.CloseChat();
                m_Chart = null;
            }
        }

        public UserControl GetUserControl() {
            return this;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null) {
                return;
            }
            if ((!(textBlock.Parent is Grid))) {
                return;
            }
            Grid parentGrid = textBlock.Parent as Grid;
            // Hides child 0, the clicked text, and shows and focuses child 1 so the editor takes
            // over; SignalsDropDownClosed restores the text.
            parentGrid.Children[0].Visibility = System.Windows.Visibility.Collapsed;
            parentGrid.Children[1].Visibility = System.Windows.Visibility.Visible;
            parentGrid.Children[1].Focus();
        }

        private void dataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            WpfTPATargetViewParam selectTargetViewParam = dataGrid2.SelectedItem as WpfTPATargetViewParam;
            if (selectTargetViewParam == null) {
                return;
            }
            string name = selectTargetViewParam.TargetViewName;
            // Only nested grids whose selected row belongs to the chosen target move the chart
            // highlight; nothing is modified, so no copy is needed.
            foreach (object item in m_Listobject) {
                DataGrid dataGrid = item as DataGrid;
                WpfAddTPATargetParam newItem = dataGrid.SelectedItem as WpfAddTPATargetParam;
                if (newItem == null) {
                    continue;
                }
                if (newItem.TargetName == name) {
                    m_Chart.ChangeSelectLine(newItem.SelectedSignal, false);
                }
            }
        }

        private void datagridcolumn_Loaded(object sender, RoutedEventArgs e) {
            // Registers each nested grid as it loads so the menu handlers can reach its selected
            // row.
            m_Listobject.Add(sender);
        }

        private void MenuTargetDelItem_Click(object sender, RoutedEventArgs e) {
            WpfAddTPATargetParam selectItem = dataGrid.SelectedItem as WpfAddTPATargetParam;
            // Deletion needs a selected target, at least one target and the user's confirmation;
            // result and header data are then cleared.
            if (selectItem != null && TPATargets.Count > 0 && MessageBox.Show(MultiLanguage.GetText(50031), MultiLanguage.GetText(50032), MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                m_TPAManagerParam.ClearResultDatas();
                m_TPAManagerParam.m_Headparam.Clear();
                TPATargets.Remove(selectItem);
                // Example: with targets 1, 2 and 3, deleting 2 removes ListTPAGongKuangs[1]. The
                // old third target becomes TargetNo 2 and, like every remaining target, takes the
                // default name with its new number, replacing any custom name.
                ListTPAGongKuangs.RemoveAt(selectItem.TargetNo - 1);
                for (int i = 0; i < TPATargets.Count; i++) {
                    TPATargets[i].TargetNo = i + 1;
                    TPATargets[i].TargetName = MultiLanguage.GetText(50008) + (i + 1).ToString();
                    for (int j = 0; j < ListTPAGongKuangs[i].Count; j++) {
                        WpfAddTPATargetParam item = ListTPAGongKuangs[i][j];
                        item.TargetNo = i + 1;
                        item.TargetName = MultiLanguage.GetText(50008) + (i + 1).ToString();
                    }
                }
                // Keeps the count box equal to TPATargets.Count, so a later Enter there finds no
                // change and does not rebuild.
                m_targetsNum.Text = TPATargets.Count.ToString();
                AddGongKuangs();
            }
        }

        private void MenuTargetAddItem_Click(object sender, RoutedEventArgs e) {
            WpfAddTPATargetParam selectItem = dataGrid.SelectedItem as WpfAddTPATargetParam;
            if (selectItem == null) {
                return;
            }

            WpfAddTPATargetParam newItem = new WpfAddTPATargetParam();
            newItem.TargetNo = selectItem.TargetNo + 1;
            newItem.TargetName = MultiLanguage.GetText(50008) + (newItem.TargetNo).ToString();
            HeadLisGongKuangParam headLisGongKuangParam = new HeadLisGongKuangParam();
            headLisGongKuangParam.m_HeadGongKuangName = newItem.GongKuangName;
            headLisGongKuangParam.m_ListHeadFrame = new List<HeadListFrame>();
            newItem.m_HeadLisGongKuangParam = headLisGongKuangParam;

            List<WpfAddTPATargetParam> listWpfAddTPATargetParams = new List<WpfAddTPATargetParam>();
            for (int j = 0; j < newItem.GongKuangNum; j++) {
                listWpfAddTPATargetParams.Add(newItem);
            }
            // Example: with three targets, selecting target 2 inserts at position 2 as TargetNo 3,
            // and the loop below renumbers the old third target to 4; selecting target 3 appends
            // instead.
            if (selectItem.TargetNo == TPATargets.Count) {
                TPATargets.Add(newItem);
                ListTPAGongKuangs.Add(listWpfAddTPATargetParams);
            }
            else {
                TPATargets.Insert(selectItem.TargetNo, newItem);
                ListTPAGongKuangs.Insert(selectItem.TargetNo, listWpfAddTPATargetParams);
            }
            // Only targets after the new one are renumbered and renamed; earlier targets keep
            // their names.
            for (int i = selectItem.TargetNo + 1; i < TPATargets.Count; i++) {
                TPATargets[i].TargetNo = i + 1;
                TPATargets[i].TargetName = MultiLanguage.GetText(50008) + (i + 1).ToString();
                for (int j = 0; j < ListTPAGongKuangs[i].Count; j++) {
                    WpfAddTPATargetParam item = ListTPAGongKuangs[i][j];
                    item.TargetNo = i + 1;
                    item.TargetName = MultiLanguage.GetText(50008) + (i + 1).ToString();
                }
            }
            m_targetsNum.Text = TPATargets.Count.ToString();
            AddGongKuangs();
        }

        #endregion ITPAView 接口实现
    }
}
