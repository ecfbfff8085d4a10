extern alias CtlBtnChat;
using System;
using System.Collections.Generic;
using Algorithm;
using Display;
using Xunit;

namespace Tests.CtlBtnChatTests
{
    public class CtlBtnChatTests
    {
        [Fact]
        public void AddLine_TakesOnlyAnOutputSignal_AndDeleteClearsIt()
        {
            // CtlBtnChat is internal; ChatPlugin creates it with no arguments
            Type t = typeof(CtlBtnChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.CtlBtnChat");
            Chat chat = (Chat)Activator.CreateInstance(t);
            IOSignal input = new IOSignal();
            IOSignal output = new IOSignal();
            output.GetIOAttri().m_IsOut = true;

            Assert.False(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_ADD_LINE) { m_wParam = input, m_lParam = "r" }));
            QueryCommand q = new QueryCommand(0);
            chat.Query(q);
            Assert.Null(q.m_wParam);

            Assert.True(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_ADD_LINE) { m_wParam = output, m_lParam = "r" }));
            q = new QueryCommand(0);
            chat.Query(q);
            Assert.Single((List<SignalInfo>)q.m_wParam);

            Assert.True(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_DELETE_LINE) { m_wParam = output }));
            q = new QueryCommand(0);
            chat.Query(q);
            Assert.Null(q.m_wParam);
        }
    }
}
