/*
 * Manages the chart view controls hosted in one WinForms panel or in separate ChartWindow windows.
 * It keeps the shared top data-preview control, the tree navigator and a per-view parameter UI in
 * step with whichever view has focus. Each added view is recorded in m_Controls and, with its
 * parameter control, in m_dicParamControl. Keys of m_dicParamControl are what GetAllCharts
 * returns, so most loops and limits are driven by that dictionary. Commands, style changes and
 * sync operations are fanned out from here to each view's chat. SetPanel must run before SetParam,
 * and SetParam must run before views are added, because both dereference the panel and the main
 * controller.
 */
using Algorithm;
using Common;
using ObdeVio;
using GalnoDor;
using Display;
using ParamCommonControl;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Control = System.Windows.Forms.Control;
using FenbeVel;
using ViewControl;

namespace MilaRix
{
    /// <summary>
    /// 视图控件管理
    /// </summary>
    public partial class MultiChatManage
    {
        #region 成员变量

        /// <summary>
        /// 多屏移动量计算
        /// </summary>
        private MultiScreenPanelMove m_PanelMove = new MultiScreenPanelMove();

        /// <summary>
        /// 视图和参数UI对应表
        /// </summary>
        private Dictionary<ViewControl.CommonControl, ViewControl.IParamControl> m_dicParamControl = new Dictionary<ViewControl.CommonControl, ViewControl.IParamControl>();

        /// <summary>
        /// Every added view in insertion order, both container and separate-window ones; loops here
        /// cast each entry to CommonControl, and the same list object is handed to the preview
        /// control in the constructor.
        /// </summary>
        public List<IOrientation> m_Controls = new List<IOrientation>();

        /// <summary>
        /// 视图同步字典
        /// </summary>
        private Dictionary<string, bool> m_DicSyncView = new Dictionary<string, bool>();

        /// <summary>
        /// When true, AddChartToCollection shows a new separate-screen window at once; when false
        /// the window is created hidden until ShowChartWindow is called.
        /// </summary>
        public bool m_ShowChart;

        private bool m_IsPutChartInWindow;

        /// <summary>
        /// 分割容器
        /// </summary>
        private Control m_SplitContainerLayout;

        /// <summary>
        /// 预览控件
        /// </summary>
        private _PreviewControl m_PreviewControl = new _PreviewControl();

        /// <summary>
        /// Backing field for ChatManage; SetParam replaces it with a fresh instance, and
        /// CreateViewPanel rewrites its preview, analysis flag and controller before each creation.
        /// </summary>
        private ViewControl.ChatPluginManage m_ChatPlugManage;
        /// <summary>
        /// Backing field of FocusViewControl; writing the field directly would skip the tree update
        /// and parameter UI reload that the property setter performs.
        /// </summary>
        private ViewControl.CommonControl _FocusViewControl;

        /// <summary>
        /// 树型导航控件
        /// </summary>
        private TreeViewController m_TreeViewController = new TreeViewController();

        /// <summary>
        /// 视图样式参数
        /// </summary>
        private StyleParamter m_ChartStyleParamter;

        private IProcessChatEvent m_ProcessChatEvent;

        /// <summary>
        /// Source of the chart style, the MaxChatCount query value, status tips and online sample
        /// parameters; null until SetParam runs.
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// Raised by ReLoadParam with the focused view's parameter UserControl, or with null when
        /// nothing (or only the data preview) has focus, so the host can clear its panel.
        /// </summary>
        public Action<UserControl> ChatParamUIChange; 

        /// <summary>
        /// Starts in design mode; ChangeDesigner pushes the value to every view, and
        /// RemoveActiveChart removes untitled views only while this is true.
        /// </summary>
        private bool m_IsDesigner = true;
        /// <summary>
        /// When true, every AnalogClick variant copies the data preview's current time area onto
        /// the view after its signals are set.
        /// </summary>
        private bool m_IsAnalysis;

        /// <summary>
        /// Per chart-type GUID, the index of the next signal to auto-assign when a view of that
        /// type is added; RemoveAllChart clears it so numbering restarts at 0.
        /// </summary>
        private Dictionary<string, int> m_DicPanelIndex = new Dictionary<string, int>();

        #endregion


        #region Constructor

        /// <summary>
        /// Tree clicks reload the parameter UI for the focused view, and the preview control gets
        /// the view list so it can reach every added view.
        /// </summary>
        public MultiChatManage()
        {

            m_TreeViewController.Click += ReLoadParam;
            m_PreviewControl.SetAllControl(m_Controls);
        }

        /// <summary>
        /// SetPanel must have been called first, because the panel background is painted from the
        /// style here. A new ChatPluginManage replaces any previous one on every call, carrying the
        /// controller and analysis flag into it.
        /// </summary>
        public void SetParam(IMainController main,IProcessChatEvent processchat,bool bAnalysis)
        {
            m_MainController = main;
            m_ProcessChatEvent = processchat;
            m_IsAnalysis = bAnalysis;
            m_ChartStyleParamter = main.GetChartStyle().GetStyle();
            m_PreviewControl.SetAnalysis(bAnalysis);
            m_SplitContainerLayout.BackColor = m_ChartStyleParamter.ClrContainerPanel;
            ChatManage = new ChatPluginManage();
           ChatManage.m_MainController = main;
           ChatManage.m_isAnalysisStatus = bAnalysis;

        }

        #endregion

        #region 属性

        /// <summary>
        /// 视图管理类
        /// </summary>
        public ViewControl.ChatPluginManage ChatManage
        {
            get { return m_ChatPlugManage; }
            set { m_ChatPlugManage = value; }
        }

        /// <summary>
        /// Relayed from the data preview by datapreview_PlayBackFinished with this manager as
        /// sender.
        /// </summary>
        public event EventHandler PlayBackFinished;

        /// <summary>
        /// 视图框放置于容器中
        /// </summary>
        public bool IsPutChartInWindow
        {
            get { return m_IsPutChartInWindow; }
            set { m_IsPutChartInWindow = value; }
        }

        /// <summary>
        /// Every assignment, including null or the same view again, points the tree at the view and
        /// calls ReLoadParam, which raises ChatParamUIChange.
        /// </summary>
        public CommonControl FocusViewControl
        {
            set
            {
                _FocusViewControl = value;
                //窗体关系联动
                m_TreeViewController.CurViewValue = value;
                ReLoadParam();
            }
            get { return _FocusViewControl; }
        }

        #endregion

        #region 成员方法
        /// <summary>
        /// 获取所有视图
        /// </summary>
        /// <returns>视图集合</returns>
        private List<CommonControl> GetAllCharts()
        {
            // Returns a new list of the dictionary keys, so callers can dispose or remove views
            // while looping over it; a view counts here only after AddChartToCollection stored its
            // parameter control.
            return m_dicParamControl.Keys.ToList();
        }

        /// <summary>
        /// 获取放置于容器的所有视图
        /// </summary>
        /// <returns>视图集合</returns>
        private List<CommonControl> GetSplitContainerCharts()
        {
            // Lists the panel's children in its Controls order, which is newest first because
            // AddChartToCollection moves each new view to index 0; any child that is not a
            // CommonControl makes the cast throw InvalidCastException.
            var lstCharts = new List<CommonControl>();
            foreach (var control in m_SplitContainerLayout.Controls)
            {
                lstCharts.Add((CommonControl)control);
            }
            return lstCharts;
        }

