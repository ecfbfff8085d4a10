/*
 * Hosts two WinForms CommonPreview charts inside a WPF user control and drives them from three
 * selectors. Picking in cmbTarget refills m_lstGongKuangs from the matching Headparam. Picking in
 * cmbGongKuang loads lstParam and attaches the combSelectValue handler, which loads
 * m_ListTPAGraphData and plots it on both charts. SetParam must run first, because every handler
 * reads m_TPAManagerParam and m_Headparam. Moving the cursor on either chart reloads leftGraphView
 * for that point and copies the cursor to the other chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;

using PreviewControl;
using Algorithm;
using Display;

namespace MilaRix
{
	/// <summary>
	/// PuGraph.xaml 的交互逻辑
	/// </summary>
	public partial class PuGraph : UserControl, ITPAView
	{
        private const string ViewName = "ADDPUGRAPHVIEW";
        #region 构造函数
        public PuGraph()
        {
            InitializeComponent();
            // Both collections are created once and then bound as ItemsSource in InitView, so
            // later code clears and refills them in place instead of replacing them, and the bound
            // combo boxes follow those changes.
            m_lstGongKuangs = new ObservableCollection<string>();
            m_lstTargetNames = new ObservableCollection<string>();
            // Runs after InitializeComponent because it adds the charts to m_Panel and
            // m_PanelXiangWei, which must already exist.
            InitChart();
        }

        private void InitChart()
        {
            // Each chart fills its host panel, and AddAllCursorPosChangedEvent then attaches one
            // shared cursor handler to both charts.
            m_Chart = new CommonPreview();
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(m_Chart);

            m_ChartXiangWei = new CommonPreview();
            m_ChartXiangWei.Dock = System.Windows.Forms.DockStyle.Fill;
            m_ChartXiangWei.InitChat(null);
            m_PanelXiangWei.Controls.Add(m_ChartXiangWei);

            AddAllCursorPosChangedEvent();
        }
        #endregion
        #region 变量

        private List<Headparam> m_Headparam;//数据结构对象
        private ObservableCollection<string> m_lstTargetNames;//目标项名称
        private ObservableCollection<string> m_lstGongKuangs;//发动机工况
        private TPAManagerParam m_TPAManagerParam = null;//目标对象
        private List<AnalysisResulst> lstParam = null;//信号对象
        private string strUnit;

        private List<TPAGraphData> m_ListTPAGraphData;

        private CommonPreview m_Chart;//控件容器
        private CommonPreview m_ChartXiangWei;//控件容器
        private List<Signal> lstSignalData;
        private List<Signal> lstSignalXiangWei;
        /// <summary>
        /// Holds the cursor position of the last moved chart, cast to int and used as the point
        /// index for GetWpfLeftGraphData.
        /// </summary>
        private int nSelect;//当前选中点循环
        #endregion

        #region 资源释放
        /// <summary>
        /// Detaches the combSelectValue handler before disposing leftGraphView, then disposes each
        /// chart that exists and detaches its cursor handler.
        /// </summary>
        public void Dispose()
        {
            //先移除事件
            RemoveEvent();
            leftGraphView.Dispose();
            if (m_Chart != null)
            {
                m_Chart.Dispose();
                m_Chart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            }

            if (m_ChartXiangWei != null)
            {
                m_ChartXiangWei.Dispose();
                m_ChartXiangWei.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            }
        }
        #endregion

        //添加所有控件的光标位置变化事件
        private void AddAllCursorPosChangedEvent()
        {
            m_Chart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_ChartXiangWei.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
        }

        //移除所有控件的光标位置变化事件
        private void RemoveAllCursorPosChangedEvent()
        {
            m_Chart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_ChartXiangWei.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
        }
        #region 加载事件

        private void ChartCursorPosChangedEvent(Object sender, Display.CursorPosChangedArgs e)
        {
            //之前为解决事件死循环问题加上此句，但是无效，因为移除事件在其他控件执行前执行移除，自身无法做响应
            RemoveAllCursorPosChangedEvent();
            CursorInfo cursorInfo = new CursorInfo();
            // Both charts share this handler, so the moved chart is found through
            // e.m_Chat.m_Parent instead of through sender.
            CommonPreview commonPreview = e.m_Chat.m_Parent as CommonPreview;
            commonPreview.GetCursorData(out cursorInfo);
            // For example, a cursor at 12 gives nSelect = 12, leftGraphView shows point 12, and
            // nLeft1 = 12 is copied to the other chart.
            nSelect = (int)cursorInfo.nSelectLeft1;
            leftGraphView.SetDatas(m_TPAManagerParam.GetWpfLeftGraphData(nSelect, m_ListTPAGraphData), strUnit);
            //设置光标信息
            cursorInfo.nLeft1 = nSelect;

            //需要设置的CommonPreview
            List<CommonPreview> lstCommonPreview = GetNeedSetChart(commonPreview);
            //设置每一个控件的光标信息
            foreach (CommonPreview item in lstCommonPreview)
            {
                item.ChangeCursorSelectPos(cursorInfo);
            }
            //之前为解决事件死循环问题加上此句，但是无效，因为移除事件在其他控件执行前执行移除，自身无法做响应
            AddAllCursorPosChangedEvent();
        }

        /// <summary>
        /// Returns every chart except the one passed in. Moving m_Chart yields only
        /// m_ChartXiangWei; an object matching neither chart yields both.
        /// </summary>
        private List<CommonPreview> GetNeedSetChart(CommonPreview commonPreview)
        {
            List<CommonPreview> lstCommonPreview = new List<CommonPreview>();
            if (m_Chart != commonPreview)
            {
                lstCommonPreview.Add(m_Chart);
            }
            if (m_ChartXiangWei != commonPreview)
            {
                lstCommonPreview.Add(m_ChartXiangWei);
            }
            return lstCommonPreview;
        }
        #endregion
        #region ITPAView 成员

        //激活视图基本信息到目标PropertyPartView,包括数据结构对象和目标项的名称
        public void SetParam(TPAManagerParam _TPAManagerParam)
        {
            // Setting cmbTarget.SelectedIndex raises cmbTarget_SelectionChanged whenever the index
            // changes, which fills m_lstGongKuangs, so the saved GongKuang index is applied after
            // the list it points into has been filled.
            m_TPAManagerParam = _TPAManagerParam;
            m_Headparam = m_TPAManagerParam.m_Headparam;
            InitView();
            if (cmbTarget.Items != null)
            {
                cmbTarget.SelectedIndex = m_TPAManagerParam.m_SelectIndex.TargetSelect;
            }
            if (cmbGongKuang.Items != null)
            {
                cmbGongKuang.SelectedIndex = m_TPAManagerParam.m_SelectIndex.GongKuangSelect;
            }
        }

        //初始化视图信息
        private void InitView()
        {
            // Names are added in m_Headparam order, so index i in cmbTarget matches
            // m_Headparam[i], which cmbTarget_SelectionChanged relies on.
            m_lstTargetNames.Clear();
            foreach (var item in m_Headparam)
            {
                m_lstTargetNames.Add(item.m_targetHeadName);
            }
            cmbGongKuang.ItemsSource = m_lstGongKuangs;
            cmbTarget.ItemsSource = m_lstTargetNames;
        }
        #endregion
        #region IViewParam 成员

        //移除事件
        private void RemoveEvent()
        {
            leftGraphView.combSelectValue.SelectionChanged -= combSelectValue_SelectionChanged;
        }

        //余幅值和激励选择更改数据
        private void combSelectValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler is detached here and reattached only after the charts are reloaded, so
            // it does not run nested inside itself.
            leftGraphView.combSelectValue.SelectionChanged -= combSelectValue_SelectionChanged;
            bool IsShow = true;
            // Index 0 passes IsShow = true to GetAmpliPhaseData; any other index passes false.
            if (leftGraphView.combSelectValue.SelectedIndex == 0)
            {
                IsShow = true;
            }
            else
            {
                IsShow = false;
            }
            string strTarget = cmbTarget.SelectedItem.ToString();
            string strGongKuang = cmbGongKuang.SelectedItem.ToString();
            //解析到的数据
            m_ListTPAGraphData = m_TPAManagerParam.GetAmpliPhaseData(strTarget,
                    strGongKuang, lstParam, IsShow, ref strUnit);
            leftGraphView.colResult.Header = "大小(" + strUnit + ")";
            leftGraphView.colInspirit.Header = "激励(" + strUnit + ")";
            lstSignalData = m_TPAManagerParam.CreatListSignal(m_ListTPAGraphData, strUnit, false);
            lstSignalXiangWei = m_TPAManagerParam.CreatListSignal(m_ListTPAGraphData, "°", true);
            if (lstSignalData != null)
            {
                m_Chart.ChangeSelectLine(lstSignalData, true);
            }
            if (lstSignalXiangWei != null)
            {
                m_ChartXiangWei.ChangeSelectLine(lstSignalXiangWei, true);
            }
            // Stored in selectdb so cmbGongKuang_SelectionChanged can restore the same choice on
            // the next pick.
            m_TPAManagerParam.selectdb = leftGraphView.combSelectValue.SelectedIndex;
            leftGraphView.combSelectValue.SelectionChanged += combSelectValue_SelectionChanged;
            // After a reload, leftGraphView always shows point 0, not the current nSelect.
            leftGraphView.SetDatas(m_TPAManagerParam.GetWpfLeftGraphData(0, m_ListTPAGraphData), strUnit);
        }

        #endregion
        #region IView 成员

        //得到具体视图
        public UserControl GetUserControl()
        {
            return this;
        }
        #endregion
        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The charts are stacked vertically on a bitmap as wide as m_Chart: 600x300 and
            // 600x200 give a 600x500 image with the second chart drawn from y = 300.
            System.Drawing.Bitmap bmpAll = new System.Drawing.Bitmap(m_Chart.Width, m_Chart.Height + m_ChartXiangWei.Height);
            System.Drawing.Rectangle Rect1 = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), m_Chart.Size);
            System.Drawing.Rectangle Rect2 = new System.Drawing.Rectangle(new System.Drawing.Point(0, m_Chart.Height), m_ChartXiangWei.Size);

            m_Chart.DrawToBitmap(bmpAll, Rect1);
            m_ChartXiangWei.DrawToBitmap(bmpAll, Rect2);

            System.Windows.Forms.Clipboard.SetImage(bmpAll);
            // The same image is placed on the clipboard and saved to the path that ImageSavePath
            // returns.
            string strPathImage = m_TPAManagerParam.ImageSavePath();
            bmpAll.Save(strPathImage);
        }

        private void cmbTarget_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Detaches the value handler, disposes leftGraphView and clears the signal lists in
            // place before passing them to ChangeSelectLine, so the old lines are dropped before a
            // new target is shown.
            leftGraphView.combSelectValue.SelectionChanged -= combSelectValue_SelectionChanged;
            leftGraphView.Dispose();
            if (lstSignalData != null)
            {
                lstSignalData.Clear();
                m_Chart.ChangeSelectLine(lstSignalData, true);
            }
            if (lstSignalXiangWei != null)
            {
                lstSignalXiangWei.Clear();//发动机工况重复选择
                m_Chart.ChangeSelectLine(lstSignalXiangWei, true);
            }
            // A negative index, such as after the item list is reset, empties the GongKuang list
            // and leaves TargetSelect unchanged.
            if (cmbTarget.SelectedIndex < 0)
            {
                m_lstGongKuangs.Clear();
                return;
            }
            // The combo index is used directly on m_Headparam because InitView filled the names in
            // the same order.
            var headGongKuangs = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            m_lstGongKuangs.Clear();
            foreach (var item in headGongKuangs)
            {
                m_lstGongKuangs.Add(item.m_HeadGongKuangName);
            }
            m_TPAManagerParam.m_SelectIndex.TargetSelect = cmbTarget.SelectedIndex;
        }
        private void cmbGongKuang_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            leftGraphView.combSelectValue.SelectionChanged -= combSelectValue_SelectionChanged;
            leftGraphView.Dispose();
            if (lstSignalData != null)
            {
                lstSignalData.Clear();
                m_ChartXiangWei.ChangeSelectLine(lstSignalData, true);
            }
            if (lstSignalXiangWei != null)
            {
                lstSignalXiangWei.Clear();//发动机工况重复选择
                m_ChartXiangWei.ChangeSelectLine(lstSignalXiangWei, true);
            }
            // When either box has no selection, the value handler stays detached until a later
            // pick.
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null)
            {
                string strTarget = cmbTarget.SelectedItem.ToString();
                string strGongKuang = cmbGongKuang.SelectedItem.ToString();
                lstParam = m_TPAManagerParam.GetAnalysisResulst(strTarget,
                    strGongKuang);

                // The handler is attached before SelectedIndex is set, so restoring selectdb
                // reloads the charts when the index changes; an unchanged index raises no
                // SelectionChanged and loads nothing.
                leftGraphView.combSelectValue.SelectionChanged += combSelectValue_SelectionChanged;
                leftGraphView.combSelectValue.SelectedIndex = m_TPAManagerParam.selectdb;
                m_TPAManagerParam.m_SelectIndex.GongKuangSelect = cmbGongKuang.SelectedIndex;
            }
        }
    }
}
