/*
 * Wraps a MainPanel as the content of a WpfControl and connects it to the host's sampling,
 * playback and closing calls. The constructor creates the model and the panel, then builds the
 * recorder chart through a plugin manager and hands it to the panel. Init must be called
 * afterwards: it copies the analysis flag onto the model, gives the chat its model and panel, and
 * calls MainPanel.SetParam. PrepareSample, EndSample and SetTimeArea call the base first and then
 * the panel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using Display;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 用容器控件包裹MainPanel
    /// </summary>
    public class VibrationShockControl : WpfControl
    {
        public MainPanel MainPanel;
        VibrationShockModel m_VibrationShockModel;

        /// <summary>
        /// Created once by the constructor; the guard in CreateRecorderChart stops a second build.
        /// </summary>
        public CommonControl m_RecorderChart;
        public IParamControl m_RecorderView;
        public VibrationShockControl(IMainController maincontroller)
            : base()
        {
            m_MainController = maincontroller;
            m_VibrationShockModel = new VibrationShockModel();
            this.Content = this.MainPanel = new MainPanel();
            CreateRecorderChart();
        }
        /// <summary>
        /// 创建回放的示波图
        /// </summary>
        void CreateRecorderChart()
        {
            if (this.m_RecorderChart != null)
                return; 
            // A free-standing chart with no project control list.
            this.CreateViewPanel("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out m_RecorderChart, out m_RecorderView);
            if (m_RecorderChart != null && m_RecorderView != null && m_RecorderView is UserControl)
            {
                // The title text is read from the language table.
                m_RecorderChart.GetChat().m_strTitle = ObdeVio.MultiLanguage.GetText(63501);
                m_RecorderChart.GetChat().ChatMaxMinChanged += this.SetPreViewMaxMin;
                MainPanel.InitRecorderControl(m_RecorderChart as BaseControl);
            }
        }

        void CreateViewPanel(string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight,
          bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;
            ChatPluginManage plugmanage = new ChatPluginManage();
            // The plugin manager receives the model's analysis flag and the controller before it
            // builds the chart.
            plugmanage.m_isAnalysisStatus = m_VibrationShockModel.m_IsAnalysis;
            plugmanage.m_MainController = this.m_MainController;
            plugmanage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            // The controller's chart style is applied before InitControl runs.
            baseControl.GetChat().SetStyleParam(this.m_MainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
            baseControl.InitControl(false);
            baseControl.GetChat().ChatMaxMinChanged += m_RecorderChart.SetPreViewMaxMin;
        }
        public void Init()
        {
            // Only a VibrationShockChat receives references to the model and the panel.
            Chat chat = GetChat();
            if (chat is VibrationShockChat)
            {
                (chat as VibrationShockChat).m_VibrationShockModel = m_VibrationShockModel;
                (chat as VibrationShockChat).m_MainPanel = MainPanel;
           }
            // Copied before SetParam because CreateIntergralControl branches on
            // model.m_IsAnalysis.
            m_VibrationShockModel.m_IsAnalysis = m_IsAnalysis;
            MainPanel.SetParam(m_VibrationShockModel, m_DataPreView.GetTimeArea(), m_MainController, m_Project);
        }
        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            bool bret=base.PrepareSample(sampleinfo);
            bool bSaveData = sampleinfo.m_IsSaveData;
            MainPanel.PrepareSampleInfo(sampleinfo);     
            return bret;
        }
        public override bool  EndSample()
        {
            bool bret = base.EndSample();
            MainPanel.EndSample();
            return bret;
        }
      
        public override void CloseChat()
        {
            // MainPanel.Dispose also closes the recorder chart, so the handler is unhooked before
            // the panel is torn down.
            base.CloseChat();
            m_RecorderChart.GetChat().ChatMaxMinChanged -= this.SetPreViewMaxMin;
            if (MainPanel != null)
            {
                MainPanel.Dispose();
                MainPanel = null;
            }
        }
       /// <summary>
       /// 重载设置预览窗口的时间段（用于趋势等分析控件的回放）。
       /// </summary>
        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            // Only analysis mode with a non-null time area forwards the area to the panel's
            // recorder chart.
            if(info!=null&&m_IsAnalysis)
            MainPanel.SetTimeArea(info);
        }
    }
}
