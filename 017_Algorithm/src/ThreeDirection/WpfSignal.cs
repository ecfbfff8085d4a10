/*
 * Holds one direction's signal choice for WPF binding: the candidate list SelectSignals, the
 * chosen SelectSignal, a Header text and m_Direction. Only SelectSignal raises PropertyChanged, so
 * bound views see later changes to it but not new values for Header or SelectSignals.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Algorithm.ThreeDirection
{
    public class WpfSignal : INotifyPropertyChanged
    {
        public string Header
        {
            set { _Header = value; }
            get { return _Header; }
        }

        private Signal _SelectSignal;
        public Signal SelectSignal 
        {
            set
            {
                // Notifies on every assignment, even when the same signal is assigned again.
                _SelectSignal = value;
                OnPropertyChanged("SelectSignal");
            }
            get
            {
                return _SelectSignal;
            }
        }

        public List<Signal> SelectSignals
        {
            set { _SelectSignals = value; }
            get { return _SelectSignals; }
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public WpfSignal()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public DirectionEnum m_Direction;
        private string _Header;
        private List<Signal> _SelectSignals;
    }
}
