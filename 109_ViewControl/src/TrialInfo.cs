/*
 * Holds the parameters and results of one trial, such as a trial type, a section type, geometry
 * values, a start and end deformation pair, result values and two curve channels. The geometry
 * setters replace non-positive input with a fallback value. The StartChange and EndChange setters
 * clamp each value against the other so that the start stays below the end. Setters of the
 * geometry, deformation and channel properties ignore an unchanged value and otherwise call
 * OnPropertyChanged with the property name. The trial type and the R-prefixed results are stored
 * without any notification. CalPropertys lists eleven member names of this class as plain strings.
 */
using ObdeVio;
using System.Windows;
using System.Windows.Controls;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 记录实验的一些参数信息
    /// </summary>
    public class TrialInfo : NotifyPropertyChanged
    {
        /// <summary>
        /// 计算的时候需要选择的特征属性名，对应在该类的属性
        /// </summary>
        public static string[] CalPropertys = 
        { 
            "Diameter",
            "Width",
            "Length",
            "SpanValue",
            "StartChange",
            "EndChange",
            "HollowDiameter",
            "HollowWidth",
            "HollowLength",
            "SectionalArea",
            "SectionType"
        };

        /// <summary>
        /// 实验类型，扭力、弯曲等等
        /// </summary>
        private TrialType _trialType;
        /// <summary>
        /// The setter assigns only when the value differs and calls no OnPropertyChanged, so a new
        /// trial type is stored silently.
        /// </summary>
        internal TrialType TrialType
        {
            set
            {
                if (value != this._trialType)
                {
                    this._trialType = value;
                }
            }
            get { return this._trialType; }
        }

        /// <summary>
        /// 截面类型
        /// </summary>
        private SectionTypes _sectionType;
        internal SectionTypes SectionType
        {
            get
            {
                    return _sectionType;
            }
            set
            {
                    // Only a value that differs from the current section type is stored and
                    // followed by an OnPropertyChanged call.
                    if (value != this._sectionType)
                    {
                        this._sectionType = value;
                        OnPropertyChanged("_sectionType");
                    }
            }
        }

        #region 记录各种信息
        /*******************************************
                *               记录各种信息
                ********************************************/
        /// <summary>
        /// 开始变形
        /// </summary>
        private double _startChange;
        public double StartChange
        {
            get
            {
                return _startChange;
            }
            set
            {
                // This keeps StartChange strictly below EndChange: with the default EndChange of
                // 1, setting 5 stores 0. Because each setter clamps against the other, moving the
                // range from 0..1 to 10..20 needs EndChange set to 20 before StartChange is set to
                // 10. In the reverse order StartChange is first clamped to 0, leaving 0..20.
                if (value >= EndChange)
                    value = EndChange - 1;
                // The clamped value is compared, so a request that clamps back to the current
                // start raises nothing.
                if (_startChange != value)
                {
                    _startChange = value;
                    OnPropertyChanged("StartChange");
                }
            }
        }
        /// <summary>
        /// 结束变形
        /// </summary>
        private double _endChange = 1;
        public double EndChange
        {
            get
            {
                return _endChange;
            }
            set
            {
                // This mirrors the StartChange rule: a value at or below StartChange becomes
                // StartChange + 1. With StartChange 0, a request of -2 stores 1.
                if (value <= StartChange)
                    value = StartChange + 1;
                // An equal value returns before the field is written or any notification is made.
                if (_endChange == value)
                    return;
                _endChange = value;
                OnPropertyChanged("EndChange");
            }
        }
        /// <summary>
        /// 截面积
        /// </summary>
        private double _sectionalArea = 1;
        public double SectionalArea
        {
            get
            {
                return _sectionalArea;
            }
            set
            {
                // The sectional area is kept positive: zero or negative input is replaced by 1,
                // the field's initial value, so setting -3 stores 1.
                if (value <= 0)
                    value = 1;
                // The comparison uses the possibly replaced value, so setting 0 while the area is
                // already 1 changes nothing.
                if (_sectionalArea != value)
                {
                    _sectionalArea = value;
                    OnPropertyChanged("SectionalArea");
                }
            }
        }
        /// <summary>
        /// 直径
        /// </summary>
        private double _diameter = 1;
        public double Diameter
        {
            get
            {
                return _diameter;
            }
            set
            {
                // This is the same positive guard as SectionalArea: any diameter of zero or less
                // falls back to 1.
                if (value <= 0)
                    value = 1;
                if (_diameter == value)
                    return;
                _diameter = value;
                OnPropertyChanged("Diameter");
            }
        }
        /// <summary>
        /// 长度
        /// </summary>
        private double _length = 1;
        public double Length
        {
            get
            {
                return _length;
            }
            set
            {
                // A non-positive length falls back to 1 before the equality check.
                if (value <= 0)
                    value = 1;
                if (_length == value)
                    return;
                _length = value;
                OnPropertyChanged("Length");
            }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        private double _width = 1;
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                // A non-positive width falls back to 1 before the equality check.
                if (value <= 0)
                    value = 1;
                if (_width == value)
                    return;
                _width = value;
                OnPropertyChanged("Width");
            }
        }
        /// <summary>
        /// 跨距
        /// </summary>
        private double _spanValue = 1;
        public double SpanValue
        {
            get
            {
                return _spanValue;
            }
            set
            {
                // A non-positive span falls back to 1 before the equality check.
                if (value <= 0)
                    value = 1;
                if (_spanValue == value)
                    return;
                _spanValue = value;
                OnPropertyChanged("SpanValue");
            }
        }
        /// <summary>
        /// 离开直径
        /// </summary>
        private double _hollowDiameter = 0.8;
        public double HollowDiameter
        {
            get
            {
                return _hollowDiameter;
            }
            set
            {
                // Hollow dimensions fall back to 0.8 instead of 1 when given zero or less,
                // matching their initial value. For example, setting -1 stores 0.8.
                if (value <= 0)
                    value = 0.8;
                if (_hollowDiameter == value)
                    return;
                _hollowDiameter = value;
                OnPropertyChanged("HollowDiameter");
            }
        }
        /// <summary>
        /// 离开长度
        /// </summary>
        private double _hollowLength = 0.8;
        public double HollowLength
        {
            get
            {
                return _hollowLength;
            }
            set
            {
                // The same 0.8 fallback applies to the hollow length.
                if (value <= 0)
                    value = 0.8;
                if (_hollowLength == value)
                    return;
                _hollowLength = value;
                OnPropertyChanged("HollowLength");
            }
        }
        /// <summary>
        /// 离开宽度
        /// </summary>
        private double _hollowWidth = 0.8;
        public double HollowWidth
        {
            get
            {
                return _hollowWidth;
            }
            set
            {
                // The same 0.8 fallback applies to the hollow width.
                if (value <= 0)
                    value = 0.8;
                if (_hollowWidth == value)
                    return;
                _hollowWidth = value;
                OnPropertyChanged("HollowWidth");
            }
        }
        /// <summary>
        /// 最大加载载荷
        /// </summary>
        private float _rMaxLoad;
        /// <summary>
        /// The R-prefixed result values from here down store whatever float they are given, with no
        /// range check, no equality check and no OnPropertyChanged call.
        /// </summary>
        public float RMaxLoad
        {
            get
            {
                return _rMaxLoad;
            }
            set
            {
		        // Negative or zero loads are kept as given, unlike the geometry values above.
		        _rMaxLoad = value;
	        }
        }
        /// <summary>
        /// 最大应力
        /// </summary>
        private float _rMaxStress;
        public float RMaxStress
        {
            get
            {
                return _rMaxStress;
            }
            set
            {
		        // The maximum stress is stored unchecked.
		        _rMaxStress = value;
	        }
        }
        /// <summary>
        /// 弹性模量
        /// </summary>
        private float _rElasticity;
        public float RElasticity
        {
            get
            {
                return _rElasticity;
            }
            set
            {
		        // The elasticity value is stored unchecked.
		        _rElasticity = value;
	        }
        }
        /// <summary>
        /// 最大变形
        /// </summary>
        private float _rMaxChange;
        public float RMaxChange
        {
            get
            {
                return _rMaxChange;
            }
            set
            {
		        // The maximum deformation is stored unchecked and is independent of StartChange
		        // and EndChange.
		        _rMaxChange = value;
	        }
        }
        /// <summary>
        /// 屈服点
        /// </summary>
        private float _rSuccumb;
        public float RSuccumb
        {
            get
            {
                return _rSuccumb;
            }
            set
            {
		        // The yield point is stored unchecked.
		        _rSuccumb = value;
	        }
        }
        /// <summary>
        /// BSB
        /// </summary>
        private float _rBSB;
        public float RBSB
        {
            get
            {
                return _rBSB;
            }
            set
            {
		        // The RBSB value is stored unchecked.
		        _rBSB = value;
	        }
        }
        #endregion

        #region 曲线颜色
        private Signal _channelFirst;
        /// <summary>
        /// The setter compares the new Signal with the current one using == and returns early when
        /// they are equal. Only a different channel is stored and followed by
        /// OnPropertyChanged("ChannelFirst").
        /// </summary>
        public Signal ChannelFirst
        {
            get
            {
                return _channelFirst;
            }
            set
            {
                // When value is null and the field is still unset, the early return leaves
                // everything unchanged.
                if (value == _channelFirst)
                    return;
                _channelFirst = value;
                OnPropertyChanged("ChannelFirst");
            }
        }
        private Signal _channelSecond;
        /// <summary>
        /// This works the same way as ChannelFirst for the second curve channel, notifying under
        /// the name ChannelSecond.
        /// </summary>
        public Signal ChannelSecond
        {
            get
            {
                return _channelSecond;
            }
            set
            {
                if (value == _channelSecond)
                    return;
                _channelSecond = value;
                OnPropertyChanged("ChannelSecond");
            }
        }        
        #endregion

    }
}
