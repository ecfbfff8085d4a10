/*
 * Edits one CAN message in a draggable dialog. It shows the message's header fields, lists its
 * channels sorted by ID, and draws a 9x9 grid for the data bytes that colors each bit by the
 * channel that occupies it. SetParam must be called before the window is used: it stores the
 * message and its hardware context, clones the channel's CAN parameters, and then runs IntUI.
 * IntUI rebuilds every view between RemoveEvents and AddEvents, selects the first channel, and
 * then enables or disables all editing controls according to the main controller.
 */
#pragma warning disable 1591

namespace ParamSetup {
    using Algorithm;
    using Channel;
    using Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// EditCanWindow
    /// </summary>
    public partial class EditCanWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private const int MAX_CHANNEL_COUNT = 64;
        
        private const int COLUMNCOUNT = 8;
        
        private WPFMessage m_WPFMessage;
        
        private HardChannel m_HardChannel;
        
        private IHardWareCtrl m_HardWareCtrl;
        
        private IMainController m_MainController;
        
        private List<WPFMessage> WPFMessagelst;
        
        private Signal m_SelectedSignal;
        
        /// <summary>
        /// The bit grid is 8x8 data cells plus one header row and one header column, so
        /// RefreshChannelCanUI builds 81 entries.
        /// </summary>
        private WPFChannel m_SelectedChannel;
        
        private bool m_IsHex;
        
        /// <summary>
        /// Holds a clone of the hardware channel's CANChnParam, taken in SetParam before any edits
        /// are made in this window.
        /// </summary>
        private CANChnParam backupCANChnParam;
        
        private bool _IsCanModifyParam = true;
        
        private PropertyChangedEventHandler propertyChanged;
        
        private UniformGrid m_UniformGrid;

        private ObservableCollection<WPFShowChannel> showChannels;

        private ObservableCollection<WPFChannelSet> channelSets;

