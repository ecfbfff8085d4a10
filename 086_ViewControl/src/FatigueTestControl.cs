/*
 * Hosts the fatigue-test screen as a WPF chart control that owns one FatigueTestModel, shows a
 * MainPanel as its content and builds a recorder chart through the chart plugin manager for that
 * panel. After the plugin's base initialization, Init gives the chat the model and panel, picks
 * the signal source (the active run in analysis mode, the online query otherwise) and passes
 * everything to the panel. Sampling and close calls run through the base class first and are then
 * forwarded to MainPanel.
 */
using System.Windows;
using Display;
using Algorithm;
using Common;
using System.Collections.Generic;
namespace ViewControl
{
    public class FatigueTestControl : WpfControl
    {
        public MainPanel MainPanel;
        private FatigueTestModel m_FatigueTestModel;
        public CommonControl m_RecorderChart;
        public IParamControl m_RecorderView;
        public FatigueTestControl(IMainController maincontroller)
        {
            m_MainController = maincontroller;
            m_FatigueTestModel = new FatigueTestModel();
            // The panel is created before the recorder chart so that CreateRecorderChart can
            // register the chart with it.
            Content = MainPanel = new MainPanel();
            CreateRecorderChart();

        }

        private void CreateRecorderChart()
        {
            if(m_RecorderChart!=null)
            {
                return;
            }

            CreateViewPanel("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out m_RecorderChart, out m_RecorderView);

            // The chart is registered with the panel only when both parts exist and the parameter
            // view is a WPF UserControl; otherwise MainPanel holds no recorder chart.
            if (m_RecorderChart != null && m_RecorderView != null && m_RecorderView is System.Windows.Controls.UserControl)
            {
                m_RecorderChart.GetChat().m_strTitle = ObdeVio.MultiLanguage.GetText(51914);
                Chat chat = m_RecorderChart.GetChat();
                chat.ChatMaxMinChanged += SetPreViewMaxMin;
                MainPanel.InitRecorderControl(m_RecorderChart as BaseControl);
            }
        }

        /// <summary>
        ///  获取view里面的chat控件
        /// </summary>
        private void CreateViewPanel(string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;

            ChatPluginManage chatpluginmanage = new ChatPluginManage();
            // Reads the model's analysis flag as it stands at construction, before Init copies the
            // control's m_IsAnalysis into the model.
            chatpluginmanage.m_isAnalysisStatus = m_FatigueTestModel.m_IsAnalysis;
            chatpluginmanage.m_MainController = m_MainController;
            chatpluginmanage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            if (baseControl == null)
            {
                return;
            }
            // Applies the main controller's current chart style, binds the parameter view to the
            // chart, then initializes it without loading a layout.
            baseControl.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
            baseControl.InitControl(false);
            Chat chat = baseControl.GetChat();
            chat.ChatMaxMinChanged += m_RecorderChart.SetPreViewMaxMin;
        }
        /// <summary>
        /// 模拟OpenChat初始化个通道
        /// </summary>
        public void Init()
        {
            Chat chat = GetChat();
            // The chat is the FatigueTestChat that ChatPlugin passes to InitBaseControl before
            // calling Init; it receives the shared model and panel.
            if (chat is FatigueTestChat)
            {
                (chat as FatigueTestChat).m_FatigueTestModel = m_FatigueTestModel;
                (chat as FatigueTestChat).m_MainPanel = MainPanel;
            }
            m_FatigueTestModel.m_IsAnalysis = m_IsAnalysis;
            Algorithm.ILookupSignal query = null;
            if (m_IsAnalysis)
            {
                IRun run = m_Project.GetActiveIRun();
                query = run;
            }
            else
            {
                query = m_OnlineSignalQuery;
            }
            m_FatigueTestModel.SetParam(query);
            MainPanel.SetParam(m_FatigueTestModel, m_DataPreView.GetTimeArea(), m_MainController, m_Project);
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bret = base.PrepareSample(sampleinfo);
            MainPanel.PrepareSampleInfo(sampleinfo);
            return bret;
        }


        public override bool EndSample()
        {

            bool bret = base.EndSample();
            MainPanel.EndSample();

            return bret;

        }
        public override void CloseChat()
        {
            // The handler is detached from the recorder chat before MainPanel.Dispose closes that
            // chart.
            base.CloseChat();
            Chat chat = m_RecorderChart.GetChat();
            chat.ChatMaxMinChanged -= SetPreViewMaxMin;
            if (this.MainPanel != null)
            {
                this.MainPanel.Dispose();
                this.MainPanel = null;
            }
        }
        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            if (info != null)
            {
                // Only analysis mode passes the time area on to the recorder chart.
                if (m_IsAnalysis)
                {
                    MainPanel.SetTimeArea(info);
                }
            }
        }

        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);
            // For a fresh online chart (no saved layout), every algorithm is removed from the YBH
            // group; the loop always takes index 0 and relies on DeleteAlgorithm shrinking the
            // list, then the setup page's YBH view is refreshed.
            if (!bLoadLayOut && !m_FatigueTestModel.m_IsAnalysis)
            {
                while (m_FatigueTestModel.m_YBHGroup.Algorithms.Count > 0)
                {
                    m_FatigueTestModel.m_YBHGroup.DeleteAlgorithm(m_FatigueTestModel.m_YBHGroup.Algorithms[0]);
                }
                MainPanel.RefreshYBHView();
            }
              
        }
        
    }
}
