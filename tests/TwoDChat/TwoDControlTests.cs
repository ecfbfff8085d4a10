extern alias TwoDChat;
extern alias AnalysisMath;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Display;
using ObdeVio;
using Tests.AnalysisManageTests;
using ViewControl;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;
using OctaveGroup = AnalysisMath::Algorithm.OctaveGroup;
using TwoDPlugin = TwoDChat::ViewControl.ChatPlugin;

namespace Tests.TwoDChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class TwoDControlTests
    {
        [Fact]
        public void AnOctaveSpectrumClickedOnceIsAdded_AndClickedAgainIsRemoved()
        {
            // the math analysis' 1/1 octave spectrum of a live microphone, as in its own test (the math FFT's spectrum is
            // listed too, but the host's lookup by type does not find it)
            OnlineChannels channels = OnlineChannels.Microphone(12800f);
            channels.MathAnalysis.Create<OctaveGroup>().CreateDHAlgorithm(5).LinkSignal(new Signal[] { channels.Signals[0] });

            // the tree: the online signals of the types the chart settings give the chart
            string cfg = Path.Combine(OnlineChannels.TestImportsDir, "config", MultiLanguage.LanguageType, "ChatCfg.xml");
            int[] types = ViewControlParam.GetChatInputSignalID(Utility.NewXmlDoc(cfg), new TwoDPlugin().ChatShortName);
            List<Signal> listed = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(types.ToList(), ref listed, true, false);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, Assert.Single(listed).GetSignalType());

            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                // ChatPlugin.GetBaseControl: the common chart and the control with it, as in the polar chart's test
                BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                BaseControl ctl = Constructed<BaseControl>(typeof(TwoDPlugin).Assembly.GetType("ViewControl.TwoDControl"));
                chat.m_Parent = ctl;
                chat.m_nMaxLineCount = 32;
                Set(ctl, "m_QueyCmd", new QueryCommand(0));
                Set(ctl, "m_Chat", chat);
                Set(ctl, "m_SignalQuery", channels.Host);

                PickOnline(ctl, listed);
                Assert.Equal(listed[0].GetSerialNumber(), Assert.Single(chat.GetAllLineController()).GetOriginDataCondition().m_YAxisDataCondition.m_strSerialNumber);

                PickOnline(ctl, listed);
                Assert.Empty(chat.GetAllLineController());
            }
        }
    }
}
