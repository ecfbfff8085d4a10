/*
 * Extension helpers that send a command or a query to a Chat. QueryCmd fills the caller's
 * QueryCommand with an id and two parameters and returns Chat.Query's result, and the answer is
 * read back from that same object afterwards. SendCmd wraps an id and parameters in a new Command
 * and passes it to ReceiveOperateID.
 */
using System.Windows.Forms;
using Algorithm;
using Display;
using ObdeVio;
using System.Windows;
using FenbeVel;
using System.Windows.Interop;
using Common;

namespace ViewControl
{
    public static class ExtFun
    {
        /// <summary>
        /// 命令查询
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="qCmd"></param>
        /// <param name="qID"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        public static bool QueryCmd(this Chat chat,
            QueryCommand qCmd,
            int qID, object wParam = null, object lParam = null)
        {
            qCmd.m_OperateID = qID;
            qCmd.m_wParam = wParam;
            qCmd.m_lParam = lParam;
            bool flag = chat.Query(qCmd);
            // This clears only the local parameter; the caller's object still holds the answer in
            // its fields.
            qCmd = null;
            return flag;
        }

        /// <summary>
        /// 命令发送
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="oID"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        public static bool SendCmd(this Chat chat,
            int oID, object wParam = null, object lParam = null)
        {
            Command cmd = new Command(oID);
            cmd.m_wParam = wParam;
            cmd.m_lParam = lParam;
            bool flag = chat.ReceiveOperateID(cmd);
            cmd = null;
            return flag;
        }


    }
}
