/*
 * Shows pulse-counter channels as editable rows grouped by hardware channel group, and refreshes
 * their live values whenever the host calls RefreshChat. SetParam has to run before InitUI and
 * before any handler fires, because every handler uses the stored controller, hardware and
 * analysis references. InitChannel builds WPFPluse rows from the online EXTRA_PLUS channels and
 * their signals. It keeps every row in Channels and each group's rows in groupSignals, and exposes
 * one group at a time through ShowChannels, which the tab strip switches. Row edits reach the
 * hardware through ch_PropertyChanged, and RefreshParam detaches that handler while a row reloads.
 */
using Algorithm;
using ParamSetupCommon.Rennelia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Channel;
using ObdeVio;
using FenbeVel;
using ParamSetupCommon;
namespace ParamSetup
{
    /// <summary>
    /// CounterView.xaml 的交互逻辑
    /// </summary>
    public partial class CounterView : UserControl, IChat, IParamSetup, INotifyPropertyChanged
    {
        #region Memberr
        /// <summary>
        /// Used as both the text and the name of the routed commands built in InitCommand.
        /// </summary>
        private const string Copy = "Copy";
        private const string Paste = "Paste";
        /// <summary>
        /// Zero width and height, so a control given this menu shows nothing visible. It is static,
        /// so one instance is shared by every CounterView.
        /// </summary>
        public static ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };

        /// <summary>
        /// These stay null until SetParam stores them.
        /// </summary>
        Common.IHardWareCtrl m_HardWareCtrl;
        Common.IMainController m_MainController;
        IProcessChatEvent m_ProcessChatEvent;
        AnalysisTime m_AnalysisTime;
        /// <summary>
        /// Static properties, so each new CounterView replaces them in InitCommand. The command
        /// bindings themselves are added per instance.
        /// </summary>
        public static RoutedUICommand CopyCmd { get; set; }
        public static RoutedUICommand PastCmd1 { get; set; }
        public static RoutedUICommand PastCmd2 { get; set; }
        public static RoutedUICommand PastCmd3 { get; set; }
        public static RoutedUICommand PastCmd4 { get; set; }
        #endregion
        public CounterView()
        {
            InitializeComponent();
            InitCommand();

            // Created here because DisposeChannels and InitChannel clear and fill these
            // collections without checking for null.
            groupSignals = new Dictionary<int, ObservableCollection<WPFPluse>>();
            Channels = new ObservableCollection<WPFPluse>();
            // Direction labels used by RefreshChat for signal type 52: a value of 0 shows
            // zhengDirection, and any other value shows niDirection.
            zhengDirection = ObdeVio.MultiLanguage.GetText(275);
            niDirection = ObdeVio.MultiLanguage.GetText(276);
            if (ShowChannels == null)
                ShowChannels = new ObservableCollection<WPFPluse>();
            ALL = ObdeVio.MultiLanguage.GetText(21810);
            this.Loaded += new RoutedEventHandler(CounterView_Loaded);
            this.Unloaded += new RoutedEventHandler(CounterView_Unloaded);
            // XAML bindings resolve against this control, so ShowChannels and the other public
            // properties are the binding sources.
            this.DataContext = this;
        }

        #region public
        /// <summary>
        /// Only stores the references, with no checks. InitUI and the event handlers depend on them
        /// afterwards.
        /// </summary>
        public void SetParam(Common.IMainController mIMainController, Common.IHardWareCtrl mIHardWareCtrl, 
            Algorithm.IProcessChatEvent mIProcessChatEvent, Algorithm.AnalysisTime mAnalysisTime)
        {
            m_HardWareCtrl = mIHardWareCtrl;
            m_AnalysisTime = mAnalysisTime;
            m_MainController = mIMainController;
            m_ProcessChatEvent = mIProcessChatEvent;
        }

        /// <summary>
        /// Stops sampling, drops and then re-adds this view in the chat event processing, and
        /// rebuilds the rows only when isLoad is true. Sampling is restarted with ScopSample in
        /// both cases.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            m_MainController.StopSample(false);
            // The removal comes before the add, so a view that is already registered is dropped
            // first rather than added a second time.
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
        /// Detaches the row handlers and empties the collections through DisposeChannels.
        /// </summary>
        public void DisposeControl()
        {
            DisposeChannels();
        }

