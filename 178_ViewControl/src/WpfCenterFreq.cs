/*
 * Bindable entry for one center frequency, with a check state that notifies bindings when it
 * changes. The frequency is fixed at construction, and only it is written to a layout element,
 * under CenterFreq. LoadLayOut returns the bare value, so the caller builds the item again with
 * IsChecked false.
 */
using System.ComponentModel;
using System.Xml;

namespace ViewControl
{
    public class WpfCenterFreq : INotifyPropertyChanged
    {
        public const string XML_WPFCENTERFREQ = "WpfCenterFreq";
        private const string XML_CENTERFREQ = "CenterFreq";

        private double _CenterFreq;

        public double CenterFreq
        {
            get { return _CenterFreq; }
        }

        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public WpfCenterFreq(double centerFreq)
        {
            _CenterFreq = centerFreq;
            _IsChecked = false;
        }

        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_CENTERFREQ, _CenterFreq);
        }

        public static double LoadLayOut(XmlNode node)
        {
            // Stays 0 unless GetValue assigns it.
            double centerFreq = 0;
            ObdeVio.ExtFun.GetValue(node, XML_CENTERFREQ, ref centerFreq);
            return centerFreq;
        }

        #region INotifyPropertyChanged 成员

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
