/*
 * Lets the user pick a standard sensor, a sensor to calibrate and an extra signal source, and edit
 * per-channel settings in a grid. The choices come from the online analog and extra-signal
 * channels. SetParam must supply the controllers before Init. Init rebuilds the channel wrappers,
 * binds them to the three combo boxes and the grid, and preselects the channels already stored in
 * CalibrateMgr.Instance.SensorChannelMgr; only then does it hook the selection handlers. Each
 * selection is written back into those shared ChannelItem objects as machine, channel and cell
 * ids. Grid edits pass through ch_PropertyChanged, which stops sampling and pushes the new value
 * to hardware. Window_Closed calls Dispose, which detaches every handler this window attached.
 */
#region NameSpaceReference

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;


#endregion

namespace CalibrateSystem
{
    /// <summary>
    /// 标校传感器设置窗体
    /// </summary>
    public partial class CalibrateChannelSetupWindow : Window,IDisposable
    {
        #region Member Variable

        /// <summary>
        /// Set only by SetParam, which must run before Init because Init and ch_PropertyChanged use
        /// these controllers directly.
        /// </summary>
        private Common.IHardWareCtrl m_HardWareCtrl = null;
        private Common.IMainController m_MainController = null;
        private Algorithm.AnalysisTime m_AnalysisTime = null;
        /// <summary>
        /// Filled by InitExtraSignalSource and cleared by DisposeChannels; being a plain List it
        /// raises no change notifications, so cmbExtraSignal reflects it when UpdateControl assigns
        /// ItemsSource.
        /// </summary>
        private List<WPFExtraSignal> m_lstExtraSignal = null;

        #endregion

        #region Properties

        private ObservableCollection<WPFSensorChannel> _showChannels;
        /// <summary>
        /// InitSensorChannel replaces this collection instead of editing it, so controls bound
        /// through ItemsSource keep the old collection until UpdateControl assigns it again.
        /// </summary>
        public ObservableCollection<WPFSensorChannel> Channels
        {
            get
            {
                return _showChannels;
            }
            set
            {
                _showChannels = value;
                OnPropertyChanged("Channels");
            }
        }

        #endregion

        public CalibrateChannelSetupWindow()
        {
            InitializeComponent();
            // Both collections start empty rather than null so the first DisposeChannels call
            // inside Init can iterate and clear them.
            Channels = new ObservableCollection<WPFSensorChannel>();

            m_lstExtraSignal = new List<WPFExtraSignal>();
        }

        /// <summary>
        /// 设置初始化参数
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="hardWareCtrl"></param>
        /// <param name="analysisTime"></param>
        public void SetParam(Common.IMainController mainController,
                            Common.IHardWareCtrl hardWareCtrl,
                            Algorithm.AnalysisTime analysisTime)
        {
            this.m_MainController = mainController;
            this.m_HardWareCtrl = hardWareCtrl;
            this.m_AnalysisTime = analysisTime;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Order matters: channels and signals must exist before UpdateControl binds and
            // preselects them, and AddEvent runs last so the SelectedItem assignments in
            // UpdateSelectedChannel do not fire the handlers that write back into the shared
            // ChannelItem objects.
            InitSensorChannel();
            InitExtraSignalSource();
            UpdateControl();
            AddEvent();
        }

        /// <summary>
        /// 初始化传感器通道
        /// </summary>
        private void InitSensorChannel()
        {
            // Detaches the handler from the previous wrappers and empties both lists, so a
            // repeated Init does not leave old wrappers raising ch_PropertyChanged.
            DisposeChannels();
            // Asks the online group manager for analog-style channels; if there are none, Channels
            // stays as the empty collection left by DisposeChannels.
            List<Channel.HardChannel> lstChn = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);

            if (lstChn == null || lstChn.Count == 0)
            {
                return;
            }
            ObservableCollection<WPFSensorChannel> wpfChannels = new ObservableCollection<WPFSensorChannel>();
            WPFSensorChannel wpfChn = null;
            foreach (Channel.HardChannel chn in lstChn)
            {
                wpfChn = WPFSensorChannel.CreateWpfChannel(m_MainController, m_HardWareCtrl, chn);
                wpfChannels.Add(wpfChn);
                // Each wrapper is hooked individually so grid edits to FullRand, InputMode or
                // UpFreq reach ch_PropertyChanged.
                AddPropertyChangedEvent(wpfChn);
            }

            // A new collection is assigned through the setter; UpdateControl must follow for the
            // combo boxes and grid to see it.
            Channels = new ObservableCollection<WPFSensorChannel>(wpfChannels);
        }    

