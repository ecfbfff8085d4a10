/*
 * Edits a stress composition group through two signal lists and a preview chart. The left list
 * holds every input signal the group does not yet use as a source, and the right list holds the
 * group's sources. Selecting a right-hand source loads the destination signals the group built
 * from it into m_DesSignalSOfCurrentRight. CurrentIndex pages through those destinations: their
 * name, detail and colour show in the text boxes and colour block, and the preview chart draws the
 * one at the index. Init must run first, and every rebuild detaches the control handlers with
 * RemoveEvent before writing to the controls, then reattaches them with AddEvent, so filling the
 * controls never writes values back into the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using System.Collections.ObjectModel;
using ViewControl;
using Algorithm.应力合成;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// StressCompositionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StressCompositionWindow : Window, IMath, IDisposable
    {
        /// <summary>
        /// The collections are created before InitializeComponent so both list boxes can bind to
        /// them right away. isFirst starts true so the first SetDefaultSelectItem call leaves the
        /// handlers detached. The window-wide drag handler is attached here once, outside AddEvent,
        /// so RemoveEvent never touches it.
        /// </summary>
        public StressCompositionWindow()
        {
            m_AllSignal = new List<Signal>();
            m_LeftSignals = new ObservableCollection<WpfSignal>();
            m_RightSignals = new ObservableCollection<WpfSignal>();
            isFirst = true;
            InitializeComponent();
            lbSourceItems.ItemsSource = m_LeftSignals;
            lbTargetItems.ItemsSource = m_RightSignals;
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
        }

        /// <summary>
        /// Index into m_DesSignalSOfCurrentRight of the destination signal now shown.
        /// </summary>
        int _CurrentIndex;
        /// <summary>
        /// The setter does not clamp, so callers clamp. Each assignment disables both paging
        /// buttons, then enables them again only for a non-empty list. For example, with 3
        /// destinations, index 0 enables only Next, index 2 only Previous, and index 1 both.
        /// </summary>
        private int CurrentIndex
        {
            get
            {
                return _CurrentIndex;
            }
            set
            {
                btnPreviewGroup.IsEnabled = false;
                btnNextGroup.IsEnabled = false;
                _CurrentIndex = value;
                if (m_DesSignalSOfCurrentRight.Count > 0)
                {
                    if (value > 0)
                    {
                        btnPreviewGroup.IsEnabled = true;
                    }
                    if (value < m_DesSignalSOfCurrentRight.Count - 1)
                    {
                        btnNextGroup.IsEnabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Stays null until Init, and also after Init when the passed group is not a
        /// StressCompsitionGroup, because of the `as` cast.
        /// </summary>
        StressCompsitionGroup m_Group = null;
        /// <summary>
        /// Every candidate input signal from the lookup, refilled by InitAllSignal. The left list
        /// is this list minus the group's sources.
        /// </summary>
        List<Signal> m_AllSignal;
        private ObservableCollection<WpfSignal> m_LeftSignals; //左边所有信号源
        private ObservableCollection<WpfSignal> m_RightSignals; //右边所有目的信号
        /// <summary>
        /// Set by Init. It is passed to GetInputSignals, so it changes which inputs are gathered,
        /// and it also decides whether DesGroupAutoCreateAlg runs.
        /// </summary>
        private bool m_IsConsiderLink;
        /// <summary>
        /// True until the first Init passes SetDefaultSelectItem. While it is true,
        /// SetDefaultSelectItem does not reattach handlers.
        /// </summary>
        private bool isFirst;
        /// <summary>
        /// The order matters. Handlers come off first. Signals are loaded and the first right item
        /// is selected. The destination list is then built from that selection, so it must follow
        /// SetDefaultSelectItem. The views and chart are filled, and the handlers go back on only
        /// at the end.
        /// </summary>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            RemoveEvent();
            m_Group = group as StressCompsitionGroup;
            InitAllSignal(ilookupSignal);
            InitInputOutPutSignals();
            SetDefaultSelectItem();
            // isFirst is cleared before the rebuild. SetDefaultSelectItem, called earlier in Init,
            // saw it set and left the handlers to AddEvent at the end.
            isFirst = false;
            InitDesSignalOfCurrentRight();
            InitLeftView();
            InitRightView();
            InitChart();
            SetChartSignal();
            AddEvent();
        }
        private void InitChart()
        {
            // The preview is limited to signal types 98 and 99 before it receives the group.
            ViewControlParam viewControlParam = new ViewControlParam();
            viewControlParam.SupportSignalType = new int[] { 98, 99 };
            dhPreview.commonPreview.SetChartParam(viewControlParam);
            dhPreview.SetGroup(m_Group);
        }
        /// <summary>
        /// Copies the group's parameters into the controls while the handlers are detached. Stat
        /// type maps 0 to average, 1 to peak, 2 to max and 3 to PSP, the same mapping
        /// rbStatType_Click writes back. Any other value leaves the radio buttons as they are.
        /// </summary>
        private void InitRightView()
        {
            nbFirstPoint.Value = m_Group.GetFirstValue();
            switch (m_Group.GetStatType())
            {
                case 0:
                    rbtnAvg.IsChecked = true;
                    break;
                case 1:
                    rbtnPeak.IsChecked = true;
                    break;
                case 2:
                    rbtnMax.IsChecked = true;
                    break;
                case 3:
                    rbtnPSP.IsChecked = true;
                    break;
                default:
                    break;
            }
            nbSecondPoint.Text = m_Group.GetSecondValue().ToString();
            nbUpFreq.Value = m_Group.GetUpFreq().ToDouble();
            nbDownFreq.Value = m_Group.GetDownFreq().ToDouble();
        }
        private void InitAllSignal(ILookupSignal ilookupSignal)
        {
            // The list is cleared first, so calling Init again does not add the signals twice.
            m_AllSignal.Clear();
            List<Signal> l_Signals = SignalHelper.GetInputSignals(m_Group, ilookupSignal, 0, m_IsConsiderLink);
            l_Signals.ForEach(F => m_AllSignal.Add(F));
            // In stress composition mode, with at least one input, the group's first value becomes
            // the first input's sample frequency. This happens before InitRightView shows it.
            if (StressComFileHelp.IsStressCom && l_Signals.Count > 0)
            {
                m_Group.SetFirstValue(l_Signals[0].GetSampleFreq());
            }
        }
        /// <summary>
        /// 信号初始化直接从分解的结果中获取
        /// </summary>
        private void InitInputOutPutSignals()
        {
            // The right list gets the group's sources. The left list gets each m_AllSignal entry
            // that is not among them, in m_AllSignal order. List.Contains compares with Signal's
            // equality.
            List<Signal> l_Signals = m_Group.GetAllSourceSignal();
            List<Signal> l_LeftSignals = new List<Signal>();
            for (int i = 0; i < m_AllSignal.Count; i++)
            {
                Signal signal = m_AllSignal[i];
                if (l_Signals.Contains(signal))
                {
                    continue;
                }
                l_LeftSignals.Add(signal);
            }
            InitWpfSignal(m_LeftSignals, l_LeftSignals);
            InitWpfSignal(m_RightSignals, l_Signals);
        }
        /// <summary>
        /// Clears the target collection and then wraps each signal. A null or empty list leaves the
        /// collection empty, and the bound list box follows through the ObservableCollection.
        /// </summary>
        private void InitWpfSignal(ObservableCollection<WpfSignal> wpfSignals, List<Signal> lstSignal)
        {
            wpfSignals.Clear();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal signal = lstSignal[i];
                WpfSignal inSignal = WpfSignal.CreateWpfSignal(signal);
                wpfSignals.Add(inSignal);
            }
        }

        /// <summary>
        /// 根据m_Group的输入输出信号设置到左右区域,
        /// 右边：只要源码相同。那么生成的目的信号作为显示信号。
        /// 左边：则不变
        /// </summary>
        private void InitLeftView()
        {
            // Clears the texts and makes the colour block fully transparent (alpha 0), so an empty
            // destination list shows nothing. CurrentIndex is set to 0 on both paths so the setter
            // refreshes the paging buttons; with no destinations both buttons stay disabled.
            tbGroupName.Text = "";
            txtSignalName.Text = "";
            txtdetail.Text = "";
            ColorBlock.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            if (m_DesSignalSOfCurrentRight.Count == 0)
            {
                CurrentIndex = 0;
                return;
            }
            CurrentIndex = 0;
            InitLeftViewText();
        }
        /// <summary>
        /// Refilled only by InitDesSignalOfCurrentRight. Every reader checks Count before indexing
        /// it with CurrentIndex.
        /// </summary>
        private List<Signal> m_DesSignalSOfCurrentRight = new List<Signal>();//当前组中有该源输入信号作为前置的所有
        /// <summary>
        /// Rebuilds the list from the selected right source. It stays empty when nothing is
        /// selected, or when the group returns null or an empty list for that source.
        /// </summary>
        private void InitDesSignalOfCurrentRight()
        {
            m_DesSignalSOfCurrentRight.Clear();
            Signal l_Signal = GetRightCurrentSignal(); //获得右Listboxde 信号
            if (l_Signal == null)
            {
                return;
            }
            List<Signal> l_Signals = m_Group.GetDesSignalBySource(l_Signal);
            if (null == l_Signals)
            {
                return;
            }
            if (l_Signals.Count == 0)
            {
                return;
            }
            l_Signals.ForEach(F => m_DesSignalSOfCurrentRight.Add(F));
        }
        /// <summary>
        /// Shows the destination signal at CurrentIndex. The heading and the name box get the same
        /// name. On an empty list it does nothing, leaving whatever InitLeftView cleared.
        /// </summary>
        private void InitLeftViewText()
        {
            if (m_DesSignalSOfCurrentRight == null)
            {
                return;
            }
            if (m_DesSignalSOfCurrentRight.Count == 0)
            {
                return;
            }
            Signal l_Signal = m_DesSignalSOfCurrentRight[CurrentIndex]; //目的信号作为显示
            txtdetail.Text = l_Signal.GetSignalDetail();
            ColorBlock.Background = ElriTix.GetColorBrush(l_Signal.GetColor());
            tbGroupName.Text = txtSignalName.Text = l_Signal.GetName();
        }
        /// <summary>
        /// Returns the signal wrapped by the selected right-hand item, or null when nothing is
        /// selected.
        /// </summary>
        private Signal GetRightCurrentSignal()
        {
            if (lbTargetItems.SelectedItem == null)
            {
                return null;
            }
            WpfSignal l_SignalView = lbTargetItems.SelectedItem as WpfSignal;
            return l_SignalView.m_Signal;
        }
        /// <summary>
        /// 增加界面事件
        /// </summary>
        private void AddEvent()
        {
            // Must attach exactly the handlers RemoveEvent detaches. Calling AddEvent twice
            // without a RemoveEvent between would attach each handler twice.
            rbtnMax.Click += new RoutedEventHandler(rbStatType_Click);
            nbUpFreq.ValueChanged += new RoutedEventHandler(nbUpFreq_ValueChanged);
            nbFirstPoint.ValueChanged += new RoutedEventHandler(nbFirstPoint_ValueChanged);
            nbDownFreq.ValueChanged += new RoutedEventHandler(nbDownFreq_ValueChanged);
            rbtnPSP.Click += new RoutedEventHandler(rbStatType_Click);
            rbtnAvg.Click += new RoutedEventHandler(rbStatType_Click);
            rbtnPeak.Click += new RoutedEventHandler(rbStatType_Click);
            nbSecondPoint.ValueChanged += new RoutedEventHandler(nbSecondPoint_ValueChanged);
            ColorBlock.MouseLeftButtonDown += new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);
            lbTargetItems.SelectionChanged += new SelectionChangedEventHandler(lbTargetItems_SelectionChanged);
            txtdetail.LostFocus += new RoutedEventHandler(txtdetail_LostFocus);
            txtdetail.KeyDown += new KeyEventHandler(txtdetail_KeyDown);
            txtSignalName.LostFocus += new RoutedEventHandler(txtSignalName_LostFocus);
            txtSignalName.KeyDown += new KeyEventHandler(txtSignalName_KeyDown);
        }
        /// <summary>
        /// /取消界面事件
        /// </summary>
        private void RemoveEvent()
        {
            // Removing through a fresh delegate works because delegates compare by target and
            // method. Removing a handler that is not attached does nothing, so RemoveEvent can run
            // at any time.
            rbtnMax.Click -= new RoutedEventHandler(rbStatType_Click);
            nbUpFreq.ValueChanged -= new RoutedEventHandler(nbUpFreq_ValueChanged);
            nbFirstPoint.ValueChanged -= new RoutedEventHandler(nbFirstPoint_ValueChanged);
            nbDownFreq.ValueChanged -= new RoutedEventHandler(nbDownFreq_ValueChanged);
            rbtnPSP.Click -= new RoutedEventHandler(rbStatType_Click);
            rbtnAvg.Click -= new RoutedEventHandler(rbStatType_Click);
            rbtnPeak.Click -= new RoutedEventHandler(rbStatType_Click);
            nbSecondPoint.ValueChanged -= new RoutedEventHandler(nbSecondPoint_ValueChanged);
            ColorBlock.MouseLeftButtonDown -= new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);
            lbTargetItems.SelectionChanged -= new SelectionChangedEventHandler(lbTargetItems_SelectionChanged);
            txtdetail.LostFocus -= new RoutedEventHandler(txtdetail_LostFocus);
            txtdetail.KeyDown -= new KeyEventHandler(txtdetail_KeyDown);
            txtSignalName.LostFocus -= new RoutedEventHandler(txtSignalName_LostFocus);
            txtSignalName.KeyDown -= new KeyEventHandler(txtSignalName_KeyDown);
        }
        /// <summary>
        /// 设置提示
        /// </summary>
        /// <param name="isRight"></param>
        private void SetTip(bool isRight)
        {
            // The tip is visible only for an invalid value. Its text holds the largest allowed
            // up/down frequency, derived from the group's sample frequency. A valid value hides
            // the tip and clears its text.
            string l_SetTip = "";
            tbTip.Visibility = isRight ? Visibility.Collapsed : Visibility.Visible;
            if (!isRight)
            {
                l_SetTip = string.Format(MultiLanguage.GetText(26218), StressCompsitionGroup.GetUpDownFreqMaxValue(m_Group.GetSampleFreq()));
            }
            tbTip.Text = l_SetTip;
        }
        private void nbUpFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            // An invalid value is not stored. The group keeps its previous up frequency while the
            // control keeps showing the rejected value, and the tip explains the limit.
            float f_UpFreq = (float)nbUpFreq.Value;
            bool b_Right = m_Group.IsUpFreqRight(f_UpFreq);
            if (!b_Right)
            {
                SetTip(b_Right);
                return;
            }
            m_Group.SetUpFreq(f_UpFreq);
            SetTip(b_Right);
        }
        private void nbDownFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Same scheme as the up frequency, validated with IsDowFreqRight against the down
            // frequency.
            float f_UpFreq = (float)nbDownFreq.Value;
            bool b_Right = m_Group.IsDowFreqRight(f_UpFreq);
            if (!b_Right)
            {
                SetTip(b_Right);
                return;
            }
            m_Group.SetDownFreq(f_UpFreq);
            SetTip(b_Right);
        }
        private void lbTargetItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The destination list is rebuilt for the new source before the index is checked
            // against its size.
            InitDesSignalOfCurrentRight();
            // When the newly selected source has fewer output signals than the old one, the index
            // is pulled back to the last valid item. With an empty list this gives -1, so the
            // extra check below brings the index back to 0.
            if (CurrentIndex >= m_DesSignalSOfCurrentRight.Count)
            {
                CurrentIndex = m_DesSignalSOfCurrentRight.Count - 1;
            }
            if (CurrentIndex < 0)
            {
                CurrentIndex = 0;
            }
            InitLeftViewText();
            SetChartSignal();
        }
        /// <summary>
        /// 设置当前显示的信号
        /// </summary>
        private void SetChartSignal()
        {
            // An empty destination list passes null, so the preview has no signal to draw.
            Signal l_Signal = null;
            if (m_DesSignalSOfCurrentRight != null)
            {
                if (m_DesSignalSOfCurrentRight.Count != 0)
                {
                    l_Signal = m_DesSignalSOfCurrentRight[CurrentIndex];
                }
            }
            dhPreview.SetSignal(l_Signal);
        }
        private void nbFirstPoint_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Reads Text rather than Value. Non-numeric input or a value of 0 or less puts the
            // group's stored value back. Handlers are detached around that write so restoring the
            // text does not re-enter this handler. For example, typing 0 redisplays the stored
            // value.
            string l_FirstPoint = nbFirstPoint.Text; //从当前的从控件中取数据
            int l_Result = 0;
            if (!int.TryParse(l_FirstPoint, out l_Result) || l_Result <= 0)
            {
                RemoveEvent();
                nbFirstPoint.Text = m_Group.GetFirstValue().ToString();
                AddEvent();
                return;
            }
            m_Group.SetFirstValue(l_Result);
        }
        /// <summary>
        /// 统计类别改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbStatType_Click(object sender, RoutedEventArgs e)
        {
            // A sender that is none of the four buttons falls back to type 0. The group is then
            // updated, and automatic creation runs when links are considered.
            RadioButton clickButton = sender as RadioButton;
            if (clickButton == rbtnAvg)
            {
                m_Group.SetStatType(0);
            }
            else if (clickButton == rbtnPeak)
            {
                m_Group.SetStatType(1);
            }
            else if (clickButton == rbtnMax)
            {
                m_Group.SetStatType(2);
            }
            else if (clickButton == rbtnPSP)
            {
                m_Group.SetStatType(3);
            }
            else
            {
                m_Group.SetStatType(0);
            }
            UpdateGroup();
            DesGroupAutoCreateAlg();
        }
        private void nbSecondPoint_ValueChanged(object sender, RoutedEventArgs e)
        {
            string l_SecondPoint = nbSecondPoint.Text; //从当前的从控件中取数据
            int l_Result = -1;
            // Same validation and restore as the first point, applied to the second value.
            if (!int.TryParse(l_SecondPoint, out l_Result) || l_Result <= 0)
            {
                RemoveEvent();
                nbSecondPoint.Text = m_Group.GetSecondValue().ToString();
                AddEvent();
                return;
            }
            m_Group.SetSecondValue(l_Result);
        }
        /// <summary>
        /// 点击了颜色小方块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_DesSignalSOfCurrentRight == null)
            {
                return;
            }
            if (m_DesSignalSOfCurrentRight.Count == 0)
            {
                return;
            }
            // The colour applies to the destination currently shown. When GetColorBrush returns
            // null the signal's colour stays unchanged, but UpdateGroup still runs.
            Signal l_Signal = m_DesSignalSOfCurrentRight[CurrentIndex];
            int color = 0;
            SolidColorBrush solidColorBrush = FenbeVel.ElriTix.GetColorBrush(ref color, ColorBlock.Background);
            if (solidColorBrush != null)
            {
                l_Signal.SetColor(color);
                ColorBlock.Background = solidColorBrush;
            }
            UpdateGroup();
        }
        /// <summary>
        /// 改变名称信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtdetail_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits through the lost-focus handler, which never reads its event argument,
            // so passing null is fine.
            if (e.Key == Key.Return)
            {
                txtdetail_LostFocus(sender, null);
            }
        }
        /// <summary>
        /// 信号说明的文本框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtdetail_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_DesSignalSOfCurrentRight == null)
            {
                return;
            }
            if (m_DesSignalSOfCurrentRight.Count == 0)
            {
                return;
            }
            // Writes to the destination at CurrentIndex, so the index must still match the signal
            // whose text is displayed.
            Signal l_Signal = m_DesSignalSOfCurrentRight[CurrentIndex];
            l_Signal.SetSignalDetail(txtdetail.Text);
            UpdateGroup();
        }
        /// <summary>
        /// 改变名称信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSignalName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the name the same way the detail box does.
                txtSignalName_LostFocus(sender, null);
            }
        }
        /// <summary>
        /// 信号名称的文本框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSignalName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_DesSignalSOfCurrentRight == null)
            {
                return;
            }
            if (m_DesSignalSOfCurrentRight.Count == 0)
            {
                return;
            }
            // The name goes through ChangeSignalName on the destination now shown, and the group
            // is updated afterwards.
            Signal l_Signal = m_DesSignalSOfCurrentRight[CurrentIndex];
            l_Signal.ChangeSignalName(txtSignalName.Text);
            UpdateGroup();
        }
        /// <summary>
        /// 全部选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddAll_Click(object sender, RoutedEventArgs e)
        {
            // Hands every left-list signal to the group to create outputs. The rebuild then
            // follows Init's order: lists, selection, destination list, left view, chart. After
            // that the group updates, auto-creation runs, and the frequencies are reset to their
            // defaults.
            List<Signal> l_InputSignals = m_LeftSignals.Select(s => s.m_Signal).ToList();
            if (l_InputSignals == null)
            {
                l_InputSignals = new List<Signal>();
            }
            m_Group.CreatePressSignal(l_InputSignals);
            InitInputOutPutSignals();
            SetDefaultSelectItem();
            InitDesSignalOfCurrentRight();
            InitLeftView();
            SetChartSignal(); //根据是不是有值初始化左右两边显示控件
            UpdateGroup();
            DesGroupAutoCreateAlg();
            SetDefaultUpDownFreq();
        }
        private void SetDefaultUpDownFreq()
        {
            // Only the two frequency handlers are detached here, so writing the defaults neither
            // revalidates them nor toggles the tip.
            m_Group.SetDefaultUpAndDownFreq();
            nbDownFreq.ValueChanged -= new RoutedEventHandler(nbDownFreq_ValueChanged);
            nbUpFreq.ValueChanged -= new RoutedEventHandler(nbUpFreq_ValueChanged);
            nbUpFreq.Value = m_Group.GetUpFreq();
            nbDownFreq.Value = m_Group.GetDownFreq();
            nbDownFreq.ValueChanged += new RoutedEventHandler(nbDownFreq_ValueChanged);
            nbUpFreq.ValueChanged += new RoutedEventHandler(nbUpFreq_ValueChanged);
        }
        /// <summary>
        /// 设置默认选中的的项。
        /// </summary>
        private void SetDefaultSelectItem()
        {
            // The first right item is selected with handlers detached, so this selection change
            // does not reach lbTargetItems_SelectionChanged, and callers rebuild the destination
            // list themselves. An empty right list leaves the selection as it was.
            RemoveEvent();
            if (m_RightSignals.Count > 0)
            {
                lbTargetItems.SelectedItem = m_RightSignals[0];
            }
            if (!isFirst)
            {
                AddEvent();
            }
        }
        /// <summary>
        /// 全部删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveAll_Click(object sender, RoutedEventArgs e)
        {
            // After deleting, both lists and the views are rebuilt from whatever the group now
            // reports, in the same order as adding all.
            m_Group.DeleteAllAlgorithm();
            InitInputOutPutSignals();
            SetDefaultSelectItem();
            InitDesSignalOfCurrentRight();
            InitLeftView();
            UpdateGroup();
            SetChartSignal(); //根据是不是有值初始化左右两边显示控件
            DesGroupAutoCreateAlg();
        }
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 验证输出端口个数
        /// </summary>
        private void ValidateTargetItems()
        {
            // An even item count, including zero, hides the error text; an odd count shows it. For
            // example, 3 outputs show the error.
            if (lbTargetItems.Items.Count % 2 == 0)
            {
                tbErrorInfo.Visibility = Visibility.Collapsed;
                return;
            }
            tbErrorInfo.Visibility = Visibility.Visible;
        }
        private void Button_Click_Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only inside a strip 20 pixels tall across the full window width at
            // the top.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
                DragMove();
        }
        private void btnPreviewGroup_Click(object sender, RoutedEventArgs e)
        {
            // Steps back and clamps at 0. The setter runs again on the clamp, so the buttons match
            // the final index.
            CurrentIndex = CurrentIndex - 1;
            if (CurrentIndex < 0)
            {
                CurrentIndex = 0;
            }
            InitLeftViewText();
            SetChartSignal();
        }
        private void btnNextGroup_Click(object sender, RoutedEventArgs e)
        {
            // Steps forward, clamps to the last destination, then to 0 when the list is empty.
            CurrentIndex = CurrentIndex + 1;
            if (CurrentIndex >= m_DesSignalSOfCurrentRight.Count)
            {
                CurrentIndex = m_DesSignalSOfCurrentRight.Count - 1;
            }
            if (CurrentIndex < 0)
            {
                CurrentIndex = 0;
            }
            InitLeftViewText();
            SetChartSignal();
        }
        /// <summary>
        /// 更新参数
        /// </summary>
        private void UpdateGroup()
        {
            // Guarded because m_Group is null before Init or after a failed cast.
            if (m_Group != null)
            {
                m_Group.UpdateGroup();
            }
        }
        /// <summary>
        /// 生成的时候自动搜索
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Runs only when Init asked for links to be considered.
            if (m_Group != null && m_IsConsiderLink)
            {
                m_Group.DesGroupAutoCreateAlg();
            }
        }
        #region 保留接口
        /// <summary>
        /// 保留接口
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {

        }
        /// <summary>
        /// 保留接口
        /// </summary>
        public void SetGroupParam()
        {

        }
        /// <summary>
        /// 保留接口
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            return false;
        }
        #endregion
        public void Dispose()
        {
            // Detaches the handlers AddEvent attached, then disposes the preview control.
            RemoveEvent();
            dhPreview.Dispose();
        }
    }
}
