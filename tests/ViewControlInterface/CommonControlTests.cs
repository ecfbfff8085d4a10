extern alias TwoDChat;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Display;
using ViewControl;
using Xunit;

namespace Tests.ViewControlInterfaceTests
{
    public class CommonControlTests
    {
        // Sampling starts on a chart with two note boxes open: both are taken off the chart.
        [Fact]
        public void PreparingASampleRemovesEveryNoteBox()
        {
            using (Form form = new Form { Size = new Size(500, 400) })
            {
                // ChatPlugin.GetBaseControl's control (see ChartControl) and chart
                BaseControl ctl = (BaseControl)typeof(ChartControl).GetMethod("Make").MakeGenericMethod(typeof(TwoDChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.TwoDControl")).Invoke(null, null);
                ctl.Size = new Size(400, 300);
                form.Controls.Add(ctl);
                Chat chat = (Chat)new DisplayFacade().CreateCommonChat(ctl.Handle, ctl.GetChartRect());
                ctl.SetChat(chat);
                // the note boxes NoteMarkRespond puts on the chart while notes are edited
                ctl.Controls.Add(new RichTextBox());
                ctl.Controls.Add(new RichTextBox());

                ctl.PrepareSample(new Sample_Info { m_IsSampling = true });
                Assert.Empty(ctl.Controls.OfType<RichTextBox>());
            }
        }
    }
}
