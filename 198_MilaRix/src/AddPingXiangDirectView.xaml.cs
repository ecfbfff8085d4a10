/*
 * Lets the user sort the signals of a chosen target and working condition into named direction
 * groups, and give each signal row one of the directions X, Y or Z. SetParam takes the shared
 * TPAManagerParam, rebuilds its m_Headparam tree of targets, working conditions and direction
 * groups with their grid rows, and restores the earlier combo choices. The three combos cascade.
 * Choosing a target refills the working conditions, choosing a working condition refills the group
 * names, and choosing a group refills m_Signals, which backs the data grid. Signals passed to
 * InputReferenceSignal join the selected group, and the compute button hands the same manager to
 * ComputeView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using ObdeVio;
using PreviewControl;
using Channel;
using ViewControl;
using CommonInterface;

namespace MilaRix
{
    /// <summary>
    /// AddPingXiangDirectView.xaml 的交互逻辑
    /// </summary>
    public partial class AddPingXiangDirectView : UserControl, ITPAView
    {
        public const string ViewName = "ADDPINXIANGDIRECTVIEW";
        /// <summary>
        /// 绘图控件
        /// </summary>
        private CommonPreview m_Chart;
        /// <summary>
        /// TPA参数集合
        /// </summary>
        private TPAManagerParam m_TPAManagerParam;
        /// <summary>
        /// 列表Signal数据集合
        /// </summary>
        private ObservableCollection<WpfAddTargetParam> m_Signals;
        /// <summary>
        ///  datagrid数据列表
        /// </summary>
        private List<Headparam> m_Headparam;
        /// <summary>
        /// 列表Name
        /// </summary>
        private ObservableCollection<string> m_lstFrameName;
        /// <summary>
        ///  目标名列表数据源
        /// </summary>
        private ObservableCollection<string> m_lstTargetNames;
        /// <summary>
        ///  工况名列表数据源
        /// </summary>
        private ObservableCollection<string> m_lstGongKuangs;
        /// <summary>
        /// 方向数据集合
        /// </summary>
        private List<string> m_listDirections;
        /// <summary>
        ///  初始化方向数据
        /// </summary>
        public AddPingXiangDirectView()
        {
            InitializeComponent();

            // SetParam replaces this manager with the caller's. m_Signals is created here because
            // InputReferenceSignal and the selection handlers clear it before SetParam binds it.
            m_TPAManagerParam = new TPAManagerParam();
            m_Signals = new ObservableCollection<WpfAddTargetParam>();
            // Fixed set of directions offered in each row's direction combo.
            // comDirection_DropDownOpened filters it for the current group.
            m_listDirections = new List<string>() { "X", "Y", "Z" };

            InitChart();
        }
        /// <summary>
        ///  初始化图形
        /// </summary>
        private void InitChart()
        {
            m_Chart = new CommonPreview();
            // The chart is a Windows Forms control, so it is docked to fill m_Panel and added to
            // that panel's Controls collection rather than placed in WPF layout.
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(m_Chart);
        }
        /// <summary>
        ///  初始化视图
        /// </summary>
        private void InitView()
        {
            // m_Headparam refers to the manager's own list, so GetListNames fills the manager's
            // data in place. The working condition and group name collections are recreated on
            // each call and bound to their combos, while dataGrid is bound to m_Signals.
            m_Headparam = m_TPAManagerParam.m_Headparam;
            m_lstGongKuangs = new ObservableCollection<string>();
            m_lstFrameName = new ObservableCollection<string>();
            cmbXiangYing.ItemsSource = m_lstFrameName;
            cmbGongKuang.ItemsSource = m_lstGongKuangs;
            dataGrid.ItemsSource = m_Signals;
        }
        /// <summary>
        ///  初始化参数
        /// </summary>
        /// <param name="_TPAManagerParam"></param>
        public void SetParam(TPAManagerParam _TPAManagerParam)
        {
            m_TPAManagerParam = _TPAManagerParam;
            // InitView has to run first. It points m_Headparam at the new manager's list, which
            // GetListNames fills, and it creates the collections that the selection handlers
            // refill.
            InitView();
            //绑定列表数据
            GetListNames(m_TPAManagerParam.m_ListTPAGongKuangs);

            if (cmbTarget.Items!=null)
            {
                // Selections are restored in the order target, working condition, then group by
                // name. Each SelectionChanged handler refills the list that the next combo shows.
                cmbTarget.SelectedIndex = m_TPAManagerParam.m_SelectIndex.TargetSelect;
            }
            if (cmbGongKuang.Items!=null)
            {
                cmbGongKuang.SelectedIndex = m_TPAManagerParam.m_SelectIndex.GongKuangSelect;
            }
            if (cmbXiangYing.Items!=null)
            {
                cmbXiangYing.SelectedItem = m_TPAManagerParam.m_SelectIndex.FrameSelectName;
            }
        }
        /// <summary>
        ///  得到Headparam列表数据
        /// </summary>
        /// <param name="lsttpas"></param>
        private void GetListNames(List<List<WpfAddTPATargetParam>> lsttpas)
        {
            // Builds one Headparam per target from the manager's nested list. Each inner list is
            // one target and must hold at least one entry, because its first entry names the
            // target. Each entry adds its working condition, with the name copied onto it.
            // Example: [[T1/GK1, T1/GK2], [T2/GK1]] gives two targets, with two and one working
            // conditions.
            m_Headparam.Clear();//清空列表
            foreach (var tpas in lsttpas)
            {
                Headparam _headparam = new Headparam();
                List<HeadLisGongKuangParam> _lstgongkuangparam = new List<HeadLisGongKuangParam>();
                _headparam.m_targetHeadName = tpas[0].TargetName;
                foreach (var tpa in tpas)
                {
                    HeadLisGongKuangParam param = tpa.m_HeadLisGongKuangParam;
                    param.m_HeadGongKuangName = tpa.GongKuangName;
                    _lstgongkuangparam.Add(param);
                }
                _headparam.m_ListHeadGongKuangs = _lstgongkuangparam;
                m_Headparam.Add(_headparam);
            }  
        }

        /// <summary>
        ///  释放资源
        /// </summary>
        public void Dispose()
        {
            if (m_Chart != null)
            {
                // Closes the chart and drops the reference, so a second Dispose does nothing.
                m_Chart.CloseChat();
                m_Chart = null;
            }
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="listsignal"></param>
        public void InputReferenceSignal(List<Signal> listsignal)
        {
            foreach (var signal in listsignal)
            {
                WpfAddTargetParam param = new WpfAddTargetParam();
                param.Signal = signal;
                // The row takes its display name, measure name and unit from the signal. Direction
                // starts empty, so every direction still unused in the group is offered for it.
                param.ChannelName = m_TPAManagerParam.ShowSignalName(signal,true);
                param.Measure = IniCfgQuery.GetMeasureMeterageName(param.Signal.GetMeterageType());
                param.Unit = param.Signal.GetUnit();
                param.Direction = "";
                // A row is kept only while a direction group is selected. The grid is then rebuilt
                // from the whole group list, so it shows all stored rows in order.
                if (cmbXiangYing.SelectedItem != null)
                {
                    // The group is found in m_ListHeadFrame by the direction name selected in the
                    // group combo.
                    List<WpfAddTargetParam> lst = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame.Find(f => f.m_DirectionHeadFrameName == cmbXiangYing.SelectedItem.ToString()).m_datagridParam;
                    lst.Add(param);
                    m_Signals.Clear();
                    foreach (var p in lst)
                    {
                        m_Signals.Add(p);
                    }
                }
            }
        }

        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        ///  添加方向名称，若已存在则给出提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            //添加
            InputFrameName inputframename = new InputFrameName();
            inputframename.Owner = System.Windows.Application.Current.MainWindow;
            inputframename.ShowDialog();
            // SetName returns null unless the dialog was confirmed with a non-empty name.
            if (inputframename.SetName() != null)
            {
                if (cmbTarget.SelectedItem != null&&cmbGongKuang.SelectedItem!=null)
                {
                    List<HeadListFrame> listframehead = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame;
                    // A name already used by any group of this working condition, in either of its
                    // two name fields, is refused.
                    if (IsContainFrameName(listframehead, inputframename.SetName()))//已存在名称
                    {
                        MessageBox.Show(MultiLanguage.GetText("STR_PINGXIANGDIRECT_002"));
                        return;
                    }
                    HeadListFrame listiamefram = new HeadListFrame();
                    List<WpfAddTargetParam> wpfparam = new List<WpfAddTargetParam>();

                    listiamefram.m_DirectionHeadFrameName = inputframename.SetName();
                    listiamefram.m_datagridParam = wpfparam;

                    // The new group starts with an empty row list and is stored in the working
                    // condition's list, so it lives in the manager's data.
                    listframehead.Add(listiamefram);

                    // The name list is rebuilt from all groups before the new group is selected.
                    // Selecting it shows its empty grid through cmbXiangYing_SelectionChanged.
                    m_lstFrameName.Clear();
                    foreach (var param in listframehead)
                    {
                        m_lstFrameName.Add(param.m_DirectionHeadFrameName);
                    }
                    cmbXiangYing.SelectedItem = inputframename.SetName();
                }
            }
        }
        /// <summary>
        ///  FrameName列表是否包括FrameName
        /// </summary>
        /// <param name="listframhead"></param>
        /// <param name="setname"></param>
        /// <returns></returns>
        public bool IsContainFrameName(List<HeadListFrame> listframhead,string setname)
        {
            // Gathers both name fields of each group, skipping nulls, and returns true when
            // setname equals any of them. Example: groups named "Front" and "Rear" make "Rear"
            // return true and "Side" return false.
            bool needclearname = false;
            List<string> liststrname = new List<string>();
            foreach (var param in listframhead)
            {
                if (param.m_DirectionHeadFrameName != null)
                    liststrname.Add(param.m_DirectionHeadFrameName);
                if (param.m_HeadFrameName != null)
                    liststrname.Add(param.m_HeadFrameName);
            }
            if (liststrname.Contains(setname))
            {
                needclearname = true;
            }
            return needclearname;
        }
        /// <summary>
        ///  删除选中方向列表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (cmbXiangYing.SelectedItem != null)
            {
                //是否确定删除
                if (MessageBox.Show(MultiLanguage.GetText("STR_PINGXIANGDIRECT_003"), MultiLanguage.GetText("COMMON_008"), System.Windows.MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    //删除当前
                    HeadLisGongKuangParam param = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex];
                    // The group is found by its direction name, not by combo position. The combo
                    // lists only groups that have such a name, so its positions need not match the
                    // list.
                    param.m_ListHeadFrame.RemoveAt(param.m_ListHeadFrame.FindIndex(f => f.m_DirectionHeadFrameName == cmbXiangYing.SelectedItem.ToString()));

                    //清除当前计算公式和数据
                    param.m_GuanXiDataParam.Clear();
                    param.m_GuanXiResult.Clear();
                    m_TPAManagerParam.ClearResultDatas();

                    // The name is removed by the combo's text. The grid is emptied because no
                    // group is shown any more.
                    m_lstFrameName.Remove(cmbXiangYing.Text.ToString());
                    m_Signals.Clear();
                }
            }
        }

        #region ==========  整体上初始化参数  ==========
        /// <summary>
        /// 初始化ComboBox 记载整体靶标列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTarget_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            m_lstTargetNames = new ObservableCollection<string>();
            // Target names are added in m_Headparam order, so cmbTarget.SelectedIndex indexes
            // m_Headparam directly in every handler.
            foreach (var param in m_Headparam)
            {
                m_lstTargetNames.Add(param.m_targetHeadName);
            }
            cmb.ItemsSource = m_lstTargetNames;
        }
        /// <summary>
        ///  当选择靶标的时候加载对应工况列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTarget_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no target selected, the dependent lists are emptied and no selection is stored.
            if (cmbTarget.SelectedIndex < 0)
            {
                m_lstGongKuangs.Clear();
                m_lstFrameName.Clear();
                m_Signals.Clear();
                return;
            }
            List<HeadLisGongKuangParam> listgongkuang = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            m_lstGongKuangs.Clear();
            m_lstFrameName.Clear();//清空上次加载列表
            m_Signals.Clear();
            // Working condition names keep list order, so cmbGongKuang.SelectedIndex indexes
            // m_ListHeadGongKuangs directly.
            foreach (var param in listgongkuang)
            {
                m_lstGongKuangs.Add(param.m_HeadGongKuangName);
            }
            // The choice is stored in the manager so that SetParam can restore it.
            m_TPAManagerParam.m_SelectIndex.TargetSelect = cmbTarget.SelectedIndex;
        }
        /// <summary>
        ///  当选择工况的时候加载对象方向列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbGongKuang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null)
            {
                List<HeadListFrame> listframeparam = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame;

                m_lstFrameName.Clear();//清空上诉加载列表
                m_Signals.Clear();
                foreach (var param in listframeparam)
                {
                    // Groups without a direction name are left out of the combo.
                    if (param.m_DirectionHeadFrameName != null)
                        m_lstFrameName.Add(param.m_DirectionHeadFrameName);
                }
                m_TPAManagerParam.m_SelectIndex.GongKuangSelect = cmbGongKuang.SelectedIndex;
            }
        }
        /// <summary>
        ///  当选方向名称的时候加载对应的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbXiangYing_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null&cmbXiangYing.SelectedItem!=null)
            {
                List<HeadListFrame> listframe = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame;
                if (listframe == null)
                {
                    return;
                }
                if (listframe.Count < 1)
                {
                    return;
                }
                // Searches the list for the group whose direction name matches the selection.
                // Example: with groups "Front" and "Rear" and "Rear" selected, the index is 1.
                int index = 0;
                foreach (var param in listframe)
                {
                    string str = cmbXiangYing.SelectedItem.ToString();
                    if (str == param.m_DirectionHeadFrameName)
                    {
                        break;
                    }
                    index++;
                }
                List<WpfAddTargetParam> lstparam = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame[index].m_datagridParam;
                m_Signals.Clear();
                foreach (var param in lstparam)
                {
                    m_Signals.Add(param);
                }
                // The group is stored by name, because the combo position need not match the list
                // position.
                m_TPAManagerParam.m_SelectIndex.FrameSelectName = cmbXiangYing.SelectedItem.ToString();
            }
        }
        #endregion
        /// <summary>
        ///  载荷计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCompute_Click(object sender, RoutedEventArgs e)
        {
            //得到数据
            m_TPAManagerParam.GetGuanXiData();
            // The relation data is first gathered in the manager. ComputeView then receives the
            // same manager and is shown modally over the main window.
            ComputeView view = new ComputeView();
            view.SetParam(m_TPAManagerParam);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }
        /// <summary>
        ///  改变DataGird中数据的时候高亮显示当前数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeSelectLine();
        }
        /// <summary>
        ///  改变Datagrid选择行时高亮显示对应的线
        /// </summary>
        public void ChangeSelectLine()
        {
            WpfAddTargetParam param = this.dataGrid.SelectedItem as WpfAddTargetParam;
            if (param != null)
            {
                // Highlights the chart line of the selected row's signal. A null selection leaves
                // the chart unchanged.
                m_Chart.ChangeSelectLine(param.Signal, false);
            }
        }

        #region ==========  方向列表事件  ==========
        /// <summary>
        ///  当selectchangeed时触发改变LoadName值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comDirection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // The row object is the combo's DataContext. Without it there is nothing to update.
            if (cmb == null || cmb.DataContext == null)
            {
                return;
            }
            //得到选择的方向
            string framename = cmbXiangYing.SelectedItem as string;
            WpfAddTargetParam wpfparam = cmb.DataContext as WpfAddTargetParam;
            // LoadName joins the selected group name and the chosen direction: group "Front" and
            // "Y" give "Front-Y". An empty or missing choice leaves LoadName as it was.
            if (cmb.SelectedItem != null && cmb.SelectedItem.ToString() != "")
            {
                wpfparam.LoadName = framename + "-" +cmb.SelectedItem.ToString();
            }
        }

        /// <summary>
        ///  下拉打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comDirection_DropDownOpened(object sender, EventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb == null || cmb.DataContext == null)
            {
                return;
            }

            //当前的方向的测量点列表
            List<WpfAddTargetParam> lstparam = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_ListHeadFrame.Find(f => f.m_DirectionHeadFrameName == cmbXiangYing.SelectedItem.ToString()).m_datagridParam;
            string direction = (cmb.DataContext as WpfAddTargetParam).Direction;
            //添加已有方向，保证只要该参数可选
            ObservableCollection<string> observerarray = new ObservableCollection<string>();
            // The row's own direction comes first, so its current value stays selectable.
            if (!string.IsNullOrEmpty(direction))
            {
                observerarray.Add(direction);
            }
            //已存在方向
            List<string> listdirect = new List<string>();
            foreach (var param in lstparam)
            {
                listdirect.Add(param.Direction);
            }
            //遍历方向列表,双向数组添加
            foreach (var z in m_listDirections)
            {
                if (!listdirect.Contains(z))
                {
                    observerarray.Add(z);
                }
            }
            cmb.ItemsSource = observerarray;
        }
        #endregion
    }
}
