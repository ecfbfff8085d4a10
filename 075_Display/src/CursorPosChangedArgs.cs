/*
 * Carries a Chat reference as event data for a cursor-position change.
 */
using System;

namespace Display
{
    /// <summary>
    /// 光标改变事件参数类
    /// </summary>
    public class CursorPosChangedArgs : EventArgs
    {
        public Chat m_Chat;
        public CursorPosChangedArgs(Chat chat)
        {
            this.m_Chat = chat;
        }
    }
}
