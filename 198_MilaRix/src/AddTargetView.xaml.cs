/*
 * Lets the user pair reference signals with PinXiang signals under a chosen target, operating
 * condition and frame, storing the pairs in a tree held by the shared TPAManagerParam. SetParam
 * must run first: it binds the lists, rebuilds that tree and restores the last selections. The
 * target, condition and frame combo boxes cascade, each clearing the levels below it and saving
 * its choice in m_SelectIndex, and the chosen frame's rows are copied into the grid collection.
 * Match, row delete and frame add or delete edit the stored tree and the displayed copies
 * together, while the compute and GuanXi buttons refresh the manager's GuanXi data and open modal
 * dialogs.
 */
namespace MilaRix {
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// AddTargetUserControl.xaml 的交互逻辑, 处理AddTargetUserControl.xaml的事件, 更新显示
    /// </summary>
    public partial class AddTargetView : UserControl, ITPAView {
        /// <summary>
        /// Creates the display collections that InitView later binds; m_Headparam is not created
        /// here but taken from the manager in InitView.
        /// </summary>
        public AddTargetView () {
            InitializeComponent();

            m_MatchSignals = new ObservableCollection<WpfAddTargetParam>();
            m_lstTargetNames = new ObservableCollection<string>();
            m_lstGongKuangs = new ObservableCollection<string>();
            m_lstFrameName=new ObservableCollection<string>();
            m_listDirections=new List<string>()
                {
                    "X",
                    "Y",
                    "Z",
                };
        }

        /// <summary>
        /// 释放控件资源
        /// </summary>
        public void Dispose() {
        }

        public const string ViewName = "ADDTARGETVIEW";

        /// <summary>
        /// Tree of targets, each holding operating conditions, each holding named frames with their
        /// data-grid rows; it is the manager's own list object, so edits made through it are edits
        /// to the manager's data.
        /// </summary>
        private List<Headparam> m_Headparam;

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitView() {
            // The manager's lists are taken by reference rather than copied, so GetListNames
            // refilling m_Headparam and the Input methods adding signals change the manager's data
            // too.
            m_Headparam = m_TPAManagerParam.m_Headparam;
            m_listReferenceSignals = m_TPAManagerParam.m_listReferenceSignals;
            m_listPinXiangSignals = m_TPAManagerParam.m_listPinXiangSignals;

            cmbXiangYing.ItemsSource = m_lstFrameName;
            cmbGongKuang.ItemsSource = m_lstGongKuangs;
            ListReferrnceInput.ItemsSource = m_listReferenceSignals;
            ListPingXiangInput.ItemsSource = m_listPinXiangSignals;
            cmbTarget.ItemsSource = m_lstTargetNames;
            dataGrid.ItemsSource = m_MatchSignals;
        }

        /// <summary>
        /// 输入分析信号
        /// </summary>
        public void InputReferenceSignal(List<Algorithm.Signal>listsignal) {
            // Requires SetParam to have run, since m_listReferenceSignals is null until InitView
            // assigns it. Each signal becomes a row whose display name comes from ShowSignalName
            // with true; InputPinXiangSignal differs only in passing false.
            foreach (var signal in listsignal) {
                var param = new WpfAddTargetParam();
                param.Signal = signal;
                param.ChannelName = m_TPAManagerParam.ShowSignalName(signal, true);
                m_listReferenceSignals.Add(param);
            }
        }

        public void InputPinXiangSignal(List<Algorithm.Signal> listsignal) {
            foreach (var signal in listsignal) {
                var param = new WpfAddTargetParam();
                param.Signal = signal;
                param.ChannelName = m_TPAManagerParam.ShowSignalName(signal, false);
                m_listPinXiangSignals.Add(param);
            }
        }

        /// <summary>
        /// Asks for a frame name in a modal dialog, then appends an empty frame under the selected
        /// target and condition unless that name is already used there.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            InputFrameName name= new InputFrameName();
            name.Owner = Application.Current.MainWindow;
            name.ShowDialog();

            // SetName is called again below each time the name is needed; a null result ends the
            // handler before anything changes.
            if (name.SetName() == null) {
                    return;
            }
            if (cmbTarget.SelectedItem == null) {
               return;
            }
           List<HeadLisGongKuangParam> listGongkuang = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            if (cmbGongKuang.SelectedItem == null) {
                return;
               }

