/*
 * Holds the chat name ID shared by the plugin and control.
 */
using System.Windows.Controls;

namespace ViewControl
{
    public class TwoDDefine
    {
        public const int CHAT_NAMEID = 2417;

        public TwoDDefine()
        {
        }
    }
}
