#region using

using Algorithm;
using Channel;
using Common;
using ObdeVio;
using System;
using System.ComponentModel;
using System.Windows.Controls;
#endregion

namespace ViewControl
{
    /// <summary>
    /// View model of one hardware channel: it holds the channel, its signal, display texts, an edit
    /// flag and the alarm-response flag, with change events for binding. CreateWPFChannel builds it
    /// and calls RefreshParam, which caches the channel's PWM parameters. ModifyOutTrigParam writes
    /// the edited flag back into those cached parameters.
    /// </summary>
    public class WPFParam : INotifyPropertyChanged
    {
        public IMainController m_MainController;

        /// <summary>
        /// The channel whose measure info the alarm window reads and rewrites.
        /// </summary>
        public HardChannel m_HardChannel { get; set; }

        /// <summary>
        /// 声道ID
        /// </summary>
        public String ID { get; set; }

        /// <summary>
        /// 通道控件对应的信号
        /// </summary>
        public Signal m_Signal { get; set; }

       

        /// <summary>
        /// 通道名称
        /// </summary>
        private string _channelName;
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


        private string _signalDetail;
        /// <summary>
        /// 信号详细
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
                    OnPropertyChanged("SignalDetail");
                }
            }
        }

        private bool _IsCanModifyParam = true;
        public bool IsCanModifyParam
        {
            get
            {
                return _IsCanModifyParam;
            }
            set
            {
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;
                    OnPropertyChanged("IsCanModifyParam");
                }
            }
        }

       


        private int _channelID;
        /// <summary>
        /// 声道ID
        /// </summary>
        public int ChannelID
        {
            get { return _channelID; }
            set
            {
                if (_channelID != value)
                {
                    _channelID = value;
                    OnPropertyChanged("ChannelID");
                }
            }
        }

        private bool _alarmRespone;
        /// <summary>
        /// 告警响应
        /// </summary>
        public bool AlarmRespone
        {
            get
            {
                return _alarmRespone;
            }
            set
            {
                if (_alarmRespone != value)
                {
                    _alarmRespone = value;
                    OnPropertyChanged("AlarmRespone");

                }
            }

        }


        /// <summary>
        /// Cached by RefreshParam from the channel's measure info; ModifyOutTrigParam writes into
        /// it.
        /// </summary>
        public PWMChnParam m_PWMChnParam;



        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public static WPFParam CreateWPFChannel(IMainController iMainController, HardChannel hard, Signal signal)
        {

            // Parameters can be edited only when the controller allows it and the channel is not
            // locked.
            bool IsCanModifyParam = iMainController.IsCSCanModifyParam() && !iMainController.IsChannelLock();

            // The id is the 1-based machine number and the 1-based channel number, with the
            // channel padded to two digits. For example, machine 0 and channel 4 give "1-05", and
            // channel 11 gives "1-12".
            WPFParam wpfchannel = new WPFParam
            {
                m_MainController = iMainController,
                m_HardChannel = hard,
                ID = (String.Format((hard.m_nMacChnID + 1 >9 ? "{0}-{1}" : "{0}-0{1}"), hard.m_nMachineID + 1, hard.m_nMacChnID + 1)),
                 IsCanModifyParam =  IsCanModifyParam,
                ChannelID = hard.m_nChannelID,
                ChannelName = hard.GetChannelName(),
                SignalDetail = hard.GetDetail(),
                m_Signal = signal,
                
            };

            // Called after construction so that m_PWMChnParam is set before any ModifyOutTrigParam
            // call.
            wpfchannel.RefreshParam();
            return wpfchannel;

        }

        public void RefreshParam()
        {
          
            // Reloads the display texts from the channel; each setter raises an event only if its
            // text changed.
            SignalDetail = m_HardChannel.GetDetail();

            ChannelName = m_HardChannel.GetChannelName();
            m_PWMChnParam = m_HardChannel.m_MeasureInfo as PWMChnParam;


           
        }


      


        public void ModifyOutTrigParam(ParamType type, bool IsIOSignal = false)
        {

            // Only the alarm-response case writes anything; every other type is ignored.
            switch (type)
            {
                  case ParamType.IsAlarmResponse:
                      {
                          m_PWMChnParam.m_bAlarmRespone = AlarmRespone;
                      }

                      break;
                
                  default:
                      break;
            }



        }


        /// <summary>
        /// Shallow copy: the clone shares the hardware channel, signal, cached parameters and
        /// current event handlers with the original.
        /// </summary>
        public WPFParam Clone()
        {
            WPFParam snapParam = this.MemberwiseClone() as WPFParam;

            return snapParam;

        }

        public  bool GetAlarmStatus()
        {
            object obj;
            // Asks the signal for its IO alarm status by parameter name. The cast below throws if
            // the returned object is not a bool.
            m_Signal.GetParamValue(
                "GetIOAlarmStatus",
                null,
                out obj);
            bool state = (bool)obj;
            return state;
        }
      
       

    }

}
