/*
 * Wraps one hardware channel as a bindable object for a WPF view. CreateWPFChannel builds it, and
 * RefreshParam copies the channel's name and detail into properties that raise change
 * notifications. ModifyOutTrigParam pushes an edited property back into the channel's PWM
 * parameter object. RefreshParam must run before ModifyOutTrigParam, because it is what fills
 * m_PWMChnParam.
 */
using System.ComponentModel;
using Channel;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// 刻度仪通道的绑定对象：持有硬件通道、名称、描述与告警响应
    /// </summary>
    public class WPFParam : INotifyPropertyChanged
    {
        public IMainController m_MainController;

        public HardChannel m_HardChannel { get; set; }

        /// <summary>
        /// Set by RefreshParam through an "as" cast, so it is null when the channel's measure info
        /// is not a PWMChnParam.
        /// </summary>
        public PWMChnParam m_PWMChnParam;

        private string _channelName;
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get { return _channelName; }
            set
            {
                // Raises the change event only on an actual change, so assigning the same name
                // again leaves bindings untouched.
                if (_channelName != value)
                {
                    _channelName = value;
                    OnPropertyChanged("ChannelName");
                }
            }
        }

        private string _signalDetail;
        /// <summary>
        /// 信号详细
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

        private bool _alarmRespone;
        /// <summary>
        /// 告警响应
        /// </summary>
        public bool AlarmRespone
        {
            get { return _alarmRespone; }
            set
            {
                if (_alarmRespone != value)
                {
                    _alarmRespone = value;
                    OnPropertyChanged("AlarmRespone");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null and notification is skipped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public static WPFParam CreateWPFChannel(IMainController iMainController, HardChannel hard)
        {
            WPFParam wpfchannel = new WPFParam
            {
                m_MainController = iMainController,
                m_HardChannel = hard,
            };
            // Fills the name, detail and PWM parameter before the caller receives the object.
            wpfchannel.RefreshParam();
            return wpfchannel;
        }

        public void RefreshParam()
        {
            SignalDetail = m_HardChannel.GetDetail();
            ChannelName = m_HardChannel.GetChannelName();
            m_PWMChnParam = m_HardChannel.m_MeasureInfo as PWMChnParam;
        }

        /// <summary>
        /// 把界面值写入通道的PWM参数
        /// </summary>
        public void ModifyOutTrigParam(ParamType type)
        {
            // Only the alarm-response type is copied; any other ParamType matches no case and
            // changes nothing.
            switch (type)
            {
                case ParamType.IsAlarmResponse:
                    m_PWMChnParam.m_bAlarmRespone = AlarmRespone;
                    break;
            }
        }

        /// <summary>
        /// 浅拷贝：与原对象共用控制器与硬件通道
        /// </summary>
        public WPFParam Clone()
        {
            // The PWM parameter reference and the PropertyChanged subscriber list are shared as
            // well, so ModifyOutTrigParam on either copy writes to the same parameter object.
            return MemberwiseClone() as WPFParam;
        }
    }
}
