/*
 * Builds a bindable view model for one hardware channel. CreateWpfChannel first asks the
 * controller's online analysis time for the channel's signal and returns null if there is none.
 * Otherwise it constructs the object and calls SetParam. SetParam stores the controller, hardware
 * control, group manager and channel, sets ID to the channel name, caches the signal, and then
 * calls RefreshParam. RefreshParam fills the signal detail and measurement name from that cached
 * state. All string and float properties notify only on real changes, but EquipmentTypeID never
 * notifies.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using Channel;
using Algorithm;
using Common;

namespace ParamSetup
{
    public class WPFParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Equipment type used until something sets EquipmentTypeID.
        /// </summary>
        int equipmrntid = 3;
        string _messageSendOrder = string.Empty;

        public HardChannel m_HardChannel { get; set; }
        public Channel_Key_Value m_ChannelValueKey { get; set; }
        public Signal Signal { get; set; }
        public IHardWareCtrl m_HardWareCtrl { get; set; }

        const int MainShaft = 0;

        const int LubricationgOilPumpOne = 1;

        const int LubricationgOilPumpTwo = 2;

        public GroupChannelManage m_GroupChannelManage;
        public IMainController m_IMainController;

        string id;
        public string ID
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        string _signalDetail;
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
        /// <summary>
        /// The setter stores the value without raising PropertyChanged, so a bound view does not
        /// see the change.
        /// </summary>
        public int EquipmentTypeID
        {
            get { return equipmrntid; }
            set
            {
                if (equipmrntid != value)
                {
                    equipmrntid = value;
                }
            }
        }
        string _equipment;
        public string Equipment
        {
            get
            {
                return _equipment;
            }
            set
            {
                if (_equipment != value)
                {
                    _equipment = value;
                    OnPropertyChanged("Equipment");
                }
            }
        }
        List<string> _equipmentList;
        public List<string> EquipmentList
        {
            get { return _equipmentList; }
            set
            {
                if (_equipmentList != value)
                {
                    _equipmentList = value;
                    OnPropertyChanged("EquipmentList");
                }
            }
        }

        public AnalysisTime m_AnalysisTime;

        string _meterage;
        public string Meterage
        {
            get
            {
                return _meterage;
            }
            set
            {
                if (_meterage != value)
                {
                    _meterage = value;
                    OnPropertyChanged("Meterage");
                }
            }
        }

        string _unitname;
        public string UnitName
        {
            get { return _unitname; }
            set
            {
                if (_unitname != value)
                {
                    _unitname = value;
                    OnPropertyChanged("UnitName");
                }
            }
        }


        float _staticdistance;
        public float StaticDistance
        {
            get { return _staticdistance; }
            set
            {
                if (_staticdistance != value)
                {
                    _staticdistance = value;
                    OnPropertyChanged("StaticDistance");
                }
            }
        }

        public string MessageSendOrder
        {
            get { return _messageSendOrder; }
            set
            {
                if (_messageSendOrder != value)
                {
                    _messageSendOrder = value;
                    OnPropertyChanged("MessageSendOrder");
                }
            }
        } 

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public static WPFParam CreateWpfChannel(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard)
        {
            // The controller must return an AnalysisTime; any other type makes this null, and the
            // next line throws.
            AnalysisTime g_AnalysisTime = _IMainController.GetOnlineAnalysisTime() as AnalysisTime;
            Signal signal = g_AnalysisTime.GetSignalBaseHardChannel(hard);
            // A channel without a signal yields no view model, so callers must handle null.
            if (signal == null)
            {
                return null;
            }
            WPFParam wfc = new WPFParam();
            wfc.SetParam(_IMainController, _IHardWareCtrl, hard);
            return wfc;
        }

        /// <summary>
        /// Assignment order matters, because RefreshParam at the end reads m_AnalysisTime,
        /// m_HardChannel and Signal set here.
        /// </summary>
        public void SetParam(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl, HardChannel hard)
        {
            m_IMainController = _IMainController;
            this.m_HardWareCtrl = _IHardWareCtrl;
            m_GroupChannelManage = _IMainController.GetOnLineGroupChannelManage();
            m_HardChannel = hard;
            m_ChannelValueKey = new Channel_Key_Value(hard);
            ID = hard.GetChannelName();
            m_AnalysisTime = _IMainController.GetOnlineAnalysisTime() as AnalysisTime;
            Signal signal = m_AnalysisTime.GetSignalBaseHardChannel(hard);
            // A failed lookup keeps any earlier Signal instead of clearing it.
            if (signal != null)
            {
                Signal = signal;
            }
            RefreshParam();
        }

        public void RefreshParam()
        {
            // If no signal is cached, it is looked up again and stored. This lets a later refresh
            // pick up a signal that appeared after setup.
            Signal signal = Signal;
            if (signal == null)
            {
                signal = m_AnalysisTime.GetSignalBaseHardChannel(m_HardChannel);
                Signal = signal;
            }
            // A signal is required here; if the lookup still found none, this call throws.
            SignalDetail = Signal.GetSignalDetail();

            // Converts the channel's measurement type code into a display name from the
            // configuration query.
            Meterage = IniCfgQuery.GetMeasureMeterageName(m_HardChannel.m_nMeterageType);

        }
    }
}
