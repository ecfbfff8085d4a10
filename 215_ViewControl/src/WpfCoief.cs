/*
 * Bindable row model for one hand line: K and B values and a WPF line color, raising
 * PropertyChanged so a bound grid refreshes.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace ViewControl
{
    class WpfCoief : INotifyPropertyChanged
    {
        private float _K;
        public float K
        {
            get { return _K; }
            // K and B raise the event only when the value really changes, while LineColor raises
            // it on every assignment.
            set { 
                if (_K != value)
                {
                    _K = value;
                    OnPropertyChanged("K");
                }
            }
        }

        private float _B;
        public float B
        {
            get { return _B; }
            set { 
                if (_B != value)
                {
                    _B = value;
                    OnPropertyChanged("B");
                }
            }
        }

        private Color _LineColor;
        public Color LineColor
        {
            get { return _LineColor; }
            set { _LineColor = value; OnPropertyChanged("LineColor"); }
        }

        public WpfCoief()
        {
            // New rows start with K 1, B 1 and a red line.
            K = 1f;
            B = 1f;
            LineColor = Colors.Red;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