        /// <summary>
        /// 通过视图控件获取视图窗体
        /// </summary>
        /// <param name="commonControl">视图控件</param>
        /// <returns>视图窗体</returns>
        public static ChartWindow GetChartWindow(CommonControl commonControl)
        {
            // Walks view → parent Panel → Panel.Tag as WindowsFormsHost → host parent as
            // ChartWindow, and returns null as soon as any link in that chain is missing, as for
            // views placed directly in the split container.
            ChartWindow chartWindow = null;
            if (commonControl.Parent is System.Windows.Forms.Panel)
            {
                var panel = commonControl.Parent as System.Windows.Forms.Panel;
                if (panel != null && panel.Tag is WindowsFormsHost)
                {
                    var wfh = panel.Tag as WindowsFormsHost;
                    if (wfh.Parent is ChartWindow)
                    {
                        chartWindow = wfh.Parent as ChartWindow;
                    }
                }
            }
            return chartWindow;
        }

        /// <summary>
        /// 获取所有视图窗体
        /// </summary>
        /// <returns>视图窗体集合</returns>
        private List<System.Windows.Window> GetAllChartWindow()
        {
            // Only views flagged IsOtherScreen are looked up, and views whose window chain cannot
            // be resolved are skipped instead of adding nulls.
            var lstChartWindow = new List<System.Windows.Window>();
            foreach (CommonControl control in m_Controls)
            {
                    if (control.IsOtherScreen)
                    {
                        var chartWindow = GetChartWindow(control);
                        if (chartWindow != null)
                        {
                            lstChartWindow.Add(chartWindow);
                        }
                    }
            }
            return lstChartWindow;
        }

        /// <summary>
        /// 隐藏视图窗体
        /// </summary>
        public void HideChartWindow()
        {
            // Hide keeps the windows and their views alive, so ShowChartWindow can bring the same
            // windows back.
            var lstChartWindow = GetAllChartWindow();
            foreach (var chartWindow in lstChartWindow)
            {
                chartWindow.Hide();
            }
        }

        /// <summary>
        /// 显示视图窗体
        /// </summary>
        public void ShowChartWindow()
        {
            var lstChartWindow = GetAllChartWindow();
            foreach (var chartWindow in lstChartWindow)
            {
                chartWindow.Show();
            }
        }

        /// <summary>
        /// 添加视图控件进集合
        /// </summary>
        /// <param name="baseControl">视图控件</param>
        /// <param name="param">参数控件</param>
        /// <param name="isOtherScreen">是否其他屏</param>
        private void AddChartToCollection(CommonControl baseControl, IParamControl param, bool isOtherScreen)
        {
            // The view goes into m_Controls before placement and into the parameter map last. A
            // separate-screen view gets its own ChartWindow owned by the application's main
            // window. A container view is added to the panel and moved to child index 0, the front
            // of the z-order. Adding the same control again overwrites its parameter entry.
            m_Controls.Add(baseControl);

            baseControl.IsOtherScreen = isOtherScreen;

            if (isOtherScreen)
            {
                var chartwindow = new ChartWindow();
                chartwindow.Owner = System.Windows.Application.Current.MainWindow;
                 chartwindow.SetContent(baseControl);
                if (m_ShowChart)
                {
                    chartwindow.Show();
                }
            }
            else
            {
                m_SplitContainerLayout.Controls.Add(baseControl);

                m_SplitContainerLayout.Controls.SetChildIndex(baseControl, 0);
            }
            
            m_dicParamControl[baseControl] = param;
        }

        /// <summary>
        /// 从集合中移除视图控件
        /// </summary>
        /// <param name="commonControl">视图控件</param>
        private void RemoveChartFromCollection(CommonControl commonControl)
        {
            // Undoes AddChartToCollection: a separate-screen view closes the window found through
            // GetChartWindow, a container view is taken off the panel, and its parameter control
            // is disposed and dropped from the map.
            m_Controls.Remove(commonControl);
            
            if (commonControl.IsOtherScreen)
            {
                var chartWindow = GetChartWindow(commonControl);
                if (chartWindow != null)
                {
                    chartWindow.Close();
                }
            }
            else
            {
                m_SplitContainerLayout.Controls.Remove(commonControl);
            }

            if (m_dicParamControl.ContainsKey(commonControl))
            {
                var paramControl = m_dicParamControl[commonControl];
                paramControl.DisposeControl();
                paramControl.GetParamControl();
                paramControl = null;
                m_dicParamControl.Remove(commonControl);
            }
        }

        /// <summary>
        /// Acts only when exactly one view exists; with none or several views nothing is memorized.
        /// </summary>
        public void CheckIsNeedMemorizeInfo()
        {
            var lstChart = GetAllCharts();
            if (lstChart.Count == 1)
            {
                lstChart[0].MemorizeInfo();
            }
        }

        #region 背景知识布局
        
		/// <summary>
        /// 横屏
        /// </summary>
        public void Horizontal()
        {
            // Only the separate-screen windows from GetAllChartWindow are passed for arranging;
            // views inside the container are not in that list.
            m_PanelMove.Horizontal(GetAllChartWindow());
        }

        /// <summary>
        /// 竖屏
        /// </summary>
        public void Vertical()
        {
            m_PanelMove.Vertical(GetAllChartWindow());
        }

        #endregion

        #region 清空视图
        /// <summary>
        /// Does nothing without a focused view. A view that draws its title is removed regardless
        /// of mode, while an untitled one is removed only in design mode. The focused view's chat
        /// is assumed non-null.
        /// </summary>
        public void RemoveActiveChart()
        {
            if( null == FocusViewControl )
                return;
            bool isDrawTitle = FocusViewControl.GetChat().m_IsDrawTitle;
            if (isDrawTitle)
            {
                RemoveChart(FocusViewControl);
                return;
            }
            //绘图编辑状态
            if (m_IsDesigner)
            {
                RemoveChart(FocusViewControl);
                m_IsDesigner = true;
            }


        }

        /// <summary>
        /// 清空视图
        /// </summary>
        /// <param name="commonControl">视图控件</param>
        private void RemoveChart(CommonControl commonControl)
        {
            // A null view or the shared data preview is never removed. After DisposeChart, focus
            // passes to the first chart GetAllCharts then returns; dictionary keys cannot be null,
            // so the loop stops on that first one. With no charts left, focus becomes null and the
            // parameter UI is cleared. The tree is redrawn in both cases.
            if (commonControl == null)
            {
                return;
            }
            if(m_PreviewControl.GetDataPreview() == commonControl )
            {
                return;
            }

            DisposeChart(commonControl);
            var lstChart = GetAllCharts();
            if (lstChart.Count > 0)
            {
                foreach (var chart in lstChart)
                {
                    FocusViewControl = chart;
                    if( null != FocusViewControl )
                    {
                        FocusViewControl.Focus();
                        break;
                    }
                }                
            }else
            {
                FocusViewControl = null;
            }
            m_TreeViewController.Render();

        }

        /// <summary>
        /// 清空所有视图
        /// </summary>
        public void RemoveAllChart()
        {
            // Unlike ClearViewPanel alone, this also forgets the per-type signal indices, so the
            // next view of any type starts again at signal 0.
            ClearViewPanel();
            ResetDefAddIndex();
        }

