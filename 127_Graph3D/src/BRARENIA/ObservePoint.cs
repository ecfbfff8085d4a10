/*
 * A data point for bindings that raises change notifications through the base class's
 * OnPropertyChanged for most display values. A change to Info or LeftOffset also flips IsUpadated,
 * so a binding on that flag gets one extra notification per real change of either. Source, Origin,
 * XIndex, YIndex and YValue raise no notifications, so bindings to them won't see later updates.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using ObdeVio;
namespace BRARENIA
{
    public class ObservePoint : NotifyPropertyChanged
    {
        private string _info;
        private double _leftOffset;
        private double _leftCal;
        private bool _isUpadated;
        private double _topOffset;
        private Point3D _origin;
        private double _xValue;
        private double _zValue;
        private Brush _foreBrush;

        public string Info
        {
            get { return _info; }
            set
            {
                // String != compares text, so assigning equal text raises nothing, while null to
                // "" counts as a change.
                if (value != _info)
                {
                    _info = value;
                    OnPropertyChanged("Info");
                    // Toggling instead of setting true means every change notifies; listeners must
                    // react to the flip, not to the value being true.
                    IsUpadated = !IsUpadated;
                }
            }
        }
        public double LeftOffset
        {
            get { return _leftOffset; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN twice notifies only
                // once, unlike != which would notify every time.
                if (!value.Equals(_leftOffset))
                {
                    _leftOffset = value;
                    OnPropertyChanged("LeftOffset");
                    IsUpadated = !IsUpadated;
                }
            }
        }
        /// <summary>
        /// Unlike LeftOffset, a change here does not toggle IsUpadated.
        /// </summary>
        public double LeftCal
        {
            get { return _leftCal; }
            set
            {
                if (!value.Equals(_leftCal))
                {
                    _leftCal = value;
                    OnPropertyChanged("LeftCal");
                }
            }
        }
        public bool IsUpadated
        {
            get { return _isUpadated; }
            set
            {
                if (value != _isUpadated)
                {
                    _isUpadated = value;
                    OnPropertyChanged("IsUpadated");
                }
            }
        }
        public double TopOffset
        {
            get { return _topOffset; }
            set
            {
                if (!value.Equals(_topOffset))
                {
                    _topOffset = value;
                    OnPropertyChanged("TopOffset");
                }
            }
        }

        public Point3D Source { get; set; }
        public Point3D Origin
        {
            get { return _origin; }
            set
            {
                // Point3D equality compares X, Y and Z, but even a real change raises no
                // notification.
                if (value != _origin)
                {
                    _origin = value;
                }
            }
        }

        public int XIndex { get; set; }
        public int YIndex { get; set; }

        public double XValue
        {
            get { return _xValue; }
            set
            {
                if (!value.Equals(_xValue))
                {
                    _xValue = value;
                    OnPropertyChanged("XValue");
                }
            }
        }
        /// <summary>
        /// Plain auto-property, unlike XValue and ZValue, so changes are silent.
        /// </summary>
        public double YValue { get; set; }

        public double ZValue
        {
            get { return _zValue; }
            set
            {
                if (!value.Equals(_zValue))
                {
                    _zValue = value;
                    OnPropertyChanged("ZValue");
                }
            }
        }

        public Brush ForeBrush
        {
            get { return _foreBrush; }
            set
            {
                // A null value clears the brush; the static Equals handles null on either side.
                if (!Equals(value, _foreBrush))
                {
                    _foreBrush = value;
                    OnPropertyChanged("ForeBrush");
                }
            }
        }

    }
}
