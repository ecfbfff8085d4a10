/*
 * Pairs a key and a display name with the Signal they refer to; the properties read and write
 * their backing fields unchecked, so any of them may be null.
 */
namespace Algorithm
{
    public class SignalChannel
    {
        private string _keyId;
        private string _displayName;
        private Signal _targetSignal;

        public string KeyId
        {
            get { return _keyId; }
            set { _keyId = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public Signal TargetSignal
        {
            get { return _targetSignal; }
            set { _targetSignal = value; }
        }
    }
}
