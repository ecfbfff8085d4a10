/*
 * Binds a parameter panel to a TableChat: SetChat stores the chart and control, ResetParam copies
 * the chart's settings into the controls, and each control's handler writes a user change straight
 * back through a TableChat setter. ResetParam detaches the handlers before filling the controls
 * and reattaches them afterwards, so programmatic updates are not written back into the chart.
 * SetVisibility shows the order picker only for Bode models, and shows the axis, single-value,
 * row-count and store options only when the chart holds list data. DisposeControl detaches the
 * handlers, while SetViewSync, AddChildControl and GetViewSyncCheckBox do nothing or return null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using Display;
using Algorithm;
using System.Windows.Input;


namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class TableView : UserControl,IParamControl
    {
        /// <summary>
        /// Chart whose settings the panel reads and writes; it is null until SetChat runs, and
        /// ResetParam and every handler dereference it.
        /// </summary>
        private TableChat m_TableChat;
        /// <summary>
        /// 操作Form交互性
        /// </summary>
        private TableControl m_TableControl;

        /// <summary>
        /// 内部命令
        /// </summary>
        private Display.QueryCommand qCmd;
        public TableView()
        {
            qCmd = new QueryCommand(72);
            new CtrlContextMenu(this);
            InitializeComponent();
        }
        /// <summary>
        /// 获取参数控制框对象，单条曲线设置参数面板使用
        /// </summary>
        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// 设置显示图对象，一个曲线设置面板的
        /// </summary>
        /// <param name="chat"></param>
        public void SetChat(Chat chat,CommonControl control)
        {
            // The as casts yield null when the arguments are not TableChat or TableControl, and
            // ResetParam then dereferences the chart.
            m_TableChat = chat as TableChat;
            m_TableControl = control as TableControl;
            ResetParam();
        }

        /// <summary>
        /// 重置参数界面
        /// </summary>
        public void ResetParam()
        {
            // Handlers are removed first so that setting Value, SelectedIndex and IsChecked below
            // does not fire them and write the same values back; AddEvent at the end restores
            // them.
            RemoveEvent();
            SetVisibility();
            digitalControl.Value = m_TableChat.GetDigitalCount();
            // Index 0 means relative mode and index 1 the other mode; cmbXCalType_SelectionChanged
            // reads the index with the same mapping.
            cmbXCalType.SelectedIndex = m_TableChat.GetIsRelative() ? 0 : 1;
            if (m_TableChat.GetIsSFM())
            {
                rbXAxisEdit1.IsChecked = true;
                rbXAxisEdit2.IsChecked = false;
            }
            else
            {
                rbXAxisEdit1.IsChecked = false;
                rbXAxisEdit2.IsChecked = true;
            }
            cbSingleValue.IsChecked = m_TableChat.GetIsIsSingleValue();//判断表格是否为单值模式
            nbMinWidth.Value = m_TableChat.GetInitMinWidth();
            txtShowLine.Text = m_TableChat.GetRowCount().ToString();
            cbIsStoreData.IsChecked = m_TableChat.GetIsStoreData();
            // InitOrder fills and selects cbbOrder while the handlers are still detached, so
            // rebuilding the list does not call SetOrder.
            InitOrder();           
            AddEvent();
        }

        /// <summary>
        /// 根据图形界面状态控制界面各个控件的可见性
        /// </summary>
        private void SetVisibility()
        {
            // Every optional control is hidden first and the checks below show only the ones that
            // apply, so calling this again after a mode change hides what no longer applies.
            // Hidden keeps layout space for tbXAxiesType and disType, while Collapsed frees it.
            tbOrder.Visibility = Visibility.Collapsed;
            //设置X轴标定
            tbXAxiesType.Visibility = Visibility.Hidden;
            disType.Visibility = Visibility.Hidden;
            cbSingleValue.Visibility = Visibility.Collapsed;
            tbShowLine.Visibility = Visibility.Collapsed;
            txtShowLine.Visibility = Visibility.Collapsed;
            //是否参与成图自动保存
            cbIsStoreData.Visibility = Visibility.Collapsed;
            //配置Order
            ModelType modelType = m_TableChat.GetModelType();
            if (modelType == ModelType.Bode)
            {
                tbOrder.Visibility = Visibility.Visible;
            }
            // Charts without list data stop here, so the axis, single-value, row-count and store
            // controls stay hidden.
            if (!m_TableChat.IsListData())
                return;
            tbXAxiesType.Visibility = Visibility.Visible;
            // disType is shown only in relative mode, which is why cmbXCalType_SelectionChanged
            // calls this method again.
            if (m_TableChat.GetIsRelative())
            {
                disType.Visibility = Visibility.Visible;
            }
            cbSingleValue.Visibility = Visibility.Visible;
            tbShowLine.Visibility = Visibility.Visible;
            txtShowLine.Visibility = Visibility.Visible;
            cbIsStoreData.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 根据谱数据初始化显示窗口Order
        /// </summary>
        private void InitOrder()
        {
            // Without a Bode signal or either order parameter, the method returns early and
            // cbbOrder keeps whatever items it already had.
            Signal signal = m_TableChat.GetBodeSignal();
            if (signal == null)
                return;
            int orderNum = 0;
            int orderRes = 1;
            {
                object tObj;
                if (!signal.GetParamValue("ORDER_UPLIMIT", null, out tObj) )
                    return;
                // The cast assumes the parameter is a boxed int; any other type throws
                // InvalidCastException.
                orderNum = (int)tObj;
            }
            {
                object tObj;
                if (!signal.GetParamValue("ORDER_RESOLUTION", null, out tObj))
                    return;
                orderRes = (int)tObj;
            }
            // The items are KeyValuePair<int,string> entries built from the upper limit and the
            // resolution; cbbOrder_SelectionChanged passes the selected Key to SetOrder.
            this.cbbOrder.BindData(CtrlExtFun.BuildOrder(orderNum, orderRes, true), "Value", "Key");
            int realOrder = m_TableChat.GetOrder();
            // When the chart's order equals orderNum * orderRes, the first item is selected;
            // otherwise the order is used directly as the index, e.g. order 3 selects the fourth
            // item.
            if (realOrder != orderNum * orderRes)
                cbbOrder.SelectedIndex = realOrder;
            else
                cbbOrder.SelectedIndex = 0;
        }

        /// <summary>
        /// 设置视图同步
        /// </summary>
        /// <param name="bSync"></param>
        public void SetViewSync(bool bSync)
        {

        }
        /// <summary>
        /// 增加子窗口
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(UserControl control)
        {

        }
        /// <summary>
        /// 获取同步视图复选框
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            // The panel has no view-sync checkbox, so the result is always null.
            return null;
        }
        /// <summary>
        /// 释放界面实现
        /// </summary>
        public void DisposeControl()
        {
            // Detaching the handlers stops the controls from making further calls into
            // m_TableChat.
            RemoveEvent();
        }
        /// <summary>
        /// 移除事件响应
        /// </summary>
        private void RemoveEvent()
        {
            // Removal mirrors AddEvent handler for handler; delegates built from the same target
            // and method compare equal, so a new delegate here removes the one that was added.
            rbXAxisEdit1.Click -= new RoutedEventHandler(rbXAxisEdit1_Click);
            cmbXCalType.SelectionChanged -= new SelectionChangedEventHandler(cmbXCalType_SelectionChanged);
            cbbOrder.SelectionChanged -= new SelectionChangedEventHandler(cbbOrder_SelectionChanged);
            digitalControl.ValueChanged -= new RoutedEventHandler(digitalControl_ValueChanged);
            txtShowLine.KeyDown -= new KeyEventHandler(txtShowLine_KeyDown);
            txtShowLine.LostFocus -= new RoutedEventHandler(txtShowLine_LostFocus);
            cbSingleValue.Click -= new RoutedEventHandler(cbSingleValue_Click);
            nbMinWidth.ValueChanged -= new RoutedEventHandler(nbMinWidth_ValueChanged);
            // rbXAxisEdit2 shares rbXAxisEdit1_Click because checking either radio button changes
            // rbXAxisEdit1's state, which is all that handler reads.
            rbXAxisEdit2.Click -= new RoutedEventHandler(rbXAxisEdit1_Click);
            cbIsStoreData.Click-=new RoutedEventHandler(cbIsStoreData_Click);
        }
        /// <summary>
        /// 增加事件响应
        /// </summary>
        private void AddEvent()
        {
            this.cbbOrder.SelectionChanged += new SelectionChangedEventHandler(cbbOrder_SelectionChanged);
            this.cmbXCalType.SelectionChanged += new SelectionChangedEventHandler(cmbXCalType_SelectionChanged);
            this.rbXAxisEdit1.Click += new RoutedEventHandler(rbXAxisEdit1_Click);
            digitalControl.ValueChanged += new RoutedEventHandler(digitalControl_ValueChanged);
            nbMinWidth.ValueChanged += new RoutedEventHandler(nbMinWidth_ValueChanged);            
            cbSingleValue.Click += new RoutedEventHandler(cbSingleValue_Click);
            rbXAxisEdit2.Click += new RoutedEventHandler(rbXAxisEdit1_Click);
            txtShowLine.LostFocus += new RoutedEventHandler(txtShowLine_LostFocus);
            txtShowLine.KeyDown += new KeyEventHandler(txtShowLine_KeyDown);
            cbIsStoreData.Click += new RoutedEventHandler(cbIsStoreData_Click);
        }
        /// <summary>
        /// 设置是否参与图形自动保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbIsStoreData_Click(object sender, RoutedEventArgs e)
        {
            // The new checked state is written to the chart immediately on each click.
            m_TableChat.SetIsStoreData(cbIsStoreData.IsChecked.Value);
        }

        /// <summary>
        /// 设置要显示的表格行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtShowLine_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {//回车键起作用
                // Enter reuses the LostFocus logic so the count is committed without leaving the
                // box; the null sender and arguments are harmless because that handler ignores
                // them.
                this.txtShowLine_LostFocus(null, null);
            }
        }

        /// <summary>
        /// 设置每页显示多少行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtShowLine_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The current count is captured so that empty or non-numeric text can be reverted,
                // e.g. text "abc" with a count of 20 goes back to "20".
                string lastValue = m_TableChat.GetRowCount().ToString();//先备份下原先的值

                string value = this.txtShowLine.Text;
                if (string.IsNullOrEmpty(value))
                {
                    txtShowLine.Text = lastValue;//为空
                    return;
                }
                int rowCount = 0;
                if (!int.TryParse(value, out rowCount))
                {//解析失败
                    txtShowLine.Text = lastValue;//使用原值
                    return;
                }
                m_TableChat.SetRowCount(rowCount);                
                // The text is reread from the chart, so the box shows what the chart actually
                // stored after SetRowCount.
                txtShowLine.Text = m_TableChat.GetRowCount().ToString();
            }
            catch (Exception)
            {
                // Any exception during parsing or storing resets the box to the chart's current
                // count.
                txtShowLine.Text = m_TableChat.GetRowCount().ToString();//使用原值
            }
        }
        /// <summary>
        /// 最小宽度发声变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void nbMinWidth_ValueChanged(object sender, RoutedEventArgs e)
        {
            
            double minWidth=nbMinWidth.Value;
            // Values under 40 are ignored rather than clamped, so the chart keeps its previous
            // minimum width; e.g. 30 leaves it unchanged, while 40 is stored as 40f.
            if (minWidth < 40)
                return;
            m_TableChat.SetInitMinWidth((float)minWidth);
        }
        /// <summary>
        /// 是否单值模式发声变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbSingleValue_Click(object sender, RoutedEventArgs e)
        {
            m_TableChat.SetIsSingleValue(cbSingleValue.IsChecked.Value);            
        }

        private void rbXAxisEdit1_Click(object sender, RoutedEventArgs e)
        {
            // Both radio buttons route here, and the SFM flag is true exactly when rbXAxisEdit1 is
            // checked.
            bool isSFM=rbXAxisEdit1.IsChecked.Value;
            m_TableChat.SetIsSFM(isSFM);
        }
        /// <summary>
        /// 相对深度/时间标定模式发声变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbXCalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_TableChat.SetIsRelative(cmbXCalType.SelectedIndex == 0);            
            // Visibility is refreshed because disType depends on the relative mode just written.
            SetVisibility();
        }

        void cbbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast relies on InitOrder having bound KeyValuePair<int,string> items; the Key is
            // the order written to the chart.
            KeyValuePair<int, string> kv = (KeyValuePair<int, string>)cbbOrder.SelectedItem;
            m_TableChat.SetOrder(kv.Key);
        }

        void digitalControl_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Each value change is passed to the chart as the new digital count.
            m_TableChat.SetDigitalCount(digitalControl.Value);
        }

    }
}
