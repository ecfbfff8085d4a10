/*
 * WPF user control that hosts a WinForms chart view and a data-preview view, and drives a
 * TreeViewController over them. The constructor only builds the XAML, so InitParam must be called
 * before anything else: it takes its interfaces from the main controller, builds the preview and
 * hosts the chart, then creates and renders the tree. A mouse-down on the chart or the preview
 * makes that control the current view; the m_curViewValue setter copies it into the tree
 * controller, which re-renders. Preview area changes are marshalled to the UI thread and skipped
 * while the project is computing. Disepose detaches the handlers and disposes the hosts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ViewControl;
using PreviewControl;
using Algorithm;
using Common;

namespace GalnoDor
{
    /// <summary>
    /// TreeChartsControl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeChartControl : UserControl
    {
        #region 变量

        /// <summary>
        /// 预览显示类
        /// </summary>
        private PreviewControl._PreviewControl m_PreviewControl;
        /// <summary>
        /// 视控件
        /// </summary>
        private CommonControl m_CommonChart;
        /// <summary>
        /// 预览控件
        /// </summary>
        private DataPreview m_DataPreview;
        /// <summary>
        /// 树结构
        /// </summary>
        private TreeViewController m_TreeViewController;
        /// <summary>
        /// 总控制接口
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 联机接口
        /// </summary>
        private IOnLineQuery m_IOnLineQuery;
        /// <summary>
        /// 数据项目接口
        /// </summary>
        private IProject m_IProject;
        /// <summary>
        /// 波形查找接口
        /// </summary>
        private IFindSignal m_FindSignal;
        /// <summary>
        /// 获取硬件信息的接口
        /// </summary>
        private IHardWareCtrl m_IHardWareCtrl;

        /// <summary>
        /// 过程显示接口
        /// </summary>
        private IProcessChatEvent m_IProcessChatEvent;

        /// <summary>
        /// Backing field for the control that has focus; it becomes null after a click on the top
        /// panel.
        /// </summary>
        private CommonControl _CurViewValue;

        #endregion 变量

        #region 属性

        /// <summary>
        /// The setter keeps the tree controller's CurViewValue in step, so it needs
        /// m_TreeViewController to exist, which means InitTree must have run.
        /// </summary>
        private CommonControl m_curViewValue
        {
            get { return _CurViewValue; }
            set 
            { 
                _CurViewValue = value;
                m_TreeViewController.CurViewValue = value;
            }
        }

        /// <summary>
        /// 预览显示控件
        /// </summary>
        public DataPreview DataPreView
        {
            get { return m_DataPreview; }
        }
        /// <summary>
        /// 预览显示类
        /// </summary>
        public _PreviewControl PreviewControl
        {
            get { return m_PreviewControl; }
        }


        #endregion 属性

        #region 构造和初始化


        public TreeChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="iMainController">总控制接口</param>
        public void InitParam(IMainController iMainController, CommonControl commonControl,IProcessChatEvent _ProcessChatEvent = null)
        {
            // Every interface is taken from the main controller before InitChart and InitTree,
            // because both of them use these fields.
            m_MainController = iMainController;
            m_IOnLineQuery = iMainController.GetOnlineQuery();
            m_IProject = iMainController.GetIProject();
            // The same object that GetIProject returns also serves as the signal finder handed to
            // the preview.
            m_FindSignal = iMainController.GetIProject();
            m_IHardWareCtrl = iMainController.GetHardWareCtrl();
            m_IProcessChatEvent = _ProcessChatEvent;
            m_CommonChart = commonControl;
            // InitChart builds the preview and hosts the chart; InitTree then creates the tree
            // controller that the mouse handler and the m_curViewValue setter rely on.
            InitChart();
            InitTree();
        }

        /// <summary>
        /// 刷新树结构
        /// </summary>
        public void RefreshTreeControl()
        {
            m_TreeViewController.Render();
        }

        /// <summary>
        /// 初始化视图控件
        /// </summary>
        private void InitChart()
        {
            m_PreviewControl = new _PreviewControl();
            m_PreviewControl.SetAnalysis(true);
            m_DataPreview = m_PreviewControl.GetDataPreview();
            // Disepose removes this subscription before disposing the preview control.
            m_PreviewControl.EventAreaChange += AreaChange;

            ///设置预览通道
            m_PreviewControl.SetAllControl(new List<IOrientation>() { m_CommonChart });

            ///设置视控件样式
            m_CommonChart.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());

            //集成视图控件
            m_CommonChart.Dock = System.Windows.Forms.DockStyle.Fill;
            // chartsPanel is a WinForms container; Disepose clears it before disposing its host.
            chartsPanel.Controls.Add(m_CommonChart);
            // The chart and the preview share this handler, so a click on either one can change
            // the current view.
            m_CommonChart.MouseDown += new System.Windows.Forms.MouseEventHandler(m_curViewValue_MouseDown);
            m_CommonChart.SetDataPreview(m_DataPreview);
            LoadTopView();
        }

        /// <summary>
        /// 加载预览控件;
        /// </summary>
        private void LoadTopView()
        {

            DataPreview previewView = m_DataPreview;
            // Removing before adding keeps repeated calls from attaching the handler twice;
            // removing a handler that is not attached does nothing.
            previewView.MouseDown -= m_curViewValue_MouseDown;
            previewView.Dock = System.Windows.Forms.DockStyle.Fill;
            previewView.m_FindSignal = m_FindSignal;
            previewView.MouseDown += new System.Windows.Forms.MouseEventHandler(m_curViewValue_MouseDown);

            // Limits the preview to the signal type codes listed here.
            int[] types = { 1, 2, 3, 5, 6, 7 };
            previewView.SetChartParam(new ViewControlParam { SupportSignalType = types });
            // Puts the preview into area selection, and area selection raises AreaChange through
            // the preview control.
            previewView.SetPreViewState(PreViewState.SelectArea);
            dataPreviewPanel.Controls.Add(previewView);
        }

        /// <summary>
        /// 初始化树结构
        /// </summary>
        private void InitTree()
        {
            m_TreeViewController = new TreeViewController();

            m_TreeViewController.SetParam(m_TreeControl, m_MainController, m_IProcessChatEvent,true);
            m_TreeViewController.CurViewValue = m_CommonChart;
            // Line selections on the chart are forwarded to the tree controller; Disepose removes
            // this link.
            m_CommonChart.EventSelectLineChanged += m_TreeViewController.EventSelectedLineChanged;

            m_TreeViewController.Render();
        }

        /// <summary>
        /// AreaChange may be raised off the UI thread. It is ignored while the project is
        /// computing; otherwise Dispatcher.Invoke runs the update on the UI thread and blocks the
        /// raising thread until it finishes.
        /// </summary>
        private void AreaChange(PreviewInfo info)
        {
         
            if (!m_MainController.GetIProject().IsComputing()) { 
               
                 if (!this.CheckAccess())
                {
                    Dispatcher.Invoke(new Action(()=>
                    {
                        JudgeCalStatus();
                    }));
                }
                else
                {
                    JudgeCalStatus();
                }
            }
        }

        private void JudgeCalStatus()
        {
            m_PreviewControl.UpdataArea();
        }


        #endregion 构造和初始化



        #region m_curView_MouseLeftButtonDown

        /// <summary>
        /// A sender that is not a CommonControl is ignored. Any click on a control whose exact type
        /// is not DataPreview clears the preview's selection. A click on the current control stops
        /// there without re-rendering; otherwise the old control loses focus, the new one gains it,
        /// and the tree re-renders.
        /// </summary>
        private void m_curViewValue_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            CommonControl commonContol = sender as CommonControl;
            if (commonContol == null)
            {
                return;
            }
            if (commonContol.GetType() != typeof(DataPreview))
            {
                DataPreview _DataPreview = m_PreviewControl.GetDataPreview();
                _DataPreview.SetIsSelected(false);
            }
            if (m_curViewValue == commonContol)
            {
                return;
            }

            if (m_curViewValue != null)
            {
                m_curViewValue.ControlFocus = false;
            }
            m_curViewValue = commonContol;
            m_curViewValue.ControlFocus = true;

            m_TreeViewController.Render();
        }
        #endregion m_curView_MouseLeftButtonDown

        #region voidtop_panel_Click(object sender, EventArgs e)
        private void m_toppanel_Click(object sender, EventArgs e)
        {
            // Clearing the current view also clears the tree controller's CurViewValue through the
            // setter, but the old control's ControlFocus is left unchanged.
            m_curViewValue = null;
        }
        #endregion voidtop_panel_Click(object sender, EventArgs e)

        /// <summary>
        /// 设置树控件设置按钮显示或隐藏
        /// </summary>
        /// <param name="bVisible"></param>
        public void SetTreeSetupButtonVisible(bool bVisible)
        {
            // Guarded so the call is harmless before InitParam has created the tree controller.
            if (m_TreeViewController != null)
            {
                m_TreeViewController.SetTreeSetupButtonVisible(bVisible);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Disepose()
        { 
            ///关闭视控件
            if (m_CommonChart != null)
            {
                // The chart event is unhooked before CloseChat. The preview control below is used
                // without a null check, so Disepose must only follow InitParam.
                m_CommonChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
                m_CommonChart.CloseChat();
            }
            ///关闭预览控件
            m_PreviewControl.EventAreaChange -= AreaChange;
            m_PreviewControl.Dispose();

            ///清除视图控件和预览控件
            dataPreviewPanel.Controls.Clear();
            // The hosts are disposed after their panels are cleared, so the hosted WinForms
            // controls are detached first.
            dataPreviewHost.Dispose();
            chartsPanel.Controls.Clear();
            chartshost.Dispose();
        }
    }
}
