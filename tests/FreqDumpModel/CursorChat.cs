using System.Drawing;
using System.Windows.Forms;
using Display;

namespace Tests.FreqDumpModelTests
{
    /// <summary>
    /// The project models' algorithms read the cursors, Y type and digits of the chat they sit on:
    /// a CommonChat made through DisplayFacade as the program makes it, with one line whose
    /// double cursor stands at the given data positions.
    /// </summary>
    internal static class CursorChat
    {
        public static BaseChat Make(Panel panel, long left, long right)
        {
            BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 300, 200));
            chat.m_Parent = panel;
            Xunit.Assert.True(Tests.DisplayFacadeTests.DisplayFacadeTests.AddLine(chat, null, Tests.DisplayFacadeTests.DisplayFacadeTests.TimeSignal()));
            BaseLineController line = chat.GetAllLineController()[0];
            line.GetCursor().ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            line.GetCursor().SetCursorPos(0, left);
            line.GetCursor().SetCursorPos(1, right);
            return chat;
        }
    }
}
