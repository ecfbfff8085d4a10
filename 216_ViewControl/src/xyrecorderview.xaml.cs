/*
 * Shows and edits the settings of an XY recorder chart in a WPF panel. It reads the chart's
 * current values through numbered query commands into its controls, and turns user edits back into
 * numbered commands sent to the chart or into calls on the owning XYRecorderControl. SetChat must
 * run first: it stores the chart and control, prepares the shared ParamControlUtil and calls
 * ReloadParam. ReloadParam detaches the handlers, fills the controls, sets their visibility from
 * the signal types and analysis mode, rebuilds the order selector, and then reattaches the
 * handlers. Most edit handlers finish by calling ReloadParam so the panel shows the chart's new
 * state.
 */
namespace ViewControl
{
    using Algorithm;
    using FenbeVel;
    using Display;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// XYRecorderView.xaml 的交互逻辑
    /// </summary>
    [ComVisible(false)]
    public partial class XYRecorderView : UserControl, IParamControl
    {
        /// <summary>
        /// Owning control, set in SetChat through an "as" cast, so it is null when SetChat receives
        /// a control of another type.
        /// </summary>
        private XYRecorderControl xyrecorder;
        /// <summary>
        /// Set through an "as" cast, so it is null when the chart is not an XYChat. ReloadParam and
        /// several handlers return early in that case.
        /// </summary>
        private XYChat chat;
        /// <summary>
        /// Created on the first SetChat and kept afterwards. DeleteEvents treats null as "no
        /// handlers attached yet".
        /// </summary>
        private ParamControlUtil pcUtil = null;
        /// <summary>
        /// One query buffer reused by every query, so each QueryCmd overwrites m_wParam. Read the
        /// value before issuing the next query.
        /// </summary>
        private QueryCommand qCmd = new QueryCommand(2);
        /// <summary>
        /// Set by AddOrder to orderLimit * cycleCount; for example, 10 and 3 give 30.
        /// </summary>
        private int lastKey = 0;
        /// <summary>
        /// Order entries bound to m_Order. Their int keys are what cbbOrder_SelectionChanged sends.
        /// AddOrder replaces the whole dictionary.
        /// </summary>
        private Dictionary<int, string> dict = new Dictionary<int, string>();
        #region 构造函数

        /// <summary>
        /// 初始化 <see cref ="XYRecorderView"/> 类的新实例。
        /// </summary>
        public XYRecorderView()
        {
            InitializeComponent();
            // Fills the count combo once, in the order of the static option list. ReloadParam only
            // changes its Text, not its items.
            for (int i = 0; i < XYRecorderQuery.XYRecorderCanSelectOpotion.Count; i++)
            {
                this.cmbCount.Items.Add(XYRecorderQuery.XYRecorderCanSelectOpotion[i]);
            }
            this.commonSetup.HideCtrl(CommonSetup.CtrlType.kTimeDisplay);
            this.commonSetup.HideCtrl(CommonSetup.CtrlType.kTimeLength);

            // Gives the sync check box a fixed Uid. The same box is handed out by
            // GetViewSyncCheckBox.
            this.commonSetup.ckbox_Sync.Uid = "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E";
        }

        /// <summary>
        /// 释放视图。
        /// </summary>
        public void DisposeControl()
        {
            // 清除事件。
            DeleteEvents();
        }

        /// <summary>
        /// 获取此参数控件。
        /// </summary>
        /// <returns>参数控件。</returns>
        public UserControl GetParamControl()
        {
            return this;
        }

        #endregion 构造函数

        #region IParamControl 成员

