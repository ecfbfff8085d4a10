/*
 * Wraps a WPF MainPanel so the host's control framework can drive it. SetChat, PrepareSample,
 * Freeze and CloseChat call the base implementation first and then the panel's counterpart.
 * Time-area and line-selection changes go only to the base class's helper methods. EndSample ends
 * the chat and then takes its result from the panel.
 */
using System.Collections.Generic;
using System.Windows;
using Algorithm;
using Display;
using ViewControl;

namespace ViewControl
{
    public class NormalModesControl : WpfControl
    {
        public MainPanel MainPanel;

        public NormalModesControl(IProject project, ILookupSignal onlineQuery)
        {
            Content = MainPanel = new MainPanel(project, onlineQuery);
        }

        public override void SetChat(Chat chat)
        {
            base.SetChat(chat);
            // Copies the analysis flag from the chat passed in, not from any stored field.
            MainPanel.IsAnalysis = chat.m_isAnalysisChat;
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            // Only the preview's instant index and yellow line position are used here, as the
            // anchor point. The panel is not involved.
            SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
        }

        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            MultiSelectLine(lstsignainfo, bAdd);
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        public void OnStyleChanged(StyleParamter sp)
        {
            MainPanel.ResetStyle(sp);
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // The base class's result is ignored. This returns true only when the panel exists and
            // accepts the sample.
            if (MainPanel != null && MainPanel.PrepareSampleControl(sampleinfo))
                return true;

            return false;
        }

        public override void Freeze(bool bFreeze)
        {
            base.Freeze(bFreeze);
            if (MainPanel != null)
                MainPanel.Freeze(bFreeze);
        }

        public override bool EndSample()
        {
            // With no chat set, nothing is ended and the method returns false. Otherwise the chat
            // ends sampling first and the panel's result is returned.
            if (m_Chat == null)
                return false;
            m_Chat.EndSample();
            if (MainPanel != null)
                return MainPanel.EndSample();
            return false;
        }

        public override void CloseChat()
        {
            base.CloseChat();

            if (MainPanel != null)
                MainPanel.CloseChat();
        }
    }
}
