/*
 * Lets the user set a two-dimensional chart's display parameters and pushes each change to the
 * chart supplied through SetChat. Queries made here go through one reusable QueryCommand:
 * ExtFun.QueryCmd fills its m_wParam, which is read at once before the next query overwrites it.
 * SetChat, ResetParam and the Loaded event all lead into ReloadParam. ReloadParam detaches
 * handlers, refreshes every control from the chart, and rebuilds or hides the order selector
 * depending on the chart's signal types. It then reattaches the handlers, so its own control
 * updates do not fire them. Most handlers forward to the shared ParamControlUtil; the transfer
 * type, order and title handlers send commands or write the chart directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;
using Algorithm;
using FenbeVel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 二维图表参数设置界面
    /// </summary>
    [ComVisible(false)]
    public partial class TwoDView : UserControl, IParamControl
    {
        /// <summary>
        /// Key under which SetValue adds or removes the "Overall" entry of the order list; AddOrder
        /// sets it to the order limit times the cycle count, e.g. 10 × 4 = 40.
        /// </summary>
        private int lastKey;
        /// <summary>
        /// The chart being edited; null until SetChat runs, and ReloadParam does nothing while it
        /// is null.
        /// </summary>
        private Chat chat;
        /// <summary>
        /// Created on the first SetChat and reused for later charts, so handlers attached in
        /// AddEvents are removed in DeleteEvents against the same instance. It is also handed to
        /// commonSetup.
        /// </summary>
        private ParamControlUtil pcUtil;
        /// <summary>
        /// Key-to-label list bound to m_Order; rebuilt by AddOrder and edited in place by SetValue.
        /// </summary>
        private Dictionary<int, string> dict;
        /// <summary>
        /// Shared by all queries; each ExtFun.QueryCmd call overwrites m_wParam, so every result
        /// must be read right after its own query.
        /// </summary>
        private QueryCommand qCmd;
        /// <summary>
        /// Settings file read in ReloadParam to decide whether the editable title is shown.
        /// </summary>
        private ObdeVio.CommonIniFile m_IniFile;

        #region /***构造***/

        // 初始化构造函数
        public TwoDView()
        {
            // Gives SetValue a dictionary for its ContainsKey calls even before AddOrder has built
            // one.
            dict = new Dictionary<int, string>();
            qCmd = new QueryCommand((int)EnumQueryCmdType.enumGetChatIndex);
            m_IniFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            InitializeComponent();
            // The combos are filled here, before ReloadParam selects entries in them.
            ParamControlUtil.InitDBMeterage(cmbDBRefMeterage);
            ParamControlUtil.InitXAxisType(cmb_XType);
            ParamControlUtil.InitYAxisType(cmb_YType);

            commonSetup.ckbox_Sync.Uid = "85C950BE-936A-436B-A267-351613C422ED";

            // ReloadParam returns at once on Loaded until SetChat has supplied a chart.
            this.Loaded += new RoutedEventHandler(TwoDView_Loaded);            
        }

        void TwoDView_Loaded(object sender, RoutedEventArgs e)
        {
            ReloadParam();
        }

        #endregion
                    
        #region /*** 公共方法 ***/

        #region IParamControl
        /// <summary>
        /// 增加子控件
        /// </summary>
        /// <param name="control"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddChildControl(UserControl control)
        {
            // A null control is ignored; otherwise its Tag becomes the tab header.
            if (control != null)
            {
                TabItem item = new TabItem();
                item.Header = control.Tag;
                item.Content = control;

                // Because of "as", a resource that is not a Style leaves Style null and the tab
                // keeps its default look.
                item.Style = Application.Current.Resources["DHTabItemViewStyle"] as Style;

                tabControl.Items.Add(item);
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeControl()
        {
            // Only detaches handlers; DeleteEvents returns at once if SetChat was never called.
            DeleteEvents();
        }

        /// <summary>
        /// 获取参数设置面板控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// 获取显示界面联动控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetParam()
        {
            ReloadParam();
        }

        /// <summary>
        /// 设置显示界面
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="control"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;

            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            // Points the shared helper at the new chart before ReloadParam reads through it.
            pcUtil.SetChat(chat);
            commonSetup.ParamCtrlUtil = pcUtil;
            commonCurStat.SetChat(chat);
            ReloadParam();
        }

        /// <summary>
        /// 设置联动属性
        /// </summary>
        /// <param name="bSync"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }
        #endregion

        #endregion

        #region /*** 私有方法 ***/

        /// <summary>
        /// 重新载入
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }

            // Handlers stay detached for the whole reload and are reattached by AddEvents at the
            // end, so the values set below do not fire them and a repeated reload never attaches a
            // handler twice.
            DeleteEvents();
            MiddleData.m_bSupportAverageValidate = true;
            commonCurStat.SetCbkValidateVisibility();
            commonSetup.ReloadParam();
            commonCurStat.SetCurStatTypes();
            commonCurStat.SetSinaDVisibility();
            this.commonCurStat.SetRefSpecPanelVisibility();
            commonCurStat.SetRefLinePanelVisibility();
            commonCurStat.CheckShowThreshold();
            commonCurStat.CheckCycleVisibility();

            #region /*** 设置X轴类型***/
            // pcUtil copies the chart's current axis, dot-length and dB settings into these
            // controls.
            pcUtil.SetXAxisType(cmb_XType);
            pcUtil.SetYAxisType(cmb_YType);
            pcUtil.SetXDotLen(nr_XDotLen);
            pcUtil.SetYDotLen(nr_YDotLen);
            pcUtil.SetdB(nbdB);
            pcUtil.SetDBRefMeterage(cmbDBRefMeterage);
            pcUtil.SetDBEnable(cmbDBRefMeterage, nbdB);
            pcUtil.SetDbVisibility(cmb_YType.SelectedIndex, dbGrid, tbDbTitle); // 根据Y类型设置显示设置
            #endregion

            pcUtil.SetGuideline(cb_Guideline);
            // Runs after SetDbVisibility; when the damage-frequency query succeeds it sets the Y
            // type visibility and overrides the dB panel visibility set above.
            SetYTYpeVisible();

            ExtFun.QueryCmd(chat, qCmd, (int)EnumQueryCmdType.enumGetTranType);
            // Set while handlers are detached, so TransferTypeChange does not send the value back
            // to the chart.
            cmbxTransferType.SelectedIndex = (int)qCmd.m_wParam;

            ExtFun.QueryCmd(chat, qCmd, (int)EnumQueryCmdType.enumGetSignalTypes);
            // A null signalTypes is treated as no order signal, as in GetSelectSignal.
            List<SignalInfo> signalTypes = qCmd.m_wParam as List<SignalInfo>;

            #region /*** 阶次分析 ***/
            // Both stay zero unless an order signal type is present.
            int uplimit = 0;
            int cycleCount = 0;

            if (signalTypes != null && signalTypes.FindIndex(F => F.SignalType == (int)EnumSpectrumType.GL_ORDERSPECTRUM
                || F.SignalType == (int)EnumSpectrumType.GL_FREQUENCY_DOMAIN_ORDER) >= 0)
            {
                // -1 is kept if the matching query fails, because BindData calls the setter only
                // when ExtFun.QueryCmd returns true.
                uplimit = -1;
                cycleCount = -1;
                BindData((int)EnumQueryCmdType.enumGetOrderUpLimit, delegate(object o) { uplimit = (int)o; });
                BindData((int)EnumQueryCmdType.enumGetOrderCycleCount, delegate(object o) { cycleCount = (int)o; });
                // AddOrder re-queries the signal types through GetSelectSignal and builds the
                // order list from these two values.
                AddOrder(uplimit, cycleCount, signalTypes);
            }
            else
            {
                // Called for its effect on the transfer type controls; its return value is not
                // needed here.
                GetSelectSignal();
                HiddenOrder();
            }
            #endregion

            // A nonzero value of this setting shows the editable title, filled from the chart's
            // current title.
            bool showTitle = m_IniFile.ReadInt("SystemParameter", "IsRalrevanSoft", 0) != 0;
            tbTitle.Visibility = showTitle ? Visibility.Visible : Visibility.Collapsed;
            txtTitle.Visibility = showTitle ? Visibility.Visible : Visibility.Collapsed;
            if (showTitle)
            {
                this.txtTitle.Text = chat.m_strTitle;
            }
            AddEvents();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindData(int queryID, Action<object> func)
        {
            // func runs only on a successful query, so the caller's default value survives a
            // failure.
            if (ExtFun.QueryCmd(chat, qCmd, queryID))
            {
                func(qCmd.m_wParam);
            }
        }

        /// <summary>
        /// 增加事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvents()
        {
            if (pcUtil == null)
            {
                return;
            }
            // Each handler attached here has a matching removal in DeleteEvents; the m_Order
            // handler is handled separately by HiddenOrder and VisibleOrder.
            this.nbdB.ValueChanged += new RoutedEventHandler(pcUtil.dB_ValueChanged);
            this.commonCurStat.AddEvents();
            this.commonSetup.AddEvents();
            this.cb_Guideline.Click += new RoutedEventHandler(pcUtil.Guideline_Click);
            this.nr_XDotLen.ValueChanged += new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
            nr_YDotLen.ValueChanged += new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            this.cmbxTransferType.SelectionChanged += new SelectionChangedEventHandler(TransferTypeChange);
            this.cmb_XType.SelectionChanged += new SelectionChangedEventHandler(XAxisType_SelectionChanged);
            this.cmb_YType.SelectionChanged += new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.cmbDBRefMeterage.SelectionChanged += new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.txtTitle.KeyDown += new System.Windows.Input.KeyEventHandler(tbTitle_KeyDown);
            this.txtTitle.LostFocus += new RoutedEventHandler(tbTitle_LostFocus);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteEvents()
        {
            if (pcUtil == null)
            {
                return;
            }
            // Removing with a new delegate works because delegates compare equal by target and
            // method; this relies on pcUtil being the same instance used in AddEvents.
            this.nbdB.ValueChanged -= new RoutedEventHandler(pcUtil.dB_ValueChanged);
            this.commonCurStat.DeleteEvents();
            this.commonSetup.DeleteEvents();
            this.cb_Guideline.Click -= new RoutedEventHandler(pcUtil.Guideline_Click);
            this.nr_XDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
            nr_YDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            this.cmb_XType.SelectionChanged -= new SelectionChangedEventHandler(XAxisType_SelectionChanged);
            this.cmb_YType.SelectionChanged -= new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.cmbDBRefMeterage.SelectionChanged -= new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.cmbxTransferType.SelectionChanged -= new SelectionChangedEventHandler(TransferTypeChange);
            this.txtTitle.KeyDown -= new System.Windows.Input.KeyEventHandler(tbTitle_KeyDown);
            this.txtTitle.LostFocus -= new RoutedEventHandler(tbTitle_LostFocus);
        }

        #region /*** 事件处理 ***/

        /// <summary>
        /// DB参考值变化事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // pcUtil updates the dB value and unit controls for the newly chosen reference.
            pcUtil.ChangeDBRefMeterage(cmbDBRefMeterage, nbdB, tbdBUnit);
        }
        #region /***阶次相关***/

        /// <summary>
        /// 添加阶次
        /// </summary>
        /// <param name="orderLimit"></param>
        /// <param name="cycleCount"></param>
        /// <param name="signalTypes"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddOrder(int orderLimit, int cycleCount, List<SignalInfo> signalTypes)
        {
            // Hiding first detaches the order handler, so the VisibleOrder call below attaches it
            // exactly once.
            HiddenOrder();
            // The list stays hidden when no order signal type is found.
            if (!GetSelectSignal())
            {
                return;
            }

            // Read before rebinding; it is a transfer ID that is compared against dictionary keys
            // below.
            int selectIndex = GetSelectIndex();
            m_Order.ItemsSource = null;
            lastKey = orderLimit * cycleCount;
            dict = CtrlExtFun.BuildOrder(orderLimit, cycleCount, true);
            CtrlExtFun.BindData<Dictionary<int, string>>(m_Order, dict, "Value", "Key", null);
            VisibleOrder();
            // A positive ID is turned into the position of the matching key, e.g. keys 5, 10, 15
            // with ID 10 give index 1; if no key matches, the ID itself is used as the index.
            if (selectIndex > 0)
            {
                int[] key = dict.Keys.ToArray<int>();
                for (int i = 0; i < key.Length; i++)
                {
                    if (key[i] == selectIndex)
                    {
                        selectIndex = i;
                        break;
                    }
                }
                m_Order.SelectedIndex = selectIndex;
            }
            else
            {
                // Without a stored ID only the first signal type decides: frequency-domain order
                // selects the first entry, any other type selects the entry whose key equals
                // cycleCount.
                if (signalTypes[0].SignalType == (int)EnumSpectrumType.GL_FREQUENCY_DOMAIN_ORDER)
                {
                    m_Order.SelectedIndex = 0;
                }
                else
                {
                    m_Order.SelectedValue = cycleCount;
                }
            }
            // Called directly so the current order is sent to the chart even when the assignments
            // above left the selection unchanged and raised no event.
            cbbOrder_SelectionChanged(null, null);
        }

        /// <summary>
        /// 隐藏阶次的控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HiddenOrder()
        {
            // Pairs with the attach in VisibleOrder; removing a handler that is not attached does
            // nothing.
            m_Order.SetValue(ComboBox.VisibilityProperty, Visibility.Collapsed);
            tb_Order.SetValue(Label.VisibilityProperty, Visibility.Collapsed);
            m_Order.SelectionChanged -= new SelectionChangedEventHandler(cbbOrder_SelectionChanged);
        }

        /// <summary>
        /// 显示阶次的控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void VisibleOrder()
        {
            // Returning when already visible also keeps the handler from being attached a second
            // time.
            if (m_Order.Visibility != Visibility.Collapsed)
            {
                return;
            }
            m_Order.SetValue(ComboBox.VisibilityProperty, Visibility.Visible);

            m_Order.SelectionChanged += new SelectionChangedEventHandler(cbbOrder_SelectionChanged);
            tb_Order.SetValue(Label.VisibilityProperty, Visibility.Visible);
        }
        #endregion
        /// <summary>
        /// 设置Yaxis显示类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetYTYpeVisible()
        {
            // A failed query leaves all of these controls as they were.
            if (!ExtFun.QueryCmd(chat, qCmd, (int)EnumQueryCmdType.enumGetIsShowDamageFreq))
            {
                return;
            }

            bool larger = false;
            // Any result that is not a bool is treated as false.
            if (qCmd.m_wParam is bool)
            {
                larger = (bool)qCmd.m_wParam;
            }

            if (larger)
            {
                tb_Ytype.Visibility = Visibility.Collapsed;
                cmb_YType.Visibility = Visibility.Collapsed;
            }
            else
            {
                tb_Ytype.Visibility = Visibility.Visible;
                cmb_YType.Visibility = Visibility.Visible;
            }

            // The dB panel is shown only when the Y type is visible and set to Level.
            tbDbTitle.Visibility = Visibility.Collapsed;
            dbGrid.Visibility = Visibility.Collapsed;
            if (!larger && cmb_YType.SelectedIndex == (int)YAxisType.Level)
            {
                tbDbTitle.Visibility = Visibility.Visible;
                dbGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取选择的Index
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSelectIndex()
        {
            // A null result gives 0, which AddOrder treats as no stored selection.
            ExtFun.QueryCmd(chat, qCmd, (int)EnumQueryCmdType.enumGetAllTransferID);

            if (qCmd.m_wParam == null)
            {
                return 0;
            }
            return (int)qCmd.m_wParam;
        }

        /// <summary>
        /// 判断是否选择的是阶次分析
        /// </summary>
        /// <returns></returns>
        private bool GetSelectSignal()
        {
            // Queried again here because the caller in ReloadParam's else branch passes no list.
            ExtFun.QueryCmd(chat, qCmd, (int)EnumQueryCmdType.enumGetSignalTypes);
            List<SignalInfo> signalTypes = qCmd.m_wParam as List<SignalInfo>;

            if (signalTypes == null || signalTypes.Count == 0)
            {
                return false;
            }

            // Time-cross, phasor and transfer function types need the real and imaginary items;
            // order types need the transfer type combo but not those items.
            bool isTimecore = signalTypes.Exists(F => F.SignalType == (int)EnumSpectrumType.GL_TIMECORSS_DOMAIN
                || F.SignalType == (int)EnumSpectrumType.GL_PHASORXY
                || F.SignalType == (int)EnumSpectrumType.GL_TRANSFERFUNCTION);
            bool isOrder = signalTypes.Exists(F => F.SignalType == (int)EnumSpectrumType.GL_ORDERSPECTRUM
                || F.SignalType == (int)EnumSpectrumType.GL_FREQUENCY_DOMAIN_ORDER);

            // Example: a list holding only an order spectrum shows the combo, hides the real and
            // imaginary items, shows phase, and the method returns true.
            if (isTimecore || isOrder)
            {
                txtTransferType.Visibility = Visibility.Visible;
                cmbxTransferType.Visibility = Visibility.Visible;

                if (isTimecore)
                {
                    // Only itemReal is checked, since both items are always set together.
                    if (itemReal.Visibility != Visibility.Visible)
                    {
                        itemReal.Visibility = Visibility.Visible;
                        itemVir.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    itemReal.Visibility = Visibility.Collapsed;
                    itemVir.Visibility = Visibility.Collapsed;
                }

                bool hasOrderSpectrum = signalTypes.Exists(F => F.SignalType == (int)EnumSpectrumType.GL_ORDERSPECTRUM);
                itemPhase.Visibility = hasOrderSpectrum ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                txtTransferType.Visibility = Visibility.Collapsed;
                cmbxTransferType.Visibility = Visibility.Collapsed;
            }

            // True when an order type is present, which AddOrder requires before building the
            // order list.
            return signalTypes.Exists(F => F.SignalType == (int)EnumSpectrumType.GL_ORDERSPECTRUM
                || F.SignalType == (int)EnumSpectrumType.GL_FREQUENCY_DOMAIN_ORDER);
        }

        /// <summary>
        /// X轴类型改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pcUtil != null)
            {
                // The axis change is forwarded first, then the guideline checkbox is refreshed.
                pcUtil.XAxisType_SelectionChanged(sender, e);
                pcUtil.SetGuideline(cb_Guideline);
            }
        }

        /// <summary>
        /// Y轴类型改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void YAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pcUtil != null)
            {
                pcUtil.YAxisType_SelectionChanged(sender, e);
                // The dB panel visibility follows the new Y type index.
                pcUtil.SetDbVisibility(cmb_YType.SelectedIndex, dbGrid, tbDbTitle);
                pcUtil.SetGuideline(cb_Guideline);
            }
        }

        /// <summary>
        /// 变换方式的数据转换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TransferTypeChange(object sender, SelectionChangedEventArgs e)
        {
            // Magnitude is the default, so any index outside 0 to 4, such as -1 with nothing
            // selected, sends magnitude.
            Display.SIGNAL_CAL_TYPE transType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE;
            switch (cmbxTransferType.SelectedIndex)
            {
                // Index 0 re-adds the Overall order entry, indexes 3 and 4 remove it, and 1 and 2
                // leave the order list unchanged.
                case 0:
                    SetValue(false);
                    break;
                case 1:
                    transType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_REAL;
                    break;
                case 2:
                    transType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_IMAGINARY;
                    break;
                case 3:
                    transType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE;
                    SetValue(true);
                    break;
                case 4:
                    transType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_SPECTRUM;
                    SetValue(true);
                    break;
            }

            // The type is sent for every selection, including those that did not touch the order
            // list.
            ExtFun.SendCmd(chat, (int)EnumQueryCmdType.enumSetTZBDAType, (int)transType);
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// 阶次选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items are KeyValuePair entries of dict; the key is sent as the current order
            // reference.
            if (m_Order.SelectedItem != null)
            {
                ExtFun.SendCmd(chat, (int)EnumCommand.enumSetCurrentOrderRef, ((KeyValuePair<int, string>)m_Order.SelectedItem).Key);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// Adds (isDel false) or removes (isDel true) the Overall entry at lastKey in dict, then
        /// rebinds m_Order and keeps the previous selection when possible. Does nothing when
        /// m_Order has no selected value, e.g. when the order list was never built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetValue(bool isDel)
        {
            int index = 0;
            object value = null;

            #region /*** 设置Order ***/
            // Index and value are captured before rebinding, because clearing ItemsSource loses
            // the selection.
            index = m_Order.SelectedIndex;
            value = m_Order.SelectedValue;
            if (value == null)
            {
                return;
            }

            if (isDel)
            {
                // Guarded by ContainsKey, so repeated calls neither remove a missing key nor add a
                // duplicate.
                if (dict.ContainsKey(lastKey)) // 删除
                {
                    dict.Remove(lastKey);
                    BindData(m_Order, dict, index, value);
                }
            }
            else if (!dict.ContainsKey(lastKey))
            {
                dict.Add(lastKey, "Overall");
                BindData(m_Order, dict, index, value);
            }
            #endregion
        }

        /// <summary>
        /// 数据填充
        /// </summary>
        /// <param name="combo"></param>
        /// <param name="source"></param>
        /// <param name="index"></param>
        /// <param name="item"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindData(ComboBox combo, Dictionary<int, string> source, int index, object item)
        {
            // Resetting to null first makes the combo rebuild its items from the edited
            // dictionary, which is the same instance as before.
            combo.ItemsSource = null;
            combo.ItemsSource = source;
            // The old selected value is parsed back into an int key.
            int selValue = int.Parse(item.ToString());
            // Falls back to the first item when the old index is now out of range or its key was
            // removed, e.g. Overall was selected and then deleted.
            if (combo.Items.Count <= index || !source.ContainsKey(selValue))
            {
                combo.SelectedIndex = 0;
            }
            else
            {
                combo.SelectedValue = selValue;
            }
        }

        #region /*** 设置键盘与TbTitle交互响应 ***/

        /// <summary>
        /// 键盘回车完成改变标题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbTitle_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the title the same way as losing focus; the null event args are not
            // used.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                tbTitle_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 最终改变Title
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            // Each focus loss writes the text to the chart and restyles it even if the text is
            // unchanged, so pressing Enter and then leaving the box commits twice.
            string value = txtTitle.Text;

            chat.m_strTitle = value;
            chat.ReSetStyleParam();
        }

        #endregion

        #endregion

        #endregion
    }
}
