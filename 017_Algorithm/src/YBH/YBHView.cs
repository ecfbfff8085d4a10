/*
 * A WPF user control that edits the algorithm rows of one YBHGroup in a data grid. The constructor
 * must run first: it sets up the column headers, the images, which output options are visible and
 * the column widths, and binds m_Items to the grid once. Init then checks the group and lookup
 * interface and calls InitLoad. InitLoad detaches the handlers, rebuilds the rows and output check
 * states from the group, reattaches the handlers and selects the first row. The append buttons
 * pass the wanted total row count to ChangeGroupGroup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenbeVel;


namespace Algorithm.YBH
{
    /// <summary>
    /// YBHView.xaml 的交互逻辑
    /// </summary>
    public partial class YBHView : UserControl, IMath, IDisposable
    {
        public const int SHOW_STRAIN_POSION = 0x20;      //泊松比
        public const int SHOW_STRAIN_ELASTICITY = 0x21;  //弹性模量
        public const int SHOW_STRAIN_MATERIAL = 0xd9;    //应变计的材料

        // 输出栏其余选项的标记(Tag)：这些结果本组件不计算，编号接在 out0..out11 的 0..11 之后，SetSelect 不作处理
        public const int SHOW_STRAIN_ALIT = 12, SHOW_STRAIN_ALIT2 = 13, SHOW_STRAIN_X = 14, SHOW_STRAIN_XDIR = 15,
            SHOW_STRAIN_Y = 16, SHOW_STRAIN_YDIR = 17, SHOW_STRAIN_TMAX = 18, SHOW_STRAIN_TMAXDIR = 19,
            SHOW_STRAIN_TMIN = 20, SHOW_STRAIN_TMINDIR = 21, SHOW_STRAIN_DELTA_TMAX = 22, SHOW_STRAIN_DELTA_TMAXDIR = 23,
            SHOW_STRAIN_DELTA_TMIN = 24, SHOW_STRAIN_DELTA_TMINDIR = 25, SHOW_STRAIN_GAMMA_TMAX = 26,
            SHOW_STRAIN_GAMMA_TMAXDIR = 27, SHOW_STRAIN_GAMMA_TMIN = 28, SHOW_STRAIN_GAMMA_TMINDIR = 29,
            SHOW_STRAIN_EPSILON1 = 30, SHOW_STRAIN_EPSILON2 = 31, SHOW_STRAIN_ULJZ = 32, SHOW_STRAIN_YLJZ = 33,
            SHOW_STRAIN_EPSILON00 = 34, SHOW_STRAIN_EPSILON045 = 35, SHOW_STRAIN_EPSILON090 = 36,
            SHOW_STRAIN_EPSILON0135 = 37, SHOW_STRAIN_POWER = 38, SHOW_STRAIN_TEMPURE = 39, SHOW_STRAIN_PMISSED = 40,
            SHOW_STRAIN_TCT = 41, SHOW_STRAIN_TEMP = 42, SHOW_STRAIN_TSV = 43, SHOW_STRAIN_R = 44;


        /// <summary>
        /// Set in Init by casting the passed group. It stays null when that group is not a
        /// YBHGroup, and Init then stops early. InitLoad uses it without null checks, so it may
        /// only run after Init succeeds.
        /// </summary>
        private YBHGroup m_YBHGroup = null;
        /// <summary>
        /// Taken only when the cast succeeds and before any grid edit, so it holds the parameters
        /// as they were at load time; otherwise it stays null.
        /// </summary>
        private YBHAlgParam m_CloneParam = null; //用来判断是否修改了header的问题。
        private ILookupSignal m_ilookupSignal = null;
        /// <summary>
        /// The five images come from TryFindResource with `as`, so each is null if its resource is
        /// missing or is not an ImageSource, rather than throwing.
        /// </summary>
        private ImageSource flow1 = null;
        private ImageSource flow2 = null;
        private ImageSource flow3 = null;
        private ImageSource flow4 = null;
        private ImageSource flow5 = null;
        private bool m_IsConsiderLink = false;
        /// <summary>
        /// Created empty in the constructor so the first by-ref call in InitLoad gets a non-null
        /// list; because it is passed by ref, the helper may replace the instance.
        /// </summary>
        private List<Signal> m_lstAllSignal = null;
        /// <summary>
        /// The grid's ItemsSource is bound to this instance once. InitLoad clears and refills it
        /// rather than replacing it, so the binding stays valid.
        /// </summary>
        private ObservableCollection<WpfYBHAlgorithm> m_Items = null;
        private IProject m_Project = null;

        /// <summary>
        /// 父窗体的引用，设置这个属性是为了传递个Application设置这个控件的父窗体
        /// </summary>
        public Window ParentWindow = null;
        /// <summary>
        /// 是否显示搜索框和功能按钮
        /// </summary>
        public bool m_IsShowButton = true;

        /// <summary>
        /// Cleared on each load together with m_SelectIndex.
        /// </summary>
        List<WpfYBHAlgorithm> m_lstSelect = new List<WpfYBHAlgorithm>();

        /// <summary>
        /// InitializeComponent must come first, because every helper after it touches named XAML
        /// elements.
        /// </summary>
        public YBHView()
        {
            InitializeComponent();
            InitColumnHeader();
            ValidateBinding();
            InitImageSource();
            SetMaterialColumnVisibility();
            SetYBHOutPutVisibility();
            InitColumn();
            m_lstAllSignal = new List<Signal>();
            m_Items = new ObservableCollection<WpfYBHAlgorithm>();
            this.m_ChannelDataGrid.ItemsSource = m_Items;
            this.m_ChannelDataGrid.AddShortcutKey(ModifierKeys.None, Key.Delete, new ExecutedRoutedEventHandler(DeleteClick));
        }

        private int m_SelectIndex;
        private void InitColumnHeader()
        {
            // FindResource throws if the style is missing, unlike the TryFindResource calls used
            // for the images.
            Style menuItemStyle = (Style)this.FindResource("DHMenuItemStyle");
            ybhHeader.Init(WpfYBHAlgorithm.YBHTypes, menuItemStyle);
            materialHeader.Init(WpfYBHAlgorithm.MaterialTypes, menuItemStyle);
        }

        private void ValidateBinding()
        {
            nbFlex.ValidateBinding("Elasticity");
            nbBerth.ValidateBinding("Posion");
        }

        private void InitImageSource()
        {
            flow1 = this.TryFindResource("mathFlower1") as ImageSource;
            flow2 = this.TryFindResource("mathFlower2") as ImageSource;
            flow3 = this.TryFindResource("mathFlower3") as ImageSource;
            flow4 = this.TryFindResource("mathFlower4") as ImageSource;
            flow5 = this.TryFindResource("mathFlower5") as ImageSource;
        }

        private void SetMaterialColumnVisibility()
        {
            List<string> ls = MataerialCfg.GetMaterialNameList();
            // The material column is hidden by setting its width to zero when the configuration
            // returns no names; otherwise its XAML width is left unchanged.
            if (ls.Count == 0)
            {
                this.materialColumn.Width = new DataGridLength(0);//关闭
            }
        }

        private void SetYBHOutPutVisibility()
        {
            // Each flag controls its own outputs: out6 follows the PCB flag, out7 to out10 share
            // one flag, and out11 follows the estimate flag. out0 to out5 keep their XAML
            // visibility.
            this.out6.Visibility = YBHFileHelper.isForPCB ? Visibility.Visible : Visibility.Collapsed;
            Visibility visibility = YBHFileHelper.isForFourStrength ? Visibility.Visible : Visibility.Collapsed;
            this.out7.Visibility = visibility;
            this.out8.Visibility = visibility;
            this.out9.Visibility = visibility;
            this.out10.Visibility = visibility;
            this.out11.Visibility = YBHFileHelper.isForMainPowerEstimate ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="_ybhgro">YBH 通道组</param>
        /// <param name="_ilookupSignal">通道查找接口</param>
        /// <param name="iProject">当前项目</param>
        /// <param name="isConsiderLink">是否考虑链接来源</param>
        public void Init(Group _ybhgro, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // These fields are stored before validation, so they are assigned even when Init
            // returns early.
            m_IsConsiderLink = isConsiderLink;
            m_Project = iProject;
            m_YBHGroup = _ybhgro as YBHGroup;
            if (m_YBHGroup != null)
                m_CloneParam = m_YBHGroup.m_YBHAlgParam.Clone();
            m_ilookupSignal = _ilookupSignal;

            // For example, a Group that is not a YBHGroup casts to null. The parent window, if
            // set, is closed, nothing is loaded and the grid stays empty.
            if (m_YBHGroup == null || _ilookupSignal == null)
            {
                if (ParentWindow != null)
                    ParentWindow.Close();
                return;
            }

            // m_IsShowButton is read here, so it must be set before Init is called.
            Visibility visibility = Visibility.Collapsed;
            if (m_IsShowButton) visibility = Visibility.Visible;
            this.btnAssignBaseGlideNum.Visibility = visibility;
            this.btnSearch.Visibility = visibility;
            this.txtSearch.Visibility = visibility;

            InitLoad();
        }

        private void InitLoad()
        {
            // Handlers are detached while rows are cleared, rebuilt and reselected, then
            // reattached at the end. Because -= removes a delegate with the same target and
            // method, calling InitLoad again does not stack subscriptions.
            RemoveEvent();
            SignalHelper.FillSourceSignal(m_YBHGroup, m_ilookupSignal, 0, m_IsConsiderLink, ref m_lstAllSignal);
            m_Items.Clear();
            m_lstSelect.Clear();
            m_SelectIndex = 0;

            List<string> ls = new List<string>();
            if (m_YBHGroup.Algorithms != null && m_YBHGroup.Algorithms.Count > 0)
            {
                for (int i = 0; i < m_YBHGroup.Algorithms.Count; i++)
                {
                    // `as` yields null for an entry that is not a YBHAlgorithm, and that null is
                    // passed on to the wrapper constructor.
                    YBHAlgorithm alg = m_YBHGroup.Algorithms[i] as YBHAlgorithm;
                    bool isForcedSet = false;
                    // The wrapper reports through isForcedSet, and the names of flagged rows are
                    // collected for the tip text.
                    WpfYBHAlgorithm ybh = new WpfYBHAlgorithm(alg, out isForcedSet);
                    m_Items.Add(ybh);
                    if (isForcedSet)
                    {
                        ls.Add(ybh.YBHName);
                    }
                }
            }
            ResetTipInfo(ls);
            // Runs after all rows are added, so IDs are assigned over the complete list.
            ResetId(); //重新设置ID

            // Each output check box takes its state from the matching query on the group.
            out0.IsChecked = m_YBHGroup.IsE1Select();
            out1.IsChecked = m_YBHGroup.IsE2Select();
            out2.IsChecked = m_YBHGroup.IsQ1Select();
            out3.IsChecked = m_YBHGroup.IsQ2Select();
            out4.IsChecked = m_YBHGroup.IsTMaxSelect();
            this.out5.IsChecked = m_YBHGroup.IsAngleSelect();
            out6.IsChecked = m_YBHGroup.IsDiagonalSelect();
            this.out7.IsChecked = m_YBHGroup.IsS1Select();
            this.out8.IsChecked = m_YBHGroup.IsS2Select();
            out9.IsChecked = m_YBHGroup.IsS3Select();
            out10.IsChecked = m_YBHGroup.IsS4Select();
            out11.IsChecked = m_YBHGroup.IsEstimateSelect();

            AddEvent();
            // Runs after AddEvent, so the selection it makes reaches the grid's SelectionChanged
            // handler.
            SetDefaultSelectItem();
        }

        private void ResetTipInfo(List<string> lstForceSetName)
        {
            // Names are joined with commas and no trailing comma, e.g. ["A","B","C"] gives
            // "A,B,C". With an empty list, all three notices are collapsed instead.
            if (lstForceSetName.Count > 0)
            {
                string names = "";
                for (int i = 0; i < lstForceSetName.Count; i++)
                {
                    names += lstForceSetName[i];
                    if (i != lstForceSetName.Count - 1)
                    {
                        names += ",";
                    }
                }
                tbForceSetName.Text = names;
                this.tbForceSetName.Visibility = Visibility.Visible;
                this.tbForceSetReason.Visibility = Visibility.Visible;
                // The data-lost notice appears only when forced rows exist and the group is not
                // online.
                if (m_YBHGroup.IsOnLine())
                {
                    tbDataLost.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tbDataLost.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.tbForceSetName.Visibility = Visibility.Collapsed;
                this.tbForceSetReason.Visibility = Visibility.Collapsed;
                tbDataLost.Visibility = Visibility.Collapsed;
            }
        }

        private void SetDefaultSelectItem()
        {
            // Acts only when nothing is selected and at least one row exists. The handler is also
            // called directly with null sender and args, so it must accept nulls.
            if (this.m_ChannelDataGrid.SelectedItem == null)
            {
                if (m_Items.Count <= 0)
                    return;
                this.m_ChannelDataGrid.SelectedItem = m_Items[0];
                YBHGroup_SelectionChanged(null, null);
            }
        }

        private void AddEvent()
        {
            // AddEvent and RemoveEvent must name the same handlers; otherwise a reload would leave
            // a handler detached or attached twice.
            btnAppend.Click += new RoutedEventHandler(btnAppend_Click);
            btnBatchAppend.Click += new RoutedEventHandler(btnBatchAppend_Click);
            this.btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
            this.btnLoadParam.Click += new RoutedEventHandler(btnLoadParam_Click);
            btnSaveParam.Click += new RoutedEventHandler(btnSaveParam_Click);
            this.btnAssignBaseGlideNum.Click += new RoutedEventHandler(btnAssignBaseGlideNum_Click);

            this.nbFlex.ValueChanged += new RoutedEventHandler(nbFlex_ValueChanged);
            this.nbBerth.ValueChanged += new RoutedEventHandler(nbBerth_ValueChanged);

            this.m_ChannelDataGrid.SelectionChanged += new SelectionChangedEventHandler(YBHGroup_SelectionChanged);
        }

        private void RemoveEvent()
        {
            btnAppend.Click -= new RoutedEventHandler(btnAppend_Click);
            btnBatchAppend.Click -= new RoutedEventHandler(btnBatchAppend_Click);
            this.btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
            this.btnLoadParam.Click -= new RoutedEventHandler(btnLoadParam_Click);
            btnSaveParam.Click -= new RoutedEventHandler(btnSaveParam_Click);
            this.btnAssignBaseGlideNum.Click -= new RoutedEventHandler(btnAssignBaseGlideNum_Click);

            this.nbFlex.ValueChanged -= new RoutedEventHandler(nbFlex_ValueChanged);
            this.nbBerth.ValueChanged -= new RoutedEventHandler(nbBerth_ValueChanged);

            this.m_ChannelDataGrid.SelectionChanged -= new SelectionChangedEventHandler(YBHGroup_SelectionChanged);
        }

        /// <summary>
        /// btnAppend添加事件
        /// </summary>
        private void btnAppend_Click(object sender, RoutedEventArgs e)
        {
            // Passes the wanted total, not a delta: with 3 rows this asks for 4.
            ChangeGroupGroup(m_Items.Count + 1);
        }

        /// <summary>
        /// 批量增加功能
        /// </summary>
        private void btnBatchAppend_Click(object sender, RoutedEventArgs e)
        {
            BatchAppendWindow frmAppend = new BatchAppendWindow();
            if (ParentWindow != null)
            {
                frmAppend.Owner = ParentWindow;
            }
            else
            {
                frmAppend.Owner = Application.Current.MainWindow;
            }

            // ShowDialog blocks until the window closes; its owner is the parent window if set,
            // else the application's main window.
            frmAppend.ShowDialog();
            // Only OK (or Enter) sets IsOK; closing the window any other way cancels.
            if (!frmAppend.IsOK)
            {
                return;
            }

            int setValue = frmAppend.GetGroupCount();

            // The dialog's count is added to the current rows: with 3 rows and a count of 5, this
            // asks for 8.
            ChangeGroupGroup(m_Items.Count + setValue);
        }
    }
}
