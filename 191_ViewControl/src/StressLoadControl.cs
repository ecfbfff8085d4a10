/*
 * Builds the stress-load chart control. The constructor creates the StressLoadModel and MainPanel,
 * asks a ChatPluginManage for a recorder chart and hands it to the panel. Init later gives the
 * model and panel to a StressLoadChat, picks where signals are looked up (the project's active run
 * in analysis mode, the online signal query otherwise) and calls MainPanel.SetParam. Sampling,
 * time-range and close calls run the base behaviour first and then forward to the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Algorithm;
using Display;
using ObdeVio;
using ViewControl;
using System.Windows;

namespace ViewControl
{
    public class StressLoadControl : WpfControl
    {
        private StressLoadModel m_StressLoadModel = null;
        public CommonControl m_RecorderChart;
        public IParamControl m_RecorderView;
        public MainPanel MainPanel;
        /// <summary>
        /// Order matters: the controller and model must exist before CreateRecorderChart, which
        /// reads both, and the panel must exist so the recorder chart can be handed to it.
        /// </summary>
        public StressLoadControl(Common.IMainController maincontroller)
        {
            this.m_MainController = maincontroller;
            this.m_StressLoadModel = new StressLoadModel();
            this.Content = this.MainPanel = new MainPanel();
            CreateRecorderChart();
        }

        private void CreateRecorderChart()
        {
            if (this.m_RecorderChart != null)
            {
                return;
            }
            // The fields themselves are passed as out arguments, so CreateViewPanel writes
            // straight into m_RecorderChart and m_RecorderView.
            CreateViewPanel("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out this.m_RecorderChart, out this.m_RecorderView);
            // The panel gets the chart only when both outputs exist and the view is a UserControl;
            // otherwise MainPanel is left without a recorder chart.
            if (this.m_RecorderChart != null && this.m_RecorderView != null && this.m_RecorderView is UserControl)
            {
                this.m_RecorderChart.GetChat().m_strTitle = ObdeVio.MultiLanguage.GetText(51938);
                this.m_RecorderChart.GetChat().ChatMaxMinChanged +=
                     new Func<object, Display.ChatMaxMinEventArgs, bool>(SetPreViewMaxMin);
                this.MainPanel.InitRecorderControl(this.m_RecorderChart as BaseControl);
            }
        }

        /// <summary>
        /// Both outputs are cleared first so they stay null when the plugin manager yields no
        /// control. The manager receives the model's analysis flag and the controller before
        /// GetBaseControl is called. Here baseControl aliases m_RecorderChart, so the final
        /// subscription wires the new chart's max/min event to that same control's
        /// SetPreViewMaxMin.
        /// </summary>
        private void CreateViewPanel(string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight,
                                               bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;

            ChatPluginManage plugInManage = new ChatPluginManage();
            plugInManage.m_isAnalysisStatus = m_StressLoadModel.m_IsAnalysis;
            plugInManage.m_MainController = m_MainController;
            plugInManage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            if (baseControl == null)
            {
                return;
            }
            baseControl.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
            baseControl.InitControl(false);
            baseControl.GetChat().ChatMaxMinChanged +=
                    new Func<object, Display.ChatMaxMinEventArgs, bool>(m_RecorderChart.SetPreViewMaxMin);
        }

        public void Init()
        {
            Display.Chat chat = GetChat();
            if (chat is StressLoadChat)
            {
                (chat as StressLoadChat).m_StressLoadModel = m_StressLoadModel;
                (chat as StressLoadChat).m_MainPanel = this.MainPanel;
            }

            // The model takes the control's analysis flag, which also decides below where signals
            // are looked up.
            m_StressLoadModel.m_IsAnalysis = m_IsAnalysis;
            Algorithm.ILookupSignal lookupSignal = null;
            if (m_IsAnalysis)
            {
                Algorithm.IRun run = m_Project.GetActiveIRun(); 
                lookupSignal = run;
            }
            else
            {
                lookupSignal = this.m_OnlineSignalQuery;
            }
            m_StressLoadModel.SetParam(lookupSignal);
 
            // The preview's current time area is passed along with the model, controller and
            // project.
            this.MainPanel.SetParam(m_StressLoadModel,m_DataPreView.GetTimeArea(),m_MainController,m_Project);
        }

        /// <summary>
        /// The base result is returned unchanged, and the panel is notified whatever that result
        /// is.
        /// </summary>
        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            bool bRes = base.PrepareSample(sampleinfo);
            this.MainPanel.PrepareSampleInfo(sampleinfo);
            return bRes;
        }

        public override bool EndSample()
        {
            bool bRes = base.EndSample();
            this.MainPanel.EndSample();
            return bRes;
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            m_RecorderChart.GetChat().ChatMaxMinChanged -=
                     new Func<object, Display.ChatMaxMinEventArgs, bool>(SetPreViewMaxMin);
            if (this.MainPanel!=null)
            {
                this.MainPanel.Dispose();
                this.MainPanel = null;
            }
        }

        #region 设置回放的事件区间
        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            // The range reaches the panel's recorder chart only in analysis mode and only when
            // info is not null.
            if (info != null && m_IsAnalysis)
            {
                this.MainPanel.SetTimeArea(info);
            }
        }
        #endregion
    }
}
