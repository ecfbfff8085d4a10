using Display;

namespace ViewControl
{
    /// <summary>
    /// 静态工具控件: shows the StaticGlobal's main panel and links the chat and its parameter view
    /// to that StaticGlobal.
    /// </summary>
    public class StaticControl : WpfControl
    {
        private StaticGlobal m_StaticGlobal;

        public StaticControl()
        {
            m_StaticGlobal = new StaticGlobal();
            Content = m_StaticGlobal.m_MainPanel;
        }

        public void Init(StaticView view)
        {
            m_StaticGlobal.m_StaticView = view;
            m_StaticGlobal.m_MainController = m_MainController;
            m_StaticGlobal.m_Project = m_Project;
            m_StaticGlobal.m_OnlineSignalQuery = m_OnlineSignalQuery;
            m_StaticGlobal.m_DataPreView = m_DataPreView;
            m_StaticGlobal.m_IsAnalysis = m_IsAnalysis;
            // the signal types the chat shows (ChatCfg.xml's StaticShowSignal), read by Init
            m_StaticGlobal.SupportSignalType = GetSupportSignalType();
            view.m_StaticGlobal = m_StaticGlobal;
            Chat chat = GetChat();
            if (chat is StaticChat)
                (chat as StaticChat).m_StaticGlobal = m_StaticGlobal;
            m_StaticGlobal.Init();
        }

        /// <summary>
        /// A new stored sampling (not appended) starts a new record file; a changed channel list
        /// rebuilds the tables. Values are taken only while the sampling is stored.
        /// </summary>
        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            bool bRet = base.PrepareSample(sampleinfo);
            if (!m_IsAnalysis)
            {
                if (sampleinfo.m_IsSaveData && !sampleinfo.m_IsKeepSample)
                {
                    m_StaticGlobal.DeleteLayOutFile();
                    m_StaticGlobal.LoadUI(false, false);
                }
                else if (!m_StaticGlobal.IsSameSignalList())
                {
                    m_StaticGlobal.LoadUI(false, false);
                }
            }
            m_StaticGlobal.SetIsStoringData(sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData && !sampleinfo.m_IsScopeSample);
            return bRet;
        }

        public override bool EndSample()
        {
            bool bRet = base.EndSample();
            m_StaticGlobal.SetIsStoringData(false);
            return bRet;
        }

        public override void CloseChat()
        {
            base.CloseChat();
            m_StaticGlobal.Dispose();
        }
    }
}