        /// <summary>
        /// 清空所有视图
        /// </summary>
        public void ClearViewPanel()
        {
            // Works on a snapshot so DisposeChart may change the collections meanwhile; afterwards
            // the view list, parameter map and panel children are cleared directly, so nothing is
            // left whatever DisposeChart did.
            var lstChart = GetAllCharts();
		    
            for (int i = 0; i < lstChart.Count; i++)
            {
                DisposeChart(lstChart[i]);
            }

            m_Controls.Clear();
            m_dicParamControl.Clear();
            m_SplitContainerLayout.Controls.Clear();

            FocusViewControl = null;
            m_TreeViewController.Render();
        }
        #endregion

        #region 回放开始、停止事件
        /// <summary>
        /// Forwards the preview's playback-finished event to subscribers of PlayBackFinished, if
        /// any.
        /// </summary>
        private void datapreview_PlayBackFinished(object sender, EventArgs e)
        {
            if (PlayBackFinished != null)
            {
                PlayBackFinished(this, new EventArgs());
            }
        }

        #endregion

        #region 点击容器区域取消选择
        /// <summary>
        /// 容器点击
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">容器点击事件参数</param>
        private void splitContainerLayout_Click(object sender, EventArgs e)
        {
            // A click that reaches the bare container deselects everything: every view loses
            // ControlFocus, focus becomes null (so the parameter UI is cleared), the preview is
            // unselected and the tree is redrawn.
            var charts = GetAllCharts();
            foreach (CommonControl item in charts)
            {
                if (item != null)
                {
                    item.ControlFocus = false;
                }
            }
            
            if (FocusViewControl != null)
            {
                FocusViewControl.ControlFocus = false;
                FocusViewControl = null;
            }
            

            m_PreviewControl.GetDataPreview().SetIsSelected(false);

            m_TreeViewController.Render();
        }
        #endregion

        /// <summary>
        /// 获取预览控件
        /// </summary>
        /// <returns>预览控件</returns>
        public DataPreview GetDataPreView()
        {
            return m_PreviewControl.GetDataPreview();
        }

        /// <summary>
        /// 设置面板
        /// </summary>
        /// <param name="panel">Windows面板</param>
        public void SetPanel(Control panel)
        {
            // Stores the panel used for views, printing and layout moves; calling it again hooks
            // the click handler on the new panel without unhooking it from the old one.
            this.m_SplitContainerLayout = panel;
            m_SplitContainerLayout.Click += splitContainerLayout_Click;
            m_PanelMove.SplitContainerLayout = panel;
        }

        /// <summary>
        /// 获取预览总控件
        /// </summary>
        public _PreviewControl GetPreViewControl()
        {
            return m_PreviewControl;
        }

        /// <summary>
        /// 获取树控件
        /// </summary>
        /// <returns>树控件</returns>
        public TreeViewController GetTreeViewController()
        {
            return m_TreeViewController;
        }

        /// <summary>
        /// 顶部预览视图显示
        /// </summary>
        public void LoadTopView(PreViewState _PreViewState = PreViewState.TimeDomain)
        {
            // Wires the shared data preview: the main controller serves as its signal finder, and
            // handlers are removed before being added so repeated calls leave exactly one
            // subscription each. The preview is then limited to the listed signal types and
            // switched to the requested state, time domain by default.
            DataPreview dataPreview = m_PreviewControl.GetDataPreview();
            dataPreview.m_FindSignal = m_MainController;
			
			dataPreview.MouseDown -= m_curViewValue_MouseDown;
            dataPreview.PlayBackFinished -= datapreview_PlayBackFinished;
			
            dataPreview.MouseDown += m_curViewValue_MouseDown;
            dataPreview.PlayBackFinished += datapreview_PlayBackFinished;
            var param = new ViewControlParam();
            List<int> lstSupporttype = new List<int>() { (int)SignalType.TypeElasticWave, (int)SignalType.TypeElectro, 
                                                        (int)SignalType.TypeReference,(int)SignalType.TypeRef,
                                                        (int)SignalType.TypeImpedance,(int)SignalType.TypeTempreature,
                                                        (int)SignalType.TypeSonar,(int)SignalType.TypeVoltage,
                                                        (int)SignalType.TypeOscillogram,(int)SignalType.TypePV};
            param.SupportSignalType = lstSupporttype.ToArray();
            dataPreview.SetChartParam(param);
            dataPreview.SetPreViewState(_PreViewState);
        }

        /// <summary> 
        /// 获取当前视图选中的面板
        /// </summary>
        /// <returns>当前视图选中的面板</returns>
        public CommonControl GetActiveViewPanel()
        {
            return FocusViewControl;
        }

        /// <summary>
        /// 是否编辑状态
        /// </summary>
        /// <returns>是否编辑状态</returns>
        public bool IsDesigner()
        {
            return m_IsDesigner;
        }

        /// <summary>
        /// 修改编辑状态
        /// </summary>
        /// <param name="bDesigner">编辑状态</param>
        public void ChangeDesigner(bool bDesigner)
        {
            // Re-marks the focused view as focused, then pushes the new mode to every view in the
            // parameter map.
            m_IsDesigner = bDesigner;
            if (null != FocusViewControl)
            {
                FocusViewControl.ControlFocus = true;
            }
            var lstCharts = GetAllCharts();
            foreach (CommonControl item in lstCharts)
            {
                
                item.SetDesigner(m_IsDesigner);
            }
        }

        /// <summary>
        /// 获取当前视图的截图
        /// </summary>
        /// <param name="nWidht">视图宽度</param>
        /// <param name="nHeight">视图高度</param>
        /// <returns>视图截图</returns>
        public System.Drawing.Bitmap EventGetPrintBitmap(int nWidht,int nHeight)
        {
            // Saves nine style colors and swaps in a black-on-white print scheme before drawing.
            // Each container view is drawn into the bitmap at the size it had on screen; those
            // sizes are captured before the panel is resized to the bitmap size. The panel size
            // and colors are then restored and EventChangedStyle re-applies the restored style to
            // every view. Separate-screen views are not drawn. A width or height of zero or less
            // makes the Bitmap constructor throw.
            var clrAxis = m_ChartStyleParamter.ClrAxis;
            var clrGrid = m_ChartStyleParamter.ClrGrid;
            var clrCoord = m_ChartStyleParamter.ClrCoord;
            var clrTitle = m_ChartStyleParamter.ClrTitle;
            var clrXaxis = m_ChartStyleParamter.ClrXAxis;
            var clrYaxis = m_ChartStyleParamter.ClrYAxis;
            var clrChartPanel = m_ChartStyleParamter.ClrChartPanel;
			var clrCursor1 = m_ChartStyleParamter.ClrCursor1;
			var clrCursor2 = m_ChartStyleParamter.ClrCursor2;
                                    
            m_ChartStyleParamter.ClrAxis = System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrGrid = System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrCoord =System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrTitle =System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrXAxis =System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrYAxis =System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrChartPanel = System.Drawing.Color.White;
            m_ChartStyleParamter.ClrCursor1 = System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrCursor2 = System.Drawing.Color.Black;


            var acceptBmp = new System.Drawing.Bitmap(nWidht, nHeight);
            var g = System.Drawing.Graphics.FromImage(acceptBmp);

            var srcSize = m_SplitContainerLayout.Size;

            
            var charts = GetSplitContainerCharts();
            System.Drawing.Size[] szArry = new System.Drawing.Size[charts.Count];
            // Reads the child list from its end. With children [C, B, A] (C newest), i = 0 gives
            // A, so szArry[0] holds A's size, and the drawing loop below must use the same
            // reversed order.
            for (int i = 0; i < charts.Count;i++)
            {
                CommonControl chart = charts[charts.Count - i - 1];
                if ( chart !=null)
                    szArry[i] = chart.Size;
            }

            // The panel is temporarily given the bitmap size while the views print, then set back
            // to srcSize.
            m_SplitContainerLayout.Size = new System.Drawing.Size(nWidht, nHeight);
            for (int i = 0; i < charts.Count; i++)
            {
                CommonControl chart = charts[charts.Count-i-1];
                 if( chart != null)
                     chart.PrintBitmap(g, szArry[i]);

            }
            m_SplitContainerLayout.Size = srcSize;

            m_ChartStyleParamter.ClrAxis= clrAxis;
            m_ChartStyleParamter.ClrGrid = clrGrid;
            m_ChartStyleParamter.ClrCoord = clrCoord;
            m_ChartStyleParamter.ClrTitle = clrTitle;
            m_ChartStyleParamter.ClrXAxis = clrXaxis;
            m_ChartStyleParamter.ClrYAxis = clrYaxis;
            m_ChartStyleParamter.ClrChartPanel = clrChartPanel;
            m_ChartStyleParamter.ClrCursor1 = clrCursor1;
            m_ChartStyleParamter.ClrCursor2 = clrCursor2;

            // Views only pick up the restored colors once ReSetStyleParam runs, which
            // EventChangedStyle does for each view.
            EventChangedStyle();
            return acceptBmp;
        }