        /// <summary>
        /// 设置产生这个参数控件的 <see cref="Chat"/> 派生类。
        /// </summary>
        /// <param name="chat"><see cref="Chat"/> 派生类。</param>
        /// <param name="control">所属控件</param>
        public void SetChat(Chat chat, CommonControl control)
        {
            // 设置图表。记录图表引用。
            this.chat = chat as XYChat;

            // 初始化公共参数数据。
            if (pcUtil == null)
            {
                // The helper is created only once because AddEvents and DeleteEvents bind to its
                // methods. A new instance would keep DeleteEvents from removing the handlers
                // already attached.
                pcUtil = new ParamControlUtil();
            }

            // Receives the chart as passed in, even when the cast to XYChat above produced null.
            pcUtil.SetChat(chat);
            this.commonSetup.ParamCtrlUtil = pcUtil;

            // 记录控件引用并加载参数。
            this.xyrecorder = control as XYRecorderControl;
            // Returns without doing anything when the chart was not an XYChat.
            this.ReloadParam();
        }

        /// <summary>
        /// 设置是同步视图
        /// </summary>
        /// <param name="bSync">是否同步视图</param>
        public void SetViewSync(bool bSync)
        {
            this.commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        /// <summary>
        /// 获取控制 同步的 控件
        /// </summary>
        /// <returns>同步控件</returns>
        public CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }

        /// <summary>
        /// 增加子窗体
        /// </summary>
        /// <param name="control">子窗体</param>
        public void AddChildControl(UserControl control)
        {
        }

        /// <summary>
        /// 重新加载参数。
        /// </summary>
        public void ResetParam()
        {
            this.ReloadParam();
        }

