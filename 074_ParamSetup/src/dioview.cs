/*
 * Shows the IO channels of the online group as editable rows, one per signal that has a matching
 * group, and sends edits back to the signals and to the hardware. SetParam must run before InitUI,
 * because InitUI and every later handler use the controller, hardware, chat and analysis objects
 * it stores. InitUI calls StopSample(false), registers the view as a chat again, rebuilds the rows
 * through InitChannel when asked, then calls ScopSample. Each row's PropertyChanged goes to
 * ch_PropertyChanged, which writes names and details to the signal and, on a status change,
 * updates the row's trigger parameter and resends its hardware channel. RefreshChat copies each
 * signal's latest value into its row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using System.ComponentModel;
using Algorithm;
using System.Windows.Controls.Primitives;

namespace ParamSetup
{
    /// <summary>
    /// Selects which field of a row's trigger parameter ModifyOutTrigParam updates; this view
    /// passes SignalStatus and DWCtrlStatus.
    /// </summary>
    public enum ParamType
    {
        DataType,
        SignalType,
        SignalSerial,
        TrigMode,
        KeepTime,
        TriggerLevel,
        OutputType,
        DWCtrlStatus,
        SignalStatus,
        ChannelID,
        IsAlarmResponse,
    }

    public partial class DIOView : UserControl, IParamSetup, IChat, INotifyPropertyChanged
    {
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        private IProcessChatEvent m_ProcessChatEvent;
        private AnalysisTime m_AnalysisTime;

        /// <summary>
        /// The setter raises PropertyChanged, so assigning a new collection, as InitChannel does,
        /// rebinds the view.
        /// </summary>
        ObservableCollection<WPFParam> _showChannels;
        public ObservableCollection<WPFParam> Channels
        {
            get { return _showChannels; }
            set { _showChannels = value; OnPropertyChanged("Channels"); }
        }
        public WPFParam SelectedChannel { get; set; }

        /// <summary>
        /// True only when the IsGratingSystem key reads 1; a missing key reads as 0.
        /// </summary>
        bool m_IsGratingSystem;
        /// <summary>
        /// True only when IsIOSetSameOutputName reads 1; then every output row gets the same type
        /// text.
        /// </summary>
        bool m_bSetSameOutput = false;

        /// <summary>
        /// Zero-sized context menu, shared by all instances because it is static.
        /// </summary>
        public static ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };

        /// <summary>
        /// The collection is created before any handler can run, so DisposeChannels never sees
        /// null; DataContext = this lets the XAML bind to Channels and SelectedChannel directly.
        /// </summary>
        public DIOView()
        {
            InitializeComponent();
            Channels = new ObservableCollection<WPFParam>();

            this.Unloaded += DIOView_Unloaded;
            this.Loaded += DIOView_Loaded;

            this.DataContext = this;

            ObdeVio.CommonIniFile iniFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            m_IsGratingSystem = iniFile.ReadInt("SystemParameter", "IsGratingSystem", 0) == 1;
            m_bSetSameOutput = iniFile.ReadInt("SystemParameter", "IsIOSetSameOutputName", 0) == 1;
        }

        #region IParamSetup Members

        public void SetParam(IMainController mIMainController, IHardWareCtrl mIHardWareCtrl, IProcessChatEvent mIProcessChatEvent, AnalysisTime mAnalysisTime)
        {
            this.m_HardWareCtrl = mIHardWareCtrl;
            this.m_MainController = mIMainController;
            this.m_ProcessChatEvent = mIProcessChatEvent;
            this.m_AnalysisTime = mAnalysisTime;
        }

        /// <summary>
        /// Deletes and then adds this view as a chat, between StopSample(false) and ScopSample;
        /// with isLoad false the current rows are kept.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            m_MainController.StopSample(false);
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
            if (isLoad)
            {
                InitChannel();
            }
            m_MainController.ScopSample();
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Detaches the row handlers and empties Channels.
        /// </summary>
        public void DisposeControl()
        {
            DisposeChannels();
        }

        #endregion

        #region Init

        /// <summary>
        /// Builds one row per signal of each IO-style hardware channel, names output rows, and in
        /// grating mode turns input rows into grating rows.
        /// </summary>
        void InitChannel()
        {
            // Runs first, so an early return below leaves the view empty instead of showing stale
            // rows.
            DisposeChannels();

            List<HardChannel> hardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.IO_CHANNEL_STYLE);
            if (hardChannels == null || hardChannels.Count == 0) return;

            ObservableCollection<WPFParam> showChannles = new ObservableCollection<WPFParam>();
            foreach (var chn in hardChannels)
            {
                if (!chn.IsIOChannel())
                {
                    continue;
                }

                List<Signal> signals = m_AnalysisTime.GetSignalsBaseHardChannel(chn);

                if (signals == null)
                {
                    continue;
                }

                ObservableCollection<WPFParam> tempParams = new ObservableCollection<WPFParam>();
                foreach (var signal in signals)
                {
                    // Signals without a matching group get no row and no handler.
                    Group group = m_AnalysisTime.FindGroup(signal.GetSignalType(), signal.GetSerialNumber());
                    if (group != null)
                    {
                        WPFParam wChn = WPFParam.CreateWPFChannel(m_MainController, chn, signal, group);
                        tempParams.Add(wChn);

                        AddPropertyChangedEvent(wChn);
                    }
                }

                // Reset for each hardware channel, so the limit of four counts per channel: with
                // six outputs and shared naming off, outputs one to four get LANG_IO_OUTPUT and
                // five and six get LANG_IO_OPEN_OUTPUT. Input rows keep the ChnType they were
                // created with.
                int nOutCount = 0;
                foreach (var ch in tempParams)
                {
                    if (ch.IsOutput)
                    {
                        if (m_bSetSameOutput)
                        {
                            ch.ChnType = MultiLanguage.GetText(LangType.LANG_IO_OUT);
                        }
                        else
                        {
                            if (nOutCount < 4)
                            {
                                ch.ChnType = MultiLanguage.GetText(LangType.LANG_IO_OUTPUT);
                            }
                            else
                            {
                                ch.ChnType = MultiLanguage.GetText(LangType.LANG_IO_OPEN_OUTPUT);
                            }
                        }
                        ++nOutCount;
                        // Output rows get their trigger parameter here; input rows get theirs in
                        // grating mode or on their first status change.
                        if (ch.m_OutTrigParam == null)
                        {
                            InitIOChnParam(ch);
                        }
                    }
                    showChannles.Add(ch);
                }
            }

            // Grating mode sets every output to LANG_IO_OUTPUT, overriding the limit of four
            // above, and sets every input to grating type with DWCtrlStatus 0.
            if (m_IsGratingSystem)
            {
                List<HardChannel> needModifyChns = new List<HardChannel>();
                foreach (var ch in showChannles)
                {
                    if (ch.IsOutput)
                    {
                        ch.ChnType = MultiLanguage.GetText(LangType.LANG_IO_OUTPUT);
                    }
                    else
                    {
                        if (ch.m_OutTrigParam == null)
                        {
                            InitIOChnParam(ch);
                        }

                        ch.ChnType = MultiLanguage.GetText(LangType.LANG_IO_GRATING);
                        ch.DWCtrlStatus = 0;
                        ch.ModifyOutTrigParam(ParamType.DWCtrlStatus, false);

                        // A hardware channel with several input rows is listed once, so it is sent
                        // to the hardware once.
                        if (!needModifyChns.Contains(ch.m_HardChannel))
                        {
                            needModifyChns.Add(ch.m_HardChannel);
                        }
                    }
                }
                foreach (var hardChannel in needModifyChns)
                {
                    ChangeChannelInfo(hardChannel);
                }
            }
            // Assigned through the property so the binding sees the new collection.
            Channels = new ObservableCollection<WPFParam>(showChannles);
        }

        /// <summary>
        /// Called by the edit windows to attach this view's handler to a row.
        /// </summary>
        private void edit_RegisterEvent(WPFParam chn)
        {
            AddPropertyChangedEvent(chn);
        }

        /// <summary>
        /// Called by the edit windows to detach this view's handler from a row.
        /// </summary>
        private void edit_UnRegisterEvent(WPFParam chn)
        {
            RemovePropertyChangedEvent(chn);
        }

        void AddPropertyChangedEvent(WPFParam chn)
        {
            if (chn != null)
            {
                chn.PropertyChanged += ch_PropertyChanged;
            }
        }

        void RemovePropertyChangedEvent(WPFParam chn)
        {
            if (chn != null)
            {
                chn.PropertyChanged -= ch_PropertyChanged;
            }
        }

        #endregion

        #region Events

        private void DIOView_Unloaded(object sender, RoutedEventArgs e)
        {
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
        }

        private void DIOView_Loaded(object sender, RoutedEventArgs e)
        {
            SetPopupPlacementTarget();
        }

        void SetPopupPlacementTarget()
        {
            popONOff.PlacementTarget = btnONOff;
        }

        /// <summary>
        /// The sender is taken to be a row; property names other than the three below are ignored.
        /// </summary>
        private void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WPFParam chn = sender as WPFParam;

            switch (e.PropertyName)
            {
                case "ChannelName":
                    chn.Signal.ChangeSignalName(chn.ChannelName);
                    break;
                case "SignalStatus":
                    // The trigger parameter is created first, so ModifyOutTrigParam always has one
                    // to update; then only this row's hardware channel is sent.
                    if (chn.m_OutTrigParam == null)
                    {
                        InitIOChnParam(chn);
                    }
                    chn.ModifyOutTrigParam(ParamType.SignalStatus, false);
                    ChangeChannelInfo(chn.m_HardChannel);
                    break;
                case "SignalDetail":
                    chn.Signal.SetSignalDetail(chn.SignalDetail);
                    break;
            }
        }

        //  初始化配置条件参数
        void InitIOChnParam(WPFParam channel)
        {
            // Looks for a trigger entry whose output index equals the signal's data index in the
            // hardware channel's IOChnParam list. If none exists, a new entry is filled from the
            // row and appended, so the next call for that index finds it and no duplicate is
            // added. Either way the row keeps a reference to the entry in the list.
            IOChnParam stIOChnParam = channel.m_HardChannel.m_MeasureInfo as IOChnParam;
            OutTrigParam stOutTrigParam = new OutTrigParam();

            bool bFind = false;
            foreach (OutTrigParam temp in stIOChnParam.m_TrigParam)
            {
                if (temp.m_nOutIndex == channel.Signal.GetDataIndex())
                {
                    bFind = true;
                    stOutTrigParam = temp;
                    break;
                }
            }
            if (!bFind)
            {
                stOutTrigParam.m_nOutIndex = channel.Signal.GetDataIndex();
                stOutTrigParam.m_lstAlarmInfo[0].m_nChannelID = channel.Signal.GetMacChnID();
                stOutTrigParam.SetDataType(channel.DataType);
                stOutTrigParam.m_lstAlarmInfo[0].m_nSignalType = channel.SignalType;
                stOutTrigParam.m_lstAlarmInfo[0].m_SignalSerial = channel.SignalSerial;
                stOutTrigParam.m_fltKeepTime = channel.KeepTime;
                stOutTrigParam.m_lstAlarmInfo[0].m_fltTriggerLevel = channel.TriggerLevel;
                // The entry counts as used only when SignalStatus is exactly 1.
                stOutTrigParam.m_bUsed = channel.SignalStatus == 1;
                stIOChnParam.m_TrigParam.Add(stOutTrigParam);
            }
            channel.m_OutTrigParam = stOutTrigParam;

            // Copied from the channel-level setting, where 1 means true.
            channel.IsIOOutTrigByMac = stIOChnParam.m_nIOOutTrigByMac == 1;
        }

        /// <summary>
        /// Sends a single hardware channel, with sampling stopped by StopSample(false) and
        /// restarted by ScopSample around it.
        /// </summary>
        void ChangeChannelInfo(HardChannel hardChannel)
        {
            m_MainController.StopSample(false);
            m_HardWareCtrl.ChangeChannelInfo(new List<HardChannel> { hardChannel });
            m_MainController.ScopSample();
        }

        /// <summary>
        /// Hovering opens the on/off popup; clicking the button or its image toggles it, and
        /// leaving the popup closes it.
        /// </summary>
        private void btnONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!popONOff.IsOpen)
            {
                popONOff.IsOpen = true;
            }
        }

        private void btnONOff_Click(object sender, RoutedEventArgs e)
        {
            popONOff.IsOpen = !popONOff.IsOpen;
        }

        private void ONOffImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            popONOff.IsOpen = !popONOff.IsOpen;
        }

        private void popONOff_MouseLeave(object sender, MouseEventArgs e)
        {
            popONOff.IsOpen = false;
        }

        private void ItemsONOff_Click(object sender, RoutedEventArgs e)
        {
            // Item 0 switches all rows on; any other index, including -1 when the click source is
            // not an item, switches all off. Every row is changed, inputs and outputs alike.
            int nIndex = ItemsONOff.Items.IndexOf(e.OriginalSource);

            bool bAllOn = nIndex == 0;

            // One entry per row, so a hardware channel with several rows appears more than once;
            // all are sent in one call between a single stop and restart.
            List<HardChannel> hardChannels = new List<HardChannel>();
            foreach (var chn in Channels)
            {
                chn.SignalStatus = bAllOn ? 1 : 0;
                chn.ModifyOutTrigParam(ParamType.SignalStatus, false);
                hardChannels.Add(chn.m_HardChannel);
            }

            if (hardChannels.Count > 0)
            {
                m_MainController.StopSample(false);
                m_HardWareCtrl.ChangeChannelInfo(hardChannels);
                m_MainController.ScopSample();
            }
        }

        /// <summary>
        /// Closes the popup when the pointer leaves the button to the left, above, or to the right
        /// within its height; &amp;&amp; binds tighter than ||. With an 80×30 button, (-5, 10) and
        /// (90, 10) close it, while (40, 35), below the button, keeps it open.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null) return;

            Button btn = null;
            Popup pop = null;

            if (grid == onOffGrid)
            {
                btn = btnONOff;
                pop = popONOff;
            }

            if (btn == null || pop == null) return;

            Point pos = e.GetPosition(btn);

            if (pos.X < 0 && pos.Y < btn.ActualHeight)
            {
                pop.IsOpen = false;
            }
            else if (pos.Y < 0 || pos.X > btn.ActualWidth && pos.Y < btn.ActualHeight)
            {
                pop.IsOpen = false;
            }
        }

        /// <summary>
        /// Passes the row's current colour as ARGB to ElriTix.GetColor, stores the result in the
        /// row, then copies it to the signal if there is one.
        /// </summary>
        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            WPFParam chn = tb.DataContext as WPFParam;

            chn.Color = ElriTix.GetColor(chn.Color.ToArgb());

            if (chn.Signal != null)
            {
                chn.Signal.SetColor(chn.Color.ToArgb());
            }
        }

        /// <summary>
        /// The handler is detached while the dialog is open, so its edits do not reach
        /// ch_PropertyChanged. The dialog gets only rows of the same direction, with the clicked
        /// row as current, so it can step through them; afterwards chn is the row the dialog ended
        /// on.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null) return;

            WPFParam chn = tb.DataContext as WPFParam;
            if (chn == null) return;
            chn.PropertyChanged -= ch_PropertyChanged;

            if (chn.IsOutput)
            {
                ObservableCollection<WPFParam> allChn = new ObservableCollection<WPFParam>();
                foreach (var ch in Channels)
                {
                    if (ch.IsOutput)
                    {
                        allChn.Add(ch);
                    }
                }

                ListCollectionView cv = new ListCollectionView(allChn);
                cv.MoveCurrentTo(chn);

                EditDOWindow editWnd = new EditDOWindow();
                editWnd.RegisterEvent += edit_RegisterEvent;
                editWnd.UnRegisterEvent += edit_UnRegisterEvent;
                editWnd.SetChannel(chn, m_MainController, m_HardWareCtrl, cv);
                editWnd.Owner = Application.Current.MainWindow;
                editWnd.ShowDialog();
                chn = editWnd.channel;
            }
            else
            {
                ObservableCollection<WPFParam> allChn = new ObservableCollection<WPFParam>();
                foreach (var ch in Channels)
                {
                    if (!ch.IsOutput)
                    {
                        allChn.Add(ch);
                    }
                }

                ListCollectionView cv = new ListCollectionView(allChn);
                cv.MoveCurrentTo(chn);

                EditDIWindow editWnd = new EditDIWindow();
                editWnd.RegisterEvent += edit_RegisterEvent;
                editWnd.UnRegisterEvent += edit_UnRegisterEvent;
                editWnd.SetChannel(chn, m_MainController, m_HardWareCtrl, cv);
                editWnd.Owner = Application.Current.MainWindow;
                editWnd.ShowDialog();
                chn = editWnd.channel;
            }

            // Reattached after the modal dialog closes, on both branches, to the channel shown
            // last; the dialog has given the others back their handler.
            chn.PropertyChanged += ch_PropertyChanged;
        }

        #endregion

        #region Chat

        /// <summary>
        /// For time series, reads the buffered range ending at the buffer end position minus one
        /// and shows the first value returned; an end position of 0 or a read that returns nothing
        /// leaves the value unchanged. For statistics series, shows the last stat value.
        /// </summary>
        public void RefreshChat()
        {
            if (Channels == null || Channels.Count == 0) return;

            Signal signal;
            long nSerialBufferEndPos;
            float[] lstSerialBuffer = null;
            float[] pTimeArray = null;
            long reval;
            foreach (var chn in Channels)
            {
                signal = chn.Signal;
                if (signal != null)
                {
                    if (signal.IsTimeSerial())
                    {
                        nSerialBufferEndPos = signal.GetSerialBufferEndPos();
                        if (nSerialBufferEndPos > 0)
                        {
                            lstSerialBuffer = null;
                            pTimeArray = null;
                            reval = signal.ReadSerialDataFromBuffer(0, nSerialBufferEndPos - 1, 1, ref lstSerialBuffer, ref pTimeArray, false);

                            if (reval > 0)
                            {
                                chn.Value = lstSerialBuffer[0].ToString();
                            }
                        }
                    }
                    else if (signal.IsStatSerial())
                    {
                        chn.Value = signal.GetLastStatBufferValue().ToString();
                    }
                }
            }
        }

        /// <summary>
        /// This view has nothing to wait for before a refresh.
        /// </summary>
        public void WaitChatRefresh()
        {
        }

        #endregion

        #region IChat 成员

        /// <summary>
        /// Accepts every sample without preparing anything.
        /// </summary>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> ListRunNumber)
        {
        }

        public void EndReCal(List<string> ListRunNumber)
        {
        }

        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        #endregion

        /// <summary>
        /// Handlers are detached before the rows are removed, so discarded rows no longer call into
        /// this view; the same collection instance is cleared rather than replaced.
        /// </summary>
        void DisposeChannels()
        {
            foreach (var chn in Channels)
            {
                RemovePropertyChangedEvent(chn);
            }
            Channels.Clear();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised for Channels when the collection is replaced.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
