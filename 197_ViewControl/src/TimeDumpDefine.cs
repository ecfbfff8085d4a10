/*
 * Holds constants identifying the chat: a GUID string and a numeric name id.
 */
namespace ViewControl
{
    public class TimeDumpDefine
    {
        public const string CHAT_GUID = "68AECEEA-53CC-41AF-A4D7-B661A92C8424";
        public const int CHAT_NAMEID = 3101;
    }
}
