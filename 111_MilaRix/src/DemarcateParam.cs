/*
 * Pairs a hardware channel with a Signal and a display name; assigning Signal overwrites
 * ChannelName with the name the signal reports, and neither change raises a notification.
 */
using Algorithm;
using Channel;
using ObdeVio;


namespace MilaRix
{
    public class DemarcateParam : NotifyPropertyChanged
    {
        public string ChannelName { get; set; }

        public HardChannel m_HardChannel { get; set; }

        private Signal _Signal;
        public Signal Signal
        {
            get { return _Signal; }
            set
            {
                _Signal = value;
                ChannelName = _Signal.GetName();
            }
        }
    }
}
