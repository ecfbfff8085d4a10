/*
 * A bindable display copy of a WPFChannel's ID, brush, name, unit, coefficient and offset. The
 * constructor copies these values once. Later assignments on the source channel are not picked up
 * here, and setting properties here changes only this object's fields, not the channel. Each
 * setter raises PropertyChanged with its property name so bound views refresh.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
namespace ParamSetup
{
    class WPFShowChannel: INotifyPropertyChanged
    {
        private int _ID;
        private System.Windows.Media.Brush _color;
        private string _Name;
        private string _Unit;
        private float _Coefficient;
        private float _Offset;
        /// <summary>
        /// The channel must not be null, because its members are read right away. The brush is
        /// copied by reference, so it is the same Brush object the channel holds.
        /// </summary>
        public WPFShowChannel(WPFChannel channel)
        {
            _ID = channel.ID;
            _color = channel.ForeBrush;
            _Name = channel.ChnName;
            _Unit = channel.ChnUnit;
            _Coefficient = channel.Coefficient;
            _Offset = channel.Offset;
        }

        public int ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// The property is named Brush but is backed by _color; the notification uses "Brush", the
        /// name that bindings see.
        /// </summary>
        public Brush Brush
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged("Brush");
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        public string Unit
        {
            get { return _Unit; }
            set
            {
                _Unit = value;
                OnPropertyChanged("Unit");
            }
        }

        public float Coefficient
        {
            get { return _Coefficient; }
            set
            {
                _Coefficient = value;
                OnPropertyChanged("Coefficient");
            }
        }

        public float Offset
        {
            get { return _Offset; }
            set
            {
                _Offset = value;
                OnPropertyChanged("Offset");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // As in the other bindable classes, the handler is read into a local so a concurrent
            // unsubscribe cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
