/*
 * WPF-based control that owns a RigitidyCurvesModel and a MainPanel. After base setup it hands
 * both to the chat when the chat is a RigitidyCurvesChat. Init picks the signal source by mode,
 * the active run in analysis and the online query otherwise, and gives it to the model before
 * configuring the panel. Sample and close events go to the base class first, then to MainPanel.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Algorithm;
using Display;
using Common;

namespace ViewControl
{
    public class RigitidyCurvesControl : WpfControl
    {
        public MainPanel MainPanel;

        RigitidyCurvesModel m_RigitidyCurvesModel;
        public RigitidyCurvesControl(IMainController maincontroller)
        {
            this.m_MainController = maincontroller;

            m_RigitidyCurvesModel = new RigitidyCurvesModel();
            this.Content = MainPanel = new MainPanel();
        }
        public void Init()
        {
            Chat chat = GetChat();
            if (chat is RigitidyCurvesChat)
            {
                (chat as RigitidyCurvesChat).m_RigitidyCurvesModel = m_RigitidyCurvesModel;
                (chat as RigitidyCurvesChat).m_MainPanel = MainPanel;
            }

            // The model takes the analysis flag before its query is chosen by the same flag.
            m_RigitidyCurvesModel.m_IsAnalysis = m_IsAnalysis;
            ILookupSignal query = null;
            if (m_IsAnalysis)
            {
                IRun iRun = m_Project.GetActiveIRun();
                query = iRun;

            }
            else
            {
                query = m_OnlineSignalQuery;

            }

            m_RigitidyCurvesModel.SetParam(query);
            MainPanel.SetParam(m_RigitidyCurvesModel, m_DataPreView.GetTimeArea(), m_MainController,m_Project);

        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool ret = base.PrepareSample(sampleinfo);
            bool isSave = sampleinfo.m_IsSaveData;

            MainPanel.PrepareSampleInfo(sampleinfo);
            return ret;
        }

        public override bool EndSample()
        {
            bool ret = base.EndSample();
            MainPanel.EndSample();
            return ret;
        }

        /// <summary>
        /// Disposes the panel after the base close and nulls it, so repeated calls skip the
        /// dispose.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();

            if (MainPanel != null)
            {
                MainPanel.Dispose();
                MainPanel = null;
            }
        }

    }
}