            List<HeadListFrame> listframhead = listGongkuang[cmbGongKuang.SelectedIndex].m_ListHeadFrame;
            // Names are checked against both the plain and the direction frame names of the
            // condition, so a new frame cannot reuse either kind.
            if (IsContainFrameName(listframhead, name.SetName())) {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(50043));
                return;
            }
            // The new frame starts with an empty row list, which is the list btnMatch_Click later
            // appends pairs to.
            HeadListFrame headlistframe=new HeadListFrame();
            List<WpfAddTargetParam> listDataGrid=new List<WpfAddTargetParam>();

            headlistframe.m_HeadFrameName = name.SetName();
            headlistframe.m_datagridParam = listDataGrid;
            listframhead.Add(headlistframe);

             // The frame combo's list is rebuilt from the condition's frames so its order matches
             // theirs; selecting the new name then runs cmbXiangYing_SelectionChanged, which shows
             // the new frame's empty grid.
             m_lstFrameName.Clear();
             foreach (var headListFrame in listframhead) {
                m_lstFrameName.Add(headListFrame.m_HeadFrameName);
              }
            cmbXiangYing.SelectedItem = name.SetName();
        }

        /// <summary>
        /// Returns true when setname equals any non-null m_DirectionHeadFrameName or
        /// m_HeadFrameName in the list; an empty list gives false.
        /// </summary>
        public bool IsContainFrameName(List<HeadListFrame> listframhead, string setname) {
            bool result = false;
            var lstname=new List<string>();
            foreach (var headListFrame in listframhead) {
                if (headListFrame.m_DirectionHeadFrameName != null) {
                    lstname.Add(headListFrame.m_DirectionHeadFrameName);
                }
                if (headListFrame.m_HeadFrameName != null) {
                    lstname.Add(headListFrame.m_HeadFrameName); 
                }
            }
            if (lstname.Contains(setname)) {
                result = true;
            }
            return result;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e) {
            if (cmbXiangYing.SelectedItem != null) {
                    if (
                        MessageBox.Show(
                            ObdeVio.MultiLanguage.GetText(50044), 
                            ObdeVio.MultiLanguage.GetText(50032),
                          MessageBoxButton.OKCancel) == MessageBoxResult.OK) {

                        // After the user confirms with OK, the selected frame is removed by name
                        // from the current target and condition.
                        var gongkuangparam = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex];
                        gongkuangparam.m_ListHeadFrame.RemoveAt(gongkuangparam.m_ListHeadFrame.FindIndex(f => f.m_HeadFrameName == cmbXiangYing.SelectedItem.ToString()));
                        // The condition's GuanXi data and results and the manager's result data
                        // are cleared together with the frame, so none of them keep values built
                        // while the removed frame existed.
                        gongkuangparam.m_GuanXiDataParam.Clear();
                        gongkuangparam.m_GuanXiResult.Clear();

                        m_TPAManagerParam.ClearResultDatas();

                        // The frame name and grid rows are removed from the display collections as
                        // well, since those are separate copies of the stored tree.
                        m_lstFrameName.Remove(cmbXiangYing.Text.ToString());
                        m_MatchSignals.Clear();   
                }
            }
        }

        /// <summary>
        /// 点击计算按钮，弹出对话框进行计算
        /// </summary>
        private void btnCompute_Click(object sender, RoutedEventArgs e) {
            // GetGuanXiData runs on the manager before the dialog opens, and ComputeView receives
            // the same manager object this view edits.
            m_TPAManagerParam.GetGuanXiData();
            var computeview = new ComputeView();
            computeview.SetParam(m_TPAManagerParam);   
            computeview.Owner = Application.Current.MainWindow;
            computeview.ShowDialog();
        }

        public ObservableCollection<WpfAddTargetParam> m_listReferenceSignals;
        public ObservableCollection<WpfAddTargetParam> m_listPinXiangSignals;

        private void btnMatch_Click(object sender, RoutedEventArgs e) {
            // A pair is added only when a reference signal, a PinXiang signal and a frame are all
            // selected; otherwise the click does nothing.
            if (ListReferrnceInput.SelectedItem != null && ListPingXiangInput.SelectedItem != null) {
                if (cmbXiangYing.SelectedItem != null) {
                    Algorithm.Signal refsignal = m_listReferenceSignals[ListReferrnceInput.SelectedIndex].Signal;
                    var param = new WpfAddTargetParam();
                    param.Signal = refsignal;
                    // The reference column shows the signal's detail text, falling back to its
                    // display name when the detail is null or empty.
                    if (string.IsNullOrEmpty(refsignal.GetSignalDetail())) {
                        param.ReferenceInfo = m_TPAManagerParam.ShowSignalName(refsignal, true);
                    } else {
                        param.ReferenceInfo = refsignal.GetSignalDetail();
                    }
                    param.Measure = Channel.IniCfgQuery.GetMeasureMeterageName(refsignal.GetMeterageType());
                    param.Unit = refsignal.GetUnit();
                    param.PingXiangSignal = m_listPinXiangSignals[ListPingXiangInput.SelectedIndex].Signal;
                    param.PingXiang = m_TPAManagerParam.ShowSignalName(m_listPinXiangSignals[ListPingXiangInput.SelectedIndex].Signal,
                        false);
                    // Both signals must have equal analysis block sizes; otherwise a message is
                    // shown and nothing is stored.
                    if (refsignal.GetAnalysisBlockSize() != param.PingXiangSignal.GetAnalysisBlockSize()) {
                        MessageBox.Show(ObdeVio.MultiLanguage.GetText(50045));
                        return;
                    }

                    // Indexes into the target and operating condition trees by their combo boxes'
                    // SelectedIndex, so those combos' items must stay in the same order as the
                    // m_Headparam lists they were filled from. The frame is found by name.
                    var paramlist = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame.Find(f => f.m_HeadFrameName == cmbXiangYing.SelectedItem.ToString()).m_datagridParam;
                    // count is the number of earlier rows in this frame with the same reference
                    // signal, checked before it is incremented. With four such rows the loop ends
                    // at count 4 and the pair is added; with five, the fifth row meets count 4,
                    // above 3, so at most five pairs share one reference signal. An identical
                    // reference and PinXiang pair is refused as well.
                    int count = 0;
                    foreach (var wpfAddTargetParam in paramlist) {
                        if (refsignal == wpfAddTargetParam.Signal && param.PingXiangSignal == wpfAddTargetParam.PingXiangSignal) {
                            MessageBox.Show(ObdeVio.MultiLanguage.GetText(50046));
                            return;
                        }
                        if (refsignal == wpfAddTargetParam.Signal) {
                            if (count > 3) {
                                MessageBox.Show(ObdeVio.MultiLanguage.GetText(50047));
                                return;
                            }
                            count++;
                        }
                    }
                 
                    // The row is stored in the frame's list, then the grid collection is rebuilt
                    // from that list so both hold the same rows in the same order.
                    paramlist.Add(param);
                    m_MatchSignals.Clear();
                    foreach (var wpfAddTargetParam in paramlist) {
                        m_MatchSignals.Add(wpfAddTargetParam);
                    }    
                }
            }
        }
        /// <summary>
        /// Rows of the selected frame as shown in the grid; a copy of the frame's stored list that
        /// handlers refill or edit alongside it.
        /// </summary>
        ObservableCollection<WpfAddTargetParam> m_MatchSignals;
        ObservableCollection<string> m_lstTargetNames;
        ObservableCollection<string> m_lstGongKuangs;
        ObservableCollection<string> m_lstFrameName;

        /// <summary>
        /// Fills the target combo from m_Headparam in the same order, which the SelectedIndex
        /// lookups elsewhere depend on.
        /// </summary>
        private void cmbTarget_Loaded(object sender, RoutedEventArgs e) {
            foreach(var item in m_Headparam){
                m_lstTargetNames.Add(item.m_targetHeadName );
             }
        }

        private void dataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            ChangeSelectLine();
        }
        public void ChangeSelectLine() {
            var selSignal = dataGrid.SelectedItem as WpfAddTargetParam;
        }

        /// <summary>
        /// Must run before any other use of the view: it binds the lists, rebuilds m_Headparam from
        /// the manager's m_ListTPAGongKuangs, and then restores the saved selections.
        /// </summary>
        public void SetParam(TPAManagerParam _TPAManagerParam) {
            m_TPAManagerParam = _TPAManagerParam;
            
            InitView();
            GetListNames(m_TPAManagerParam.m_ListTPAGongKuangs);
            if (cmbTarget.Items != null)
            {
                // When the combos hold items, setting the target index fires
                // cmbTarget_SelectionChanged, which fills the condition combo; the condition index
                // then fills the frame combo and the frame name loads the grid, so these
                // assignments depend on this order.
                cmbTarget.SelectedIndex = m_TPAManagerParam.m_SelectIndex.TargetSelect;
            }
            if (cmbGongKuang.Items != null) {
                cmbGongKuang.SelectedIndex = m_TPAManagerParam.m_SelectIndex.GongKuangSelect;
            }
            if (cmbXiangYing.Items != null) {
                cmbXiangYing.SelectedItem = m_TPAManagerParam.m_SelectIndex.FrameSelectName;
            }
        }

