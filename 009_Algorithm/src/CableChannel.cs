/*
 * Holds the state of one cable channel for data binding: a lazily created identifier, a display
 * name mirrored onto its Signal, limits in engineering units, the current data range, the unit and
 * a freshness flag. Most setters store the value and raise a change notification only when it
 * differs. KeyID and Target store their values without notifying, and ShowName also renames the
 * bound signal.
 */
using System;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 缆索通道
    /// </summary>
    public class CableChannel : NotifyPropertyChanged
    {

        private Guid _keyID;
        public Guid KeyID
        {
            get 
            {
                // Guid.Empty marks an unassigned ID, so the first read creates a new Guid and
                // keeps it. Assigning Guid.Empty makes the next read create another one.
                if (_keyID == Guid.Empty)
                {
                    _keyID = Guid.NewGuid();
                }
                return _keyID;
            }
            set
            {
                _keyID = value;
            }
        }

        private string _showName;
        public string ShowName
        {
            get
            {
                return _showName;
            }
            set
            {
                // The trimmed value is compared, so assigning "A " over "A" changes nothing and
                // raises no event. A null value throws here because Trim is called on it.
                if (value.Trim().Equals(_showName))
                {
                    return;
                }

                _showName = value.Trim();
                OnPropertyChanged("ShowName");
                // Target must already be assigned, because the new name is pushed to the signal
                // after the notification. With Target null, this throws after _showName has
                // already changed.
                Target.ChangeSignalName(_showName);
            }
        }

        private Signal _target;
        public Signal Target
        {
            get
            {
                return _target;
            }
            set
            {
                // No notification is raised here, so bindings on Target do not refresh when it is
                // replaced.
                _target = value;
            }
        }
        

        private float _upperLimit;
        /// <summary>
        /// 设定上限，即工程单位数值。
        /// </summary>
        public float UpperLimit
        {
            get
            {
                return _upperLimit;
            }
            set
            {
                // The float comparison is exact, so any different value, however close, stores and
                // notifies. The same rule holds for the three float properties below.
                if (value != _upperLimit)
                {
                    _upperLimit = value;
                    OnPropertyChanged("UpperLimit");
                }
            }
        }

        private float _lowerLimit;
        /// <summary>
        /// 设定下限，即工程单位数值。
        /// </summary>
        public float LowerLimit
        {
            get
            {
                return _lowerLimit;
            }
            set
            {
                if (value != _lowerLimit)
                {
                    _lowerLimit = value;
                    OnPropertyChanged("LowerLimit");
                }
            }
        }

        private float _currentMax;
        /// <summary>
        /// 当前数据的最大值
        /// </summary>
        public float CurrentMax
        {
            get
            {
                return _currentMax;
            }
            set
            {
                if (value != _currentMax)
                {
                    _currentMax = value;
                    OnPropertyChanged("CurrentMax");
                }
            }
        }
        
        private float _currentMin;
        /// <summary>
        /// 当前数据的最小值
        /// </summary>
        public float CurrentMin
        {
            get
            {
                return _currentMin;
            }
            set
            {
                if (value != _currentMin)
                {
                    _currentMin = value;
                    OnPropertyChanged("CurrentMin");
                }
            }
        }

        private string _dataUnit;
        /// <summary>
        /// 数据单位
        /// </summary>
        public string DataUnit
        {
            get
            {
                return _dataUnit;
            }
            set
            {
                // The string comparison is by value and does not trim, unlike ShowName, so "m "
                // and "m" count as different units.
                if (_dataUnit != value)
                {
                    _dataUnit = value;
                    OnPropertyChanged("DataUnit");
                }
            }
        }

        private bool _isFresh;
        /// <summary>
        /// 是否是新的数据（新的数据第一次采集时有很大可能是错误数据，所有可以选择性的去除）
        /// </summary>
        public bool IsFresh
        {
            get
            {
                return _isFresh;
            }
            set
            {
                if (_isFresh != value)
                {
                    _isFresh = value;
                    OnPropertyChanged("IsFresh");
                }
            }
        }
    }
}
