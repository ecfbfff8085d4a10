/*
 * Provides the parameter panel for the detection chart: a curve data type selector, six statistic
 * check boxes, a total statistic selector, and add, preview and export buttons. Each choice is
 * written into the DetectCtrlAttri taken from the manager's AirParam, and the DetectControl that
 * owns the chart set through SetChat is then notified. Init loads the controls from the stored
 * values before it attaches the handlers, so that loading fires no change handler.
 * AdjustCtrlStatus enables the controls according to the current function and signal type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;


namespace ViewControl
{
    /// <summary>
    /// Pairs a localized name shown in cmbTotal with the integer stored in m_nTotalStatSel when
    /// that name is chosen.
    /// </summary>
    public class TotalStatItem
    {
        public string Name { get; set; }

        public int Value { get; set; }
    }

    /// <summary>
    /// DetectView.xaml 的交互逻辑
    /// </summary>
    public partial class DetectView : UserControl, IParamControl
    {
        /// <summary>
        /// 图表
        /// </summary>
        private Display.Chat chat;
        /// <summary>
        /// 控制属性
        /// </summary>
        private DetectCtrlAttri m_CtrlAttri;
        /// <summary>
        /// 检测管理
        /// </summary>
        private DetectManage m_DetectManage;
        /// <summary>
        /// Bound as cmbTotal's ItemsSource; items are added only in the constructor.
        /// </summary>
        private ObservableCollection<TotalStatItem> m_StatItems;

        /// <summary>
        /// Split at commas into the data type entries in order; Init and the selection handler
        /// treat index 0 as curve data type 0 and any other index as 1.
        /// </summary>
        string[] m_strDataType = ObdeVio.MultiLanguage.GetText(32781).Split(',');

        public DetectView()
        {
            InitializeComponent();

            foreach (string type in m_strDataType)
            {
                cbDataType.Items.Add(type);
            }

            //总体
            m_StatItems = new ObservableCollection<TotalStatItem>();
            {
                // Names and values are paired by position, so the value text needs at least as
                // many comma-separated entries as the name text; each value is converted with
                // ExtFun.ToInt.
                string[] strName = ObdeVio.MultiLanguage.GetText(32797).Split(',');
                string[] strValue = ObdeVio.MultiLanguage.GetText(32798).Split(',');
                for (int i = 0; i < strName.Length; i++)
                {
                    m_StatItems.Add(new TotalStatItem { Name = strName[i], Value = ObdeVio.ExtFun.ToInt(strValue[i]) });
                }
                cmbTotal.ItemsSource = m_StatItems;
            }
        }

        /// <summary>
        /// 窗体加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DetectView_Loaded(object sender, RoutedEventArgs e)
        {
            // chat comes from SetChat; on load the owning DetectControl updates its signals, and a
            // parent of any other type is skipped.
            DetectControl detectControl = chat.m_Parent as DetectControl;
            if (detectControl != null)
            {
                detectControl.UpdateSignal();
            }
        }

        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="detectManage">检测管理</param>
        public void Init(DetectManage detectManage)
        {
            this.m_DetectManage = detectManage;
            // The controls below are loaded from this attribute object, and the handlers write
            // changes back into it.
            this.m_CtrlAttri = detectManage.AirParam.m_CtrlAttri;

            // Any non-zero stored type selects the second entry, so a stored 2 shows as index 1
            // and is only rewritten to 1 when the user changes the selection, because the handler
            // is not yet attached.
            if (m_CtrlAttri.m_nCurveDataType == 0)
            {
                cbDataType.SelectedIndex = 0;
            }
            else
            {
                cbDataType.SelectedIndex = 1;
            }
            // The check boxes map to m_bStat as 0 total, 1 PSP, 2 VIR, 3 peak, 4 max and 5 min,
            // the same indices the click handlers write.
            cbTotal.IsChecked = m_CtrlAttri.m_bStat[0];
            cbVIR.IsChecked = m_CtrlAttri.m_bStat[2];
            cbPSP.IsChecked = m_CtrlAttri.m_bStat[1];
            cbMax.IsChecked = m_CtrlAttri.m_bStat[4];
            cbMin.IsChecked = m_CtrlAttri.m_bStat[5];
            cbPeak.IsChecked = m_CtrlAttri.m_bStat[3];

            //设置选择
            for (int i = 0; i < cmbTotal.Items.Count; i++)
            {
                // Selects the first item whose Value equals the stored selection; if none matches,
                // cmbTotal keeps no selection.
                TotalStatItem item = cmbTotal.Items[i] as TotalStatItem;
                if (item.Value == m_CtrlAttri.m_nTotalStatSel)
                {
                    cmbTotal.SelectedItem = cmbTotal.Items[i];
                    break;
                }
            }

            //添加事件
            AddEvent();
        }
        #endregion

        #region IParamControl 成员

        /// <summary>
        /// 获取参数控件
        /// </summary>
        /// <returns></returns>
        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
            // The handlers reach DetectControl through chat.m_Parent and dereference chat, so
            // SetChat must come before Loaded or any user action.
            this.chat = chat;
        }

        public void ResetParam()
        {
            // Re-applies the enable rules from the function ID and signal type stored in the
            // control attribute.
            AdjustCtrlStatus(this.m_CtrlAttri.m_nDetectFuncID, this.m_CtrlAttri.m_nSignalType);
        }

        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(UserControl control)
        {

        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            // This panel offers no view sync check box, so callers receive null.
            return null;
        }

        #endregion

        /// <summary>
        /// Example: function 2 with signal type 1 disables the data type selector and all six
        /// statistic boxes but enables add, preview and export; function 0 disables everything.
        /// </summary>
        public void AdjustCtrlStatus(int nDetectFuncID, int nDetectSignalType)
        {
            //数据类型
            cbDataType.IsEnabled = (nDetectFuncID == 1);
            cbTotal.IsEnabled = cbVIR.IsEnabled = cbPSP.IsEnabled = cbMax.IsEnabled = cbMin.IsEnabled = cbPeak.IsEnabled=(nDetectFuncID != 0&&nDetectSignalType==0);
            btAdd.IsEnabled = (nDetectFuncID != 0);
            btPreview.IsEnabled = (nDetectFuncID != 0);
            btExport.IsEnabled = (nDetectFuncID != 0);
        }

        public void DisposeControl()
        {
            // Detaches every handler attached in AddEvent, Loaded included.
            DelEvent();
        }

        #region UI线程

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.Loaded += DetectView_Loaded;
            this.cbDataType.SelectionChanged += cbDataType_SelectionChanged;
            this.cbTotal.Click += cbTotal_Click;
            this.cbVIR.Click += cbVir_Click;
            this.cbPSP.Click += cbPsp_Click;
            this.cbMax.Click += cbMax_Click;
            this.cbMin.Click += cbToMin_Click;
            this.cbPeak.Click += cbPeak_Click;
            this.btAdd.Click += btAdd_Click;
            this.btPreview.Click += btPreview_Click;
            this.btExport.Click += btExport_Click;
            this.cmbTotal.SelectionChanged += cmbTotal_SelectionChanged;
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            this.Loaded -= DetectView_Loaded;
            this.cbDataType.SelectionChanged -= cbDataType_SelectionChanged;
            this.cbTotal.Click -= cbTotal_Click;
            this.cbVIR.Click -= cbVir_Click;
            this.cbPSP.Click -= cbPsp_Click;
            this.cbMax.Click -= cbMax_Click;
            this.cbMin.Click -= cbToMin_Click;
            this.cbPeak.Click -= cbPeak_Click;
            this.btAdd.Click -= btAdd_Click;
            this.btPreview.Click -= btPreview_Click;
            this.btExport.Click -= btExport_Click;
            this.cmbTotal.SelectionChanged -= cmbTotal_SelectionChanged;
        }

        /// <summary>
        /// 数据类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 stores curve data type 0, and any other index, including -1 when nothing is
            // selected, stores 1.
            if (cbDataType.SelectedIndex == 0)
            {
                this.m_CtrlAttri.m_nCurveDataType = 0;
            }
            else
            {
                this.m_CtrlAttri.m_nCurveDataType = 1;
            }
            // The attribute is updated before the owning DetectControl is told of the change.
            DetectControl detectControl = chat.m_Parent as DetectControl;
            if (detectControl != null)
            {
                detectControl.RespondChangeDetectDataType();
            }
        }

        /// <summary>
        /// 总体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbTotal_Click(object sender, RoutedEventArgs e)
        {
            cbStatClick(sender, 0);
        }

        /// <summary>
        /// VIR
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbVir_Click(object sender, RoutedEventArgs e)
        {
            cbStatClick(sender, 2);
        }

        /// <summary>
        /// PSP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbPsp_Click(object sender, RoutedEventArgs e)
        {
            cbStatClick(sender, 1);
        }

        /// <summary>
        /// 最大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbMax_Click(object sender, RoutedEventArgs e)
        {
            cbStatClick(sender, 4);
        }

        /// <summary>
        /// 最小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbToMin_Click(object sender, RoutedEventArgs e)
        {
            cbStatClick(sender, 5);
        }

        /// <summary>
        /// Peak
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbPeak_Click(object sender, RoutedEventArgs e)
        {
            cbStatClick(sender, 3);
        }

        private void cmbTotal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is null when it is cleared, and then nothing is stored.
            if (cmbTotal.SelectedItem != null)
            {
                TotalStatItem item = cmbTotal.SelectedItem as TotalStatItem;
                // Stores the item's Value, not its position in the list, before the manager is
                // notified.
                this.m_CtrlAttri.m_nTotalStatSel = item.Value;
                //通知检测管理改变
                this.m_DetectManage.ChangeTotalValue();
            }
        }

        /// <summary>
        /// 统计点击事件
        /// </summary>
        /// <param name="sender">CheckBox</param>
        /// <param name="nStatType">统计类型：0表示总体统计,1psp,2vir,3peak,4max,5min</param>
        private void cbStatClick(object sender, int nStatType)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }
            // The flag at nStatType is updated before DetectControl is asked to refresh its time
            // statistic items.
            this.m_CtrlAttri.m_bStat[nStatType] = cb.IsChecked.Value;

            DetectControl detectControl = chat.m_Parent as DetectControl;
            if (detectControl != null)
            {
                detectControl.RespondChangeTimeStatItems();
            }
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add, preview and export only forward to the owning DetectControl; without such a
            // parent the click does nothing.
            DetectControl detectControl = chat.m_Parent as DetectControl;
            if (detectControl != null)
            {
                detectControl.AddPreviewRecord();
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btPreview_Click(object sender, RoutedEventArgs e)
        {
            DetectControl detectControl = chat.m_Parent as DetectControl;
            if (detectControl != null)
            {
                detectControl.ShowPreviewResult();
            }
        }

        /// <summary>
        /// 导出图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btExport_Click(object sender, RoutedEventArgs e)
        {
            DetectControl detectControl = chat.m_Parent as DetectControl;
            if (detectControl != null)
            {
                detectControl.ExportPicture();
            }
        }
        #endregion
    }
}