        /// <summary>
        /// Builds one copy command and four paste commands. All four paste commands share the same
        /// execute and can-execute handlers.
        /// </summary>
        void InitCommand()
        {
            CopyCmd = new RoutedUICommand(Copy, Copy, typeof(CounterView));
            PastCmd4 = new RoutedUICommand(Paste, Paste, typeof(CounterView));
            PastCmd1 = new RoutedUICommand(Paste, Paste, typeof(CounterView));
            PastCmd2 = new RoutedUICommand(Paste, Paste, typeof(CounterView));
            PastCmd3 = new RoutedUICommand(Paste, Paste, typeof(CounterView));

            this.CommandBindings.Add(new CommandBinding(CopyCmd, CopyExecuted));
            CommandBindings.Add(new CommandBinding(
                                   PastCmd4,
                                   new ExecutedRoutedEventHandler(PasteExecuted),
                                   new CanExecuteRoutedEventHandler(PasteCanExecuted)));
            CommandBindings.Add(new CommandBinding(
                                   PastCmd1,
                                   new ExecutedRoutedEventHandler(PasteExecuted),
                                   new CanExecuteRoutedEventHandler(PasteCanExecuted)));
            CommandBindings.Add(new CommandBinding(
                                   PastCmd2,
                                   new ExecutedRoutedEventHandler(PasteExecuted),
                                   new CanExecuteRoutedEventHandler(PasteCanExecuted)));
            CommandBindings.Add(new CommandBinding(
                                   PastCmd3,
                                   new ExecutedRoutedEventHandler(PasteExecuted),
                                   new CanExecuteRoutedEventHandler(PasteCanExecuted)));
        }
        /// <summary>
        /// The setter raises PropertyChanged, so bindings pick up a newly assigned collection, as
        /// on a tab switch or a rebuild. Adds and removes inside the same collection are reported
        /// by ObservableCollection itself.
        /// </summary>
        ObservableCollection<WPFPluse> _showChannels;
        public ObservableCollection<WPFPluse> ShowChannels
        {
            set
            {
                _showChannels = value;
                OnPropertyChanged("ShowChannels");
            }
            get { return _showChannels; }
        }

        /// <summary>
        /// Holds every row across all groups. RefreshChat, DisposeChannels and the reset menu walk
        /// this list, not ShowChannels.
        /// </summary>
        ObservableCollection<WPFPluse> Channels { set; get; }
        /// <summary>
        /// A plain auto-property, so changing it raises no change notification.
        /// </summary>
        public WPFPluse SelectedChannel { set; get; }
        string ALL;
        /// <summary>
        /// Keys run from 0 in the order parseChannels enumerates its group IDs, so each key matches
        /// a tab index in tabGroup.
        /// </summary>
        Dictionary<int, ObservableCollection<WPFPluse>> groupSignals;
        private string zhengDirection;
        private string niDirection;
        void InitChannel()
        {
            // The sensor column stays hidden at zero width unless some counter channel has
            // m_IsSwitchPulseToRennelia set. One match is enough, so the loop stops at the first.
            sensorTypeColumn.Width = 0.0;
            // Old rows and their handlers are cleared first, so a rebuild triggered from
            // ch_PropertyChanged neither duplicates rows nor leaves handlers on discarded rows.
            DisposeChannels();
            List<HardChannel> hardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE);
            // The group tabs start hidden and become visible below only when more than one group
            // exists. If no channels are returned, the view is left empty with the tabs hidden.
            spGroup.Visibility = Visibility.Collapsed;
            if (hardChannels == null || hardChannels.Count == 0)
                return;
            #region 第二路计数器设置是否为转速传感器
            foreach (HardChannel lChannel in hardChannels)
            {
                Channel.PulseCounterChnParam pulseCounterChnParam;
                // Channels whose m_MeasureInfo is not a PulseCounterChnParam are skipped by this
                // check.
                if (lChannel.m_MeasureInfo as Channel.PulseCounterChnParam == null)
                    continue;
                else
                    pulseCounterChnParam= (lChannel.m_MeasureInfo as Channel.PulseCounterChnParam);
                if ((pulseCounterChnParam).m_IsSwitchPulseToRennelia)
                {
                    //计数板第二路的输入一定转速传感器，将该列改为转速信号源
                    sensorTypeColumn.Width = 140.0;
                    break;
                }
            }
            #endregion

