/*
 * Shows a MainPanel as this control's content and disposes the panel's shape manager when the chat
 * closes.
 */
namespace ViewControl
{
    public class ModelParamControl : WpfControl
    {
        public MainPanel m_MainPanel;

        public ModelParamControl()
        {
            m_MainPanel = new MainPanel();
            Content = m_MainPanel;
        }

        public override void CloseChat()
        {
            base.CloseChat();
            if (m_MainPanel != null) m_MainPanel.Dispose();
        }
    }
}
