/*
 * Holds the page ID that ChatPlugin assigns to ChatNameID.
 */
namespace ViewControl
{
    public class FFTDefine
    {
        public const int CHAT_NAMEID = 2200;
    }
}
