/*
 * Holds the fixed name ID and GUID that ChatPlugin registers the SQL chart type under.
 */
namespace ViewControl
{
    public class SQLDefine
    {
        public const string CHAT_GUID="89676311-DE0E-43FC-8571-B880EEB973E2";
        public const int CHAT_NAMEID = 30401;
    }
}
