/*
 * Pairs a signal with the integer channel number shown for it in a channel list.
 */
namespace Algorithm
{
    public class SignalChannel
    {
        public int DisplayName { get; set; }
        public Signal TargetSignal { get; set; }
    }
}
