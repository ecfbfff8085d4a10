/*
 * Holds the name ID that the chat plugin assigns to its chart.
 */
namespace ViewControl
{
    public class OctaveChatDefine
    {
        //图表采用这个NameID
        public const int CHAT_NAMEID = 2301;
    }
}