            // Keyed by m_nChannelGroupID, so hardware channels that share a group ID end up in one
            // list.
            Dictionary<int, ObservableCollection<WPFPluse>> parseChannels = new Dictionary<int, ObservableCollection<WPFPluse>>();
            foreach (HardChannel hardChannel in hardChannels)
            {
                if (hardChannel.IsPulseCounter())
                {
                    ObservableCollection<WPFPluse> channels = new ObservableCollection<WPFPluse>();
                    List<Signal> signals = m_AnalysisTime.GetSignalsBaseHardChannel(hardChannel);
                    // A null signal list adds nothing for that channel. An empty list still stores
                    // an empty collection under the group ID when that ID is not yet present.
                    if (signals != null)
                    {
                        foreach (Signal signal in signals)
                        {
                            WPFPluse pulseChannel;
                            // A signal with no matching group gets no row.
                            Group group= m_AnalysisTime.FindGroup(signal.GetSignalType(),signal.GetSerialNumber());
                            if(group==null)
                                continue;
                            pulseChannel = WPFPluse.CreateWPFChannel(m_MainController, hardChannel, signal, group);
                            channels.Add(pulseChannel);
                            Channels.Add(pulseChannel);
                            // Each new row gets ch_PropertyChanged attached. DisposeChannels
                            // detaches it again.
                            AddPropertyChangedEvent(pulseChannel);
                        }
                        // Example: hardware channels A and B both have group ID 3. A's collection
                        // is stored under key 3, and B's rows are then appended to that same
                        // collection.
                        if (parseChannels.ContainsKey(hardChannel.m_nChannelGroupID))
                        {
                            foreach (var item in channels)
                            {
                                parseChannels[hardChannel.m_nChannelGroupID].Add(item);
                            }
                        }
                        else
                            parseChannels[hardChannel.m_nChannelGroupID] = channels;
                    }
                }
            }

