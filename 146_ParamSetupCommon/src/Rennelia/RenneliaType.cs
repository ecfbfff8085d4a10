/*
 * Internal enumeration of five Rennelia-related kinds; RenneliaChannel, being value zero, is the
 * default.
 */
namespace ParamSetupCommon.Rennelia
{
    internal enum RenneliaType
    {
        RenneliaChannel,
        RenneliaSiganlByRenneliaChannel,
        TorgueSignalByRenneliaChannel,
        RenneliaChannelByPlusChannel,
        TorgueSignalByPlusChannel
    }
}
