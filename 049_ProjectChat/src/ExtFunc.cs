/*
 * Extension methods on Chat that look through the child controls of chat.m_Parent. CursorChange
 * passes the cursor type to each DisplayResultControl child and skips children of any other type.
 * GetModelIsShockChat reads IsShockCoefModelChat from the first child only, and returns false when
 * there are no children or the first child is not a DisplayResultControl.
 */
namespace ProjectChat
{
    using Display;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public static class ExtFunc
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CursorChange(this Chat chat, CURSOR_TYPE cursorType)
        {
            for (int i = 0; i < chat.m_Parent.Controls.Count; i++)
            {
                DisplayResultControl control = chat.m_Parent.Controls[i] as DisplayResultControl;
                if (control != null)
                {
                    control.SetCursor(cursorType);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetModelIsShockChat(this Chat chat)
        {
            bool result = false;
            if (chat.m_Parent.Controls.Count > 0)
            {
                DisplayResultControl control = chat.m_Parent.Controls[0] as DisplayResultControl;
                if (control != null)
                {
                    result = control.IsShockCoefModelChat;
                }
            }
            return result;
        }
    }
}
