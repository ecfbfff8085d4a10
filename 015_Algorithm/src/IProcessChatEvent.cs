/*
 * Handlers for chat removal and addition; the changed chat comes in ChatChangeEventArgs.
 */
using System;

namespace Algorithm
{
    public interface IProcessChatEvent
    {
        void processChatDelEvent(Object sender, ChatChangeEventArgs args);

        void processChatAddEvent(Object sender, ChatChangeEventArgs args);
    }
}
