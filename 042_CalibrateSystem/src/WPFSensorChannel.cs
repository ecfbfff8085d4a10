/*
 * Bindable wrapper around one analog hardware channel. It exposes the channel name, full-scale
 * range, input mode and upper frequency, together with the choice lists for each. CreateWpfChannel
 * rejects non-analog channels and channels with no signal in the online analysis; it then calls
 * SetParam, which stores the controller, hardware control and channel, looks up the online
 * analysis and calls RefreshParam. RefreshParam copies the current values and option lists into
 * the properties, and each setter raises PropertyChanged only on change. SetParam must run before
 * RefreshParam.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Channel;
using Common;
using Algorithm;

namespace CalibrateSystem
{
    public class WPFSensorChannel : INotifyPropertyChanged
    {
        public GroupChannelManage m_GroupChannelManage;
        //主框
        public IMainController m_IMainController;
        //相应的分析的数据
        public AnalysisTime m_AnalysisTime;

        public IHardWareCtrl m_HardWareCtrl { get; set; }

        public HardChannel m_HardChannel { get; set; }

        public Signal Signal { get; set; }

        public Channel_Key ChannelKey { get; set; }

        public string _channelName;
        public string ChannelName
        {
            get
            {
                return _channelName;
            }

            set
            {
                // Reassigning the same text raises no event. The list properties compare by
                // reference, so a new list with the same contents still notifies.
                if (_channelName != value)
                {
                    _channelName = value;
                    OnPropertyChanged("ChannelName");
                }
            }
        }

        public List<string> _fullRandList;

        private string _fullRand;


        public string FullRand
        {
            get
            {
                return _fullRand;
            }

            set
            {
                // Compares through the FullRand getter, which returns _fullRand, so the result is
                // the same as comparing the field.
                if (FullRand != value)
                {
                    _fullRand = value;

                    OnPropertyChanged("FullRand");
                }
            }
        }

        public List<string> FullRandList
        {
            get
            {
                return _fullRandList;
            }

            set
            {
                if (_fullRandList != value)
                {
                    _fullRandList = value;

                    OnPropertyChanged("FullRandList");
                }
            }
        }

        private string _inputMode;


        public string InputMode
        {
            get
            {
                return _inputMode;
            }

            set
            {
                if (_inputMode != value)
                {
                    _inputMode = value;

                    OnPropertyChanged("InputMode");
                }
            }
        }

        private List<string> _InputModeList;


        public List<string> InputModeList
        {
            get
            {
                return _InputModeList;
            }

            set
            {
                if (_InputModeList != value)
                {
                    _InputModeList = value;

                    OnPropertyChanged("InputModeList");
                }
            }
        }


        public string _upFreq;

        public string UpFreq
        {
            get
            {
                return _upFreq;
            }

            set
            {
                if (_upFreq != value)
                {
                    _upFreq = value;

                    OnPropertyChanged("UpFreq");
                }
            }
        }

        public List<string> _upFreqList;

        public List<string> UpFreqList
        {
            get
            {
                return _upFreqList;
            }

            set
            {
                if (_upFreqList != value)
                {
                    _upFreqList = value;

                    OnPropertyChanged("UpFreqList");
                }
            }
        }

        public void RefreshParam()
        {
            // The lookup is repeated only while Signal is still null; a signal found earlier is
            // kept.
            if (Signal == null)
            {
                Signal = m_AnalysisTime.GetSignalBaseHardChannel(m_HardChannel);
            }

            // Signal must be non-null here, because its name is read directly.
            ChannelName = Signal.GetName();

            // The full-scale option list is assigned before its current value, so a bound selector
            // already has its items when the value arrives.
            FullRandList = m_HardWareCtrl.GetParamSelectValue(m_HardChannel, Channel.ParamShowDefine.SHOW_CHANNEL_FULLVALUE);
            FullRand = m_HardWareCtrl.GetParamValue(m_HardChannel, Channel.ParamShowDefine.SHOW_CHANNEL_FULLVALUE);

            // The input mode and upper frequency values come from the channel's own fields via
            // ToString, while their lists come from the hardware control. A selector can only
            // match a value whose text appears in its list.
            InputMode = m_HardChannel.m_cSignalInputMode.ToString();
            InputModeList = m_HardWareCtrl.GetParamSelectValue(m_HardChannel, Channel.ParamShowDefine.SHOW_CHANNEL_INPUTMODE);

            UpFreqList = m_HardWareCtrl.GetParamSelectValue(m_HardChannel, Channel.ParamShowDefine.SHOW_CHANNEL_UPFREQ);
            UpFreq = m_HardChannel.m_AmplifierInfo.m_cUpFrequency.ToString();
        }

        public void SetParam(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard)
        {
            m_IMainController = _IMainController;
            m_HardWareCtrl = _IHardWareCtrl;

            m_GroupChannelManage = _IMainController.GetOnLineGroupChannelManage();

            ChannelKey = new Channel_Key(hard);


            m_HardChannel = hard;

            // The as-cast yields null if the online analysis is not an AnalysisTime.
            m_AnalysisTime = _IMainController.GetOnlineAnalysisTime() as AnalysisTime;

            Signal tempSignal = m_AnalysisTime.GetSignalBaseHardChannel(hard);
            // A null lookup leaves Signal unchanged; RefreshParam then tries the lookup again.
            if (tempSignal != null)
            {
                Signal = tempSignal;
            }            

            RefreshParam();
        }

        public static WPFSensorChannel CreateWpfChannel(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard)
        {
            // Only analog channels get a wrapper. Other channels return null, so callers must
            // check the result.
            if (!hard.IsAnalogChn())
            {
                return null;
            }

            AnalysisTime m_AnalysisTime = _IMainController.GetOnlineAnalysisTime() as AnalysisTime;

            Signal tempSignal = m_AnalysisTime.GetSignalBaseHardChannel(hard);
            // Checking for a signal before constructing the wrapper means the RefreshParam call
            // inside SetParam finds one.
            if (tempSignal == null)
            {
                return null;
            }

            WPFSensorChannel wpfHardChannel = new WPFSensorChannel();
            wpfHardChannel.SetParam(_IMainController, _IHardWareCtrl, hard);

            return wpfHardChannel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            // With no handler attached, nothing happens.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// 试验时通道对应的额外的数据
    /// </summary>
    public class WPFExtraSignal
    {
        /// <summary>
        /// Plain holder pairing a Signal with a channel name, without change notification.
        /// </summary>
        public Signal Signal { get; set; }

        public string ChannelName { get; set; }
    }
}
