using System.Drawing;
using System.Windows.Forms;
using Display;
using PelviFen;
using Xunit;
using DF = Tests.DisplayFacadeTests.DisplayFacadeTests;

namespace Tests.ModalControlTests
{
    /// <summary>
    /// The modal charts send their commands under their own names (CHAT_CMD, CHAT_OPTION, ...);
    /// these check that the chart acts on them.
    /// </summary>
    public class ModeChatTests
    {
        [Fact]
        public void CreatedChartTakesCursorTypeAndClearsLinesUnderModalCommandNames()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                ModeChat chat = ModeChat.CreateCommonChat(panel.Handle, new Rectangle(0, 0, 400, 300));
                chat.m_Parent = panel;
                Assert.True(DF.AddLine(chat, null, DF.TimeSignal()));

                Assert.True(ViewControl.ExtFun.SendCmd(chat, (int)CHAT_CMD.CHAT_SET_CURSOR_TYPE, CURSOR_TYPE.CURSOR_TYPE_DOUBLE));
                QueryCommand q = new QueryCommand((int)CHAT_OPTION.CHAT_OPTION_GET_CURSOR_POS);
                Assert.True(chat.Query(q));
                Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_DOUBLE, ((CURSOR)q.m_wParam).GetCursorType());

                Assert.True(ViewControl.ExtFun.SendCmd(chat, (int)CHAT_CMD.CHAT_REMOVE_DRAW_LINE));
                Assert.Empty(chat.GetAllLineController());
                chat.CloseChat();
            }
        }
    }
}
