/*
 * Runs a window that lists the output-data channels and lets the user change their sample rate,
 * measure type and engineering unit, sending each change straight to the hardware controller.
 * SetParam fills the window from an IMainController: it reads the output-data channel groups,
 * selects the rate that matches the first group's sample frequency, and adds one WpfOutDataChannel
 * row for each channel that has a signal in the online analysis time. While SetParam rebuilds this
 * state, the window's own change handlers are detached, so loading never sends anything to the
 * hardware. WpfRate turns a rate period into a frequency, and WpfOutDataChannel maps between
 * measure-type codes, their names and their unit lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Interop;
using FenbeVel;
using ObdeVio;
using Common;
using Channel;
using Algorithm;

namespace ParamCommonControl
{
    /// <summary>
    /// ChnSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChnSetupWindow : DHWindow
    {
        /// <summary>
        /// The four fixed rate choices bound to cmbRates; SetParam selects one of them by comparing
        /// its frequency with the group's.
        /// </summary>
        private ObservableCollection<WpfRate> m_Rates;
        /// <summary>
        /// Rows bound to m_DataGrid; each row stays subscribed to item_PropertyChanged while it is
        /// in this collection, and ClearChannels removes those subscriptions.
        /// </summary>
        private ObservableCollection<WpfOutDataChannel> m_Channels;

        IMainController m_MainController;
        /// <summary>
        /// The first output-data group, or null when there is none; rate changes are written into
        /// this group's sample parameters.
        /// </summary>
        ChannelGroup m_ChannelGroup;
        public ChnSetupWindow()
        {
            InitializeComponent();

            m_Rates = new ObservableCollection<WpfRate>();
            // As frequencies these entries give 100 ms -> 10 Hz, 200 ms -> 5 Hz, 500 ms -> 2 Hz
            // and 1 s -> 1 Hz.
            m_Rates.Add(new WpfRate(RateType.Ms, 100));
            m_Rates.Add(new WpfRate(RateType.Ms, 200));
            m_Rates.Add(new WpfRate(RateType.Ms, 500));
            m_Rates.Add(new WpfRate(RateType.S, 1));
            cmbRates.ItemsSource = m_Rates;

            m_Channels = new ObservableCollection<WpfOutDataChannel>();
            m_DataGrid.ItemsSource = m_Channels;

            this.Closed += new EventHandler(ChnSetupWindow_Closed);
        }

        /// <summary>
        /// On close, the row subscriptions and the combo handler are released, so the rows and
        /// controller no longer call back into this window.
        /// </summary>
        void ChnSetupWindow_Closed(object sender, EventArgs e)
        {
            ClearChannels();
            cmbRates.SelectionChanged -= new SelectionChangedEventHandler(cmbRates_SelectionChanged);
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="iMainController"></param>
        public void SetParam(IMainController iMainController)
        {
            // The handler is detached first so that clearing the selection here and selecting the
            // current rate below do not send a sample-parameter change to the hardware; it is
            // attached again only at the end.
            cmbRates.SelectionChanged -= new SelectionChangedEventHandler(cmbRates_SelectionChanged);
            ClearChannels();
            cmbRates.SelectedItem = null;
            m_ChannelGroup = null;

            m_MainController = iMainController;
            GroupChannelManage pGroupChannelManage = iMainController.GetOnLineGroupChannelManage();
            List<ChannelGroup> pChnGroup = pGroupChannelManage.GetAllOutDataSourceChnGroup();
            // With no group the method returns with an empty grid, no selection and the combo
            // handler still detached, so rate picks do nothing until SetParam runs again.
            if (pChnGroup.Count == 0)
            {
                return;
            }
            else
            {
                // Only the first group decides the shown rate, but the loop below lists the
                // channels of every group.
                m_ChannelGroup = pChnGroup[0];
            }

            float sampleFreq = m_ChannelGroup.GetSampleParam().GetSampleFreq();
            // The match uses exact float equality, so a stored 10 Hz selects the 100 ms entry;
            // when no entry matches, the combo is left empty.
            foreach (var item in m_Rates)
            {
                if (item.GetSampleFreq() == sampleFreq)
                {
                    cmbRates.SelectedItem = item;
                    break;
                }
            }

            AnalysisTime analysisTime = iMainController.GetOnlineAnalysisTime() as AnalysisTime;

            for (int i = 0; i < pChnGroup.Count; i++)
            {
                List<HardChannel> chns = pChnGroup[i].GetAllChannel();
                foreach (var chn in chns)
                {
                    Channel_Key key = new Channel_Key(chn);
                    var signal = analysisTime.GetSignalBaseHardChannel(chn);
                    // Hardware channels without a signal in the analysis time get no row.
                    if (signal == null)
                        continue;

                    WpfOutDataChannel wpfChn = new WpfOutDataChannel(signal, chn);
                    wpfChn.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
                    m_Channels.Add(wpfChn);
                }
            }

            cmbRates.SelectionChanged += new SelectionChangedEventHandler(cmbRates_SelectionChanged);
        }

        /// <summary>
        /// Copies the picked rate's frequency into the group's SampleParam and sends it to the
        /// hardware, for example picking 500 ms sets 2 Hz. A null selection is ignored.
        /// </summary>
        void cmbRates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbRates.SelectedItem == null)
                return;

            WpfRate wr = cmbRates.SelectedItem as WpfRate;
            SampleParam sp = m_ChannelGroup.GetSampleParam();
            sp.SetSampleFreq(wr.GetSampleFreq());
            m_MainController.GetHardWareCtrl().ChangeOutSampleparam(sp);
        }

        /// <summary>
        /// Only edits to MeasureType or Unit made through a row are acted on; the other property
        /// names raised by a row fall through unchanged.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WpfOutDataChannel wpfChn = sender as WpfOutDataChannel;
            if (wpfChn == null)
                return;

            switch (e.PropertyName)
            {
                case "MeasureType":
                    {
                        // The old code is read before SetMeasureType overwrites it, because it is
                        // needed for the group comparison below.
                        int oldMeasureType = wpfChn.HardChannel.MeasureType;
                        int newMeasureType = wpfChn.GetMeasureType();
                        wpfChn.HardChannel.SetMeasureType(newMeasureType, wpfChn.HardChannel.m_nMeterageType);
                        bool isSame = WpfOutDataChannel.IsSameTypeMeasureType(oldMeasureType, newMeasureType);
                        // A change within the same unit group keeps the unit (109 -> 110); a
                        // change across groups resets it to the first unit of the new list (109 ->
                        // 111 sets "mA").
                        if (!isSame)
                        {
                            var unitlist = WpfOutDataChannel.GetUnitList(newMeasureType);
                            wpfChn.HardChannel.SetEngiUnit(unitlist[0]);
                        }
                        m_MainController.GetHardWareCtrl().ChangeOutChannelInfo(wpfChn.HardChannel);
                        // The row is reloaded from the hardware channel so its lists and values
                        // show what the channel now holds.
                        RefreshChannel(wpfChn);
                    }
                    break;
                case "Unit":
                    wpfChn.HardChannel.SetEngiUnit(wpfChn.Unit);
                    m_MainController.GetHardWareCtrl().ChangeOutChannelInfo(wpfChn.HardChannel);
                    RefreshChannel(wpfChn);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Refresh reassigns MeasureType and Unit, which raises PropertyChanged; unsubscribing
        /// around it stops item_PropertyChanged from running again and sending a second hardware
        /// change. Removing with a new delegate works because C# delegates compare equal by target
        /// and method.
        /// </summary>
        private void RefreshChannel(WpfOutDataChannel chn)
        {
            chn.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            chn.Refresh();
            chn.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
        }

        /// <summary>
        /// Every row is unsubscribed before the collection is emptied, so rows that are dropped
        /// cannot call this window.
        /// </summary>
        private void ClearChannels()
        {
            for (int i = 0; i < m_Channels.Count; i++)
            {
                var item = m_Channels[i];
                item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            }
            m_Channels.Clear();
        }
    }

    /// <summary>
    /// One rate choice for the combo, shown as Rate plus RateUnit; it keeps its unit type so it can
    /// give the rate as a frequency.
    /// </summary>
    class WpfRate : INotifyPropertyChanged
    {
        private RateType m_RateType;
        public WpfRate(RateType rateType, float rate)
        {
            m_RateType = rateType;
            _Rate = rate;
            switch (rateType)
            {
                case RateType.Ms:
                    _RateUnit = "ms";
                    break;
                case RateType.S:
                    _RateUnit = "s";
                    break;
                default:
                    break;
            }
        }

        private float _Rate;
        public float Rate
        {
            get
            {
                return _Rate;
            }
        }

        private string _RateUnit;
        public string RateUnit
        {
            get
            {
                return _RateUnit;
            }
        }

        /// <summary>
        /// Turns the period into a frequency in Hz: milliseconds are divided by 1000 first, so (Ms,
        /// 200) gives 0.2 s and returns 5; any other unit type is taken as seconds.
        /// </summary>
        public float GetSampleFreq()
        {
            float rate;
            switch (m_RateType)
            {
                case RateType.Ms:
                    rate = _Rate / 1000;
                    break;
                default:
                    rate = _Rate;
                    break;
            }

            return 1 / rate;
        }

        #region INotifyPropertyChanged 成员

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// WPF 显示用实时波形通道
    /// </summary>
    class WpfOutDataChannel : INotifyPropertyChanged
    {
        //所有测量类型
        private static readonly List<MeasureTypeItem> MeasureTypeItems;

        /// <summary>
        /// Refresh fills every display property here; no handler is attached yet, so these first
        /// notifications reach no one.
        /// </summary>
        public WpfOutDataChannel(Signal signal, HardChannel hard)
        {
            m_Signal = signal;
            m_HardChannel = hard;

            Refresh();
        }

        /// <summary>
        /// The measure types offered in the grid, in this order, with names read from IniCfgQuery.
        /// </summary>
        static WpfOutDataChannel()
        {
            MeasureTypeItems = new List<MeasureTypeItem>();
            MeasureTypeItems.Add(new MeasureTypeItem(109));
            MeasureTypeItems.Add(new MeasureTypeItem(110));
            MeasureTypeItems.Add(new MeasureTypeItem(111));
            MeasureTypeItems.Add(new MeasureTypeItem(112));
        }

        /// <summary>
        /// Returns true only when both codes are in {109, 110} or both are in {111, 112}; any code
        /// outside these sets gives false.
        /// </summary>
        public static bool IsSameTypeMeasureType(int oldMeasureType, int newMeasureType)
        {
            List<int> measureType1 = new List<int>() { 109, 110 };
            List<int> measureType2 = new List<int>() { 111, 112 };

            if (measureType1.Contains(oldMeasureType) && measureType1.Contains(newMeasureType))
                return true;
            if (measureType2.Contains(oldMeasureType) && measureType2.Contains(newMeasureType))
                return true;

            return false;
        }

        /// <summary>
        /// Maps a code to its name, or to an empty string when the code is not among
        /// MeasureTypeItems.
        /// </summary>
        private static string GetMeasureTypeName(int measureType)
        {
            foreach (var item in MeasureTypeItems)
            {
                if (item.MeasureType == measureType)
                    return item.Name;
            }

            return "";
        }

        /// <summary>
        /// Maps a name back to its code, taking the first match, or -1 when no item has that name.
        /// </summary>
        private static int GetMeasureType(string name)
        {
            foreach (var item in MeasureTypeItems)
            {
                if (item.Name == name)
                    return item.MeasureType;
            }

            return -1;
        }

        /// <summary>
        /// Codes 109 and 110 offer mV and V, codes 111 and 112 offer mA and A, and any other code
        /// gets an empty list.
        /// </summary>
        public static List<string> GetUnitList(int measureType)
        {
            List<string> lst = new List<string>();
            if (measureType == 109 || measureType == 110)
            {
                lst.Add("mV");
                lst.Add("V");
            }
            else if (measureType == 111 || measureType == 112)
            {
                lst.Add("mA");
                lst.Add("A");
            }

            return lst;
        }

        private Signal m_Signal;
        private HardChannel m_HardChannel;
        public HardChannel HardChannel
        {
            get
            {
                return m_HardChannel;
            }
        }

        /// <summary>
        /// Rebuilds all shown values from the signal and the hardware channel, raising
        /// PropertyChanged for each property; MeasureTypeList is a new list on every call.
        /// </summary>
        public void Refresh()
        {
            this.ChannelName = m_Signal.GetName();
            this.MeasureTypeList = MeasureTypeItems.Select(s => s.Name).ToList();
            this.MeasureType = GetMeasureTypeName(m_HardChannel.MeasureType);
            this.UnitList = GetUnitList(m_HardChannel.MeasureType);
            this.Unit = m_HardChannel.GetUnit();
        }

        private string _ChannelName;
        public string ChannelName
        {
            get
            {
                return _ChannelName;
            }
            set
            {
                _ChannelName = value;
                OnPropertyChanged("ChannelName");
            }
        }

        private List<string> _MeasureTypeList;
        public List<string> MeasureTypeList
        {
            get
            {
                return _MeasureTypeList;
            }
            set
            {
                _MeasureTypeList = value;
                OnPropertyChanged("MeasureTypeList");
            }
        }

        private string _MeasureType;
        public string MeasureType
        {
            get
            {
                return _MeasureType;
            }
            set
            {
                _MeasureType = value;
                OnPropertyChanged("MeasureType");
            }
        }

        /// <summary>
        /// Turns the name picked in the grid back into a code for the hardware channel.
        /// </summary>
        public int GetMeasureType()
        {
            return GetMeasureType(_MeasureType);
        }

        private List<string> _UnitList;
        public List<string> UnitList
        {
            get
            {
                return _UnitList;
            }
            set
            {
                _UnitList = value;
                OnPropertyChanged("UnitList");
            }
        }

        private string _Unit;
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                _Unit = value;
                OnPropertyChanged("Unit");
            }
        }

        #region INotifyPropertyChanged

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Pairs a measure-type code with its name, which is looked up once at construction.
    /// </summary>
    class MeasureTypeItem 
    {
        public int MeasureType { get; private set; }

        public string Name { get;  private set; }

        public MeasureTypeItem(int measureType)
        {
            this.MeasureType = measureType;
            this.Name = IniCfgQuery.GetMeasureTypeName(measureType);
        }
    }
}
