/*
 * Edits order-analysis groups in a WPF panel. It lets the user pick speed source channels, a
 * rennelia channel or a fixed speed, speed and order limits, and FFT, window and spectrum
 * settings, and writes each choice into `orderProxy.CurrentGroup`. `SetInterface` must run first:
 * it creates the `OrderProxy`, makes it the DataContext and calls `BindData`. `BindData` rebuilds
 * `sourceChannel` from `lookupSignal`, fills every control from the current group (or from
 * `OrderAlgorithmParam` defaults) and then attaches the change handlers. Each handler writes one
 * setting back to the group and reruns checks. `PreValidateSetup`/`ValidateSetup` report limit
 * problems in `txtBlockAnalysisMode`, while `ShowTip` and `SetFFTInfo` show hints about time span
 * and block size.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Common;
    using ObdeVio;
    using FenbeVel;

    public partial class PhasePanel : UserControl,AnalysisMainForm
    {
        /// <summary>
        /// Set by `SetInterface`; `CreateGroup` and `btnDelete_Click` use it to create and remove
        /// groups.
        /// </summary>
        protected Analysis analysis;
        /// <summary>
        /// Source of every signal list shown here; `GetChannels`, `IsExistDegSignal`,
        /// `FindTorqueDeg` and `GetPhaseSignal` each query it afresh.
        /// </summary>
        protected ILookupSignal lookupSignal;
        /// <summary>
        /// Signal type ids whose signals fill the input channel list and decide, through
        /// `IsExistDegSignal`, whether an "all" row is added.
        /// </summary>
        private List<int> sourceSignalTypes;
        /// <summary>
        /// Signal type ids offered in the rennelia channel combo.
        /// </summary>
        private List<int> canSignalTypes;
        /// <summary>
        /// Localized label to speed status, bound to `cmbRevChange`, so `SelectedItem` is a
        /// `KeyValuePair` and `SelectedValue` the status.
        /// </summary>
        private Dictionary<string, SpeedStatus> speedDic;
        /// <summary>
        /// Label to maximum order, for example "16X" maps to 16; the value is stored in
        /// `OrderGroup.OrderUpLimit`.
        /// </summary>
        private Dictionary<string, int> orderUpLimit;
        /// <summary>
        /// Label to resolution divisor: the value is the reciprocal of the label's factor, so
        /// "0.25X" maps to 4 and "1X" to 1. `ShowTip` and `SetFFTInfo` divide or multiply by it.
        /// </summary>
        private Dictionary<string, int> orderRate;
        private string showField = "Name";
        /// <summary>
        /// Format string; `SetRevPic` fills {0} with an image name.
        /// </summary>
        private string imgFullPath = @"/AnalysisMultiOrder;Component/Source/Images/{0}.PNG";
        /// <summary>
        /// Localized spectrum label to id 0 through 6. `m_comAmp` shows the keys, its handler maps
        /// a key to the id, and `BindData` maps an id back to a key.
        /// </summary>
        private Dictionary<string, int> m_valueType = new Dictionary<string, int>();
        private bool isChecked;
        /// <summary>
        /// Rebuilt on every `BindData`. When no SIGNAL_DEGSPEED signal exists, index 0 is an "all"
        /// row with a null `Signal` and an empty key. `SetFFTInfo` and `SetFreScreenValue` read the
        /// sample rate from index 1.
        /// </summary>
        private List<SChannel> sourceChannel;
        /// <summary>
        /// Null until `SetInterface` succeeds; most handlers read `CurrentGroup` from it directly,
        /// so it must be set before any control event arrives.
        /// </summary>
        OrderProxy orderProxy;
        /// <summary>
        /// Read from the hardware ini file; `ShowTip` returns at once when this is false.
        /// </summary>
        bool m_IsNewOrder = false;
        /// <summary>
        /// Set by the first key pressed in the group combo and cleared by `Renaming`.
        /// </summary>
        bool isRenaming;
        /// <summary>
        /// Builds the lookup tables and fills the combos that do not depend on a group;
        /// group-specific binding waits for `SetInterface`.
        /// </summary>
        public PhasePanel()
        {
            InitializeComponent();

            cmbCanvChannel.DisplayMemberPath = showField;
            sourceSignalTypes = new List<int> {(int)SignalType.SPEED_TIME_DATASIGNAL,(int)SignalType.SPEED_AXIS_DATASIGNAL
            ,(int)SignalType.SPEED_HZ_DATASIGNAL,(int)SignalType.SPEED_RPM_DATASIGNAL,(int)SignalType.SIGNAL_SUANZI_TYPE,
            (int)SignalType.SIGNAL_DEGSPEED};
            canSignalTypes = new List<int> { (int)SignalType.SPEED_RENNELIA_DATASIGNAL };
            speedDic = new Dictionary<string, SpeedStatus>();
            speedDic.Add(MultiLanguage.GetText(6111), SpeedStatus.CALSPEED_UP);
            speedDic.Add(MultiLanguage.GetText(6112), SpeedStatus.CALSPEED_DOWN);
            speedDic.Add(MultiLanguage.GetText(6113), SpeedStatus.CALSPEED_UPDOWN);

            orderUpLimit = new Dictionary<string, int>();
            orderUpLimit.Add("1X", 1);
            orderUpLimit.Add("2X", 2);
            orderUpLimit.Add("4X", 4);
            orderUpLimit.Add("8X", 8);
            orderUpLimit.Add("16X", 16);
            orderUpLimit.Add("32X", 32);
            orderUpLimit.Add("64X", 64);
            orderUpLimit.Add("128X", 128);

            orderRate = new Dictionary<string, int>();
            orderRate.Add("0.0625X", 16);
            orderRate.Add("0.125X", 8);
            orderRate.Add("0.25X", 4);
            orderRate.Add("0.5X", 2);
            orderRate.Add("1X", 1);

            this.txtOnOff.Text = MultiLanguage.GetText(5022);
            this.txtColor.Text = MultiLanguage.GetText(5023);
            this.txtChannelName.Text = MultiLanguage.GetText(5024);
            this.txtValue.Text = MultiLanguage.GetText(5025);
            this.txtSetup.Text = MultiLanguage.GetText(5026);
            // The group combo stays disabled until a group exists; `btnCreate_Click` and
            // `DisplayInit` enable it.
            FenbeVel.CtrlExtFun.SetControlEnable(false, this.cmbGroups);
            CommonIniFile hard = new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);
            // `ReadInt` is given 0 as default, so a missing key leaves the new-order tip check
            // off.
            this.m_IsNewOrder = hard.ReadInt("SystemParameter", "DH5922NOrder", 0) == 1;

            m_valueType.Add(MultiLanguage.GetText(786), 0);
            m_valueType.Add(MultiLanguage.GetText(787), 1);
            m_valueType.Add(MultiLanguage.GetText(788), 2);
            m_valueType.Add(MultiLanguage.GetText(812), 3);
            m_valueType.Add(MultiLanguage.GetText(789), 4);
            m_valueType.Add(MultiLanguage.GetText(790), 5);
            m_valueType.Add(MultiLanguage.GetText(5273), 6);

            this.cmbFFTBlockSize.Items.Clear();
            // Offers block sizes 2^7 through 2^15, that is 128 to 32768; the items are ints, which
            // `BindData` relies on when it sets `SelectedItem` to an int.
            for (int i = 7; i < 16; i++)
            {
                this.cmbFFTBlockSize.Items.Add((int)Math.Pow(2, i));
            }

            this.m_comAmp.Items.Clear();
            this.m_comAmp.ItemsSource = null;
            // The items are the label strings, so `SelectedItem.ToString()` in
            // `m_comAmp_SelectionChanged` is a key of `m_valueType`.
            m_comAmp.ItemsSource = m_valueType.Keys.ToArray();

            this.m_comwin.Items.Clear();
            // Six window names from text ids 5274 to 5279; the selected index is cast to
            // `WIN_TYPE`, so this order must follow that enum.
            for (int i = 5274; i < 5280; i++)
            {
                this.m_comwin.Items.Add(MultiLanguage.GetText(i));
            }

            // The picture is loaded from a folder named after the current language type.
            imgXiangwei.Source = Common.DHNode.LoadBitmap(1, MultiLanguage.LanguageType + "\\XiangWeiImage.png");
        }

        #region interface
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Null arguments leave the panel unbound and `orderProxy` null. The proxy is created
        /// before `BindData` because `BindData` reads `CurrentGroup`, and `DisplayInit` runs last
        /// so the buttons reflect whether a group exists.
        /// </summary>
        public void SetInterface(Analysis analysis, ILookupSignal ilookupSignal, IProject _iproject)
        {
            if (analysis == null || ilookupSignal == null)
                return;

            this.analysis = analysis;
            this.lookupSignal = ilookupSignal;
            orderProxy = new OrderProxy(this.analysis);
            this.DataContext = orderProxy;
            BindData();
            DisplayInit();
        }
        #endregion

        /// <summary>
        /// Adds a new group, makes it current and switches the panel from the initial view to the
        /// setup view with the group combo visible; does nothing before `SetInterface`.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            if (orderProxy != null)
            {
                orderProxy.CurrentGroup = CreateGroup();
                InitOrderGroup();
                FenbeVel.CtrlExtFun.SetControlEnable(true, this.btnCreate, this.btnDelete, this.btnOutput, this.cmbGroups);
                FenbeVel.CtrlExtFun.SetControlVisible(false, this.rectOutput, this.gridOutPut, this.rectInit);
                FenbeVel.CtrlExtFun.SetControlVisible(true, this.cmbGroups);
            }
        }

        /// <summary>
        /// Leaves when there is no group, no algorithm or a failed limit check, so the output view
        /// never opens with invalid limits.
        /// </summary>
        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            if (orderProxy.CurrentGroup == null || orderProxy.CurrentGroup.Algorithms.Count == 0)
                return;

            if (!PreValidateSetup())
                return;

            FenbeVel.CtrlExtFun.SetControlVisible(true, this.rectOutput, this.gridOutPut);
            FenbeVel.CtrlExtFun.SetControlVisible(false, this.rectInit);
            // One `OutputItem` is added per `OrderAlgorithm` in the group; other algorithm types
            // get no item.
            foreach (DHAlgorithm item in orderProxy.CurrentGroup.Algorithms)
            {
                OrderAlgorithm algorithm = item as OrderAlgorithm;
                if (algorithm != null)
                {
                    OutputItem outItem = new OutputItem();
                    outItem.DisplayInit(algorithm);
                    // Any item's SetUp event clears every output item and hides the output view,
                    // returning to the setup view.
                    outItem.SetUp += new OutputItem.SetUpHandler((s, args) =>
                    {
                        this.stkpContainer.Children.Clear();
                        FenbeVel.CtrlExtFun.SetControlVisible(false, this.rectInit, this.rectOutput, gridOutPut);
                    });
                    this.stkpContainer.Children.Add(outItem);
                }
            }
        }

        /// <summary>
        /// Every channel is unchecked first, even when no group is current, so the list shows
        /// nothing selected afterwards.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            //D20170329-选择的转速通道流程，按照最初的通道处理
            for (int i = 0; i < sourceChannel.Count; i++)
            {
                sourceChannel[i].IsChecked = false;
            }
            if (orderProxy.CurrentGroup != null)
            {
                // The group's algorithms are deleted before the group is removed from the analysis
                // and from the proxy list.
                orderProxy.CurrentGroup.DeleteOrderAlgorithm();
                analysis.DelGroup(orderProxy.CurrentGroup);
                orderProxy.Groups.Remove(orderProxy.CurrentGroup);
                // The first remaining group becomes current and the combo is pointed at it; with
                // none left `CurrentGroup` becomes null.
                if (orderProxy.Groups.Count > 0)
                {
                    orderProxy.OnPropertyChanged("Groups");
                    orderProxy.CurrentGroup = orderProxy.Groups[0];
                    cmbGroups.DataContext = orderProxy;
                    cmbGroups.SelectedItem = orderProxy.Groups[0];
                }
                else
                {
                    orderProxy.CurrentGroup = null;
                    orderProxy.OnPropertyChanged("Groups");
                }
            }
            // The source is cleared first so the list is rebound from scratch with the unchecked
            // channels.
            listInputChannel.ItemsSource = null;
            FenbeVel.CtrlExtFun.BindData<List<SChannel>>(this.listInputChannel, sourceChannel, string.Empty);

            //D20170411-解决转速角度域分析信号转速通道不显示的问题
            FenbeVel.CtrlExtFun.SetControlEnable(true, this.btnCreate);
            // With the last group gone, the panel returns to its initial look: only Create is
            // enabled and the init rectangle is shown.
            if (orderProxy.Groups.Count == 0)
            {
                FenbeVel.CtrlExtFun.SetControlEnable(false, this.btnDelete, this.btnOutput, this.cmbGroups);
                FenbeVel.CtrlExtFun.SetControlVisible(false, this.rectOutput, this.gridOutPut, this.cmbGroups);
                FenbeVel.CtrlExtFun.SetControlVisible(true, this.rectInit);
            }
        }

        /// <summary>
        /// Shared by `chkRev` and `chkTime` and also called directly with null arguments from
        /// `BindData` and `InitOrderGroup`. The box is told apart by name: `chkRev` sets
        /// `IsCanAnalysis`, any other sender sets `IsTimeAnalysis`.
        /// </summary>
        private void Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null || orderProxy.CurrentGroup == null)
                return;

            if (cb.Name == chkRev.Name)
            {
                orderProxy.CurrentGroup.IsCanAnalysis = true;
            }
            else
            {
                orderProxy.CurrentGroup.IsTimeAnalysis = true;
            }

            // Enables the controls of the mode just switched on, then rechecks the limits so the
            // warning text stays current.
            SetModeControlEnable();
            PreValidateSetup();
        }

        /// <summary>
        /// Mirror of `Checked`: clears the matching mode flag, disables its controls and rechecks
        /// the limits.
        /// </summary>
        private void Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null || orderProxy.CurrentGroup == null)
                return;

            if (cb.Name == chkRev.Name)
            {
                orderProxy.CurrentGroup.IsCanAnalysis = false;
            }
            else
            {
                orderProxy.CurrentGroup.IsTimeAnalysis = false;
            }
            SetModeControlEnable();
            PreValidateSetup();
        }

        /// <summary>
        /// Runs for a check box in the channel list, whose DataContext is an `SChannel`.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            SChannel sc = (sender as CheckBox).DataContext as SChannel;
            if (sc == null || orderProxy.CurrentGroup == null)
                return;

            // Only when a real signal is being checked: SIGNAL_DEGSPEED channels and other speed
            // channels cannot be selected together. Checking one kind removes the algorithms of
            // every channel of the other kind and unchecks it.
            if (sourceChannel.Count > 0 && sc.Signal != null && sc.IsChecked)
            {
                //D20170331-转速信号类型为转速时采集卡通道和角度域转速通道无法并存
                if (sc.Signal.GetSignalType() == (int)SignalType.SIGNAL_DEGSPEED)
                {
                    for (int i = 0; i < sourceChannel.Count; i++)
                    {
                        if (sourceChannel[i].Signal != null && sourceChannel[i].Signal.GetSignalType() != (int)SignalType.SIGNAL_DEGSPEED)
                        {
                            orderProxy.CurrentGroup.DelAlg(sourceChannel[i].Signal);
                            sourceChannel[i].IsChecked = false;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < sourceChannel.Count; i++)
                    {
                        if (sourceChannel[i].Signal != null && sourceChannel[i].Signal.GetSignalType() == (int)SignalType.SIGNAL_DEGSPEED)
                        {
                            orderProxy.CurrentGroup.DelAlg(sourceChannel[i].Signal);
                            sourceChannel[i].IsChecked = false;
                        }
                    }
                }
            }

            // The rennelia and phase signals are re-applied before algorithms are added.
            cmbCanvChannel_SelectionChanged(null, null);
            // A null `Signal` marks the "all" row. Starting at 1 skips that row; only channels
            // whose membership in the group differs from the row's new state go through
            // `SetSelectSignal` and take that state.
            if (sc.Signal == null)
            {
                for (int i = 1; i < sourceChannel.Count; i++)
                {
                    if (orderProxy.CurrentGroup.Container(sourceChannel[i]) != sc.IsChecked)
                    {
                        orderProxy.CurrentGroup.SetSelectSignal(sourceChannel[i].Signal);
                        sourceChannel[i].IsChecked = sc.IsChecked;
                    }
                }
            }
            else
            {
                orderProxy.CurrentGroup.SetSelectSignal(sc.Signal);
            }
            // The "all" row exists only when no SIGNAL_DEGSPEED signal exists. It ends up checked
            // only if every other row with a key is checked: with the "all" row plus 3 channels, 3
            // checked gives 3 == 4 - 1, true; 2 checked gives false.
            if (!IsExistDegSignal(sourceSignalTypes))
            {
                sourceChannel[0].IsChecked = sourceChannel.Count((item) => { return item.IsChecked && !string.IsNullOrEmpty(item.Key); }) == sourceChannel.Count - 1;
            }

            // Limits are only checked once the group has an algorithm to check against.
            if (orderProxy.CurrentGroup.Algorithms.Count > 0)
            {
                PreValidateSetup();
            }
            // When this call reports true, the whole panel is rebound; `BindData` then locks the
            // order limit, rate, fixed speed and time controls.
            if (orderProxy.CurrentGroup.CheckAndChangeOrderAlgParamCorrect())
            {
                BindData();
            }
        }

        private void cmbRevChange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbRevChange.SelectedItem != null && orderProxy.CurrentGroup != null)
            {
                // Items come from `speedDic`, so the selected item is a label/status pair; the
                // picture and the group get the same status.
                KeyValuePair<string, SpeedStatus> ss = (KeyValuePair<string, SpeedStatus>)cmbRevChange.SelectedItem;
                SetRevPic(ss.Value);
                orderProxy.CurrentGroup.CanSpeedStatus = ss.Value;
            }
        }

        private void cmbOrderUpLimit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // `PreValidateSetup` reads the order limit from the combo, not the group, so checking
            // before storing already sees the new value.
            if (cmbOrderUpLimit.SelectedValue != null && orderProxy.CurrentGroup != null)
            {
                PreValidateSetup();
                orderProxy.CurrentGroup.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;
            }
        }

        /// <summary>
        /// Stores the divisor, then refreshes the time tip and the block size hint, which both use
        /// it.
        /// </summary>
        private void cmbOrderRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbOrderRate.SelectedValue != null && orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.OrderResolution = (int)cmbOrderRate.SelectedValue;
                ShowTip();
                SetFFTInfo();
            }
        }

        /// <summary>
        /// Also called directly with null arguments. Selecting a rennelia channel sets its matching
        /// phase signal too, or null when none matches.
        /// </summary>
        private void cmbCanvChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SChannel sc = cmbCanvChannel.SelectedItem as SChannel;
            if (sc != null && orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.SetRenneliaChannel(sc.Signal);
                orderProxy.CurrentGroup.SetPhaseSignal(GetPhaseSignal(sc.Signal));
            }
        }

        /// <summary>
        /// When the content is taller than the scroll viewer, the setup column grows from 50 to 67.
        /// </summary>
        private void stkpContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (stkpContainer.ActualHeight > svContainer.ActualHeight)
            {
                cdSetup.Width = new GridLength(67);
            }
            else
            {
                cdSetup.Width = new GridLength(50);
            }
        }

        /// <summary>
        /// Undoes `chkUseCanvValue_Checked` by applying the rennelia channel selected in the combo
        /// again, with its phase signal.
        /// </summary>
        private void chkUseCanvValue_Unchecked(object sender, RoutedEventArgs e)
        {
            if (orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.IsUseCanValue = false;
                SChannel sc = cmbCanvChannel.SelectedItem as SChannel;
                if (sc != null)
                {
                    orderProxy.CurrentGroup.SetRenneliaChannel(sc.Signal);
                    orderProxy.CurrentGroup.SetPhaseSignal(GetPhaseSignal(sc.Signal));
                }
            }
        }

        /// <summary>
        /// A fixed speed value replaces the rennelia channel. Rennelia and phase signals are cleared
        /// until the box is unchecked again.
        /// </summary>
        private void chkUseCanvValue_Checked(object sender, RoutedEventArgs e)
        {
            if (orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.IsUseCanValue = true;
                orderProxy.CurrentGroup.SetRenneliaChannel(null);
                orderProxy.CurrentGroup.SetPhaseSignal(null);
            }
        }

        /// <summary>
        /// Any group change rebinds every control to the newly selected group.
        /// </summary>
        private void cmbGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Leaving the combo commits a rename started by typing.
        /// </summary>
        private void cmbGroups_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.isRenaming)
            {
                Renaming();
            }
        }

        /// <summary>
        /// The first key pressed starts rename mode without committing; Return while renaming
        /// commits; other keys while renaming fall through.
        /// </summary>
        private void cmbGroups_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (isRenaming && e.Key == Key.Return)
            {
                Renaming();
            }
            else if (!isRenaming)
            {
                this.isRenaming = true;
            }
        }

        /// <summary>
        /// Empty text does not rename: the combo text goes back to the group's `GroupName`. Either
        /// way rename mode ends.
        /// </summary>
        private void Renaming()
        {
            if (this.isRenaming && orderProxy.CurrentGroup != null)
            {
                if (!string.IsNullOrEmpty(cmbGroups.Text))
                {
                    orderProxy.CurrentGroup.Name = cmbGroups.Text;
                }
                else
                {
                    cmbGroups.Text = orderProxy.CurrentGroup.GroupName;
                }
                this.isRenaming = false;
            }
        }

        #region method
        /// <summary>
        /// `BindData` calls `DeleteEvents` before filling controls and this afterwards, so the
        /// handlers removed there do not run while values are assigned programmatically.
        /// </summary>
        private void AddEvents()
        {
            this.btnCreate.Click += new RoutedEventHandler(btnCreate_Click);
            this.btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
            this.btnOutput.Click += new RoutedEventHandler(btnOutput_Click);
            this.cmbCanvChannel.SelectionChanged += new SelectionChangedEventHandler(cmbCanvChannel_SelectionChanged);
            this.cmbOrderRate.SelectionChanged += new SelectionChangedEventHandler(cmbOrderRate_SelectionChanged);
            this.cmbOrderUpLimit.SelectionChanged += new SelectionChangedEventHandler(cmbOrderUpLimit_SelectionChanged);
            this.cmbRevChange.SelectionChanged += new SelectionChangedEventHandler(cmbRevChange_SelectionChanged);
            this.chkRev.Checked += new RoutedEventHandler(Checked);
            this.chkRev.Unchecked += new RoutedEventHandler(Unchecked);
            this.chkTime.Checked += new RoutedEventHandler(Checked);
            this.chkTime.Unchecked += new RoutedEventHandler(Unchecked);
            this.chkUseCanvValue.Checked += new RoutedEventHandler(chkUseCanvValue_Checked);
            this.chkUseCanvValue.Unchecked += new RoutedEventHandler(chkUseCanvValue_Unchecked);
            this.nbTimeSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
            this.nbRevSpeedSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
            this.nbSpeedUpLimit.ValueChanged += new RoutedEventHandler(ValueChanged);
            this.nbSpeedDownLimit.ValueChanged += new RoutedEventHandler(ValueChanged);
            this.nbCanvValue.ValueChanged += new RoutedEventHandler(ValueChanged);
            this.cmbFFTBlockSize.SelectionChanged += new SelectionChangedEventHandler(cmbFFTBlockSize_SelectionChanged);
            this.m_comwin.SelectionChanged += new SelectionChangedEventHandler(m_comwin_SelectionChanged);
            this.m_comAmp.SelectionChanged += new SelectionChangedEventHandler(m_comAmp_SelectionChanged);
            this.m_comgezhi.SelectionChanged += new SelectionChangedEventHandler(m_comgezhi_SelectionChanged);
        }

        /// <summary>
        /// Shows a hint when the block size exceeds a limit worked out from the first listed
        /// channel's sample rate. Example: 10000 Hz × 60 / 6000 upper speed × resolution 4 = 100 ×
        /// 4 = 400, so a block size of 512 shows text 6125. The arithmetic is integer and runs left
        /// to right, so fractions are dropped after the division. A zero upper speed skips the
        /// check.
        /// </summary>
        private void SetFFTInfo()
        {
            // Needs at least two list rows, since index 1 is read, and that row's `Signal` must be
            // set.
            if (sourceChannel.Count > 1 && orderProxy.CurrentGroup != null && orderProxy.CurrentGroup.CanUpLimit != 0)
            {
                int ss = (int)sourceChannel[1].Signal.GetSampleFreq() * 60 / orderProxy.CurrentGroup.CanUpLimit * orderProxy.CurrentGroup.OrderResolution;
                if (orderProxy.CurrentGroup.AnalysisBlocksize > ss)
                {
                    this.tbFFTInfo.Text = MultiLanguage.GetText(6125);
                }
                else
                {
                    this.tbFFTInfo.Text = "";
                }
            }
        }

        /// <summary>
        /// Items are the ints added in the constructor, so parsing their text recovers the block
        /// size; the frequency resolution text and the block size hint follow.
        /// </summary>
        private void cmbFFTBlockSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (orderProxy.CurrentGroup == null)
                return;

            int count;
            if (int.TryParse(cmbFFTBlockSize.Items[cmbFFTBlockSize.SelectedIndex].ToString(), out count))
            {
                orderProxy.CurrentGroup.AnalysisBlocksize = count;
                SetFreScreenValue(count);
                SetFFTInfo();
            }
        }

        /// <summary>
        /// Items are `ComboBoxItem`s whose content is parsed as a float. If parsing fails, the
        /// combo text falls back to the group's stored value, shown as "None" when it is 0.
        /// </summary>
        private void m_comgezhi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (orderProxy.CurrentGroup == null)
                return;

            if (m_comgezhi.SelectedIndex < 0)
                return;

            float value;
            if (float.TryParse((m_comgezhi.Items[m_comgezhi.SelectedIndex] as ComboBoxItem).Content.ToString(), out value))
            {
                orderProxy.CurrentGroup.GeZhi = value;
            }
            else
            {
                this.m_comgezhi.Text = orderProxy.CurrentGroup.GeZhi.ToString();
                if (this.m_comgezhi.Text == "0")
                {
                    m_comgezhi.Text = "None";
                }
            }
        }

        /// <summary>
        /// The index maps directly onto `WIN_TYPE`, following the order the constructor filled.
        /// </summary>
        private void m_comwin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (orderProxy.CurrentGroup == null)
                return;

            orderProxy.CurrentGroup.WinType = (WIN_TYPE)m_comwin.SelectedIndex;
        }

        /// <summary>
        /// The selected label is looked up in `m_valueType` to get the spectrum id stored in the
        /// group.
        /// </summary>
        private void m_comAmp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (orderProxy.CurrentGroup == null)
                return;

            string val = (e.Source as ComboBox).SelectedItem.ToString();
            int ctrlID = m_valueType[val];
            orderProxy.CurrentGroup.SpectrumType = ctrlID;
        }

        /// <summary>
        /// Shared by the numeric boxes and called with null arguments from `InitOrderGroup`, so a
        /// box's current value is pushed into a new group.
        /// </summary>
        private void ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox tb = sender as NumericBox;
            if (tb == null || orderProxy.CurrentGroup == null)
                return;

            TextChange(tb);
        }

        /// <summary>
        /// NumericBox values arrive as double. A value whose text is not a whole number leaves
        /// iText at 0, and that 0 is what gets stored, except for the time span, which keeps the
        /// double value.
        /// </summary>
        private void TextChange(NumericBox textBox)
        {
            int iText = 0;
            double dText = textBox.Value;
            // For example, 1500.0 prints as "1500" and parses to 1500, while 1500.5 fails to parse
            // and leaves 0.
            int.TryParse(dText.ToString(), out iText);

            // A zero time span sets text 6126 in `txtTip`; when `m_IsNewOrder` is set, the
            // `ShowTip` call below clears `txtTip` again and writes its own result.
            if (textBox.Name == nbTimeSpan.Name)
            {
                ValiTimeSetup((float)dText);
            }

            // The limit check runs only for a nonzero value and pairs the new value with the other
            // limit as stored in the group: a new upper limit against the stored lower limit, and
            // the reverse.
            if (iText != 0)
            {
                if (textBox.Name == nbSpeedUpLimit.Name && !ValidateSetup(iText, orderProxy.CurrentGroup.CanDownLimit, orderProxy.CurrentGroup.OrderUpLimit))
                {

                }
                else if (textBox.Name == nbSpeedDownLimit.Name)
                {
                    ValidateSetup(orderProxy.CurrentGroup.CanUpLimit, iText, orderProxy.CurrentGroup.OrderUpLimit);
                }
            }

            // The case labels are the control names as strings, matching the
            // `nbTimeSpan`/`nbSpeedUpLimit` names compared above.
            switch (textBox.Name)
            {
                case "nbRevSpeedSpan":
                    orderProxy.CurrentGroup.CanSpeedSpan = iText;
                    break;
                case "nbSpeedDownLimit":
                    orderProxy.CurrentGroup.CanDownLimit = iText;
                    ShowTip();
                    break;
                case "nbSpeedUpLimit":
                    orderProxy.CurrentGroup.CanUpLimit = iText;
                    break;
                case "nbTimeSpan":
                    orderProxy.CurrentGroup.TimeSpan = (float)dText;
                    ShowTip();
                    break;
                case "nbCanvValue":
                    orderProxy.CurrentGroup.UseCanValue = iText;
                    break;
            }
            SetFFTInfo();
        }

        /// <summary>
        /// Shows the frequency resolution as sample rate divided by block size, for example 10000 /
        /// 1024 = 9.765625, passed to `ExtFun.ToString` with 3 and "f"; nothing changes with fewer
        /// than two list rows.
        /// </summary>
        private void SetFreScreenValue(int count)
        {
            if (sourceChannel.Count > 1)
            {
                float m_SampleFreq = sourceChannel[1].Signal.GetSampleFreq();
                this.tbFreScreenValue.Text = string.Format(MultiLanguage.GetText(5507), ExtFun.ToString(m_SampleFreq / count, 3, "f"));
            }
        }

        /// <summary>
        /// Handlers are detached before any control is filled and attached again inside each
        /// branch.
        /// </summary>
        private void BindData()
        {
            DeleteEvents();
            this.sourceChannel = GetChannels(sourceSignalTypes, true);
            if (!IsExistDegSignal(sourceSignalTypes))
            {
                // The count is taken before the insert, so the "all" row starts checked when every
                // channel is checked, including when there are no channels (0 == 0).
                this.sourceChannel.Insert(0, new SChannel { Key = string.Empty, Name = MultiLanguage.GetText(526), Signal = null, IsChecked = this.sourceChannel.Count((item) => { return item.IsChecked; }) == this.sourceChannel.Count });//添加全部数据
            }
            this.txtBlockAnalysisMode.Visibility = Visibility.Collapsed;

            FenbeVel.CtrlExtFun.BindData<List<SChannel>>(this.listInputChannel, this.sourceChannel, string.Empty);
            if (orderProxy.CurrentGroup != null)
            {
                // A true result locks the order limit, order rate, fixed speed and time controls;
                // otherwise they are unlocked.
                if (orderProxy.CurrentGroup.CheckAndChangeOrderAlgParamCorrect())
                {
                    cmbOrderUpLimit.IsEnabled = false;
                    cmbOrderRate.IsEnabled = false;
                    chkUseCanvValue.IsEnabled = false;
                    chkTime.IsEnabled = false;
                }
                else
                {
                    cmbOrderUpLimit.IsEnabled = true;
                    cmbOrderRate.IsEnabled = true;
                    chkUseCanvValue.IsEnabled = true;
                    chkTime.IsEnabled = true;
                }
                // The rennelia combo shows names, uses `Key` as value and selects the group's
                // stored channel.
                FenbeVel.CtrlExtFun.BindData<List<SChannel>>(this.cmbCanvChannel, this.GetChannels(canSignalTypes), this.showField, "Key", this.orderProxy.CurrentGroup.GetCanChannel());
                // A group without a stored rennelia channel defaults to the first one.
                if (this.cmbCanvChannel.SelectedIndex == -1 && this.cmbCanvChannel.Items.Count > 0)
                {
                    this.cmbCanvChannel.SelectedIndex = 0;
                }
                FenbeVel.CtrlExtFun.BindData<Dictionary<string, SpeedStatus>>(this.cmbRevChange, this.speedDic, "Key", "Value", orderProxy.CurrentGroup.CanSpeedStatus);

                FenbeVel.CtrlExtFun.BindData<Dictionary<string, int>>(this.cmbOrderUpLimit, this.orderUpLimit, "Key", "Value", orderProxy.CurrentGroup.OrderUpLimit);
                // The group takes whatever the combo ended up selecting, so it holds a value from
                // the table.
                if (cmbOrderUpLimit.SelectedValue != null)
                    orderProxy.CurrentGroup.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;

                FenbeVel.CtrlExtFun.BindData<Dictionary<string, int>>(this.cmbOrderRate, this.orderRate, "Key", "Value", orderProxy.CurrentGroup.OrderResolution);
                if (cmbOrderRate.SelectedValue != null)
                    orderProxy.CurrentGroup.OrderResolution = (int)cmbOrderRate.SelectedValue;

                this.nbRevSpeedSpan.Value = orderProxy.CurrentGroup.CanSpeedSpan;
                this.nbSpeedUpLimit.Value = orderProxy.CurrentGroup.CanUpLimit;
                this.nbSpeedDownLimit.Value = orderProxy.CurrentGroup.CanDownLimit;
                this.nbTimeSpan.Value = ExtFun.ToDouble(orderProxy.CurrentGroup.TimeSpan);
                this.chkRev.IsChecked = orderProxy.CurrentGroup.IsCanAnalysis;
                this.chkTime.IsChecked = orderProxy.CurrentGroup.IsTimeAnalysis;
                this.chkUseCanvValue.IsChecked = orderProxy.CurrentGroup.IsUseCanValue;
                this.nbCanvValue.Value = orderProxy.CurrentGroup.UseCanValue;
                cmbFFTBlockSize.SelectedItem = orderProxy.CurrentGroup.AnalysisBlocksize;
                SetFreScreenValue(orderProxy.CurrentGroup.AnalysisBlocksize);

                // Maps the stored spectrum id back to its label; an id not in the table leaves the
                // combo text unchanged.
                int ctrlID = orderProxy.CurrentGroup.SpectrumType;
                if (m_valueType.Values.Contains(ctrlID))
                {
                    foreach (string item in m_valueType.Keys)
                    {
                        if (m_valueType[item] == ctrlID)
                        {
                            this.m_comAmp.Text = item;
                        }
                    }
                }
                // A zero value is shown as "None", the same rule `m_comgezhi_SelectionChanged`
                // uses.
                this.m_comgezhi.Text = orderProxy.CurrentGroup.GeZhi.ToString();
                if (this.m_comgezhi.Text == "0")
                {
                    this.m_comgezhi.Text = "None";
                }
                this.m_comwin.SelectedIndex = (int)orderProxy.CurrentGroup.WinType;

                // Handlers are attached before the Checked/Unchecked calls so those calls enable
                // the mode controls and rerun the limit check with the values just loaded.
                AddEvents();
                if (this.chkTime.IsChecked == true)
                {
                    Checked(this.chkTime, null);
                }
                else
                {
                    Unchecked(this.chkTime, null);
                }
                if (this.chkRev.IsChecked == true)
                {
                    Checked(this.chkRev, null);
                }
                else
                {
                    Unchecked(this.chkRev, null);
                }
            }
            else
            {
                // Here the handlers are attached before the defaults are filled; the handlers they
                // trigger return early or do nothing because there is no current group.
                AddEvents();
                // A fresh parameter object provides the default values shown when there is no
                // group.
                OrderAlgorithmParam param = new OrderAlgorithmParam();
                FenbeVel.CtrlExtFun.BindData<List<SChannel>>(this.cmbCanvChannel, this.GetChannels(canSignalTypes), "Name", "KeyID", null);

                FenbeVel.CtrlExtFun.BindData<Dictionary<string, SpeedStatus>>(this.cmbRevChange, this.speedDic, "Key", "Value", null);

                FenbeVel.CtrlExtFun.BindData<Dictionary<string, int>>(this.cmbOrderUpLimit, this.orderUpLimit, "Key", "Value", null);

                FenbeVel.CtrlExtFun.BindData<Dictionary<string, int>>(this.cmbOrderRate, this.orderRate, "Key", "Value", null);

                this.nbRevSpeedSpan.Value = param.CanSpeedSpan;
                this.nbSpeedUpLimit.Value = param.CanUpLimit;
                this.nbSpeedDownLimit.Value = param.CanDownLimit;
                this.nbTimeSpan.Value = param.TimeSpan;
                this.chkRev.IsChecked = true;
                this.chkUseCanvValue.IsChecked = false;
                this.nbCanvValue.Value = param.CanValue;
                cmbFFTBlockSize.SelectedItem = param.AnalysisBlockSize;
                SetFreScreenValue(param.AnalysisBlockSize);

                this.m_comgezhi.Text = param.GeZhi.ToString();
                this.m_comwin.SelectedIndex = (int)param.m_WindowParam.m_nWinType;


                int ctrlID = param.SpectrumType;
                if (m_valueType.Values.Contains(ctrlID))
                {
                    foreach (string item in m_valueType.Keys)
                    {
                        if (m_valueType[item] == ctrlID)
                        {
                            this.m_comAmp.Text = item;
                        }
                    }
                }



                if (orderProxy != null && orderProxy.CurrentGroup != null)
                {
                    OrderGroup group = orderProxy.CurrentGroup;
                    group.IsCanAnalysis = this.chkRev.IsChecked.Value;
                    group.TimeSpan = (float)nbTimeSpan.Value;
                    group.OrderResolution = (int)cmbOrderRate.SelectedValue;
                    group.OrderResolution = (int)cmbOrderRate.SelectedValue;
                    group.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;
                    group.CanDownLimit = (int)this.nbSpeedDownLimit.Value;
                    group.CanUpLimit = (int)this.nbSpeedUpLimit.Value;
                    group.CanSpeedSpan = (int)this.nbRevSpeedSpan.Value;
                    group.AnalysisBlocksize = (int)cmbFFTBlockSize.SelectedItem;
                    float v = 0;
                    if (m_comgezhi.Text != "None")
                    {
                       v  = ExtFun.ToFloat(m_comgezhi.Text);
                    }
                    group.GeZhi = v;
                    group.WinType = (WIN_TYPE)(m_comwin.SelectedIndex);
                    string m_strText = m_comAmp.Text.ToString();
                    group.SpectrumType = m_valueType[m_strText];
                }
                // With no group, every setting control is unlocked.
                this.cmbOrderUpLimit.IsEnabled = true;
                this.cmbOrderRate.IsEnabled = true;
                this.chkUseCanvValue.IsEnabled = true;
                this.chkTime.IsEnabled = true;
            }

            SetFFTInfo();
            // With no rev mode selected, the picture falls back to the group's stored speed
            // status, or with no group to the default one.
            this.SetRevPic(this.cmbRevChange.SelectedValue != null ? (SpeedStatus)this.cmbRevChange.SelectedValue : this.orderProxy.CurrentGroup != null ? this.orderProxy.CurrentGroup.CanSpeedStatus : new OrderAlgorithmParam().CanSpeedStatus);
        }

        /// <summary>
        /// The init rectangle shows only while there is no group; Create is always enabled, while
        /// Delete, Output and the group combo need a group.
        /// </summary>
        private void DisplayInit()
        {
            FenbeVel.CtrlExtFun.SetControlVisible(orderProxy.CurrentGroup == null, this.rectInit);
            FenbeVel.CtrlExtFun.SetControlEnable(true, btnCreate);
            FenbeVel.CtrlExtFun.SetControlEnable(orderProxy.CurrentGroup != null, btnDelete, btnOutput, cmbGroups);
        }

        /// <summary>
        /// Rev-mode controls follow `IsCanAnalysis` and the time span box follows `IsTimeAnalysis`;
        /// a current group is required.
        /// </summary>
        private void SetModeControlEnable()
        {
            bool isEnable = false;
            if (!orderProxy.CurrentGroup.IsCanAnalysis)
            {
                isEnable = false;
            }
            else
            {
                isEnable = true;
            }
            FenbeVel.CtrlExtFun.SetControlEnable(isEnable, cmbRevChange, nbRevSpeedSpan);
            if (!orderProxy.CurrentGroup.IsTimeAnalysis)
            {
                isEnable = false;
            }
            else
            {
                isEnable = true;
            }
            FenbeVel.CtrlExtFun.SetControlEnable(isEnable, nbTimeSpan);
        }

        /// <summary>
        /// Wraps each found signal in an `SChannel` keyed by serial number. With `needCheck`, a
        /// channel is checked when the current group has an algorithm based on that signal. Also
        /// sets the `isChecked` field when any channel comes out checked.
        /// </summary>
        private List<SChannel> GetChannels(List<int> typeIDS, bool needCheck = false)
        {
            List<Signal> signals = new List<Signal>();
            this.lookupSignal.FindSignal(typeIDS, ref signals, true, false);

            List<SChannel> channels = new List<SChannel>();
            isChecked = false;
            foreach (Signal s in signals)
            {
                SChannel sc = new SChannel
                {
                    Key = s.GetSerialNumber(),
                    Name = s.GetName(),
                    Signal = s,
                    IsChecked = needCheck && orderProxy.CurrentGroup != null && orderProxy.CurrentGroup.FindAlgBaseSourceSignal(s) != null
                };
                // A SIGNAL_DEGSPEED channel is displayed under the name of the torque signal built
                // on it, when one exists; otherwise it keeps its own name.
                if (s.GetSignalType() == (int)SignalType.SIGNAL_DEGSPEED)
                {
                    //D20170411-解决扭矩转速信号名称特殊处理出现信号为空的bug
                    if (FindTorqueDeg(s) != null)
                    {
                        sc.Name = FindTorqueDeg(s).GetName();
                    }
                }
                if (sc.IsChecked)
                {
                    isChecked = sc.IsChecked;
                }
                channels.Add(sc);
            }
            return channels;
        }

        /// <summary>
        /// 找出转速信号作用的扭矩转速信号
        /// </summary>
        /// <param name="sourceSingal"></param>
        /// <returns></returns>
        private Signal FindTorqueDeg(Signal sourceSingal)
        {
            Signal signal = null;
            List<Signal> signlas = new List<Signal>();
            List<int> typeIDs = new List<int> { (int)SignalType.SIGNAL_DEGSPEED_TORQUE };
            lookupSignal.FindSignal(typeIDs, ref signlas, true, false);
            for (int i = 0; i < signlas.Count; i++)
            {
                // Matches on the serial number of each torque signal's first source signal; the
                // first match wins, and the result is null when none matches.
                if (signlas[i].GetSourceSignals()[0].GetSerialNumber() == sourceSingal.GetSerialNumber())
                {
                    signal = signlas[i];
                    break;
                }
            }
            return signal;
        }

        /// <summary>
        /// True when any signal found for the given types is SIGNAL_DEGSPEED. This decides whether
        /// the channel list gets an "all" row and whether that row's check state is kept in step.
        /// </summary>
        private bool IsExistDegSignal(List<int> typeIDS)
        {
            bool isExisted = false;
            List<Signal> signals = new List<Signal>();
            this.lookupSignal.FindSignal(typeIDS, ref signals, true, false);
            foreach (Signal item in signals)
            {
                if (item.GetSignalType() == (int)SignalType.SIGNAL_DEGSPEED)
                {
                    isExisted = true;
                    break;
                }
            }

            return isExisted;
        }

        /// <summary>
        /// 查找相位信号
        /// </summary>
        /// <param name="speedSignal"></param>
        private Signal GetPhaseSignal(Signal speedSignal)
        {
            // Returns the first SIGNAL_PHASE signal whose machine, cell and channel ids all equal
            // those of `speedSignal`, or null; `speedSignal` must not be null.
            List<Signal> signals = new List<Signal>();
            List<int> typeIDs = new List<int> { (int)SignalType.SIGNAL_PHASE};//20170428-查找实时相位信号 D20170614-相位信号的查找不区分平台，从通道的类型着手
            this.lookupSignal.FindSignal(typeIDs, ref signals, true, true);
            if (signals.Count > 0)
            {
                foreach (Signal item in signals)
                {
                    if (item.GetSignalType() == (int)SignalType.SIGNAL_PHASE
                        && item.GetAttri().m_MacChnID == speedSignal.GetAttri().m_MacChnID
                        && item.GetAttri().m_MachineID == speedSignal.GetAttri().m_MachineID
                        && item.GetAttri().m_MacCellID == speedSignal.GetAttri().m_MacCellID)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// When no group is current, creates one and replays each handler with the panel's current
        /// control values, so the new group takes on what the panel shows.
        /// </summary>
        private void InitOrderGroup()
        {
            if (orderProxy.CurrentGroup == null)
            {
                orderProxy.CurrentGroup = CreateGroup();
                cmbCanvChannel_SelectionChanged(cmbCanvChannel, null);
                cmbOrderRate_SelectionChanged(cmbOrderRate, null);
                cmbOrderUpLimit_SelectionChanged(cmbOrderUpLimit, null);
                cmbRevChange_SelectionChanged(cmbRevChange, null);

                if (chkRev.IsChecked == true)
                {
                    Checked(chkRev, null);
                }
                else
                {
                    Unchecked(chkRev, null);
                }
                if (chkTime.IsChecked == true)
                {
                    Checked(chkTime, null);
                }
                else
                {
                    Unchecked(chkTime, null);
                }
                ValueChanged(nbTimeSpan, null);
                ValueChanged(nbRevSpeedSpan, null);
                ValueChanged(nbSpeedUpLimit, null);
                ValueChanged(nbSpeedDownLimit, null);
            }
        }

        /// <summary>
        /// Numbers the new group one above the highest existing `SerialID`: with serials 1 and 3
        /// present the new one is 4, so a gap left by a deleted group is not refilled. Returns null
        /// when no analysis is set.
        /// </summary>
        private OrderGroup CreateGroup()
        {
            OrderGroup group = null;
            if (this.analysis != null)
            {
                group = this.analysis.CreateGroup(OrderDefine.OrderType) as OrderGroup;
                group.IsHzOrder = false;
                // With no groups the maximum counts as 0, so the first group gets serial 1.
                int max = orderProxy.Groups.Count > 0 ? orderProxy.Groups.Max((G) => { return G.SerialID; }) : 0;
                group.SerialID = max + 1;
                // The name joins the group's algorithm name and its serial number.
                group.Name = string.Format("{0}{1}", group.GetGroupAlgName(), group.SerialID);
                orderProxy.Groups.Add(group);
                orderProxy.OnPropertyChanged("Groups");
            }
            return group;
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method, so each line detaches the handler `AddEvents` attached.
        /// </summary>
        private void DeleteEvents()
        {
            this.btnCreate.Click -= new RoutedEventHandler(btnCreate_Click);
            this.btnDelete.Click -= new RoutedEventHandler(btnDelete_Click);
            this.btnOutput.Click -= new RoutedEventHandler(btnOutput_Click);
            this.cmbCanvChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbCanvChannel_SelectionChanged);
            this.cmbOrderRate.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderRate_SelectionChanged);
            this.cmbOrderUpLimit.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderUpLimit_SelectionChanged);
            this.cmbRevChange.SelectionChanged -= new SelectionChangedEventHandler(cmbRevChange_SelectionChanged);
            this.chkRev.Checked -= new RoutedEventHandler(Checked);
            this.chkRev.Unchecked -= new RoutedEventHandler(Unchecked);
            this.chkTime.Checked -= new RoutedEventHandler(Checked);
            this.chkTime.Unchecked -= new RoutedEventHandler(Unchecked);
            this.chkUseCanvValue.Checked -= new RoutedEventHandler(chkUseCanvValue_Checked);
            this.chkUseCanvValue.Unchecked -= new RoutedEventHandler(chkUseCanvValue_Unchecked);
            this.nbTimeSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
            this.nbRevSpeedSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
            this.nbSpeedUpLimit.ValueChanged -= new RoutedEventHandler(ValueChanged);
            this.nbSpeedDownLimit.ValueChanged -= new RoutedEventHandler(ValueChanged);
            this.cmbFFTBlockSize.SelectionChanged -= new SelectionChangedEventHandler(cmbFFTBlockSize_SelectionChanged);
            this.m_comwin.SelectionChanged -= new SelectionChangedEventHandler(m_comwin_SelectionChanged);
            this.m_comAmp.SelectionChanged -= new SelectionChangedEventHandler(m_comAmp_SelectionChanged);
            this.m_comgezhi.SelectionChanged -= new SelectionChangedEventHandler(m_comgezhi_SelectionChanged);
        }

        /// <summary>
        /// Statuses other than these three leave the picture unchanged.
        /// </summary>
        private void SetRevPic(SpeedStatus speedStatus)
        {

            switch (speedStatus)
            {
                case SpeedStatus.CALSPEED_DOWN:
                    imgRevChange.Source = FenbeVel.CtrlExtFun.GetImageSource(string.Format(imgFullPath, "DownSpeed"));
                    break;
                case SpeedStatus.CALSPEED_UP:
                    imgRevChange.Source = FenbeVel.CtrlExtFun.GetImageSource(string.Format(imgFullPath, "UpSpeed"));
                    break;
                case SpeedStatus.CALSPEED_UPDOWN:
                    imgRevChange.Source = FenbeVel.CtrlExtFun.GetImageSource(string.Format(imgFullPath, "UpOrDownSpeed"));
                    break;
            }
        }

        /// <summary>
        /// Checks the limits exactly as they stand in the controls rather than in the group; with
        /// no order limit selected it fails without changing the warning text.
        /// </summary>
        private bool PreValidateSetup()
        {
            if (cmbOrderUpLimit.SelectedValue == null)
                return false;

            return this.ValidateSetup((float)nbSpeedUpLimit.Value, (float)nbSpeedDownLimit.Value, (int)cmbOrderUpLimit.SelectedValue);
        }

        /// <summary>
        /// Returns true only when no warning is shown, and false without touching the text when no
        /// group is current. An upper speed at or below the lower speed gives text 6026. Otherwise
        /// the group's `ValidateParm` code 1 gives 6025, 2 gives 6024, 3 gives both, and any other
        /// code gives no warning.
        /// </summary>
        private bool ValidateSetup(float canUplimit, float canDownlimit, float orderUplimit)
        {
            if (orderProxy.CurrentGroup == null)
                return false;

            txtBlockAnalysisMode.Text = string.Empty;
            if (canUplimit <= canDownlimit)
            {
                txtBlockAnalysisMode.Text = MultiLanguage.GetText(6026);
            }
            else
            {
                int res = orderProxy.CurrentGroup.ValidateParm(canUplimit, orderUplimit);
                if (res == 1)
                {
                    txtBlockAnalysisMode.Text = MultiLanguage.GetText(6025);
                }
                else if (res == 2)
                {
                    txtBlockAnalysisMode.Text = MultiLanguage.GetText(6024);
                }
                else if (res == 3)
                {
                    txtBlockAnalysisMode.Text = MultiLanguage.GetText(6024) + "；" + MultiLanguage.GetText(6025);
                }
            }

            if (!string.IsNullOrEmpty(txtBlockAnalysisMode.Text))
            {
                txtBlockAnalysisMode.Visibility = Visibility.Visible;
            }
            else
            {
                txtBlockAnalysisMode.Visibility = Visibility.Collapsed;
            }

            return txtBlockAnalysisMode.Visibility == Visibility.Collapsed;
        }

        /// <summary>
        /// Only a time span of exactly 0 sets the tip; any other value clears it.
        /// </summary>
        private void ValiTimeSetup(float time)
        {
            txtTip.Text = string.Empty;
            if (time == 0)
            {
                txtTip.Text = MultiLanguage.GetText(6126);
            }
        }

        /// <summary>
        /// Warns when the time span is shorter than 60 / (lower speed / resolution divisor).
        /// Example: 600 / 4 = 150, and 60 / 150 = 0.4, so a span of 0.2 shows text 6124. A lower
        /// speed of 0 makes the limit infinite in double arithmetic, so any finite span shows the
        /// tip. An order rate must be selected, since its value is cast.
        /// </summary>
        private void ShowTip()
        {
            if (!m_IsNewOrder)
            {
                return;
            }
            double time = nbTimeSpan.Value;
            int ordertRate = (int)cmbOrderRate.SelectedValue;
            double canSpeed = nbSpeedDownLimit.Value;
            double timeLimit = 60 / (canSpeed / ordertRate);
            txtTip.Text = string.Empty;
            if (time < timeLimit)
            {
                txtTip.Text = MultiLanguage.GetText(6124);
            }


        }

        #endregion
    }
}
