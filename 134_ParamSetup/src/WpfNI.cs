/*
 * Adapts one channel's stored acquisition and trigger settings into change-notifying properties
 * for WPF binding. It also supplies the option lists that drop-downs show, and two converters that
 * turn a slope code or a trigger flag into an image. CreateWPFNI builds the object: the
 * constructor fills the option lists, then RefreshParam copies the ChannelInfo fields into
 * matching properties and asks the HardChannel for its detail text. Each setter raises
 * PropertyChanged only when the value really changes, so a repeated refresh notifies just the
 * fields that differ. Two stored values are shifted on the way in: the PFI id and the measure
 * type.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using Chn = Channel;
using System.Globalization;
using System.Windows;

namespace ParamSetup
{
   /// <summary>
   /// View model for one channel row; it holds copies of the channel values, and nothing in this
   /// class writes edited values back into m_ChannelInfo.
   /// </summary>
   public class WpfNI : INotifyPropertyChanged
    {
        /// <summary>
        /// Count of PFI entries generated after the leading localized entry, so ShowPFIIDList ends
        /// up with 33 items.
        /// </summary>
        private const int MAXPFICHNCOUNT = 32;
       /// <summary>
       /// Source of every value RefreshParam copies; while it is null, a refresh does nothing and
       /// all properties keep their defaults.
       /// </summary>
       public Chn.ChannelInfo m_ChannelInfo;// 通道参数
       /// <summary>
       /// Used only to fill Detail; while it is null, Detail keeps its previous value.
       /// </summary>
       public Chn.HardChannel m_HardChannel;// 通道参数
        public WpfNI(Chn.ChannelInfo info, Chn.HardChannel channel)
        {
            // The lists depend on nothing passed in, so they are built before the two references
            // are stored.
            InitPFI();
            this.m_ChannelInfo = info;
            this.m_HardChannel = channel;
        }


        #region  下拉列表
        /// <summary>
        /// 同步触发PFI列表
        /// </summary>
        public List<string> ShowPFIIDList { get; set; }
        /// <summary>
        /// 耦合方式列表
        /// </summary>
        public List<string> ShowCouplingList { get; set; }
        /// <summary>
        /// 输入阻抗列表
        /// </summary>
        public List<int> ShowInputImpedanceList { get; set; }
        /// <summary>
        /// 垂直范围列表
        /// </summary>
        public List<double>ShowVerticalRangeList { get; set; }
        /// <summary>
        /// 测量类型列表
        /// </summary>
        public List<string> ShowMeasureTypeList { get; set; }
        /// <summary>
        /// 传感器类型列表
        /// </summary>
        public List<string> ShowSensorTypeList { get; set; }
        /// <summary>
        /// 触发沿列表
        /// </summary>
        public List<string> ShowTriggerSlopeList { get; set; }

        /// <summary>
        /// 初始化下拉列表
        /// </summary>
        private void InitPFI()
        {
            // Index 0 is a localized entry, and indexes 1 to 32 are the generated names, which
            // lines up with BindPFIIndex being the stored PFI id plus one.
            ShowPFIIDList = new List<string>();
            ShowPFIIDList.Add( ObdeVio.MultiLanguage.GetText(52563));
            for (int i = 1; i <= MAXPFICHNCOUNT;i++ )
            {
               // Names run in groups of four: i=1 gives "0-0", i=4 gives "0-3", i=5 gives "1-0"
               // and i=32 gives "7-3".
               ShowPFIIDList.Add(string.Format("{0}-{1}",((i-1)/4).ToString(),((i-1)%4).ToString()));
            }
            // Order AC, DC, GROUND matches the 0/1/2 codes documented on VerticalCoupling.
            ShowCouplingList = new List<string>() {"AC","DC","GROUND"};
             ShowInputImpedanceList= new List<int>() { 1000000, 50};
            string str = ObdeVio.MultiLanguage.GetText(52601);
            // The range values come from a comma-separated localized string rather than a fixed
            // table.
            string[] arrStr = str.Split(new char[] { ',' });
            ShowVerticalRangeList = new List<double>();//垂直范围列表
            foreach (string s in arrStr)
            {
                // Skips empty pieces, such as the one a trailing comma produces, so "1,2," yields
                // two entries.
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                // Each piece must be a whole number; a piece like "0.5" makes int.Parse throw, and
                // the exception escapes the constructor.
                ShowVerticalRangeList.Add(int.Parse(s));
            }
            // Reuses the same two texts as the last two measure-type entries.
            this.ShowSensorTypeList = new List<string> { ObdeVio.MultiLanguage.GetText(52572), ObdeVio.MultiLanguage.GetText(52573)};
            this.ShowMeasureTypeList = new List<string> { ObdeVio.MultiLanguage.GetText(52568), ObdeVio.MultiLanguage.GetText(52569), ObdeVio.MultiLanguage.GetText(52570), ObdeVio.MultiLanguage.GetText(52571), ObdeVio.MultiLanguage.GetText(52572), ObdeVio.MultiLanguage.GetText(52573) };
            // Two entries to match the two TriggerSlope codes, 0 and 1.
            this.ShowTriggerSlopeList=new List<string>{ObdeVio.MultiLanguage.GetText(52590), ObdeVio.MultiLanguage.GetText(52589)};
        }
        #endregion
        #region 属性

        /// <summary>
        /// Backing fields start at their type defaults until RefreshParam runs, for example 0 for
        /// numbers and Visible for the visibility field.
        /// </summary>
        private string _Name;
        /// <summary>
        /// 通道物理名称
        /// </summary>
        public string ChnName
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    // The notification goes out after the field is stored, so a handler reading
                    // ChnName sees the new value.
                    OnPropertyChanged("ChnName");
                }
            }
        }	
	 	
		/// <summary>
		/// Detail is not stored in ChannelInfo; it only ever comes from HardChannel.GetDetail.
		/// </summary>
		private string _Detail;
        /// <summary>
        /// 通道详细信息
        /// </summary>
        public string Detail
		{
            get { return _Detail; }
		    set
		    {
                if (_Detail != value)
		        {
                    _Detail = value;
                    OnPropertyChanged("Detail");
		        }
		    }
		}

        /// <summary>
        /// Copied straight from m_nNotOnLine.
        /// </summary>
        private int _NotOnLine;
        /// <summary>
        /// 是否是显示波形通道
        /// 0:在线通道 1：离线通道
        /// </summary>
        public int NotOnLine
        {
            get { return _NotOnLine; }
            set
            {
                if (_NotOnLine != value)
                {
                    _NotOnLine = value;
                    OnPropertyChanged("NotOnLine");
                }
            }
        }	
	 	
		private int _Enabled;
        /// <summary>
        /// 是否启用通道
		/// 0:不启用 1：启用
        /// </summary>
        public int Enabled
		{
            get { return _Enabled; }
		    set
		    {
                if (_Enabled != value)
		        {
                    _Enabled = value;
                    OnPropertyChanged("Enabled");
		        }
		    }
		}

        /// <summary>
        /// Its value is not tied to ShowVerticalRangeList by anything in this class; the list only
        /// offers the choices.
        /// </summary>
        private double _VerticalRange;
        /// <summary>
        /// 通道垂直范围
        /// </summary>
        public double VerticalRange
        {
            get { return _VerticalRange; }
            set
            {
                // Exact floating-point comparison, so any tiny difference in the copied value
                // still counts as a change and raises a notification.
                if (_VerticalRange != value)
                {
                    _VerticalRange = value;
                    OnPropertyChanged("VerticalRange");
                }
            }
        }	
	 	
		private double _SampleRateMin;
        /// <summary>
        /// 通道通道采样率
        /// </summary>
        public double SampleRateMin
		{
            get { return _SampleRateMin; }
		    set
		    {
                if (_SampleRateMin != value)
		        {
                    _SampleRateMin = value;
                    OnPropertyChanged("SampleRateMin");
		        }
		    }
		}

        private double _VerticalOffset;
        /// <summary>
        /// 通道通道垂直偏移
        /// </summary>
        public double VerticalOffset
        {
            get { return _VerticalOffset; }
            set
            {
                if (_VerticalOffset != value)
                {
                    _VerticalOffset = value;
                    OnPropertyChanged("VerticalOffset");
                }
            }
        }	
	 	
		private int _VerticalCoupling;
        /// <summary>
        /// 通道垂直耦合方式
		/// 0:AC	1:DC	2:GROUND
        /// </summary>
        public int VerticalCoupling
		{
            get { return _VerticalCoupling; }
		    set
		    {
                if (_VerticalCoupling != value)
		        {
                    _VerticalCoupling = value;
                    OnPropertyChanged("VerticalCoupling");
		        }
		    }
		}	
	 	
		private double _ProbeAttenuation;
        /// <summary>
        /// 通道探头衰减
        /// </summary>
        public double ProbeAttenuation
		{
            get { return _ProbeAttenuation; }
		    set
		    {
                if (_ProbeAttenuation != value)
		        {
                    _ProbeAttenuation = value;
                    OnPropertyChanged("ProbeAttenuation");
		        }
		    }
		}

        private int _InputImpedance;
        /// <summary>
        /// 输入阻抗值
        /// </summary>
        public int InputImpedance
        {
            get { return _InputImpedance; }
            set
            {
                if (_InputImpedance != value)
                {
                    _InputImpedance = value;
                    OnPropertyChanged("InputImpedance");
                }
            }
        }	
	 	
		private double _InputFrequencyMax;
        /// <summary>
        /// 输入最大频率
        /// </summary>
        public double InputFrequencyMax
		{
            get { return _InputFrequencyMax; }
		    set
		    {
                if (_InputFrequencyMax != value)
		        {
                    _InputFrequencyMax = value;
                    OnPropertyChanged("InputFrequencyMax");
		        }
		    }
		}	
	 	
		/// <summary>
		/// A bool, displayed through IntToSourceConverter, which needs a real bool value.
		/// </summary>
		private bool _TrigChn;
        /// <summary>
        /// 触发通道
        /// </summary>
        public bool TrigChn
		{
            get { return _TrigChn; }
		    set
		    {
                if (_TrigChn != value)
		        {
                    _TrigChn = value;
                    OnPropertyChanged("TrigChn");
		        }
		    }
		}	
	 	
		private double _TriggerLevel;
        /// <summary>
        /// 触发等级-边沿
        /// </summary>
        public double TriggerLevel
		{
            get { return _TriggerLevel; }
		    set
		    {
                if (_TriggerLevel != value)
		        {
                    _TriggerLevel = value;
                    OnPropertyChanged("TriggerLevel");
		        }
		    }
		}	
	 	
		/// <summary>
		/// The 1 code is the one IntToSlopeConverter compares against to choose positive.png.
		/// </summary>
		private int _TriggerSlope;
        /// <summary>
        /// 触发沿极性
		/// 0:Falling	1:Rising
        /// </summary>
        public int TriggerSlope
		{
            get { return _TriggerSlope; }
		    set
		    {
                if (_TriggerSlope != value)
		        {
                    _TriggerSlope = value;
                    OnPropertyChanged("TriggerSlope");
		        }
		    }
		}	
	 	
		private int _TriggerCoupling;
        /// <summary>
        /// 触发通道耦合方式
		/// 0:AC	1:DC	2:GROUND
		/// 3:LFREJECT		4:HFREJECT 
        /// </summary>
        public int TriggerCoupling
		{
            get { return _TriggerCoupling; }
		    set
		    {
                if (_TriggerCoupling != value)
		        {
                    _TriggerCoupling = value;
                    OnPropertyChanged("TriggerCoupling");
		        }
		    }
		}	
	 	
		private int _TrigWinMode;
        /// <summary>
        /// 触发通道输入模式
		/// 0:NRSE	1:RES	2:DIFF	3:PSEUDODIFF
        /// </summary>
        public int TrigWinMode
		{
            get { return _TrigWinMode; }
		    set
		    {
                if (_TrigWinMode != value)
		        {
                    _TrigWinMode = value;
                    OnPropertyChanged("TrigWinMode");
		        }
		    }
		}	
	 	
		/// <summary>
		/// Copied from m_dLowLevel.
		/// </summary>
		private double _LowLevel;
        public double LowLevel
		{
            get { return _LowLevel; }
		    set
		    {
                if (_LowLevel != value)
		        {
                    _LowLevel = value;
                    OnPropertyChanged("LowLevel");
		        }
		    }
		}	
	 	
		/// <summary>
		/// Copied from m_dHighLevel.
		/// </summary>
		private double _HighLevel;
        public double HighLevel
		{
            get { return _HighLevel; }
		    set
		    {
                if (_HighLevel != value)
		        {
                    _HighLevel = value;
                    OnPropertyChanged("HighLevel");
		        }
		    }
		}	
	 	
		private double _TriggerHoldoff;
        /// <summary>
        /// 触发后续延迟
        /// </summary>
        public double TriggerHoldoff
		{
            get { return _TriggerHoldoff; }
		    set
		    {
                if (_TriggerHoldoff != value)
		        {
                    _TriggerHoldoff = value;
                    OnPropertyChanged("TriggerHoldoff");
		        }
		    }
		}

        /// <summary>
        /// Holds an index into ShowPFIIDList rather than the raw PFI id; stored id 0 becomes index
        /// 1 ("0-0"), and stored id -1 becomes index 0, the localized entry.
        /// </summary>
        private int _BindPFIIndex;
        /// <summary>
        /// 同步触发PFI
        /// </summary>
        public int BindPFIIndex
        {
            get { return _BindPFIIndex; }
            set
            {
                if (_BindPFIIndex != value)
                {
                    _BindPFIIndex = value;
                    OnPropertyChanged("BindPFIIndex");
                }
            }
        }

        /// <summary>
        /// Holds an index into ShowMeasureTypeList, which is the stored m_nMeasureType minus 151.
        /// </summary>
        private int _MeasureType;
        /// <summary>
        /// 测量类型
        /// </summary>
        public int MeasureType
        {
            get { return _MeasureType; }
            set
            {
                if (_MeasureType != value)
                {
                    _MeasureType = value;
                    // Visibility is updated before MeasureType's own notification, so listeners
                    // see SensorTypeVisibility change first; index 1 (stored value 152) shows the
                    // sensor selector, and any other index collapses it.
                    SensorTypeVisibility = (_MeasureType == 1)
                        ? Visibility.Visible : Visibility.Collapsed;
                    OnPropertyChanged("MeasureType");
                }
            }
        }

        private int _SensorType;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public int SensorType
        {
            get { return _SensorType; }
            set
            {
                if (_SensorType != value)
                {
                    _SensorType = value;
                    OnPropertyChanged("SensorType");
                }
            }
        }

        /// <summary>
        /// Visibility's default is Visible, so this starts as Visible until a MeasureType change or
        /// a refresh sets it.
        /// </summary>
        private Visibility _SensorTypeVisibility;
        /// <summary>
        /// 传感器类型控件可见性
        /// </summary>
        public Visibility SensorTypeVisibility
        {
            get { return _SensorTypeVisibility; }
            set
            {
                if (_SensorTypeVisibility != value)
                {
                    _SensorTypeVisibility = value;
                    OnPropertyChanged("SensorTypeVisibility");
                }
            }
        }

        /// <summary>
        /// Starts true, and RefreshParam never changes it; only a caller setting the property does.
        /// </summary>
        private bool _IsCanModifyParam = true;
        /// <summary>
        /// 是否可修改参数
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

        #endregion

        #region API

        /// <summary>
        /// 创建一个WPFni
        /// </summary>
        public static WpfNI CreateWPFNI(Chn.ChannelInfo info,Chn.HardChannel channel)
        {
           // The constructor alone leaves every setting property at its default; the refresh here
           // fills them from info.
           WpfNI wpfni = new WpfNI(info, channel);
            wpfni.RefreshParam();
            return wpfni;
        }

        /// <summary>
        /// 刷新参数
        /// </summary>
        public void RefreshParam()
        {
            // Without ChannelInfo the method returns before anything is set, including Detail.
            if (m_ChannelInfo == null)
            {
                return;
            }
            // Each assignment goes through its setter, so only properties whose values differ
            // raise PropertyChanged.
            ChnName = m_ChannelInfo.m_strChnName;
            NotOnLine = m_ChannelInfo.m_nNotOnLine;
            Enabled = m_ChannelInfo.m_nEnabled;
            VerticalRange = m_ChannelInfo.m_dVerticalRange;
            SampleRateMin = m_ChannelInfo.m_dSampleRateMin;
            VerticalOffset = m_ChannelInfo.m_dVerticalOffset;
            VerticalCoupling = m_ChannelInfo.m_VerticalCoupling;
            ProbeAttenuation = m_ChannelInfo.m_dProbeAttenuation;
            InputImpedance = m_ChannelInfo.m_nInputImpedance;
            InputFrequencyMax = m_ChannelInfo.m_dInputFrequencyMax;
            TrigChn = m_ChannelInfo.m_bTrigChn;
            TriggerLevel = m_ChannelInfo.m_dTriggerLevel;
            TriggerSlope = m_ChannelInfo.m_nTriggerSlope; 
            TriggerCoupling = m_ChannelInfo.m_nTriggerCoupling;
            TrigWinMode = m_ChannelInfo.m_nTrigWinMode;
            LowLevel = m_ChannelInfo.m_dLowLevel;
            HighLevel = m_ChannelInfo.m_dHighLevel;
            TriggerHoldoff = m_ChannelInfo.m_dTriggerHoldoff;
            // The +1 skips the localized first entry of ShowPFIIDList; for example, stored id 3
            // selects index 4, "0-3".
            BindPFIIndex = m_ChannelInfo.m_nPFIID + 1;
            // For example, a stored value of 151 selects list index 0 and 156 selects index 5, the
            // last of the six entries.
            MeasureType = m_ChannelInfo.m_nMeasureType-151;//显示值我们必须重新加工，页面显示值最小值为0
            SensorType = m_ChannelInfo.m_nSensorType;
            // Needed because the MeasureType setter skips its visibility update when the value is
            // unchanged. For example, if MeasureType stays 0, this line is what collapses the
            // sensor selector from its default Visible state; when the setter already set it, this
            // assignment raises nothing.
            SensorTypeVisibility = (MeasureType == 1)
                ? Visibility.Visible : Visibility.Collapsed;
            // With no hardware channel, Detail keeps whatever value it held before.
            if (m_HardChannel != null)
            {
                Detail = m_HardChannel.GetDetail();
            }  
        }

        #endregion
      
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check covers the case where nothing has subscribed yet, such as during
        /// construction or before binding.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// 用TriggerSlope的值转触发边缘图
    /// </summary>
    public class IntToSlopeConverter : IValueConverter
    {
        /// <summary>
        /// The slope code that selects positive.png; every other value selects nagative.png.
        /// </summary>
        private int val = 1;

        /// <summary>
        /// 绑定
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This instance is replaced below before it is returned.
            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
            Uri strUri;
            // Equals on a boxed int is type-sensitive, so only a boxed int 1 matches; a long or
            // double 1 falls to the else branch.
            if (value.Equals(val))
            {
                // A pack-style relative URI that resolves the image from the NISetup assembly's
                // resources.
                strUri = new Uri(@"/NISetup;Component/Source/Images/positive.png", System.UriKind.RelativeOrAbsolute);
            }
            else
            {
                strUri = new Uri(@"/NISetup;Component/Source/Images/nagative.png", System.UriKind.RelativeOrAbsolute);
            }

            bitmap = new System.Windows.Media.Imaging.BitmapImage(strUri);
            return bitmap;
        }

        /// <summary>
        /// 反向绑定
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands back the binding's ConverterParameter as the new source value, ignoring the
            // image it is given.
            return parameter;
        }
    }

    /// <summary>
    /// 用触发通道的值转是否触发图
    /// </summary>
    public class IntToSourceConverter : IValueConverter
    {
        /// <summary>
        /// 绑定
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
            Uri strUri;
            // The cast requires a bool value; the TrigChn property supplies one, and any other
            // type throws InvalidCastException.
            if (((bool)value == true))
            {
                // True shows used.png, and false shows unused.png.
                strUri = new Uri(@"/NISetup;Component/Source/Images/used.png", System.UriKind.RelativeOrAbsolute);
            }
            else
            {
                strUri = new Uri(@"/NISetup;Component/Source/Images/unused.png", System.UriKind.RelativeOrAbsolute);
            }

            bitmap = new System.Windows.Media.Imaging.BitmapImage(strUri);
            return bitmap;
        }
        /// <summary>
        /// 触发源反向绑定
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in IntToSlopeConverter, the ConverterParameter is returned instead of anything
            // derived from the image.
            return parameter;
        }
    }
}
