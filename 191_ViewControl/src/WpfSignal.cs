/*
 * Pairs a Signal with a display name, kept in step by SetSignal, which the constructor also uses.
 * Assigning the Signal property directly changes neither the name nor raises any event.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Display wrapper around a Signal; it implements INotifyPropertyChanged, so WPF bindings
    /// pick up its events.
    /// </summary>
    public class WpfSignal : INotifyPropertyChanged
    {
        private String _SignalName;
        public String SignalName
        {
            get { return _SignalName; }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        public Signal Signal
        {
            get;
            set;
        }

        public WpfSignal(Signal signal)
        {
            SetSignal(signal);
        }

        /// <summary>
        /// The signal is stored before the name is rebuilt, because ChangeSignalName reads it from
        /// the property.
        /// </summary>
        public void SetSignal(Signal signal)
        {
            this.Signal = signal;
            ChangeSignalName();
        }

        /// <summary>
        /// With no signal, the name comes from MultiLanguage text rather than from a signal; being
        /// virtual, a subclass can choose another name.
        /// </summary>
        protected virtual void ChangeSignalName()
        {
            Signal target = this.Signal;
            if (target == null)
            {
                SignalName = MultiLanguage.GetText(5640);
                return;
            }
            SignalName = target.GetName();
        }

        /// <summary>
        /// Expects a non-null signal; unlike ChangeSignalName there is no fallback text here.
        /// </summary>
        public static string GetSignalName(Signal signal)
        {
            return signal.GetName();
        }

        /// <summary>
        /// Same test as WpfParam.IsValid, applied to this wrapper's signal.
        /// </summary>
        public bool IsRightSignal
        {
            get
            {
                return this.Signal != null;
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
