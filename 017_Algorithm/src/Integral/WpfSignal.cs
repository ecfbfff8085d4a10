/*
 * Wraps a Signal for WPF data binding and keeps a display name that follows it. The constructor
 * and SetSignal store the signal and then recompute SignalName, whose setter raises
 * PropertyChanged so bound views refresh. A null signal shows localized text 5640 instead of a
 * name, and IsRightSignal reports whether a signal is set.
 */
using ObdeVio;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace Algorithm.Integral
{
    /// <summary>
    /// Raises PropertyChanged and declares INotifyPropertyChanged, so WPF binding will
    /// subscribe to the event through the interface.
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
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

        /// <summary>
        /// Assigning this directly leaves SignalName unchanged; SetSignal also refreshes the name.
        /// </summary>
        public Signal Signal
        {
            get;
            set;
        }

        public WpfSignal(Signal signal)
        {
            SetSignal(signal);
        }

        public void SetSignal(Signal signal)
        {
            this.Signal = signal;
            ChangeSignalName();
        }

        /// <summary>
        /// Virtual, so a subclass can build another name; it goes through the SignalName setter so
        /// listeners hear of it.
        /// </summary>
        protected virtual void ChangeSignalName()
        {
            Signal signal = this.Signal;

            if (this.Signal != null)
            {
               
                SignalName = signal.GetName();
            }
            else
            {
                SignalName = MultiLanguage.GetText(5640);
            }
        }

        public static string GetSignalName(Signal signal)
        {
          
            // Applies the same null rule as ChangeSignalName for callers that have no wrapper
            // instance.
            return (!(signal == null)) ? signal.GetName() : MultiLanguage.GetText(5640);
        }

        public bool IsRightSignal
        {
            get
            {
                // No PropertyChanged is raised for this, so a binding to it does not update when
                // the signal changes.
                return this.Signal != null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
