/*
 * Hosts a MainPanel as its content and owns one AmpGlobal that carries the shared state. Init
 * copies the base control's controller, project, analysis flag and signal query into that
 * AmpGlobal, then initialises it and the panel. Sample start, sample end and close are passed to
 * AmpGlobal before the base class handles them.
 */
namespace ViewControl {
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Algorithm;
    using Display;

    public class AmpControl : WpfControl
    {
        public MainPanel MainPanel;
        private AmpGlobal m_AmpGlobal;

        public AmpControl()
        {
            this.m_AmpGlobal = new AmpGlobal();
            base.Content = this.MainPanel = new MainPanel();
        }

        public override void CloseChat()
        {
            this.m_AmpGlobal.Dispose();
            this.MainPanel.Dispose();
            base.CloseChat();
        }

        public override bool EndSample()
        {
            this.m_AmpGlobal.EndSample();
            return base.EndSample();
        }

        public void Init(AmpView ampView)
        {
            // These are plain field assignments made once, so AmpGlobal keeps whatever the base
            // fields held at this moment.
            this.m_AmpGlobal.m_AmpView = ampView;
            this.m_AmpGlobal.m_MainController = base.m_MainController;
            this.m_AmpGlobal.m_Project = base.m_Project;
            this.m_AmpGlobal.m_IsAnalysis = base.m_IsAnalysis;
            this.m_AmpGlobal.m_OnlineSignalQuery = base.m_OnlineSignalQuery;
            this.m_AmpGlobal.Init();
            this.MainPanel.Init(this.m_AmpGlobal);
            Chat chat = base.GetChat();
            // The back-links to the chat and to this control are set only when the chat is an
            // AmpChat.
            if (chat is AmpChat)
            {
                (chat as AmpChat).m_StaticGlobal = this.m_AmpGlobal;
                this.m_AmpGlobal.m_AmpControl = this;
            }
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            this.m_AmpGlobal.PrepareSample();
            return base.PrepareSample(sampleinfo);
        }

        public void DealChart()
        {
            base.FireDelPanel();
        }
    }
}
