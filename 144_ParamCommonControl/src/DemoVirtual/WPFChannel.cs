/*
 * Holds one channel's editable test parameters as a bindable object. Each property setter checks
 * its input, stores it in a private field and raises change notifications by name so bound views
 * refresh. Paired values keep an order: a start frequency must stay below the end frequency, and a
 * low frequency below the high one. The formatted *Package texts are notified together with their
 * source values. The static GetWPFChannel overloads take a TextBox event sender, read its text and
 * return the WPFChannel in its DataContext, which is how the item controls' handlers reach the
 * model.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.ComponentModel.DataAnnotations;
using TextBox = System.Windows.Controls.TextBox;

namespace ParamCommonControl.DemoVirtual
{
    public class WPFChannel : NotifyPropertyChanged
    {
        #region MultiLanguage

        /// <summary>
        /// Text looked up once per instance through MultiLanguage; SweptUnit compares StrSweptType
        /// against it.
        /// </summary>
        public string LINE = MultiLanguage.GetText(1757);

        #endregion
        public bool isDo = true;
        #region 成员变量

        #region 公用

        public int nID { get; set; }
        public string ID
        {
            get;
            set;
        }
        /// <summary>
        /// 通道类型列表
        /// </summary>
        public List<string> ChannelTypeList { get; set; }
        public List<string> SweptWayList { get; set; }

        /// <summary>
        /// Upper bound for Breadth; the lower bound is an exclusive zero, so the accepted range is
        /// (0, 10000].
        /// </summary>
        private const float MaxBreadth = 10000;
        private float _breadth = 1000;//振幅
        private float _holdSpace = 50;//保持时间
        private float _frequency = 100;
        private string sweptUnit;
        private Nullable<float> _startFrequency = 0.1f;
        private Nullable<float> _endFrequency = 100;
        private float _sweptRate = 1;
        private string _strSweptType;
        private int _waveType;
        private string _channelType;

        /// <summary>
        /// The unit is derived, not stored: it is "Hz/s" when StrSweptType equals the LINE text and
        /// "oct/min" for any other value, null included, which is why StrSweptType's setter also
        /// raises SweptUnit.
        /// </summary>
        public string SweptUnit
        {
            get
            {
                if(LINE.Equals(StrSweptType))
                {
                    return "Hz/s";
                }
                else
                {
                    return "oct/min";
                }
            }
            set 
            {
                this.sweptUnit = value;
            }
        }

        public string StrSweptType
        {
            get { return _strSweptType; }
            set 
            {
                if (_strSweptType != value)
                {
                    _strSweptType = value;
                    OnPropertyChanged("SweptUnit");
                    OnPropertyChanged("StrSweptType");
                }
            }
        }

        public int WaveType
        {
            get { return _waveType; }
            set
            {
                if(_waveType != value)
                {
                    _waveType = value;
                    OnPropertyChanged("WaveType");
                }
            }
        }

        public string ChannelType
        {
            get { return _channelType; }
            set
            {
                {
                    // There is no equality check here, so every assignment, even of the same
                    // value, sets isDo and raises the notification.
                    _channelType = value;
                    isDo = true;
                    OnPropertyChanged("ChannelType");
                }
            }
        }
        //振幅
        public float Breadth
        {
            get { return _breadth; }
            set 
            {
                // Values outside (0, MaxBreadth] are dropped, e.g. 0 or 10001 keep the old
                // amplitude; the notification below fires either way, so listeners re-read the
                // kept value.
                if ((value >0) && (value <= MaxBreadth))
                {
                    if (_breadth != value)
                    {
                        _breadth = value;
                    }
                }
                OnPropertyChanged("Breadth"); 
            }
        }

        public float Phasic
        {
            get { return _phasic; }
            set 
            {
                // Accepted range is [0, 360): 0 is stored, 360 is dropped, and the notification
                // fires in both cases.
                if ((value >= 0) && (value < 360))
                {
                    if (_phasic != value)
                    {
                        _phasic = value;
                    }
                }
                OnPropertyChanged("Phasic"); 
            }
        }
        /// <summary>
        /// 升降时间
        /// </summary>
        public List<string> UpDownTimeList { get; set; }
        //保持时间
        public float HoldSpace
        {
            get { return _holdSpace; }
            set 
            {
                // Accepted range is (0, 100]; other input leaves the old hold time but is still
                // notified.
                if ((value > 0) && (value <= 100))
                {
                    if (_holdSpace != value)
                    {
                        _holdSpace = value;
                    }
                }
                OnPropertyChanged("HoldSpace"); 
            }
        }
        /// <summary>
        /// 频率
        /// </summary>
        public float Frequency
        {
            get { return _frequency; }
            set 
            {
                // A negative value throws only when it differs from the current one;
                // FrequencyPackage is raised too because it formats _frequency.
                if (_frequency != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException(MultiLanguage.GetText(1672));
                    }
                    _frequency = value;
                    OnPropertyChanged("Frequency");
                    OnPropertyChanged("FrequencyPackage");
                }
            }
        }
        /// <summary>
        /// 界面显示频率
        /// </summary>
        public string FrequencyPackage
        {
            // Read-only display text with no notification of its own; it refreshes only because
            // the Frequency setter raises its name.
            get { return ObdeVio.ExtFun.FreqFormat(_frequency); }
        }
        /// <summary>
        /// 起始频率
        /// </summary>
        [Display(Name = "StartFrequency")]
        public Nullable<float> StartFrequency
        {
            get { return _startFrequency; }
            set 
            {
                // Null always passes this check, so clearing the value is validated even when the
                // field is already null.
                if (_startFrequency != value || value == null)
                {
                    // A start not below EndFrequency is dropped without error: with EndFrequency
                    // 100, setting 100 keeps the old start, and the notifications make bound text
                    // revert to it.
                    if (value != null && EndFrequency != null && EndFrequency <= value)
                    {
                        OnPropertyChanged("StartFrequency");
                        OnPropertyChanged("StartFrequencyPackage");
                        return;
                    }
                    // Validator.ValidateProperty checks this property's data-annotation attributes
                    // and throws ValidationException on failure, before the field is written.
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "StartFrequency" });
                    _startFrequency = value;
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("StartFrequencyPackage");
                }
            }
        }
        /// <summary>
        /// 界面显示起始频率
        /// </summary>
        public string StartFrequencyPackage
        {
            get 
            {
                if (_startFrequency != null)
                {
                    return ObdeVio.ExtFun.FreqFormat(_startFrequency);
                }
                return "";
            }
        }
        /// <summary>
        /// 终止频率
        /// </summary>
        [Required(ErrorMessage = "EndFrequency is required.")]
        [Display(Name = "EndFrequency")]
        public Nullable<float> EndFrequency
        {
            get { return _endFrequency; }
            set 
            {
                if (_endFrequency != value || value == null)
                {
                    // Mirrors StartFrequency: an end not above the start, e.g. 0.1 while the start
                    // is 0.1, is dropped and the view reverts.
                    if (value != null && StartFrequency != null && value <= StartFrequency)
                    {
                        OnPropertyChanged("EndFrequency");
                        OnPropertyChanged("EndFrequencyPackage");
                        return;
                    }
                    // Because of the Required attribute, assigning null fails here with
                    // ValidationException and the old end frequency stays.
                    Validator.ValidateProperty(value,
                                         new ValidationContext(this, null, null)
                                         { MemberName = "EndFrequency" });
                    _endFrequency = value;
                    OnPropertyChanged("EndFrequency");
                    OnPropertyChanged("EndFrequencyPackage");
                }
            }
        }
        /// <summary>
        /// 界面显示终止频率
        /// </summary>
        public string EndFrequencyPackage
        {
            get
            {
                if (_endFrequency != null)
                {
                    return ObdeVio.ExtFun.FreqFormat(_endFrequency);
                }
                return "";
            }
        }
        /// <summary>
        /// 扫描速率
        /// </summary>
        public float SweptRate
        {
            get { return _sweptRate; }
            set 
            {
                if (_sweptRate != value)
                {
                    _sweptRate = value;
                    OnPropertyChanged("SweptRate");
                }
            }
        }


        private int _sweptType;
        /// <summary>
        /// 扫描类型
        /// </summary>
        public int SweptType
        {
            get { return _sweptType; }
            set 
            {
                if (_sweptType != value)
                {
                    _sweptType = value;
                    OnPropertyChanged("SweptType");
                }
            }
        }

         
        #endregion
        #region 随机
        public float DecreaseTime
        {
            get { return _DecreaseTime; }
            set
            {
                if (_DecreaseTime != value)
                {
                    _DecreaseTime = value;
                   
                }
                // Raised even when the value is unchanged, so a bound view always re-reads the
                // stored time; Order below behaves the same way.
                OnPropertyChanged("DecreaseTime");
            }
        }
        #endregion
        #region 脉冲
		private float _phasic = 0f;
        private float _DecreaseTime = 1;
        private int _Order = 1;

        public int Order
        {
            get { return _Order; }
            set
            {
                if (_Order != value)
                {
                    _Order = value;
                   
                }
                OnPropertyChanged("Order");
            }
        }


        private float _Symmetry;
        public float Symmetry
        {
            get { return _Symmetry; }
            set 
            {
                if (_Symmetry != value)
                {
                    _Symmetry = value;
                    OnPropertyChanged("Symmetry"); 
                }
            }
        }
        #endregion

        #region 正弦
        private float _period = 1;
        /// <summary>
        /// 周期
        /// </summary>
        public float Period
        {
            get { return _period; }
            set 
            {
                if (_period != value)
                {
                    // Non-positive values are not stored, yet any differing input still raises the
                    // notification so the view shows the kept period.
                    if (value > 0)
                    {
                        _period = value; 
                    }
                    OnPropertyChanged("Period"); 
                }
            }
        }
        #endregion
        #region 随机
        private Nullable<float> _lowFreq = 0;
        /// <summary>
        /// 低频
        /// </summary>
        public Nullable<float> LowFreq
        {
            get { return _lowFreq; }
            set 
            {
                if (_lowFreq != value || value == null)
                {
                    // Unlike the start/end pair, bad input here throws ArgumentException: a
                    // negative value, or one not below HighFreq, e.g. 1 while HighFreq is 1.
                    if ((value != null) && ((float)value < 0))
                    {
                        throw new ArgumentException(MultiLanguage.GetText(1672));
                    }
                    if (value != null && HighFreq != null && HighFreq <= value)
                    {
                        throw new ArgumentException(MultiLanguage.GetText(1673));
                    }
                    //判断输入的值是否超出限定范围
                    Validator.ValidateProperty(value,
                                                          new ValidationContext(this, null, null)
                                                          { MemberName = "LowFreq" });
                    _lowFreq = value;
                    // Both names are raised because the ordering rule links the pair.
                    OnPropertyChanged("HighFreq");
                    OnPropertyChanged("LowFreq");
                }
            }
        }
        private Nullable<float> _highFreq = 1;
        /// <summary>
        /// 高频
        /// </summary>
        public Nullable<float> HighFreq
        {
            get { return _highFreq; }
            set 
            {
                if (_highFreq != value || value == null)
                {
                    if ((value != null) && ((float)value < 0))
                    {
                        throw new ArgumentException(MultiLanguage.GetText(1672));
                    }
                    // Equality counts as invalid: with LowFreq 0, a HighFreq of 0 throws.
                    if (value != null && LowFreq != null && LowFreq >= value)
                    {
                        throw new ArgumentException(MultiLanguage.GetText(1673));
                    }
                    Validator.ValidateProperty(value,
                                         new ValidationContext(this, null, null)
                                         { MemberName = "HighFreq" });
                    _highFreq = value;
                    OnPropertyChanged("HighFreq");
                    OnPropertyChanged("LowFreq");
                }
            }
        }
        #endregion
        #region DisplayTest
        private string _measureType;
        /// <summary>
        /// 测量类型
        /// </summary>
        public string MeasureType
        {
            get { return _measureType; }
            set
            {
                if (_measureType != value)
                {
                    _measureType = value;
                    OnPropertyChanged("MeasureType");
                }
            }
        }
        #endregion

        #region Short Time Noise
        public String Setup { get; set; }

        #endregion
        #endregion
        #region 方法

        /// <summary>
        /// 拷贝通道参数
        /// </summary>
        /// <param name="channel"></param>
        public void Clone(WPFChannel channel)
        {
            // Only MeasureType is copied from channel; every other field keeps its current value.
            MeasureType = channel.MeasureType;
        }

        /// <summary>
        /// 通道类
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="fltVal">实际发送值</param>
        public static WPFChannel GetWPFChannel(object sender, out float fltVal)
        {
            // Returns null with fltVal 0 when sender is not a TextBox, its text is empty or
            // float.TryParse (current culture) fails; otherwise the DataContext cast to
            // WPFChannel, which is also null for any other context type.
            fltVal = 0;
            TextBox tb = sender as TextBox;

            WPFChannel channel = null;  //返回值

            if (tb == null)
            {
                return channel;
            }

            string str = tb.Text;//数据
            if (string.IsNullOrEmpty(str))
            {
                return channel;
            }

            if (!(float.TryParse(str, out fltVal)))
            {
                return channel;
            }

            channel = tb.DataContext as WPFChannel;
            return channel;
        }
        public static WPFChannel GetWPFChannel(object sender, out string str)
        {
            // Same as the float overload but hands back the raw text without parsing; str stays ""
            // when sender is not a TextBox.
            str = "";
            TextBox tb = sender as TextBox;

            WPFChannel channel = null;  //返回值

            if (tb == null)
            {
                return channel;
            }

            str = tb.Text;//数据
            if (string.IsNullOrEmpty(str))
            {
                return channel;
            }

            channel = tb.DataContext as WPFChannel;
            return channel;
        }

        public static WPFChannel GetWPFChannel(object sender, out int intVal)
        {
            intVal = 0;
            TextBox tb = sender as TextBox;

            WPFChannel channel = null;  //返回值

            if (tb == null)
            {
                return channel;
            }

            // Unlike the float overload, the channel is taken before the text checks, so empty or
            // unparseable text still returns it with intVal 0, which callers must range-check.
            channel = tb.DataContext as WPFChannel;

            string str = tb.Text;//数据
            if (string.IsNullOrEmpty(str))
            {
                return channel;
            }

            int.TryParse(str, out intVal);

            return channel;
        }
        #endregion
        /// <summary>
        /// A null StartFrequency or EndFrequency yields an error result; only with both set is
        /// ValidationResult.Success returned.
        /// </summary>
        public class WPFChannelValidation
        {
            public static ValidationResult ValidateUnit(WPFChannel channel)
            {
                bool foundUnit = true;

                if (channel.StartFrequency==null || channel.EndFrequency==null)
                {
                    foundUnit = false;
                }

                if (!foundUnit)
                {
                    return new ValidationResult("Please select the Necessary Item.");
                }

                return ValidationResult.Success;
            }
        }
    }
}
