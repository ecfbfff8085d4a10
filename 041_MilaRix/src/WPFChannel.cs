/*
 * Represents one analog hardware channel as a bindable row: its display ID, name, color, and the
 * amplitude and upfreq choices and current values. The constructor reads these from the signal and
 * the hardware control. Each setter raises PropertyChanged only when the value actually changes.
 * ParamSetupView listens to those notifications and sends changes back, and RefreshParam reloads
 * the parameter values from the hardware.
 */
using ObdeVio;
using Algorithm;
using Channel;
using Common;
using System.Collections.Generic;
using System.Windows.Media;

namespace MilaRix
{
    public class WPFChannel : NotifyPropertyChanged
    {
        Color _color;
        string _channelName;
        List<string> _ampList;
        string _amp;
        List<string> _upfreqList;
        string _upfreq;

        public IHardWareCtrl m_HardWareCtrl
        {
            get;
            set;
        }
        public HardChannel m_HardChannel
        {
            get;
            set;
        }
        public Signal Signal
        {
            get;
            set;
        }

        public Channel_Key ChannelKey
        {
            get;
            set;
        }

        public string ID
        {
            get;
            set;
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                // The equality guards mean that assigning an unchanged value raises no
                // notification and so causes no hardware write.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                }
            }
        }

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

        public List<string> AmpList
        {
            get { return _ampList; }
            set
            {
                // Lists are compared by reference, so a new list with the same contents still
                // raises a notification.
                if (_ampList != value)
                {
                    _ampList = value;
                    OnPropertyChanged("AmpList");
                }
            }
        }

        public string Amp
        {
            get { return _amp; }
            set
            {
                if (_amp != value)
                {
                    _amp = value;
                    OnPropertyChanged("Amp");
                }
            }
        }

        public List<string> UpfreqList
        {
            get { return _upfreqList; }
            set
            {
                if (_upfreqList != value)
                {
                    _upfreqList = value;
                    OnPropertyChanged("UpfreqList");
                }
            }
        }

        public string Upfreq
        {
            get { return _upfreq; }
            set
            {
                if (_upfreq != value)
                {
                    _upfreq = value;
                    OnPropertyChanged("Upfreq");
                }
            }
        }

        bool _IsCanModifyParam = true;

        public WPFChannel(IHardWareCtrl _HardWareCtrl, Signal signal, HardChannel hard, bool isCanModifyParam)
        {
            this.m_HardWareCtrl = _HardWareCtrl;
            this.Signal = signal;
            this.m_HardChannel = hard;
            this.ChannelKey = new Channel_Key(hard);
            this.IsCanModifyParam = isCanModifyParam;
            // Machine and channel numbers are shown one-based, and the channel number is padded to
            // two digits. Example: machine 0 and channel 8 give "1-09", while channel 9 gives
            // "1-10".
            this.ID = string.Format(hard.m_nMacChnID + 1 > 9 ? "{0}-{1}" : "{0}-0{1}", (hard.m_nMachineID + 1), (hard.m_nMacChnID + 1));
            // The signal's ARGB integer is split through System.Drawing.Color into a WPF Color
            // with the same components.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(signal.GetColor());
            this.Color = Color.FromArgb(color.A, color.R, color.G, color.B);
            this.ChannelName = signal.GetName();
            // Parameter 231 supplies the amplitude choices and value, and parameter 10 supplies
            // the upfreq choices and value.
            this.AmpList = GetParamSelectValue(231);
            this.UpfreqList = GetParamSelectValue(10);
            this.Amp = GetParamValue(231);
            this.Upfreq = GetParamValue(10);
        }

        /// <summary>
        /// Re-reads only Amp and Upfreq. Each setter notifies only when the hardware value differs
        /// from the current one.
        /// </summary>
        public void RefreshParam()
        {
            this.Amp = GetParamValue(231);
            this.Upfreq = GetParamValue(10);
        }

        public string GetParamValue(int parameterId)
        {
            return this.m_HardWareCtrl.GetParamValue(m_HardChannel, parameterId);
        }

        public List<string> GetParamSelectValue(int parameterId)
        {
            return this.m_HardWareCtrl.GetParamSelectValue(m_HardChannel, parameterId);
        }

        public void ModifyParameter(int parameterId, string parameterValue)
        {
            // Writes a single channel, using the same two true flags as the list form in
            // EditChannelParam.
            this.m_HardWareCtrl.ModifyParam(this.m_HardChannel, parameterId, parameterValue, true, true);
        }
        /// <summary>
        /// Starts as true and is overwritten by the constructor with the permission computed in
        /// InitChannel.
        /// </summary>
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
    }
}