        /// <summary>
        /// 重新加载参数。
        /// </summary>
        private void ReloadParam()
        {
            // 若图表无效，不加载参数。
            if (chat == null)
            {
                return;
            }

            // Set by the signal scan below. They control which count and mode controls are shown.
            bool canNotShowAll = false;
            bool hasSelectNoData = false;
            bool isBlock = false;
            bool selArea = false;

            // Handlers are removed first so that filling the controls below does not send commands
            // back or call ReloadParam again.
            DeleteEvents();
            // 初始化公共参数数据。
            commonSetup.ReloadParam();
            pcUtil.SetXDotLen(nr_XDotLen);
            pcUtil.SetYDotLen(nr_YDotLen);

            // 曲线输出模式
            ExtFun.QueryCmd(chat, qCmd, 29, null, null);
            cmbxXYPairType.SelectedIndex = (int)qCmd.m_wParam;

            // 数据选择框属性
            int dataType = -1;
            if (ExtFun.QueryCmd(chat, qCmd, 32, null, null))
            {
                dataType = (int)qCmd.m_wParam;
            }

            // Maps the queried data type to a combo index: 2 gives 1, 4 gives 2, and anything else
            // gives 0, including -1 when query 32 fails. DataTypeChanged applies the reverse
            // mapping.
            switch (dataType)
            {
                case 2: cmbxDataType.SelectedIndex = 1; break;
                case 4: cmbxDataType.SelectedIndex = 2; break;
                default: cmbxDataType.SelectedIndex = 0; break;
            }

            // 时间长度
            ExtFun.QueryCmd(chat, qCmd, 33, null, null);
            this.tbTime.ValueChanged -= new RoutedEventHandler(this.tbTime_ValueChanged);
            tbTime.Value = ObdeVio.ExtFun.ToDouble(qCmd.m_wParam.ToString());
            this.tbTime.ValueChanged += new RoutedEventHandler(this.tbTime_ValueChanged);

            // 数据个数
            ExtFun.QueryCmd(chat, qCmd, 40, null, null);
            // Sets Text instead of an index. cmbCount_LostFocus compares typed text with the
            // string of the same query 40.
            cmbCount.Text = qCmd.m_wParam.ToString();

            ExtFun.QueryCmd(chat, qCmd, 30, null, null);
            // The queried value becomes the combo index directly. DrawTypeChanged casts the index
            // back and accepts only 0 to 2.
            XY_DRAWTYPE drawType = (XY_DRAWTYPE)qCmd.m_wParam;
            cmbxDrawType.SelectedIndex = (int)drawType;

            if (ExtFun.QueryCmd(chat, qCmd, 109, null, null))
            {
                List<Signal> waveRecorderSignals = qCmd.m_wParam as List<Signal>;
                if (waveRecorderSignals != null && waveRecorderSignals.Count > 0)
                {
                    // Stops at the first signal that matches any test, so at most one flag is set.
                    // Each signal is tested for type 33, then 26, then block serial. For a list
                    // [block signal, type 33 signal], only isBlock becomes true.
                    for (int i = 0; i < waveRecorderSignals.Count; ++i)
                    {
                        int signalType = waveRecorderSignals[i].GetSignalType();
                        if (signalType == 33)
                        {
                            canNotShowAll = true;
                            break;
                        }

                        if (signalType == 26)
                        {
                            hasSelectNoData = true;
                            break;
                        }

                        if (waveRecorderSignals[i].IsBlcokSerial())
                        {
                            isBlock = true;
                            break;
                        }
                    }

                    // These controls change only when query 109 returns a non-empty list.
                    // Otherwise they keep the visibility from the previous reload.
                    this.txtXYPairType.Visibility = hasSelectNoData ? Visibility.Collapsed : Visibility.Visible;
                    this.cmbxXYPairType.Visibility = hasSelectNoData ? Visibility.Collapsed : Visibility.Visible;
                    this.btnReset.Visibility = hasSelectNoData ? Visibility.Collapsed : Visibility.Visible;

                    bool hideCount = canNotShowAll || hasSelectNoData || isBlock;
                    this.txtCount.Visibility = hideCount ? Visibility.Collapsed : Visibility.Visible;
                    this.cmbCount.Visibility = hideCount ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            // On analysis charts the reset button is always hidden, overriding the setting above.
            if (chat.m_isAnalysisChat)
            {
                this.btnReset.Visibility = Visibility.Collapsed;
            }

            // The data type controls are always collapsed, whatever index was set above.
            this.txtDataType.Visibility = Visibility.Collapsed;
            this.cmbxDataType.Visibility = Visibility.Collapsed;

            // Each check box is updated only when its query succeeds. Otherwise it keeps its
            // previous state.
            if (ExtFun.QueryCmd(chat, qCmd, 112, null, null))
            {
                cbRefLine.IsChecked = (bool)qCmd.m_wParam;
            }

            if (ExtFun.QueryCmd(chat, qCmd, 99, null, null))
            {
                cbAllData.IsChecked = (bool)qCmd.m_wParam;
            }

            if (ExtFun.QueryCmd(chat, qCmd, 100, null, null))
            {
                cbContinueShow.IsChecked = (bool)qCmd.m_wParam;
            }

            bool noSpecialSignal = !canNotShowAll && !hasSelectNoData && !isBlock;
            // The all-data box appears only on analysis charts and the continue-show box only on
            // other charts. Both are hidden when the scan set any flag.
            this.cbAllData.Visibility = chat.m_isAnalysisChat && noSpecialSignal ? Visibility.Visible : Visibility.Collapsed;
            this.cbContinueShow.Visibility = !chat.m_isAnalysisChat && noSpecialSignal ? Visibility.Visible : Visibility.Collapsed;

            // Taken from the owning control, not from a chart query.
            bool showAll = xyrecorder.IsShowAllData();
            if (ExtFun.QueryCmd(chat, qCmd, 128, null, null))
            {
                selArea = (bool)qCmd.m_wParam;
            }

            // Depends on cbAllData.IsChecked as just loaded from query 99.
            cbSelectArea.Visibility = chat.m_isAnalysisChat && !(bool)cbAllData.IsChecked ? Visibility.Visible : Visibility.Collapsed;
            cbSelectArea.IsChecked = selArea;

            // Overrides the count visibility set earlier. For example, an analysis chart with no
            // flagged signal and all-data on hides the count even though it was shown above.
            if (chat.m_isAnalysisChat && noSpecialSignal && (showAll || selArea))
            {
                this.txtCount.Visibility = Visibility.Collapsed;
                this.cmbCount.Visibility = Visibility.Collapsed;
            }

            // Handlers for m_Order are managed separately by HiddenOrder and VisibleOrder. That is
            // why this call can come before AddEvents.
            ReloadOrder();
            AddEvents();
        }

        /// <summary>
        /// 增加事件。
        /// </summary>
        private void AddEvents()
        {
            // Must stay paired with DeleteEvents. Any handler added here and not removed there is
            // attached again on every reload.
            commonSetup.AddEvents();
            this.cmbxXYPairType.SelectionChanged += new SelectionChangedEventHandler(this.XYPairTypeChanged);
            this.cmbxDataType.SelectionChanged += new SelectionChangedEventHandler(this.DataTypeChanged);
            this.cmbxDrawType.SelectionChanged += new SelectionChangedEventHandler(this.DrawTypeChanged);
            this.cbContinueShow.Click += new RoutedEventHandler(this.cbContinueShow_Click);
            this.cbAllData.Click += new RoutedEventHandler(this.cbAllData_Click);
            this.btnReset.Click += new RoutedEventHandler(this.ResetChat);
            this.tbTime.ValueChanged += new RoutedEventHandler(this.tbTime_ValueChanged);
            this.cmbCount.LostFocus += new RoutedEventHandler(this.cmbCount_LostFocus);
            this.cmbCount.KeyDown += new KeyEventHandler(this.cmbCount_KeyDown);
            this.cmbCount.SelectionChanged += new SelectionChangedEventHandler(this.cmbCount_SelectionChanged);
            this.btnRefLineSetup.Click += new RoutedEventHandler(this.btnRefLineSetup_Click);

            // These target pcUtil's methods, so pcUtil must already exist. SetChat creates it
            // before ReloadParam runs.
            this.nr_XDotLen.ValueChanged += new RoutedEventHandler(this.pcUtil.XDotLen_ValueChanged);
            this.nr_YDotLen.ValueChanged += new RoutedEventHandler(this.pcUtil.YDotLen_ValueChanged);

            this.cbRefLine.Click += new RoutedEventHandler(this.cbRefLine_Click);
            this.cbSelectArea.Click += new RoutedEventHandler(this.cbSelectArea_Click);
        }

        private void cbContinueShow_Click(object sender, RoutedEventArgs e)
        {
            bool showCnt = cbContinueShow.IsChecked.Value;
            // Sent through chat.ReceiveOperateID instead of ExtFun.SendCmd. The panel is not
            // reloaded afterwards.
            Command cmd = new Command(568);
            cmd.m_wParam = showCnt;
            chat.ReceiveOperateID(cmd);
        }

        private void cbAllData_Click(object sender, RoutedEventArgs e)
        {
            bool showAll = cbAllData.IsChecked.Value;

            if (xyrecorder != null)
            {
                xyrecorder.ShowAllData(showAll);
            }

            // Reloads so that the select-area box and count visibility follow the new all-data
            // state.
            ReloadParam();
        }

        /// <summary>
        /// Handles the KeyDown event of the cmbCount control
        /// 切换波表分析-当前波形通道数的数据显示
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void cmbCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the typed count the same way losing focus does. The null arguments
                // are not read.
                cmbCount_LostFocus(sender, null);
            }
        }

