/*
 * A WPF window that edits the settings of a rain-flow group and keeps one rain-flow algorithm per
 * checked source signal. Init stores the group, the signal lookup and the link flag. It then
 * validates bindings, loads the signal list, binds the preview chart, copies the group settings
 * into the controls and shows the current output, and only then attaches the control handlers, so
 * filling the controls does not write back into the group. Each settings handler writes into
 * m_RainStreamGroup and then regenerates linked algorithms when channel linkage is on.
 * CurDesSignal tracks the selected signal's first output signal and keeps the colour block
 * subscribed to it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenbeVel;
using System.Windows.Controls;
using AnalysisInterface;
using PreviewControl;


namespace Algorithm
{
    /// <summary>
    /// RainFlowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RainFlowWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Set in Init by an "as" cast, so it is null when the group passed is not a RainFlowGroup.
        /// InitControl, IsExistSourceSignal, CkAuto_Click and DesGroupAutoCreateAlg check for null;
        /// the other handlers assume a RainFlowGroup was given.
        /// </summary>
        private RainFlowGroup m_RainStreamGroup; // 雨流分组
        private ILookupSignal m_ilookupSignal; // 查找算法输出信
        private Signal m_CurDesSignal; // 当前选择的目标信号
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so only the current output signal drives colour updates. Assigning the same signal again
        /// removes and re-adds the handler, which leaves exactly one subscription.
        /// </summary>
        private Signal CurDesSignal
        {
            set
            {
                if(m_CurDesSignal != null)
                {
                    // Removing with a freshly created delegate works because delegate equality
                    // compares the target object and method, not the delegate instance.
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurDesSignal = value;
                if(m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
            get { return m_CurDesSignal;}
        }        
        private bool m_IsConsiderLink; // 是否考虑通道联动


        public RainFlowWindow()
        {
            InitializeComponent();
            //取消“背景版本模式的背景色
            mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
            // Dragging is limited to the top strip of the window by
            // FallWindow_MouseLeftButtonDown.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// Detaches the colour subscription, the control handlers and the drag handler, then
        /// disposes the two child views. The field itself is left pointing at the last signal.
        /// </summary>
        public void Dispose()
        {
            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            DelEvent();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            mathLeftView.Dispose();
            dhPreview.Dispose();
        }

        //显示文本
        private void ShowOutText()
        {
            // Hidden, unlike the Collapsed set in the constructor, keeps the grid's layout space.
            mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
            // The return value is ignored; the call is made for its side effect of updating
            // CurDesSignal, which the title and preview below read.
            GetDesSignal();
            mathLeftView.Refresh();
            if (CurDesSignal != null)
            {
                mathLeftView.m_signaltitle.Text = CurDesSignal.GetName();
            }
            else
            {
                mathLeftView.m_signaltitle.Text = string.Empty;
            }
            // May pass null when the selected signal has no algorithm or no output.
            dhPreview.SetSignal(CurDesSignal);
        }

        // 初始化
        public void Init(Group _RainFlowGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Order matters. DelEvent runs before InitControl so that setting SelectedIndex,
            // IsChecked and Value does not fire handlers that would call UpdateGroup or push
            // values back. AddEvent runs last, once the controls mirror the group.
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            m_RainStreamGroup = _RainFlowGroup as RainFlowGroup;
            ValidBinding();
            DelEvent();
            InitLoad();
            InitChat();
            InitControl();
            ShowOutText();
            AddEvent();
        }

        // 设置绑定关系
        private void ValidBinding()
        {
            // Each ValueChanged handler below checks Validation.GetErrors, so a value only reaches
            // the group when it passes the rule attached here.
            WpfExtFun.ValidateBinding(nbMagBin, "StoreValue");
            WpfExtFun.ValidateBinding(nbAveBin, "GreaterZero");

            // Each min box is bound together with its matching max box.
            WpfExtFun.ValidateBinding(nbMagMin, "TrigDownValue", nbMagMax, "TrigUpValue");
            WpfExtFun.ValidateBinding(nbAveMin, "TrigDownValue", nbAveMax, "TrigUpValue");
        }

        // 添加事件
        private void AddEvent()
        {
            chbAve.Click += new RoutedEventHandler(chbAve_Click);
            chbRange.Click += new RoutedEventHandler(chbRange_Click);
            cbbStatType.SelectionChanged += new SelectionChangedEventHandler(cbbStatType_SelectionChanged);
            nbMagBin.ValueChanged += new RoutedEventHandler(MagBin_ValueChanged);
            nbAveBin.ValueChanged += new RoutedEventHandler(AveBin_ValueChanged);
            nbAveMin.ValueChanged += new RoutedEventHandler(nbAveMin_ValueChanged);
            nbAveMax.ValueChanged += new RoutedEventHandler(nbAveMax_ValueChanged);
            cbbRainFlowType.SelectionChanged += new SelectionChangedEventHandler(cbbRainFlowType_SelectionChanged);
            AveCkAuto.Click += new RoutedEventHandler(CkAuto_Click);
            MagCkAuto.Click += new RoutedEventHandler(CkAuto_Click);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            nbMagMin.ValueChanged += new RoutedEventHandler(nbMagMin_ValueChanged);
            nbMagMax.ValueChanged += new RoutedEventHandler(nbMagMax_ValueChanged);
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect, which is why Init can call this
        /// before AddEvent has ever run.
        /// </summary>
        private void DelEvent()
        {
            btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            cbbStatType.SelectionChanged -= new SelectionChangedEventHandler(cbbStatType_SelectionChanged);
            cbbRainFlowType.SelectionChanged -= new SelectionChangedEventHandler(cbbRainFlowType_SelectionChanged);
            AveCkAuto.Click -= new RoutedEventHandler(CkAuto_Click);

            MagCkAuto.Click -= new RoutedEventHandler(CkAuto_Click);
            chbRange.Click -= new RoutedEventHandler(chbRange_Click);

            nbAveBin.ValueChanged -= new RoutedEventHandler(AveBin_ValueChanged);
            nbAveMin.ValueChanged -= new RoutedEventHandler(nbAveMin_ValueChanged);
            nbMagMin.ValueChanged -= new RoutedEventHandler(nbMagMin_ValueChanged);
            nbAveMax.ValueChanged -= new RoutedEventHandler(nbAveMax_ValueChanged);
            nbMagBin.ValueChanged -= new RoutedEventHandler(MagBin_ValueChanged);
            nbMagMax.ValueChanged -= new RoutedEventHandler(nbMagMax_ValueChanged);
            chbAve.Click -= new RoutedEventHandler(chbAve_Click);
        }

        // 初始化控件
        private void InitControl()
        {
            if (m_RainStreamGroup == null)
            {
                return;
            }
            // The combo indices map directly onto the group's integer settings: index 0 or 1 for
            // the statistic type, and AVG or STD for the calculation type.
            cbbRainFlowType.SelectedIndex = m_RainStreamGroup.RainFlowType;
            cbbStatType.SelectedIndex = m_RainStreamGroup.RainFlowCalType;
            chbAve.IsChecked = m_RainStreamGroup.AveEnable;
            nbAveBin.Value = m_RainStreamGroup.AveBin;
            nbMagBin.Value = m_RainStreamGroup.MagBin;
            chbRange.IsChecked = m_RainStreamGroup.MagEnable;
            AveCkAuto.IsChecked = m_RainStreamGroup.IsAutoAve;
            MagCkAuto.IsChecked = m_RainStreamGroup.IsAutoMag;
            // Fills the four min/max boxes from the group. Handlers are still detached here, so
            // these assignments are not written back.
            SetAutoValue();

            // 界面控件刷新方法
            RefreshControlStatus();
        }

        private bool IsExistSourceSignal(Signal signal)
        {
            if (m_RainStreamGroup == null)
            {
                return false;
            }
            return m_RainStreamGroup.IsExistSourceSignal(signal);
        }

        // 初始化通道选择
        private void InitLoad()
        {
            // The validator receives this window's GetDesSignal and IsValid, so the left view can
            // ask for the current output and filter the listed signals.
            SignalValidation sv = new SignalValidation(m_RainStreamGroup);
            sv.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            sv.IsSiganlValid = new IsValidHandler(IsValid);
            mathLeftView.InitSignals(m_RainStreamGroup, m_ilookupSignal, sv, m_IsConsiderLink,
                ItemTypeEnum.CheckBox, true);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(cb_Unchecked);
            mathLeftView.SignalChecked += new RoutedEventHandler(cb_Checked);
            mathLeftView.SignalClick += new RoutedEventHandler(cb_Click);
        }

        // 通道有效方法
        private bool IsValid(Signal signal)
        {
            // A signal passes unless it is of type DHGB with a YBH data type of TYPE_BOOL. Any
            // DHGB signal is treated as a YBHSignal when reading its attributes.
            return (signal.GetSignalType() != SignalType.DHGB
                || (signal as YBHSignal).GetYBHAttri().m_nDataType != YBHDataType.TYPE_BOOL);
        }

        // 初始化图表
        private void InitChat()
        {
            dhPreview.SetGroup(m_RainStreamGroup);
        }

        // 设置最大值和最小值
        private void SetAutoValue()
        {
            nbMagMin.Value = m_RainStreamGroup.GetMagMinValue();
            nbMagMax.Value = m_RainStreamGroup.GetMagMaxValue();
            nbAveMin.Value = m_RainStreamGroup.GetAveMinValue();
            nbAveMax.Value = m_RainStreamGroup.GetAveMaxValue();
        }

        // 级大区间分档个数变化事件
        void MagBin_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Writes the bin count only when the box has no validation errors, so a rejected entry
            // leaves the group's previous value in place.
            if (Validation.GetErrors((sender as TextBox)).Count == 0)
            {
                m_RainStreamGroup.MagBin = (int)nbMagBin.Value;
            }
        }

        void nbMagMin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors((sender as TextBox)).Count == 0)
            {
                m_RainStreamGroup.SetMagMinValue((float)nbMagMin.Value, true);
            }
        }

        void nbMagMax_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors((sender as TextBox)).Count == 0)
            {
                m_RainStreamGroup.SetMagMaxValue((float)nbMagMax.Value, true);
            }
        }

        // 幅值范围checkbox事件
        void chbRange_Click(object sender, RoutedEventArgs e)
        {
            // Changing an enable flag can change the group's outputs. The group is therefore
            // updated first, linked algorithms are regenerated, the range rows are shown or
            // hidden, and the output title and preview are refreshed against the new outputs.
            m_RainStreamGroup.MagEnable = chbRange.IsChecked.Value;
            m_RainStreamGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
            RefreshControlStatus();
            ShowOutText();
        }

        // 均值统计范围个数变化事件
        void AveBin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors((sender as TextBox)).Count == 0)
            {
                m_RainStreamGroup.AveBin = (int)nbAveBin.Value;
            }
        }

        void nbAveMin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors((sender as TextBox)).Count == 0)
            {
                m_RainStreamGroup.SetAveMinValue((float)nbAveMin.Value, true);
            }
        }

        void nbAveMax_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors((sender as TextBox)).Count == 0)
            {
                m_RainStreamGroup.SetAveMaxValue((float)nbAveMax.Value, true);
            }
        }

        // 均值checkbox事件
        void chbAve_Click(object sender, RoutedEventArgs e)
        {
            m_RainStreamGroup.AveEnable = chbAve.IsChecked.Value;
            m_RainStreamGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
            RefreshControlStatus();
            ShowOutText();
        }

        //计算方式
        void cbbStatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            int Index = cbb.SelectedIndex;
            // Index 0 stores AVG and 1 stores STD. Any other index leaves the stored type
            // unchanged but still regenerates linked algorithms.
            switch (Index)
            {
                case 0:
                    m_RainStreamGroup.RainFlowCalType = (int)EnumAvgOrStd.AVG;
                    break;
                case 1:
                    m_RainStreamGroup.RainFlowCalType = (int)EnumAvgOrStd.STD;
                    break;
                default:
                    break;
            }
            DesGroupAutoCreateAlg();
        }

        // 统计类型
        void cbbRainFlowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            int Index = cbb.SelectedIndex;
            switch (Index)
            {
                // Type 0 re-reads both enable flags from the checkboxes, treating an indeterminate
                // state as false. The output is refreshed here, before UpdateGroup runs below.
                case 0:
                    m_RainStreamGroup.AveEnable = chbAve.IsChecked.HasValue ? chbAve.IsChecked.Value : false;
                    m_RainStreamGroup.MagEnable = chbRange.IsChecked.HasValue ? chbRange.IsChecked.Value : false;
                    m_RainStreamGroup.RainFlowType = cbb.SelectedIndex;
                    ShowOutText();
                    break;
                case 1:
                    // Type 1 leaves the enable flags alone, because RefreshControlStatus shows
                    // both range rows for type 1 regardless of those flags.
                    m_RainStreamGroup.RainFlowType = cbb.SelectedIndex;
                    break;
                default:
                    break;
            }
            // Runs for every index, including -1 when nothing is selected.
            m_RainStreamGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
            RefreshControlStatus();
        }

        // 自动checkbox change
        void CkAuto_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (m_RainStreamGroup == null)
            {
                return;
            }
            // The two auto boxes share this handler, so the sender's Name identifies which flag to
            // set.
            if (ck.Name == AveCkAuto.Name)
            {
                m_RainStreamGroup.IsAutoAve = AveCkAuto.IsChecked.Value;
            }
            else if (ck.Name == MagCkAuto.Name)
            {
                m_RainStreamGroup.IsAutoMag = MagCkAuto.IsChecked.Value;
            }
            RefreshControlStatus();
            // Handlers are detached while SetAutoValue rewrites the min/max boxes. Otherwise their
            // ValueChanged handlers would push those values back through the Set…Value calls, then
            // the handlers are reattached.
            DelEvent();
            SetAutoValue();
            AddEvent();
        }

        // 刷新控件显示状态
        private void RefreshControlStatus()
        {
            // Starts from hidden and then reveals. For example, with type 0, AveEnable false and
            // MagEnable true, the value-type panel, the preview and only the magnitude range row
            // are shown.
            wpNumValueType.Visibility = Visibility.Hidden;
            dhPreview.Visibility = Visibility.Collapsed;
            // 根据统计类型，是否显示均值参数
            if (m_RainStreamGroup.RainFlowType == 0)
            {
                wpNumValueType.Visibility = Visibility.Visible;
                dhPreview.Visibility = Visibility.Visible;
            }
            Visibility visibility = Visibility.Collapsed;
            if (m_RainStreamGroup.RainFlowType == 1 || m_RainStreamGroup.AveEnable)
            {
                visibility = Visibility.Visible;
            }
            tbAvgRange.Visibility = visibility;
            wpAvgRange.Visibility = visibility;
            visibility = Visibility.Collapsed;
            if (m_RainStreamGroup.RainFlowType == 1 || m_RainStreamGroup.MagEnable)
            {
                visibility = Visibility.Visible;
            }
            tbMagRange.Visibility = visibility;
            wpMagRange.Visibility = visibility;
            //自动最大最小值
            Visibility r;
            // When the auto flag is on, the min/max boxes are hidden and the group supplies the
            // limits.
            r = m_RainStreamGroup.IsAutoMag ? Visibility.Collapsed : Visibility.Visible;
            nbMagMin.Visibility = nbMagMax.Visibility =r;
            nbAveMin.Visibility = nbAveMax.Visibility = m_RainStreamGroup.IsAutoAve ? Visibility.Collapsed : Visibility.Visible;
        }

        // 选择通道事件
        void cb_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox that raised the routed event is the original source, and its Tag holds
            // the signal. A new rain-flow algorithm is created in the group and linked to that
            // single signal.
            CheckBox ck = e.OriginalSource as CheckBox;
            Signal signal = ck.Tag as Signal;
            RainFlowAlgorithm a = m_RainStreamGroup.CreateDHAlgorithm(EnumDHAlgNames.DH_RAINFLOW) as RainFlowAlgorithm;
            a.LinkSignal(new Signal[]{signal});
            m_RainStreamGroup.UpdateGroup();
            ShowOutText();
            DesGroupAutoCreateAlg();
        }

        // 去选择通道事件
        void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox ck = e.OriginalSource as CheckBox;
            Signal signal = ck.Tag as Signal;
            // The algorithm is located by its source signal, so one algorithm per signal is
            // assumed when it is deleted.
            DHAlgorithm alg = m_RainStreamGroup.FindAlgBaseSourceSignal(signal);
            m_RainStreamGroup.DeleteAlgorithm(alg);
            m_RainStreamGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        // 点击显示结果
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            // A click only changes which signal's output is displayed; the group is not modified.
            ShowOutText();
        }

        // 获取目前输出通道信号
        private Signal GetDesSignal()
        {
            // 获得目前信号
            DHAlgorithm alg = m_RainStreamGroup.FindAlgBaseSourceSignal(mathLeftView.GetListBoxCurrentSelectSignal());

            // Returns null, and clears the subscription through the setter, when the selected
            // signal has no algorithm or the algorithm has no output signals. Otherwise only the
            // first output signal is used.
            if (alg == null || alg.DesSignals == null || alg.DesSignals.Count <= 0)
            {
                CurDesSignal = null;
                return CurDesSignal;
            }
            CurDesSignal = alg.DesSignals[0];

            return CurDesSignal;
        }

        // 当前信号改变事件
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // 改变信号颜色
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        // 界面拖动事件
        void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The drag strip is 20 units high across the full window width. DragMove requires the
            // left button to be down, which holds inside this handler.
            Rect thumbRect = new Rect(0, 0, this.Width, 20);
            if (thumbRect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        // 关闭事件
        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 自动生成算法
        private void DesGroupAutoCreateAlg()
        {
            // Does nothing unless a group is present and channel linkage is considered.
            if (m_RainStreamGroup != null)
            {
                if (m_IsConsiderLink)
                {
                    m_RainStreamGroup.DesGroupAutoCreateAlg(); // 雨流分组自动生成算法
                }
            }
        }

        #region IMath成员

        /// <summary>
        /// Both members have empty bodies.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            
        }

        public void SetGroupParam()
        {
            
        }

        #endregion

        #region IMath 成员

        /// <summary>
        /// Always reports that no further setup is needed.
        /// </summary>
        public bool IsNeedSet()
        {
            return false;
        }

        #endregion
    }
}
