/*
 * Provides the settings panel for a polar display. It reads the current order, speed-visibility
 * and refresh settings from a Chat through numbered queries and shows them in combo boxes and a
 * checkbox. Each user change is sent back to the Chat as an operate command. SetChat or ResetParam
 * runs ReloadParam, which detaches the change handlers, fills the controls from the query results
 * and reattaches the handlers, so loading values does not echo commands back. The selected refresh
 * unit decides which of two span tables feeds the span box, and choosing the zero-valued span
 * entry switches that box to typed input.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;
using ObdeVio;
using FenbeVel;
namespace ViewControl
{
    /// <summary>
    /// PolarView.xaml 的交互逻辑
    /// </summary>
    public partial class PolarView : UserControl, IParamControl
    {
        /// <summary>
        /// Target of every query and command. It is null until SetChat runs, and ReloadParam does
        /// nothing while it is null.
        /// </summary>
        private Chat _Chat;

        /// <summary>
        /// Span choices for every unit except the first. The extra localized entry maps to 0, which
        /// marks typed entry in the span box.
        /// </summary>
        private Dictionary<string, int> m_RefreshSpanTime;
        /// <summary>
        /// Span choices for unit index 0, keyed by their decimal text so the Key member can be
        /// displayed.
        /// </summary>
        private Dictionary<string, int> m_RefreshSpanDot;

        /// <summary>
        /// Localized unit names. The selected string itself is sent with each screen-time command,
        /// and GetRefreshUnit matches incoming text against these names.
        /// </summary>
        private string[] m_RefreshUnit;
        /// <summary>
        /// One query object is reused by every BindData call, so each callback reads m_wParam
        /// before the next query overwrites it.
        /// </summary>
        private QueryCommand argrQueryCmd;
        private ParamControlUtil m_ParaCtrlUtil;
        /// <summary>
        /// Order range last used to build cbbOrder, cached so the list is rebuilt only when the
        /// Chat reports a different range. Both fields start at 0.
        /// </summary>
        private int m_orderUplimit;
        private float m_orderCyclu;

        public PolarView() : base()
        {
            //初始化成员
            m_RefreshSpanTime = new Dictionary<string, int>();
            m_RefreshSpanTime.Add("1", 1);
            m_RefreshSpanTime.Add("2", 2);
            m_RefreshSpanTime.Add("5", 5);
            m_RefreshSpanTime.Add("20", 20);
            m_RefreshSpanTime.Add("50", 50);
            m_RefreshSpanTime.Add("100", 100);
            m_RefreshSpanTime.Add(ObdeVio.MultiLanguage.GetText(3307), 0);
            //刷新时间Dot方式
            m_RefreshSpanDot = new Dictionary<string, int>();
            // Powers of two from 2^6 to 2^16, giving eleven entries: 64, 128 and so on up to
            // 65536.
            for (int ii = 6; ii < 17; ii++)
            {
                int t_sec = (int)Math.Pow(2.0f, ii);
                m_RefreshSpanDot.Add(t_sec.ToString(), t_sec);
            }
            m_RefreshUnit = new string[] { 
                ObdeVio.MultiLanguage.GetText(3303),
                ObdeVio.MultiLanguage.GetText(3304),
                ObdeVio.MultiLanguage.GetText(3305),
                ObdeVio.MultiLanguage.GetText(3306)
            };
           
            this.argrQueryCmd = new QueryCommand(76);

            // Lets XAML bindings resolve against the control itself.
            this.DataContext = this;
			
            //设置界面

            InitializeComponent();

            this.commonSetup.ckbox_Sync.Uid = "D177FA95-FD0E-430F-8C96-250FF303585C";

            // 隐藏控件        
            this.commonSetup.HideCtrl(CommonSetup.CtrlType.LastSize);
            // 隐藏控件     
            this.commonSetup.HideCtrl(CommonSetup.CtrlType.WinMove);
            // 隐藏控件     
            this.commonSetup.HideCtrl(CommonSetup.CtrlType.HelpFile);

            //绑定参数
            FenbeVel.WpfExtFun.AddItems(this.cbbRefreshUnit, this.m_RefreshUnit);

            //设置默认值
            this.cbbRefreshUnit.SelectedIndex = 0;
            // Starts on the dot table to match unit index 0, selected above. No change handlers
            // are attached yet, so neither assignment sends anything.
            FenbeVel.CtrlExtFun.BindData(this.cbbRefreshSpan, this.m_RefreshSpanDot, "Key", "Value", null);
        }
        #region override methods
        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this._Chat = chat;
            // Created once and reused on later SetChat calls. Its existence also lets DeleteEvents
            // proceed.
            if (this.m_ParaCtrlUtil == null)
            {
                this.m_ParaCtrlUtil = new ParamControlUtil();
            }
            this.m_ParaCtrlUtil.SetChat(chat);
            this.commonSetup.ParamCtrlUtil = this.m_ParaCtrlUtil;
            ReloadParam();
        }

        public void ResetParam()
        {
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
            //空实现
        }

        public void AddChildControl(System.Windows.Controls.UserControl control)
        {
            //空实现
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
        }

        /// <summary>
        /// Pushes the current control state to the Chat by calling the handlers directly. They
        /// ignore sender and args, so null is passed.
        /// </summary>
        public void RefreshChatParam()
        {
            cbbRefreshUnit_SelectionChanged(null, null);
            cbbOrder_SelectionChanged(null, null);
            CheckedChanged(null, null);
        }
        #endregion
        private void ReloadParam()
        {
            if (this._Chat == null)
                return;
            // Handlers are detached first so the programmatic selections below send nothing back
            // to the Chat; AddEvents at the end restores them. On the first load the removals have
            // no effect.
            DeleteEvents();

            // If query 76 fails, the -1 default makes the range check below skip the order-list
            // rebuild.
            int m_p_order_uplimit = -1;
            int m_p_order_cyclu = 1;

            //绑定数据
            this.BindData(76, new Action<object>(delegate(object item)
            {
                // BindData runs the callback synchronously, so these captured locals already hold
                // the query results when the range check below runs.
                m_p_order_uplimit = (int)item;
            }));

            this.BindData(77, new Action<object>(delegate(object item)
            {
                m_p_order_cyclu = (int)item;
            }));

            if (m_p_order_uplimit >= 0 && m_p_order_cyclu >= 0)
            {
                // Rebuild only when the range differs from the cache. For example, reporting 50
                // and 1 twice in a row keeps the existing list and its selection.
                if (m_p_order_uplimit != this.m_orderUplimit || m_p_order_cyclu != this.m_orderCyclu)
                {
                    this.cbbOrder.ItemsSource = null;
                    FenbeVel.CtrlExtFun.BindData(this.cbbOrder, FenbeVel.CtrlExtFun.BuildOrder(m_p_order_uplimit, m_p_order_cyclu, true), "Value", "Key", null);
                    this.m_orderUplimit = m_p_order_uplimit;
                    this.m_orderCyclu = m_p_order_cyclu;
                }
            }

            this.BindData(73, new Action<object>(delegate(object item)
            {
                int order = (int)item;
                if (order > 0)
                {
                    // The order is used as an item index and raised to at least the cycle. With a
                    // cycle of 2, order 1 selects index 2 and order 5 selects index 5.
                    this.cbbOrder.SelectedIndex = order < m_p_order_cyclu ? m_p_order_cyclu : order;
                }
                else if (this.cbbOrder.SelectedIndex < 0)
                {
                    // No positive order and nothing selected, so the first item is chosen.
                    this.cbbOrder.SelectedIndex = 0;
                }
                else
                {
                    // Handlers are detached at this point, so the existing selection is sent
                    // explicitly.
                    cbbOrder_SelectionChanged(null, null);
                }
            }));

            this.BindData(78, new Action<object>(delegate(object item)
            {
                this.chkCanSpeed.IsChecked = (bool)item;
            }));

            this.BindData(79, new Action<object>(delegate(object item)
            {
                // Unit text that is unknown or missing falls back to index 0.
                this.cbbRefreshUnit.SelectedIndex = GetRefreshUnit(item as string);
            }));

            this.BindData(80, new Action<object>(delegate(object item)
            {
                // A value of 0 selects the first span entry. Any other value selects by the Value
                // member, which is the combo's selected-value path.
                if ((int)item == 0)
                {
                    this.cbbRefreshSpan.SelectedIndex = 0;
                }
                else
                {
                    this.cbbRefreshSpan.SelectedValue = (int)item;
                }
            }));

            AddEvents();
        }

        /// <summary>
        /// Linear search of the unit names. It returns the matching index (the third name gives 2),
        /// or 0 when unit is null or not found.
        /// </summary>
        int GetRefreshUnit(string unit)
        {
            int index = 0;
            for (; index < this.m_RefreshUnit.Length; index++)
            {
                if (this.m_RefreshUnit[index] == unit)
                {
                    break;
                }
            }
            if (index == this.m_RefreshUnit.Length)
            {
                return 0;
            }
            return index;
        }

        #region private
        /// <summary>
        /// Calls func with the query's m_wParam only when QueryCmd reports success. On failure func
        /// is skipped and the control keeps its current value.
        /// </summary>
        private void BindData(int queryID, Action<object> func)
        {
            if (ExtFun.QueryCmd(this._Chat, this.argrQueryCmd, queryID))
            {
                func(this.argrQueryCmd.m_wParam);
            }
        }
        private void AddEvents()
        {
            //绑定事件
            this.cbbRefreshSpan.SelectionChanged += new SelectionChangedEventHandler(cbbRefreshSpan_SelectionChanged);
            // TextChanged is a routed event raised by the combo's inner text box, so it is
            // attached with AddHandler instead of a CLR event.
            this.cbbRefreshSpan.AddHandler(TextBox.TextChangedEvent, new TextChangedEventHandler(cbbRefreshSpan_TextChanged));
            this.cbbRefreshUnit.SelectionChanged += new SelectionChangedEventHandler(cbbRefreshUnit_SelectionChanged);
            this.cbbOrder.SelectionChanged += new SelectionChangedEventHandler(cbbOrder_SelectionChanged);
            this.chkCanSpeed.Checked += new RoutedEventHandler(CheckedChanged);
            this.chkCanSpeed.Unchecked += new RoutedEventHandler(CheckedChanged);
            this.commonSetup.AddEvents();
        }
        private void DeleteEvents()
        {
            // Without a ParamControlUtil, AddEvents has never run, so there is nothing to remove.
            if (m_ParaCtrlUtil == null)
                return;
            this.commonSetup.DeleteEvents();

            // Removing with fresh delegate instances works because delegates compare equal by
            // target and method.
            this.cbbRefreshSpan.SelectionChanged -= new SelectionChangedEventHandler(cbbRefreshSpan_SelectionChanged);
            this.cbbRefreshSpan.RemoveHandler(TextBox.TextChangedEvent, new TextChangedEventHandler(cbbRefreshSpan_TextChanged));
            this.cbbRefreshUnit.SelectionChanged -= new SelectionChangedEventHandler(cbbRefreshUnit_SelectionChanged);
            this.cbbOrder.SelectionChanged -= new SelectionChangedEventHandler(cbbOrder_SelectionChanged);
            this.chkCanSpeed.Checked -= new RoutedEventHandler(CheckedChanged);
            this.chkCanSpeed.Unchecked -= new RoutedEventHandler(CheckedChanged);
        }
        private void cbbRefreshSpan_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // SelectionChanged is detached while the typed text is handled and reattached at the
            // end, which keeps exactly one subscription.
            this.cbbRefreshSpan.SelectionChanged -= new SelectionChangedEventHandler(cbbRefreshSpan_SelectionChanged);
            if (this.cbbRefreshSpan.SelectedItem != null)
            {
                KeyValuePair<string, int> item = (KeyValuePair<string, int>)this.cbbRefreshSpan.SelectedItem;
                // Only the zero-valued entry accepts typed spans. The text is converted with ToInt
                // and sent with the selected unit name.
                if (item.Value == 0)
                {
                    ExtFun.SendCmd(this._Chat, OPERATE_ID.OPERATE_POLAR_SCREENTIME, this.cbbRefreshUnit.SelectedItem as string, this.cbbRefreshSpan.Text.ToInt());
                }
            }
            this.cbbRefreshSpan.SelectionChanged += new SelectionChangedEventHandler(cbbRefreshSpan_SelectionChanged);
        }
        void CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ExtFun.SendCmd(this._Chat, OPERATE_ID.OPERATE_POLAR_VISIBLECANSPEED, this.chkCanSpeed.IsChecked.Value, null);
        }
        private void cbbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbbOrder.SelectedItem == null)
                return;
            // Items come from BuildOrder as KeyValuePair<int, string>. Key is the order that is
            // sent, and Value is the displayed text.
            KeyValuePair<int, string> item = (KeyValuePair<int, string>)this.cbbOrder.Items[this.cbbOrder.SelectedIndex];
            ExtFun.SendCmd(this._Chat, OPERATE_ID.OPERATE_TABLE_ORDER, item.Key, null);
        }
        private void cbbRefreshSpan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbbRefreshSpan.SelectedItem == null)
                return;
            if (this.cbbRefreshUnit.SelectedItem == null)
                return;
            KeyValuePair<string, int> item = (KeyValuePair<string, int>)this.cbbRefreshSpan.SelectedItem;
            // The zero-valued entry makes the box editable and sends nothing here. The typed value
            // is sent later by cbbRefreshSpan_TextChanged.
            if (item.Value == 0)
            {
                this.cbbRefreshSpan.IsEditable = true;
                return;
            }
            ReceiveOperate();
        }


        private void cbbRefreshUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbbRefreshUnit.SelectedItem == null)
                return;
            // Unit index 0 uses the dot table, and all other units use the time table.
            if (cbbRefreshUnit.SelectedIndex == 0)
            {
                if (this.cbbRefreshSpan.ItemsSource != this.m_RefreshSpanDot)
                {
                    FenbeVel.CtrlExtFun.BindData(this.cbbRefreshSpan, this.m_RefreshSpanDot, "Key", "Value", null);
                    // After swapping tables, the handler returns without sending a command.
                    return;
                }
            }
            else
            {

                if (this.cbbRefreshSpan.ItemsSource != this.m_RefreshSpanTime)
                {
                    FenbeVel.CtrlExtFun.BindData(this.cbbRefreshSpan, this.m_RefreshSpanTime, "Key", "Value", null);
                    return;
                }
            }
            // The right table is already bound, so the current span is resent with the newly
            // selected unit name.
            if (cbbRefreshSpan.SelectedItem == null)
                return;
            ReceiveOperate();
        }
        private void ReceiveOperate()
        {
            // Both callers check for a selected span first, because this cast needs a non-null
            // item.
            KeyValuePair<string, int> span = (KeyValuePair<string, int>)this.cbbRefreshSpan.SelectedItem;
            ExtFun.SendCmd(this._Chat, OPERATE_ID.OPERATE_POLAR_SCREENTIME, this.cbbRefreshUnit.SelectedItem as string, span.Value);
        }
        #endregion
    }
}