        private void cmbCount_LostFocus(object sender, RoutedEventArgs e)
        {
            if (chat == null)
            {
                return;
            }

            // Does nothing for empty text, for text equal to the current count from query 40, or
            // for text that is not an integer. For example, "abc" is ignored, while "500" with a
            // current count of 200 calls ChangeDataCount(500) and reloads.
            string str = cmbCount.Text;
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            ExtFun.QueryCmd(chat, qCmd, 40, null, null);
            if (str == qCmd.m_wParam.ToString())
            {
                return;
            }

            int param = 0;
            if (!int.TryParse(str, out param))
            {
                return;
            }

            if (xyrecorder != null)
            {
                xyrecorder.ChangeDataCount(param);
            }

            ReloadParam();
        }

        /// <summary>
        /// 删除事件。
        /// </summary>
        private void DeleteEvents()
        {
            // Returns before SetChat has ever run, so DisposeControl does nothing then. Removing a
            // delegate that is not attached has no effect, so this can run before AddEvents.
            if (pcUtil == null)
            {
                return;
            }

            commonSetup.DeleteEvents();
            // Removal matches because the new delegate has the same pcUtil instance and method as
            // the one added.
            this.nr_XDotLen.ValueChanged -= new RoutedEventHandler(this.pcUtil.XDotLen_ValueChanged);
            this.nr_YDotLen.ValueChanged -= new RoutedEventHandler(this.pcUtil.YDotLen_ValueChanged);

            this.btnReset.Click -= new RoutedEventHandler(this.ResetChat);
            this.cmbxXYPairType.SelectionChanged -= new SelectionChangedEventHandler(this.XYPairTypeChanged);
            this.cmbxDataType.SelectionChanged -= new SelectionChangedEventHandler(this.DataTypeChanged);
            this.cmbxDrawType.SelectionChanged -= new SelectionChangedEventHandler(this.DrawTypeChanged);
            this.cbContinueShow.Click -= new RoutedEventHandler(this.cbContinueShow_Click);
            this.cbAllData.Click -= new RoutedEventHandler(this.cbAllData_Click);
            this.tbTime.ValueChanged -= new RoutedEventHandler(this.tbTime_ValueChanged);
            this.cmbCount.LostFocus -= new RoutedEventHandler(this.cmbCount_LostFocus);
            this.cmbCount.KeyDown -= new KeyEventHandler(this.cmbCount_KeyDown);
            this.cmbCount.SelectionChanged -= new SelectionChangedEventHandler(this.cmbCount_SelectionChanged);
            this.btnRefLineSetup.Click -= new RoutedEventHandler(this.btnRefLineSetup_Click);
            this.cbRefLine.Click -= new RoutedEventHandler(this.cbRefLine_Click);
            cbSelectArea.Click -= new RoutedEventHandler(this.cbSelectArea_Click);
        }

