/*
 * Pairs a hardware channel with its signal and exposes the signal's name as a bindable property;
 * the SignalName setter raises PropertyChanged on every assignment.
 */
using System.ComponentModel;

namespace ParamCommonControl.ModifyCoief
{
    internal class WpfChannel : INotifyPropertyChanged
    {
        public Channel.HardChannel m_HardChannel;
        public Algorithm.Signal m_Signal;
        private string _SignalName;
        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }



        public static WpfChannel CreateWpfChannel(Channel.HardChannel hardChannel, Algorithm.Signal signal)
        {
            // The object initializer runs before any handler can subscribe, so setting SignalName
            // here raises no event; a null signal throws when GetName is called.
            return new WpfChannel()
            {
                m_HardChannel = hardChannel,
                m_Signal = signal,
                SignalName = signal.GetName(),
            };
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
