/*
 * Hosts the load-deviation page. The constructor creates a LoadDeviationModel and a MainPanel as
 * content, then builds an embedded recorder chart through ChatPluginManage and hands it to the
 * panel. Init shares the model and panel with a LoadDeviationChat, copies the analysis flag into
 * the model and points the model at a signal source. The sampling overrides call the base first
 * and then forward to MainPanel. CloseChat unhooks the chart event and disposes the panel.
 */
using ObdeVio;
using System;
using System.Collections.Generic;


namespace ViewControl
{
    public class LoadDeviationControl : WpfControl
    {
        #region 字段
        public MainPanel MainPanel;

        private LoadDeviationModel m_LoadDeviationModel;

        /// <summary>
        /// Recorder chart and its parameter view, created once in CreateRecorderChart; ChatPlugin
        /// passes the view to LoadDeviationView.SetParam.
        /// </summary>
        public CommonControl m_RecorderChart;
        public IParamControl m_RecorderView;
        #endregion 字段

        #region 构造函数
        public LoadDeviationControl(Common.IMainController maincontroller)
        {
            m_MainController = maincontroller;

            m_LoadDeviationModel = new LoadDeviationModel();
            base.Content = this.MainPanel = new MainPanel();

            this.CreateRecorderChart();
        }
        #endregion 构造函数

        #region 创建曲线
        private void CreateRecorderChart()
        {
            // The early return keeps the chart from being built twice.
            if (m_RecorderChart != null)
            {
                return;
            }

            // Both out arguments are these fields, so CreateViewPanel writes them directly, and
            // m_RecorderChart is already set by the time that method subscribes to it.
            this.CreateViewPanel("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out m_RecorderChart, out m_RecorderView);

            // The chart reaches MainPanel only when both parts exist and the view is a WPF
            // UserControl.
            if (m_RecorderChart != null && m_RecorderView != null && m_RecorderView is System.Windows.Controls.UserControl)
            {
                m_RecorderChart.GetChat().m_strTitle = MultiLanguage.GetText((int)LanguageText.LD_Title);
               	m_RecorderChart.GetChat().ChatMaxMinChanged += new Func<object, Display.ChatMaxMinEventArgs, bool>(this.SetPreViewMaxMin);
                this.MainPanel.InitRecorderControl(m_RecorderChart as BaseControl);
            }
        }

        private void CreateViewPanel(string chatserialnumber, List<string> lstPrjControl,
                        int nWidth, int nHeight, bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;
            
            ChatPluginManage chatpluginmanage = new ChatPluginManage();
            // Reads the model's analysis flag as it stands during construction, before Init copies
            // base.m_IsAnalysis into it.
            chatpluginmanage.m_isAnalysisStatus = m_LoadDeviationModel.m_IsAnalysis;
            chatpluginmanage.m_MainController = this.m_MainController;
            chatpluginmanage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            // When no control is produced, both out values stay null and the caller's checks skip
            // the remaining setup.
            if (baseControl == null)
            {
                return;
            }

            // The main controller's chart style is applied before the view is linked and the
            // control initialised.
            baseControl.GetChat().SetStyleParam(this.m_MainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
            baseControl.InitControl(false);
            
            // When called from CreateRecorderChart, baseControl and m_RecorderChart are the same
            // object, so the chart routes its range changes to its own SetPreViewMaxMin.
            baseControl.GetChat().ChatMaxMinChanged += new Func<object, Display.ChatMaxMinEventArgs, bool>(m_RecorderChart.SetPreViewMaxMin);
        }
        #endregion 创建曲线

        public void Init()
        {
            Display.Chat chat = base.GetChat();
            if (chat is LoadDeviationChat)
            {
                (chat as LoadDeviationChat).m_LoadDeviationModel = m_LoadDeviationModel;
                (chat as LoadDeviationChat).m_MainPanel = this.MainPanel;
            }

            m_LoadDeviationModel.m_IsAnalysis = base.m_IsAnalysis;

            Algorithm.ILookupSignal query = null;
            // Analysis reads signals from the project's active run; live mode uses the online
            // signal query.
            if (base.m_IsAnalysis)
            {
                Algorithm.IRun run = base.m_Project.GetActiveIRun();
                query = run;
            }
            else
            {
                query = base.m_OnlineSignalQuery;
            }

            m_LoadDeviationModel.SetParam(query);
            this.MainPanel.SetParam(m_LoadDeviationModel, m_DataPreView.GetTimeArea(), m_MainController, m_Project);
        }

        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)  //采样前的准备工作
        {
            // MainPanel is prepared even when the base returns false; the base result is passed
            // through unchanged.
            bool bResult = base.PrepareSample(sampleinfo);

            this.MainPanel.PrepareSampleInfo(sampleinfo);
            return bResult;
        }

        public override bool EndSample()
        {
            bool bResult = base.EndSample();
            this.MainPanel.EndSample();
            return bResult;
        }

        public override void CloseChat()
        {
            base.CloseChat();
            Display.Chat chat = m_RecorderChart.GetChat();
            // Removes the handler added in CreateRecorderChart; a new delegate with the same
            // target and method matches it.
            chat.ChatMaxMinChanged -= new Func<object, Display.ChatMaxMinEventArgs, bool>(this.SetPreViewMaxMin);

            if (this.MainPanel != null)
            {
                this.MainPanel.Dispose();
                this.MainPanel = null;
            }
        }

        public override void SetTimeArea(Algorithm.PreviewInfo info)
        {
            base.SetTimeArea(info);
            // Only in analysis mode does the chosen time area reach MainPanel.
            if (info != null && base.m_IsAnalysis)
            {
                this.MainPanel.SetTimeArea(info);
            }
        }
    }
}
