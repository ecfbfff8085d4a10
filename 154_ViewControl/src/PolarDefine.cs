/*
 * Fixed numeric name ID and GUID that identify the polar chart plugin.
 */
namespace ViewControl
{
    public class PolarDefine
    {
        public const int CHAT_NAMEID = 3301;

        public const string CHAT_GUID = "D177FA95-FD0E-430F-8C96-250FF303585C";
    }
}
