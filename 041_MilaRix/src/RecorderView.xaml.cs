/*
 * Builds one recorder chart from a chart plugin, places it next to its parameter panel, and links
 * it to a signal tree through a TreeViewController and to a preview control. SetParam stores the
 * tree, takes the chart style from HFGlobal.MainCtrl and runs Init. Init detaches the event
 * handlers, rebuilds the chart and reattaches the handlers, so it can be repeated without doubling
 * subscriptions. Each replacement chart is reported to HFGlobal.m_ProcessChatEvent, with the old
 * chart reported as deleted and the new one as added. The outer view reaches the chart and the
 * tree controller through GetRecordControl and GetTreeViewController.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using FenbeVel;
using ViewControl;
using PreviewControl;

namespace MilaRix
{
    /// <summary>
    /// RecorderView.xaml 的交互逻辑
    /// </summary>
    public partial class RecorderView : UserControl
    {
        /// <summary>
        /// Replaced on each Init. It is null after Dispose, and also when the plugin returns no
        /// control, since the out parameter is cleared.
        /// </summary>
        CommonControl m_RecorderChart;
        _PreviewControl previewControl;
        Display.StyleParamter styleParamter;
        GalnoDor.TreeControl galnoDor1;
        /// <summary>
        /// Created once with the view and kept across Init calls; each Init only resets its
        /// parameters and its current chart.
        /// </summary>
        GalnoDor.TreeViewController m_TreeViewController = new GalnoDor.TreeViewController();

        public RecorderView()
        {
            InitializeComponent();
        }

        public void SetParam(GalnoDor.TreeControl tree)
        {
            galnoDor1 = tree;
            SetChartStyle(HFGlobal.MainCtrl.GetChartStyle());
            Init();
        }

        public void Init()
        {
            // RemoveEvent acts on the chart and preview control left by the previous Init, before
            // InitUI replaces them, and AddEvent then subscribes to the new ones. Removing with a
            // fresh delegate works because delegates compare equal by target and method.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        void AddEvent()
        {
            previewControl.EventAreaChange += new _PreviewControl.AreaChange(AreaChange);
            if (m_RecorderChart != null)
            {
                m_RecorderChart.EventSelectLineChanged += new Func<bool,List<Algorithm.Signal>>(m_TreeViewController.EventSelectedLineChanged);
            }
            // Hardware parameter changes re-render the tree. HFGlobal.m_IHardWareCtrl must already
            // be set, because both AddEvent and RemoveEvent dereference it.
            HFGlobal.m_IHardWareCtrl.EventParamChanged += m_IHardWareCtrl_EventParamChanged;
        }

        void m_IHardWareCtrl_EventParamChanged(object sender, EventArgs e)
        {
            m_TreeViewController.Render();
        }

        void RemoveEvent()
        {
            if (previewControl != null)
            {
                previewControl.EventAreaChange -= new _PreviewControl.AreaChange(AreaChange);
            }
            if (m_RecorderChart != null)
            {
                m_RecorderChart.EventSelectLineChanged -= new Func<bool,List<Algorithm.Signal>>(m_TreeViewController.EventSelectedLineChanged);
            }

            HFGlobal.m_IHardWareCtrl.EventParamChanged -= m_IHardWareCtrl_EventParamChanged;
        }

        private void  InitUI()
        {
            // The old chart is kept so that its deletion can be announced after the new chart
            // exists. On the first Init it is null and only the add event fires.
            CommonControl oldChart = m_RecorderChart;
            AddRecorderChart();
            SetTreeViewControllerParam();
            // When m_ProcessChatEvent is null the chart is still built, but neither change is
            // announced.
            if (HFGlobal.m_ProcessChatEvent != null)
            {
                if (oldChart != null)
                {
                    HFGlobal.m_ProcessChatEvent.processChatDelEvent(this, new Algorithm.ChatChangeEventArgs(oldChart));
                }
                HFGlobal.m_ProcessChatEvent.processChatAddEvent(this, new Algorithm.ChatChangeEventArgs(m_RecorderChart));
            }
        }

        void SetTreeViewControllerParam()
        {
            m_TreeViewController.SetParam(galnoDor1, HFGlobal.MainCtrl, HFGlobal.m_ProcessChatEvent, false);
            m_TreeViewController.SetIsForHeatFlow(false);
            m_TreeViewController.SetIsDetailVisible(true);
            m_TreeViewController.SetTreeSetupButtonVisible(false);
            // The controller is pointed at the chart and selects it only when that chart is not
            // already its current view.
            if (m_TreeViewController.CurViewValue != m_RecorderChart)
            {
                m_TreeViewController.CurViewValue = m_RecorderChart;
                m_TreeViewController.SetSelect(m_RecorderChart);
            }
        }

        // 新建示波器
        void AddRecorderChart()
        {
            // A new preview control is made on every call, even when the early return below leaves
            // it with no chart attached.
            previewControl = new _PreviewControl();
            IParamControl pare;
            CreateViewPanel("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out m_RecorderChart, out pare);
            // An early return leaves the chart host and the parameter panel as they were.
            // m_RecorderChart can still be non-null here when only the parameter control is
            // missing or is not a UserControl.
            if (m_RecorderChart == null || pare == null || !(pare is UserControl))
                return;
            // This call comes after CreateViewPanel applied HFGlobal.ChartStyle's style, so the
            // style stored by SetChartStyle is the last one sent to the chart.
            m_RecorderChart.GetChat().SetStyleParam(styleParamter);
            previewControl.SetAllControl(new List<Algorithm.IOrientation>() {m_RecorderChart});
            recorderWindowFormHost.Child = m_RecorderChart;
            pare.SetChat(m_RecorderChart.GetChat(), m_RecorderChart);
            UserControl userControl = pare as UserControl;
            m_ParamControlScrollViewer.Content = userControl;
            
            ViewControl.ViewControlParam param = new ViewControlParam();
            // Restricts the chart to the single signal type value 1.
            param.SupportSignalType = new int[1] { 1 };
            m_RecorderChart.SetChartParam(param);

            // Command 109 passes the single-cursor type to the new chart.
            ExtFun.SendCmd(m_RecorderChart.GetChat(), 109, Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE, null);
        }

        /// <summary>
        /// PreviewControl区域改变事件回调
        /// </summary>
        private void AreaChange(Algorithm.PreviewInfo info)
        {
            // When the preview raises this from a non-UI thread, Dispatcher.Invoke runs the update
            // synchronously on the UI thread.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    previewControl.UpdataArea();
                }));
            }
            else
            {
                previewControl.UpdataArea();
            }
        }

        // 添加图表
        void CreateViewPanel(string chatserialnumber,
                                List<string> lstPrjControl, 
                                int nWidth,
                                int nHeight,
                                bool isProjectChat,
                                out CommonControl baseControl,
                                out IParamControl paramcontrol)
        {
            // The outs are cleared first so that callers see null when the plugin yields nothing.
            baseControl = null;
            paramcontrol = null;
            ChatPluginManage ChatPlugin = new ChatPluginManage();
            ChatPlugin.m_isAnalysisStatus = false;
            ChatPlugin.m_MainController = HFGlobal.MainCtrl;
            ChatPlugin.GetBaseControl(
                chatserialnumber,
                nWidth,  // 图表宽度
                nHeight, // 图表高度
                lstPrjControl, // 相关参数控件列表
                isProjectChat, // 是否工况下插件
                out baseControl, // 图表插件
                out paramcontrol);
            // A control is styled only when it has a chart, while the cap of 32 lines is set
            // whenever a control exists.
            if (baseControl != null && baseControl.GetChat() != null)
            {
                baseControl.GetChat().SetStyleParam(HFGlobal.ChartStyle.GetStyle());
            }
            if (baseControl == null)
            {
                return;
            }
            baseControl.GetChat().m_nMaxLineCount = 32;
        }

        // 释放资源
        public void Dispose()
        {
            // Handlers are detached first, so no event reaches the chart after it is closed.
            RemoveEvent();
            if (galnoDor1 != null)
            {
                galnoDor1.Dispose();
            }
            recorderWindowFormHost.Dispose();
            if (m_RecorderChart != null)
            {
                m_RecorderChart.CloseChat();
                m_RecorderChart = null;
            }
            if (previewControl != null)
            {
                previewControl.Dispose();
            }
        }

        public void SetChartStyle(Common.ChartStyleParamSet style)
        {
            // Only the resolved style parameters are kept. They take effect on the next chart that
            // AddRecorderChart builds.
            styleParamter = style.GetStyle();
        }

        public ViewControl.CommonControl GetRecordControl()
        {
            return m_RecorderChart;
        }

        public GalnoDor.TreeViewController GetTreeViewController()
        {
            return m_TreeViewController;
        }
    }
}
