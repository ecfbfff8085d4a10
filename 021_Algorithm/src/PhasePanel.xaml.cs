/*
 * A WPF user control that edits one OrderGroup of group type 14 inside an Analysis. The user
 * checks time-type input channels, picks a Canv speed channel, a speed direction, an order limit,
 * a resolution and numeric limits, and the panel then shows one OutputItem per OrderAlgorithm.
 * SetInterface must run first: it finds an existing group, fills the controls from that group or
 * from defaults, then sets the button state. Control handlers write each change into orderGroup
 * and do nothing while it is null, so InitOrderGroup replays the current control values into a
 * newly created group. Speed limits pass through ValidateSetup, which also shows or hides the
 * warning text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;
using System.Collections;

namespace Algorithm
{
    /// <summary>
    /// PhasePanel.xaml 的交互逻辑
    /// </summary>
    public partial class PhasePanel : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// Set by SetInterface. FindGroup searches its groups, and groups are created in it and
        /// deleted from it.
        /// </summary>
        protected Analysis analysis;
        /// <summary>
        /// Used by GetChannels and GetPhaseSignal to look up signals by type ID.
        /// </summary>
        protected ILookupSignal lookupSignal;
        private string showField = "Name";
        /// <summary>
        /// Type IDs for the checkable input list; canSignalTypes supplies the speed-channel combo
        /// instead.
        /// </summary>
        private List<int> sourceSignalTypes;
        private List<int> canSignalTypes;
        /// <summary>
        /// Maps localized text to a speed direction. The keys are what cmbRevChange shows, and its
        /// SelectedItem is a KeyValuePair from this dictionary.
        /// </summary>
        private Dictionary<string, SpeedStatus> speedDic;
        private Dictionary<string, int> orderUpLimit;
        private Dictionary<string, int> orderRate;
        /// <summary>
        /// Null until found or created. Most handlers return early while it is null, so control
        /// changes made before then are not stored.
        /// </summary>
        private OrderGroup orderGroup;
        /// <summary>
        /// Rows of listInputChannel. Index 0 is the "all" row, which has an empty Key and a null
        /// Signal and is inserted by BindData.
        /// </summary>
        private List<SChannel> sourceChannel;
        /// <summary>
        /// Pack URI template; SetRevPic fills {0} with an image name.
        /// </summary>
        private string imgFullPath = @"/AnalysisOrder;Component/Source/Images/{0}.PNG";

        public PhasePanel()
        {
            InitializeComponent();

            cmbCanvChannel.DisplayMemberPath = showField;
            sourceSignalTypes = new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_TIME, SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME };
            canSignalTypes = new List<int> { (int)SignalType.CanvSignal };
            speedDic = new Dictionary<string, SpeedStatus>();
            // The keys come from MultiLanguage, so two equal translations would make Add throw.
            speedDic.Add(MultiLanguage.GetText(6111), SpeedStatus.Up);
            speedDic.Add(MultiLanguage.GetText(6112), SpeedStatus.Down);
            speedDic.Add(MultiLanguage.GetText(6113), SpeedStatus.UpAndDown);

            // 阶次上限1X~128X，分辨率0.0625X~1X(值为每阶的谱线数)
            orderUpLimit = new Dictionary<string, int>();
            // Doubling from 1 gives eight entries, 1X, 2X, 4X up to 128X, each valued at its own
            // number.
            for (int n = 1; n <= 128; n *= 2)
                orderUpLimit.Add(n + "X", n);
            orderRate = new Dictionary<string, int>();
            // Halving from 16 gives 16, 8, 4, 2 and 1, and the loop stops when integer division
            // reaches 0. For example, n = 4 gives the key "0.25X" with value 4. InvariantCulture
            // keeps the decimal point whatever the UI culture is.
            for (int n = 16; n >= 1; n /= 2)
                orderRate.Add((1.0 / n).ToString(System.Globalization.CultureInfo.InvariantCulture) + "X", n);

            this.txtOnOff.Text = MultiLanguage.GetText(5022);
            this.txtColor.Text = MultiLanguage.GetText(5023);
            this.txtChannelName.Text = MultiLanguage.GetText(5024);
            this.txtValue.Text = MultiLanguage.GetText(5025);
            this.txtSetup.Text = MultiLanguage.GetText(5026);
        }

        /// <summary>
        /// Implements AnalysisMainForm by returning this control as the view to host.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Does nothing if either interface is null. FindGroup must run before BindData, which
        /// fills the controls from the found group, and DisplayInit reads the same field to set the
        /// buttons.
        /// </summary>
        public void SetInterface(Analysis analysis, ILookupSignal ilookupSignal, IProject _iproject)
        {
            if (analysis == null)
                return;
            if (ilookupSignal == null)
                return;
            this.analysis = analysis;
            lookupSignal = ilookupSignal;
            FindGroup();
            BindData();
            DisplayInit();
        }

        /// <summary>
        /// Creates or adopts the group, then switches from the create state to the delete/output
        /// state with the output area hidden.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            InitOrderGroup();
            CtrlExtFun.SetControlEnable(false, btnCreate);
            CtrlExtFun.SetControlEnable(true, btnDelete, btnOutput);
            CtrlExtFun.SetControlVisible(false, rectOutput, gridOutPut, rectInit);
        }

        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            // Output needs a group that already holds at least one algorithm and displayed
            // settings that pass validation; otherwise the click is ignored.
            if (orderGroup == null)
                return;
            if (orderGroup.Algorithms.Count <= 0)
                return;
            if (!PreValidateSetup())
                return;
            CtrlExtFun.SetControlVisible(true, rectOutput, gridOutPut);
            CtrlExtFun.SetControlVisible(false, rectInit);
            // Adds one OutputItem per OrderAlgorithm; other DHAlgorithm types are skipped.
            foreach (DHAlgorithm item in orderGroup.Algorithms)
            {
                OrderAlgorithm alg = item as OrderAlgorithm;
                if (alg == null)
                    continue;
                OutputItem outIttem = new OutputItem();
                outIttem.DisplayInit(alg);
                // SetUp on any item clears every item and hides the output area, which returns the
                // panel to its settings view.
                outIttem.SetUp += (OutputItem s, RoutedEventArgs s1) =>
                {
                    stkpContainer.Children.Clear();
                    CtrlExtFun.SetControlVisible(false, rectInit, rectOutput, gridOutPut);
                };
                stkpContainer.Children.Add(outIttem);
            }
        }

        /// <summary>
        /// Returns the panel to its no-group state: the buttons flip back, the output items are
        /// cleared and every channel row is unchecked.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            CtrlExtFun.SetControlEnable(true, btnCreate);
            CtrlExtFun.SetControlEnable(false, btnDelete, btnOutput);
            CtrlExtFun.SetControlVisible(false, rectOutput, gridOutPut);
            CtrlExtFun.SetControlVisible(true, rectInit);
            stkpContainer.Children.Clear();
            for (int i = 0; i < sourceChannel.Count; i++)
            {
                sourceChannel[i].IsChecked = false;
            }
            if (orderGroup != null)
            {
                // Algorithms are deleted before the group is removed from the analysis. orderGroup
                // is then nulled so the handlers stop writing.
                orderGroup.DeleteOrderAlgorithm();
                analysis.DelGroup(orderGroup);
                orderGroup = null;
            }

            // ItemsSource is cleared before the same sourceChannel instance is bound again, so the
            // list is refilled with the unchecked rows.
            listInputChannel.ItemsSource = null;
            CtrlExtFun.BindData<List<SChannel>>(listInputChannel, sourceChannel, string.Empty, null, null);
        }

        /// <summary>
        /// Shared by chkRev and chkTime. The sender's Name decides which flag is set, and any
        /// sender other than chkRev counts as the time box. InitOrderGroup also calls this directly
        /// with a null event argument.
        /// </summary>
        private void Checked(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk == null)
                return;
            if (orderGroup != null)
            {
                if (chk.Name == chkRev.Name)
                    orderGroup.IsCanAnalysis = true;
                else
                    orderGroup.IsTimeAnalysis = true;
                // Re-enables the mode controls from the group's flags and refreshes the warning
                // text; the validation result is not used here.
                SetModeControlEnable();
                PreValidateSetup();
            }
        }

        /// <summary>
        /// Mirror of Checked that clears the matching flag instead.
        /// </summary>
        private void Unchecked(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk == null)
                return;
            if (orderGroup != null)
            {
                if (chk.Name == chkRev.Name)
                    orderGroup.IsCanAnalysis = false;
                else
                    orderGroup.IsTimeAnalysis = false;
                SetModeControlEnable();
                PreValidateSetup();
            }
        }

        /// <summary>
        /// Handles a click on a channel row's check box; the row's SChannel is its DataContext.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            SChannel signal;

            signal = (sender as CheckBox).DataContext as SChannel;
            if (signal == null)
                return;
            if (orderGroup == null)
                return;
            // Pushes the current speed channel and its phase signal into the group before the
            // selection changes.
            cmbCanvChannel_SelectionChanged(null, null);
            if (signal.Signal != null)
            {
                orderGroup.SetSelectSignal(signal.Signal);
            }
            else
            {
                // For the "all" row (null Signal), the loop starts at index 1 to skip that row. It
                // calls SetSelectSignal only for rows whose membership, as reported by Container,
                // differs from the new state. Example: with three channels of which one is in the
                // group, checking "all" calls it for the other two and marks them checked.
                for (int i = 1; i < sourceChannel.Count; i++)
                {
                    if (orderGroup.Container(sourceChannel[i]) != signal.IsChecked)
                    {
                        orderGroup.SetSelectSignal(sourceChannel[i].Signal);
                        sourceChannel[i].IsChecked = signal.IsChecked;
                    }
                }
            }
            // "All" is checked exactly when every row with a non-empty Key is checked; Count - 1
            // leaves out the "all" row itself.
            sourceChannel[0].IsChecked = sourceChannel.Count(item => item.IsChecked && !string.IsNullOrEmpty(item.Key)) == (sourceChannel.Count - 1);
            // Validation runs only once the group holds algorithms.
            if (orderGroup.Algorithms.Count > 0)
                PreValidateSetup();
        }

        private void cmbRevChange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbRevChange.SelectedItem == null)
                return;
            if (orderGroup == null)
                return;
            // The combo is bound to speedDic, so its items are KeyValuePair entries. Both the
            // picture and the group's speed status follow the value.
            var item = (KeyValuePair<string, SpeedStatus>)cmbRevChange.SelectedItem;
            SetRevPic(item.Value);
            orderGroup.CanSpeedStatus = item.Value;
        }

        private void cmbOrderUpLimit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (orderGroup == null)
                return;
            if (cmbOrderUpLimit.SelectedValue == null)
                return;
            // PreValidateSetup reads the combo's new selection directly, so it can run before the
            // value is stored. The value is stored whatever the check returns; the check only
            // updates the warning text.
            PreValidateSetup();
            orderGroup.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;
        }

        private void cmbOrderRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbOrderRate.SelectedValue == null)
                return;
            if (orderGroup == null)
                return;
            // Resolution is stored without any validation.
            orderGroup.OrderResolution = (int)cmbOrderRate.SelectedValue;
        }

        /// <summary>
        /// Sets the speed channel and the phase signal that GetPhaseSignal finds for it. Sender and
        /// args are unused, so other methods call this with null or with the combo itself.
        /// </summary>
        private void cmbCanvChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (orderGroup == null)
                return;
            var signal = cmbCanvChannel.SelectedItem as SChannel;
            if (signal == null)
                return;
            orderGroup.SetCanChannel(signal.Signal);
            orderGroup.SetPhaseSignal(GetPhaseSignal(signal.Signal));
        }

        private void stkpContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // When the stacked output items are taller than the scroll viewer, the setup column is
            // 67 wide; otherwise it is 50.
            if (stkpContainer.ActualHeight > svContainer.ActualHeight)
            {
                cdSetup.Width = new GridLength(67);
                return;
            }
            cdSetup.Width = new GridLength(50);
        }

        /// <summary>
        /// Turning off the fixed value restores the speed channel and phase signal from the combo's
        /// current selection.
        /// </summary>
        private void chkUseCanvValue_Unchecked(object sender, RoutedEventArgs e)
        {
            SChannel canChannel;
            if (orderGroup == null)
                return;
            orderGroup.IsUseCanValue = false;
            canChannel = cmbCanvChannel.SelectedItem as SChannel;
            if (canChannel == null)
                return;
            orderGroup.SetCanChannel(canChannel.Signal);
            orderGroup.SetPhaseSignal(GetPhaseSignal(canChannel.Signal));
        }

        /// <summary>
        /// While a fixed value is in use, the group has no speed channel and no phase signal.
        /// </summary>
        private void chkUseCanvValue_Checked(object sender, RoutedEventArgs e)
        {
            if (orderGroup == null)
                return;
            orderGroup.IsUseCanValue = true;
            orderGroup.SetCanChannel(null);
            orderGroup.SetPhaseSignal(null);
        }

        /// <summary>
        /// BindData calls this after loading the controls from an existing group, so loading does
        /// not write values back.
        /// </summary>
        private void AddEvents()
        {
            chkRev.Checked += new RoutedEventHandler(Checked);
            chkRev.Unchecked += new RoutedEventHandler(Unchecked);
            chkTime.Checked += new RoutedEventHandler(Checked);
            chkTime.Unchecked += new RoutedEventHandler(Unchecked);
            chkUseCanvValue.Checked += new RoutedEventHandler(chkUseCanvValue_Checked);
            chkUseCanvValue.Unchecked += new RoutedEventHandler(chkUseCanvValue_Unchecked);
            cmbRevChange.SelectionChanged += new SelectionChangedEventHandler(cmbRevChange_SelectionChanged);
            cmbOrderRate.SelectionChanged += new SelectionChangedEventHandler(cmbOrderRate_SelectionChanged);
            cmbCanvChannel.SelectionChanged += new SelectionChangedEventHandler(cmbCanvChannel_SelectionChanged);
            cmbOrderUpLimit.SelectionChanged += new SelectionChangedEventHandler(cmbOrderUpLimit_SelectionChanged);
            btnCreate.Click += new RoutedEventHandler(btnCreate_Click);
            btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
            btnOutput.Click += new RoutedEventHandler(btnOutput_Click);
            nbRevSpeedSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbSpeedUpLimit.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbSpeedDownLimit.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbCanvValue.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbTimeSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
        }

        /// <summary>
        /// Shared by the numeric boxes; ignored while there is no group.
        /// </summary>
        private void ValueChanged(object sender, RoutedEventArgs e)
        {
            if (orderGroup == null)
                return;
            NumericBox tb = sender as NumericBox;
            if (tb == null)
                return;
            TextChange(tb);
        }

        /// <summary>
        /// Stores a box's value in the group property chosen by the box's Name. The case strings
        /// must match the names given in XAML.
        /// </summary>
        private void TextChange(NumericBox textBox)
        {
            float result = 0.0f;
            double val;

            val = textBox.Value;
            // The double is converted to a float through its string form. A zero result, or a
            // failed parse, leaves the group unchanged, so 0 is never stored.
            float.TryParse(val.ToString(), out result);
            if (result == 0.0f)
                return;
            // Each speed limit is checked against the group's stored opposite limit and stored
            // order limit. Example: with 3000 stored as the up limit, entering 3500 as the down
            // limit gives 3000 <= 3500. ValidateSetup then shows text 6026 and returns false, and
            // CanDownLimit keeps its old value.
            if (textBox.Name == nbSpeedUpLimit.Name && !ValidateSetup(result, orderGroup.CanDownLimit, orderGroup.OrderUpLimit))
                return;
            if (textBox.Name == nbSpeedDownLimit.Name && !ValidateSetup(orderGroup.CanUpLimit, result, orderGroup.OrderUpLimit))
                return;

            switch (textBox.Name)
            {
                case "nbRevSpeedSpan":
                    orderGroup.CanSpeedSpan = result;
                    break;
                case "nbSpeedDownLimit":
                    orderGroup.CanDownLimit = result;
                    break;
                case "nbSpeedUpLimit":
                    orderGroup.CanUpLimit = result;
                    break;
                case "nbTimeSpan":
                    orderGroup.TimeSpan = result;
                    break;
                case "nbCanvValue":
                    orderGroup.UseCanValue = result;
                    break;
            }
        }

        private void BindData()
        {
            // Handlers are detached first so that setting control values cannot fire them partway
            // through the load.
            DeleteEvents();
            sourceChannel = GetChannels(sourceSignalTypes, true);
            // The "all" row's IsChecked is computed before the row is inserted. It is true when
            // every found channel already has an algorithm, and also when no channels are found.
            sourceChannel.Insert(0, new SChannel
            {
                IsChecked = sourceChannel.Count(item => item.IsChecked) == sourceChannel.Count,
                Key = string.Empty,
                Name = MultiLanguage.GetText(526),
                Signal = null
            });
            CtrlExtFun.BindData<List<SChannel>>(listInputChannel, sourceChannel, string.Empty, null, null);
            // An existing group shows its stored values, whether or not it has an algorithm on
            // one of the inputs yet.
            if (orderGroup != null)
            {
                CtrlExtFun.BindData<List<SChannel>>(cmbCanvChannel, GetChannels(canSignalTypes), "Name", "Key", orderGroup.GetCanChannel());
                // Falls back to the first speed channel when the stored one is not in the list.
                if (cmbCanvChannel.SelectedIndex == -1 && cmbCanvChannel.Items.Count > 0)
                    cmbCanvChannel.SelectedIndex = 0;
                CtrlExtFun.BindData<Dictionary<string, SpeedStatus>>(cmbRevChange, speedDic, "Key", "Value", orderGroup.CanSpeedStatus);
                CtrlExtFun.BindData<Dictionary<string, int>>(cmbOrderUpLimit, orderUpLimit, "Key", "Value", orderGroup.OrderUpLimit);
                CtrlExtFun.BindData<Dictionary<string, int>>(cmbOrderRate, orderRate, "Key", "Value", orderGroup.OrderResolution);
                // The speed values are cast to int for display, which drops any fraction.
                nbRevSpeedSpan.Value = (int)orderGroup.CanSpeedSpan;
                nbSpeedUpLimit.Value = (int)orderGroup.CanUpLimit;
                nbSpeedDownLimit.Value = (int)orderGroup.CanDownLimit;
                nbTimeSpan.Value = ExtFun.ToDouble(orderGroup.TimeSpan);
                chkRev.IsChecked = orderGroup.IsCanAnalysis;
                chkTime.IsChecked = orderGroup.IsTimeAnalysis;
                chkUseCanvValue.IsChecked = orderGroup.IsUseCanValue;
                nbCanvValue.Value = orderGroup.UseCanValue;
                AddEvents();
            }
            else
            {
                // Without a group, the handlers are attached before the defaults are set. Each
                // handler returns early on the null group, and InitOrderGroup later replays these
                // defaults.
                AddEvents();
                CtrlExtFun.BindData<List<SChannel>>(cmbCanvChannel, GetChannels(canSignalTypes), "Name", "KeyID", null);
                CtrlExtFun.BindData<Dictionary<string, SpeedStatus>>(cmbRevChange, speedDic, "Key", "Value", null);
                CtrlExtFun.BindData<Dictionary<string, int>>(cmbOrderUpLimit, orderUpLimit, "Key", "Value", null);
                CtrlExtFun.BindData<Dictionary<string, int>>(cmbOrderRate, orderRate, "Key", "Value", null);
                nbRevSpeedSpan.Value = 20;
                nbSpeedUpLimit.Value = 3000;
                nbSpeedDownLimit.Value = 100;
                nbTimeSpan.Value = 1;
                chkRev.IsChecked = true;
                chkUseCanvValue.IsChecked = false;
                nbCanvValue.Value = 2000;
            }
            // Uses the combo's selection when there is one, otherwise the group's stored status.
            SetRevPic(cmbRevChange.SelectedValue != null ? (SpeedStatus)cmbRevChange.SelectedValue : orderGroup.CanSpeedStatus);
        }

        private void DisplayInit()
        {
            // Create is enabled only when there is no group, delete and output only when there is
            // one, and rectInit shows only when there is no group.
            CtrlExtFun.SetControlEnable(orderGroup == null, btnCreate);
            CtrlExtFun.SetControlEnable(orderGroup != null, btnDelete, btnOutput);
            CtrlExtFun.SetControlVisible(orderGroup == null, rectInit);
        }

        private void SetModeControlEnable()
        {
            // The speed-direction and speed-limit controls follow IsCanAnalysis; the time span box
            // follows IsTimeAnalysis.
            bool flag = orderGroup.IsCanAnalysis;
            CtrlExtFun.SetControlEnable(flag, cmbRevChange, nbRevSpeedSpan, nbSpeedUpLimit, nbSpeedDownLimit);
            flag = orderGroup.IsTimeAnalysis;
            CtrlExtFun.SetControlEnable(flag, nbTimeSpan);
        }

        /// <summary>
        /// Wraps each signal of the given type IDs as an SChannel keyed by its serial number. With
        /// needCheck, a row is checked when the group already has an algorithm whose source is that
        /// signal.
        /// </summary>
        private List<SChannel> GetChannels(List<int> typeIDS, bool needCheck = false)
        {
            List<Signal> speedSignal = new List<Signal>();
            lookupSignal.FindSignal(typeIDS, ref speedSignal, true, false);
            List<SChannel> result = new List<SChannel>();
            foreach (var item in speedSignal)
            {
                var temp = new SChannel
                      {
                          Key = item.GetSerialNumber(),
                          Name = item.GetName(),
                          Signal = item,
                          IsChecked = needCheck && orderGroup != null && orderGroup.FindAlgBaseSourceSignal(item) != null,
                      };
                result.Add(temp);
            }
            return result;
        }

        /// <summary>
        /// Returns the first signal of type 50 whose machine, cell and channel IDs all match the
        /// speed signal's, or null when none does.
        /// </summary>
        private Signal GetPhaseSignal(Signal speedSignal)
        {
            List<Signal> signal = new List<Signal>();
            List<int> typeIDS = new List<int>() { 50 };
            lookupSignal.FindSignal(typeIDS, ref signal, true, true);
            if (signal.Count > 0)
            {
                foreach (Signal item in signal)
                {
                    if (item.GetAttri().m_MachineID != speedSignal.GetAttri().m_MachineID)
                        continue;
                    if (item.GetAttri().m_MacCellID != speedSignal.GetAttri().m_MacCellID)
                        continue;
                    if (item.GetAttri().m_MacChnID != speedSignal.GetAttri().m_MacChnID)
                        continue;
                    if (item.GetSignalType() != 50)
                        continue;
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing if a group is already held or can be found. Otherwise it creates a type-14
        /// group and replays the state of each listed control into it through the handlers, because
        /// the controls were filled while no group existed to receive the values.
        /// </summary>
        private void InitOrderGroup()
        {
            if (orderGroup != null)
                return;
            FindGroup();
            if (orderGroup != null)
                return;
            orderGroup = analysis.CreateGroup(14) as OrderGroup;
            cmbCanvChannel_SelectionChanged(cmbCanvChannel, null);
            cmbOrderRate_SelectionChanged(cmbOrderRate, null);
            cmbOrderUpLimit_SelectionChanged(cmbOrderUpLimit, null);
            cmbRevChange_SelectionChanged(cmbRevChange, null);
            if (chkRev.IsChecked == true)
                Checked(chkRev, null);
            else
                Unchecked(chkRev, null);
            if (chkTime.IsChecked == true)
                Checked(chkTime, null);
            else
                Unchecked(chkTime, null);
            // nbCanvValue is replayed too, so UseCanValue takes the value the box shows.
            ValueChanged(nbCanvValue, null);
            ValueChanged(nbTimeSpan, null);
            ValueChanged(nbRevSpeedSpan, null);
            // The up limit is replayed before the down limit, so the down-limit check compares
            // against the up limit just stored.
            ValueChanged(nbSpeedUpLimit, null);
            ValueChanged(nbSpeedDownLimit, null);
        }

        /// <summary>
        /// Takes the first OrderGroup of type 14 in the analysis. When there is none, orderGroup
        /// keeps its current value.
        /// </summary>
        private void FindGroup()
        {
            IEnumerable<Group> groups;

            groups = analysis.Groups.Where(F => F is OrderGroup && F.GroupType == 14);
            if (groups != null && groups.Count() > 0)
                orderGroup = groups.ToArray()[0] as OrderGroup;
        }

        /// <summary>
        /// Detaches the check box, combo and numeric box handlers listed below, so that BindData
        /// can reload the values.
        /// </summary>
        private void DeleteEvents()
        {
            chkRev.Checked -= new RoutedEventHandler(Checked);
            chkRev.Unchecked -= new RoutedEventHandler(Unchecked);
            chkTime.Checked -= new RoutedEventHandler(Checked);
            chkTime.Unchecked -= new RoutedEventHandler(Unchecked);
            chkUseCanvValue.Checked -= new RoutedEventHandler(chkUseCanvValue_Checked);
            chkUseCanvValue.Unchecked -= new RoutedEventHandler(chkUseCanvValue_Unchecked);
            cmbRevChange.SelectionChanged -= new SelectionChangedEventHandler(cmbRevChange_SelectionChanged);
            cmbOrderRate.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderRate_SelectionChanged);
            cmbCanvChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbCanvChannel_SelectionChanged);
            cmbOrderUpLimit.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderUpLimit_SelectionChanged);
            nbRevSpeedSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbSpeedUpLimit.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbSpeedDownLimit.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbTimeSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
        }

        /// <summary>
        /// Picks the image for the speed direction; a status outside the three cases leaves the
        /// image unchanged.
        /// </summary>
        private void SetRevPic(SpeedStatus speedStatus)
        {
            switch (speedStatus)
            {
                case SpeedStatus.UpAndDown:
                    imgRevChange.Source = FenbeVel.CtrlExtFun.GetImageSource(string.Format(imgFullPath, "UpOrDownSpeed"));
                    break;
                case SpeedStatus.Down:
                    imgRevChange.Source = FenbeVel.CtrlExtFun.GetImageSource(string.Format(imgFullPath, "DownSpeed"));
                    break;
                case SpeedStatus.Up:
                    imgRevChange.Source = FenbeVel.CtrlExtFun.GetImageSource(string.Format(imgFullPath, "UpSpeed"));
                    break;
            }
        }

        /// <summary>
        /// Validates what the controls show rather than what the group holds. Returns false when no
        /// order limit is selected.
        /// </summary>
        private bool PreValidateSetup()
        {
            if (cmbOrderUpLimit.SelectedValue == null)
                return false;
            float canUplimit = (float)nbSpeedUpLimit.Value;
            float canDownlimit = (float)nbSpeedDownLimit.Value;
            int orderUplimit = (int)cmbOrderUpLimit.SelectedValue;
            return ValidateSetup(canUplimit, canDownlimit, orderUplimit);
        }

        /// <summary>
        /// Returns true only when a group exists and no warning text results. An up limit that is
        /// not above the down limit shows text 6026. Otherwise the code from ValidateParm picks the
        /// text: 1 gives 6025, 2 gives 6024, 3 gives both joined by a full-width semicolon, and any
        /// other code gives none.
        /// </summary>
        private bool ValidateSetup(float canUplimit, float canDownlimit, float orderUplimit)
        {
            int result;
            if (orderGroup == null)
                return false;
            // The text is cleared first, so a passing check hides an earlier warning.
            txtBlockAnalysisMode.Text = string.Empty;
            if (canUplimit <= canDownlimit)
            {
                txtBlockAnalysisMode.Text = MultiLanguage.GetText(6026);
            }
            else
            {
                result = orderGroup.ValidateParm(canUplimit, orderUplimit);
                if (result == 1)
                {
                    txtBlockAnalysisMode.Text = MultiLanguage.GetText(6025);
                }
                else if (result == 2)
                {
                    txtBlockAnalysisMode.Text = MultiLanguage.GetText(6024);
                }
                else if (result == 3)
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
            // The visibility doubles as the result: collapsed means there is no warning.
            return txtBlockAnalysisMode.Visibility == Visibility.Collapsed;
        }
    }
}
