/*
 * Holds the name ID constant that ChatPlugin assigns to its chart.
 */
namespace ViewControl
{
    public class ScatterDefine
    {
        public const int CHAT_NAMEID = 3801;
    }
}
