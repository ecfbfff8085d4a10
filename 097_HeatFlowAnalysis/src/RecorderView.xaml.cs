/*
 * Shows the recorder chart for the wave-speed test: a chart plugin and its data preview are built,
 * placed in WinForms hosts and tied to a signal tree through a TreeViewController. SetParam must
 * be called first, because Init and RemoveEvent use the WaveSpeedTestModel it stores. Init removes
 * existing handlers before rebuilding the chart and preview and subscribing again, so repeated
 * calls don't stack handlers on the model and project. Pressing Enter on the chart writes the
 * active cursor's x value into the model's current signal and raises SwitchNextSignal; the model's
 * single and reverse events change which line the chart selects.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using Display;
using Algorithm;
using Common;
using GalnoDor;
using ViewControl;
using ExtFun = ViewControl.ExtFun;
using ObdeVio;

namespace HeatFlowAnalysis
{
    public partial class RecorderView : System.Windows.Controls.UserControl
    {
        private CommonControl m_RecorderChart;//录像图
        private PreviewControl._PreviewControl previewControl;//预览视图
        private PreviewControl.DataPreview RecorderDataPreview;
        /// <summary>
        /// Filled by SetChartStyle and applied to the chart over the global style, so it only takes
        /// effect if it is set before Init builds the chart.
        /// </summary>
        private Display.StyleParamter styleParamter;//风格备份
        private TreeControl galnoDor1;//树
        /// <summary>
        /// Created once with the view and kept across Init calls, while the chart it points to is
        /// rebuilt.
        /// </summary>
        private TreeViewController m_TreeViewController = new TreeViewController();
        private WaveSpeedTestModel m_WaveSpeedTestModel = null;
        //切换下一个波动信号事件
        public event Action SwitchNextSignal;

        public RecorderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the model and tree, then builds the view. This must come before any other call,
        /// because RemoveEvent dereferences the model.
        /// </summary>
        public void SetParam(TreeControl tree, WaveSpeedTestModel WaveSpeedTestModel)
        {
            m_WaveSpeedTestModel = WaveSpeedTestModel;
            galnoDor1 = tree;
            Init(); 
        }

        /// <summary>
        /// If the chart plugin could not be created, no handlers are added. RemoveEvent has already
        /// run, so nothing from a previous Init stays subscribed.
        /// </summary>
        public void Init()
        {
            RemoveEvent();
            InitUI();
            if (m_RecorderChart == null)
            {
                return;
            }
            AddEvent();
        }

        #region Event
        private void AddEvent()
        {
            // Each subscription here has a matching removal in RemoveEvent; keep the two methods
            // in step.
            previewControl.EventAreaChange += new PreviewControl._PreviewControl.AreaChange(AreaChange);

            m_RecorderChart.Click += new EventHandler(m_RecorderChart_Click);

            Chat chat = m_RecorderChart.GetChat();
            chat.ChatMaxMinChanged += SetPreViewMaxMin;

            m_RecorderChart.KeyUp += new System.Windows.Forms.KeyEventHandler(m_RecorderChart_KeyUp);


            // Line selection on the chart is passed on to the tree controller.
            m_RecorderChart.EventSelectLineChanged += m_TreeViewController.EventSelectedLineChanged;

            //公式
            m_WaveSpeedTestModel.EventReverse += m_WaveSpeedTestModel_EventReverse;
            m_WaveSpeedTestModel.EventSingle += m_WaveSpeedTestModel_EventSingle;

            HFGlobal.DHProject.EventProjectClosing += new EventHandler<EventArgs>(DHProject_EventProjectClose);
            HFGlobal.DHProject.EventProjectOpen += new EventHandler<EventArgs>(DHProject_EventProjectOpen);
            HFGlobal.DHProject.EventOpenRun += new EventHandler<EventPrj>(DHProject_EventOpenRun);
            HFGlobal.DHProject.EventRunRemoved += new EventHandler<EventPrj>(DHProject_EventRunRemoved);
        }

        private void RemoveEvent()
        {
            // The preview and chart are null on the first Init, so only the model and project
            // handlers are removed then; removing a handler that was never added has no effect in
            // C#.
            if (previewControl != null)
            {
                previewControl.EventAreaChange -= new PreviewControl._PreviewControl.AreaChange(AreaChange);
            }

            if (m_RecorderChart != null)
            {
                m_RecorderChart.Click -= new EventHandler(m_RecorderChart_Click);
                
                Chat chat = m_RecorderChart.GetChat();
                chat.ChatMaxMinChanged -= SetPreViewMaxMin;
                m_RecorderChart.KeyUp -= new System.Windows.Forms.KeyEventHandler(m_RecorderChart_KeyUp);

                m_RecorderChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            }

            m_WaveSpeedTestModel.EventReverse -= m_WaveSpeedTestModel_EventReverse;
            m_WaveSpeedTestModel.EventSingle -= m_WaveSpeedTestModel_EventSingle;

            HFGlobal.DHProject.EventProjectClosing -= new EventHandler<EventArgs>(DHProject_EventProjectClose);
            HFGlobal.DHProject.EventProjectOpen -= new EventHandler<EventArgs>(DHProject_EventProjectOpen);
            HFGlobal.DHProject.EventOpenRun -= new EventHandler<EventPrj>(DHProject_EventOpenRun);
            HFGlobal.DHProject.EventRunRemoved -= new EventHandler<EventPrj>(DHProject_EventRunRemoved);
        }
        #endregion

        private void InitUI()
        {
            AddRecorderChart();
            SetTreeViewControllerParam();
        }

        private void SetTreeViewControllerParam()
        {
            // The controller is bound to the tree again on every Init. SetSelect is only called
            // when the chart differs from the one the controller already shows, which is the case
            // after each successful rebuild.
            m_TreeViewController.SetParam(galnoDor1, HFGlobal.MainCtrl, HFGlobal.m_ProcessChatEvent, true);
            m_TreeViewController.SetIsForHeatFlow(true);
            m_TreeViewController.SetIsDetailVisible(true);

            if (m_TreeViewController.CurViewValue == m_RecorderChart)
            {
                return;
            }

            m_TreeViewController.CurViewValue = m_RecorderChart;
            m_TreeViewController.SetSelect(m_RecorderChart);
        }

        /// <summary>
        /// In single-signal mode, the chart's current selection is cleared, the given info becomes
        /// the selected line, and the tree is synced. The signal always goes to the preview. With
        /// the default null info, the chart is asked to select null.
        /// </summary>
        public void SetSignal(Signal signal, SignalInfo signalInfo = null)
        {
            if (m_WaveSpeedTestModel.m_bSingleSignal)
            {
                ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_0.CLEAR_CURRENT_SELECT_SIGNAL);
                m_RecorderChart.GetSelectSignal();

                m_RecorderChart.ChangeSelectLine(signalInfo);
                m_TreeViewController.SetSelect(m_RecorderChart);
            }
            RecorderDataPreview.SetSignal(signal, false);
        }
        
        #region AddRecorderChart
        private void AddRecorderChart()
        {
            // A new preview control and chart are made on every Init.
            previewControl = new PreviewControl._PreviewControl();

            //预览图实例
            RecorderDataPreview = previewControl.GetDataPreview();
            previewControl.SetAnalysis(true);

            //将预览图实例交给wpf预览图容器       
            recorderDataPreviewHost1.Child = RecorderDataPreview;

            IParamControl parentCtrlParamControl;

            //录像
            CreateViewPanel(RecorderDataPreview, "68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false,out m_RecorderChart, out parentCtrlParamControl);
            
            // On failure the method returns early, leaving m_RecorderChart possibly null; Init
            // then skips AddEvent.
            if (m_RecorderChart == null || parentCtrlParamControl == null || !(parentCtrlParamControl is UserControl))
            {
                return;
            }

            // The model gets the same preview instance that SetSignal and the range handlers use.
            m_WaveSpeedTestModel.RecorderDataPreview = RecorderDataPreview;

            // Applies the style stored by SetChartStyle over the global style set in
            // CreateViewPanel.
            m_RecorderChart.GetChat().SetStyleParam(styleParamter);

            // The preview is linked to this chart only.
            previewControl.SetAllControl(new List<IOrientation>() { m_RecorderChart });
            recorderWindowFormHost.Child = m_RecorderChart;

            parentCtrlParamControl.SetChat(m_RecorderChart.GetChat(), m_RecorderChart);
            UserControl control = parentCtrlParamControl as UserControl;
            m_ParamControlScrollViewer.Content = control;

            ViewControlParam controlParam = new ViewControlParam();
            // The chart accepts only heat image signals.
            controlParam.SupportSignalType = new int[]{ IMAGESIGNALTYPE.Heat };
            m_RecorderChart.SetChartParam(controlParam);
        }
        #endregion

        #region 单信号
        /// <summary>
        /// The active cursor's x value is taken as the time and stored on the model's current
        /// signal when there is one. SwitchNextSignal is raised whether or not a current signal
        /// exists.
        /// </summary>
        private void m_RecorderChart_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //回车
            if (e.KeyValue == 13)
            {
                //记录当前地拼光标的时间值
                double time = 0;

                //取活动光标
                QueryCommand getCursor = new QueryCommand(CMD_QUERY.GET_CURSOR_INFO);
                // The query fills m_wParam with the cursor info, which is then cast back to
                // CURSOR.
                m_RecorderChart.GetChat().Query(getCursor);
                CURSOR curcursorInfo = (CURSOR)getCursor.m_wParam;
                time = curcursorInfo.GetActiveCoordValue().x;
               
                //把时间值赋值给目标信号
                if (m_WaveSpeedTestModel.m_CurrentWpfSignal != null)
                {
                    // The double time is narrowed to float here.
                    m_WaveSpeedTestModel.m_CurrentWpfSignal.Time = (float)time;
                }

                //触发事件
                if (SwitchNextSignal != null)
                {
                    SwitchNextSignal();
                }
            }
        }
        #endregion

        #region 预览图调整
        /// <summary>
        /// This may be raised off the UI thread; the update is then passed through
        /// Dispatcher.Invoke, which waits for it to finish.
        /// </summary>
        private void AreaChange(PreviewInfo info)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(()=> { previewControl.UpdataArea(); }));
                return;
            }

            previewControl.UpdataArea();
        }

        /// <summary>
        /// Copies the chart's new range into the preview and redraws it; returns false only when no
        /// preview exists yet.
        /// </summary>
        public bool SetPreViewMaxMin(object sender, ChatMaxMinEventArgs e)
        {
            if (RecorderDataPreview != null)
            {
                RecorderDataPreview.SetTimeArea(e.m_PreviewInfo);
                previewControl.UpdataArea();
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Clicking the chart clears the preview's selection.
        /// </summary>
        private void m_RecorderChart_Click(object sender, EventArgs e)
        {
            if (RecorderDataPreview == null)
            {
                return;
            }
            RecorderDataPreview.SetIsSelected(false);
        }

        /// <summary>
        /// Asks the chart plugin manager for a chart and its parameter panel in analysis state,
        /// wired to the given preview and the main controller. Both outputs start as null, so a
        /// failed lookup reaches the caller as null. A chart that is created gets the global chart
        /// style.
        /// </summary>
        private void CreateViewPanel(IDataPreview preview, string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;

            ChatPluginManage temp = new ChatPluginManage();
            temp.m_DataPreview = preview;
            temp.m_isAnalysisStatus = true;
            temp.m_MainController = HFGlobal.MainCtrl;

            temp.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            if (baseControl != null && baseControl.GetChat() != null)
            {
                baseControl.GetChat().SetStyleParam(HFGlobal.ChartStyle.GetStyle());
            }
        }

        /// <summary>
        /// All four project event handlers only re-render the tree.
        /// </summary>
        private void DHProject_EventProjectOpen(object sender, EventArgs e)
        {
            m_TreeViewController.Render();
        }

        private void DHProject_EventProjectClose(object sender, EventArgs e)
        {
            m_TreeViewController.Render();
        }

        private void DHProject_EventOpenRun(object sender, EventPrj e)
        {
            m_TreeViewController.Render();
        }

        private void DHProject_EventRunRemoved(object sender, EventPrj e)
        {
            m_TreeViewController.Render();
        }

        /// <summary>
        /// 选择单信号计算事件
        /// </summary>
        /// <param name="isChecked"></param>
        void m_WaveSpeedTestModel_EventSingle(bool isChecked)
        {
            // Uses the first signal selected in the tree, or null if none is selected. The chart's
            // selection changes only when isChecked is true, but the tree is synced every time.
            List<SignalInfo> lstInfo = galnoDor1.GetSelectSignals();
            SignalInfo tinfo = lstInfo.Count > 0 ? lstInfo[0] : null;
            //设置单信号计算的选中信号
            if (isChecked)
            {
                ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_0.CLEAR_CURRENT_SELECT_SIGNAL);
                m_RecorderChart.GetSelectSignal();

                m_RecorderChart.ChangeSelectLine(tinfo);
            }
            m_TreeViewController.SetSelect(m_RecorderChart);
        }

        /// <summary>
        /// 选择反转事件
        /// </summary>
        void m_WaveSpeedTestModel_EventReverse()
        {
            // Clears the chart's selected signal without choosing a new one, then syncs the tree.
            ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_0.CLEAR_CURRENT_SELECT_SIGNAL);
            m_RecorderChart.GetSelectSignal();
            m_TreeViewController.SetSelect(m_RecorderChart);
        }

        public void Dispose()
        {
            // Handlers are removed first, then the tree, both hosts, the chart with its chat, and
            // the preview are released.
            RemoveEvent();
            if (galnoDor1 != null)
            {
                galnoDor1.Dispose();
            }
            recorderDataPreviewHost1.Dispose();
            recorderWindowFormHost.Dispose();

            if (m_RecorderChart != null)
            {
                m_RecorderChart.Click -= new EventHandler(m_RecorderChart_Click);
                m_RecorderChart.CloseChat();
                m_RecorderChart.Dispose();
            }
            if (previewControl != null)
            {
                previewControl.Dispose();
            }
        }

        /// <summary>
        /// 界面显示时同步风格参数
        /// </summary>
        public void SetChartStyle(ChartStyleParamSet style)
        {
            // Only stores the style; AddRecorderChart applies it on the next Init.
            styleParamter = style.GetStyle();           
        }
    }
}