            // Renumbers the groups from zero. For example, group IDs 2 and 5 become keys 0 and 1,
            // which get tab headers "1" and "2" followed by text 21809.
            int nCount = 0;
            foreach (int index in parseChannels.Keys)
            {
                // groupSignals was cleared by DisposeChannels, so no keys from an earlier build
                // remain.
                groupSignals[nCount++] = parseChannels[index];
            }
            if (groupSignals.Keys.Count > 1)
            {
                spGroup.Visibility = Visibility.Visible;
                // The handler is detached while the tabs are cleared and refilled, so these
                // changes do not run tabGroup_SelectionChanged, which indexes groupSignals by
                // SelectedIndex.
                tabGroup.SelectionChanged -= new SelectionChangedEventHandler(tabGroup_SelectionChanged);
                tabGroup.Items.Clear();
                foreach (int index in groupSignals.Keys)
                {
                    TabItem lItem = new TabItem();
                    lItem.Header = Convert.ToString(index + 1) + ObdeVio.MultiLanguage.GetText(21809);
                    lItem.Style =(Style)FindResource("DHTabItemStyle2");
                    tabGroup.Items.Add(lItem);
                }
                tabGroup.SelectionChanged += new SelectionChangedEventHandler(tabGroup_SelectionChanged);
            }
            // The first group is shown. A single group is shown without tabs.
            if (groupSignals.Keys.Count > 0)
            {
                // A copy is made, so clearing ShowChannels later does not empty the list held in
                // groupSignals.
                ShowChannels = new ObservableCollection<WPFPluse>(groupSignals[0]);
            }
        }
        /// <summary>
        /// Callbacks handed to EditCounterWindow, so the dialog can attach or detach this view's
        /// handler on the rows it moves between.
        /// </summary>
        private void edit_RegisterEvent(WPFPluse chn)
        {
            AddPropertyChangedEvent(chn);
        }
        private void edit_UnRegisterEvent(WPFPluse chn)
        {
            RemovePropertyChangedEvent(chn);
        }
        /// <summary>
        /// A null row is ignored. Each call adds one more subscription, so every add has to be
        /// paired with a RemovePropertyChangedEvent call.
        /// </summary>
        void AddPropertyChangedEvent(WPFPluse chn)
        {
            if (chn != null)
                chn.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
        }

        /// <summary>
        /// Removes one matching subscription of ch_PropertyChanged. Removing a handler that is not
        /// attached has no effect.
        /// </summary>
        void RemovePropertyChangedEvent(WPFPluse chn)
        {
            if (chn != null)
                chn.PropertyChanged -= new PropertyChangedEventHandler(ch_PropertyChanged);
        }
        #endregion

        #region CollectionTemplateChannelKey
        /// <summary>
        /// These handlers only mark the routed event as handled, which stops it from routing
        /// further. No clipboard work happens here.
        /// </summary>
        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }
        private void PasteCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
        }
        private void PasteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region events
        /// <summary>
        /// Only the chat registration is dropped here. Re-registration happens in InitUI, not in
        /// Loaded.
        /// </summary>
        void CounterView_Unloaded(object sender, RoutedEventArgs e)
        {
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
        }

        void CounterView_Loaded(object sender, RoutedEventArgs e)
        {
            SetPopupPlacementTarget();
        }
        /// <summary>
        /// Anchors each popup to its button, so the popup opens next to that button.
        /// </summary>
        void SetPopupPlacementTarget()
        {
            popONOff.PlacementTarget = btnONOff;
            popSetUp.PlacementTarget = btnSetUp;
        }
        void tabGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            // The tabs were added in key order, so SelectedIndex maps directly to a groupSignals
            // key.
            ShowChannels = new ObservableCollection<WPFPluse>(groupSignals[tabGroup.SelectedIndex]);
        }
        /// <summary>
        /// Reacts only to SignalStatus and SensorType changes on a row. Other property names are
        /// ignored.
        /// </summary>
        void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WPFPluse chData = sender as WPFPluse;
            string proName = e.PropertyName;
            if (proName == "SignalStatus")
            {
                // Passes true when SignalStatus equals 1, and false for any other value.
                WPFPluse.ModifyChannelStatus(m_MainController, new List<WPFPluse>() { chData }, chData.SignalStatus == 1);
            }
            else if (proName == "SensorType")
            {
                try
                {
                    // Text 21829 is shown before the write, and text 21830 is shown once the write
                    // has succeeded.
                    m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(21829), false);
                    m_MainController.StopSample(false);
                    // A sensor type change stops sampling, writes parameter 207 with the mapped
                    // type, rebuilds every row and restarts sampling. Any exception is shown to the
                    // user, and the tip is always hidden and sampling restarted in finally.
                    m_HardWareCtrl.ModifyParam(chData.m_HardChannel, 207, ParamSetupCommon.SensorTypeHelper.GetSensorType(chData.SensorType).ToString(), true, true);
                    m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(21830), false);
                    // Rebuilds all rows, so the row that raised this event is replaced by a new
                    // WPFPluse.
                    InitChannel();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    m_MainController.HideTip();
                    m_MainController.ScopSample();
                }
            }
        }
        #endregion

        /// <summary>
        /// Return commits the text the same way losing focus does. The null event args are not read
        /// by SignalDetail_LostFocus.
        /// </summary>
        private void SignalDetail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                SignalDetail_LostFocus(sender, null);
        }

        /// <summary>
        /// Writes the box text to the bound row through ModifyDetail, then reloads the row with its
        /// handler detached. Nothing happens if the DataContext is not a WPFPluse.
        /// </summary>
        private void SignalDetail_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
            string chanValue=tb.Text;
            if (tb.DataContext is WPFPluse)
            {
                WPFPluse chData = tb.DataContext as WPFPluse;
                chData.ModifyDetail(chanValue);
                RefreshParam(chData);
            }
        }

        /// <summary>
        /// The popup opens on hover, toggles on a click of the button or its image, and closes on
        /// leaving the popup or when Grid_MouseMove sees the pointer move away from the button.
        /// </summary>
        private void btnONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!popONOff.IsOpen)
                popONOff.IsOpen = true;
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

        /// <summary>
        /// Applies only to the rows of the current tab. The first menu item switches them on, and
        /// any other item switches them off.
        /// </summary>
        private void ItemsONOff_Click(object sender, RoutedEventArgs e)
        {
            if (ShowChannels.Count == 0)
                return ;
            bool isOpen = ItemsONOff.Items.IndexOf(e.OriginalSource) == 0;
            // One call covers the whole shown list, and each row is then reloaded so its display
            // follows the new state.
            WPFPluse.ModifyChannelStatus(m_MainController, ShowChannels, isOpen);
            foreach (WPFPluse chData in ShowChannels)
            {
                RefreshParam(chData);
            }
        }

        private void btnSetUp_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!popSetUp.IsOpen)
                popSetUp.IsOpen = true;
        }

        private void btnSetUp_Click(object sender, RoutedEventArgs e)
        {
            popSetUp.IsOpen = !popSetUp.IsOpen;
        }

        private void SetUpImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            popSetUp.IsOpen = !popSetUp.IsOpen;
        }
        
        private void popSetUp_MouseLeave(object sender, MouseEventArgs e)
        {
            popSetUp.IsOpen = false;
        }

        /// <summary>
        /// Only the menuReset item acts. It writes parameter 72 to every online EXTRA_PLUS channel
        /// while sampling is stopped, then reloads every row in Channels, across all groups.
        /// </summary>
        private void ItemsSetUp_Click(object sender, RoutedEventArgs e)
        {
            MenuItem source = e.OriginalSource as MenuItem;
            if (source != menuReset)
                return;
            List<HardChannel> hchns= m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE);
            if (hchns == null || hchns.Count <= 0)
                return;
            m_MainController.StopSample(false);
            // All ON writes finish before any OFF write begins. With two channels A and B, the
            // order is ON A, ON B, OFF A, OFF B.
            hchns.ForEach(hardChannel =>
            {
                m_HardWareCtrl.ModifyParam(new Channel.Channel_Key(hardChannel), 72, "ON", true, true);
            });
            hchns.ForEach(hardChannel =>
            {
                m_HardWareCtrl.ModifyParam(new Channel.Channel_Key(hardChannel), 72, "OFF", true, true);
            });
            m_MainController.ScopSample();
            foreach (WPFPluse chData in Channels)
            {
                RefreshParam(chData);
            }
        }

        /// <summary>
        /// The handler is detached during ch.RefreshParam, so property changes raised by the reload
        /// do not reach ch_PropertyChanged and are not written back. The handler is reattached
        /// afterwards even if the row had none before.
        /// </summary>
        private void RefreshParam(WPFPluse ch)
        {
            if (ch != null)
            {
                ch.PropertyChanged -= new PropertyChangedEventHandler(ch_PropertyChanged);
                ch.RefreshParam();
                ch.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
            }
        }

        /// <summary>
        /// Closes the popup when the pointer, measured relative to the button, is above the button,
        /// or to its left or right while above the button's bottom edge. A pointer below the
        /// button, over the popup, keeps it open.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            Button btn = null;
            Popup pop = null;
            if (grid == null)
                return;
            if (grid == onOffGrid)
            {
                btn = btnONOff;
                pop = popONOff;
            }
            else if (grid == setUpfGrid)
            {
                btn = btnSetUp;
                pop = popSetUp;
            }
            else
            {
                return;
            }

            Point p = e.GetPosition(btn);
            // Here && binds tighter than ||. Example with an 80×30 button: the point (-5, 10)
            // closes the popup, while (40, 50) leaves it open.
            if (p.X < 0 && p.Y < btn.ActualHeight||
                p.Y < 0 ||
                p.X > btn.ActualWidth && p.Y < btn.ActualHeight)
                pop.IsOpen = false;
        }
        /// <summary>
        /// Passes the row's current ARGB value to ElriTix.GetColor, assigns the returned color to
        /// the row, and stores that color's ARGB value through ModifyColor.
        /// </summary>
        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
                return;
            int colorArgb;
            WPFPluse chData = tb.DataContext as WPFPluse;
            colorArgb = chData.Color.ToArgb();
            chData.Color = ElriTix.GetColor(colorArgb);
            colorArgb = chData.Color.ToArgb();
            chData.ModifyColor(colorArgb);
        }

        /// <summary>
        /// Opens an editor for the clicked row, together with the rows of the current tab that
        /// share its sensor type. Rennelia and Torgue rows open QuaroLioWindow, and all other rows
        /// open EditCounterWindow.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
                return;
            WPFPluse chData= tb.DataContext as WPFPluse;
            if (chData != null)
            {
                SensorTypeEnum sensorTypeEnum = chData.GetSensorTypeEnum();
                List<WPFPluse> chs = GetChannels(sensorTypeEnum);
                if (sensorTypeEnum == SensorTypeEnum.Rennelia || sensorTypeEnum == SensorTypeEnum.Torgue)
                {
                    WPFRennelia curRennelia = null;
                    List<WPFRennelia> tachos = new List<WPFRennelia>();
                    WPFRennelia rennelia = null;
                    foreach (WPFPluse chan in chs)
                    {
                        // The rennelia instance comes back as out, and only channels for which it is
                        // created are listed. curRennelia stays null if the clicked channel gets
                        // none.
                        bool create = ParamSetupCommon.Rennelia.WPFRennelia.CreateWPFRennelia(m_MainController, m_AnalysisTime,
                        chan.m_HardChannel, chan.Signal, out rennelia);
                        if (create)
                        {
                            if (chan == chData)
                                curRennelia = rennelia;
                            tachos.Add(rennelia);
                        }
                    }
                    // The collection view starts on the clicked channel's rennelia so the dialog
                    // opens on that entry.
                    ListCollectionView renneliaCollection = new ListCollectionView(tachos);
                    renneliaCollection.MoveCurrentTo(curRennelia);
                    // The dialog is owned by the main window and shown modally. The return keeps
                    // the counter editor below from also opening.
                    QuaroLioWindow tC = new QuaroLioWindow();
                    tC.Owner = Application.Current.MainWindow;
                    tC.SetChannel(curRennelia,
                        m_MainController, renneliaCollection, m_ProcessChatEvent);
                    tC.ShowDialog();
                    return;
                }
                // The view's handler is detached while the edit dialog is modal. The dialog
                // attaches and detaches it through RegisterEvent and UnRegisterEvent, and it is
                // reattached to the channel shown last once ShowDialog returns.
                RemovePropertyChangedEvent(chData);
                EditCounterWindow editWin=new EditCounterWindow();
                editWin.RegisterEvent += new Action<WPFPluse>(edit_RegisterEvent);
                editWin.UnRegisterEvent += new Action<WPFPluse>(edit_UnRegisterEvent);

                // The view spans the same-type rows of the current tab, with the clicked row as
                // current, so the dialog can step between them.
                ListCollectionView cCollection = new ListCollectionView(chs);
                cCollection.MoveCurrentTo(chData);
                editWin.SetChannel(chData, m_MainController, m_HardWareCtrl, cCollection);
                editWin.Owner = Application.Current.MainWindow;

                editWin.ShowDialog();
                AddPropertyChangedEvent(editWin.channel);
            }
        }
        /// <summary>
        /// Filters ShowChannels only, keeps their order, and includes the clicked row itself.
        /// </summary>
        List<WPFPluse> GetChannels(SensorTypeEnum sensorTypeEnum)
        {
            List<WPFPluse> channels = new List<WPFPluse>();
            foreach (WPFPluse chan in ShowChannels)
            {
                if (chan.GetSensorTypeEnum() == sensorTypeEnum)
                    channels.Add(chan);
            }
            return channels;
        }
        #region IChat
        /// <summary>
        /// For each row that has a signal, the value is chosen by kind: type 52 shows a direction
        /// label, time-serial signals show the first value read from the buffer, and stat-serial
        /// signals show the last stat value. Any other signal leaves the row's value unchanged.
        /// </summary>
        public void RefreshChat()
        {
            if (Channels == null)
                return;
            if (Channels.Count == 0)
                return;
            WPFPluse wpfPluse;
            Signal lSignal;
            int signalType;
            long lBufferEndPos, lTimeBufferEndPos, readCount;
            float[] data = null, timeData = null;

            using (IEnumerator<WPFPluse> pulses = Channels.GetEnumerator())
            {
                while (pulses.MoveNext())
                {
                    wpfPluse = pulses.Current;
                    lSignal = wpfPluse.Signal;
                    if (lSignal == null)
                        continue;

                    signalType = lSignal.GetSignalType();
                    if (signalType == 52)
                    {
                        // When GetDataType returns 2, the direction comes from the last stat
                        // value. Otherwise it comes from the serial buffer.
                        if (lSignal.GetDataType() == 2)
                            wpfPluse.Value = lSignal.GetLastStatBufferValue() == 0 ? zhengDirection : niDirection;
                        else
                        {
                            lBufferEndPos = lSignal.GetSerialBufferEndPos();
                            // An end position of 0 or less skips the read, so the previous value
                            // stays on screen.
                            if (lBufferEndPos > 0)
                            {
                                // Both arrays are reset before each read, so the call does not
                                // start from the arrays of the previous row.
                                data = null;
                                timeData = null;
                                readCount = lSignal.ReadSerialDataFromBuffer(0, lBufferEndPos - 1, 1, ref data, ref timeData, false);
                                // Only data[0] is used, and only when the read returned at least
                                // one value.
                                if (readCount > 0) wpfPluse.Value = (data[0]==0 ? zhengDirection : niDirection);
                            }
                        }
                    }
                    else if (lSignal.IsTimeSerial())
                    {
                        lTimeBufferEndPos = lSignal.GetSerialBufferEndPos();
                        if (lTimeBufferEndPos > 0)
                        {
                            data = null;
                            timeData = null;
                            readCount = lSignal.ReadSerialDataFromBuffer(0, lTimeBufferEndPos - 1, 1, ref data, ref timeData, false);
                            if (readCount > 0) wpfPluse.Value = data[0].ToString();
                        }
                    }
                    else if (lSignal.IsStatSerial())
                    {
                        wpfPluse.Value = lSignal.GetLastStatBufferValue().ToString();
                    }
                }
            }
        }

        /// <summary>
        /// These members do no work. PrepareSample and EndSample return true, so this view does not
        /// hold back the start or end of sampling.
        /// </summary>
        public void WaitChatRefresh()
        {
        }

        /// <summary>
        /// 命令开始采样前，处理采集
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        /// <summary>
        /// 命令结束采样前，处理采集
        /// </summary>
        /// <returns></returns>
        public bool EndSample()
        {
            return true;
        }

        #region 无参
        /// <summary>
        /// 命令重新计算前处理工作
        /// </summary>
        public void StartReCal(List<string> ListRunNumber)
        {
        }

        /// <summary>
        /// 命令重新计算后处理工作
        /// </summary>
        public void EndReCal(List<string> ListRunNumber)
        {
        }

        /// <summary>
        /// 取取最小的连续数据
        /// </summary>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }
        #endregion
        /// <summary>
        /// Handlers are detached while Channels still holds the rows, since clearing it first would
        /// leave no references to detach from. ShowChannels is cleared in place, so its bindings
        /// see the reset.
        /// </summary>
        void DisposeChannels()
        {
            using (IEnumerator<WPFPluse> enumerator = Channels.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    WPFPluse wpfPluse = enumerator.Current;
                    RemovePropertyChangedEvent(wpfPluse);
                }
            }
            groupSignals.Clear();
            Channels.Clear();
            ShowChannels.Clear();
        }
        #endregion

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. Nothing checks that the name matches a real
        /// property.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
