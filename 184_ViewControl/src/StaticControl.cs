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
            this.Content = m_StaticGlobal.m_MainPanel;
        }

        public void Init(StaticView view)
        {
            m_StaticGlobal.m_StaticView = view;
            m_StaticGlobal.m_MainController = m_MainController;
            m_StaticGlobal.m_Project = m_Project;
            m_StaticGlobal.m_OnlineSignalQuery = m_OnlineSignalQuery;
            m_StaticGlobal.m_DataPreView = m_DataPreView;
            m_StaticGlobal.m_IsAnalysis = m_IsAnalysis;
            view.m_StaticGlobal = m_StaticGlobal;
            Chat chat = GetChat();
            if (chat is StaticChat)
                (chat as StaticChat).m_StaticGlobal = m_StaticGlobal;
            m_StaticGlobal.Init();
        }

        public override void CloseChat()
        {
            base.CloseChat();
            m_StaticGlobal.Dispose();
        }
    }
}
