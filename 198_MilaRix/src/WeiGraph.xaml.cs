/*
 * Hosts an amplitude/phase chart for a chosen target and working condition. SetParam hands in the
 * manager, InitView fills the target list, and the saved target and condition indexes are
 * restored. A target change fills the condition list, a condition change loads the analysis
 * results, and the value selector then asks the manager for graph data and rebuilds the WinForms
 * chart in m_Host. Each target or condition change first calls Dispose, which tears down the
 * current chart and left view. The selector handler is attached only after both combo boxes have a
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ObdeVio;

// 赫兹/振幅/相位图表
namespace MilaRix
{
    public partial class WeiGraph : UserControl, ITPAView
    {
        #region 窗口数据变量

        public const string ViewName = "ADDWEIGRAPHVIEW";

        private List<Headparam> m_Headparam;
        private ObservableCollection<string> m_lstTargetNames;
        private ObservableCollection<string> m_lstGongKuangs;
        private ColorControl m_Chart;
        private TPAManagerParam m_TPAManagerParam;
        /// <summary>
        /// Analysis results for the current target and condition. They are loaded in
        /// cmbGongKuang_SelectionChanged and passed to the manager each time the value selector
        /// changes.
        /// </summary>
        private List<AnalysisResulst> lstParam;
        /// <summary>
        /// Unit filled by GetAmpliPhaseData through ref. It is kept so that later line selections
        /// on the chart show values in the same unit.
        /// </summary>
        private string strUnit;
        private List<TPAGraphData> m_ListTPAGraphData;


        #endregion

        public WeiGraph()
        {
            InitializeComponent();
            m_lstGongKuangs = new ObservableCollection<string>();
            m_lstTargetNames = new ObservableCollection<string>();
        }

        /// <summary>
        /// 下拉框，列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void combSelectValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler detaches itself while it works and re-attaches at the end, so it stays
            // subscribed only once.
            this.leftGraphView.combSelectValue.SelectionChanged -= new SelectionChangedEventHandler(combSelectValue_SelectionChanged);
            bool b_channel = true;
            if (this.leftGraphView.combSelectValue.SelectedIndex == 0)
            {
                b_channel = true; //是否的为频响函数结果
            }
            else
            {
                b_channel = false;
            }

            string str_targetName = this.cmbTarget.SelectedItem.ToString();
            string str_gongKuangName = this.cmbGongKuang.SelectedItem.ToString();

            // Needs both combo boxes selected and lstParam loaded. That holds because this handler
            // is attached only in cmbGongKuang_SelectionChanged after both selections exist, and
            // it is removed at the start of each target or condition change.
            m_ListTPAGraphData = m_TPAManagerParam.GetAmpliPhaseData(str_targetName, str_gongKuangName, lstParam, b_channel, ref strUnit);

            this.leftGraphView.colResult.Header = "大小(" + strUnit + ")";
            this.leftGraphView.colInspirit.Header = "激励(" + strUnit + ")";

            InitChart(m_ListTPAGraphData, strUnit);
            // The chosen index is saved in the manager so the next condition change restores the
            // same selection.
            m_TPAManagerParam.selectdb = this.leftGraphView.combSelectValue.SelectedIndex;

            this.leftGraphView.combSelectValue.SelectionChanged += new SelectionChangedEventHandler(combSelectValue_SelectionChanged);
        }

        /// <summary>
        /// 为控件绑定数据源 并关联事件
        /// </summary>
        /// <param name="AddListData">数组数据</param>
        /// <param name="unit">单位</param>
        private void InitChart(List<TPAGraphData> AddListData,string unit)
        {
            // Each call builds a new chart and replaces the host's child. The chart's
            // SelectLineChanged event passes the selected lines to the left view.
            m_Chart = ColorControl.CreatColorControlChart(AddListData, unit);
            m_Chart.SelectLineChanged += new Action<List<WpfLeftGraphParam>>(m_Chart_SelectLineChanged);
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill; //指定控件填充
            m_Host.Child = m_Chart; //添加到wpfHost中
        }

        private void m_Chart_SelectLineChanged(List<WpfLeftGraphParam> lstData)
        {
            this.leftGraphView.SetDatas(lstData, strUnit);
        }

        /// <summary>
        /// 释放控件占用的资源
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            this.leftGraphView.Dispose();
            // Torn down only when a chart exists. The unsubscribe uses a new delegate, which still
            // removes the handler because delegates compare equal by target and method.
            if (m_Chart != null)
            {
                m_Chart.Dispose();
                m_Chart.SelectLineChanged -= new Action<List<WpfLeftGraphParam>>(m_Chart_SelectLineChanged);
            }
        }

        /// <summary>
        /// 去除窗口的事件绑定
        /// </summary>
        private void RemoveEvent()
        {
            this.leftGraphView.combSelectValue.SelectionChanged -= new SelectionChangedEventHandler(combSelectValue_SelectionChanged);
        }

        /// <summary>
        /// 保存图片到剪贴板和指定文件夹内
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_Chart == null)
            {
                return;
            }
            // The bitmap matches the chart's current size. The same image is put on the clipboard
            // and written to the path the manager supplies.
            Bitmap bl = new Bitmap(m_Chart.Width, m_Chart.Height);
            Rectangle rectangle = new Rectangle(System.Drawing.Point.Empty, m_Chart.Size);
            m_Chart.DrawToBitmap(bl, rectangle); //把视图绘制到图片上
            
            //保存到粘贴板中
            System.Windows.Forms.Clipboard.SetImage(bl);
            
            //保存图片到指定文件
            string strPath = m_TPAManagerParam.ImageSavePath();
            bl.Save(strPath);
        }

        #region ITPAView 成员

        /// <summary>
        /// 从组件主机传值过来 分析工况结果
        /// </summary>
        /// <param name="_TPAManagerParam"></param>
        public void SetParam(TPAManagerParam _TPAManagerParam)
        {
            m_TPAManagerParam = _TPAManagerParam;
            m_Headparam = m_TPAManagerParam.m_Headparam; //从组件管理器中获取数据，显示在界面上
            InitView();  //初始化窗口
            if (this.cmbTarget.Items != null)
            {
                // The target index is restored before the condition index because the target
                // handler rebuilds the condition list that the condition index refers to.
                this.cmbTarget.SelectedIndex = m_TPAManagerParam.m_SelectIndex.TargetSelect;  //将窗口选中项还原为 标志工况选中项
            }
            if (cmbGongKuang.Items!=null)
            {
                this.cmbGongKuang.SelectedIndex = m_TPAManagerParam.m_SelectIndex.GongKuangSelect;
            }
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        private void InitView()
        {
            m_lstTargetNames.Clear();

            //软件最开始加载是 加载目标名称到 目标下拉框里
            foreach (Headparam param in m_Headparam)
            {
                // Target names are added in m_Headparam order, which lets
                // cmbTarget_SelectionChanged use the selected index directly as an index into
                // m_Headparam.
                m_lstTargetNames.Add(param.m_targetHeadName);
            }

            this.cmbGongKuang.ItemsSource = this.m_lstGongKuangs; //工况
            this.cmbTarget.ItemsSource = this.m_lstTargetNames;   //目标
        }

        /// <summary>
        /// 返回本界面
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// 目标下拉框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTarget_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.leftGraphView.combSelectValue.SelectionChanged -= new SelectionChangedEventHandler(combSelectValue_SelectionChanged); //去除下拉框中事件绑定

            // Any target change disposes the current chart and left view before the condition list
            // is rebuilt.
            Dispose();
            // SelectedIndex is -1 when the selection is cleared; then only the condition list is
            // emptied.
            if (cmbTarget.SelectedIndex < 0)
            {
                m_lstGongKuangs.Clear();
                return;
            }
            List<HeadLisGongKuangParam> tgpm = m_Headparam[this.cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            m_lstGongKuangs.Clear();
            foreach (HeadLisGongKuangParam param in tgpm)
            {
                m_lstGongKuangs.Add(param.m_HeadGongKuangName);
            }

            // Recorded so SetParam can restore this target later.
            m_TPAManagerParam.m_SelectIndex.TargetSelect = this.cmbTarget.SelectedIndex;
        }

        /// <summary>
        /// 工况下拉框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbGongKuang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.leftGraphView.combSelectValue.SelectionChanged -= new SelectionChangedEventHandler(combSelectValue_SelectionChanged);
            Dispose();
            if (this.cmbTarget.SelectedItem != null && this.cmbGongKuang.SelectedItem != null)
            {
                string str_targetName = this.cmbTarget.SelectedItem.ToString();
                string str_gongKuangName = this.cmbGongKuang.SelectedItem.ToString();
                // Loaded once per condition; later changes of the value selector reuse this list.
                lstParam = m_TPAManagerParam.GetAnalysisResulst(str_targetName, str_gongKuangName);

                this.leftGraphView.combSelectValue.SelectionChanged += new SelectionChangedEventHandler(combSelectValue_SelectionChanged);
                // Because the handler was re-attached just above, this assignment rebuilds the
                // chart when it changes the selector's index.
                this.leftGraphView.combSelectValue.SelectedIndex = m_TPAManagerParam.selectdb;

                m_TPAManagerParam.m_SelectIndex.GongKuangSelect = this.cmbGongKuang.SelectedIndex;
            }
        }

        #endregion
    }
}
