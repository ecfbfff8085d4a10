/*
 * Holds the display state of one generic signal station as bindable properties. Each setter stores
 * its backing field and then calls OnPropertyChanged with the property's name. Color, SignalName,
 * SignalDetail and IsFresh compare first and notify only on a real change, while the numeric and
 * unit setters notify on every assignment. Rand is composed on read from two fields, so changing
 * either one must refresh it.
 */
using System.Windows.Media;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 这是通用的信号量类（即通用台站），它可以作为各种通用的信号检测台站的信号值
    /// </summary>
    public class EncapSignal : NotifyPropertyChanged
    {
        private Color _color;
        private string _signalName;
        private string _signalDetail;
        private float _maxRand;
        private float _minRand;
        private double _ceiling;
        private double _floor;
        private double _average;
        private double _virtual;
        private bool _isFresh;
        /// <summary>
        /// Unit text kept apart from the value and appended only when Rand is read.
        /// </summary>
        private string _randUnit;
        /// <summary>
        /// Bare value text without its unit; only the Rand getter combines the two.
        /// </summary>
        private string _rand;

		/// <summary>
        /// 信号的显示颜色
        /// </summary>
        public Color Color 
        {
            get { return _color; }
            set
            {
                // Assigning the same color again raises no notification.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }
            }
        }

		/// <summary>
        /// 作为信号的名称（用户自己手动设置）
        /// </summary>
        public string SignalName
        {
            get { return _signalName; }
            set
            {
                if (_signalName != value)
                {
                    _signalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }

		/// <summary>
        /// 作为信号的具体描述（用户自己手动设置，可以说明注意事项）
        /// </summary>
        public string SignalDetail
        {
            get { return _signalDetail; }
            set
            {
                if (_signalDetail != value)
                {
                    _signalDetail = value;
                    OnPropertyChanged("SignalDetail");
                }
            }
        }

		/// <summary>
        /// 量值的随机抖动的最大值（用户不一定手动设置）
        /// </summary>
        public float MaxRand 
        {
            get { return _maxRand; }
            set
            {
                // Nothing checks MaxRand against MinRand, and assigning an equal value still
                // raises a notification.
                _maxRand = value;
                OnPropertyChanged("MaxRand");
            }
        }

		/// <summary>
        /// 量值的随机抖动的最小值（用户不一定手动设置）
        /// </summary>
        public float MinRand
        {
            get { return _minRand; }
            set
            {
                _minRand = value;
                OnPropertyChanged("MinRand");
            }
        }

        /// <summary>
        /// 天线电平，şm ，用于设置电平的上限值，仅显示电平用
        /// </summary>
        public double Ceiling
        {
            get { return _ceiling; }
            set
            {
                // Ceiling and Floor are stored independently, with no check that Ceiling stays
                // above Floor.
                _ceiling = value;
                OnPropertyChanged("Ceiling");
            }
        }

        /// <summary>
        /// 天线电平，şm ，用于设置电平的下限值
        /// </summary>
        public double Floor 
        {
            get { return _floor; }
            set
            {
                _floor = value;
                OnPropertyChanged("Floor");
            }
        }
        
		/// <summary>
        /// 计算出电平(平均值)
        /// </summary>
        public double Average 
        {
            get { return _average; }
            set
            {
                _average = value;
                OnPropertyChanged("Average");
            }
        }

        /// <summary>
        /// 当前电平的瞬时值
        /// </summary>
        public double Virtual 
        {
            get { return _virtual; }
            set
            {
                _virtual = value;
                OnPropertyChanged("Virtual");
            }
        }
        /// <summary>
        /// 量值是否新鲜值
        /// 状态如果一直为旧，则很可能是站没有响应导致的
        /// </summary>
        public bool IsFresh 
        {
            get { return _isFresh; }
            set
            {
                // Notifies only on a transition, so listeners see the moment a value goes from
                // fresh to stale or back, not each repeated assignment.
                if (_isFresh != value)
                {
                    _isFresh = value;
                    OnPropertyChanged("IsFresh");
                }
            }
        }

		/// <summary>
        /// 量值的单位（用户不一定手动设置）
        /// </summary>
        public string RandUnit 
        {
            get { return _randUnit; }
            set
            {
                _randUnit = value;
                OnPropertyChanged("RandUnit");
                // Rand's getter reads _randUnit, so bound displays of Rand would show the old unit
                // without this second notification.
                OnPropertyChanged("Rand");
            }
        }

		/// <summary>
        /// 量值及其单位（用于直接显示）（用户不一定手动设置）
        /// </summary>
        public string Rand 
        {
            // Value and unit are joined with no separator, e.g. _rand "3.2" and _randUnit "V" give
            // "3.2V". string.Format turns a null argument into empty text, so a null unit gives
            // just "3.2".
            get { return string.Format("{0}{1}", _rand, _randUnit); }
            set
            {
                // Stores only the bare value, so reading Rand back returns that value with the
                // unit appended rather than what was assigned.
                _rand = value;
                OnPropertyChanged("Rand");
            }
        }

    }
}
