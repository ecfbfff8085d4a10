using System.Drawing;
using System.Windows.Forms;
using Display;
using Lines = Tests.DisplayFacadeTests.DisplayFacadeTests;
using Xunit;

namespace Tests.PreviewControlTests
{
    public class CommonPreviewTests
    {
        // the built CommonChat, made through DisplayFacade as the program makes it
        private static BaseChat NewChat(Panel panel)
        {
            BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 300, 200));
            chat.m_Parent = panel;
            return chat;
        }

        [Fact]
        public void GetCursorData_FourCursor_CopiesAllPositionsOfTheLinesCursor()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                BaseChat chat = NewChat(panel);
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));
                CURSOR c = chat.GetAllLineController()[0].GetCursor();
                c.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_FOUR);
                c.SetDefaultCursorPos(10, 20, 30, 40);
                c.SetSelectCursorPos(11, 21, 31, 41);

                PreviewControl.CursorInfo info;
                Assert.True(PreviewControl.CommonPreview.GetCursorData(chat, out info));
                Assert.Equal((int)CURSOR_TYPE.CURSOR_TYPE_FOUR, info.cursortype);
                Assert.Equal(new long[] { 10, 20, 30, 40, 11, 21, 31, 41 },
                    new[] { info.nLeft1, info.nRight1, info.nLeft2, info.nRight2, info.nSelectLeft1, info.nSelectRight1, info.nSelectLeft2, info.nSelectRight2 });
            }
        }

        [Fact]
        public void GetCursorData_ChatWithoutLine_ReturnsFalse()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                PreviewControl.CursorInfo info;
                Assert.False(PreviewControl.CommonPreview.GetCursorData(NewChat(panel), out info));
                Assert.Equal(0, info.cursortype);
            }
        }
    }
}