        /// <summary>
        /// 通知视图进入或者取消选择状态
        /// </summary>
        /// <param name="bProcess">是否选择</param>
        public void BaseControlProcess(bool bProcess)
        {
            // The status tip is shown only when entering processing with at least one view and is
            // hidden after every chat has been notified; leaving processing shows no tip.
            bool bFirst = false;
            if (bProcess == true && m_Controls.Count > 0)
            {
                bFirst = true;
                m_MainController.ShowTip(MultiLanguage.GetText(1727), false);
            }
            foreach (CommonControl item in m_Controls)
            {
                if (item != null)
                {
                    var pChat = item.GetChat();
                    if (pChat != null)
                    {

                        pChat.ProcessUpdateChange(bProcess);
                    }

                }
            }
            if (bFirst == true)
                m_MainController.HideTip();
        }

        /// <summary>
        /// 所有视图平移
        /// </summary>
        /// <param name="nInstantIndex">平移位置</param>
        /// <param name="dbMinTime">最小时刻</param>
        /// <param name="dbMaxTime">最大时刻</param>
        public void AllBaseControlRefresh(int nInstantIndex, double dbMinTime, double dbMaxTime)
        {
            // A new command and PreviewInfo are built for each chat, so chats never share one
            // argument object; the yellow line is placed at the maximum time.
            foreach (CommonControl item in m_Controls)
            {
                if (item != null)
                {

                    var chat = item.GetChat();
                    if (chat != null)
                    {
                        Display.Command cmd = new Display.Command(119);
                        var info = new Algorithm.PreviewInfo();
                        info.InstantIndex = nInstantIndex;
                        info.StartTime = dbMinTime;
                        info.EndTime = dbMaxTime;
                        info.YellowLinePos = dbMaxTime;
                        cmd.m_wParam = new ChatMaxMinEventArgs(info);
                        chat.ReceiveOperateID(cmd);

                    }
                }

            }
        }


