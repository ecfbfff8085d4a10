/*
 * Acts as a WPF binding model for a signal selection with a header, a candidate list and a
 * status-line direction. Only SelectSignal raises PropertyChanged, so bindings to the other
 * members do not refresh when they change.
 */
using System.Collections.Generic;
using AnalysisInterface;


namespace Algorithm.StatusLine
{
    public class WpfSignal : System.ComponentModel.INotifyPropertyChanged
    {
        private Signal _SelectSignal;

        public string Header { get; set; }
        public Signal SelectSignal
        {
            get
            {
                return _SelectSignal;
            }
            set
            {
                _SelectSignal = value;
                // Raised on every assignment, even when the same signal is set again.
                OnPropertyChanged("SelectSignal");


            }
        }

        public List<Signal> SelectSignals {get;set;}
        public StatusLineDirectionEnum m_Direction;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
