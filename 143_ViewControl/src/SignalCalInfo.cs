/*
 * Mutable per-signal record of serial, name, overload status and list position.
 */
namespace ViewControl
{
    public class SignalCalInfo
    {
        public string serial;
        public string signalName;
        public SignalStatus signalStatus;
        public int signalIndex;
    }
}
