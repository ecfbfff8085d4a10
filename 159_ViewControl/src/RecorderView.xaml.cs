/*
 * Shows and edits the display settings of one Chat in a WPF user control, with two child panels
 * (commonSetup, commonCurStat) and a shared ParamControlUtil helper. SetChat stores the chat,
 * creates the helper once and calls ReloadParam. ReloadParam detaches every handler, fills the
 * controls from ExtFun.QueryCmd results, and reattaches the handlers at the end, so filling the
 * values does not send commands back. User changes go out through ExtFun.SendCmd, and focus then
 * returns via pcUtil.BaseControlFocus. The order combo is built only for signals of type 40 or 38,
 * and the transfer-type combo adds or removes its "Overall" entry.
 */
using Display;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
namespace ViewControl
{
    [ComVisible(false)]
    public partial class RecorderView : UserControl, IParamControl
    {
        public RecorderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until SetChat runs, and while it is null ReloadParam does nothing.
        /// </summary>
        private Chat chat;
        /// <summary>
        /// Created once on the first SetChat and reused after that, because DeleteEvents must
        /// remove handlers from the same instance that AddEvents subscribed.
        /// </summary>
        private ParamControlUtil pcUtil;
        /// <summary>
        /// Order entries (key to label), assigned only in AddOrder and then changed in place by
        /// SetValue.
        /// </summary>
        private Dictionary<int, string> dict;
        /// <summary>
        /// Key of the "Overall" order entry, the product of the order limit and the cycle count;
        /// for example, limit 10 and count 4 give key 40.
        /// </summary>
        private int lastKey;
        #region IParamControl 成员
        /// <summary>
        /// Only detaches handlers; the chat and helper references stay set.
        /// </summary>
        public void DisposeControl()
        {
            this.DeleteEvents();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// The helper gets the chat and is handed to commonSetup before ReloadParam, so both this
        /// view and the setup panel use one instance. Analysis chats also get the extra stat-panel
        /// setup.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            commonSetup.ParamCtrlUtil = pcUtil;
            this.commonCurStat.SetChat(chat);
            if (chat.m_isAnalysisChat)
            {
                this.commonCurStat.SetExpFz();
                this.commonCurStat.SetValleyVisibility();
            }
            this.ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
            this.commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return this.commonSetup.ckbox_Sync;
        }