        /// <summary>
        /// Cbs the select area_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void cbSelectArea_Click(object sender, RoutedEventArgs e)
        {
            if (chat == null)
            {
                return;
            }

            bool isChecked = cbSelectArea.IsChecked.Value;
            // Sends the new state, then resets the chart's shown range before the panel is
            // reloaded.
            ExtFun.SendCmd(chat, 585, isChecked, null);
            xyrecorder.ResetChatShowRange();

            ReloadParam();
        }

        /// <summary>
        /// Handles the Click event of the btnRefLineSetup control
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnRefLineSetup_Click(object sender, RoutedEventArgs e)
        {
            if (chat == null)
            {
                return;
            }

            // Starts with an empty list. It is replaced by the chart's lines only when query 113
            // succeeds.
            List<ReferenceLine> reflines = new List<ReferenceLine>();
            if (ExtFun.QueryCmd(chat, qCmd, 113, null, null))
            {
                reflines = qCmd.m_wParam as List<ReferenceLine>;
            }

            RefLineWindow refWindow = new RefLineWindow();
            refWindow.SetParam(reflines, false);
            refWindow.Owner = Application.Current.MainWindow;
            // Modal dialog owned by the main window. Lines are sent back with command 576 only
            // when DialogResult is true; cancel or close sends nothing. The window is disposed in
            // both cases.
            refWindow.ShowDialog();
            bool? dialogResult = refWindow.DialogResult;
            if (dialogResult.HasValue && dialogResult.Value)
            {
                List<ReferenceLine> res = refWindow.GetRefLines();
                ExtFun.SendCmd(chat, 576, res, null);
            }

            refWindow.Dispose();
        }

        /// <summary>
        /// Handles the Click event of the cbRefLine control
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void cbRefLine_Click(object sender, RoutedEventArgs e)
        {
            if (chat == null)
            {
                return;
            }

            bool isShowRef = cbRefLine.IsChecked.Value;
            // Sends the new state directly. Nothing is reloaded.
            ExtFun.SendCmd(chat, 575, isShowRef, null);
        }

