/*
 * Drives a WPF panel that sets up order groups on an analysis: the user creates, renames, switches
 * and deletes groups, ticks source channels, picks a speed channel and order settings, and edits
 * speed values. SetInterface must run first, because it builds the OrderProxy, sets it as
 * DataContext and calls BindData and DisplayInit. Control handlers write straight into
 * orderProxy.CurrentGroup. BindData therefore detaches them with DeleteEvents while it loads
 * control values and reattaches them with AddEvents. Speed and order settings pass through
 * PreValidateSetup and ValidateSetup, which report problems in txtBlockAnalysisMode, and
 * btnOutput_Click builds one OutputItem per order algorithm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// PhasePanelEx.xaml 的交互逻辑
    /// </summary>
    public partial class PhasePanelEx : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// 分析对象
        /// </summary>
        protected Analysis analysis;
        /// <summary>
        /// 查询对象
        /// </summary>
        protected ILookupSignal lookupSignal;
        /// <summary>
        /// 数据源通道类型
        /// </summary>
        private List<int> sourceSignalTypes;
        /// <summary>
        /// 转速源通道类型
        /// </summary>
        private List<int> canSignalTypes;
        /// <summary>
        /// 转速转向集合
        /// </summary>
        private Dictionary<string, SpeedStatus> speedDic;
        /// <summary>
        /// 阶比分析上限集合
        /// </summary>
        private Dictionary<string, int> orderUpLimit;
        /// <summary>
        /// 阶比分辨率集合
        /// </summary>
        private Dictionary<string, int> orderRate;

        /// <summary>
        /// Property name used as the display path for the speed-channel combo, set in the
        /// constructor and passed again to every cmbCanvChannel rebinding in BindData.
        /// </summary>
        private string showField = "Name";
        /// <summary>
        /// 通道集是否具有选中
        /// </summary>
        private bool isChecked = false;
        /// <summary>
        /// 通道集
        /// </summary>
        private List<SChannel> sourceChannel;
        /// <summary>
        /// 阶比组
        /// </summary>
        private OrderProxy orderProxy;
        /// <summary>
        /// Set by the first key press in cmbGroups. Renaming clears it, on Return or when focus
        /// leaves, after committing or reverting the typed name.
        /// </summary>
        private bool isRenaming = false;

        /// <summary>
        /// Builds the fixed lookup tables that BindData later binds to combos, localises the column
        /// headers, and keeps cmbGroups disabled until a group exists.
        /// </summary>
        public PhasePanelEx()
        {
            this.InitializeComponent();

            cmbCanvChannel.DisplayMemberPath = showField;
            // Signal types offered as analysis sources in listInputChannel. GetChannels passes
            // them to FindSignal.
            sourceSignalTypes = new List<int>() { (int)SignalType.ST_AI, (int)SignalType.ST_BridgeAI, (int)SignalType.ST_MathAi, (int)SignalType.ST_2DCurve };
            // Only this type is offered in the speed-channel combo. GetPhaseSignal later pairs the
            // chosen one with a phase signal.
            canSignalTypes = new List<int>() { (int)SignalType.ST_TacHz };
            speedDic = new Dictionary<string, SpeedStatus>();
            // Keys are localised texts, so Dictionary.Add throws if two of these texts come back
            // equal.
            speedDic.Add(ObdeVio.MultiLanguage.GetText(6111), SpeedStatus.FrontTurn);
            speedDic.Add(ObdeVio.MultiLanguage.GetText(6112), SpeedStatus.ReverseTurn);
            speedDic.Add(ObdeVio.MultiLanguage.GetText(6113), SpeedStatus.BidirectionalTurn);

            // Label-to-value table for the order upper limit. For example, selecting "32X" stores
            // 32 in OrderUpLimit.
            orderUpLimit = new Dictionary<string, int>();
            orderUpLimit.Add("8X", 8);
            orderUpLimit.Add("16X", 16);
            orderUpLimit.Add("32X", 32);
            orderUpLimit.Add("64X", 64);
            orderUpLimit.Add("128X", 128);

            // The value is the reciprocal of the label. For example, "0.25X" stores 4 and
            // "0.03125X" stores 32, so a larger OrderResolution means a finer order step.
            orderRate = new Dictionary<string, int>();
            orderRate.Add("0.03125X", 32);
            orderRate.Add("0.0625X", 16);
            orderRate.Add("0.125X", 8);
            orderRate.Add("0.25X", 4);
            orderRate.Add("0.5X", 2);
            orderRate.Add("1X", 1);
            txtOnOff.Text = ObdeVio.MultiLanguage.GetText(5022);
            txtColor.Text = ObdeVio.MultiLanguage.GetText(5023);
            txtChannelName.Text = ObdeVio.MultiLanguage.GetText(5024);
            txtValue.Text = ObdeVio.MultiLanguage.GetText(5025);
            txtSetup.Text = ObdeVio.MultiLanguage.GetText(5026);
            // Group switching stays disabled until a group is created or loaded. btnCreate_Click
            // and DisplayInit enable it.
            FenbeVel.CtrlExtFun.SetControlEnable(false, cmbGroups);
        }

        /// <summary>
        /// 获得用户控件
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            // Lets the host embed this control through the AnalysisMainForm interface.
            return this;
        }

        /// <summary>
        /// 设置接口
        /// </summary>
        /// <param name="analysis">分析对象</param>
        /// <param name="ilookupSignal"></param>
        /// <param name="_iproject"></param>
        public void SetInterface(Analysis analysis, ILookupSignal ilookupSignal, IProject _iproject)
        {
            // With either argument null, the call does nothing: no proxy is built and the controls
            // stay unbound.
            if (analysis == null || ilookupSignal == null)
            {
                return;
            }
            this.analysis = analysis;
            this.lookupSignal = ilookupSignal;
            // The proxy must exist before BindData, because GetChannels and every branch of
            // BindData read orderProxy.CurrentGroup. DisplayInit then sets button states from the
            // group that was loaded.
            orderProxy = new OrderProxy(analysis);
            this.DataContext = orderProxy;
            BindData();
            DisplayInit();
        }

        /// <summary>
        /// 创建点击
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            // orderProxy is only created by SetInterface, so clicks before that are ignored.
            if (orderProxy != null)
            {
                // CreateGroup adds the new group to Groups and it becomes current. InitOrderGroup
                // runs its setup only when no group became current, for example when CreateGroup
                // returned null.
                orderProxy.CurrentGroup = CreateGroup();
                InitOrderGroup();
                FenbeVel.CtrlExtFun.SetControlEnable(true, btnCreate, btnDelete, btnOutput, cmbGroups);
                // Leaves the output area and the empty-state placeholder hidden so the setup
                // controls for the new group are visible.
                FenbeVel.CtrlExtFun.SetControlVisible(false, rectOutput, gridOutPut, rectInit);
                FenbeVel.CtrlExtFun.SetControlVisible(true, cmbGroups);
            }
        }

        /// <summary>
        /// 结果输出
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            // Output needs at least one algorithm in the current group.
            if (orderProxy.CurrentGroup == null || orderProxy.CurrentGroup.Algorithms.Count == 0)
            {
                return;
            }
            // On failure ValidateSetup has already put the reason in txtBlockAnalysisMode, so the
            // view just stays on the setup controls.
            if (!this.PreValidateSetup())
            {
                return;
            }
            FenbeVel.CtrlExtFun.SetControlVisible(true, rectOutput, gridOutPut);
            FenbeVel.CtrlExtFun.SetControlVisible(false, rectInit);
            // Entries that are not OrderAlgorithm are skipped, so the output list can be shorter
            // than Algorithms.
            foreach (var item in orderProxy.CurrentGroup.Algorithms)
            {
                OrderAlgorithm alg = item as OrderAlgorithm;
                if (alg == null)
                {
                    continue;
                }
                OutputItem ui = new OutputItem();
                ui.DisplayInit(alg);
                // A SetUp request from any output item removes all items and hides the output
                // area, returning the user to the setup controls.
                ui.SetUp += (displayItem, elem) =>
                {
                    stkpContainer.Children.Clear();
                    FenbeVel.CtrlExtFun.SetControlVisible(false, rectInit, rectOutput, gridOutPut);
                };
                stkpContainer.Children.Add(ui);
            }
        }

        /// <summary>
        /// 删除阶比组
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Unticks every row, the All row included, before the group and its algorithms go
            // away.
            for (int i = 0; i < sourceChannel.Count; i++)
            {
                sourceChannel[i].IsChecked = false;
            }
            if (orderProxy.CurrentGroup != null)
            {
                // Algorithms are removed from the group first, then the group is removed from the
                // analysis and from the proxy's list.
                orderProxy.CurrentGroup.DeleteOrderAlgorithm();
                analysis.DelGroup(orderProxy.CurrentGroup);
                orderProxy.Groups.Remove(orderProxy.CurrentGroup);
                if (orderProxy.Groups.Count > 0)
                {
                    // Groups is notified before the first remaining group is made current and
                    // selected, so the combo already holds the updated list when its selection is
                    // set.
                    orderProxy.OnPropertyChanged("Groups");
                    orderProxy.CurrentGroup = orderProxy.Groups[0];
                    cmbGroups.DataContext = orderProxy;
                    cmbGroups.SelectedItem = orderProxy.Groups[0];
                }
                else
                {
                    // With no groups left, CurrentGroup is cleared, so later handlers that check
                    // CurrentGroup return early.
                    orderProxy.CurrentGroup = null;
                    orderProxy.OnPropertyChanged("Groups");
                }
            }
            // Clearing ItemsSource before rebinding makes the list take up the same sourceChannel
            // instance again, now with every row unticked.
            listInputChannel.ItemsSource = null;
            FenbeVel.CtrlExtFun.BindData(listInputChannel, sourceChannel, string.Empty, null, null);
            FenbeVel.CtrlExtFun.SetControlEnable(true, btnCreate);
            // The last group is gone, so the panel returns to its initial state with only Create
            // usable.
            if (orderProxy.Groups.Count == 0)
            {
                FenbeVel.CtrlExtFun.SetControlEnable(false, btnDelete, btnOutput, cmbGroups);
                FenbeVel.CtrlExtFun.SetControlVisible(false, rectOutput, gridOutPut, cmbGroups);
                FenbeVel.CtrlExtFun.SetControlVisible(true, rectInit);
            }
        }

        /// <summary>
        /// 分析方式选中
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void Checked(object sender, RoutedEventArgs e)
        {
            // chkRev and chkTime share this handler. chkRev is told apart by name, and any other
            // checkbox is treated as time analysis. BindData and InitOrderGroup call it directly
            // with null event args.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null || orderProxy.CurrentGroup == null)
            {
                return;
            }
            if (checkBox.Name == chkRev.Name)
            {
                orderProxy.CurrentGroup.IsCanAnalysis = true;
            }
            else
            {
                orderProxy.CurrentGroup.IsTimeAnalysis = true;
            }
            // Enablement is refreshed before validation, and the result of validation only sets
            // the message text.
            this.SetModeControlEnable();
            this.PreValidateSetup();
        }

        /// <summary>
        /// 分析方式取消选中
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirror of Checked: it clears the flag chosen by the checkbox name, then refreshes
            // enablement and the message.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null || orderProxy.CurrentGroup == null)
            {
                return;
            }
            if (checkBox.Name == chkRev.Name)
            {
                orderProxy.CurrentGroup.IsCanAnalysis = false;
            }
            else
            {
                orderProxy.CurrentGroup.IsTimeAnalysis = false;
            }
            this.SetModeControlEnable();
            this.PreValidateSetup();
        }

        /// <summary>
        /// 通道选择复选框事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // sourceChannel[0] is the All row that BindData inserts, with an empty Key and a null
            // Signal. Every other row carries a real signal.
            SChannel sc = (sender as CheckBox).DataContext as SChannel;
            if (sc == null || orderProxy.CurrentGroup == null)
            {
                return;
            }
            // Re-resolves the rennelia and phase signals for the current group before the selection
            // changes. The side effect is wanted; the call passes null sender and args.
            cmbCanvChannel_SelectionChanged(null, null);//重新计算，确认是否存在相位信号
            if (sc.Signal == null)
            {
                //表明为点击【All】所在的行
                for (int i = 1; i < sourceChannel.Count; i++)
                {
                    // SetSelectSignal is called only for rows whose membership in the group
                    // differs from the All row's new state, so each such row is switched once and
                    // rows already in that state are untouched.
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
            // The All row is ticked only when every keyed row is ticked. For example, with three
            // channels the list holds four rows, so three ticked keyed rows equal Count - 1 and
            // All is ticked.
            sourceChannel[0].IsChecked = sourceChannel.Count(item => item.IsChecked && !string.IsNullOrEmpty(item.Key)) == sourceChannel.Count - 1;
            // Validation only runs once the group has algorithms. Before that a tick just changes
            // the selection.
            if (orderProxy.CurrentGroup.Algorithms.Count > 0)
            {
                this.PreValidateSetup();
            }
        }

        /// <summary>
        /// 转速转向改变
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbRevChange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            orderProxy.CurrentGroup.CanSpeedStatus = SpeedStatus.BidirectionalTurn;
        }

        /// <summary>
        /// 阶比分析上限
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbOrderUpLimit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null while the combo has no selection, for example during
            // rebinding, and then nothing is written.
            if (cmbOrderUpLimit.SelectedValue != null)
            {
                if (orderProxy.CurrentGroup != null)
                {
                    this.PreValidateSetup();//合法验证
                    // The cast holds because the combo's values come from orderUpLimit, whose
                    // values are ints.
                    orderProxy.CurrentGroup.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;
                }
            }
        }

        /// <summary>
        /// 阶比分析分辨率
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbOrderRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same pattern as the upper limit: the int comes from the orderRate table and is
            // stored as the group's resolution.
            if (cmbOrderRate.SelectedValue != null)
            {
                if (orderProxy.CurrentGroup != null)
                {
                    orderProxy.CurrentGroup.OrderResolution = (int)cmbOrderRate.SelectedValue;
                }
            }
        }

        /// <summary>
        /// 转速通道切换
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbCanvChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selected speed channel, the group's speed and phase signals are left as they
            // are.
            SChannel sChannel = cmbCanvChannel.SelectedItem as SChannel;
            if (sChannel != null && orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.SetRenneliaChannel(sChannel.Signal);
                // GetPhaseSignal returns null when no matching phase channel exists, and that null
                // is stored.
                orderProxy.CurrentGroup.SetPhaseSignal(GetPhaseSignal(sChannel.Signal));
            }
        }

        /// <summary>
        /// 调整布局列宽
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void stkpContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The setup column is 67 pixels wide when the stacked output items are taller than the
            // scroll viewer and 50 otherwise.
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
        /// 转速通道选择
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void chkUseCanvValue_Unchecked(object sender, RoutedEventArgs e)
        {
            // Returning to a real speed channel re-reads the combo's selection so the group
            // regains the speed and phase signals that chkUseCanvValue_Checked cleared.
            if (orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.IsUseCanValue = false;
                SChannel sChannel = cmbCanvChannel.SelectedItem as SChannel;
                if (sChannel != null)
                {
                    orderProxy.CurrentGroup.SetRenneliaChannel(sChannel.Signal);
                    orderProxy.CurrentGroup.SetPhaseSignal(GetPhaseSignal(sChannel.Signal));
                }
                this.PreValidateSetup();
            }
            // Called even without a group; SetModeControlEnable then returns at once.
            this.SetModeControlEnable();
        }

        /// <summary>
        /// 手动设置转速
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void chkUseCanvValue_Checked(object sender, RoutedEventArgs e)
        {
            if (orderProxy.CurrentGroup != null)
            {
                orderProxy.CurrentGroup.IsUseCanValue = true;
                // With a manual speed value, the group drops both its rennelia and phase signals.
                // Unchecking restores them from the combo's current selection.
                orderProxy.CurrentGroup.SetPhaseSignal(null);
                orderProxy.CurrentGroup.SetRenneliaChannel(null);
                this.PreValidateSetup();
            }
            this.SetModeControlEnable();
        }

        /// <summary>
        /// 阶比组切换
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// 阶比组重命名
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbGroups_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the combo commits a pending rename, so a name typed without pressing Return
            // is still applied.
            if (isRenaming)
            {
                this.Renaming();
            }
        }

        /// <summary>
        /// 阶比组重命名
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void cmbGroups_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The first key only marks a rename in progress and is not handled, so it still edits
            // the combo text. Return commits, and other keys while renaming just keep editing.
            if (isRenaming && e.Key == Key.Return)
            {
                //执行重命名
                this.Renaming();
            }
            else if (!isRenaming)
            {
                //标记为正在重命名
                isRenaming = true;
            }
        }



        /// <summary>
        /// 阶比组重命名相关
        /// </summary>
        private void Renaming()
        {
            // An empty name is refused: the combo text is restored from GroupName and the group
            // keeps its name. Either way the rename ends.
            if (isRenaming && orderProxy.CurrentGroup != null)
            {
                if (!string.IsNullOrEmpty(this.cmbGroups.Text))
                {
                    orderProxy.CurrentGroup.Name = this.cmbGroups.Text;
                }
                else
                {
                    this.cmbGroups.Text = orderProxy.CurrentGroup.GroupName;
                }
                isRenaming = false;
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            // Must stay in step with DeleteEvents. C# events allow the same handler twice, so
            // calling AddEvents again without DeleteEvents would fire each handler twice. BindData
            // always removes handlers first.
            btnCreate.Click += new RoutedEventHandler(btnCreate_Click);
            btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
            btnOutput.Click += new RoutedEventHandler(btnOutput_Click);
            cmbCanvChannel.SelectionChanged += new SelectionChangedEventHandler(cmbCanvChannel_SelectionChanged);
            cmbOrderRate.SelectionChanged += new SelectionChangedEventHandler(cmbOrderRate_SelectionChanged);
            cmbOrderUpLimit.SelectionChanged += new SelectionChangedEventHandler(cmbOrderUpLimit_SelectionChanged);
            chkRev.Checked += new RoutedEventHandler(Checked);
            chkRev.Unchecked += new RoutedEventHandler(Unchecked);
            chkTime.Checked += new RoutedEventHandler(Checked);
            chkTime.Unchecked += new RoutedEventHandler(Unchecked);
            chkUseCanvValue.Checked += new RoutedEventHandler(chkUseCanvValue_Checked);
            chkUseCanvValue.Unchecked += new RoutedEventHandler(chkUseCanvValue_Unchecked);
            nbTimeSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbRevSpeedSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbWorkSpeedValue.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbSpeedSpan.ValueChanged += new RoutedEventHandler(ValueChanged);
            nbStopSpeed.ValueChanged += new RoutedEventHandler(ValueChanged);
        }

        /// <summary>
        /// 数字变动
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件对象</param>
        private void ValueChanged(object sender, RoutedEventArgs e)
        {
            // Shared by all numeric boxes. It ignores other senders and does nothing until a group
            // exists.
            FenbeVel.NumericBox numericBox = sender as FenbeVel.NumericBox;
            if (numericBox == null || orderProxy.CurrentGroup == null)
            {
                return;
            }
            TextChange(numericBox);
        }

        private void TextChange(FenbeVel.NumericBox textBox)
        {
            // Non-numeric or empty input yields 0. Integer fields keep the whole part of the
            // number. A 0 skips validation but is still written to the group below.
            double number = 0;
            // For example, a box value of 12.7 gives number 12.7 and value 12. nbTimeSpan stores
            // 12.7 as a float, while the other fields store 12.
            double.TryParse(textBox.Value.ToString(), out number);
            int value = (int)number;
            if (value != 0)
            {
                // Each speed field is checked with its new value in place of the group's current
                // one. If the check fails the method returns early, so the group keeps its old
                // value even though the box shows the new one.
                if (textBox.Name == nbWorkSpeedValue.Name)
                {
                    if (!ValidateSetup(value, orderProxy.CurrentGroup.SpeedFluctuant, orderProxy.CurrentGroup.SpeedLow, orderProxy.CurrentGroup.OrderUpLimit))
                    {
                        return;
                    }
                }
                else if (textBox.Name == nbSpeedSpan.Name)
                {
                    // For example, with SpeedNormal 1000, entering a span of 1200 fails the rule
                    // that the working speed must exceed the span (with a real speed channel in
                    // use), so SpeedFluctuant is not changed.
                    if (!ValidateSetup(orderProxy.CurrentGroup.SpeedNormal, value, orderProxy.CurrentGroup.SpeedLow, orderProxy.CurrentGroup.OrderUpLimit))
                    {
                        return;
                    }
                }
                else if (textBox.Name == nbStopSpeed.Name)
                {
                    ValidateSetup(orderProxy.CurrentGroup.SpeedNormal, orderProxy.CurrentGroup.SpeedFluctuant, value, orderProxy.CurrentGroup.OrderUpLimit);
                }
            }
            // The target property is chosen by the control's name string, so renaming a control in
            // XAML means updating these cases.
            switch (textBox.Name)
            {
                case "nbRevSpeedSpan":
                    orderProxy.CurrentGroup.CanSpeedSpan = value;
                    break;
                case "nbTimeSpan":
                    orderProxy.CurrentGroup.TimeSpan = (float)number;
                    break;
                case "nbCanvValue":
                    orderProxy.CurrentGroup.UseCanValue = value;
                    break;
                case "nbWorkSpeedValue":
                    orderProxy.CurrentGroup.SpeedNormal = value;
                    break;
                case "nbSpeedSpan":
                    orderProxy.CurrentGroup.SpeedFluctuant = value;
                    break;
                case "nbStopSpeed":
                    orderProxy.CurrentGroup.SpeedLow = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void BindData()
        {
            //切换绑定数据对象之前, 为避免触发赋值事件, 所以要删除掉控件组的事件.
            DeleteEvents();
            //获得可用通道集
            sourceChannel = GetChannels(sourceSignalTypes, true);
            // The All row's tick is computed before the insert, from the real channels only. With
            // no channels at all, 0 == 0, so All starts ticked.
            sourceChannel.Insert(0, new SChannel()
            {
                Key = string.Empty,
                Name = ObdeVio.MultiLanguage.GetText(526),
                Signal = null,
                IsChecked = sourceChannel.Count(item => item.IsChecked) == sourceChannel.Count
            });
            // The message stays hidden until a validation run writes text into it.
            this.txtBlockAnalysisMode.Visibility = Visibility.Collapsed;
            FenbeVel.CtrlExtFun.BindData(listInputChannel, sourceChannel, string.Empty);
            if (orderProxy.CurrentGroup != null)
            {
                #region 数据存在时布置显示
                // Selects the group's stored speed channel by Key, and falls back to the first
                // entry when nothing matched.
                FenbeVel.CtrlExtFun.BindData(cmbCanvChannel, GetChannels(canSignalTypes), showField, "Key", orderProxy.CurrentGroup.GetCanChannel());
                if ((cmbCanvChannel.SelectedIndex == -1) && (cmbCanvChannel.Items.Count > 0)) 
                {
                    cmbCanvChannel.SelectedIndex = 0;
                }
                // After binding, whatever value the combo holds is written back to the group,
                // keeping group and combo in step.
                FenbeVel.CtrlExtFun.BindData(cmbOrderUpLimit, orderUpLimit, "Key", "Value", orderProxy.CurrentGroup.OrderUpLimit);
                if (cmbOrderUpLimit.SelectedValue != null)
                {
                    orderProxy.CurrentGroup.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;
                }
                FenbeVel.CtrlExtFun.BindData(cmbOrderRate, orderRate, "Key", "Value", orderProxy.CurrentGroup.OrderResolution);
                if (cmbOrderRate.SelectedValue != null)
                {
                    orderProxy.CurrentGroup.OrderResolution = (int)cmbOrderRate.SelectedValue;
                }
                // These assignments happen while handlers are detached, so loading values does not
                // write them back or trigger validation.
                nbRevSpeedSpan.Value = orderProxy.CurrentGroup.CanSpeedSpan;
                nbTimeSpan.Value = ObdeVio.ExtFun.ToDouble(orderProxy.CurrentGroup.TimeSpan);
                chkRev.IsChecked = orderProxy.CurrentGroup.IsCanAnalysis;
                chkTime.IsChecked = orderProxy.CurrentGroup.IsTimeAnalysis;
                chkUseCanvValue.IsChecked = orderProxy.CurrentGroup.IsUseCanValue;
                nbWorkSpeedValue.Value = orderProxy.CurrentGroup.SpeedNormal;
                nbSpeedSpan.Value = orderProxy.CurrentGroup.SpeedFluctuant;
                nbStopSpeed.Value = orderProxy.CurrentGroup.SpeedLow;
                #endregion

                // Handlers are reattached only after all values are loaded, then Checked or
                // Unchecked is replayed for both modes to apply enablement and validation once.
                AddEvents();
                #region 分析方式布置显示
                //布置显示分析方式
                if (chkTime.IsChecked ?? false)
                {
                    Checked(chkTime, null);
                }
                else
                {
                    Unchecked(chkTime, null);
                }
                if (chkRev.IsChecked ?? false)
                {
                    Checked(chkRev, null);
                }
                else
                {
                    Unchecked(chkRev, null);
                }
                #endregion
            }
            else
            {
                #region 重置默认显示
                // In the default branch handlers are attached before the defaults are assigned.
                // The handlers still do nothing because they return early while CurrentGroup is
                // null.
                AddEvents();
                // A fresh OrderAlgorithmParam supplies the default values shown when no group
                // exists.
                OrderAlgorithmParam param = new OrderAlgorithmParam();
                //初始化一个默认的阶比组
                FenbeVel.CtrlExtFun.BindData(cmbCanvChannel, GetChannels(canSignalTypes), showField, "KeyID", null);
                FenbeVel.CtrlExtFun.BindData(cmbOrderUpLimit, orderUpLimit, "Key", "Value", null);
                FenbeVel.CtrlExtFun.BindData(cmbOrderRate, orderRate, "Key", "Value", null);
                nbRevSpeedSpan.Value = param.CanSpeedSpan;
                nbTimeSpan.Value = param.TimeSpan;
                chkRev.IsChecked = param.IsCanAnalysis;
                chkUseCanvValue.IsChecked = param.IsUseVirtualRenneliaValue;
                nbWorkSpeedValue.Value = param.SpeedNormal;
                nbSpeedSpan.Value = param.SpeedFluctuant;
                nbStopSpeed.Value = param.SpeedLow;
                if(orderProxy != null && orderProxy.CurrentGroup!= null)
                {
                    OrderGroup g= orderProxy.CurrentGroup;
                    g.IsCanAnalysis = (bool)chkRev.IsChecked;
                    g.TimeSpan = (float)nbTimeSpan.Value;
                    g.OrderResolution = (int)cmbOrderRate.SelectedValue;
                    g.OrderResolution = (int)cmbOrderRate.SelectedValue;
                    g.OrderUpLimit = (int)cmbOrderUpLimit.SelectedValue;
                    g.CanDownLimit = (int)nbStopSpeed.Value;
                    g.CanUpLimit = (int)nbSpeedSpan.Value;
                    g.CanSpeedSpan = (int)nbRevSpeedSpan.Value;
                    g.SpeedNormal = (int)nbWorkSpeedValue.Value;
                    g.SpeedFluctuant = (int)nbSpeedSpan.Value;
                    g.SpeedLow = (int)nbStopSpeed.Value;
                }
                #endregion
            }
            this.SetRevPic(SpeedStatus.BidirectionalTurn);
        }

        /// <summary>
        /// 起始显示初始化
        /// </summary>
        private void DisplayInit()
        {
            // The placeholder shows only when there is no group. Create is always enabled, and
            // Delete, Output and the group combo follow whether a group exists.
            FenbeVel.CtrlExtFun.SetControlVisible(orderProxy.CurrentGroup == null, rectInit);
            FenbeVel.CtrlExtFun.SetControlEnable(true, btnCreate);
            FenbeVel.CtrlExtFun.SetControlEnable(orderProxy.CurrentGroup != null, btnDelete, btnOutput, cmbGroups);
        }

        /// <summary>
        /// 设定分析方法切换UI显示
        /// </summary>
        private void SetModeControlEnable()
        {
            // Without a group there is nothing to reflect, and the controls keep their current
            // enabled state.
            if (orderProxy == null || orderProxy.CurrentGroup == null)
            {
                return;
            }
            bool revEnabled = false;
            // The speed-span field is enabled only while a real rennelia channel is used and speed
            // analysis is ticked. The speed range fields follow only the manual-speed flag.
            if (!orderProxy.CurrentGroup.IsUseCanValue)
            {
                if ((bool)chkRev.IsChecked)
                {
                    revEnabled = true;
                }
            }
            FenbeVel.CtrlExtFun.SetControlEnable(revEnabled, nbRevSpeedSpan);
            FenbeVel.CtrlExtFun.SetControlEnable(!orderProxy.CurrentGroup.IsUseCanValue, nbStopSpeed, nbSpeedSpan);
        }

        /// <summary>
        /// 获取满足指定条件的源通道集
        /// </summary>
        /// <param name="typeIDS">通道类型集合</param>
        /// <param name="needCheck">是否需要检查创建的算法是否选中该通道</param>
        /// <returns>算法源通道集</returns>
        private List<SChannel> GetChannels(List<int> typeIDS, bool needCheck = false)
        {
            // With needCheck, a row is ticked when the current group already has an algorithm
            // built on that signal. Without it, every row starts unticked.
            List<Signal> list = new List<Signal>();
            this.lookupSignal.FindSignal(typeIDS, ref list, true, false);
            List<SChannel> nl = new List<SChannel>();
            //表明是否整个容器处于选中状态
            isChecked = false;
            foreach (var item in list)
            {
                SChannel schannel = new SChannel()
                {
                    Key = item.GetSerialNumber(),
                    Name = item.GetName(),
                    Signal = item,
                    IsChecked = needCheck ? (!(this.orderProxy.CurrentGroup == null || orderProxy.CurrentGroup.FindAlgBaseSourceSignal(item) == null)) : false
                };
                if (schannel.IsChecked)
                {
                    isChecked = schannel.IsChecked;
                }
                nl.Add(schannel);
            }
            return nl;
        }

        /// <summary>
        /// 通过转速信号查询相位通道
        /// </summary>
        /// <param name="speedSignal"></param>
        /// <returns></returns>
        private Signal GetPhaseSignal(Signal speedSignal)
        {
            // speedSignal must be non-null. Callers pass the Signal of a speed-combo item, and
            // those items are built by GetChannels from real signals.
            List<Signal> list = new List<Signal>();
            List<int> signelList = new List<int>() { (int)SignalType.ST_Phase };
            // Phase channels are matched to the rennelia signal by machine, cell and channel ID. The
            // first match wins, and null is returned when none exists.
            this.lookupSignal.FindSignal(signelList, ref list, true, true);
            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    if (item.GetSignalType() == (int)SignalType.ST_Phase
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
        /// 初始化阶比组
        /// </summary>
        private void InitOrderGroup()
        {
            // Runs only when no group is current: it creates one and replays each handler so the
            // new group takes the values the controls already show.
            if (orderProxy.CurrentGroup == null)
            {
                orderProxy.CurrentGroup = CreateGroup();
                cmbCanvChannel_SelectionChanged(cmbCanvChannel, null);
                cmbOrderRate_SelectionChanged(cmbOrderRate, null);
                cmbOrderUpLimit_SelectionChanged(cmbOrderUpLimit, null);
                cmbRevChange_SelectionChanged(null, null);
                if (chkRev.IsChecked ?? false)
                {
                    Checked(chkRev, null);
                }
                else
                {
                    Unchecked(chkRev, null);
                }
                if (chkTime.IsChecked ?? false)
                {
                    Checked(chkTime, null);
                }
                else
                {
                    Unchecked(chkTime, null);
                }
                ValueChanged(nbTimeSpan, null);
                ValueChanged(nbRevSpeedSpan, null);
                ValueChanged(nbSpeedSpan, null);
                ValueChanged(nbStopSpeed, null);
            }
        }

        /// <summary>
        /// 创建阶比组
        /// </summary>
        private OrderGroup CreateGroup()
        {
            // Returns null when no analysis is set. Callers then store that null as the current
            // group.
            OrderGroup og = null;
            if (analysis != null)
            {
                og = analysis.CreateGroup(OrderDefine.OrderType) as OrderGroup;
                og.IsHzOrder = true;
                // The new serial is one above the highest existing one, not the count. For
                // example, groups with serials 1 and 3 give 4, and the group is named
                // GetGroupAlgName() followed by 4.
                int maxSerialID = orderProxy.Groups.Count > 0 ? orderProxy.Groups.Max(G => G.SerialID) : 0;
                og.SerialID = maxSerialID + 1;
                og.Name = string.Format("{0}{1}", og.GetGroupAlgName(), og.SerialID);
                orderProxy.Groups.Add(og);
                orderProxy.OnPropertyChanged("Groups");
            }
            return og;
        }

        /// <summary>
        /// 视图改动事件(删除控件组)
        /// </summary>
        private void DeleteEvents()
        {
            // Removing a newly constructed delegate works because delegates with the same target
            // and method compare equal. Removing one that was never added does nothing, so
            // BindData can call this before any AddEvents.
            btnCreate.Click -= new RoutedEventHandler(btnCreate_Click);
            btnDelete.Click -= new RoutedEventHandler(btnDelete_Click);
            btnOutput.Click -= new RoutedEventHandler(btnOutput_Click);
            cmbCanvChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbCanvChannel_SelectionChanged);
            cmbOrderRate.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderRate_SelectionChanged);
            cmbOrderUpLimit.SelectionChanged -= new SelectionChangedEventHandler(cmbOrderUpLimit_SelectionChanged);
            chkRev.Checked -= new RoutedEventHandler(Checked);
            chkRev.Unchecked -= new RoutedEventHandler(Unchecked);
            chkTime.Checked -= new RoutedEventHandler(Checked);
            chkTime.Unchecked -= new RoutedEventHandler(Unchecked);
            chkUseCanvValue.Checked -= new RoutedEventHandler(chkUseCanvValue_Checked);
            chkUseCanvValue.Unchecked -= new RoutedEventHandler(chkUseCanvValue_Unchecked);
            nbTimeSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbRevSpeedSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbWorkSpeedValue.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbSpeedSpan.ValueChanged -= new RoutedEventHandler(ValueChanged);
            nbStopSpeed.ValueChanged -= new RoutedEventHandler(ValueChanged);
        }

        /// <summary>
        /// 设置转向标志图片
        /// </summary>
        /// <param name="speedStatus"></param>
        private void SetRevPic(SpeedStatus speedStatus)
        {
        }

        /// <summary>
        /// 数据合法性准验证
        /// </summary>
        /// <returns></returns>
        private bool PreValidateSetup()
        {
            // With no upper limit selected, validation fails silently and the message is left as
            // it was.
            if (this.cmbOrderUpLimit.SelectedValue == null)
            {
                return false;
            }
            // Reads the speed values from the numeric boxes, not from the group, so it checks what
            // the user currently sees.
            return ValidateSetup((float)nbWorkSpeedValue.Value, (float)nbSpeedSpan.Value, (float)nbStopSpeed.Value, this.orderProxy.CurrentGroup.OrderUpLimit);
        }

        /// <summary>
        /// 数据合法性往验证
        /// </summary>
        /// <returns></returns>
        private bool ValidateSetup(float workSpeed, float rangleSpeed, float stopSpeed, float orderUplimit)
        {
            // Rules when a real speed channel is used: the working speed must exceed the span, and
            // working minus span must be positive. For example, 3000 and 500 pass, while 500 and
            // 500 fail with text 6115.
            if (this.orderProxy.CurrentGroup == null)
            {
                return false;
            }
            // The message is cleared first, so only the current run's problem is shown.
            this.txtBlockAnalysisMode.Text = string.Empty;
            float tempStopSpeed = workSpeed - rangleSpeed;
            if (!this.orderProxy.CurrentGroup.IsUseCanValue && (workSpeed <= rangleSpeed))
            {
                this.txtBlockAnalysisMode.Text = ObdeVio.MultiLanguage.GetText(6115);
                this.txtBlockAnalysisMode.Visibility = Visibility.Visible;
                return false;
            }
            if (!this.orderProxy.CurrentGroup.IsUseCanValue && (tempStopSpeed <= 0))
            {
                this.txtBlockAnalysisMode.Text = ObdeVio.MultiLanguage.GetText(6116);
                this.txtBlockAnalysisMode.Visibility = Visibility.Visible;
                return false;
            }
            // ValidateParm receives the highest speed, working plus span (3000 + 500 = 3500 in the
            // example above), and the order upper limit. Flags 1 and 2 each show one message, and
            // 3 shows both.
            int invalidFlag = this.orderProxy.CurrentGroup.ValidateParm(workSpeed + rangleSpeed, orderUplimit);
            if (invalidFlag == 1)
            {
                this.txtBlockAnalysisMode.Text = ObdeVio.MultiLanguage.GetText(6025);
            }
            else if (invalidFlag == 2)
            {
                this.txtBlockAnalysisMode.Text = ObdeVio.MultiLanguage.GetText(6024);
            }
            else if (invalidFlag == 3)
            {
                this.txtBlockAnalysisMode.Text = ObdeVio.MultiLanguage.GetText(6024) + "；" + ObdeVio.MultiLanguage.GetText(6025);
            }
            // A nonzero flag only shows a message. The method still returns true, so output is not
            // blocked by these conditions.
            this.txtBlockAnalysisMode.Visibility = string.IsNullOrEmpty(this.txtBlockAnalysisMode.Text) ? Visibility.Collapsed : Visibility.Visible;
            return true;
        }
    }
}