        /// <summary>
        /// Handlers stay detached until AddEvents at the end, so any early exception leaves the
        /// view without handlers.
        /// </summary>
        private void ReloadParam()
        {
            if (this.chat == null)
            {
                return;
            }
            this.DeleteEvents();
            this.commonCurStat.ShowHideStat();
            this.commonCurStat.SetCurStatTypes();
            this.commonCurStat.SetRefLinePanelVisibility();
            this.commonCurStat.SetExportStatInfoVisibility();
            this.commonSetup.ReloadParam();
            // The helper fills these editors from the chat and later handles their change events.
            this.pcUtil.SetXDotLen(this.nr_XDotLen);
            this.pcUtil.SetYDotLen(this.nr_YDotLen);
            this.pcUtil.SetXCalType(this.cmb_XCalType);
            this.pcUtil.SetEventShow(this.ckbox_EventShow);
            Display.AXISX_FORMAT_TYPE eAxisXType = this.pcUtil.GetXAxisEditType();
            // If the format is neither normal nor science, both radio buttons end up unchecked.
            this.rb_XAxisEdit1.IsChecked = new bool?(eAxisXType == Display.AXISX_FORMAT_TYPE.AXISX_FORMAT_TYPE_NORMAL);
            this.rb_XAxisEdit2.IsChecked = new bool?(eAxisXType == Display.AXISX_FORMAT_TYPE.AXISX_FORMAT_TYPE_SCIENCE);

            // One QueryCommand serves every query below; each query overwrites m_wParam, so each
            // result is read right after its own query. The id passed to QueryCmd, not the
            // constructor argument, picks the query.
            QueryCommand qc = new QueryCommand(2);
            Visibility visibility = Visibility.Collapsed;
            // Visible only when query 90 succeeds and returns true; a failed query leaves the
            // control collapsed.
            if (this.chat != null && ExtFun.QueryCmd(this.chat, qc, 90, null, null) && (bool)qc.m_wParam)
            {
                visibility = Visibility.Visible;
            }
            this.ckTrigZero.Visibility = visibility;

            // Checked state comes from query 91 and falls back to false when the query fails.
            bool value2 = false;
            if (this.chat != null && ExtFun.QueryCmd(this.chat, qc, 91, null, null))
            {
                value2 = (bool)qc.m_wParam;
            }
            this.ckTrigZero.IsChecked = value2;
            //显示边缘数据线
            this.cbDataLine.Visibility = this.chat == null ? Visibility.Collapsed : this.chat.m_isAnalysisChat ? Visibility.Visible : Visibility.Collapsed;
            // cbDataLine is shown only for analysis chats, but its checked state is still loaded
            // from query 98 in every case.
            bool value = false;
            if (this.chat != null && ExtFun.QueryCmd(this.chat, qc, 98, null, null))
            {
                value = (bool)qc.m_wParam;
            }
            this.cbDataLine.IsChecked = value;

            bool flag = false;
            // gpsItem visibility changes only when query 110 succeeds; on failure it keeps
            // whatever state it had before.
            if (this.chat != null && ExtFun.QueryCmd(this.chat, qc, 110, null, null))
            {
                flag = (bool)qc.m_wParam;
                this.gpsItem.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            }
            // Follows a global flag rather than this chat.
            this.comItem.Visibility = Display.MiddleData.m_bComputerTime ? Visibility.Visible : Visibility.Collapsed;

            bool degShow = false;
            // Same pattern as gpsItem: degItem is left unchanged when query 125 fails.
            if (this.chat != null && ExtFun.QueryCmd(this.chat, qc, 125, null, null))
            {
                degShow = (bool)qc.m_wParam;
                this.degItem.Visibility = degShow ? Visibility.Visible : Visibility.Collapsed;
            }

            // The return value is ignored; if m_wParam is not a SignalInfo list, sigs is null and
            // the order controls stay hidden.
            ExtFun.QueryCmd(this.chat, qc, 0, null, null);
            List<Algorithm.SignalInfo> sigs = qc.m_wParam as List<Algorithm.SignalInfo>;
            int uplimit = -1, cycleCount = -1;

            // True when any signal has type 40 or 38.
            bool signaloderType = sigs != null && sigs.Count > 0 && sigs.Exists(delegate (Algorithm.SignalInfo info)
            {
                return info.SignalType == 40 || info.SignalType == 38;
            });
            // All four order controls are collapsed first and shown again only when a matching
            // signal exists, so a reload clears any earlier visibility.
            this.m_Order.Visibility = Visibility.Collapsed;
            this.tb_Order.Visibility = Visibility.Collapsed;
            this.txtTransferType.Visibility = Visibility.Collapsed;
            this.cmbxTransferType.Visibility = Visibility.Collapsed;
            if (signaloderType)
            {
                this.tb_Order.Visibility = Visibility.Visible;
                this.m_Order.Visibility = Visibility.Visible;
                this.txtTransferType.Visibility = Visibility.Visible;
                this.cmbxTransferType.Visibility = Visibility.Visible;

                // uplimit and cycleCount stay at -1 when queries 76 or 77 fail, because BindData
                // runs the callback only on success.
                BindData(76, delegate (object result)
                {
                    uplimit = (int)result;
                });

                BindData(77, delegate (object result)
                {
                    cycleCount = (int)result;
                });

                this.AddOrder(uplimit, cycleCount, sigs);

                // The combo index is taken directly from query 17, where 0 means mean and 1 means
                // RMS in TransferTypeChange.
                if (ExtFun.QueryCmd(this.chat, qc, 17, null, null))
                {
                    this.cmbxTransferType.SelectedIndex = (int)qc.m_wParam;
                }
            }
            this.AddEvents();
        }
        #endregion
        /// <summary>
        /// Each subscription here has a matching removal in DeleteEvents. Calling this twice
        /// without DeleteEvents in between would make every handler run twice.
        /// </summary>
        private void AddEvents()
        {
            this.ckTrigZero.Click += new RoutedEventHandler(this.ckTrigZero_Click);
            this.nr_XDotLen.ValueChanged += new RoutedEventHandler(this.pcUtil.XDotLen_ValueChanged);
            this.cbDataLine.Click += new RoutedEventHandler(this.cbDataLine_Click);
            this.nr_YDotLen.ValueChanged += new RoutedEventHandler(this.pcUtil.YDotLen_ValueChanged);
            this.ckbox_EventShow.Click += new RoutedEventHandler(this.pcUtil.EventShow_Click);
            this.rb_XAxisEdit1.Click += new RoutedEventHandler(this.pcUtil.XAxisEditType_Click);
            this.rb_XAxisEdit2.Click += new RoutedEventHandler(this.pcUtil.XAxisEditType_Click);
            this.cmb_XCalType.SelectionChanged += new SelectionChangedEventHandler(this.pcUtil.XCalType_SelectionChanged);
            this.commonSetup.AddEvents();
            this.commonCurStat.AddEvents();
            this.m_Order.SelectionChanged += cbbOrder_SelectionChanged;
            this.cmbxTransferType.SelectionChanged += TransferTypeChange;
        }
        private void DeleteEvents()
        {
            // Before the first SetChat, no handlers reference the helper, so there is nothing to
            // remove.
            if (this.pcUtil == null)
            {
                return;
            }
            this.ckTrigZero.Click -= new RoutedEventHandler(this.ckTrigZero_Click);
            this.nr_XDotLen.ValueChanged -= new RoutedEventHandler(this.pcUtil.XDotLen_ValueChanged);
            this.nr_YDotLen.ValueChanged -= new RoutedEventHandler(this.pcUtil.YDotLen_ValueChanged);
            this.cbDataLine.Click -= new RoutedEventHandler(this.cbDataLine_Click);
            this.ckbox_EventShow.Click -= new RoutedEventHandler(this.pcUtil.EventShow_Click);
            this.rb_XAxisEdit1.Click -= new RoutedEventHandler(this.pcUtil.XAxisEditType_Click);
            this.rb_XAxisEdit2.Click -= new RoutedEventHandler(this.pcUtil.XAxisEditType_Click);
            this.cmb_XCalType.SelectionChanged -= new SelectionChangedEventHandler(this.pcUtil.XCalType_SelectionChanged);
            this.commonSetup.DeleteEvents();
            this.commonCurStat.DeleteEvents();
            this.m_Order.SelectionChanged -= cbbOrder_SelectionChanged;
            this.cmbxTransferType.SelectionChanged -= TransferTypeChange;
        }
        //边缘数据线
        private void cbDataLine_Click(object sender, RoutedEventArgs e)
        {
            //边缘数据线
            if (this.chat != null)
            {
                // Sends the new checked state, then moves focus back to the base control.
                ExtFun.SendCmd(this.chat, 178, this.cbDataLine.IsChecked.Value, null);
                this.pcUtil.BaseControlFocus();
            }
        }
        //归零
        private void ckTrigZero_Click(object sender, RoutedEventArgs e)
        {
            if (this.chat != null)
            {
                // Sends the checked state with command 177, then refocuses the base control.
                ExtFun.SendCmd(this.chat, 177, this.ckTrigZero.IsChecked.Value, null);
                this.pcUtil.BaseControlFocus();
            }
        }
        /// <summary>
        /// 栏目增加
        /// </summary>
        public void AddChildControl(UserControl control)
        {
            // The tab header is the control's Tag. The style is null if the "DHTabItemViewStyle"
            // resource is missing, in which case the default tab style applies.
            TabItem tabItem = new TabItem();
            tabItem.Header = control.Tag;
            tabItem.Content = control;
            tabItem.Style = Application.Current.Resources["DHTabItemViewStyle"] as Style;
            this.tabControl.Items.Add(tabItem);
        }
        public void ResetParam()
        {
            ReloadParam();
        }
        /// <summary>
        /// Calls func only when the query succeeds, so the caller's default value is kept on
        /// failure.
        /// </summary>
        private void BindData(int queryID, Action<object> func)
        {
            QueryCommand qc = new QueryCommand(queryID);
            if (ExtFun.QueryCmd(this.chat, qc, queryID, null, null))
            {
                func(qc.m_wParam);
            }
        }
        private void cbbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The items are dictionary entries, so the selection casts to KeyValuePair and its key
            // is sent. AddOrder calls this with null arguments.
            if (this.m_Order.SelectedItem != null)
            {
                ExtFun.SendCmd(this.chat, 502, ((KeyValuePair<int, string>)m_Order.SelectedItem).Key, null);
            }
            if (this.pcUtil != null)
            {
                this.pcUtil.BaseControlFocus();
            }
        }
        private void TransferTypeChange(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 sends mean and makes sure "Overall" is listed. Index 1 sends RMS and removes
            // it. Any other index sends mean and leaves the list as it is.
            int index = cmbxTransferType.SelectedIndex;
            Display.SIGNAL_CAL_TYPE type = Display.SIGNAL_CAL_TYPE.SIGNAL_CAL_MEAN;

            switch (index)
            {
                //均值
                case 0:
                    SetValue(false);
                    break;
                //有效值
                case 1:
                    type = Display.SIGNAL_CAL_TYPE.SIGNAL_CAL_RMS;
                    SetValue(true);
                    break;
            }
            ExtFun.SendCmd(this.chat, 106, (int)type, null);
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        /// <summary>
        /// isDel true removes the lastKey entry and false adds it as "Overall". The combo is
        /// rebound only when the dictionary actually changes. With no current selection, nothing is
        /// done.
        /// </summary>
        private void SetValue(bool isDel)
        {
            int index = m_Order.SelectedIndex;
            var item = m_Order.SelectedValue;

            if (item == null)
            {
                return;
            }
            if (isDel)
            {
                if (dict.ContainsKey(lastKey))
                {
                    dict.Remove(lastKey);
                    BindData(m_Order, dict, index, item);
                }
            }
            else
            {
                if (!dict.ContainsKey(lastKey))
                {
                    dict.Add(lastKey, "Overall");
                    BindData(m_Order, dict, index, item);
                }
            }

        }
        /// <summary>
        /// 实现自动选中上一项
        /// </summary>
        /// <param name="combo">绑定的控件</param>
        /// <param name="source">数据字典</param>
        /// <param name="index">选择的索引</param>
        private void BindData(ComboBox combo, Dictionary<int, string> source, int index, object item)
        {
            // Clearing first forces the combo to reread the dictionary, which was changed in place
            // and is the same instance.
            combo.ItemsSource = null;
            combo.ItemsSource = source;

            // The previous selected value must parse as an int key. If the key is still present it
            // is reselected; for example, "Overall" 40 removed when switching to RMS falls back to
            // the first entry.
            var key = int.Parse(item.ToString());

            if (combo.Items.Count > index && source.ContainsKey(key))
            {
                combo.SelectedValue = key;
            }
            else
            {
                combo.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 根据下位机状态取默认值
        /// </summary>
        private int GetSelectIndex()
        {
            // Returns 0 when the query leaves m_wParam null, which sends AddOrder down its
            // default-selection branch.
            QueryCommand qcRec = new QueryCommand(73);
            ExtFun.QueryCmd(chat, qcRec, 73, null, null);
            if (qcRec.m_wParam == null)
            {
                return 0;
            }
            return ((int)qcRec.m_wParam);
        }
        private void AddOrder(int orderLimit, int cycleCount, List<Algorithm.SignalInfo> signalTypes)
        {
            //反复设置Order，主要是为了选中上一次的项，加入边界判断
            int index = GetSelectIndex();

            m_Order.ItemsSource = null;
            // Computed before the list is built so that SetValue later knows which key is the
            // "Overall" entry.
            lastKey = orderLimit * cycleCount;

            dict = FenbeVel.CtrlExtFun.BuildOrder(orderLimit, cycleCount, true);

            FenbeVel.CtrlExtFun.BindData(this.m_Order, dict, "Value", "Key", null);
            // A positive value from query 73 is treated as a key; the loop turns it into a
            // position. For example, keys [1, 2, 4, 40] and value 4 give index 2.
            if (index > 0)
            {
                int[] cycles = dict.Keys.ToArray();

                for (int i = 0; i < cycles.Length; i++)
                {
                    if (cycles[i] == index)
                    {
                        index = i;
                        break;
                    }
                }
                this.m_Order.SelectedIndex = index;
            }
            else
            {
                // Only the first signal's type is checked: type 38 selects the first entry, and
                // anything else selects the entry whose value equals cycleCount.
                if (signalTypes[0].SignalType == 38)
                {
                    m_Order.SelectedIndex = 0;
                }
                else
                {
                    this.m_Order.SelectedValue = cycleCount;
                }
            }
            // The SelectionChanged handler is detached during ReloadParam, so the initial
            // selection is sent to the chat by this explicit call.
            cbbOrder_SelectionChanged(null, null);
        }

        private void TakeNum_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal window owned by the main window for this chat; the call blocks until
            // it closes.
            TakeDataWindow takeDataWindow = new TakeDataWindow(this.chat);

            takeDataWindow.Owner = Application.Current.MainWindow;
            takeDataWindow.ShowDialog();
        }
    }
}
