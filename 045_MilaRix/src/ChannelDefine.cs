/*
 * String IDs for the channel module's type and the two commands it handles.
 */
namespace MilaRix
{
    public class ChannelDefine
    {
        public const string CHANNEL_MODULE = "ChannelModule";
        public const string CHANNEL_MODULE_ANALYSIS = CHANNEL_MODULE + "Analysis";
    
        public const string CHANNEL_EDIT_FUNC = "Edit" + "ChannelFunc";
    }
}
