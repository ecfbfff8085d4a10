/*
 * Bindable view of one analog hardware channel: its name, measure type, metering, unit, range,
 * sample rate and sensitivity factor. CreateWpfChannel accepts only analog channels on the given
 * machine that have a signal in the online AnalysisTime, then calls SetParam. SetParam stores the
 * controllers, builds the channel key, resolves the signal and ends by calling RefreshParam.
 * RefreshParam copies values from the HardChannel, the hardware controller and the signal into
 * properties that raise PropertyChanged on change. It therefore needs m_HardWareCtrl,
 * m_HardChannel and either Signal or m_AnalysisTime to be set before it runs.
 */
using System.ComponentModel;
using Display;
using Algorithm;
using Common;
using Channel;

namespace ParamCommonControl
{
    /// <summary>
    /// 自变量绑定实体类
    /// </summary>
    public class WPFCustomChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// 下面两个变量属于降低依赖
        /// 硬件控制对象
        /// </summary>
        public IHardWareCtrl m_HardWareCtrl { get; set; }

        public IMainController m_IMainController;
        /// <summary>
        /// 对应的硬件通道
        /// </summary>
        public HardChannel m_HardChannel { get; set; }
        /// <summary>
        /// 分析对象
        /// </summary>
        public AnalysisTime m_AnalysisTime;
        /// <summary>
        /// 对应的信号
        /// </summary>
        public Signal Signal { get; set; }
        /// <summary>
        /// 改变频的界面ID
        /// </summary>
        public string ID { get; set; }
        double transFactor;
        /// <summary>
        /// 传感器灵敏度系数
        /// </summary>
        public double TransFactor
        {
            get
            {
                return transFactor;
            }
            set
            {
                if (transFactor != value)
                {
                    transFactor = value;
                    OnPropertyChanged("TransFactor");
                }
            }
        }
        /// <summary>
        /// 对应通道的key，为了实现降低依赖
        /// </summary>
        public Channel_Key ChannelKey { get; set; }
        public string _channelName = null;
        /// <summary>
        /// 通道名称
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

        private string _FactUnit;
        /// <summary>
        /// 通道单位
        /// </summary>
        public string FactUnit
        {
            get
            {
                return _FactUnit;
            }
            set
            {
                if (_FactUnit != value)
                {
                    _FactUnit = value;
                    OnPropertyChanged("FactUnit");
                }
            }
        }

        private string _randUnit = null;
        /// <summary>
        /// 量程
        /// </summary>
        public string RandUnit
        {
            get { return _randUnit; }
            set
            {
                if (_randUnit != value)
                {
                    _randUnit = value;
                    OnPropertyChanged("RandUnit");
                }
            }
        }

