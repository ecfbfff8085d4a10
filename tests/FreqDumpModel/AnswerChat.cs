using System.Collections.Generic;
using Display;

namespace Tests.FreqDumpModelTests
{
    /// <summary>A chat that answers queries from a table, for the project models' algorithms.</summary>
    internal class AnswerChat : Tests.CommonProjectChatTests.PanelChat
    {
        public Dictionary<int, object> Answers = new Dictionary<int, object>();

        public override bool Query(QueryCommand querycmd)
        {
            object value;
            if (!Answers.TryGetValue(querycmd.m_OperateID, out value)) return false;
            querycmd.m_wParam = value;
            return true;
        }
    }
}