        /// <summary>
        /// 初始化额外的信号源
        /// </summary>
        private void InitExtraSignalSource()
        {
            m_lstExtraSignal.Clear();
            List<Channel.ChannelGroup> lstChnGroup = m_MainController.GetOnLineGroupChannelManage().GetAllChannelGroup();
            List<Channel.HardChannel> lstChn=null;
            Algorithm.Signal sig = null;
            WPFExtraSignal wpfSig = null;
            // Walks every channel group; null groups and groups without extra-signal channels are
            // skipped.
            foreach (Channel.ChannelGroup chnGroup in lstChnGroup)
            {
                if (chnGroup == null)
                {
                    continue;
                }
                lstChn = chnGroup.GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.EXTRA_SIGNAL_CHANNEL_STYLE);

                if (lstChn == null || lstChn.Count == 0)
                {
                    continue;
                }

                foreach (Channel.HardChannel chn in lstChn)
                {
                    // Only channels that report themselves as signal sources, and for which
                    // m_AnalysisTime has a matching Signal, become entries; the others are dropped
                    // silently.
                    if (chn.IsSignalSource())
                    {
                        Channel.Channel_Key channelKey = new Channel.Channel_Key(chn);
                        sig = m_AnalysisTime.GetSignalBaseHardChannel(chn);
                        if (sig == null)
                        {
                            continue;
                        }
                        // The display name comes from the Signal, not from the hardware channel.
                        wpfSig = new WPFExtraSignal() { Signal = sig, ChannelName = sig.GetName() };
                        m_lstExtraSignal.Add(wpfSig);
                    }      
                }
            }

        }

        /// <summary>
        /// 更新控件
        /// </summary>
        private void UpdateControl()
        {
            // Both sensor combos and the grid share one collection of wrappers, so the same
            // channel can be chosen for both roles and grid edits act on the same objects.
            cmbCalibrateSensorChannel.ItemsSource = Channels;
            cmbStandardSensorChannel.ItemsSource = Channels;
            cmbExtraSignal.ItemsSource = m_lstExtraSignal;
            datagrid.ItemsSource = Channels;
            // Runs after ItemsSource is set, since a SelectedItem must be an item of the bound
            // list.
            UpdateSelectedChannel();
        }

        /// <summary>
        /// 更新已经选择的通道
        /// 此次需注意每次InitSensorChannel会创建新的通道，
        /// 但是CalibrateMgr.Instance.SensorChannelMgr.StandardSensorItem等还是原通道，
        /// 因此需要进行通道比较
        /// </summary>
        private void UpdateSelectedChannel()
        {
            ChannelItem standardItem = CalibrateMgr.Instance.SensorChannelMgr.StandardSensorItem;
            ChannelItem calibrateItem = CalibrateMgr.Instance.SensorChannelMgr.CalibrateSensorItem;
            ChannelItem extraItem = CalibrateMgr.Instance.SensorChannelMgr.SignalSourceItem;
            // Each stored item is matched on machine, channel and cell id together; the first
            // match wins, and with no match the combo's selection is left untouched.
            if (standardItem != null)
            {
                foreach (WPFSensorChannel chn in Channels)
                {
                    if (chn.Signal.GetMachineID() == standardItem.GetMachineId() &&
                        chn.Signal.GetMacChnID() == standardItem.GetChannelId() &&
                        chn.Signal.GetMacCellID() == standardItem.GetCellId())
                    {
                        cmbStandardSensorChannel.SelectedItem = chn;
                        break;
                    }
                }
            }
            if (calibrateItem != null)
            {
                foreach (WPFSensorChannel chn in Channels)
                {
                    if (chn.Signal.GetMachineID() == calibrateItem.GetMachineId() &&
                        chn.Signal.GetMacChnID() == calibrateItem.GetChannelId() &&
                        chn.Signal.GetMacCellID() == calibrateItem.GetCellId())
                    {
                        cmbCalibrateSensorChannel.SelectedItem = chn;
                        break;
                    }
                }
            }
            if (extraItem != null)
            {
                foreach (WPFExtraSignal chn in m_lstExtraSignal)
                {
                    if (chn.Signal.GetMachineID() == extraItem.GetMachineId() &&
                        chn.Signal.GetMacChnID() == extraItem.GetChannelId() &&
                        chn.Signal.GetMacCellID() == extraItem.GetCellId())
                    {
                        cmbExtraSignal.SelectedItem = chn;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // Each += here is paired with a -= in RemoveEvent; delegates to the same instance
            // method compare equal, so the removal finds them.
            cmbStandardSensorChannel.SelectionChanged += new SelectionChangedEventHandler(cmbStandardSensorChannel_SelectionChanged);
            cmbCalibrateSensorChannel.SelectionChanged += new SelectionChangedEventHandler(cmbCalibrateSensorChannel_SelectionChanged);
            cmbExtraSignal.SelectionChanged += new SelectionChangedEventHandler(cmbExtraSignal_SelectionChanged);

        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            cmbStandardSensorChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbStandardSensorChannel_SelectionChanged);
            cmbCalibrateSensorChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbCalibrateSensorChannel_SelectionChanged);
            cmbExtraSignal.SelectionChanged -= new SelectionChangedEventHandler(cmbExtraSignal_SelectionChanged);

        }

        /// <summary>
        /// 标准传感器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStandardSensorChannel_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            WPFSensorChannel wpfChn = cmbStandardSensorChannel.SelectedItem as WPFSensorChannel;
            if (wpfChn == null)
            {
                return;
            }
            // The shared StandardSensorItem is updated in place with the chosen channel's ids, not
            // replaced; a null selection changes nothing.
            ChannelItem chnItem = CalibrateMgr.Instance.SensorChannelMgr.StandardSensorItem;
            chnItem.SetMachineId(wpfChn.Signal.GetMachineID());
            chnItem.SetChannnelId(wpfChn.Signal.GetMacChnID());
            chnItem.SetCellId(wpfChn.Signal.GetMacCellID());
        }

        /// <summary>
        /// 标校传感器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCalibrateSensorChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WPFSensorChannel wpfChn = cmbCalibrateSensorChannel.SelectedItem as WPFSensorChannel;
            if (wpfChn == null)
            {
                return;
            }
            // Same in-place update as the standard sensor handler, targeting CalibrateSensorItem.
            ChannelItem chnItem = CalibrateMgr.Instance.SensorChannelMgr.CalibrateSensorItem;
            chnItem.SetMachineId(wpfChn.Signal.GetMachineID());
            chnItem.SetChannnelId(wpfChn.Signal.GetMacChnID());
            chnItem.SetCellId(wpfChn.Signal.GetMacCellID());
        }

        /// <summary>
        /// 额外的信号源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbExtraSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WPFExtraSignal wpfChn = cmbExtraSignal.SelectedItem as WPFExtraSignal;
            if (wpfChn == null)
            {
                return;
            }
            // Targets SignalSourceItem, taking the ids from the Signal held by the extra signal
            // wrapper.
            ChannelItem chnItem = CalibrateMgr.Instance.SensorChannelMgr.SignalSourceItem;
            chnItem.SetMachineId(wpfChn.Signal.GetMachineID());
            chnItem.SetChannnelId(wpfChn.Signal.GetMacChnID());
            chnItem.SetCellId(wpfChn.Signal.GetMacCellID());
        }

        /// <summary>
        /// 添加属性改变事件
        /// </summary>
        private void AddPropertyChangedEvent(WPFSensorChannel chn)
        {
            // Null is ignored so callers need not check before attaching.
            if (chn == null)
            {
                return;
            }

            chn.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
        }

        /// <summary>
        /// 移除属性改变事件
        /// </summary>
        /// <param name="chn"></param>
        private void RemovePropertyChangedEvent(WPFSensorChannel chn)
        {
            if (chn == null)
            {
                return;
            }


            chn.PropertyChanged -= new PropertyChangedEventHandler(ch_PropertyChanged);
        }

        /// <summary>
        /// 进行相应的事务处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only three property names act; any other change on a wrapper is ignored. Each case
            // stops sampling first, sends the wrapper's new value to hardware with a parameter
            // code, then refreshes the wrapper through ChangeMeasureType.
            WPFSensorChannel chn = sender as WPFSensorChannel;
            switch (e.PropertyName)
            {
                case "FullRand":
                    m_MainController.StopSample(false);
                    m_HardWareCtrl.ModifyParam(chn.ChannelKey, 5, chn.FullRand, true, true);
                    ChangeMeasureType(chn);
                    break;
                case "InputMode":
                    m_MainController.StopSample(false);
                    m_HardWareCtrl.ModifyParam(chn.ChannelKey, 12, chn.InputMode, true, true);
                    ChangeMeasureType(chn);
                    break;
                case "UpFreq":
                    m_MainController.StopSample(false);
                    m_HardWareCtrl.ModifyParam(chn.ChannelKey, 10, chn.UpFreq, true, true);
                    ChangeMeasureType(chn);
                    break;
            }
        }

        /// <summary>
        /// 改变测量类型
        /// </summary>
        /// <param name="chn"></param>
        /// <param name="bChangeParam"></param>
        private void ChangeMeasureType(WPFSensorChannel chn, bool bChangeParam = true)
        {
            if (chn == null)
            {
                return;
            }
            // The handler is detached while RefreshParam runs, so property changes it raises do
            // not re-enter ch_PropertyChanged and send another StopSample and ModifyParam; it is
            // attached again afterwards.
            RemovePropertyChangedEvent(chn);
            // Every caller in this class uses the default true, so the parameter-changed flag is
            // always set here.
            if (bChangeParam)
            {
                m_MainController.GetParamOperator().SetChannelParamChange(bChangeParam);
            }
            chn.RefreshParam();
            AddPropertyChangedEvent(chn);
        }

        /// <summary>
        /// 释放通道资源
        /// </summary>
        private void DisposeChannels()
        {
            // Handlers are removed before Clear because Clear only drops the references; otherwise
            // each wrapper would still hold a delegate to this window.
            foreach (WPFSensorChannel chn in Channels)
            {
                RemovePropertyChangedEvent(chn);
            }
            Channels.Clear();
            m_lstExtraSignal.Clear();
        }

        #region IDisposable 成员

        public void Dispose()
        {
            // Channels are cleared while the selection handlers are still attached; if that turns
            // a combo's selection to null, the handlers return at their null checks and the stored
            // ChannelItem ids survive.
            DisposeChannels();
            RemoveEvent();
        }

        #endregion

        void Window_Closed(object sender, EventArgs e)
        {
            // The only place in this class that calls Dispose.
            Dispose();
        }


        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion
    }
}