        /// <summary>
        /// Composed from the backing fields on each read. Example: FullRand "10" and RandUnit "V"
        /// give "10V", and null parts format as empty. The FullRand and RandUnit setters raise only
        /// their own names.
        /// </summary>
        public string ShowRand
        {
            get
            {
                return string.Format("{0}{1}", this._fullRand, this._randUnit);
            }
        }
        private string _fullRand;
        /// <summary>
        /// 量程值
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
                }
            }
        }

        /// <summary>
        /// 计量方式
        /// </summary>
        private string _meterage = null;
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

        /// <summary>
        /// 测量类型
        /// </summary>
        private string _measureType = null;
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

        private string _SampleFreq;
        /// <summary>
        /// 采样率
        /// </summary>
        public string SampleFreq
        {
            get { return _SampleFreq; }
            set
            {
                if (_SampleFreq != value)
                {
                    _SampleFreq = value;
                    OnPropertyChanged("SampleFreq");
                }
            }
        }

        private string _TransFactorUnit = "";
        public string TransFactorUnit
        {
            get
            {
                return _TransFactorUnit;
            }
            set
            {
                if (_TransFactorUnit != value)
                {
                    _TransFactorUnit = value;
                    OnPropertyChanged("TransFactorUnit");
                }
            }
        }
        #region 方法
        /// <summary>
        /// Can be called again to re-read every displayed value from the current hardware channel
        /// and signal. Each setter notifies only when its value changed.
        /// </summary>
        public void RefreshParam()
        {
            Algorithm.Signal signal = this.Signal;
            if (signal == null)
            {
                // With no Signal yet, the signal is looked up from m_AnalysisTime, which SetParam
                // assigns. If the lookup finds nothing, the GetName call below throws.
                signal = this.m_AnalysisTime.GetSignalBaseHardChannel(m_HardChannel);
                this.Signal = signal;
            }
            ChannelName = signal.GetName();
            this.MeasureType = Channel.IniCfgQuery.GetMeasureTypeName(m_HardChannel.MeasureType);
            this.Meterage = Channel.IniCfgQuery.GetMeasureMeterageName(m_HardChannel.m_nMeterageType);
            this.FactUnit = m_HardChannel.GetFactUnit();

            // Range and sample rate are read from the hardware controller by CHANNEL_PARAM key and
            // stored as the strings it returns.
            this.FullRand = this.m_HardWareCtrl.GetParamValue(m_HardChannel, (int)CHANNEL_PARAM.PARAM_RANDPOS);

            // The range unit is the channel's electrical unit when the channel reports
            // IsUnitShowElc; otherwise it is the signal's own unit.
            if (m_HardChannel.IsUnitShowElc())
            {
                this.RandUnit = m_HardChannel.GetElecUnit(true);
            }
            else
            {
                this.RandUnit = signal.GetUnit();
            }
            this.SampleFreq = m_HardWareCtrl.GetParamValue(m_HardChannel, (int)CHANNEL_PARAM.PARAM_SAMPLEFREQ);
            this.TransFactor = m_HardChannel.m_fltTransFactor;
            this.TransFactorUnit = m_HardChannel.GetElecUnit(false);
        }
        /// <summary>
        /// 根据硬件通道刷新自变量
        /// </summary>
        /// <param name="hardChannel"></param>
        public void SetParam(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard)
        {
            // Controllers and the hardware channel are stored before anything else, because
            // RefreshParam at the end reads all of them. ID takes the hardware channel's name.
            this.m_IMainController = _IMainController;
            this.m_HardWareCtrl = _IHardWareCtrl;
          

            this.ChannelKey = new Channel.Channel_Key(hard);
            this.m_HardChannel = hard;
            this.ID = hard.GetChannelName();
            // The online analysis must be an AnalysisTime. Otherwise the cast yields null and the
            // next line throws.
            AnalysisTime AnalysisTime = _IMainController.GetOnlineAnalysisTime() as AnalysisTime;
            this.m_AnalysisTime = AnalysisTime;
            Signal signal = AnalysisTime.GetSignalBaseHardChannel(hard);
            // A missing signal does not overwrite one already attached; RefreshParam then looks it
            // up again if Signal is still null.
            if (signal != null)
            {
                this.Signal = signal;
            }
            Channel.GroupChannelManage GroupChannelManage = _IMainController.GetOnLineGroupChannelManage();
            if (GroupChannelManage != null)
            {
                GroupChannelManage.GetChannelGroup(hard);
            }
            this.RefreshParam();
        }

        /// <summary>
        /// 创建WpfChannel对象
        /// </summary>
        /// <returns></returns>
        public static WPFCustomChannel CreateWpfChannel(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard, int machinId)
        {
            // Returns null for non-analog channels, channels on another machine, or channels
            // without a signal in the online analysis. The signal check here means SetParam's own
            // lookup finds one.
            if (hard.IsAnalogChn() && hard.m_nMachineID == machinId)
            {
                AnalysisTime AnalysisTime = _IMainController.GetOnlineAnalysisTime() as AnalysisTime;
                Signal signal = AnalysisTime.GetSignalBaseHardChannel(hard);
                if (signal == null)
                {
                    return null;
                }
                else
                {
                    WPFCustomChannel CustomChannel = new WPFCustomChannel();
                    CustomChannel.SetParam(_IMainController, _IHardWareCtrl, hard);
                    return CustomChannel;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="name"></param>
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }
        #endregion
    }
}
