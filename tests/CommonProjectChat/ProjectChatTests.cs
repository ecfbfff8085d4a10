using System.Drawing;
using System.Windows.Forms;
using Display;
using ProjectChat;
using Xunit;

namespace Tests.CommonProjectChatTests
{
    public class ProjectChatTests
    {
        [Fact]
        public void ResultPanels_ShowOnlyWithPairedCursorsAndAReading()
        {
            Panel parent = new Panel();
            DisplayResultControl withReading = new DisplayResultControl { IsShockCoefModelChat = true };
            DisplayResultControl titleOnly = new DisplayResultControl();
            parent.Controls.Add(withReading);
            parent.Controls.Add(titleOnly);
            withReading.SetStyle(new StyleParamter());
            withReading.UpdateDisplay("RMS", "1.5", Color.Red);
            BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(parent.Handle, new Rectangle(0, 0, 300, 200));
            chat.m_Parent = parent;

            chat.CursorChange(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            Assert.True(withReading.Visible);
            Assert.False(titleOnly.Visible);
            chat.CursorChange(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
            Assert.False(withReading.Visible);

            Assert.True(chat.GetModelIsShockChat());
            parent.Controls.SetChildIndex(titleOnly, 0);
            Assert.False(chat.GetModelIsShockChat());
        }
    }
}
