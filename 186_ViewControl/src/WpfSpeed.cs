/*
 * Bindable holder for one speed value plus the column width and border brush a view uses to show
 * it; each setter stores the value and raises PropertyChanged with the property's name so WPF
 * bindings refresh.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace ViewControl
{
    class WpfSpeed : INotifyPropertyChanged
    {
        #region 属性

        private float _Speed = 0;
        public float Speed
        {
            get { return _Speed; }
            set { _Speed = value; OnPropertyChanged("Speed"); }
        }

        private double _SpeedWidth = 60;
        public double SpeedWidth
        {
            get { return _SpeedWidth; }
            set { _SpeedWidth = value; OnPropertyChanged("SpeedWidth"); }
        }

        private Brush _BorderBrush = Brushes.Black;
        public Brush BorderBrush
        {
            get { return _BorderBrush; }
            set { _BorderBrush = value; OnPropertyChanged("BorderBrush"); }
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// The initializer runs the Speed setter, so PropertyChanged fires before any listener can
        /// be attached.
        /// </summary>
        public static WpfSpeed CreateWpfSpeed(float speed)
        {
            WpfSpeed wpfspeed = new WpfSpeed()
            {
                Speed = speed
            };

            return wpfspeed;
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot leave a null delegate.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