/// <summary>
/// 取出在tpaparams中包含的工况和目标点
/// </summary>

        private void GetListNames(List<List<WpfAddTPATargetParam>> lsttpas) {
            // Clears the manager's list in place and rebuilds one entry per inner list; each inner
            // list must be non-empty because its first item supplies the target name.
            m_Headparam.Clear();
            foreach (var oneTarget in lsttpas) {
                Headparam headparam = new Headparam();
                List <HeadLisGongKuangParam> lstgongkuang=new List<HeadLisGongKuangParam>();

                headparam.m_targetHeadName = oneTarget[0].TargetName;

              foreach(var gongkuang in oneTarget){
                  // Each item's m_HeadLisGongKuangParam is given the item's GongKuangName before
                  // it is added, keeping conditions in input order.
                  HeadLisGongKuangParam  headlistParam = gongkuang.m_HeadLisGongKuangParam;
                   headlistParam.m_HeadGongKuangName = gongkuang.GongKuangName;
                   lstgongkuang.Add(headlistParam);
              } 
                headparam.m_ListHeadGongKuangs=lstgongkuang;
                m_Headparam.Add(headparam) ;
            }
        }
        public UserControl GetUserControl() {
            return this;
        }

        private TPAManagerParam m_TPAManagerParam;


        #region MenuItem Events

        /// <summary>
        /// 点击删除列表中指定的行
        /// </summary>
        private void MenuDelItem_Click(object sender, RoutedEventArgs e) {
            // The selected row is removed both from the grid collection and from the stored list
            // of the selected frame, found by name; with no selected row nothing happens.
            var param = GetSelectedItem();
            if (param != null) {
                m_MatchSignals.Remove(param);
                List<WpfAddTargetParam> paramlist = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame.Find(f => f.m_HeadFrameName == cmbXiangYing.SelectedItem.ToString()).m_datagridParam;
                paramlist.Remove(param);
            }
        }

        private WpfAddTargetParam GetSelectedItem() {
            var param = dataGrid.SelectedItem as WpfAddTargetParam;
            return param;
        }
     
        #endregion

        /// <summary>
        /// Changing target empties the condition, frame and grid lists, refills conditions from the
        /// new target, and saves the index in m_SelectIndex for SetParam to restore later.
        /// </summary>
        private void cmbTarget_SelectionChanged(object sender, SelectionChangedEventArgs e) {       
            var headgongkuanglist = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            m_lstGongKuangs.Clear();
            m_lstFrameName.Clear();
            m_MatchSignals.Clear();
            foreach (var headgongkuang in headgongkuanglist) {
                m_lstGongKuangs.Add(headgongkuang.m_HeadGongKuangName);
            }
            m_TPAManagerParam.m_SelectIndex.TargetSelect = cmbTarget.SelectedIndex;
        }

        private void cmbGongKuang_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Refills the frame list for the selected condition and empties the grid until a frame
            // is chosen; the index is saved for later restore.
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null) {
                List<HeadListFrame> headlistFrame = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame;
                m_lstFrameName.Clear();
                m_MatchSignals.Clear();
                foreach (var headListFrame in headlistFrame) {
                    // Frames without a plain name are not listed, so the selected frame is
                    // found in m_ListHeadFrame by name.
                    if (headListFrame.m_HeadFrameName != null) {
                        m_lstFrameName.Add(headListFrame.m_HeadFrameName); 
                    }
                }
                m_TPAManagerParam.m_SelectIndex.GongKuangSelect = cmbGongKuang.SelectedIndex;
            }
        }

        private void cmbXiangYing_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Copies the selected frame's stored rows into the grid collection and saves the frame
            // name for later restore.
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null && cmbXiangYing.SelectedItem != null) {
                List<WpfAddTargetParam> paramlist =
                    m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame.Find(f => f.m_HeadFrameName == cmbXiangYing.SelectedItem.ToString()).
                        m_datagridParam;
                m_MatchSignals.Clear();
                foreach (var wpfAddTargetParam in paramlist) {
                    m_MatchSignals.Add(wpfAddTargetParam);
                }
                m_TPAManagerParam.m_SelectIndex.FrameSelectName = cmbXiangYing.SelectedItem.ToString();
            }  
        }

        private void btnGuangXi_Click(object sender, RoutedEventArgs e) {
            // Needs a target and a condition; after GetGuanXiData, the dialog gets the selected
            // condition's object, which holds its frames and GuanXi data.
            if (cmbTarget.SelectedItem == null || cmbGongKuang.SelectedItem == null) {
                return;
            }
            m_TPAManagerParam.GetGuanXiData();
            var guanxiview = new GuanXiView();
            guanxiview.SetValue(m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex] );
            guanxiview.Owner = Application.Current.MainWindow;
            guanxiview.ShowDialog();
        }

        private readonly List<string> m_listDirections;
        /// <summary>
        /// 方向下拉框每次打开前，重置允许选择的项
        /// </summary>
        private void comDirection_DropDownOpened(object sender, EventArgs e) {
            // Rebuilds a row's direction choices each time its drop-down opens: the row's current
            // direction first, then each of X, Y and Z not used by any row in the frame with the
            // same reference signal. If rows for that signal use X and Y and this row holds Y, the
            // choices are Y and Z.
            var comboboxSender = sender as ComboBox;
            if (comboboxSender == null || comboboxSender.DataContext == null) {
                return;
            }
            List<WpfAddTargetParam> paramlist =
                m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame.Find(f => f.m_HeadFrameName == cmbXiangYing.SelectedItem.ToString()).
                    m_datagridParam;
            WpfAddTargetParam dataGridParam = comboboxSender.DataContext as WpfAddTargetParam;
            string oldValue = dataGridParam.Direction;
            var directionValue = new ObservableCollection<string>();
            // The row's own direction is also collected in goodSigDir below, so it is added here
            // first to keep it selectable.
            if (!string.IsNullOrEmpty(oldValue)) {
                directionValue.Add(oldValue);
            }
            var goodSigDir = new List<string>();
            foreach (var addTargetParam in paramlist) {
                if (addTargetParam.Signal == dataGridParam.Signal) {
                    goodSigDir.Add(addTargetParam.Direction);
                }
            }
            foreach (var direction in m_listDirections) {
                if (!goodSigDir.Contains(direction)) {
                    directionValue.Add(direction);
                }
            }
            comboboxSender.ItemsSource = directionValue;         
        }

        /// <summary>
        /// 下拉框选项改变时，联动更改Load字段
        /// </summary>
        private void comDirection_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Sets the row's LoadName to the selected frame name, a hyphen and the chosen
            // direction, so frame F1 with Z gives "F1-Z"; a cleared selection leaves LoadName
            // unchanged.
            var comboboxSender = sender as ComboBox;
            if (comboboxSender == null || comboboxSender.DataContext == null) {
                return;
            }
            string strFrameName = cmbXiangYing.SelectedItem as string;
            WpfAddTargetParam dataGridParam = comboboxSender.DataContext as WpfAddTargetParam;
            if (comboboxSender.SelectedItem != null) {
                dataGridParam.LoadName = strFrameName + "-" + comboboxSender.SelectedItem.ToString();
            }
        }
    }
}
