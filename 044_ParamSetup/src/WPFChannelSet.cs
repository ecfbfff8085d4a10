/*
 * A bindable item that holds a value string, a brush, a position and a SetType. Each setter stores
 * its value and then raises PropertyChanged with the property's name, so bound WPF views update.
 */
using System;
using System.ComponentModel;
using Channel;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
namespace ParamSetup
{
    public class WPFChannelSet : INotifyPropertyChanged
    {
        private string _val;
        private Brush _Brush;
        private int _Posion;
        private SetType _type;
        public string Value
        {
            get { return _val; }
            set
            {
                _val = value;
                OnPropertyChanged("Value");
            }
        }

        public Brush Brush
        {
            get { return _Brush; }
            set
            {
                _Brush = value;
                OnPropertyChanged("Brush");
            }
        }

        /// <summary>
        /// The setter raises "Posion" with the property's own spelling, so binding paths must use
        /// that spelling too.
        /// </summary>
        public int Posion
        {
            get { return _Posion; }
            set
            {
                // Every setter raises PropertyChanged even when the new value equals the old one.
                _Posion = value;
                OnPropertyChanged("Posion");
            }
        }

        public SetType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        public WPFChannelSet()
        {
        }
    }
}