        /// <summary>
        /// Bound to dgChnlst. It holds one WPFShowChannel wrapper per channel of the message, in ID
        /// order.
        /// </summary>
        private ObservableCollection<WPFShowChannel> ShowChannels {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return showChannels;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                showChannels = value;
            }
        }

        /// <summary>
        /// Bound to lbChnlst. It holds the 81 header and bit cells of the byte grid.
        /// </summary>
        private ObservableCollection<WPFChannelSet> ChannelSets {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return channelSets;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                channelSets = value;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EditCanWindow() {
            InitializeComponent();
            // The collections are created and bound once here. Later refreshes clear and refill
            // the same instances, so the bindings never need to be reassigned.
            ShowChannels = new ObservableCollection<WPFShowChannel>();
            ChannelSets = new ObservableCollection<WPFChannelSet>();
            lbChnlst.ItemsSource = ChannelSets;
            dgChnlst.ItemsSource = ShowChannels;
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(EditCounterWindow_MouseLeftButtonDown);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void EditCounterWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Dragging starts only for clicks in a strip 20 pixels high across the full width. A
            // click at y=15 moves the window; a click at y=25 does nothing.
            System.Windows.Rect rect = new System.Windows.Rect(0, 0, this.ActualWidth, 20);
            if (rect.Contains(e.GetPosition(this))) {
                this.DragMove();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void SetParam(WPFMessage Message, HardwareInfo _BaseInfo, bool _isHex) {
            m_HardWareCtrl = Message.m_HardwareInfo.m_HardWareCtrl;
            m_MainController = Message.m_HardwareInfo.m_MainController;
            m_WPFMessage = Message;
            m_HardChannel = Message.m_HardwareInfo.m_HardChannel;
            WPFMessagelst = Message.lstMsg;
            m_IsHex = _isHex;
            // If m_MeasureInfo is not a CANChnParam, the cast yields null and the Clone call
            // throws before IntUI runs.
            backupCANChnParam = (m_HardChannel.m_MeasureInfo as Channel.CANChnParam).Clone() as Channel.CANChnParam;
            IntUI();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void IntUI() {
            // The views are refreshed in this order because RefreshChannelCanUI reads LstChannel
            // after RefreshChannelListUI has sorted it.
            this.RemoveEvents();
            this.InitMessageSetUI();
            this.RefreshChannelListUI();
            this.RefreshChannelCanUI();
            AddEvents();
            // A first row is selected only when the message has at least one channel.
            if (ShowChannels.Count > 0) {
                dgChnlst.SelectedIndex = 0;
            }
            this.SetIsCanModifyParam();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void SetIsCanModifyParam() {
            // Without a main controller the flag keeps its current value, which starts as true, so
            // every field stays editable.
            if ((m_MainController == null)) {
                return;
            }
            IsCanModifyParam = WPFMessage.GetIsCanModifyParam(m_MainController);
        }
        
        private bool IsCanModifyParam {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return _IsCanModifyParam;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                // The early return means control states change only on a real change. Because the
                // field starts true, assigning true the first time leaves the controls untouched.
                if ((_IsCanModifyParam == value)) {
                    return;
                }
                _IsCanModifyParam = value;
                tbMessageName.IsEnabled = value;
                tbMessageID.IsEnabled = value;
                cbMessageType.IsEnabled = value;
                tbMessageLength.IsEnabled = value;
                tbMessageOutPutCyc.IsEnabled = value;
                btAdd.IsEnabled = value;
                btRemove.IsEnabled = value;
                tbChannelName.IsEnabled = value;
                cbChannelUnit.IsEnabled = value;
                ColorBlock.IsEnabled = value;
                cbValueType.IsEnabled = value;
                cbOutputChn.IsEnabled = value;
                cbDataFormat.IsEnabled = value;
                cbDataType.IsEnabled = value;
                tbStartPosion.IsEnabled = value;
                tbLength.IsEnabled = value;
                tbCoefficient.IsEnabled = value;
                tbOffset.IsEnabled = value;
                tbMaxValue.IsEnabled = value;
                tbMinValue.IsEnabled = value;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitMessageSetUI() {
            tbMessageName.Text = m_WPFMessage.MsgName;
            tbMessageID.Text = m_WPFMessage.ID.ToString();
            // The combo index is the enum value cast to int, so the combo's item order must match
            // the enum's order.
            cbMessageType.SelectedIndex = ((int)(m_WPFMessage.messageType));
            tbMessageLength.Text = m_WPFMessage.DataLength.ToString();
            cbChannelUnit.ItemsSource = IniCfgQuery.m_lstUnit;
            // The output cycle row is shown and filled only when IsRx is false; for receive
            // messages it is collapsed and the cycle text is left unset.
            if ((m_WPFMessage.IsRx == false)) {
                gdOutPutCyc.Visibility = System.Windows.Visibility.Visible;
                tbMessageOutPutCyc.Text = m_WPFMessage.OutPutCyc.ToString();
            }
            else {
                gdOutPutCyc.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshChannelListUI() {
            // An empty channel list still clears the grid, which leaves it empty.
            ShowChannels.Clear();
            if ((m_WPFMessage.LstChannel.Count == 0)) {
                return;
            }
            // This sorts the message's own LstChannel in place, so the message's stored order
            // changes, not just the display.
            m_WPFMessage.LstChannel.Sort(new Comparison<WPFChannel>(SortChannel));
            for (int i = 0; i < m_WPFMessage.LstChannel.Count; i++) {
                WPFShowChannel showChannel = new WPFShowChannel(m_WPFMessage.LstChannel[i]);
                ShowChannels.Add(showChannel);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SortChannel(WPFChannel item1, WPFChannel item2) {
            int id1 = item1.ID;
            int id2 = item2.ID;
            if ((id1 > id2)) {
                return 1;
            }
            if ((id1 < id2)) {
                return -1;
            }
            return 0;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshChannelCanUI() {
            ChannelSets.Clear();
            // The 9 rows and 9 columns are one header row and one header column plus 8 bytes of 8
            // bits.
            int columnCount = 9;
            int rowCount = 9;

            // The top-left corner is a header cell with no Value set.
            WPFChannelSet cornerSet = new WPFChannelSet();
            cornerSet.Type = SetType.headerSet;
            ChannelSets.Add(cornerSet);

            // Column headers run from bit 7 down to bit 0, left to right.
            for (int bit = 7; bit >= 0; bit--) {
                WPFChannelSet headerSet = new WPFChannelSet();
                headerSet.Value = bit.ToString();
                headerSet.Type = SetType.headerSet;
                headerSet.Brush = Brushes.Transparent;
                ChannelSets.Add(headerSet);
            }

            for (int row = 1; row < rowCount; row++) {
                // Each row starts at its byte's highest bit and counts down. Row 1 covers 7 to 0
                // and row 8 covers 63 to 56, so a cell's Posion is byte index times 8 plus bit
                // number.
                int position = row * 8 - 1;
                for (int column = 0; column < columnCount; column++) {
                    if (column == 0) {
                        WPFChannelSet rowHeader = new WPFChannelSet();
                        // The row header shows the byte index, which is row minus 1, so the rows
                        // read 0 to 7.
                        rowHeader.Value = (row - 1).ToString();
                        rowHeader.Type = SetType.headerSet;
                        rowHeader.Brush = Brushes.Transparent;
                        ChannelSets.Add(rowHeader);
                    }
                    else {
                        WPFChannelSet cell = new WPFChannelSet();
                        cell.Posion = position;
                        cell.Type = SetType.Non;
                        cell.Value = position.ToString();
                        ChannelSets.Add(cell);
                        position--;
                    }
                }
            }

            foreach (WPFChannel chn in m_WPFMessage.LstChannel) {
                // This runs before AllPosion is read for each channel, using the fixed arguments
                // -1, -1 and chnDataFormat.Null.
                CalWpfChannelPosion(chn, -1, -1, chnDataFormat.Null);
                foreach (int pos in chn.AllPosion) {
                    foreach (WPFChannelSet set in ChannelSets) {
                        if (set.Posion != pos) {
                            continue;
                        }
                        // Header cells never set Posion, so this check stops one from being
                        // colored if its default Posion matches a channel bit. Where channels
                        // overlap, the channel later in the list sets the final brush.
                        if (set.Type != SetType.headerSet) {
                            set.Brush = chn.ForeBrush;
                            set.Type = SetType.contentSet;
                        }
                    }
                }
            }
            // Nine rows of 25 pixels plus 10 gives a height of 235.
            lbChnlst.Height = ((rowCount * 25) 
                        + 10);
        }
    }
}
