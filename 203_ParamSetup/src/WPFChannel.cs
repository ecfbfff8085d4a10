/*
 * Holds the state of one channel row in a multi-channel list. It keeps the channel's display and
 * capture settings and raises change notifications through the NotifyPropertyChanged base so bound
 * controls refresh. It also derives read-only display strings and brushes from those settings.
 * Setting SignalStatus sets OnOffStatus, its colour and StoreStatus, and StoreStatus then sets the
 * recording text and colours from _signalStatus, so Signal must be assigned before SignalStatus.
 * ShowRand and ShowInfo are recomputed on every read and are only announced when one of their
 * inputs changes. Clone copies part of another channel's settings into this one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ObdeVio;
using System.Windows.Controls;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// 多通道列表的数据绑定类
    /// </summary>
    public class WPFChannel : NotifyPropertyChanged
    {
        #region 声明变量
        /// <summary>
        /// The value 1 means the signal is on and any other value means off; StoreStatus also reads
        /// this field when it picks its colours.
        /// </summary>
        private int _signalStatus;
        private bool _isChecked;
        private bool _isSave;
        //颜色
        private Color _color;
        //通道号
        private string _channelName;
        //显示规则
        private string _showRect;
        //画布
        private string _fullRand;
        //压缩类型
        private string _compressType;
        //图像高度
        private int _inputHeight;
        //图像宽度
        private int _inputWidth;
        //图像帧率
        private int _inputFrame;
        //信号分析
        private string _signalDetail;
        //测量方式
        private string _measureTypep;
        //测量范围
        private string _meterage;
        //测量范围列表
        private List<string> _meterageList;
        #endregion

        #region 初始化
        
        public Common.IHardWareCtrl m_HardWareUser 
        { 
            get; 
            set; 
        }
        /// <summary>
        /// Returns the instance itself, so a binding path of channel yields this whole object
        /// rather than one of its values.
        /// </summary>
        public WPFChannel channel
        {
            get
            {
                return this;
            }
        }
        public Channel.HardChannel m_HardChannel
        {
            get;
            set;
        }

        public IMainController m_MainController
        {
            get;
            set;
        }

        public Algorithm.Signal Signal 
        { 
            get; 
            set; 
        }

        public string Setup 
        { 
            get; 
            set; 
        }

        public bool IsAll 
        { 
            get; 
            set; 
        }

        public string ID 
        { 
            get; 
            set; 
        }

        #endregion

        #region 属性

        /// <summary>
        /// 信号状态，正确打开或者错误
        /// </summary>
        public int SignalStatus
        {
            get { return _signalStatus; }
            set
            {
                // Stored before the branches because the StoreStatus setter below reads
                // _signalStatus; with value 1 and storing true, the recording indicator gets the
                // MainBrush background.
                _signalStatus = value;

                // Only exactly 1 counts as on; 0, 2 or a negative value all take the OFF branch.
                if (_signalStatus == 1)
                {
                    OnOffStatus = "ON";
                    // Signal is used here without a null check, so it must be set before
                    // SignalStatus is assigned in either branch.
                    StoreStatus = Signal.IsStoreData();
                    OnOffStatusColor = Application.Current.Resources["MainBrush"] as Brush;
                }
                else
                {
                    OnOffStatus = "OFF";
                    StoreStatus = Signal.IsStoreData();
                    OnOffStatusColor = Brushes.Transparent;
                }

                // Raised on every assignment, even when the value is unchanged, unlike most
                // setters in this class.
                OnPropertyChanged("SignalStatus");
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 选中硬盘组
        /// </summary>
        public bool IsSave
        {
            get { return _isSave; }
            set
            {
                _isSave = value;
                OnPropertyChanged("IsSave");
            }
        }

        /// <summary>
        /// 通道颜色
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set
            {
                // Notifies only on a real change, so repeated assignments of the same colour cause
                // no refresh.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }

            }
        }
        /// <summary>
        /// 渠道名
        /// </summary>
        public string ChannelName
        {
            get { return _channelName; }
            set
            {
                if (_channelName != value)
                {
                    _channelName = value;
                    OnPropertyChanged("ChannelName");
                }
            }
        }
        /// <summary>
        /// 展示规则
        /// </summary>
        public string ShowRect
        {
            get { return _showRect; }
            set
            {
                if (this._showRect != value)
                {
                    _showRect = value;
                    OnPropertyChanged("ShowRect");
                    // ShowRand is built from _showRect, so its listeners have to be told
                    // separately when the rule changes.
                    OnPropertyChanged("ShowRand");
                }
            }
        }
        /// <summary>
        /// 展示规则显示
        /// </summary>
        public string ShowRand
        {
            // Joins the canvas and the rule with no separator; for example, FullRand "A" and
            // ShowRect "B" give "AB", and a null part renders as empty.
            get { return string.Format("{0}{1}", _fullRand, _showRect); }
        }
        /// <summary>
        /// 画布
        /// </summary>
        public string FullRand
        {
            get { return _fullRand; }
            set
            {
                if (_fullRand != value)
                {
                    _fullRand = value;
                    OnPropertyChanged("FullRand");

                    OnPropertyChanged("ShowRand");

                    OnPropertyChanged("UpRand");
                }

            }
        }

        /// <summary>
        /// 展示信息
        /// </summary>
        public string ShowInfo
        {
            get
            {
                // Built on every read from the frame rate, compression type and width*height with
                // localized labels; for example, 25, "X", 1920 and 1080 give "<frame
                // label>：25，<compress label>：X，<resolution label>：1920*1080".
                return string.Format("{0}：{1}，{2}：{3}，{4}：{5}*{6}",
            MultiLanguage.GetText(LangResource.Param_Frame),
            _inputFrame,
            MultiLanguage.GetText(LangResource.Param_Compress),
            _compressType,
            MultiLanguage.GetText(LangResource.Param_Resolution),
            _inputWidth,
            _inputHeight);
            }
            // Ignores the assigned value and only raises ShowInfo, so the input setters assign to
            // it just to refresh the composed text.
            private set { OnPropertyChanged("ShowInfo"); }
        }
        /// <summary>
        /// 压缩类型
        /// </summary>
        public string CompressType
        {
            get { return _compressType; }
            set
            {
                if (_compressType != value)
                {
                    _compressType = value;
                    // The assigned value is discarded; this line only makes ShowInfo re-read the
                    // new compression type.
                    ShowInfo = value;
                    OnPropertyChanged("CompressType");
                }

            }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public int InputHeight
        {
            get { return _inputHeight; }
            set
            {
                if (_inputHeight != value)
                {
                    _inputHeight = value;
                    // Refreshes ShowInfo so the resolution part shows the new height.
                    ShowInfo = value.ToString();
                    OnPropertyChanged("InputHeight");
                }
            }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public int InputWidth
        {
            get { return _inputWidth; }
            set
            {
                if (_inputWidth != value)
                {
                    _inputWidth = value;
                    // Refreshes ShowInfo so the resolution part shows the new width.
                    ShowInfo = value.ToString();
                    OnPropertyChanged("InputWidth");
                }
            }
        }
        /// <summary>
        /// 帧率
        /// </summary>
        public int InputFrame
        {
            get { return _inputFrame; }
            set
            {
                if (_inputFrame != value)
                {
                    _inputFrame = value;
                    // Refreshes ShowInfo so the frame part shows the new rate.
                    ShowInfo = value.ToString();
                    OnPropertyChanged("InputFrame");
                }
            }
        }
        /// <summary>
        /// 信号详情
        /// </summary>
        public string SignalDetail
        {
            get { return _signalDetail; }
            set
            {
                if (_signalDetail != value )
                {
                    _signalDetail = value;
                    // Forwards the new detail only when a signal object is attached; the field and
                    // the notification are updated either way.
                    if (Signal != null)
                        Signal.SetSignalDetail(_signalDetail);
                    OnPropertyChanged("SignalDetail");
                }
            }
        }
        /// <summary>
        /// 测量方式
        /// </summary>
        public string MeasureType
        {
            get { return _measureTypep; }
            set
            {
                if (_measureTypep != value)
                {
                    _measureTypep = value;
                    OnPropertyChanged("MeasureType");
                }
            }
        }
        /// <summary>
        /// 测量范围
        /// </summary>
        public string Meterage
        {
            get { return _meterage; }
            set
            {
                if (_meterage != value)
                {
                    _meterage = value;
                    OnPropertyChanged("Meterage");
                }
            }
        }
        public List<string> MeterageList
        {
            get { return _meterageList; }
            set
            {
                // Compares references, so reassigning the same list instance after editing its
                // items raises nothing.
                if (_meterageList != value)
                {
                    _meterageList = value;
                    OnPropertyChanged("MeterageList");
                }
            }
        }
        /// <summary>
        /// 开关状态
        /// </summary>
        public string OnOffStatus
        {
            get { return _onOffStatus; }
            private set
            {
                // A null or empty current value always takes the new one; otherwise the
                // notification fires only when the text differs.
                if (string.IsNullOrEmpty(_onOffStatus) || !_onOffStatus.Equals(value))
                {
                    _onOffStatus = value;
                    OnPropertyChanged("OnOffStatus");
                }
            }
        }

        /// <summary>
        /// 开关状态颜色
        /// </summary>
        public Brush OnOffStatusColor
        {
            get { return onOffStatusColor; }
            private set 
            {
                // A null current brush always takes the new one; otherwise it is replaced only
                // when Equals reports a difference.
                if (onOffStatusColor == null || !onOffStatusColor.Equals(value))
                {
                    onOffStatusColor = value;
                    OnPropertyChanged("OnOffStatusColor");
                }
            }
        }

        /// <summary>
        /// Starts false, so no recording highlight shows until StoreStatus is set.
        /// </summary>
        bool storeStatus = false;
        /// <summary>
        /// 存储状态
        /// </summary>
        public bool StoreStatus
        {
            get { return storeStatus;}
            set
            {
                // The field and the StoreStatus notification are set on every assignment, whether
                // or not the value changed.
                storeStatus = value;

                // The indicator text is reloaded from the localized resource on each set, so it
                // follows the current language.
                StoreStatusChar = MultiLanguage.GetText(LangResource.OSD_Rec);

                // The highlight needs both storing and an on signal; for example, storing true
                // with _signalStatus 0 stays transparent with black text.
                if (storeStatus && _signalStatus==1)
                {
                    StoreStatusColor = Application.Current.Resources["MainBrush"] as Brush;
                    StoreStatusForeColor = Brushes.White;
                }
                else
                {
                    StoreStatusColor = Brushes.Transparent;
                    StoreStatusForeColor = Brushes.Black;
                }

                OnPropertyChanged("StoreStatus");
            }
        }

        string storeStatusChar;
        /// <summary>
        /// 储存状态符
        /// </summary>
        public string StoreStatusChar
        {
            get { return storeStatusChar; }
            private set 
            {
                // Same rule as OnOffStatus: empty or null always takes the new text, otherwise
                // only a different string notifies.
                if (string.IsNullOrEmpty(storeStatusChar) || !storeStatusChar.Equals(value))
                {
                    storeStatusChar = value;
                    OnPropertyChanged("StoreStatusChar");
                }
            }
        }

        Brush storeStatusColor;
        /// <summary>
        /// 存储状态背景色
        /// </summary>
        public Brush StoreStatusColor
        {
            get { return storeStatusColor; }
            private set 
            {
                // Same replacement rule as OnOffStatusColor; the first assignment always notifies.
                if (storeStatusColor == null || !storeStatusColor.Equals(value))
                {
                    storeStatusColor = value;
                    OnPropertyChanged("StoreStatusColor");
                }
            }
        }

        Brush storeStatusForeColor;
        /// <summary>
        /// 存储状态前景色
        /// </summary>
        public Brush StoreStatusForeColor
        {
            get { return storeStatusForeColor; }
            private set
            {
                // Both branches do the same work: the first assignment always notifies, and later
                // ones notify only when the brush differs.
                if (storeStatusForeColor == null)
                {
                    storeStatusForeColor = value;
                    OnPropertyChanged("StoreStatusForeColor");
                }
                else if(!storeStatusForeColor.Equals(value))
                {
                    storeStatusForeColor = value;
                    OnPropertyChanged("StoreStatusForeColor");
                }
                
            }
        }

        /// <summary>
        /// Defaults to true, so the channel's parameters stay editable until this is switched off.
        /// </summary>
        bool _IsCanModifyParam = true;
        /// <summary>
        /// 可以修改多通道参数
        /// </summary>
        public bool IsCanModifyParam
        {
            get { return _IsCanModifyParam; }
            set
            {
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;
                    OnPropertyChanged("IsCanModifyParam");
                }
                
            }
        }

        private string _onOffStatus;
        private Brush onOffStatusColor;

        /// <summary>
        /// 复制另一个子通道的画布
        /// </summary>
        /// <param name="Channel"></param>
        public void Clone(WPFChannel Channel)
        {
            // Copies measure type, canvas, frame rate, range and range list through the public
            // setters, so each change raises its notification; ShowRect, compression type and
            // resolution are not copied.
            MeasureType = Channel.MeasureType;

            // Going through FullRand also refreshes ShowRand for this channel.
            FullRand = Channel.FullRand;

            // Going through InputFrame also refreshes ShowInfo for this channel.
            InputFrame = Channel.InputFrame;

            Meterage = Channel.Meterage;

            // Builds a new list so later edits to one channel's range list do not affect the
            // other; the new instance always differs by reference, so MeterageList always
            // notifies, and a null source list makes the List constructor throw.
            MeterageList = new List<string>(Channel.MeterageList);
        }
        #endregion
    }
}
