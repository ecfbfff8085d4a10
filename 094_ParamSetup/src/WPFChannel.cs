/*
 * Holds one channel's state for WPF binding: its reading, unit, color, brush, name, value range
 * and signal text, plus references to a hardware controller, a hardware channel and a Signal
 * object. Setters for displayed values raise PropertyChanged through OnPropertyChanged so bound
 * controls re-read them. MaxValue and MinValue check each other and run DataAnnotations validation
 * before storing, so a rejected value throws and leaves the old one in place. SignalDetail also
 * pushes its text into the attached Signal. The remaining properties, such as ID, GPS type, speed
 * units and Setup, only store values and notify nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using Common;

using Channel;
using Algorithm;

namespace ParamSetup
{
    public class WPFChannel : INotifyPropertyChanged
    {  
        #region 定义的常量
        /// <summary>
        /// 定义的名称
        /// </summary>
        /// 
        public static readonly string GPS_TYPE_LONG = ObdeVio.MultiLanguage.GetText(7501);
        /// <summary>
        /// Static readonly initializers run once, when the type is first used, so each label keeps
        /// the text GetText returned at that moment and does not follow later language changes.
        /// </summary>
        public static readonly string GPS_TYPE_LAT = ObdeVio.MultiLanguage.GetText(7502);
        public static readonly string GPS_TYPE_SPEED = ObdeVio.MultiLanguage.GetText(7505);
        public static readonly string GPS_TYPE_VISCOUNT = ObdeVio.MultiLanguage.GetText(7503);
        public static readonly string GPS_TYPE_TRACKCOUNT = ObdeVio.MultiLanguage.GetText(7504);
        public static readonly string GPS_TYPE_Height = ObdeVio.MultiLanguage.GetText(7529);  //高度键值
        #endregion

        #region 字段
        /// <summary>
        /// GPS信息
        /// </summary>
        private int _GpsType;
        /// <summary>
        /// 信号量
        /// </summary>
        private int _signalStatus;
        /// <summary>
        /// 通道对象的value属性
        /// </summary>
        private string _value;
        /// <summary>
        /// 通道采集值的单位
        /// </summary>
        private string _valueUnit;
        private bool _isChecked;
        private bool _isSave;
        /// <summary>
        /// 通道颜色
        /// </summary>
        private Color _color;
        /// <summary>
        /// 通道的画刷
        /// </summary>
        private Brush _brush;
        /// <summary>
        /// 通道名称
        /// </summary>
        public string _channelName;
        /// <summary>
        /// 通道最大值
        /// </summary>
        private float? _maxValue;
        /// <summary>
        /// 通道最小值
        /// </summary>
        private float? _minValue;
        /// <summary>
        /// 单位
        /// </summary>
        private string _randUnit;
        /// <summary>
        /// 信号描述
        /// </summary>
        private string _signalDetail;
        /// <summary>
        /// 给控件绑定使用
        /// </summary>
        private bool _IsCanModifyParam;
        #endregion
        /// <summary>
        /// Raised only through OnPropertyChanged, with the property name as a string; the name must
        /// match the property exactly or bindings will not refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// HardWareCtrl指针
        /// </summary>
        private Common.IHardWareCtrl _hardWareUser;
        /// <summary>
        /// 通道指针
        /// </summary>
        private Channel.HardChannel _HardChannel;
        /// <summary>
        /// 信号指针
        /// </summary>
        private Signal _signal;
        /// <summary>
        /// 单相机的通道
        /// </summary>
        private bool isAll = false;
        /// <summary>
        /// 传入参数ID
        /// </summary>
        private string id = null;
        
        /// <summary>
        /// GPS类型
        /// </summary>
        private string _GpsTypeStr;
        /// <summary>
        /// 速度单位
        /// </summary>
        List<string> mspeedUnit;
        /// <summary>
        /// 录制时要保存的帧数
        /// </summary>
        string mFrameCount;

        #region 属性
        /// <summary>
        /// HardWareCtrl指针
        /// </summary>
        public Common.IHardWareCtrl m_HardWareUser
        {
            // Plain storage with no notification, as with m_HardChannel, Signal, IsAll, ID and the
            // GPS properties below, so bindings do not see later changes to these.
            get { return _hardWareUser; }
            set { _hardWareUser = value; }
        }
        /// <summary>
        /// 通道指针
        /// </summary>
        public Channel.HardChannel m_HardChannel
        {
            get { return _HardChannel; }
            set { _HardChannel = value; }
        }
        /// <summary>
        /// 信号指针
        /// </summary>
        public Signal Signal
        {
            get { return _signal; }
            set { _signal = value; }
        }
        /// <summary>
        /// 单相机的通道
        /// </summary>
        public bool IsAll
        {
            get { return isAll; }
            set { isAll = value; }
        }

        /// <summary>
        /// 传入参数ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// GPS类型
        /// </summary>
        public int GPSType
        {
            get { return _GpsType; }
            set { _GpsType = value; }
        }

        /// <summary>
        /// GPS类型
        /// </summary>
        public string GPSTypeStr
        {
            get { return _GpsTypeStr; }
            set { _GpsTypeStr = value; }
        }

        public int SignalStatus
        {
            get { return _signalStatus; }
            set
            {
                // Notifies only on a real change, so assigning the current status again raises no
                // event.
                if (_signalStatus != value)
                {
                    _signalStatus = value;
                    this.OnPropertyChanged("SignalStatus");
                }
            }
        }
        /// <summary>
        ///通道采集的值
        /// </summary>
        public string Value
        {
            get
            {
                return _value;                
            }
            set
            {
                // Unlike most setters here, this notifies on every assignment, so writing the same
                // reading twice raises two events.
                _value = value;
                this.OnPropertyChanged("Value");
            }
        }
        /// <summary>
        /// 通道采集值的单位
        /// </summary>
        public string ValueUnit
        {
            get { return _valueUnit; }
            set 
            { 
                _valueUnit = value;
                this.OnPropertyChanged("ValueUnit");
            }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set 
            { 
                _isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// 速度的单位
        /// </summary>
        public List<string> SpeedUnit
        {
            get { return mspeedUnit; }
            // Stores the assigned list reference; adding or removing items in that list later
            // raises no notification.
            set { mspeedUnit =value; }
        }

        /// <summary>
        /// 是否已经存盘
        /// </summary>
        public bool IsSave
        {
            get { return _isSave; }
            set
            {
                _isSave = value;
                this.OnPropertyChanged("IsSave");
            }
        }
        /// <summary>
        /// 通道颜色
        /// </summary>
        public Color Color
        {
            get 
            {
                return _color; 
            }
            set 
            {
                // Color is a value type, so this compares channel values and assigning an equal
                // color raises no event.
                if (_color != value)
                {
                    _color = value;
                    this.OnPropertyChanged("Color");
                }
            }
        }
        /// <summary>
        /// 通道画刷
        /// </summary>
        public Brush ForeBrush
        {
            get 
            {
                return _brush; 
            }
            set
            {
                if (_brush != value)
                {
                    _brush = value;
                    this.OnPropertyChanged("ForeBrush");
                }
            }
            
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get
            {
                return _channelName;
            }
            set
            {
                if (_channelName != value)
                {
                    _channelName = value;
                    this.OnPropertyChanged("ChannelName");
                }
            }
        }
        /// <summary>
        ///通道的最大值
        /// </summary>
        [Display(Name = "MaxValue")]
        public float? MaxValue
        {
            get { return _maxValue; }
            set
            {
                // A null value always passes this test, so clearing the maximum re-validates and
                // notifies even when it is already null; for a non-null value, setting the same
                // number again does nothing.
                if (_maxValue != value || value == null)
                {
                    //若最大值比最小值小则提示
                    if (value != null && this.MinValue != null)
                    {
                        // Equal bounds are rejected too: with MinValue 5, setting MaxValue to 5
                        // throws with the localized message and _maxValue keeps its old value; 5.5
                        // is accepted.
                        if (this.MinValue >= value)
                        {
                            throw new ArgumentException(ObdeVio.MultiLanguage.GetText(7506));
                        }
                    }
                    // Runs before the assignment, so a validation failure throws and leaves the
                    // stored maximum unchanged.
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "MaxValue" });

                    _maxValue = value;
                    // Both names are raised so bindings on either bound re-read after this one
                    // changes.
                    this.OnPropertyChanged("MaxValue");
                    this.OnPropertyChanged("MinValue");
                }
            }
        }
        /// <summary>
        /// 通道的最小值
        /// </summary>
        [Display(Name = "MinValue")]
        public float? MinValue
        {
            get { return _minValue; }
            set
            {
                // Same rule as MaxValue: null always passes and re-notifies, while a non-null
                // value equal to the current one does nothing.
                if (_minValue != value || value == null)
                {
                    //若最大值比最小值小则提示
                    if (value != null && this.MaxValue != null)
                    {
                        // With MaxValue 10, setting MinValue to 10 throws and leaves _minValue
                        // unchanged; 9.5 is stored. Either bound being null skips this check.
                        if (value >= this.MaxValue)
                        {
                            throw new ArgumentException(ObdeVio.MultiLanguage.GetText(7506));
                        }
                    }
                    // Validation happens before the field is written, so a failing value is never
                    // stored.
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "MinValue" });
                    _minValue = value;
                    this.OnPropertyChanged("MinValue");
                    this.OnPropertyChanged("MaxValue");
                }
            }
        }
        public string RandUnit
        {
            get
            {
                return _randUnit;
            }
            set
            {
                // Notifies only when the text differs from the stored one.
                if (_randUnit != value)
                {
                    _randUnit = value;
                    this.OnPropertyChanged("RandUnit");
                }
            }
        }
        /// <summary>
        /// 信号描述
        /// </summary>
        public string SignalDetail
        {
            get
            {
                return _signalDetail;
            }
            set
            {
                if (_signalDetail != value)
                {
                    _signalDetail = value;
                    // The text reaches Signal only if one is attached at this moment; assigning
                    // Signal later does not resend the stored detail.
                    if (this.Signal != null)
                    {
                        //传扩展值
                        this.Signal.SetSignalDetail(_signalDetail);
                    }
                    this.OnPropertyChanged("SignalDetail");
                }
            }
        }

        /// <summary>
        /// 录制时要保存的帧数
        /// </summary>
        public string Setup
        {
            // Reads and writes the frame-count string field mFrameCount directly, with no
            // notification.
            get { return mFrameCount; }
            set { mFrameCount = value; }
        }

        /// <summary>
        /// 给ISRoi绑定使用
        /// </summary>
        public bool IsCanModifyParam
        {
            get { return _IsCanModifyParam; }
            set
            {
                // Notifies only on a real change, so bound controls update just when the flag
                // flips.
                if (_IsCanModifyParam != value )
                {
                    _IsCanModifyParam = value;
                    this.OnPropertyChanged("IsCanModifyParam");
                }
            }
        }
        #endregion

        /// <summary>
        /// 响应属性改变  
        /// </summary>
        /// <param name="name"></param>       
        private void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null and the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
