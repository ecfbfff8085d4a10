/*
 * Exposes an ID and two selected signals, an FFT source and a transfer signal, as bindable
 * properties. Each setter stores the new value and raises PropertyChanged with the property's name
 * only when the value differs from the current one.
 */
using System.ComponentModel;
using ObdeVio;

namespace Algorithm
{
    public class WPFTTRParam : INotifyPropertyChanged
    {
        private int id;
        private Signal selectFFTSignal;
        private Signal selectTransSignal;


        public int ID
        {

            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        public Signal SelectFFTSignal
        {
            get { return selectFFTSignal; }
            set
            {
                // Compared with !=, so assigning the same signal again raises nothing.
                if (selectFFTSignal != value)
                {
                    selectFFTSignal = value;
                    OnPropertyChanged("SelectFFTSignal");
                }
            }

        }

        public Signal SelectTransSignal
        {
            get { return selectTransSignal; }
            set
            {
                if (selectTransSignal != value)
                {
                    selectTransSignal = value;
                    OnPropertyChanged("SelectTransSignal");
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // No event is raised when nothing is subscribed.
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));

        }
    }
}