        private void tbTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            double refreshTime = this.tbTime.Value;
            // Sends the value on every change. ReloadParam removes this handler while it sets the
            // value, so loading does not resend it.
            ExtFun.SendCmd(this.chat, 158, refreshTime, null);
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbCount control
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores index -1, which occurs when the selection is cleared.
            if (cmbCount.SelectedIndex >= 0)
            {
                if (xyrecorder != null)
                {
                    xyrecorder.ChangeDataCount(ObdeVio.ExtFun.ToInt(cmbCount.SelectedValue.ToString()));
                }

                ReloadParam();
            }
        }

        #endregion IParamControl 成员

        #region 图表事件

        /// <summary>
        /// 曲线输出模式改变
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">路由事件参数。</param>
        protected void XYPairTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbx = sender as ComboBox;
            // Passes the selected index straight to the chart. The reload then reads the mode back
            // through query 29.
            this.chat.ChangePairType(cmbx.SelectedIndex);
            this.ReloadParam();
        }

        /// <summary>
        /// 数据选择框事件：选择完毕，进行重画
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">路由事件参数。</param>
        protected void DataTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            int xyDataType;
            ComboBox cmbxDataType = sender as ComboBox;
            // Index 0 sends -1, index 1 sends 2, and any other index sends 4. For example, index 2
            // sends 4, which ReloadParam maps back to index 2.
            if (cmbxDataType.SelectedIndex == 0)
            {
                xyDataType = -1;
            }
            else if (cmbxDataType.SelectedIndex == 1)
            {
                // 当前
                xyDataType = 2;
            }
            else
            {
                xyDataType = 4;
            }

            ExtFun.SendCmd(this.chat, 157, xyDataType, null);

            this.ReloadParam();
        }

        /// <summary>
        /// 当波形统计值改变
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">路由事件参数。</param>
        protected void StatSpaceChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbx = sender as ComboBox;
            // Index 4, or no selection, makes the combo editable. Any other index locks it.
            if (cmbx.SelectedIndex == 4 || cmbx.SelectedIndex < 0)
            {
                cmbx.IsEditable = true;
            }
            else
            {
                cmbx.IsEditable = false;
            }

            if (cmbx.SelectedIndex >= 0)
            {
                // Sends the selected item's content, parsed as a double, with command 158, the
                // same ID tbTime_ValueChanged uses. The items must be ComboBoxItem instances.
                ExtFun.SendCmd(this.chat, 158, ObdeVio.ExtFun.ToDouble((cmbx.SelectedItem as ComboBoxItem).Content.ToString()), null);
            }
        }

        /// <summary>
        /// 当刷新方式改变
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">路由事件参数。</param>
        protected void DrawTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbx = sender as ComboBox;
            int index = cmbx.SelectedIndex;
            // Only indices 0 to 2 are sent. -1 and higher indices are ignored.
            if (index < 0 || index > 2)
            {
                return;
            }

            XY_DRAWTYPE refreshMode = (XY_DRAWTYPE)index;
            ExtFun.SendCmd(this.chat, 153, refreshMode, null);
        }

        /// <summary>
        /// 强制刷新事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件。</param>
        protected void ResetChat(object sender, RoutedEventArgs e)
        {
            // The click sends command 154 only while the chart is sampling. Otherwise it does
            // nothing.
            if (this.chat.m_bSampling)
            {
                ExtFun.SendCmd(this.chat, 154, null, null);
            }
        }

        #endregion 图表事件

        /// <summary>
        /// Shows and fills the order selector when the signal list from query 0 holds a type 38
        /// signal. Otherwise it hides the selector.
        /// </summary>
        private void ReloadOrder()
        {
            ExtFun.QueryCmd(chat, qCmd, 0, null, null);
            var signals = qCmd.m_wParam as List<SignalInfo>;
            // A missing signal list is treated like a list without a type 38 signal.
            if (signals != null && signals.FindIndex(F => F.SignalType == 38) >= 0)
            {
                int uplimit = -1;
                int cycleCount = -1;
                // Each value stays -1 when its query fails, because BindData runs the setter only
                // on success.
                BindData(76, o => uplimit = (int)o);
                BindData(77, o => cycleCount = (int)o);
                AddOrder(uplimit, cycleCount);
            }
            else
            {
                GetSelectSignal();
                HiddenOrder();
            }
        }

        private void BindData(int queryID, Action<object> func)
        {
            // The callback reads m_wParam right away, before the shared buffer is reused.
            if (ExtFun.QueryCmd(chat, qCmd, queryID, null, null))
            {
                func(qCmd.m_wParam);
            }
        }

        private void AddOrder(int orderLimit, int cycleCount)
        {
            // Hiding first detaches the selection handler, so rebinding and selecting below do not
            // send command 502 through the handler.
            HiddenOrder();
            // Queries the signals again and leaves the selector hidden when no type 38 signal is
            // present.
            if (!GetSelectSignal())
            {
                return;
            }

            // Previous order from query 73, or 0 when the query leaves null.
            int order = GetSelectIndex();
            m_Order.ItemsSource = null;
            lastKey = orderLimit * cycleCount;
            dict = CtrlExtFun.BuildOrder(orderLimit, cycleCount, true);
            CtrlExtFun.BindData(m_Order, dict, "Value", "Key", null);
            VisibleOrder();

            // A positive order is a key, and its position in the dictionary becomes the index. For
            // example, with keys [3, 6, 9] and order 6, index 1 is selected.
            if (order > 0)
            {
                int[] keys = dict.Keys.ToArray();
                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i] == order)
                    {
                        order = i;
                        break;
                    }
                }

                m_Order.SelectedIndex = order;
            }
            else
            {
                // With no previous order, the selector falls back to selecting cycleCount by
                // value.
                m_Order.SelectedValue = cycleCount;
            }

            // Called directly because the handler was attached by VisibleOrder only after the
            // selection was made. This sends the chosen order once.
            cbbOrder_SelectionChanged(null, null);
        }

        private void HiddenOrder()
        {
            m_Order.Visibility = System.Windows.Visibility.Collapsed;
            tb_Order.Visibility = System.Windows.Visibility.Collapsed;
            // Removing a handler that is not attached has no effect, so this can run repeatedly.
            m_Order.SelectionChanged -= cbbOrder_SelectionChanged;
        }

        private void VisibleOrder()
        {
            // The Collapsed check keeps the handler from being added twice. It relies on
            // HiddenOrder having run first.
            if (m_Order.Visibility == Visibility.Collapsed)
            {
                tb_Order.Visibility = Visibility.Visible;
                m_Order.Visibility = Visibility.Visible;
                m_Order.SelectionChanged += cbbOrder_SelectionChanged;
            }
        }

        private bool GetSelectSignal()
        {
            ExtFun.QueryCmd(chat, qCmd, 0, null, null);
            List<SignalInfo> signals = qCmd.m_wParam as List<SignalInfo>;
            // Returns false for a null or empty list. Otherwise it returns whether any signal is
            // of type 38.
            if (signals == null || signals.Count == 0)
            {
                return false;
            }

            return signals.Exists(F => F.SignalType == 38);
        }

        private int GetSelectIndex()
        {
            ExtFun.QueryCmd(chat, qCmd, 73, null, null);
            // Treats a null result as 0, which AddOrder reads as "no previous order".
            if (qCmd.m_wParam == null)
            {
                return 0;
            }

            return (int)qCmd.m_wParam;
        }

        private void cbbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.m_Order.SelectedItem != null)
            {
                // Items come from dict, so each selected item is a KeyValuePair<int, string>, and
                // its int key is sent.
                ExtFun.SendCmd(this.chat, 502, ((KeyValuePair<int, string>)this.m_Order.SelectedItem).Key, null);
            }

            if (pcUtil != null)
            {
                // Gives focus back to the base control after every order change.
                pcUtil.BaseControlFocus();
            }
        }
    }
}
