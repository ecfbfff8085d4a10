/*
 * Backs a WPF side panel that lists a group's input signals as check boxes or radio buttons and
 * edits the current result signal's name, detail, unit, color and axis scale. InitSignals builds
 * the list rows and wires their toggles to the public Signal and RefSignal events. It also keeps
 * an optional select-all row in step through SetCkAllStatus. The editors act on whatever
 * m_SignalValidation.m_GetDesSignal returns; the unit and scale editors instead act on every
 * signal from group.GetAllDesSignals while m_bCkAllSignalChecked is set. Editor handlers are
 * detached with DelEvent and reattached with AddEvent around programmatic updates, so refreshing
 * the panel does not write values back into signals. ChangeSignal moves data-change subscriptions
 * to the current result signal, and the throttled statistics from that signal feed EncapSignal for
 * the live preview.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using ObdeVio;
using ZalneBex;


namespace Algorithm
{
    /// <summary>
    /// MathLeftView.xaml 的交互逻辑
    /// </summary>
    public partial class MathLeftView : UserControl, IDisposable
    {
        /// <summary>
        /// Static, so the value is shared by every instance. InitSignals sets it on each call: for
        /// an online group it is true only when the query's "ShowMultiSelect" value is exactly "1",
        /// and for an offline group it is always true. AddToggleButtons reads it to show the
        /// select-all check box or to hide it while keeping its layout space.
        /// </summary>
        public static bool IsShowMultiSelect = false;

        //外部获得一个系列量 同步点击mathleftView
        public event RoutedEventHandler SignalClick;//系列量一处点击
        /// <summary>
        /// Raised from Item_Checked only when the toggled control is a CheckBox, i.e. a row built
        /// with ItemTypeEnum.CheckBox; the sender is the toggle itself, whose Tag holds the Signal.
        /// </summary>
        public event RoutedEventHandler SignalChecked;//系列量勾上的事件
        public event RoutedEventHandler SignalUnchecked;//系列量去掉勾的事件
        /// <summary>
        /// Raised only for RadioButton rows. Because all radio rows share one GroupName, checking
        /// one also unchecks the previous one, so a selection change raises both this event and
        /// RefSignalUnchecked.
        /// </summary>
        public event RoutedEventHandler RefSignalChecked;//参照量勾上的事件
        public event RoutedEventHandler RefSignalUnchecked;//参照量去掉勾的事件
        /// <summary>
        /// Raised after ckAll_Click has already pushed the new state into every row, so handlers
        /// see the final check states.
        /// </summary>
        public event RoutedEventHandler AllSelectClick;//点击全部选择

        /// <summary>
        /// Set by InitSignals or SetGroup. Most handlers test it for null and then skip the
        /// all-signals path and the UpdateGroup call.
        /// </summary>
        private Group group
        {
            get;
            set;
        }
        /// <summary>
        /// Cache of the algorithm that owns the current result signal, refreshed by ChangeSignal
        /// and SetScale through group.FindAlgBaseDesSignal. SetEncapSignalMaxMinRand reads it. If
        /// group is null, the cache keeps its earlier value.
        /// </summary>
        private DHAlgorithm algorithm;

        /// <summary>
        /// 跟动态预览有关
        /// </summary>
        public EncapSignal EncapSignal
        {
            get;
            set;
        }

        /// <summary>
        /// Keeps the statistics between data events. When a non-time-serial signal fires, the
        /// values from the last CalStat run are published again.
        /// </summary>
        private CalStatInfo m_CalStatInfo;

        /// <summary>
        /// Stores the last processed tick count for each signal, so curSignal_EventDataChanged can
        /// drop events that arrive too soon after the previous one from the same signal. Entries
        /// are only added or overwritten, never removed.
        /// </summary>
        private Dictionary<Signal, long> pairs;

        /// <summary>
        /// Minimum gap, compared against DateTime tick differences. At 100 ns per tick, 3330000
        /// ticks is 0.333 seconds.
        /// </summary>
        private long Time;

        /// <summary>
        /// The signal that currently carries this control's EventDataChanged and CoordinateChanged
        /// subscriptions. ChangeSignal and Dispose detach from it, so it must always reflect the
        /// last signal subscribed.
        /// </summary>
        private Signal m_oldSignal;//跟事件绑定有关

        /// <summary>
        /// Localized text used both as the select-all check box's Tag and as its label. Rows are
        /// recognized as the select-all row by comparing against this string, so a signal whose
        /// ToString equals it would be taken for that row by Item_Click.
        /// </summary>
        private string CkAllTag;

        private SignalValidation m_SignalValidation;

        /// <summary>
        /// All-signals mode. Item_Click sets it to true only when the clicked element is the
        /// select-all row's TextBlock, and any other click clears it. The unit and scale handlers
        /// then write to every result signal instead of only the current one.
        /// </summary>
        private bool m_bCkAllSignalChecked;

        public MathLeftView()
        {
            // Must run first, because ValidateBinding and the fields below reference controls that
            // the XAML creates here.
            InitializeComponent();
            DHMeasure.IsLeftVisible = true;
            EncapSignal = new EncapSignal();
            // Points bindings in the XAML at this control, so EncapSignal and the other public
            // properties are the binding sources.
            DataContext = this;

            m_CalStatInfo = new CalStatInfo();
            ValidateBinding();
            pairs = new Dictionary<Signal, long>();
            CkAllTag = ObdeVio.MultiLanguage.GetText(5351);
            Time = 3330000L;
        }
        /// <summary>
        /// 用于休眠内存资源的释放。
        /// </summary>
        public void Dispose()
        {
            // Undoes AddEvent and the signal subscriptions made by ChangeSignal. This keeps the
            // signals from holding this control alive through their event lists.
            DelEvent();
            if (m_oldSignal != null)
            {
                m_oldSignal.EventDataChanged -= curSignal_EventDataChanged;
                m_oldSignal.CoordinateChanged -= curSignal_CoordinateChanged;
            }
        }



        /// <summary>
        /// Applies FenbeVel.WpfExtFun.ValidateBinding to the two range boxes. The ValueChanged
        /// handlers later check Validation.GetErrors on these boxes and ignore values that fail.
        /// </summary>
        private void ValidateBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(nbShowMaxValue, "TrigUpValue");
            FenbeVel.WpfExtFun.ValidateBinding(nbShowMinValue, "TrigDownValue");
                   
        }


        /// <summary>
        /// Shows or collapses the whole select-all row in InputCheckList, which is found by its
        /// tag. Returns false when no such row exists, for example in a radio-button list or an
        /// empty list.
        /// </summary>
        private bool SetCkAllVisible(bool isVisible)
        {
            bool result = false;
            foreach (StackPanel sp in InputCheckList.Items)
            {
                // Every row is a StackPanel whose first child is the toggle, or the TextBlock when
                // the item type is Null. The as-cast therefore yields null for rows without a
                // check box.
                CheckBox check = sp.Children[0] as CheckBox;
                if (check != null && (check.Tag is string) && (string)check.Tag == CkAllTag)
                {
                    sp.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 填写输入量到相应的TabItem
        /// </summary>
        public List<Signal> InitSignals(Group group, ILookupSignal m_ilookupSignal, SignalValidation _SignalValidation, bool isConsiderLink,ItemTypeEnum m_ItemType=ItemTypeEnum.CheckBox, bool useInputCheckList = true)
        {
            //重置事件
            DelEvent();

            this.group = group;

            string showMultiSelect = group.m_Query.GetDataValue("ShowMultiSelect");

            if (group.IsOnLine())
            {
                IsShowMultiSelect = showMultiSelect == "1";
            }
            else
            {
                IsShowMultiSelect = true;
            }

            m_SignalValidation = _SignalValidation;

            txtUnit.ItemsSource = group.m_CanSelUnits;


            // The index from the validation object chooses which input signals
            // SignalHelper.GetInputSignals returns for this group.
            int QuerySiganlIndex = m_SignalValidation.QuerySiganlIndex();

            List<Signal> ls_Signal = SignalHelper.GetInputSignals(group, m_ilookupSignal, QuerySiganlIndex, isConsiderLink);

            // Filtering works on this same list object, which is later both displayed and
            // returned.
            FilterSignal(ls_Signal);

            // A check-box list normally goes into InputCheckList, but SetFirstCheckedSignalStatus
            // picks the list from the item type alone: CheckBox maps to InputCheckList and
            // RadioButton to InputCheckList2.
            ListBox m_ListBox = useInputCheckList ? InputCheckList : InputCheckList2;

            List<Signal> _ls_Signal = new List<Signal>();
            List<bool> ls_Bool = new List<bool>();
            m_ListBox.Items.Clear();
            // InitPanel fills the two ref lists in step with the rows it adds, so row m,
            // _ls_Signal[m] and ls_Bool[m] always describe the same signal. AddToggleButtons
            // depends on that alignment.
            InitPanel(m_ListBox, ls_Signal, ref _ls_Signal, ref ls_Bool);

            AddToggleButtons(m_ListBox, m_ItemType, _ls_Signal, ls_Bool);

            //设置再选择前设置前多选全选状态
            SetCkAllStatus();

            //添加事件
            AddEvent();

            m_ListBox.Focus();


            // Returns every filtered input signal, including those that IsSiganlValid rejected and
            // that therefore got no row.
            return ls_Signal;
        }

        private void FilterSignal(List<Signal> lstSignal)
        {
            // Setting and THD groups keep the full list. Every other group type passes it through
            // AlgoUtil.ReomveSignalOfStatType before display.
            switch (group.GroupType)
            {
                case QueryType.Setting:
                    break;
                case QueryType.THD:
                    break;
                default:
                    AlgoUtil.ReomveSignalOfStatType(lstSignal);
                    break;
            }
        }

        public void SetSignalValidation(SignalValidation _SignalValidation)
        {
            m_SignalValidation = _SignalValidation;
        }

        /// <summary>
        /// Adds a row only for signals that m_SignalValidation.IsSiganlValid accepts. The initial
        /// check state comes from IsSignalExist. Each row starts with just a fixed-width TextBlock
        /// label, and the toggle is inserted in front of it later.
        /// </summary>
        private void InitPanel(ListBox listBox, List<Signal> ls_Signal, ref List<Signal> lstSignal, ref List<bool> lstBool)
        {
            for (int i = 0; i < ls_Signal.Count; i++)
            {
                if (m_SignalValidation.IsSiganlValid(ls_Signal[i]))
                {
                    bool isSig = m_SignalValidation.IsSignalExist(ls_Signal[i]);
                    lstSignal.Add(ls_Signal[i]);
                    lstBool.Add(isSig);
                    StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
                    listBox.Items.Add(sp);

                    TextBlock tb = new TextBlock() { Text = ls_Signal[i].ToString(), Width = 235 };
                    sp.Children.Add(tb);
                }
            }
        }
        /// <summary>
        /// 在ListBoxItem套入的控件
        /// </summary>
        /// <returns></returns>
        private void AddToggleButtons(ListBox m_ListBox, ItemTypeEnum m_ItemType, List<Signal> lstSignal, List<bool> lstBool)
        {
            // At this point the list holds only signal rows. The select-all row is inserted
            // afterwards, so index m lines up with lstSignal and lstBool.
            for (int m = 0; m < m_ListBox.Items.Count; m++)
            {
                StackPanel sp = m_ListBox.Items[m] as StackPanel;
                // Returns null for ItemTypeEnum.Null. Those rows then keep only their label, and
                // no Checked or Unchecked handlers are attached.
                ToggleButton temptsb = GetToggleButton(m_ItemType);
                if (temptsb != null)
                {
                    temptsb.Tag = lstSignal[m];
                    // The Checked handler is attached after IsChecked is set, so the initial state
                    // does not raise SignalChecked.
                    temptsb.IsChecked = lstBool[m];
                    temptsb.Checked += Item_Checked;
                    temptsb.Unchecked += Item_Unchecked;
                    sp.Children.Insert(0, temptsb);
                }
            }

            switch (m_ItemType)
            {
                case ItemTypeEnum.CheckBox:
                    // The select-all row is added only when at least one signal row exists. It is
                    // inserted at index 0 so it heads the list.
                    if (lstSignal.Count > 0)
                    {
                        StackPanel ckAllPanel = new StackPanel() { Orientation = Orientation.Horizontal };
                        m_ListBox.Items.Insert(0, ckAllPanel);
                        CheckBox ckAll = new CheckBox();

                        // Hidden rather than Collapsed, so the label still keeps its place when
                        // multi-select is off.
                        ckAll.Visibility = IsShowMultiSelect == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                        ckAll.Tag = CkAllTag;
                        ckAllPanel.Children.Add(ckAll);
                        ckAll.Click += ckAll_Click;

                        TextBlock ckAll_textBlock = new TextBlock() { Text = ObdeVio.MultiLanguage.GetText(5351), Width = 235 };
                        ckAllPanel.Children.Add(ckAll_textBlock);
                    }
                    // This loop runs after the select-all row is added, so that row also gets
                    // Item_Click. Clicking its text is how all-signals mode is entered.
                    foreach (StackPanel sp in m_ListBox.Items)
                    {
                        CheckBox cb = sp.Children[0] as CheckBox;
                        cb.Click += Item_Click;

                        TextBlock tb = sp.Children[1] as TextBlock;

                        tb.MouseLeftButtonDown += Item_Click;
                    }
                    break;
                case ItemTypeEnum.RadioButton:
                    foreach (StackPanel sp in m_ListBox.Items)
                    {
                        RadioButton rb = sp.Children[0] as RadioButton;
                        // One shared group name makes every radio row in the list mutually
                        // exclusive, which gives a single reference signal.
                        rb.GroupName = "aa";
                    }
                    break;
                case ItemTypeEnum.Null:
                default:
                    break;
            }

            SetFirstCheckedSignalStatus(m_ItemType);
        }

        /// <summary>
        /// 设置多选量第一个选中的量通过前面的控件是否被选中
        /// </summary>
        /// <param name="m_Enum">选择框的样式</param>
        public void SetFirstCheckedSignalStatus(ItemTypeEnum m_Enum)
        {
            // Stays -1 when no checked toggle carries a Signal. The list's current selection is
            // then left as it was.
            int selIndex = -1;
            ListBox ig = null;
            switch (m_Enum)
            {
                case ItemTypeEnum.CheckBox:
                    ig = InputCheckList;
                    break;
                case ItemTypeEnum.RadioButton:
                    ig = InputCheckList2;
                    break;
                default:
                    break;
            }
            if (ig != null)
            {
                foreach (Object sp in ig.Items)
                {
                    if ((sp as StackPanel) != null && (sp as StackPanel).Children.Count > 0 &&
                        (((sp as StackPanel).Children[0] as ToggleButton) != null))
                    {
                        ToggleButton tb = (sp as StackPanel).Children[0] as ToggleButton;
                        if ((tb.IsChecked.HasValue) && (tb.IsChecked.Value))
                        {
                            // The select-all box has a string Tag, so this test skips it. Only
                            // real signal rows can become the selection.
                            if (tb.Tag is Signal)
                            {
                                selIndex = ig.Items.IndexOf(sp);
                                break;
                            }
                        }
                    }
                }
                if (selIndex != -1)
                {
                    ig.SelectedIndex = selIndex;
                }
            }
        }

        /// <summary>
        /// 选择框选中对应的量
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // Only InputCheckList is searched. When no row's Tag matches, nothing changes and
            // SignalClick is not raised.
            if (sourceSignal == null) return;
            var il = InputCheckList;
            foreach (StackPanel que_item in il.Items)
            {
                if (que_item.Children.Count > 0)
                {
                    ToggleButton cb = que_item.Children[0] as ToggleButton;
                    if (cb == null)
                    {
                        continue;
                    }

                    //找到与原始的量信号
                    Signal tsignal = cb.Tag as Signal;

                    if (tsignal != null && tsignal == sourceSignal)
                    {
                        // When the box was unchecked, this raises Checked, and through
                        // Item_Checked that raises SignalChecked before the selection moves.
                        cb.IsChecked = true;
                        il.SelectedItem = que_item;
                        // Raises SignalClick with null sender and args. Subscribers must not rely
                        // on either argument when the selection is set from code.
                        FunSignalClick(null, null);
                        break;
                    }
                }
            }
        }

        private ToggleButton GetToggleButton(ItemTypeEnum m_ItemType)
        {
            // Unrecognized item types fall through and return this plain ToggleButton.
            // Item_Checked ignores such a button, because it is neither a CheckBox nor a
            // RadioButton.
            ToggleButton t = new ToggleButton();
            switch (m_ItemType)
            {
                case ItemTypeEnum.Null:
                    t = null;
                    break;
                case ItemTypeEnum.CheckBox:
                    t = new CheckBox();
                    break;
                case ItemTypeEnum.RadioButton:
                    t = new RadioButton();
                    break;
                default:
                    break;
            }

            return t;
        }

        /// <summary>
        ///  获得ListBox中唯一的signal
        /// </summary>
        /// <returns></returns>
        public Signal GetOneSignal()
        {
            // Takes the first CheckBox row whose Tag is a Signal, so the select-all row at index 0
            // is skipped. Returns null for an empty list or for radio and label-only rows.
            Signal signal = null;
            if (InputCheckList.Items != null)
            {
                foreach (StackPanel sp in InputCheckList.Items)
                {
                    if (sp.Children[0] is CheckBox)
                    {
                        CheckBox checkBo = sp.Children[0] as CheckBox;
                        if (checkBo.Tag is Signal)
                        {
                            signal = checkBo.Tag as Signal;
                            break;
                        }
                    }
                }
            }
            return signal;
        }


        /// <summary>
        /// 获得最后选中的一个量
        /// </summary>
        /// <returns></returns>
        public Signal GetListBoxCurrentSelectSignal()
        {
            Signal signal = null;
            // Returns null when nothing is selected. It also returns null when the selected row is
            // the select-all row, whose Tag is a string, or when the row's toggle is not a
            // CheckBox.
            if (InputCheckList.SelectedItem == null) return signal;

            CheckBox cb = (InputCheckList.SelectedItem as StackPanel).Children[0] as CheckBox;

            if (cb != null)
            {
                if (cb.Tag is Signal)
                {
                    signal = cb.Tag as Signal;
                }
            }
            return signal;
        }
        /// <summary>
        /// 获得所有选中的源量列表
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetAllSelectSignal()
        {
            List<Signal> ls = new List<Signal>();
            if (InputCheckList.Items != null && InputCheckList.Items.Count > 0)
            {
                foreach (StackPanel sp in InputCheckList.Items)
                {
                    if (sp.Children[0] is CheckBox)
                    {
                        CheckBox checkBo = sp.Children[0] as CheckBox;

                        // The Tag test excludes the select-all box even while it is checked. Only
                        // signals whose boxes are ticked are returned, in list order.
                        if ((bool)checkBo.IsChecked && checkBo.Tag is Signal)
                        {
                            Signal signal = checkBo.Tag as Signal;
                            ls.Add(signal);
                        }
                    }
                }
            }
            return ls;
        }

        /// <summary>
        /// 取消勾选指定的量
        /// </summary>
        public void SetUnCheckSignal(Signal unCheckSignal)
        {
            foreach (StackPanel sp in InputCheckList.Items)
            {
                if (sp.Children[0] is CheckBox)
                {
                    CheckBox checkBo = sp.Children[0] as CheckBox;

                    if ((bool)checkBo.IsChecked && checkBo.Tag is Signal)
                    {
                        // Unchecking raises Unchecked, so SignalUnchecked fires for the matched
                        // signal. Every matching row is cleared, not just the first.
                        if (checkBo.Tag as Signal == unCheckSignal)
                        {
                            checkBo.IsChecked = false;
                        }
                    }
                }
            }

            // Run once after the loop. The Unchecked events already refreshed the select-all box,
            // and this call also covers the case where no row matched.
            SetCkAllStatus();
        }

        /// <summary>
        /// 全部被选择(点击事件)
        /// </summary>
        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the select-all box itself, and its new state is copied to every
            // other CheckBox row.
            var b = e.OriginalSource as CheckBox;
            if (b == null) return;
            bool c =(bool) b.IsChecked;

            foreach (StackPanel child in InputCheckList.Items)
            {
                CheckBox cb = child.Children[0] as CheckBox;
                if (cb == b) continue;
                if (cb != null)
                {
                    // Only rows whose state differs are changed. Each change raises Checked or
                    // Unchecked, so SignalChecked or SignalUnchecked fires once per changed row
                    // before AllSelectClick.
                    if (cb.IsChecked != c)
                    {
                        cb.IsChecked = c;
                    }
                }
            }

            if (AllSelectClick != null)
            {
                AllSelectClick(sender, e);
            }
        }



        /// <summary>
        /// 设置源量全选状态
        /// </summary>
        private void SetCkAllStatus()
        {
            if (InputCheckList.Items.Count == 0)
            {
                return;
            }

            // Starts true, so a list with the select-all row but every signal row checked, or with
            // no check-box signal rows, ends up ticked. Example: with three signal rows and two
            // checked, the loop hits the unchecked one and the box becomes unticked.
            bool isCkAll = true;

            CheckBox ckAll = null;
            foreach (StackPanel allPanel in InputCheckList.Items)
            {
                CheckBox typpe = allPanel.Children[0] as CheckBox;
                // Label-only rows and radio rows have no CheckBox first child and are skipped.
                if (typpe == null) continue;
                if (typpe.Tag.ToString() == CkAllTag)
                {
                    ckAll = typpe;
                    continue;
                }

                if (typpe.IsChecked == false)
                {
                    isCkAll = false;
                    break;
                }
            }

            if (ckAll != null)
            {
                ckAll.IsChecked = isCkAll;
            }
        }


        /// <summary>
        /// 没被选中状态事件
        /// </summary>
        private void Item_Unchecked(object sender, RoutedEventArgs e)
        {
            FrameworkElement feSource = e.OriginalSource as FrameworkElement;

            // Radio rows report through the reference events, and check-box rows through the
            // signal events plus a select-all refresh. Other toggle types raise nothing.
            if (feSource is RadioButton)
            {
                if (RefSignalUnchecked != null)
                {
                    RefSignalUnchecked(sender, e);
                }
            }
            else if (feSource is CheckBox)
            {
                if (SignalUnchecked != null)
                {
                    SignalUnchecked(sender, e);
                }

                // Keeps the select-all box consistent after a single row changes. Example:
                // unticking any signal row unticks the select-all box.
                SetCkAllStatus();
            }
        }

        private void Item_Checked(object sender, RoutedEventArgs e)
        {
            FrameworkElement feSource = e.OriginalSource as FrameworkElement;
            if (feSource is CheckBox)
            {
                if (SignalChecked != null)
                {
                    SignalChecked(sender, e);
                }
                SetCkAllStatus();
            }
            else if (feSource is RadioButton)
            {
                if (RefSignalChecked != null)
                {
                    RefSignalChecked(sender, e);
                }
            }

        }

        /// <summary>
        /// 多选和参照量的勾选Checked的所有量
        /// </summary>
        private void SetAllSignalStatus()
        {
            // Fills the shared editors for all-signals mode: the unit and scale controls show a
            // value only when every result signal agrees on it.
            if (group == null) return;
            List<Signal> all = group.GetAllDesSignals();

            if (all.Count == 0)
                return;

            //统一单位
            string unit = all[0].GetUnit();
            // Example: units V, V, mV give a match count of 2 against 3 signals. The unit box is
            // then cleared instead of showing V.
            bool isAllOk = all.FindAll(F => F.GetUnit() == unit).Count == all.Count;

            if (isAllOk)
            {
                txtUnit.Text = unit;
            }
            else
            {
                txtUnit.Text = string.Empty;
            }

            //统一尺度
            bool isAutoScale = all[0].IsAutoGetScale();
            double max = all[0].GetMaxCoordValue();
            double min = all[0].GetMinCoordValue();
            // Auto-scale flag, maximum and minimum must all equal the first signal's values. The
            // comparison is exact on doubles.
            bool isAllAutoScaleOk = all.FindAll(F => F.IsAutoGetScale() == isAutoScale && F.GetMaxCoordValue() == max && F.GetMinCoordValue() == min).Count == all.Count;

            // Handlers are detached while the controls are set from code, so this display update
            // does not write the values back into every signal.
            ckboxScale.Checked -= ckboxScale_Click;
            ckboxScale.Unchecked -= ckboxScale_Click;
            nbShowMinValue.ValueChanged -= nbShowMinValue_ValueChanged;
            nbShowMaxValue.ValueChanged -= nbShowMaxValue_ValueChanged;
            if(isAllAutoScaleOk)
            {
                ckboxScale.IsChecked = isAutoScale;
                if(isAutoScale)
                {
                    spAutoSacle.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    spAutoSacle.Visibility = System.Windows.Visibility.Visible;
                }
                nbShowMaxValue.Value = max;
                nbShowMinValue.Value = min;
            }
            else
            {
                // When the signals disagree, the check box shows unticked, and the range boxes and
                // their panel visibility are left as they were.
                ckboxScale.IsChecked = false;
            }
            nbShowMinValue.ValueChanged += nbShowMinValue_ValueChanged;
            nbShowMaxValue.ValueChanged += nbShowMaxValue_ValueChanged;
            ckboxScale.Checked += ckboxScale_Click;
            ckboxScale.Unchecked += ckboxScale_Click;
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            //截取主CheckBox
            if (e.Source as TextBlock != null && (e.Source as TextBlock).Text == CkAllTag)
            {
                m_bCkAllSignalChecked = true;
            }
            else
            {
                m_bCkAllSignalChecked = false;
                // Before SignalClick moves to another row, the unit box text is committed to the
                // signal that m_GetDesSignal returns at this moment.
                txtUnit_LostFocus(null, null);
            }

            // The clicked child's parent StackPanel is the row, so selecting it keeps the list's
            // SelectedItem in step with the clicked row.
            if (e.Source is CheckBox)
            {
                InputCheckList.SelectedItem = (e.Source as CheckBox).Parent as StackPanel;
            }
            else if (e.Source is StackPanel)
            {

                InputCheckList.SelectedItem = e.Source as StackPanel;
            }
            else if (e.Source is TextBlock)
            {

                InputCheckList.SelectedItem = (e.Source as TextBlock).Parent as StackPanel;
            }


            
            FunSignalClick(sender, e);
        }

        private void FunSignalClick(object sender, RoutedEventArgs e)
        {
            if (SignalClick != null)
            {
                SignalClick(sender, e);
            }
        }

        /// <summary>
        /// 删除事件并且置空
        /// </summary>
        private void DelEvent()
        {
            // Must mirror AddEvent exactly. Every AddEvent call is preceded by DelEvent so that no
            // handler is attached twice and runs twice per edit.
            ColorBlock.MouseLeftButtonDown -= ColorBlock_MouseLeftButtonDown;
            txtUnit.PreviewKeyDown -= FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown;

            TxtSignalName.TextChanged -= TxtSignalName_TextChanged;
            txtUnit.SelectionChanged -= txtUnit_SelectionChanged;
            txtUnit.LostFocus -= txtUnit_LostFocus;
            txtdetail.TextChanged -= txtdetail_TextChanged;

        }
        /// <summary>
        /// 添加事件则完成相应的初始化
        /// </summary>
        private void AddEvent()
        {

            ColorBlock.MouseLeftButtonDown += ColorBlock_MouseLeftButtonDown;
            txtUnit.PreviewKeyDown += FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown;
            txtUnit.SelectionChanged += txtUnit_SelectionChanged;
            txtUnit.LostFocus += txtUnit_LostFocus;
            TxtSignalName.TextChanged += TxtSignalName_TextChanged;
            txtdetail.TextChanged += txtdetail_TextChanged;
        }

        /// <summary>
        /// 选择单位后的单位确定
        /// </summary>
        private void txtUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection can occur while the items are replaced or the text is typed freely.
            // Nothing is written in that case.
            if (txtUnit.SelectedItem == null)
            {
                return;
            }

            string unitStr = txtUnit.SelectedItem.ToString();

            // In all-signals mode, every result signal receives the chosen unit. Otherwise only
            // the current one does, and a null current signal is skipped.
            if (m_bCkAllSignalChecked && group != null)
            {
                var all = group.GetAllDesSignals();

                all.ForEach(F =>
                    {
                        ChangeUnit(F, unitStr);
                    });
            }
            else
            {
                Signal m_curSignal = m_SignalValidation.m_GetDesSignal();
                if (m_curSignal != null)
                {
                    ChangeUnit(m_curSignal, unitStr);
                }
            }

            if (group != null)
            {
                // The group is refreshed even when no signal actually changed unit.
                group.UpdateGroup();
            }
        }

        private void txtUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Committing an empty unit box clears the unit. In all-signals mode it clears it on
            // every result signal, unless their units differ and the box was simply left empty.
            string unitStr = txtUnit.Text ;

            if (m_bCkAllSignalChecked && group != null)
            {
                var all = group.GetAllDesSignals();
                // Example: with units V and A and an empty box, the method returns without
                // touching either unit. With units V and V and an empty box, both are cleared.
                if (string.IsNullOrEmpty(unitStr) && all.Count > 0 && all.Exists(F => F.GetUnit() != all[0].GetUnit()))
                {
                    return;
                }
                all.ForEach(F =>
                {
                    ChangeUnit(F, unitStr);
                });
            }
            else
            {
                Signal m_curSignal = m_SignalValidation.m_GetDesSignal();
                if (m_curSignal == null)
                {
                    return;
                }
                ChangeUnit(m_curSignal, unitStr);
            }

            if (group != null)
            {
                group.UpdateGroup();
            }
        }

        /// <summary>
        /// 改变当前单位
        /// </summary>
        /// <param name="unitStr"></param>
        private void ChangeUnit(Signal m_curSignal,string unitStr)
        {
            // An unchanged unit neither writes nor raises the unit-change callback. Repeated focus
            // loss therefore stays silent.
            if (m_curSignal.GetUnit() == unitStr) return;
            m_curSignal.SetUnit(unitStr);
            if(m_SignalValidation.m_DesSignalUnitChange != null)
            {
                // The callback is optional. When it is set, it runs after the unit is stored, with
                // the signal and the new unit.
                m_SignalValidation.m_DesSignalUnitChange(m_curSignal, unitStr);
            }
        }

        private void ColorBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            Signal signal = m_SignalValidation.m_GetDesSignal();
            if (signal == null)
            {
                return;
            }
            // GetColorBrush fills pentype by ref. That value is what the signal stores, while the
            // returned brush is only shown in the color block.
            int pentype = 0;
            var brushPen = FenbeVel.ElriTix.GetColorBrush(ref pentype, ColorBlock.Background);
            // A null brush leaves the signal's color and the block unchanged, but the group is
            // still updated below.
            if (brushPen != null)
            {
                signal.SetColor(pentype);
                ColorBlock.Background = brushPen;
            }
            if (group != null)
                group.UpdateGroup();
        }

        private void txtdetail_TextChanged(object sender, TextChangedEventArgs e)
        {
            Signal m_curSignal = m_SignalValidation.m_GetDesSignal();
            if (m_curSignal == null)
            {
                return;
            }
            // Runs on every keystroke, so the signal detail and the group update follow the text
            // box character by character.
            m_curSignal.SetSignalDetail(txtdetail.Text);

            if (group != null)
            {
                group.UpdateGroup();
            }
        }

        private void TxtSignalName_TextChanged(object sender, TextChangedEventArgs e)
        {
            Signal m_curSignal = m_SignalValidation.m_GetDesSignal();

            if (m_curSignal == null)
            {
                return;
            }
            // As with the detail box, each keystroke renames the current signal and refreshes the
            // group.
            m_curSignal.ChangeSignalName(TxtSignalName.Text);

            if (group != null)
            {
                group.UpdateGroup();
            }
        }
        /// <summary>
        /// Shows the scale controls for the given signal: when auto scale is on, the manual range
        /// panel is collapsed. A null signal hides both, but all-signals mode brings back the check
        /// box so the shared setting stays editable.
        /// </summary>
        private void AutoScale(Signal m_curSignal)
        {
            if (m_curSignal != null)
            {
                this.ckboxScale.Visibility = System.Windows.Visibility.Visible;
                if (m_curSignal.IsAutoGetScale() == true)
                {
                    this.spAutoSacle.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.spAutoSacle.Visibility = System.Windows.Visibility.Visible;
                }
                // Detach before setting the controls from the signal so this refresh does not loop
                // back through ckboxScale_Click or the value handlers.
                this.ckboxScale.Checked -= this.ckboxScale_Click;
                this.ckboxScale.Unchecked -= this.ckboxScale_Click;
                this.nbShowMinValue.ValueChanged -= this.nbShowMinValue_ValueChanged;
                this.nbShowMaxValue.ValueChanged -= this.nbShowMaxValue_ValueChanged;
                this.ckboxScale.IsChecked = m_curSignal.IsAutoGetScale();
                this.nbShowMaxValue.Value = m_curSignal.GetMaxCoordValue();
                this.nbShowMinValue.Value = m_curSignal.GetMinCoordValue();
                this.nbShowMinValue.ValueChanged += this.nbShowMinValue_ValueChanged;
                this.nbShowMaxValue.ValueChanged += this.nbShowMaxValue_ValueChanged;
                this.ckboxScale.Checked += this.ckboxScale_Click;
                this.ckboxScale.Unchecked += this.ckboxScale_Click;
            }
            else
            {
                this.ckboxScale.Visibility = System.Windows.Visibility.Collapsed;
                this.spAutoSacle.Visibility = System.Windows.Visibility.Collapsed;
                if (m_bCkAllSignalChecked)
                {
                    this.ckboxScale.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }


        private void nbShowMaxValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // A value that fails the binding validation set up in ValidateBinding is ignored and
            // does not reach any signal.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            if (m_bCkAllSignalChecked && group != null)
            {
                var all = group.GetAllDesSignals();
                all.ForEach(F =>
                {
                    // Only the maximum changes. Each signal keeps its own minimum, so in
                    // all-signals mode the signals share an upper bound but may keep different
                    // lower bounds.
                    F.SetMaxMinCoordValue((float)nbShowMaxValue.Value,(double)F.GetMinCoordValue());
                });
            }
            else
            {
                Signal m_curSignal = m_SignalValidation.m_GetDesSignal();
                if (m_curSignal != null)
                {
                    m_curSignal.SetMaxMinCoordValue((float)nbShowMaxValue.Value, m_curSignal.GetMinCoordValue());
                }
            }
        }

        private void nbShowMinValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            if (m_bCkAllSignalChecked && group != null)
            {
                var all = group.GetAllDesSignals();
                all.ForEach(F =>
                {
                    // The mirror of the maximum handler: each signal keeps its own maximum and
                    // receives the shared minimum.
                    F.SetMaxMinCoordValue(F.GetMaxCoordValue(), (float)nbShowMinValue.Value);
                });
            }
            else
            {
                Signal m_curSignal = m_SignalValidation.m_GetDesSignal();
                if (m_curSignal != null)
                {
                    m_curSignal.SetMaxMinCoordValue(m_curSignal.GetMaxCoordValue(), (float)nbShowMinValue.Value);
                }
            }
        }

        private void ckboxScale_Click(object sender, RoutedEventArgs e)
        {
            // The same handler serves Checked and Unchecked, so the box's new state decides auto
            // scale on or off.
            bool ischecked = (sender as CheckBox).IsChecked.Value;

            if (ischecked)
            {
                spAutoSacle.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                spAutoSacle.Visibility = System.Windows.Visibility.Visible;
            }

            if (m_bCkAllSignalChecked && group != null)
            {
                var all = group.GetAllDesSignals();
                all.ForEach(F =>
                {
                    SetScale(F, ischecked);
                });
            }
            else
            {
                Signal m_curSignal = m_SignalValidation.m_GetDesSignal();
                // Passes the current signal even when it is null. SetScale then skips the signal
                // writes, but it still refreshes the algorithm cache and the controls.
                SetScale(m_curSignal, ischecked);
            }

        }

        private void SetScale(Signal m_curSignal,bool ischecked)
        {
            if (m_curSignal != null)
            {
                m_curSignal.SetAutoGetScale(ischecked);
                // The stored range is applied again after the auto-scale flag changes, so the
                // signal recomputes its coordinates under the new mode.
                m_curSignal.UpdateMaxMinCoordValue(m_curSignal.GetMaxCoordValue(), m_curSignal.GetMinCoordValue());
            }

            if (group != null)
            {
                // Overwrites the shared algorithm cache. In all-signals mode, the cache ends up
                // holding the algorithm for the last signal processed.
                algorithm = group.FindAlgBaseDesSignal(m_curSignal);
            }

            if (algorithm != null && m_curSignal != null)
            {
                algorithm.ChangeGetCoordStatus(m_curSignal, ischecked);
            }

            // Refreshes the controls from this signal. In all-signals mode this runs once per
            // signal, so the range boxes end up showing the last signal's values.
            AutoScale(m_curSignal);
        }


       

        /// <summary>
        /// 更新Header和网格
        /// </summary>
        public void Refresh()
        {
            // Detached so that filling the text boxes from the signal does not trigger the
            // TextChanged handlers, which would write the same values back and update the group.
            DelEvent();
            Signal signal = m_SignalValidation.m_GetDesSignal();
            if (signal != null)
            {
                TxtSignalName.Text = signal.GetName();
                txtdetail.Text = signal.GetSignalDetail();

                txtUnit.Text = signal.GetUnit();
                ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(signal.GetColor());
            }
            else
            {
                // With no current signal, single mode clears every editor. All-signals mode keeps
                // the unit box and fills it, along with the scale controls, from
                // SetAllSignalStatus.
                if (m_bCkAllSignalChecked == false)
                {
                    m_signaltitle.Text = string.Empty;
                    TxtSignalName.Text = string.Empty;
                    txtdetail.Text = string.Empty;
                    txtUnit.Text = string.Empty;
                    // Alpha 0 makes the color block fully transparent, so no color is shown when
                    // there is no current signal.
                    ColorBlock.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                }
                else
                {
                    m_signaltitle.Text = string.Empty;
                    TxtSignalName.Text = string.Empty;
                    txtdetail.Text = string.Empty;
                    ColorBlock.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                    SetAllSignalStatus();
                }

            }

            AddEvent();
        }

        /// <summary>
        /// At the LeftChange
        /// </summary>
        public void ChangeSignal()
        {
            //动态预览变量和事件初始化
            DelEvent();
            var curSignal = m_SignalValidation.m_GetDesSignal();
            // Subscriptions move only when the current result signal changes. Calling this
            // repeatedly for the same signal keeps exactly one subscription.
            if (m_oldSignal != curSignal)
            {
                if (m_oldSignal != null)
                {
                    m_oldSignal.EventDataChanged -= curSignal_EventDataChanged;
                    m_oldSignal.CoordinateChanged -= curSignal_CoordinateChanged;
                }
                if (curSignal != null)
                {
                    curSignal.EventDataChanged += curSignal_EventDataChanged;
                    curSignal.CoordinateChanged += curSignal_CoordinateChanged;

                    // Seeds the preview range from the new signal's coordinates. CoordinateChanged
                    // keeps it current after that.
                    EncapSignal.MaxRand = (float)curSignal.GetMaxCoordValue();
                    EncapSignal.MinRand = (float)curSignal.GetMinCoordValue();
                }
                // Recorded even when curSignal is null, so a later signal change does not detach
                // from a signal this control has already left.
                m_oldSignal = curSignal;

                if (group != null)
                {
                    algorithm = group.FindAlgBaseDesSignal(curSignal);
                }
            }

            // Runs on every call, including the unchanged case, so the scale controls always
            // reflect the current signal.
            AutoScale(curSignal);

            AddEvent();
        }

        public void SetGroup(Group m_group)
        {
            group = m_group;
        }

        /// <summary>
        /// Reads the range from the signal carried in the event arguments. The m_oldSignal check
        /// only stops updates after this control has moved to no signal.
        /// </summary>
        private void curSignal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (this.EncapSignal != null && m_oldSignal != null)
            {
                this.EncapSignal.MaxRand = (float)e.datachangesignal.GetMaxCoordValue();
                this.EncapSignal.MinRand = (float)e.datachangesignal.GetMinCoordValue();
            }
        }

        public void SetEncapSignalMaxMinRand(Signal signal)
        {
            if (signal == null) return;
            // Overrides the preview range with the first source signal's coordinates, but only
            // when the cached algorithm has at least one source and lists the given signal among
            // its result signals.
            if (algorithm != null && algorithm.SourceSignals.Count > 0 && algorithm.IsExistDesSignal(signal))
            {
                if (this.EncapSignal != null && algorithm != null)
                {
                    this.EncapSignal.MaxRand = (float)algorithm.SourceSignals[0].GetMaxCoordValue();
                }

                if (this.EncapSignal != null && algorithm != null)
                {
                    this.EncapSignal.MinRand = (float)algorithm.SourceSignals[0].GetMinCoordValue();
                }
            }
        }

        /// <summary>
        /// 动态预览完成
        /// </summary>
        private void curSignal_EventDataChanged(object sender, DataChangedEventArgs args)
        {
            if (EncapSignal == null || m_oldSignal == null) return;
            // lockTaken is set by Monitor.Enter only once the lock on this control is held. The
            // finally block exits only in that case, and the early throttling return also releases
            // the lock.
            bool lockTaken = false;
            var self = this;
            try
            {
                System.Threading.Monitor.Enter(self, ref lockTaken);
                var EvtTime = args.datachangesignal;
                DateTime FlushDate = DateTime.Now;
                long tt = FlushDate.Ticks;

                // Per-signal throttle. Example: if the last processed event was at tick T, an
                // event at T plus 1000000 ticks is dropped because the gap is under 3330000. An
                // event at T plus 4000000 is processed and becomes the new reference.
                if (pairs.ContainsKey(EvtTime) && tt - pairs[EvtTime] < Time)
                {
                    return;
                }
                pairs[EvtTime] = tt;

                if (EvtTime.IsTimeSerial())
                {
                    long dataLength = EvtTime.GetSerialBufferEndPos();
                    // Uses at most the last 1000 samples. Example: with the end position at 2500,
                    // the read starts at 1500 and takes 1000 samples; with the end position at
                    // 400, it starts at 0 and takes all 400.
                    int count = dataLength > 1000 ? 1000 : (int)dataLength;

                    float[] buffer = null;
                    float[] otherBuffer = null;
                    EvtTime.ReadSerialDataFromBuffer(0, dataLength - count, count, ref buffer, ref otherBuffer, false);

                    // The statistics cover indexes 0 to count - 1 of the buffer just read, i.e.
                    // the same window.
                    m_CalStatInfo.CalStat(0, count - 1, buffer);
                }
                EncapSignal.Average = m_CalStatInfo.m_fltValueAve;
                EncapSignal.Ceiling = m_CalStatInfo.m_fltValueMax;
                EncapSignal.Floor = m_CalStatInfo.m_fltValueMin;
                EncapSignal.Virtual = m_CalStatInfo.m_fltValueVir1;
                // Toggled on every processed event so that bound consumers see a change even when
                // the statistics are identical to the previous ones.
                EncapSignal.IsFresh = !EncapSignal.IsFresh;//改变时间部分
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(self);
            }

        }
    }
}