        /// <summary>
        /// 重新获取所有视图回放数据
        /// </summary>
        public void AllBaseControlReGetShowData()
        {
            // Sends each view's chat the EM_RegetDealData command so it fetches its playback data
            // again; views without a chat are skipped.
            foreach (CommonControl item in m_Controls)
            {
                if (item != null)
                {
                    var chat = item.GetChat();
                    if (chat != null)
                    {
                        Command cmd = new Command((int)CmdTag.EM_RegetDealData);
                        chat.ReceiveOperateID(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// 修改主题所有
        /// </summary>
        public void EventChangedStyle()
        {
            // The container background is repainted first; each view's chat is assumed non-null
            // when its style is reset and the view is refreshed.
            m_SplitContainerLayout.BackColor = m_ChartStyleParamter.ClrContainerPanel;

            var clst = GetAllCharts();
            foreach (CommonControl item in clst)
            {

                item.GetChat().ReSetStyleParam();
                item.Refresh();

            }
        }

        /// <summary>
        /// 数据预览加载默认信号流
        /// </summary>
        public void DataPreViewLoadDefaultSignal()
        {
            // Loads the first signal the tree reports as supported by the preview; with none
            // nothing happens, and any exception is logged at error level instead of being
            // rethrown.
            DataPreview dataPreview = m_PreviewControl.GetDataPreview();
            try
            {
                var lstsignal = m_TreeViewController.GetSupportSignalInfo(dataPreview);
                if (lstsignal.Count == 0)
                {
                    return;
                }
                dataPreview.ReLoadAllData(lstsignal[0]);
            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }

        }

        /// <summary>
        /// 即时数据读数后显示
        /// </summary>
        /// <param name="nInstantIndex">即时数据索引</param>
        public void ReadInstantDataShow(int nInstantIndex)
        {
            var param = m_MainController.GetOnLineGroupChannelManage().GetSampleParam();
            float samplefreq = m_MainController.GetOnLineGroupChannelManage().GetSampleFreq();
            double dbLastTimeLen = param.m_nSampleBlockSize / samplefreq;
            dbLastTimeLen = 0;
            // Every view is anchored at the instant index, and those that are CommonControl with a
            // chat are then told to re-fetch their data.
            for (int i = 0; i < m_Controls.Count; i++)
            {

                m_Controls[i].SetAnchorPoint(nInstantIndex, dbLastTimeLen);
                var ctrl = m_Controls[i] as CommonControl;
                if( null != ctrl )
                {
                    var chat = ctrl.GetChat();
                    if (chat != null)
                    {
                        ViewControl.ExtFun.SendCmd(chat, (int)CmdTag.EM_RegetDealData);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新树和参数UI
        /// </summary>
        public void RefreshTreeAndParamUI()
        {
            
            //刷新树
            m_TreeViewController.Render();
            // The tree is redrawn before the parameter UI is reloaded for the focused view.
            ReLoadParam();

        }
   
        #endregion

        #region 处理树节点点击

        /// <summary>
        /// 获取视图支持的信号
        /// </summary>
        /// <param name="lstsupportSignalID">视图支持的信号类型</param>
        /// <param name="strRunSerialNumber">项目Unid</param>
        /// <param name="strRunName">项目名称</param>
        /// <returns>相应信号</returns>
        public List<Signal> GetSupportSignal(List<int> lstsupportSignalID, out string strRunSerialNumber, out string strRunName)
        {
            // The out values come from the tree's current run, filled before the signal lookup.
            m_TreeViewController.GetUseRunInfo(out strRunSerialNumber, out strRunName);
            return m_TreeViewController.GetSupportSignal(lstsupportSignalID);
        }

        #endregion
        #region 视图控件的获取                      
        /// <summary>
        /// 为录音创建一个临时的视图
        /// </summary>
        public ViewControl.CommonControl CreateTmpRecordViewPannel()
        {
            // Builds a view of the default chart type at the container's size, but it is never
            // added to the collections, so it stays out of GetAllCharts and the view limit, and
            // its parameter control is disposed right away.
            ViewControl.CommonControl commonControl;
            IParamControl paramControl;
            bool isExist;
            CreateViewPanel(m_PreviewControl.GetDataPreview(), "68A2CEEA-53C9-41AF-A4D7-B661A92C8424", false, new List<string>(), m_SplitContainerLayout.Width, m_SplitContainerLayout.Height, out commonControl, out paramControl, out isExist);
            paramControl.DisposeControl();
            paramControl = null;
            return commonControl;
        }
        /// <summary>
        /// 检查是否存在视图如果不存在则创建
        /// </summary>
        public void CheckExistPanelAndCreateDefaultView()
        {
            // Acts only when no view exists: adds the default chart type into the container
            // without auto-location, then sizes child 0 (the view just added, as new views go to
            // index 0) to fill the panel's client area.
            if (m_Controls.Count != 0)
                return;
            //创建
            AddView("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", "",false,false,false,false);
            //初始化大小
            List<CommonControl> lstControl = GetSplitContainerCharts();
            if (lstControl.Count > 0)
            {
                lstControl[0].Width = m_SplitContainerLayout.ClientRectangle.Width;
                lstControl[0].Height = m_SplitContainerLayout.ClientRectangle.Height;
            }

        }
        /// <summary>
        /// 添加视图
        /// </summary>
        /// <param name="chatSerialNo">视图序列号</param>
        /// <param name="projectSerialNo">项目序列号</param>
        /// <param name="bAutoLocation">是否自动定位</param>
        /// <param name="bOtherScreen">是否放置于其他屏</param>
        /// <param name="bProjectChat">是否项目视图</param>
        /// <param name="bLoadLayout">是否加载布局</param>
        /// <param name="isExist">视图是否已存在</param>
        public ViewControl.CommonControl AddControl(string chatSerialNo, string projectSerialNo, bool bAutoLocation, bool bOtherScreen, bool bProjectChat, bool bLoadLayout,out bool isExist)
        {
            // The view limit comes from the query value MaxChatCount; an empty, unparsable, zero
            // or negative value falls back to 32. For example "abc" parses to 0 and gives 32,
            // while "5" with five views already present shows the limit message and returns null.
            // The count includes separate-screen views.
            isExist = false;
            //获取所有视图
            List<CommonControl> charts = GetAllCharts();
            int maxChatCount = 0;
            string strMaxChatCount = m_MainController.GetQuery().GetDataValue("MaxChatCount");
            if (!String.IsNullOrEmpty(strMaxChatCount))
                int.TryParse(strMaxChatCount, out maxChatCount);
            if( maxChatCount <= 0 )
            {
                maxChatCount = 32;
            }


            //验证是否超过总数量
            if (charts.Count >= maxChatCount)
            {
                WpfUtil.WinMsgBox(String.Format(MultiLanguage.GetText(284), maxChatCount), FenbeVel.DHMsgBoxIcon.Information);
                return null;
            }

            List<string> lstPrjControl;

            //是否项目类视图
            if (!bProjectChat)
            {
                lstPrjControl = ChatManage.GetCommonChatWithProjectControl(chatSerialNo, projectSerialNo);
            }
            else
            {
                lstPrjControl = ChatManage.GetProjectChatControl(chatSerialNo, projectSerialNo);
            }

            CommonControl baseControl;
            IParamControl paramControl;

            GetDefPanel(chatSerialNo, bProjectChat, lstPrjControl, out baseControl, out paramControl, out isExist);

            //验证控件真身
            if (baseControl == null)
                return null;

            // An existing view comes back untouched: no new handlers, no collection change and no
            // focus change, and the caller learns this through isExist.
            if (isExist)
            {
                return baseControl;
            }
            var baseControlView = baseControl as ViewControl.BaseControl;
            if (baseControlView != null)
            {
                baseControlView.SetProjectChat(bProjectChat, projectSerialNo);
            }
            if ((baseControl.GetChat()) != null)
            {
                // Operations on this view's chat are offered to the other views of the same chart
                // type through SendOperateSyncView.
                baseControl.GetChat().EventSendSyncViewOperate += SendOperateSyncView;
            }

            //mouse down
            baseControl.MouseDown += m_curViewValue_MouseDown;
            baseControl.ControlFocus = true;

            // Only container views are auto-placed: 20 px right and down of the focused view,
            // clamped to the panel. E.g. panel 800×600, view 300×200, focus at (600,100) gives X
            // 620 → 800−300 = 500 and Y 120, so (500,120). With no focused view the location stays
            // (0,0).
            if (bAutoLocation && !bOtherScreen)
            {
                //处理视图布局
                var changePoint = new System.Drawing.Point();
                if (FocusViewControl != null)
                {
                    var changeWidth = FocusViewControl.Location.X + 20;

                    if (changeWidth < 0)
                    {
                        changeWidth = 0;
                    }
                    else if (changeWidth + baseControl.Width > m_SplitContainerLayout.Width)
                    {
                        changeWidth = m_SplitContainerLayout.Width - baseControl.Width;
                    }
                    var changeHeight = FocusViewControl.Location.Y + 20;

                    if (changeHeight < 0)
                    {
                        changeHeight = 0;
                    }
                    else if (changeHeight + baseControl.Height > m_SplitContainerLayout.Height)
                    {
                        changeHeight = m_SplitContainerLayout.Height - baseControl.Height;
                    }
                    // 容器涉及到滚动条 相关的情况不能对变量进行判断
                    if (changeWidth + baseControl.Width > m_SplitContainerLayout.Width || changeHeight + baseControl.Height > m_SplitContainerLayout.Height)
                    { 
                    // 视图添加改为固定左上角
                    changeWidth = 0;
                    changeHeight = 0;
                    }
                    changePoint = new System.Drawing.Point(changeWidth, changeHeight);
                }
                baseControl.Location = changePoint;
            }

            //是否显示title
            baseControl.SetIsDrawTitle( Display.MiddleData.IsDrawChartTitle );

            // The view is registered and placed before it takes focus and initializes, so
            // InitControl runs with the view already in the panel or its window.
            AddChartToCollection(baseControl, paramControl, bOtherScreen);

            baseControl.Focus();

            baseControl.InitControl(bLoadLayout);

            // The old focus is cleared first. When both views support the same signal types and
            // need no filter, the tree is told not to reload before the FocusViewControl setter
            // points it at the new view.
            if (FocusViewControl != null)
            {
                FocusViewControl.ControlFocus = false;
                if (!ValidateNeedReloadTreeItem(FocusViewControl, baseControl))
                {
                    m_TreeViewController.m_isReloadTree = false;
                }
            }
            FocusViewControl = baseControl;

            //通知树中更新offsetcatch
            m_TreeViewController.AddTreeOffsetCatches(FocusViewControl);

            return baseControl;
        }

        /// <summary>
        /// 获取信号(创建视图)
        /// </summary>
        /// <param name="chatSerialNo">chat序列号</param>
        /// <param name="lstSignal">信号</param>
        /// <param name="isOtherScreen">是否放到单独的窗体</param>
        public bool CreateControl(string chatSerialNo, out List<SignalInfo> lstSignal, bool isOtherScreen)
        {
            // The new view is never auto-placed and never a project chart. An existing view of the
            // type also returns true along with its signals, because isExist is not checked.
            bool isExist;
            var baseControl = AddControl(chatSerialNo, "", false, isOtherScreen, false, false, out isExist);

            if (baseControl == null)
            {
                lstSignal = new List<SignalInfo>();
                return false;
            }
            //窗口初始化没有显示的采用不同的方式获取信号
            m_TreeViewController.Render();
            lstSignal = m_TreeViewController.GetSupportSignalInfo(baseControl);
            return true;
        }

        /// <summary>
        /// 添加视图
        /// </summary>
        /// <param name="chatSerialNo">视图序列号</param>
        /// <param name="projectSerialNo">项目序列号</param>
        /// <param name="isOtherScreen">是否其他屏</param>
        /// <param name="bAutoLocation">是否自动定位</param>
        /// <param name="bProjectChat">是否项目视图</param>
        /// <param name="bLoadLayout">是否加载布局</param>
        /// <returns>视图控件是否已经创建（true:未创建,false:已创建）</returns>
        public bool AddView(string chatSerialNo, string projectSerialNo, bool isOtherScreen, bool bAutoLocation, bool bProjectChat, bool bLoadLayout)
        {
            // Returns false when no view was created, when an existing view was returned, or when
            // the tree offers no signal the new view supports.
            bool isExist;
            var baseControl = AddControl(chatSerialNo, projectSerialNo, bAutoLocation, isOtherScreen, bProjectChat, bLoadLayout, out isExist);

            if (baseControl == null || isExist)
                return false;

            //窗口初始化没有显示的采用不同的方式获取信号
            m_TreeViewController.Render();


            List<SignalInfo> lstAllBaseInfo = m_TreeViewController.GetSupportSignalInfo(baseControl);

            if (lstAllBaseInfo.Count == 0)
                return false;


            SignalInfo mainSignal = null;
            SignalInfo relativeSignal = null;

            // For the first listed chart type two signals are drawn from successive auto-assign
            // indices. With three signals and index 0 the main is signal 0 and the relative signal
            // 1, leaving index 2 stored. Exceptions are swallowed.
            switch (chatSerialNo)
            {
                //轴心轨迹
                case "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E":
                    if (lstAllBaseInfo.Count <= 1)
                        break;
                    try
                    {
                        var index = GetDefAddIndexAndChangeIndex(chatSerialNo, lstAllBaseInfo);
                        mainSignal = lstAllBaseInfo[index];

                        index = GetDefAddIndexAndChangeIndex(chatSerialNo, lstAllBaseInfo);
                        relativeSignal = lstAllBaseInfo[index];
                    }
                    catch
                    { }
                    break;
                //旋转机械波形频谱图
                case "576EE4B6-C07E-4BB5-9EE7-77407A40AEDD":
                    // Needs at least two signals, and the Signal list must line up one-to-one with
                    // the SignalInfo list, because the loop indexes both lists with the same i.
                    if (lstAllBaseInfo.Count <= 1)
                        break;
                    var lstSignal = m_TreeViewController.GetSupportSignal(baseControl);
                    if (lstSignal.Count != lstAllBaseInfo.Count)
                        return false;

                    Signal curSignal = null;
                    Signal indexSignal = null;
                    // The main slot keeps following each signal until one has IsStableSpeed =
                    // true, and the relative slot likewise until one has IsStableIndex = true. For
                    // [A, B(speed), C(index)] the result is main B, relative C; if no flag is
                    // found, both end on the last signal.
                    for (int i = 0; i < lstSignal.Count; i++)
                    {
                        if (curSignal == null)
                        {
                            object isStableSpeedObj = null;
                            if (lstSignal[i].GetParamValue("IsStableSpeed", null, out isStableSpeedObj))
                            {
                                if (isStableSpeedObj is bool && (bool)isStableSpeedObj)
                                {
                                    curSignal = lstSignal[i];
                                }

                            }
                            mainSignal = lstAllBaseInfo[i];

                        }
                        if (indexSignal == null)
                        {
                            object isStableIndexObj = null;
                            if (lstSignal[i].GetParamValue("IsStableIndex", null, out isStableIndexObj))
                            {
                                if (isStableIndexObj is bool && (bool)isStableIndexObj)
                                {
                                    indexSignal = lstSignal[i];
                                }

                            }
                            relativeSignal = lstAllBaseInfo[i];

                        }
                        if (curSignal != null && indexSignal != null)
                            break;

                    }
                    break;
                default:
                    {
                        try
                        {
                            // For other chart types one index is taken and the new view (now
                            // FocusViewControl) chooses its signals for it; on success the method
                            // returns here without the two-signal click below.
                            var index = GetDefAddIndexAndChangeIndex(chatSerialNo, lstAllBaseInfo);
                            AnalogClick(FocusViewControl, FocusViewControl.GetSelectedSignals(lstAllBaseInfo, index), bProjectChat, projectSerialNo);
                        }
                        catch
                        {
                            break;
                        }
                        return true;
                    }
            }

            AnalogClick(FocusViewControl, mainSignal, relativeSignal, bProjectChat, projectSerialNo);
            return true;
        }

        #endregion
        #region 视图添加信号（通过打开文件夹，以及 CreateView功能完成）
        /// <summary>
        /// 添加信号到指定视图中
        /// </summary>
        /// <param name="baseControl">视图控件</param>
        /// <param name="signals">信号</param>
        /// <param name="bProjectChat">是否工程图</param>
        /// <param name="projectSerialNo">项目序列号</param>
        public void AnalogClick(CommonControl baseControl, List<SignalInfo> signals, bool bProjectChat=false,string projectSerialNo="")
        {

            // A single signal goes to the one-signal tree overload; lists of any other length,
            // empty included, go to the list overload.
            if (signals.Count == 1)
            {
                m_TreeViewController.NodeClick(baseControl, signals[0]);
            }
            else
            {
                m_TreeViewController.NodeClick(baseControl, signals);
            }      
            if (m_IsAnalysis )
            {
                var dataPreview = m_PreviewControl.GetDataPreview();
                var areaInfo = dataPreview.GetTimeArea();
                baseControl.SetTimeArea(areaInfo);
            }
        }

        /// <summary>
        /// The first signal is clicked before the second, and that order sets which one acts as the
        /// main signal for the view.
        /// </summary>
        public void AnalogClick(CommonControl baseControl, SignalInfo firstSignal, SignalInfo secondSignal, bool bProjectChat = false, string projectSerialNo = "")
        {
            m_TreeViewController.NodeClick(baseControl, firstSignal);
            m_TreeViewController.NodeClick(baseControl, secondSignal);
            if (m_IsAnalysis)
            {
                var dataPreview = m_PreviewControl.GetDataPreview();
                var areaInfo = dataPreview.GetTimeArea();
                baseControl.SetTimeArea(areaInfo);
            }
        }

        /// <summary>
        /// Always uses the list overload, even for a single signal, then applies the preview's time
        /// area in analysis mode.
        /// </summary>
        public void AnalogMultiClick(CommonControl baseControl, List<SignalInfo> sinals)
        {
            m_TreeViewController.NodeClick(baseControl, sinals);
            if (m_IsAnalysis)
            {
                var dataPreview = m_PreviewControl.GetDataPreview();
                var areaInfo = dataPreview.GetTimeArea();
                baseControl.SetTimeArea(areaInfo);
            }
        }

        #endregion

        #region 参数调整（包括预览区的方向）
        /// <summary>
        /// 重载参数调整UI
        /// </summary>
        private void ReLoadParam()
        {
            //获取新控件的参数ＵＩ并且显示
            UserControl paramUserControl = null;
            // The data preview never gets a parameter panel; the event is raised even with null so
            // the host clears its parameter area.
            if (FocusViewControl != null && FocusViewControl != m_PreviewControl.GetDataPreview())
            {
                paramUserControl = FindParamControl(FocusViewControl);

            }

            if (ChatParamUIChange != null)
            {
                ChatParamUIChange(paramUserControl);
            }
        }

        #endregion

        #region 视图主控件选择取消事件

        /// <summary>
        /// Redraws the tree after a view's selected signals change.
        /// </summary>
        private void baseControl_EventSelSignalChanged()
        {
            m_TreeViewController.Render();
        }

        /// <summary>
        /// 视图选中状态改变
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">点击事件参数</param>
        private void m_curViewValue_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Senders that are not live CommonControls are ignored. A click on any view other than
            // the preview deselects the preview, and a click on the already focused view stops
            // there. Otherwise focus moves, with the tree-reload decision made before the
            // FocusViewControl setter runs.
            CommonControl view = sender as CommonControl;
            if (view == null || view.IsDisposed)
                return;
            //处理预览控件选中状态
            if (sender.GetType() != typeof(DataPreview))
            {
                DataPreview dataPreview = m_PreviewControl.GetDataPreview();
                dataPreview.SetIsSelected(false);
            }

            if (FocusViewControl == view)
                return;               
            if (FocusViewControl != null)
            {
                FocusViewControl.ControlFocus = false;
                if (!ValidateNeedReloadTreeItem(FocusViewControl, view))
                {
                    m_TreeViewController.m_isReloadTree = false;
                }
            }

            FocusViewControl = view;
            FocusViewControl.ControlFocus = true;

            m_TreeViewController.Render();
        }
        /// <summary>
        /// Returns true when the tree must be reloaded: a null view, either view needing a filter,
        /// a null type list, or differing counts or contents. Lists are sorted in place before
        /// comparison, so [3,1] against [1,3] counts as equal and returns false.
        /// </summary>
        private bool ValidateNeedReloadTreeItem(CommonControl orignalControl, CommonControl aimControl)
        {
            bool bReload = false;
            if (orignalControl == null || aimControl == null)
                return true;
            if (orignalControl.IsNeedFilter() || aimControl.IsNeedFilter())
                return true;
            List<int> lstOridata = orignalControl.GetSupportSignalType();
            List<int> lstAimdata = aimControl.GetSupportSignalType();
            if (lstOridata == null || lstAimdata == null || (lstOridata != null && lstAimdata != null && lstOridata.Count != lstAimdata.Count))
                bReload = true;
            else
            {
                lstOridata.Sort();
                lstAimdata.Sort();
                for (int i = 0; i < lstOridata.Count; i++)
                {
                    if (lstOridata[i] != lstAimdata[i])
                    {
                        bReload = true;
                        break;
                    }
                }
            }
            lstOridata = null;
            lstAimdata = null;
            return bReload;
        }
        #endregion

        #region 事件设置（视图）
        /// <summary>
        /// Replays the command on every other view with the same chart type while sync is on for
        /// that type; the originating view is excluded by reference, and views of a type never seen
        /// by GetViewSync get a false entry there.
        /// </summary>
        private void SendOperateSyncView(Command cmd,Chat chat)
        {
            CommonControl common = chat.m_Parent as CommonControl;
            if (common != null)
            {
                string strChatType = common.GetChartType();
                List<CommonControl> charts = GetAllCharts();
                foreach (CommonControl item in charts)
                {
                    if (item !=null && item.GetChartType() == strChatType && !object.ReferenceEquals(item, common) && GetViewSync(item) == true)
                    {
                        item.GetChat().SyncReceiveOperateID(cmd);
                    }
                }
                
            }
        }
        #endregion

        #region 参数视图绑定
        /// <summary>
        /// 同步复选框参数切换
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">复选框切换事件参数</param>
        private void SyncCheckBoxClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The checkbox Uid holds the chart type set in FindParamControl, so toggling it turns
            // sync on or off for every view of that type.
            CheckBox chkBox = sender as CheckBox;
            SetViewSync(chkBox.Uid, chkBox);
        }
        /// <summary>
        /// 设置视图同步字典
        /// </summary>
        /// <param name="key">视图同步框名称</param>
        /// <param name="ck">视图同步框状态</param>
        private void SetViewSync(string key, CheckBox ck)
        {
            // Only existing keys are updated; FindParamControl calls GetViewSync, which creates
            // the key, before wiring this handler, so the key is normally present.
            if (m_DicSyncView.ContainsKey(key))
            {
                m_DicSyncView[key] = ck.IsChecked.Value;
            }
        }

        /// <summary>
        /// 获取视图同步
        /// </summary>
        /// <param name="baseControl">获取同步的视图</param>
        /// <returns>视图是否同步</returns>
        private bool GetViewSync(CommonControl baseControl)
        {
            // Unknown chart types are registered with sync off the first time they are asked
            // about, and a null view also answers false.
            if(baseControl !=null )
            {
                var key = baseControl.GetChartType();
                if( m_DicSyncView.ContainsKey(key))
                {
                    return m_DicSyncView[key];
                }else
                {
                    m_DicSyncView.Add(key, false);
                }
            }
            return false;
        }
        /// <summary>
        /// 为中间面板准备参数ＵＩ
        /// </summary>
        /// <param name="baseControl">响应者</param>
        /// <returns>模块参数ＵＩ</returns>
        private UserControl FindParamControl(CommonControl baseControl)
        {
            // Reuses the parameter control stored at creation and rebinds it to the view's chat on
            // every focus change. The sync checkbox handler is removed before it is added so it
            // fires once per click. Views without a stored parameter control yield null.
            if (baseControl != null)
            {
                //不要再重复创建
                IParamControl paramControl = null;
                if (m_dicParamControl.ContainsKey(baseControl))
                {
                    paramControl = m_dicParamControl[baseControl];
                }

                if (paramControl != null)
                {
                    //防止被过分的修改pdp或者改动相应的修改值
                    paramControl.SetChat(baseControl.GetChat(), baseControl);
                    paramControl.SetViewSync(GetViewSync(baseControl));
                    if (paramControl.GetViewSyncCheckBox() != null)
                    {
                        paramControl.GetViewSyncCheckBox().Uid = baseControl.GetChartType();
                        paramControl.GetViewSyncCheckBox().Click -= SyncCheckBoxClick;
                        paramControl.GetViewSyncCheckBox().Click += SyncCheckBoxClick;
                    }
                    return paramControl.GetParamControl();
                }

            }
            return null;
        }

        /// <summary>
        /// 创建视图绑定视图，参数，创建成功返回已存在，不存在返回空
        /// </summary>
        private void CreateViewPanel(IDataPreview preview, string chatserialnumber, bool isProjectChat, List<string> lstPrjControl, int nWidth, int nHeight, out CommonControl baseControl, out IParamControl paramcontrol, out bool isExist)
        {
            // ChatManage is refreshed with the preview, analysis flag and controller before any
            // lookup so each creation uses the current state.
            baseControl = null;
            paramcontrol = null;
            isExist = false;

            ChatManage.m_DataPreview = preview;
            ChatManage.m_isAnalysisStatus = m_IsAnalysis;
            ChatManage.m_MainController = m_MainController;


            if (chatserialnumber == "38E3A905-083F-410C-4A3D-78C05AC12343")
            {
                
            }
            else if (chatserialnumber == "3F15C94B-4EC7-4936-8F3E-EEBA197679BC" || chatserialnumber == "F644DA0A-25F7-4EEA-93FC-172CD01E99FE")
            {
                //发生引用相互获取 当前存在视图则不再生成视图而是返回引用
                var count1 = GetExistBaseControl("3F15C94B-4EC7-4936-8F3E-EEBA197679BC", isProjectChat,lstPrjControl, out baseControl, out paramcontrol);
                if (count1 == 0 && GetExistBaseControl("F644DA0A-25F7-4EEA-93FC-172CD01E99FE", isProjectChat,lstPrjControl, out baseControl, out paramcontrol) == 0)
                {
                    ChatManage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
                }
                else
                {
                    isExist = true;
                }
            }else
            {
                // A creatable count of 0 means no limit, so a new view is always made. Otherwise,
                // once the number of matching views reaches the count, the last match is returned
                // as existing; e.g. with a limit of 1 and one view of the type, isExist is true
                // and that view comes back.
                int count = ChatManage.GetBaseControlCanCreateCount(chatserialnumber, isProjectChat, lstPrjControl);
                if (count == 0)
                {
                    ChatManage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
                }else
                {
                    int realcount = GetExistBaseControl(chatserialnumber, isProjectChat, lstPrjControl, out baseControl, out paramcontrol);
                    if (realcount >= count)
                    {
                        isExist = true;
                    }
                    else
                    {
                        ChatManage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
                    }
                }
            }

            // The current style is applied whether the view is new or existing.
            if( null != baseControl && null != baseControl.GetChat())
            {
                baseControl.GetChat().SetStyleParam(m_ChartStyleParamter);
            }


        }

        /// <summary>
        /// 获取集合中存在的视图数量
        /// </summary>
        /// <param name="chatSerialnumber">chat序列号</param>
        /// <param name="isProjectChat">是否是项目chat</param>
        /// <param name="prjControl">项目控件实体</param>
        /// <param name="baseControl">已存在视图</param>
        /// <param name="paramcontrol">已存在视图对应的参数控件</param>
        /// <returns>集合中存在的视图控件数量</returns>
        private int GetExistBaseControl(string chatSerialnumber, bool isProjectChat, List<string> prjControl, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            // Matches chart type and project flag. A project view must also belong to the project
            // in prjControl[0], and an empty list matches no project view. The out values hold the
            // last match in dictionary order, while the count covers every match.
            baseControl = null;
            paramcontrol = null;
            int nCount = 0;
            var lstbase = GetAllCharts();

            for (int i = 0; i < lstbase.Count; i++)
            {
                CommonControl item = lstbase[i];
                bool bFind = false;
                if (item.GetChartType() == chatSerialnumber && isProjectChat == item.IsProjectChat)
                {
                    //项目SN不相同 则说明不同
                    if (isProjectChat == true)
                    {
                        if (prjControl.Count > 0 && prjControl[0] == item.ProjectSerialNumber)
                        {
                            bFind = true;
                            nCount++;
                        }
                    }
                    else
                    {
                        bFind = true;
                        nCount++;
                    }
                }
                if (bFind)
                {

                    baseControl = item;
                    if (m_dicParamControl.ContainsKey(item))
                        paramcontrol = m_dicParamControl[item];
                }
            }
            return nCount;
        }

        /// <summary>
        /// Collects the chat of every view whose chart type equals guid, in dictionary order.
        /// </summary>
        public List<Chat> GetChats(string guid)
        {
            List<Chat> result = new List<Chat>();
            foreach(CommonControl common in m_dicParamControl.Keys)
            {
                if (common.GetChartType() == guid)
                    result.Add(common.GetChat());                
            }
            return result;
        }
        #endregion

        #region 获取所有视图选择的信号
        /// <summary>
        /// 获取选择信号
        /// </summary>
        /// <returns>信号集合</returns>
        public List<SignalInfo> GetSelectSignal()
        {
            // One query command is reused for every chat. Results are merged by SerialNumber, with
            // the first view reporting a signal keeping its entry, so a signal selected in several
            // views appears once.
            List<SignalInfo> selectSignalCollections = new List<SignalInfo>();
            Display.QueryCommand curSelectSignalCmdQuery = new QueryCommand((int)Display.QueryTag.EM_Query_SelectedSignal);
            foreach (CommonControl item in m_dicParamControl.Keys)
            {
                var chat = item.GetChat();
                if (chat != null)
                {
                    chat.Query(curSelectSignalCmdQuery);
                    if (curSelectSignalCmdQuery.m_wParam != null)
                    {
                        var lstSelectedSignals = curSelectSignalCmdQuery.m_wParam as List<Algorithm.SignalInfo>;
                        for (int i = 0; i < lstSelectedSignals.Count; i++)
                        {
                            SignalInfo signal = lstSelectedSignals[i];
                            bool bFind = false;
                            foreach (SignalInfo info in selectSignalCollections)
                            {
                                if (signal.SerialNumber == info.SerialNumber)
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                            if (bFind == false)
                            {
                                selectSignalCollections.Add(signal);
                            }
                        }

                    }
                }
            }
            return selectSignalCollections;
        }
        #endregion

        #region 视图创建时 信号添加规则 After 2012-9-10

        /// <summary>
        /// 获取视图中需要添加信号的索引
        /// </summary>
        /// <param name="id">视图BaseControlType guid</param>
        /// <returns>索引</returns>
        private int GetDefAddIndex(string id)
        {
            // Types never recorded start at index 0.
            if (!m_DicPanelIndex.ContainsKey(id))
                return 0;
            return m_DicPanelIndex[id];
        }
        /// <summary>
        /// 重置
        /// </summary>
        private void ResetDefAddIndex()
        {
            m_DicPanelIndex.Clear();
        }
        /// <summary>
        /// 获取视图需要选择的信号索引 2012.7.5 避免超出信号范围（清空视图 删除视图引起的问题）
        /// </summary>
        /// <param name="chatSerialNo">BaseControlType guid</param>
        /// <param name="lstSignal">信号列表</param>
        /// <returns>信号索引</returns>
        private int GetDefAddIndexAndChangeIndex(string chatSerialNo, List<SignalInfo> lstSignal)
        {
            // Returns the stored index and stores index + 1, but an index beyond the list resets
            // to 0 and returns 0 without advancing. With two signals successive calls give 0, 1,
            // 0, 0, 1, 0…, because the reset call leaves 0 stored.
            var index = GetDefAddIndex(chatSerialNo);
            if (GetDefAddIndex(chatSerialNo) >= lstSignal.Count)
            {
                SetDefAddIndex(chatSerialNo, 0);
                index = 0;
                return index;
            }
            else
            {
                index = GetDefAddIndex(chatSerialNo);
                SetDefAddIndex(chatSerialNo, index + 1);
                return index;
            }

        }

        /// <summary>
        /// 设置视图中要添加信号的索引
        /// </summary>
        /// <param name="id">视图BaseControlType guid</param>
        /// <param name="index">索引</param>
        private void SetDefAddIndex(string id, int index)
        {
            // Creates or overwrites the entry for the chart type.
            m_DicPanelIndex[id] = index;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">视图BaseControlType guid</param>
        private void DelDefAddIndex(string id)
        {
            // Steps a type's index back when a view is deleted: by 2 for the chart type that takes
            // two signals at creation, by 1 otherwise, never below 0; unknown types are left
            // alone.
            if (!m_DicPanelIndex.ContainsKey(id))
                return;

            //轴心轨迹需要添加2个信号，导致索引-2；
            if (id == "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E")
            {
                m_DicPanelIndex[id] -= 2;
            }
            else
            {
                m_DicPanelIndex[id] -= 1;
            }
            if (m_DicPanelIndex[id] < 0)
                m_DicPanelIndex[id] = 0;
        }
        #endregion
    }
}
