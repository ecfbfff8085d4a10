/*
 * Hosts a WPF panel that lists the video channels of the online channel group and lets the user
 * edit them. SetParam stores the controller, hardware, event and analysis interfaces, then builds
 * one WPFChannel row per video channel that has a signal. The grid binds to ShowChannels through
 * DataContext = this. Edits reach the hardware either through ch_PropertyChanged, which handles
 * one channel at a time, or through the on/off menu and the click handlers. Each hardware change
 * is bracketed by StopSample(false) and ScopSample.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using Channel;
using FenbeVel;
using Algorithm;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ParamSetup
{
    /// <summary>
    /// VideoBrowser.xaml 的交互逻辑
    /// </summary>
    public partial class VideoBrowser : UserControl, IChat, IParamSetup, INotifyPropertyChanged
    {
        public VideoBrowser()
        {
            // Channels is created before InitializeComponent so the collection already exists when
            // the XAML is loaded. Setting DataContext to the control itself lets the XAML bind
            // directly to ShowChannels and SelectedChannel.
            Channels = new ObservableCollection<WPFChannel>();
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += new RoutedEventHandler(VideoBrowser_Loaded);
        }

        /// <summary>
        /// A zero-width, zero-height ContextMenu, created once by the static constructor and shared
        /// by all instances.
        /// </summary>
        public static ContextMenu NullContextMenu;

        static VideoBrowser()
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Width = 0;
            contextMenu.Height = 0;
            NullContextMenu = contextMenu;
        }
        
        WPFChannel _selectedChannel = null;
        /// <summary>
        /// Raises no PropertyChanged, so bindings only see the value that was current when they
        /// were last read. InitChannel sets it to the first row, or to null when there are no rows.
        /// </summary>
        public WPFChannel SelectedChannel
        {
            get { return _selectedChannel; }
            set { _selectedChannel = value; }
        }

        IMainController m_Maincontroller;
        IHardWareCtrl m_Hardctrl;
        IProcessChatEvent m_Process;
        IAnalysisTime m_Analysis;

        /// <summary>
        /// Holds the full list of rows built by InitChannel. The grid binds to ShowChannels
        /// instead, which is a separate collection copied from this one.
        /// </summary>
        private ObservableCollection<WPFChannel> Channels { get; set; }

        ObservableCollection<WPFChannel> _showChannels;
        public ObservableCollection<WPFChannel> ShowChannels
        {
            get
            {
                return _showChannels;
            }
            set
            {
                // Raising the change is what makes the grid pick up a new collection, because
                // InitChannel replaces the whole collection rather than editing it in place.
                _showChannels = value;
                OnPropertyChanged("ShowChannels");
            }
        }

        #region IChat 成员

        public void RefreshChat()
        {
        }

        public void WaitChatRefresh()
        {
        }

        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> ListRunNumber)
        { }

        public void EndReCal(List<string> ListRunNumber)
        { }

        public void GetMinContinueDataCount(ref int nBlockSize)
        { }

        #endregion

        #region IParamSetup 成员

        public UserControl GetUserControl()
        {
            return this;
        }

        public void InitUI(bool isLoad)
        { }

        public void DisposeControl()
        { }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        /// <summary>
        /// Must be called before any row edit or menu action, since InitChannel and every handler
        /// below use these fields.
        /// </summary>
        public void SetParam(IMainController maincontroller, IHardWareCtrl hardctrl, IProcessChatEvent process, IAnalysisTime analysis)
        {
            m_Maincontroller = maincontroller;
            m_Hardctrl = hardctrl;
            m_Process = process;
            m_Analysis = analysis;
            InitChannel();
        }

        private void InitChannel()
        {
            List<HardChannel> list = null;
            bool isCanModifyParam = false;
            // Parameters are editable only when the controller allows it and the channels are not
            // locked. Otherwise every row gets IsCanModifyParam = false.
            if (m_Maincontroller.IsCSCanModifyParam())
            {
                isCanModifyParam = !m_Maincontroller.IsChannelLock();
            }
            GroupChannelManage cm = m_Maincontroller.GetOnLineGroupChannelManage();
            list = cm.GetChannelBaseChannelStyle(CHANNEL_STYLE.STYLE_VIDEO);
            // Clears the old rows first, so calling SetParam again rebuilds the list instead of
            // appending to it.
            Channels.Clear();

            foreach (HardChannel item in list)
            {
                // Channels that are not video channels are skipped, and so are channels for which
                // the analysis side returns no signal.
                if (!item.IsVideoChannel())
                    continue;

                new Channel_Key(item);
                Signal signal = m_Analysis.GetSignalBaseHardChannel(item);
                if (signal == null)
                    continue;

                signal.GetMaxCoordValue();
                signal.GetMinCoordValue();

                WPFChannel ch = new WPFChannel();
                ch.m_HardWareUser = m_Hardctrl;
                ch.Signal = signal;
                ch.m_HardChannel = item;
                ch.m_MainController = m_Maincontroller;
                // Machine and channel numbers are shown 1-based, and the channel part is padded to
                // two digits. For example, m_nMachineID 0 with m_nMacChnID 4 gives "1-05", while
                // m_nMacChnID 9 gives 10 > 9 and so "1-10".
                ch.ID = String.Format((item.m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}", item.m_nMachineID + 1, item.m_nMacChnID + 1);
                ch.Setup = ObdeVio.MultiLanguage.GetText(410);
                ch.FullRand = item.m_fltFullValue.ToString();
                ch.SignalDetail = signal.GetSignalDetail();
                ch.SignalStatus = item.IsChannelUsed() ? 1 : 0;
                ch.InputFrame = ObdeVio.ExtFun.ToInt(m_Hardctrl.GetParamValue(item, 93));

                // The value of parameter 92 is split on '*'. "640*480" gives width 640 and height
                // 480. A value with no '*' sets only InputWidth, and InputHeight keeps its
                // default.
                string[] strcomarr = m_Hardctrl.GetParamValue(item, 92).Split('*');
                if (strcomarr != null && strcomarr.Length > 0)
                {
                    ch.InputWidth = ObdeVio.ExtFun.ToInt(strcomarr[0]);
                    if (strcomarr.Length > 1)
                    {
                        ch.InputHeight = ObdeVio.ExtFun.ToInt(strcomarr[1]);
                    }
                }

                ch.CompressType = m_Hardctrl.GetParamValue(item, 94);
                ch.StoreStatus = signal.IsStoreData();
                ch.MeterageList = Channel.IniCfgQuery.GetMeterageByMeasureType(item.MeasureType);
                ch.Meterage = Channel.IniCfgQuery.GetMeasureMeterageName(item.m_nMeterageType);
                ch.ChannelName = signal.GetName();
                ch.IsSave = signal.IsStoreData();

                int nColor = signal.GetColor();
                // The signal colour is stored as a packed ARGB int. It is unpacked through
                // System.Drawing.Color and rebuilt as a WPF Color so the row can bind to it.
                System.Drawing.Color color = System.Drawing.Color.FromArgb(nColor);
                ch.Color = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                ch.MeasureType = Channel.IniCfgQuery.GetMeasureTypeName(item.MeasureType);
                ch.IsCanModifyParam = isCanModifyParam;

                Channels.Add(ch);
                // The handler is attached only after every field is set, so the initial
                // assignments above do not send parameter changes to the hardware.
                ch.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
            }

            SelectedChannel = (Channels.Count > 0) ? Channels[0] : null;
            // Copies the rows into a new collection, so adding to or removing from Channels later
            // does not change what the grid shows.
            ShowChannels = new ObservableCollection<WPFChannel>(Channels);
        }

        /// <summary>
        /// Turns edits made in a row into hardware calls. Property names other than the two handled
        /// here are ignored.
        /// </summary>
        public void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WPFChannel ch = sender as WPFChannel;
            Channel_Key key;
            switch (e.PropertyName)
            {
                case "Meterage"://量程
                    key = new Channel_Key(ch.m_HardChannel);
                    m_Maincontroller.StopSample(false);
                    m_Hardctrl.ModifyParam(key, 80, ch.Meterage, true, true);
                    // FullRand is read back from m_fltFullValue after ModifyParam, so the row
                    // shows the full-scale value as that call left it.
                    ch.FullRand = ch.m_HardChannel.m_fltFullValue.ToString();
                    m_Maincontroller.ScopSample();
                    break;
                case "SignalStatus":
                    {
                        // The bulk and double-click paths set IsAll around their SignalStatus
                        // change so that this case returns early. Those paths then send one
                        // combined hardware call instead of one call per row.
                        if (ch.IsAll)
                        {
                            return;
                        }
                        m_Maincontroller.StopSample(false);
                        List<Channel_Key> notassicateChannellist = new List<Channel_Key>();
                        notassicateChannellist.Add(new Channel_Key(ch.m_HardChannel));
                        m_Hardctrl.ChangeChannelUsedFlag(notassicateChannellist, (ch.SignalStatus == 1));
                        m_Maincontroller.ScopSample();
                    }
                    break;

            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell != null)
            {
                // Switches a cell into edit mode as soon as it gets focus, so one click is enough
                // to start editing.
                cell.IsEditing = true;
            }
        }
        
        private void btnONOff_MouseLeave(object sender, MouseEventArgs e)
        {
            cmONOff.IsOpen = false;
        }

        private void btnONOff_Click(object sender, RoutedEventArgs e)
        {
            cmONOff.IsOpen = true;
        }

        private void cmONOff_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.OriginalSource as MenuItem;
            // The action depends on the position of the clicked item in ItemsONOff: index 0 turns
            // all shown channels on, index 1 turns them all off. Any other index changes nothing
            // but still closes the menu.
            int nIndex = ItemsONOff.Items.IndexOf(item);
            List<Channel_Key> notassicateChannellist = new List<Channel_Key>();
            switch (nIndex)
            {
                case 0:
                    {
                        foreach (WPFChannel ch in ShowChannels)
                        {
                            // IsAll is true while SignalStatus changes, which suppresses the
                            // per-channel hardware call in ch_PropertyChanged. The whole batch is
                            // then sent once after the loop.
                            ch.IsAll = true;
                            ch.SignalStatus = 1;
                            ch.IsSave = true;
                            ch.IsAll = false;
                            notassicateChannellist.Add(new Channel_Key(ch.m_HardChannel));
                        }
                        // The key list is fully built before sampling stops, so sampling is paused
                        // only for the single hardware call.
                        m_Maincontroller.StopSample(false);
                        m_Hardctrl.ChangeNotAssicateChannelUsedFlag(notassicateChannellist, true);
                        m_Maincontroller.ScopSample();
                    }
                    break;
                case 1:
                    {
                        foreach (WPFChannel ch in ShowChannels)
                        {
                            ch.IsAll = true;
                            ch.SignalStatus = 0;
                            ch.IsSave = false;
                            ch.IsAll = false;
                            notassicateChannellist.Add(new Channel_Key(ch.m_HardChannel));
                        }
                        m_Maincontroller.StopSample(false);
                        m_Hardctrl.ChangeNotAssicateChannelUsedFlag(notassicateChannellist, false);
                        m_Maincontroller.ScopSample();
                    }
                    break;
            }
            cmONOff.IsOpen = false;
        }

        private void imONOff_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cmONOff.IsOpen = true;
        }

        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            WPFChannel ch = tb.DataContext as WPFChannel;

            // The colour returned by ElriTix.GetColor is put on the row even when there is no
            // signal. It is written back to the signal, as ARGB, only when a signal exists.
            ch.Color = ElriTix.GetColor(ch.Color);
            if (ch.Signal == null)
                return;

            ch.Signal.SetColor(WpfExtFun.ToArgb(ch.Color));
        }

        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb != null)
            {
                if (tb.Tag != null)
                {
                    // Opens the setup dialog modally, owned by the main window, for the channel
                    // held in the label's Tag. Nothing happens when Tag is null.
                    VideoSetup vs = new VideoSetup();
                    vs.Owner = Application.Current.MainWindow;
                    vs.SelectedChannel = tb.Tag as WPFChannel;
                    vs.ShowDialog();
                }
            }
        }

        private void btnONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!cmONOff.IsOpen)
            {
                cmONOff.IsOpen = true;
            }
        }

        private void ONOFFButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Label tb = sender as Label;
            if (tb!=null)
            {
                if (null != tb.Tag)
                {
                    List<Channel_Key> notassicateChannellist = new List<Channel_Key>();
                    WPFChannel ch = tb.Tag as WPFChannel;
                    // IsAll is toggled twice, so it ends with its starting value. In between, the
                    // SignalStatus change reaches ch_PropertyChanged while IsAll is true, so the
                    // hardware is updated only by the call below.
                    ch.IsAll = !ch.IsAll;
                    ch.SignalStatus = (ch.SignalStatus == 1) ? 0 : 1;
                    ch.IsSave = !ch.IsSave;
                    ch.IsAll = !ch.IsAll;
                    notassicateChannellist.Add(new Channel_Key(ch.m_HardChannel));

                    m_Maincontroller.StopSample(false);
                    // Uses the hardware interface stored on the row, which InitChannel set to the
                    // same m_Hardctrl.
                    ch.m_HardWareUser.ChangeNotAssicateChannelUsedFlag(notassicateChannellist, (ch.SignalStatus == 1));
                    m_Maincontroller.ScopSample();
                }
            }
        }

        private void StoreStatus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Label tb = sender as Label;
            if (tb != null)
            {
                if (null != tb.Tag)
                {
                    WPFChannel ch = tb.Tag as WPFChannel;

                    // Storing can be toggled only for a channel that is on, and only then is the
                    // signal updated. For a channel that is off, the row is forced to false and
                    // the signal is left as it is.
                    if (ch.SignalStatus == 1)
                    {
                        ch.StoreStatus = !ch.StoreStatus;
                        ch.Signal.SetStoreData(ch.StoreStatus);
                    }
                    else
                    {
                        ch.StoreStatus = false;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the on/off menu when the pointer is above the button, or to its left or right
        /// while not below its bottom edge. With a 80×24 button, the point (-5, 10) closes the
        /// menu, but (40, 30), below the button, leaves it open.
        /// </summary>
        private void onOffGrid_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(btnONOff);
            if (p.X < 0)
            {
                if (p.Y < btnONOff.ActualHeight)
                {
                    cmONOff.IsOpen = false;
                }
            }

            if (p.Y < 0)
                cmONOff.IsOpen = false;

            if (p.X > btnONOff.ActualWidth)
            {
                if (p.Y < btnONOff.ActualHeight)
                {
                    cmONOff.IsOpen = false;
                }
            }


        }

        private void ONOffImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cmONOff.IsOpen = !cmONOff.IsOpen;
        }

        private void VideoBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // The placement target is set on Loaded so that the menu opens relative to btnONOff
            // whenever it is opened in code.
            cmONOff.PlacementTarget = btnONOff;
        }
    }
}
