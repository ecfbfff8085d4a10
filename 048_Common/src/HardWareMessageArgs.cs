/*
 * Event data pairing a message type number with its text.
 */
using System;

namespace Common
{
    public class HardWareMessageArgs:EventArgs
    {
        /// <summary>
        /// Static, so one value is shared by every instance.
        /// </summary>
        public static IHardWareCtrl m_HardWare = null;

        public int m_nID;   // 消息类型
        public string m_strText;    // 消息文本
    }
}
