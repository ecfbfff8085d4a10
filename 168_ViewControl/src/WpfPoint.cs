/*
 * Observable chart point holding X and Y values, a data index and a checked flag. Setting Y or
 * IsCheck raises PropertyChanged, and setting IsCheck also raises CheckChanged; X does not notify.
 */
using System;
using System.ComponentModel;


namespace ViewControl
{
    public class WpfPoint : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged??Events. Methods.
        public void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public event Action<WpfPoint> CheckChanged;
        public float fltYValue
        {
            get { return _fltValue; }
            set
            {
                _fltValue = value;
                OnPropertyChanged("fltYValue");
            }
        }

        /// <summary>
        /// X Value
        /// </summary>
        public float fltXValue { get; set; }

        public int DataIndex = 0;

        private float _fltValue;

        private bool _IsCheck;
        public bool IsCheck 
        {
            get { return _IsCheck; }
            set
            {
                _IsCheck = value;
                OnPropertyChanged("IsCheck");
                // CheckChanged fires after PropertyChanged on every set, even when the value is
                // unchanged.
                if (CheckChanged != null)
                {
                    CheckChanged(this);
                }
            }
        }


        public WpfPoint Clone()
        {
            // A shallow copy: the event fields are copied too, so the clone shares the original's
            // subscribers.
            return this.MemberwiseClone() as WpfPoint;
        }

        public static WpfPoint CreateWpfPoint(float fltYValue,float fltXValue,int dataIndex)
        {
            return new WpfPoint()
            {
                fltYValue = fltYValue,
                fltXValue = fltXValue,
                DataIndex = dataIndex
            };
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
