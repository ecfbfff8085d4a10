/*
 * Code-behind for a dialog that edits one CAN message and the signal channels packed into its 64
 * data bits. SetParam loads the message and calls IntUI, which fills the message fields, the
 * channel list and an 8×8 bit map of the data bytes, then attaches the message-level handlers.
 * Each handler parses its control, writes the value straight into the WPFMessage or the selected
 * WPFChannel, and calls ModifyCANMessageParam or ModifyCANSignalParam with the matching parameter
 * type. Channel handlers find the channel with LstChannel[dgChnlst.SelectedIndex], which relies on
 * the list rows being rebuilt from LstChannel in the same ID-sorted order. Handlers are detached
 * while controls are filled from code, so that filling a control does not write a value back.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Algorithm;
using ObdeVio;
using Channel;
using Common;

namespace ViewControl
{
    /// <summary>
    /// EditCanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditCanWindow : Window
    {
        /// <summary>
        /// The two collections are created and bound once here. Later refreshes clear and refill
        /// them rather than replacing them, so the ItemsSource bindings stay valid. SetParam fills
        /// them with data.
        /// </summary>
        public EditCanWindow()
        {
            InitializeComponent();

            ShowChannels = new ObservableCollection<WPFShowChannel>();
            ChannelSets = new ObservableCollection<WPFChannelSet>();

            lbChnlst.ItemsSource = ChannelSets;
            dgChnlst.ItemsSource = ShowChannels;

            // Only the left button is handled, because DragMove needs the left button to be down
            // when it is called.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditCounterWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// Presses inside a strip across the top of the window, 20 device-independent units high
        /// and the window's width, start a drag. Presses anywhere else are left to the controls
        /// under them.
        /// </summary>
        private void EditCounterWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// Takes the controller and hardware channel from the message's own hardware info.
        /// WPFMessagelst becomes the sibling message list that the name and ID duplicate checks
        /// scan. IntUI runs at the end, so this has to be called once after construction and before
        /// the dialog is shown.
        /// </summary>
        public void SetParam(WPFMessage Message, HardwareInfo _BaseInfo)
        {
            m_MainController = Message.m_HardwareInfo.m_MainController;
            m_WPFMessage = Message;
            m_HardChannel = Message.m_HardwareInfo.m_HardChannel;
            WPFMessagelst = Message.lstMsg;
            IntUI();
        }
        /// <summary>
        /// Stores the collection of all messages. GetWPFChnFromName, GetSendRelChn,
        /// GetAllHasRelatedStr and GetSendRelMess iterate it, so it has to be set before any
        /// relation control is used.
        /// </summary>
        public void SetAllMessage(ObservableCollection<WPFMessage> obsMessages)
        {
            m_ObsMessages = obsMessages;
        }
        /// <summary>
        /// Removing handlers that were never added does nothing, so the first load can also start
        /// with RemoveEvents. The handlers are attached only after the fields, the list and the bit
        /// map have been filled, so none of those assignments is saved back.
        /// </summary>
        private void IntUI()
        {
            RemoveEvents();//同样的原因，这两行的顺序要注意
            InitMessageSetUI();
            RefreshChannelListUI();
            RefreshChannelCanUI();
            AddEvents();
            // AddEvents has already run, so this selection fires dgChnlst_SelectionChanged. That
            // handler calls RefreshChnSetUI, and the channel editor opens on the first row.
            if (ShowChannels.Count > 0)
            {
                dgChnlst.SelectedIndex = 0;
            }

            if (WPFMessagelst.Count > 0)
            {
                // The setter changes controls only when the value differs from the current flag,
                // which starts as true. A true value therefore leaves every control enabled, and
                // false disables the whole editing set.
                IsCanModifyParam = WPFMessagelst[0].CanModify;//加载用户名单，赋值CanModify属性，作为是否可以修改的标记
            }
        }

        private ObservableCollection<WPFShowChannel> ShowChannels
        { get; set; }

        private ObservableCollection<WPFChannelSet> ChannelSets
        { get; set; }


        /// <summary>
        /// Backing flag for IsCanModifyParam. It starts true, which matches controls that are
        /// enabled by default.
        /// </summary>
        bool _IsCanModifyParam = true;
        /// <summary>
        /// Enables or disables every editable message and channel control together. The setter
        /// returns early when the value is unchanged, so assigning the same value again costs
        /// nothing.
        /// </summary>
        private bool IsCanModifyParam
        {
            set
            {
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;

                    tbMessageName.IsEnabled = value;
                    tbMessageID.IsEnabled = value;
                    cbMessageType.IsEnabled = value;
                    tbMessageLength.IsEnabled = value;
                    tbMessageOutPutCyc.IsEnabled = value;
                    btAdd.IsEnabled = value;
                    btRemove.IsEnabled = value;
                    tbChannelName.IsEnabled = value;
                    cbValueType.IsEnabled = value;
                    cbOutputChn.IsEnabled = value;
                    cbDataFormat.IsEnabled = value;
                    cbDataType.IsEnabled = value;
                    tbStartPosion.IsEnabled = value;
                    tbLength.IsEnabled = value;
                    tbCoefficient.IsEnabled = value;
                    tbOffset.IsEnabled = value;
                    tbOutputValue.IsEnabled = value;
                    btnOK.IsEnabled = value;
                    ckIsUseRelate.IsEnabled = value;
                    cbRelation.IsEnabled = value;
                    tbMultipleValue.IsEnabled = value;
                    cbRelateMess.IsEnabled = value;
                    cbRelateChn.IsEnabled = value;

                    ckIsUseCycleSend.IsEnabled = value;
                    tbStartValue.IsEnabled = value;
                    tbEndValue.IsEnabled = value;
                    tbSpace.IsEnabled = value;
                }
            }
            get { return _IsCanModifyParam; }
        }

        private void InitMessageSetUI()
        {
            //CAN报文设置
            tbMessageName.Text = m_WPFMessage.MsgName;
            // The ID box shows the hex text stored in HexaId; tbID_LostFocus compares against that
            // same text.
            tbMessageID.Text = m_WPFMessage.HexaId.ToString();
            // The combo index is the MessageType enum value cast to int, so the combo items must
            // be listed in enum order. cbType_SelectionChanged casts back the same way.
            cbMessageType.SelectedIndex = (int)m_WPFMessage.messageType;
            tbMessageLength.Text = m_WPFMessage.DataLength.ToString();

            //发送报文设置
            if (m_WPFMessage.IsRx == true)
            {
                gdOutPutCyc.Visibility = Visibility.Hidden;
            }
            else
            {
                gdOutPutCyc.Visibility = Visibility.Visible;
                tbMessageOutPutCyc.Text = m_WPFMessage.OutPutCyc.ToString();
            }
        }

        /// <summary>
        /// Sorts the message's own LstChannel in place by ID, then wraps each channel in a
        /// WPFShowChannel. Row i of dgChnlst is therefore LstChannel[i], and every channel handler
        /// depends on that. An empty channel list leaves the grid empty.
        /// </summary>
        private void RefreshChannelListUI()
        {
            ShowChannels.Clear();
            if (m_WPFMessage.LstChannel.Count == 0)
            {
                return;
            }
            // The sort changes the order of the shared list itself, not a copy, so later code sees
            // channels in ID order.
            m_WPFMessage.LstChannel.Sort(this.SortChannel);

            for (int i = 0; i < m_WPFMessage.LstChannel.Count; i++)
            {
                WPFShowChannel SCh = new WPFShowChannel(m_WPFMessage.LstChannel[i]);
                ShowChannels.Add(SCh);
            }
        }

        /// <summary>
        /// Ascending comparison by channel ID, the same result as id1.CompareTo(id2). List.Sort is
        /// not stable, so channels with equal IDs may swap places.
        /// </summary>
        private int SortChannel(WPFChannel item1, WPFChannel item2)
        {
            int id1 = item1.ID;
            int id2 = item2.ID;
            if (id1 > id2)
            {
                return 1;
            }
            else if (id1 < id2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds 81 cells for the 9-column UniformGrid. Row 0 holds a blank corner and bit headers
        /// 7 down to 0. Rows 1 to 8 each hold a byte header (0 to 7) and eight bit cells. The map
        /// always shows 8 bytes, whatever DataLength is.
        /// </summary>
        private void RefreshChannelCanUI()
        {
            ChannelSets.Clear();
            int columnCount = 9;
            int rowCount = 9;

            WPFChannelSet cornerSet = new WPFChannelSet();
            cornerSet.Type = SetType.headerSet;
            ChannelSets.Add(cornerSet);

            for (int bit = 7; bit >= 0; bit--)
            {
                WPFChannelSet bitHeaderSet = new WPFChannelSet();
                bitHeaderSet.Value = bit.ToString();
                bitHeaderSet.Type = SetType.headerSet;
                bitHeaderSet.Brush = Brushes.WhiteSmoke;
                ChannelSets.Add(bitHeaderSet);
            }

            int posion = 1;
            for (int row = 1; row < rowCount; row++)
            {
                // Bit numbers count down from the top bit of the byte. Row 1 starts at 7 and gives
                // 7..0, row 2 gives 15..8, and row 8 gives 63..56. Each row shows byte row-1 with
                // its most significant bit on the left.
                posion = row * 8 - 1;
                for (int col = 0; col < columnCount; col++)
                {
                    if (col == 0)
                    {
                        WPFChannelSet byteHeaderSet = new WPFChannelSet();
                        byteHeaderSet.Value = (row - 1).ToString();
                        byteHeaderSet.Type = SetType.headerSet;
                        byteHeaderSet.Brush = Brushes.WhiteSmoke;
                        ChannelSets.Add(byteHeaderSet);
                    }
                    else
                    {
                        WPFChannelSet bitSet = new WPFChannelSet();
                        bitSet.Posion = posion;
                        bitSet.Type = SetType.Non;
                        bitSet.Value = posion.ToString();
                        ChannelSets.Add(bitSet);
                        posion--;
                    }
                }
            }

            // Each channel's AllPosion is recomputed from its stored start, length and format (the
            // -1 and Null arguments mean use the stored values). The matching bit cells are then
            // painted with the channel's ForeBrush and marked contentSet. Cells left as Non are
            // free bits, and btAdd_Click looks for those.
            foreach (WPFChannel chn in m_WPFMessage.LstChannel)
            {
                this.CalWpfChannelPosion(chn, -1, -1, chnDataFormat.Null);
                foreach (int pos in chn.AllPosion)
                {
                    foreach (WPFChannelSet chnSet in ChannelSets)
                    {
                        // Header cells keep their Posion of 0, so the type check stops header
                        // cells from being painted for bit 0.
                        if (chnSet.Posion == pos && chnSet.Type != SetType.headerSet)
                        {
                            chnSet.Brush = chn.ForeBrush;
                            chnSet.Type = SetType.contentSet;
                        }
                    }
                }
            }
            // Nine rows of 25 units plus 10, which gives 235.
            lbChnlst.Height = rowCount * 25 + 10;
        }

        /// <summary>
        /// Fills channel.AllPosion with the bit numbers the channel covers. Any argument left at -1
        /// or Null is replaced by the channel's stored value. The result is false as soon as one
        /// bit falls outside 0..63, and AllPosion then holds only the bits before it. AllPosion is
        /// overwritten even for candidate values that a caller later rejects, so those callers
        /// finish with RefreshChannelCanUI, which recomputes it from the stored values.
        /// </summary>
        private bool CalWpfChannelPosion(WPFChannel channel, int StartIdx = -1, int Length = -1, chnDataFormat Format = chnDataFormat.Null)
        {
            bool isOk = true;
            int startIndex = StartIdx == -1 ? channel.StartIndex : StartIdx;
            int length = Length == -1 ? channel.DataLength : Length;
            chnDataFormat format = Format == chnDataFormat.Null ? channel.Dataformat : Format;
            channel.AllPosion.Clear();

            // Intel format takes consecutive bits. For example, start 4 with length 6 gives
            // 4,5,6,7,8,9.
            if (format == chnDataFormat.Intel)
            {
                for (int i = startIndex; i < startIndex + length; i++)
                {
                    if (i > 63 || i < 0)
                    {
                        isOk = false;
                        break;
                    }
                    channel.AllPosion.Add(i);
                }
            }
            else
            {
                // Other formats move back 16 after each byte boundary that the counter crosses.
                // For example, start 14 with length 4: i=14 gives 14; i=15 gives 15 and byteCount
                // becomes 1; i=16 gives 0; i=17 gives 1. The result is {14,15,0,1}, which
                // continues from the top of byte 1 into byte 0.
                int byteCount = 0;
                for (int i = startIndex; i < startIndex + length; i++)
                {
                    int pos = i - byteCount * 16;
                    if (pos > 63 || pos < 0)
                    {
                        isOk = false;
                        break;
                    }
                    channel.AllPosion.Add(pos);
                    // The boundary is tested on the loop counter, not on the computed position, so
                    // byteCount counts boundaries crossed from the start index.
                    if ((i + 1) % 8 == 0)
                    {
                        byteCount++;
                    }
                }
            }
            return isOk;
        }

        /// <summary>
        /// Returns one past the highest bit used by any channel, or 0 when there are no channels.
        /// For example, channels on bits 0..7 and 8..15 give 16. It reads AllPosion, which
        /// RefreshChannelCanUI keeps current.
        /// </summary>
        private int GetLastIndexInChannelCan()
        {
            int count = m_WPFMessage.LstChannel.Count;
            if (count == 0)
            {
                return 0;
            }
            int maxPosion = 0;
            foreach (WPFChannel chn in m_WPFMessage.LstChannel)
            {
                foreach (int pos in chn.AllPosion)
                {
                    if (maxPosion < pos)
                    {
                        maxPosion = pos;
                    }
                }
            }
            return maxPosion + 1;
        }

        /// <summary>
        /// Each text box gets both LostFocus and KeyDown, and the KeyDown handlers forward Enter to
        /// the LostFocus handler. Committing by Enter and by leaving the box therefore follows the
        /// same path.
        /// </summary>
        private void AddEvents()
        {
            tbMessageName.LostFocus += new RoutedEventHandler(tbName_LostFocus);
            tbMessageName.KeyDown += new KeyEventHandler(tbName_KeyDown);
            tbMessageID.LostFocus += new RoutedEventHandler(tbID_LostFocus);
            tbMessageID.KeyDown += new KeyEventHandler(tbID_KeyDown);
            cbMessageType.SelectionChanged += new SelectionChangedEventHandler(cbType_SelectionChanged);
            tbMessageLength.LostFocus += new RoutedEventHandler(tbMessageLength_LostFocus);
            tbMessageLength.KeyDown += new KeyEventHandler(tbMessageLength_KeyDown);
            tbMessageOutPutCyc.LostFocus += new RoutedEventHandler(tbMessageOutPutCyc_LostFocus);
            tbMessageOutPutCyc.KeyDown += new KeyEventHandler(tbMessageOutPutCyc_KeyDown);
            btAdd.Click += new RoutedEventHandler(btAdd_Click);
            btRemove.Click += new RoutedEventHandler(btRemove_Click);
            dgChnlst.SelectionChanged += new SelectionChangedEventHandler(dgChnlst_SelectionChanged);
        }

        /// <summary>
        /// A new delegate for the same instance method compares equal to the one that was added, so
        /// -= removes the earlier subscription. Calling AddEvents twice without this would run each
        /// handler twice.
        /// </summary>
        private void RemoveEvents()
        {
            tbMessageName.LostFocus -= new RoutedEventHandler(tbName_LostFocus);
            tbMessageName.KeyDown -= new KeyEventHandler(tbName_KeyDown);
            tbMessageID.LostFocus -= new RoutedEventHandler(tbID_LostFocus);
            tbMessageID.KeyDown -= new KeyEventHandler(tbID_KeyDown);
            cbMessageType.SelectionChanged -= new SelectionChangedEventHandler(cbType_SelectionChanged);
            tbMessageLength.LostFocus -= new RoutedEventHandler(tbMessageLength_LostFocus);
            tbMessageLength.KeyDown -= new KeyEventHandler(tbMessageLength_KeyDown);
            btAdd.Click -= new RoutedEventHandler(btAdd_Click);
            btRemove.Click -= new RoutedEventHandler(btRemove_Click);
            dgChnlst.SelectionChanged -= new SelectionChangedEventHandler(dgChnlst_SelectionChanged);
        }

        /// <summary>
        /// Only Return commits the name; every other key is left to the text box.
        /// </summary>
        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbName_LostFocus(sender, e);
        }

        /// <summary>
        /// An unchanged name is ignored. Otherwise the name is refused if another message in
        /// WPFMessagelst already uses it; matches are compared by ID, so the message's own entry is
        /// not counted as a clash. On refusal the old name is put back in the box and no
        /// notification is sent.
        /// </summary>
        private void tbName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (tbMessageName.Text == m_WPFMessage.MsgName)
            {
                return;
            }
            bool hasMsgName = false;
            foreach (WPFMessage msg in WPFMessagelst)
            {
                if (msg.MsgName == tbMessageName.Text && msg.ID != m_WPFMessage.ID)
                {
                    hasMsgName = true;
                    break;
                }
            }
            if (hasMsgName)
            {
                MessageBox.Show(MultiLanguage.GetText(21710));
                tbMessageName.Text = m_WPFMessage.MsgName;
                return;
            }
            m_WPFMessage.MsgName = tbMessageName.Text;
            m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_Name);
        }

        private void tbID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbID_LostFocus(sender, e);
        }

        /// <summary>
        /// The ID is typed in hex, for example "1A" is 26. The early return compares the text with
        /// the hex ID the box was filled with, so an unchanged box saves nothing.
        /// </summary>
        private void tbID_LostFocus(object sender, RoutedEventArgs e)
        {
            string strID = tbMessageID.Text;
            if (strID == m_WPFMessage.HexaId)
            {
                return;
            }
            int nID;
            uint uID;
            bool hasID;
            if (!string.IsNullOrEmpty(strID))
            {
                try
                {
                    // Base 16 parsing throws on non-hex text and on values above 32 bits, and both
                    // cases land in the catch. Text up to FFFFFFFF parses and wraps to a negative
                    // int, for example "FFFFFFFF" gives -1.
                    nID = Convert.ToInt32(strID, 16);
                }
                catch (Exception)
                {
                    MessageBox.Show(MultiLanguage.GetText(21700));
                    return;
                }
                // The int is turned back into decimal text and parsed as uint. A negative result,
                // such as "80000000" giving int.MinValue, fails here and is refused like bad text.
                if (!uint.TryParse(nID.ToString(), out uID))
                {
                    MessageBox.Show(MultiLanguage.GetText(21700));
                    return;
                }
                // Another message with the same numeric ID blocks the change. The typed text stays
                // in the box and nothing is saved.
                hasID = false;
                foreach (WPFMessage msg in WPFMessagelst)
                {
                    if (msg.ID == uID && msg.ID != m_WPFMessage.ID)
                    {
                        hasID = true;
                        MessageBox.Show(MultiLanguage.GetText(21699));
                        break;
                    }
                }
                if (!hasID)
                {
                    m_WPFMessage.ID = uID;
                    // HexaId is rebuilt from the number in lowercase with no leading zeros, so ID
                    // 26 becomes "1a". With m_IsHex set, ShowID becomes "1Ah"; otherwise it is the
                    // decimal "26".
                    m_WPFMessage.HexaId = Convert.ToString(uID, 16);
                    if (m_IsHex)
                    {
                        m_WPFMessage.ShowID = m_WPFMessage.HexaId.ToUpper() + "h";
                    }
                    else
                    {
                        m_WPFMessage.ShowID = m_WPFMessage.ID.ToString();
                    }
                    m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_ID);
                }
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21700));
            }
        }

        /// <summary>
        /// SelectedIndex is -1 while the combo has no selection, and that case is ignored along
        /// with an unchanged type, so only a real user change is saved.
        /// </summary>
        private void cbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = cbMessageType.SelectedIndex;
            if (selectedIndex == -1 || (int)m_WPFMessage.messageType == selectedIndex)
            {
                return;
            }
            m_WPFMessage.messageType = (MessageType)selectedIndex;
            m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_Type);
        }

        private void tbMessageLength_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbMessageLength_LostFocus(sender, e);
        }

        /// <summary>
        /// Accepts whole numbers from 1 to 8 bytes. The early return compares text, so "08" against
        /// a stored 8 goes on to parse and saves the same value again. After saving, the grid
        /// columns are reset and the bit map is rebuilt. Rejected input shows a message and leaves
        /// the typed text in the box.
        /// </summary>
        private void tbMessageLength_LostFocus(object sender, RoutedEventArgs e)
        {
            string strLength = tbMessageLength.Text;
            if (m_WPFMessage.DataLength.ToString() == strLength)
            {
                return;
            }
            int nLength;
            if (!string.IsNullOrEmpty(strLength) && int.TryParse(strLength, out nLength) && nLength > 0 && nLength <= 8)
            {
                m_WPFMessage.DataLength = nLength;
                m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_DataLength);
                this.SetColumns();
                this.RefreshChannelCanUI();
                return;
            }
            MessageBox.Show(MultiLanguage.GetText(21701));
        }

        /// <summary>
        /// The output cycle must be a whole number from 10 to 3600 inclusive. Anything else shows a
        /// message and saves nothing.
        /// </summary>
        private void tbMessageOutPutCyc_LostFocus(object sender, RoutedEventArgs e)
        {
            string strCyc = tbMessageOutPutCyc.Text;
            if (m_WPFMessage.OutPutCyc.ToString() == strCyc)
            {
                return;
            }
            int nCyc;
            if (!string.IsNullOrEmpty(strCyc) && int.TryParse(strCyc, out nCyc) && nCyc >= 10 && nCyc <= 3600)
            {
                m_WPFMessage.OutPutCyc = nCyc;
                m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_OutPutCyc);
                return;
            }
            MessageBox.Show(MultiLanguage.GetText(21702));
        }

        private void tbMessageOutPutCyc_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbMessageOutPutCyc_LostFocus(sender, e);
        }

        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers nothing happens.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// btAdd_Click refuses new channels once the list reaches this count, which matches the 64
        /// bit cells of an 8-byte payload.
        /// </summary>
        private const int MAX_CHANNEL_COUNT = 64;//通道个数
        private const int COLUMNCOUNT = 8;
        /// <summary>
        /// The message being edited. Handlers write into it as soon as a value is committed, so the
        /// Cancel button only closes with DialogResult false and does not undo earlier edits.
        /// </summary>
        private WPFMessage m_WPFMessage = null;
        private HardChannel m_HardChannel;
        private IMainController m_MainController;
        /// <summary>
        /// Sibling messages used for the message name and ID duplicate checks; SetParam takes it
        /// from the message's lstMsg.
        /// </summary>
        private ObservableCollection<WPFMessage> WPFMessagelst;
        /// <summary>
        /// Null until UniformGrid_Loaded runs, and SetColumns does nothing while it is null.
        /// </summary>
        private UniformGrid m_UniformGrid = null;
        /// <summary>
        /// Set in RefreshChnSetUI. cbOutputChn_SelectionChanged reads its AllTimeSignal list to
        /// turn a combo index into a signal.
        /// </summary>
        private WPFChannel m_SelectedChannel;
        private bool m_IsHex = false;
        private ObservableCollection<WPFMessage> m_ObsMessages;

        /// <summary>
        /// Stores the UniformGrid that raised Loaded, then applies the column count to it.
        /// </summary>
        private void UniformGrid_Loaded(object sender, RoutedEventArgs e)
        {
            m_UniformGrid = sender as UniformGrid;
            this.SetColumns();
        }

        /// <summary>
        /// Returns one column per data byte plus a header column, so DataLength 8 gives 9.
        /// </summary>
        private int GetColumnCount()
        {
            return m_WPFMessage.DataLength + 1;
        }
        /// <summary>
        /// Fixes 9 columns, one header plus eight bits. That matches the nine cells per row that
        /// RefreshChannelCanUI adds.
        /// </summary>
        private void SetColumns()
        {
            if (m_UniformGrid == null)
            {
                return;
            }

            m_UniformGrid.Columns = 9;
        }

        /// <summary>
        /// Both handler sets are detached first, so no field handler runs and saves while the
        /// window closes. Setting DialogResult only works on a window opened with ShowDialog, and
        /// it closes that window.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.RemoveEvents();
            ChnRemoveEvent();
            this.DialogResult = false;
            this.Close();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            this.RemoveEvents();
            ChnRemoveEvent();
            this.DialogResult = true;
            this.Close();
        }      
        

        /// <summary>
        /// A new channel starts one bit past the highest bit in use and gets an ID one above the
        /// last (highest, after sorting) channel. An empty message starts at bit 0 with ID 0.
        /// </summary>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            if (m_WPFMessage.LstChannel.Count >= MAX_CHANNEL_COUNT)
            {
                MessageBox.Show(MultiLanguage.GetText(21703));//当前通道数量已达最大,不能增加新通道
                return;
            }
            bool isLast = true;
            int newStartIndex = 0;
            int newID = 0;
            if (m_WPFMessage.LstChannel.Count != 0)
            {
                newStartIndex = GetLastIndexInChannelCan();
                newID = m_WPFMessage.LstChannel[m_WPFMessage.LstChannel.Count - 1].ID + 1;
            }
            // When the next bit would be past 63, the loop looks for the lowest-numbered free
            // (Non) cell and uses it instead. isLast is set false there, so AddChannel makes the
            // channel one bit long. For example, if bits 0..63 are used except bit 20,
            // newStartIndex goes from 64 to 20. With no free cell left, the add is refused.
            if (newStartIndex > 63)
            {
                bool hasNon = false;
                foreach (WPFChannelSet chnSet in ChannelSets)
                {
                    if (chnSet.Type == SetType.Non)
                    {
                        hasNon = true;
                        if (newStartIndex > chnSet.Posion)
                        {
                            newStartIndex = chnSet.Posion;
                        }
                        isLast = false;
                    }
                }
                if (!hasNon)
                {
                    MessageBox.Show(MultiLanguage.GetText(21703));//当前通道数量已达最大,不能增加新通道
                    return;
                }
            }
            AddChannel(newStartIndex, newID, isLast);
        }

        /// <summary>
        /// Builds the channel from default signal parameters, and a gap channel gets length 1
        /// beforehand. When SetAutoLength reports true, or for a gap channel, DataLength is copied
        /// from signalParam.m_nLength and a data-length change is announced for the message.
        /// </summary>
        private void AddChannel(int startIndex, int id, bool isLast)
        {
            string chnName = this.GetChnName();
            WorkFlowCANSignalParam signalParam = new WorkFlowCANSignalParam();
            if (!isLast)
            {
                signalParam.m_nLength = 1;
            }
            WPFChannel newChannel = WPFChannel.CreateWPFChannel(m_WPFMessage, signalParam, id, chnName);
            bool isAutoLength = newChannel.SetAutoLength(startIndex);
            if (isAutoLength || !isLast)
            {
                newChannel.DataLength = signalParam.m_nLength;
                m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_DataLength);
            }
            // Only transmit messages query the online signals of type 32. The result becomes the
            // channel's list of time signals, and the first one found becomes its RxCANSignal;
            // both parameters are pushed.
            if (!m_WPFMessage.IsRx)
            {
                List<int> signalTypes = new List<int>() { 32 };
                List<Signal> timeSignals = new List<Signal>();
                m_MainController.GetOnlineQuery().FindSignal(signalTypes, ref timeSignals, true, false);
                newChannel.AllTimeSignal = timeSignals;
                if (timeSignals.Count > 0)
                {
                    newChannel.RxCANSignal = timeSignals[0];
                    newChannel.ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalType);
                    newChannel.ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalSerialNumber);
                }
            }
            // The start index is set after creation, and name, start and colour are each pushed
            // through ModifyCANSignalParam. Then the channel is appended and the signal-list
            // change is announced for the message.
            newChannel.StartIndex = startIndex;
            newChannel.ModifyCANSignalParam(ChannelParamType.Channel_Name);
            newChannel.ModifyCANSignalParam(ChannelParamType.Channel_StartPos);
            newChannel.ModifyCANSignalParam(ChannelParamType.Channel_Color);
            m_WPFMessage.LstChannel.Add(newChannel);
            m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_SignalList);

            // The new channel has the largest ID, so after the sort it is the last row. Selecting
            // that row fires the selection handler, which opens the editor on the new channel. The
            // bit map is redrawn afterwards to include it.
            RefreshChannelListUI();
            dgChnlst.SelectedIndex = ShowChannels.Count - 1;
            RefreshChannelCanUI();
        }

        /// <summary>
        /// Returns one more than the highest number among channel names containing "Channel_". For
        /// example, Channel_0, Channel_3 and Speed give "Channel_4". When no such name exists the
        /// result is "Channel_0".
        /// </summary>
        private string GetChnName()
        {
            string strNames = "";
            int count = 0;
            foreach (WPFChannel chn in m_WPFMessage.LstChannel)
            {
                if (chn.ChnName.Contains("Channel_"))
                {
                    strNames = strNames + chn.ChnName + ";";
                    count++;
                }
            }
            if (string.IsNullOrEmpty(strNames))
            {
                return "Channel_0";
            }
            // After "Channel_" is stripped and the text is split on ';', the trailing element is
            // empty and is skipped. Parts that are not numbers are ignored, so "Channel_A" alone
            // leaves the maximum at 0 and the result is "Channel_1".
            string[] numbers = strNames.Replace("Channel_", "").Split(new char[] { ';' });
            int maxNumber = 0;
            // The first entry only seeds the maximum; when it does not parse, TryParse sets the
            // out value to 0.
            int.TryParse(numbers[0], out maxNumber);
            foreach (string strNumber in numbers)
            {
                if (!string.IsNullOrEmpty(strNumber))
                {
                    int number = 0;
                    if (int.TryParse(strNumber, out number) && maxNumber < number)
                    {
                        maxNumber = number;
                    }
                }
            }
            return "Channel_" + (maxNumber + 1).ToString();
        }

        /// <summary>
        /// Removes the channel in the selected row; when no row is selected, nothing is removed but
        /// the signal-list notification is still sent. Selecting the last row afterwards reopens
        /// the editor, or gives -1 and hides it when no channels remain.
        /// </summary>
        private void btRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_WPFMessage.LstChannel.Count == 0)
            {
                return;
            }
            int index = dgChnlst.SelectedIndex;
            if (index != -1)
            {
                m_WPFMessage.LstChannel.Remove(m_WPFMessage.LstChannel[index]);
            }
            m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_SignalList);

            RefreshChannelCanUI();
            RefreshChannelListUI();
            dgChnlst.SelectedIndex = ShowChannels.Count - 1;
        }
        /// <summary>
        /// An index of -1 means no row is selected, for example when the list is empty; the channel
        /// editor is then hidden.
        /// </summary>
        private void dgChnlst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = this.dgChnlst.SelectedIndex;
            if (index == -1)
            {
                this.ChnSetUpGrid.Visibility = Visibility.Hidden;
                return;
            }
            RefreshChnSetUI();
        }
        /// <summary>
        /// Loads the selected row's channel into every editor control. Channel handlers are
        /// detached during the fill so the assignments are not saved back, and reattached at the
        /// end. Combo indexes are enum values cast to int, so the combo items must follow enum
        /// order.
        /// </summary>
        private void RefreshChnSetUI()
        {
            this.ChnSetUpGrid.Visibility = Visibility.Visible;

            m_SelectedChannel = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex];

            ChnRemoveEvent();
            tbChannelName.Text = m_SelectedChannel.ChnName;
            cbDataFormat.SelectedIndex = (int)m_SelectedChannel.Dataformat;
            cbDataType.SelectedIndex = (int)m_SelectedChannel.DataType;
            tbStartPosion.Text = m_SelectedChannel.StartIndex.ToString();
            tbLength.Text = m_SelectedChannel.DataLength.ToString();
            tbCoefficient.Text = m_SelectedChannel.Coefficient.ToString();
            tbOffset.Text = m_SelectedChannel.Offset.ToString();
            cbValueType.SelectedIndex = m_SelectedChannel.ValueType;
            SetOutputVisible();

            //设置发送设置
            ckIsUseRelate.IsChecked = m_SelectedChannel.IsUseRelation == 1;
            cbRelation.SelectedIndex = (int)m_SelectedChannel.RelationShip;
            // Only relation index 2 changes this label here; any other index leaves the label as
            // it was.
            if (cbRelation.SelectedIndex == 2)
            {
                tbRelValue.Text = "关联倍率";
            }
            tbMultipleValue.Text = m_SelectedChannel.MultipleValue.ToString();
            cbRelateMess.Text = m_SelectedChannel.RelMessName;
            cbRelateChn.Text = m_SelectedChannel.RelChnName;

            ckIsUseCycleSend.IsChecked = m_SelectedChannel.IsUseCycleSend == 1;
            tbStartValue.Text = m_SelectedChannel.RelStartValue.ToString();
            tbEndValue.Text = m_SelectedChannel.RelEndValue.ToString();
            tbSpace.Text = m_SelectedChannel.RelSpaceValue.ToString();

            // ShowRelVisiblity runs before ShowCycleSendVisible, so the cycle-send rule can hide
            // spUseCycleSend again after the relation step has shown it.
            ShowRelVisiblity(m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].HasRelated);
            ShowCycleSendVisible();
            cbOutputChn.ItemsSource = m_SelectedChannel.AllTimeSignal;
            // The combo item matching the current RxCANSignal, compared with ==, is selected.
            // Without a match, the combo selection is left as it was.
            for (int i = 0; i < m_SelectedChannel.AllTimeSignal.Count; i++)
            {
                if (m_SelectedChannel.AllTimeSignal[i] == m_SelectedChannel.RxCANSignal)
                {
                    cbOutputChn.SelectedIndex = i;
                    break;
                }
            }
            ChnAddEvent();
        }

        /// <summary>
        /// Allows cycle-send on only one channel per message. Every channel after the first with
        /// m_IsUseCycleSend set to 1 is reset to 0 and pushed. Then, if some channel uses it and
        /// the selected one does not, the option is hidden. For example, with A=1, B=1 and C=0, B
        /// is reset, and selecting C hides the checkbox.
        /// </summary>
        private void ShowCycleSendVisible()
        {
            bool hasUsed = false;
            int num = 0;
            spUseCycleSend.Visibility = Visibility.Visible;
            for (int i = 0; i < m_WPFMessage.LstChannel.Count; i++)
            {
                WPFChannel itemchn = m_WPFMessage.LstChannel[i];
                if (itemchn.m_CANSignalParam.m_IsUseCycleSend == 1)
                {
                    hasUsed = true;
                    num++;
                    if (num > 1)//该报文中循环发送功能只允许使用一个
                    {
                        itemchn.m_CANSignalParam.m_IsUseCycleSend = 0;
                        itemchn.ModifyCANSignalParam(ChannelParamType.Channel_IsUseCycleSend);
                    }
                }
            }

            if (hasUsed && m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].IsUseCycleSend == 0)
            {
                spUseCycleSend.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Applies three rules in order, and later rules override earlier ones. First, a ticked
        /// relation shows the relation rows and hides cycle-send. Second, a ticked cycle-send shows
        /// the value and interval rows and hides the value-type rows and the relation checkbox.
        /// Third, HasRelated 0 hides the whole relation grid and the value-type rows. The
        /// cbRelateChn handler gives HasRelated 0 to a channel that another channel now refers to.
        /// </summary>
        private void ShowRelVisiblity(int hasRelated)
        {
            spRelation.Visibility = Visibility.Hidden;
            spMultiple.Visibility = Visibility.Hidden;
            spRelateMess.Visibility = Visibility.Hidden;
            spRelateChn.Visibility = Visibility.Hidden;

            if ((bool)ckIsUseRelate.IsChecked)
            {
                spRelation.Visibility = Visibility.Visible;
                spMultiple.Visibility = Visibility.Visible;
                spRelateMess.Visibility = Visibility.Visible;
                spRelateChn.Visibility = Visibility.Visible;

                spUseCycleSend.Visibility = Visibility.Hidden;
            }
            else
            {

                spUseCycleSend.Visibility = Visibility.Visible;
            }

            spSendValue.Visibility = Visibility.Hidden;
            spSendSpace.Visibility = Visibility.Hidden;
            if ((bool)ckIsUseCycleSend.IsChecked)
            {
                spSendValue.Visibility = Visibility.Visible;
                spSendSpace.Visibility = Visibility.Visible;

                spValueType.Visibility = Visibility.Hidden;
                spValueName.Visibility = Visibility.Hidden;

                ckIsUseRelate.Visibility = Visibility.Hidden;
            }
            else
            {
                spSendValue.Visibility = Visibility.Hidden;
                spSendSpace.Visibility = Visibility.Hidden;

                spValueType.Visibility = Visibility.Visible;
                spValueName.Visibility = Visibility.Visible;

                ckIsUseRelate.Visibility = Visibility.Visible;
            }

            if (hasRelated == 0)
            {
                gridRelation.Visibility = Visibility.Hidden;
                spValueType.Visibility = Visibility.Hidden;
                spValueName.Visibility = Visibility.Hidden;
            }
            else
            {
                gridRelation.Visibility = Visibility.Visible;
                if (!(bool)ckIsUseCycleSend.IsChecked)
                {
                    spValueType.Visibility = Visibility.Visible;
                    spValueName.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Checked and Unchecked share one handler per checkbox, and the handler reads IsChecked to
        /// tell which happened. RemoveEvents has to mirror this list exactly, or handlers pile up
        /// each time a row is selected.
        /// </summary>
        private void ChnAddEvent()
        {
            tbChannelName.LostFocus += new RoutedEventHandler(tbchannelName_LostFocus);
            tbChannelName.KeyDown += new KeyEventHandler(tbchannelName_KeyDown);
            cbDataFormat.SelectionChanged += new SelectionChangedEventHandler(cbDataFormat_SelectionChanged);
            cbDataType.SelectionChanged += new SelectionChangedEventHandler(cbDataType_SelectionChanged);
            tbStartPosion.LostFocus += new RoutedEventHandler(tbStartPosion_LostFocus);
            tbStartPosion.KeyDown += new KeyEventHandler(tbStartPosion_KeyDown);
            tbLength.LostFocus += new RoutedEventHandler(tbLength_LostFocus);
            tbLength.KeyDown += new KeyEventHandler(tbLength_KeyDown);
            tbCoefficient.LostFocus += new RoutedEventHandler(tbCoefficient_LostFocus);
            tbCoefficient.KeyDown += new KeyEventHandler(tbCoefficient_KeyDown);
            tbOffset.LostFocus += new RoutedEventHandler(tbOffset_LostFocus);
            tbOffset.KeyDown += new KeyEventHandler(tbOffset_KeyDown);
            cbValueType.SelectionChanged += new SelectionChangedEventHandler(cbValueType_SelectionChanged);
            tbOutputValue.LostFocus += new RoutedEventHandler(tbOutputValue_LostFocus);
            tbOutputValue.KeyDown += new KeyEventHandler(tbOutputValue_KeyDown);
            cbOutputChn.SelectionChanged += new SelectionChangedEventHandler(cbOutputChn_SelectionChanged);
            ckIsUseRelate.Checked += new RoutedEventHandler(ckIsUseRelate_Checked);
            ckIsUseRelate.Unchecked += new RoutedEventHandler(ckIsUseRelate_Checked);
            cbRelation.SelectionChanged += new SelectionChangedEventHandler(cbRelation_SelectionChanged);
            tbMultipleValue.LostFocus += new RoutedEventHandler(tbMultipleValue_LostFocus);
            tbMultipleValue.KeyDown += new KeyEventHandler(tbMultipleValue_KeyDown);
            cbRelateMess.SelectionChanged += new SelectionChangedEventHandler(cbRelateMess_SelectionChanged);
            cbRelateMess.DropDownOpened += new EventHandler(cbRelateMess_DropDownOpened);
            cbRelateChn.SelectionChanged += new SelectionChangedEventHandler(cbRelateChn_SelectionChanged);
            cbRelateChn.DropDownOpened += new EventHandler(cbRelateChn_DropDownOpened);

            ckIsUseCycleSend.Checked += new RoutedEventHandler(ckIsUseCycleSend_Checked);
            ckIsUseCycleSend.Unchecked += new RoutedEventHandler(ckIsUseCycleSend_Checked);
            tbStartValue.LostFocus += new RoutedEventHandler(tbStartValue_LostFocus);
            tbStartValue.KeyDown += new KeyEventHandler(tbStartValue_KeyDown);
            tbEndValue.LostFocus += new RoutedEventHandler(tbEndValue_LostFocus);
            tbEndValue.KeyDown += new KeyEventHandler(tbEndValue_KeyDown);
            tbSpace.LostFocus += new RoutedEventHandler(tbSpace_LostFocus);
            tbSpace.KeyDown += new KeyEventHandler(tbSpace_KeyDown);
        }

        private void ChnRemoveEvent()
        {
            tbChannelName.LostFocus -= new RoutedEventHandler(tbchannelName_LostFocus);
            tbChannelName.KeyDown -= new KeyEventHandler(tbchannelName_KeyDown);
            cbDataFormat.SelectionChanged -= new SelectionChangedEventHandler(cbDataFormat_SelectionChanged);
            cbDataType.SelectionChanged -= new SelectionChangedEventHandler(cbDataType_SelectionChanged);
            tbStartPosion.LostFocus -= new RoutedEventHandler(tbStartPosion_LostFocus);
            tbStartPosion.KeyDown -= new KeyEventHandler(tbStartPosion_KeyDown);
            tbLength.LostFocus -= new RoutedEventHandler(tbLength_LostFocus);
            tbLength.KeyDown -= new KeyEventHandler(tbLength_KeyDown);
            tbCoefficient.LostFocus -= new RoutedEventHandler(tbCoefficient_LostFocus);
            tbCoefficient.KeyDown -= new KeyEventHandler(tbCoefficient_KeyDown);
            tbOffset.LostFocus -= new RoutedEventHandler(tbOffset_LostFocus);
            tbOffset.KeyDown -= new KeyEventHandler(tbOffset_KeyDown);
            cbValueType.SelectionChanged -= new SelectionChangedEventHandler(cbValueType_SelectionChanged);
            tbOutputValue.LostFocus -= new RoutedEventHandler(tbOutputValue_LostFocus);
            tbOutputValue.KeyDown -= new KeyEventHandler(tbOutputValue_KeyDown);
            cbOutputChn.SelectionChanged -= new SelectionChangedEventHandler(cbOutputChn_SelectionChanged);
            ckIsUseRelate.Checked -= new RoutedEventHandler(ckIsUseRelate_Checked);
            ckIsUseRelate.Unchecked -= new RoutedEventHandler(ckIsUseRelate_Checked);
            cbRelation.SelectionChanged -= new SelectionChangedEventHandler(cbRelation_SelectionChanged);
            tbMultipleValue.LostFocus -= new RoutedEventHandler(tbMultipleValue_LostFocus);
            tbMultipleValue.KeyDown -= new KeyEventHandler(tbMultipleValue_KeyDown);
            cbRelateMess.SelectionChanged -= new SelectionChangedEventHandler(cbRelateMess_SelectionChanged);
            cbRelateMess.DropDownOpened -= new EventHandler(cbRelateMess_DropDownOpened);
            cbRelateChn.SelectionChanged -= new SelectionChangedEventHandler(cbRelateChn_SelectionChanged);
            cbRelateChn.DropDownOpened -= new EventHandler(cbRelateChn_DropDownOpened);

            ckIsUseCycleSend.Checked -= new RoutedEventHandler(ckIsUseCycleSend_Checked);
            ckIsUseCycleSend.Unchecked -= new RoutedEventHandler(ckIsUseCycleSend_Checked);
            tbStartValue.LostFocus -= new RoutedEventHandler(tbStartValue_LostFocus);
            tbStartValue.KeyDown -= new KeyEventHandler(tbStartValue_KeyDown);
            tbEndValue.LostFocus -= new RoutedEventHandler(tbEndValue_LostFocus);
            tbEndValue.KeyDown -= new KeyEventHandler(tbEndValue_KeyDown);
            tbSpace.LostFocus -= new RoutedEventHandler(tbSpace_LostFocus);
            tbSpace.KeyDown -= new KeyEventHandler(tbSpace_KeyDown);
        }

        /// <summary>
        /// 间隔时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSpace_LostFocus(object sender, RoutedEventArgs e)
        {
            string tbStr = tbSpace.Text;
            float varf;
            // float.TryParse uses the current culture, so the decimal separator follows system
            // settings. Invalid text shows a message and stays in the box, and an unchanged value
            // is not pushed again.
            if (!string.IsNullOrEmpty(tbStr) && float.TryParse(tbStr, out varf))
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelSpaceValue == varf)
                {
                    return;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelSpaceValue = varf;
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_RelSpaceValue);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21708));//请输入一个浮点数
            }
        }

        private void tbSpace_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tbSpace_LostFocus(sender, e);
        }


        /// <summary>
        /// Same pattern as the interval field, applied to the end value of cyclic sending.
        /// </summary>
        private void tbEndValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string tbStr = tbEndValue.Text;
            float varf;
            if (!string.IsNullOrEmpty(tbStr) && float.TryParse(tbStr, out varf))
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelEndValue == varf)
                {
                    return;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelEndValue = varf;
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_RelEndValue);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21708));//请输入一个浮点数
            }
        }

        private void tbEndValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tbEndValue_LostFocus(sender, e);
        }

        /// <summary>
        /// Same pattern as the interval field, applied to the start value of cyclic sending.
        /// </summary>
        private void tbStartValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string tbStr = tbStartValue.Text;
            float varf;
            if (!string.IsNullOrEmpty(tbStr) && float.TryParse(tbStr, out varf))
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelStartValue == varf)
                {
                    return;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelStartValue = varf;
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_RelStartValue);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21708));//请输入一个浮点数
            }
        }

        private void tbStartValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tbStartValue_LostFocus(sender, e);
        }

        /// <summary>
        /// Saves 1 or 0 unless the value is unchanged, then updates visibility. Ticking it makes
        /// SetCycleSendVisible untick the relation checkbox. With handlers attached, that fires
        /// ckIsUseRelate_Checked, which clears the selected channel's relation. The two options
        /// therefore never stay on together.
        /// </summary>
        private void ckIsUseCycleSend_Checked(object sender, RoutedEventArgs e)
        {
            int used = ckIsUseCycleSend.IsChecked.Value ? 1 : 0;
            if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].IsUseCycleSend == used)
            {
                return;
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].IsUseCycleSend = used;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_IsUseCycleSend);
            SetCycleSendVisible();
        }

        private void SetCycleSendVisible()
        {
            if ((bool)ckIsUseCycleSend.IsChecked)
            {
                spSendValue.Visibility = Visibility.Visible;
                spSendSpace.Visibility = Visibility.Visible;

                spValueType.Visibility = Visibility.Hidden;
                spValueName.Visibility = Visibility.Hidden;

                ckIsUseRelate.IsChecked = false;
                ckIsUseRelate.Visibility = Visibility.Hidden;
            }
            else
            {
                spSendValue.Visibility = Visibility.Hidden;
                spSendSpace.Visibility = Visibility.Hidden;

                spValueType.Visibility = Visibility.Visible;
                spValueName.Visibility = Visibility.Visible;

                ckIsUseRelate.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 参考通道选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRelateChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only when both a message and a channel are chosen and the channel name differs
            // from the one stored.
            if (cbRelateMess.SelectedItem != null && cbRelateChn.SelectedItem != null)
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelChnName == cbRelateChn.SelectedItem.ToString())
                {
                    return;
                }
                // The channel referenced so far, found from the stored names, gets HasRelated 1
                // back. The newly referenced channel gets HasRelated 0, and its own relation and
                // cycle-send flags are cleared; those three fields are set directly without a
                // ModifyCANSignalParam call.
                WPFChannel chn = this.GetWPFChnFromName(m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelMessName, m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelChnName);
                if (chn != null)
                {
                    chn.HasRelated = 1;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelChnName = cbRelateChn.SelectedItem.ToString();
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_RelChnName);
                chn = this.GetWPFChnFromName(cbRelateMess.SelectedItem.ToString(), cbRelateChn.SelectedItem.ToString());
                if (chn != null)
                {
                    chn.HasRelated = 0;
                    if (chn.IsUseRelation > 0)
                    {
                        chn.IsUseRelation = 0;
                    }
                    if (chn.IsUseCycleSend > 0)
                    {
                        chn.IsUseCycleSend = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The list is rebuilt each time the drop-down opens, so it reflects relations made since
        /// it was last opened.
        /// </summary>
        private void cbRelateChn_DropDownOpened(object sender, EventArgs e)
        {
            cbRelateChn.ItemsSource = this.GetSendRelChn();

        }

        /// <summary>
        /// Searches every message by name and then its channels by name. When several channels
        /// match, the last one wins, and null means nothing matched.
        /// </summary>
        private WPFChannel GetWPFChnFromName(string mesName, string chnName)
        {
            WPFChannel chn = null;
            foreach (WPFMessage mess in m_ObsMessages)
            {
                if (mesName == mess.MsgName)
                {
                    foreach (WPFChannel c in mess.LstChannel)
                    {
                        if (chnName == c.ChnName)
                        {
                            chn = c;
                        }
                    }
                }
            }
            return chn;
        }
        /// <summary>
        /// Lists channels of the message chosen in cbRelateMess. A channel is left out when its
        /// name equals the selected channel's name, or when it already takes part in a relation on
        /// either side. Relations are keyed as message name plus channel name, for example
        /// "Msg1"+"Speed" gives "Msg1Speed". The key list is rebuilt for each channel tested.
        /// </summary>
        private List<string> GetSendRelChn()
        {
            List<string> strlst = new List<string>();
            WPFChannel selectedchn = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex];
            foreach (WPFMessage mess in m_ObsMessages)
            {
                if (cbRelateMess.SelectedItem != null && cbRelateMess.SelectedItem.ToString() == mess.MsgName)
                {
                    foreach (WPFChannel chn in mess.LstChannel)
                    {
                        if (selectedchn.ChnName != chn.ChnName && !this.GetAllHasRelatedStr().Contains(mess.MsgName + chn.ChnName))
                        {
                            strlst.Add(chn.ChnName);
                        }
                    }
                }
            }
            return strlst;
        }

        /// <summary>
        /// For each channel whose relation is on and whose target names are non-empty, adds two
        /// keys: the channel itself and the channel it points to.
        /// </summary>
        private List<string> GetAllHasRelatedStr()
        {
            List<string> strlst = new List<string>();
            foreach (WPFMessage mess in m_ObsMessages)
            {
                foreach (WPFChannel chn in mess.LstChannel)
                {
                    if (chn.IsUseRelation > 0 && chn.RelChnName != "" && chn.RelMessName != "")
                    {
                        strlst.Add(mess.MsgName + chn.ChnName);
                        strlst.Add(chn.RelMessName + chn.RelChnName);
                    }
                }
            }
            return strlst;
        }

        /// <summary>
        /// A change of message gives the old target back HasRelated 1, then stores the new message
        /// name. Clearing cbRelateChn fires its handler, which returns because nothing is selected.
        /// </summary>
        private void cbRelateMess_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRelateMess.SelectedItem != null)
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelMessName == cbRelateMess.SelectedItem.ToString())
                {
                    return;
                }
                WPFChannel chn = this.GetWPFChnFromName(m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelMessName, m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelChnName);
                if (chn != null)
                {
                    chn.HasRelated = 1;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelMessName = cbRelateMess.SelectedItem.ToString();
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_RelMessName);
                cbRelateChn.SelectedItem = null;
            }
        }

        private void cbRelateMess_DropDownOpened(object sender, EventArgs e)
        {
            cbRelateMess.ItemsSource = this.GetSendRelMess();
        }

        /// <summary>
        /// Lists every message name, including the message being edited.
        /// </summary>
        private List<string> GetSendRelMess()
        {
            List<string> strlst = new List<string>();
            foreach (WPFMessage mess in m_ObsMessages)
            {
                strlst.Add(mess.MsgName);
            }
            return strlst;
        }

        /// <summary>
        /// The combo index is cast to SendRelation. Index 2 also changes the label beside the
        /// multiple value.
        /// </summary>
        private void cbRelation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = cbRelation.SelectedIndex;
            if (selectedIndex == -1 || (int)m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelationShip == cbRelation.SelectedIndex)
            {
                return;
            }
            if (selectedIndex == 2)
            {
                tbRelValue.Text = "倍数:";
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelationShip = (SendRelation)cbRelation.SelectedIndex;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Relation);
        }

        /// <summary>
        /// Same parse, unchanged-check and push pattern as the other float fields, for the relation
        /// multiple.
        /// </summary>
        private void tbMultipleValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string tbStr = tbMultipleValue.Text;
            float varf;
            if (!string.IsNullOrEmpty(tbStr) && float.TryParse(tbStr, out varf))
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].MultipleValue == varf)
                {
                    return;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].MultipleValue = varf;
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_MultipleValue);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21708));//请输入一个浮点数
            }
        }
        private void tbMultipleValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tbMultipleValue_LostFocus(sender, e);
        }


        /// <summary>
        /// Turning the relation off gives the target channel back HasRelated 1 and empties both
        /// target names before the flag is saved. Turning it on makes SetRelationVisible untick
        /// cycle-send, which through its handler saves 0 for cycle-send.
        /// </summary>
        private void ckIsUseRelate_Checked(object sender, RoutedEventArgs e)
        {
            int used = ckIsUseRelate.IsChecked.Value ? 1 : 0;
            if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].IsUseRelation == used)
            {
                return;
            }
            if (used < 1)
            {
                WPFChannel chn = this.GetWPFChnFromName(m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelMessName, m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelChnName);
                if (chn != null)
                {
                    chn.HasRelated = 1;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelMessName = "";
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RelChnName = "";
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].IsUseRelation = used;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_IsUseRelation);

            SetRelationVisible();
        }

        private void SetRelationVisible()
        {
            if ((bool)ckIsUseRelate.IsChecked)
            {
                spRelation.Visibility = Visibility.Visible;
                spMultiple.Visibility = Visibility.Visible;
                spRelateMess.Visibility = Visibility.Visible;
                spRelateChn.Visibility = Visibility.Visible;

                spUseCycleSend.Visibility = Visibility.Hidden;
                ckIsUseCycleSend.IsChecked = false;
            }
            else
            {
                spRelation.Visibility = Visibility.Hidden;
                spMultiple.Visibility = Visibility.Hidden;
                spRelateMess.Visibility = Visibility.Hidden;
                spRelateChn.Visibility = Visibility.Hidden;

                spUseCycleSend.Visibility = Visibility.Visible;
            }
        }

        private void tbchannelName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbchannelName_LostFocus(sender, e);
        }

        /// <summary>
        /// An empty name and a name already used by another channel of this message (compared by
        /// ID, so the channel itself is not counted) are refused, and the old name is restored. An
        /// accepted name also updates the list row's Name directly instead of rebuilding the list.
        /// </summary>
        private void tbchannelName_LostFocus(object sender, RoutedEventArgs e)
        {
            string strName = tbChannelName.Text;
            WPFChannel selectedChn = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex];
            if (selectedChn.ChnName == strName)
            {
                return;
            }
            if (string.IsNullOrEmpty(strName))
            {
                MessageBox.Show(MultiLanguage.GetText(18529));
                tbChannelName.Text = selectedChn.ChnName;
                return;
            }
            bool hasChnName = false;
            foreach (WPFChannel chn in m_WPFMessage.LstChannel)
            {
                if (chn.ChnName == strName && chn.ID != selectedChn.ID)
                {
                    hasChnName = true;
                    break;
                }
            }
            if (hasChnName)
            {
                MessageBox.Show(MultiLanguage.GetText(21710));
                tbChannelName.Text = selectedChn.ChnName;
                return;
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ChnName = strName;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Name);

            ShowChannels[this.dgChnlst.SelectedIndex].Name = strName;
        }

        /// <summary>
        /// The candidate format is first checked against the 0..63 range through
        /// CalWpfChannelPosion. Its bits are then checked against every other channel's AllPosion
        /// for overlap. Either failure resets the combo; that reset re-enters this handler, which
        /// returns because the index now equals the stored format. The final refresh recomputes
        /// AllPosion from stored values, dropping the candidate bits.
        /// </summary>
        private void cbDataFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = cbDataFormat.SelectedIndex;
            WPFChannel selChannel = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex];
            if (selectedIndex == -1 || (int)selChannel.Dataformat == cbDataFormat.SelectedIndex)
            {
                return;
            }
            bool isOk = this.CalWpfChannelPosion(selChannel, selChannel.StartIndex, selChannel.DataLength, (chnDataFormat)cbDataFormat.SelectedIndex);
            if (isOk)
            {
                if (m_WPFMessage.LstChannel.Count != 0)
                {
                    foreach (WPFChannel chn in m_WPFMessage.LstChannel)
                    {
                        if (selChannel != chn)
                        {
                            foreach (int itx in selChannel.AllPosion)
                            {
                                if (chn.AllPosion.Contains(itx))
                                {
                                    isOk = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (isOk)
                {
                    m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Dataformat = (chnDataFormat)cbDataFormat.SelectedIndex;
                    m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_DataFormat);
                }
                else
                {
                    cbDataFormat.SelectedIndex = (int)m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Dataformat;
                    MessageBox.Show(MultiLanguage.GetText(21704));
                }
            }
            else
            {
                cbDataFormat.SelectedIndex = (int)m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Dataformat;
                MessageBox.Show(MultiLanguage.GetText(21704));
            }
            this.RefreshChannelCanUI();
        }

        private void cbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = cbDataType.SelectedIndex;
            if (selectedIndex == -1 || (int)m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].DataType == cbDataType.SelectedIndex)
            {
                return;
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].DataType = (chnDataType)cbDataType.SelectedIndex;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_DataType);
        }

        private void tbStartPosion_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbStartPosion_LostFocus(sender, e);
        }
        private void tbStartPosion_LostFocus(object sender, RoutedEventArgs e)
        {
            string endix = tbStartPosion.Text;
            WPFChannel selChannel = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex];
            if (endix == selChannel.StartIndex.ToString())
            {
                return;
            }
            int vari;
            bool isOK;
            // Start must be 0..63; the candidate positions then decide. For example, an 8-bit
            // Intel channel moved to 60 would need bits 60..67, so the range check fails and the
            // box is restored. A start that collides with another channel's bits gets a different
            // message, and non-numbers get a third.
            if (!string.IsNullOrEmpty(endix) && int.TryParse(endix, out vari) && vari >= 0 && vari <= 63)
            {
                isOK = this.CalWpfChannelPosion(selChannel, vari, selChannel.DataLength, chnDataFormat.Null);
                if (isOK)
                {
                    if (m_WPFMessage.LstChannel.Count != 0)
                    {
                        foreach (WPFChannel chn in m_WPFMessage.LstChannel)
                        {
                            if (selChannel != chn)
                            {
                                foreach (int itx in selChannel.AllPosion)
                                {
                                    if (chn.AllPosion.Contains(itx))
                                    {
                                        isOK = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (isOK)
                    {
                        selChannel.StartIndex = vari;
                        selChannel.ModifyCANSignalParam(ChannelParamType.Channel_StartPos);
                    }
                    else
                    {
                        tbStartPosion.Text = selChannel.StartIndex.ToString();
                        MessageBox.Show(MultiLanguage.GetText(21704));//请输入一个介于0到63的整数，且不要超出范围
                    }
                }
                else
                {
                    tbStartPosion.Text = selChannel.StartIndex.ToString();
                    MessageBox.Show(MultiLanguage.GetText(21722));//这个设置会使参数超出最大范围
                }
            }
            else
            {
                tbStartPosion.Text = selChannel.StartIndex.ToString();
                MessageBox.Show(MultiLanguage.GetText(21705));//请输入一个整数
            }
            this.RefreshChannelCanUI();
        }

        private void tbLength_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbLength_LostFocus(sender, e);
        }
        private void tbLength_LostFocus(object sender, RoutedEventArgs e)
        {
            string strLength = tbLength.Text;
            int nlen;
            WPFChannel selChannel = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex];
            if (strLength == selChannel.DataLength.ToString())
            {
                return;
            }
            bool isOK;
            // Length must be 0..63. Length 0 gives no bits and so never overlaps. An Intel channel
            // starting at 56 with length 9 would need bit 64 and is refused. Every path ends with
            // RefreshChannelCanUI, which repaints the map and resets AllPosion to stored values.
            if (!string.IsNullOrEmpty(strLength) && int.TryParse(strLength, out nlen) && nlen >= 0 && nlen <= 63)
            {
                isOK = this.CalWpfChannelPosion(selChannel, selChannel.StartIndex, nlen, chnDataFormat.Null);
                if (isOK)
                {
                    if (m_WPFMessage.LstChannel.Count != 0)
                    {
                        foreach (WPFChannel chn in m_WPFMessage.LstChannel)
                        {
                            if (selChannel != chn)
                            {
                                foreach (int itx in selChannel.AllPosion)
                                {
                                    if (chn.AllPosion.Contains(itx))
                                    {
                                        isOK = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (isOK)
                    {
                        m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].DataLength = nlen;
                        m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Length);
                    }
                    else
                    {
                        tbLength.Text = selChannel.DataLength.ToString();
                        MessageBox.Show(MultiLanguage.GetText(21706));//请输入一个介于0到63的整数，且他和起始位相加不要超过63
                    }
                }
                else
                {
                    tbLength.Text = selChannel.DataLength.ToString();
                    MessageBox.Show(MultiLanguage.GetText(21722));//这个设置会使参数超出最大范围
                }
            }
            else
            {
                tbLength.Text = selChannel.DataLength.ToString();
                MessageBox.Show(MultiLanguage.GetText(21705));//请输入一个整数
            }
            this.RefreshChannelCanUI();
        }

        private void tbCoefficient_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbCoefficient_LostFocus(sender, e);
        }

        /// <summary>
        /// An accepted coefficient is also copied into the list row, so the grid updates without a
        /// rebuild.
        /// </summary>
        private void tbCoefficient_LostFocus(object sender, RoutedEventArgs e)
        {
            string strCoef = tbCoefficient.Text;
            float coef;
            if (!string.IsNullOrEmpty(strCoef) && float.TryParse(strCoef, out coef))
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Coefficient == coef)
                {
                    return;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Coefficient = coef;
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Factor);

                ShowChannels[this.dgChnlst.SelectedIndex].Coefficient = coef;
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21708));//请输入一个浮点数
            }
        }

        private void tbOffset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbOffset_LostFocus(sender, e);
        }

        /// <summary>
        /// An accepted offset is also copied into the list row, as with the coefficient.
        /// </summary>
        private void tbOffset_LostFocus(object sender, RoutedEventArgs e)
        {
            string strOffset = tbOffset.Text;
            float offset;
            if (!string.IsNullOrEmpty(strOffset) && float.TryParse(strOffset, out offset))
            {
                if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Offset == offset)
                {
                    return;
                }
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].Offset = offset;
                m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Offset);

                ShowChannels[this.dgChnlst.SelectedIndex].Offset = offset;
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(21708));//请输入一个浮点数
            }
        }

        /// <summary>
        /// Index 0 uses a fixed output value and index 1 uses a time signal, as SetOutputVisible
        /// shows. The rows are switched right after the value is saved.
        /// </summary>
        private void cbValueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = cbValueType.SelectedIndex;
            if (selectedIndex == -1 || m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ValueType == cbValueType.SelectedIndex)
            {
                return;
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ValueType = cbValueType.SelectedIndex;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_ValueType);
            SetOutputVisible();
        }

        private void tbOutputValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbOutputValue_LostFocus(sender, e);
        }

        /// <summary>
        /// Range checks depend on the channel's data type and DataLength, and other data types do
        /// nothing. Unsigned allows 0 to 2^len−1, for example len 8 gives 0..255, and len 64 uses
        /// UInt64.MaxValue directly. Signed uses max 2^(len−1)−1 and min 1−2^(len−1), which for len
        /// 8 gives −127..127. Bad text shows a message and is left in the box.
        /// </summary>
        private void tbOutputValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string strOutputValue = tbOutputValue.Text;
            int dataLength = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].DataLength;

            if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].DataType == chnDataType.Unsigned)//无符号
            {
                UInt64 value;
                UInt64 max = dataLength == 64 ? UInt64.MaxValue : (UInt64)(Math.Pow(2, dataLength) - 1);
                UInt64 min = 0;
                if (!string.IsNullOrEmpty(strOutputValue) && UInt64.TryParse(strOutputValue, out value))
                {
                    // The unsigned path skips saving an unchanged value before the range check;
                    // the signed path saves even when the value is the same.
                    if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].OutputValue == (long)value)
                    {
                        return;
                    }
                    if (value >= min && value <= max)
                    {
                        m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].OutputValue = (long)value;
                        m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_OutputValue);
                        return;
                    }
                    else
                    {
                        string strValueType = MultiLanguage.GetText(21718);//值的范围为:{0}到{1}之间
                        MessageBox.Show(string.Format(strValueType, min, max));
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(MultiLanguage.GetText(21719));//值必须为一个无符号正整数，请修改
                }
                return;
            }
            else if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].DataType == chnDataType.Signed)//有符号
            {
                Int64 value;
                Int64 max = (Int64)(Math.Pow(2, dataLength - 1)) - 1;
                Int64 min = (Int64)(1 - Math.Pow(2, dataLength - 1));
                if (!string.IsNullOrEmpty(strOutputValue) && Int64.TryParse(strOutputValue, out value))
                {
                    if (value >= min && value <= max)
                    {
                        m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].OutputValue = value;
                        m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_OutputValue);
                        return;
                    }
                    else
                    {
                        string strValueType = MultiLanguage.GetText(21718);//值的范围为:{0}到{1}之间
                        MessageBox.Show(string.Format(strValueType, min, max));
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(MultiLanguage.GetText(21719));//值必须为一个无符号正整数，请修改
                }
            }
        }

        /// <summary>
        /// The combo index maps into m_SelectedChannel.AllTimeSignal, the same list RefreshChnSetUI
        /// bound as its ItemsSource. Both the signal type and serial number parameters are pushed
        /// for the new choice.
        /// </summary>
        private void cbOutputChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cbOutputChn.SelectedIndex;
            if (index == -1)
            {
                return;
            }
            Signal selSignal = new Signal();
            selSignal = m_SelectedChannel.AllTimeSignal[index];
            if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RxCANSignal == selSignal)
            {
                return;
            }
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RxCANSignal = selSignal;
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalType);
            m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalSerialNumber);
        }

        /// <summary>
        /// Hides all output controls, then shows them only for transmit messages. Value type 0
        /// shows the text box filled with OutputValue. Type 1 shows the time-signal combo and
        /// selects the entry equal to RxCANSignal; the last match wins. It reads
        /// cbValueType.SelectedIndex, so callers set that combo first.
        /// </summary>
        private void SetOutputVisible()
        {
            this.tbValueType.Visibility = Visibility.Hidden;
            this.cbValueType.Visibility = Visibility.Hidden;
            this.tbValueName.Visibility = Visibility.Hidden;
            this.tbOutputValue.Visibility = Visibility.Hidden;
            this.cbOutputChn.Visibility = Visibility.Hidden;
            if (!m_WPFMessage.IsRx)
            {
                this.tbValueType.Visibility = Visibility.Visible;
                this.cbValueType.Visibility = Visibility.Visible;
                this.tbValueName.Visibility = Visibility.Visible;

                if (cbValueType.SelectedIndex == 0)
                {
                    this.tbValueName.Text = MultiLanguage.GetText(21716);//固定值:
                    this.tbOutputValue.Visibility = Visibility.Visible;
                    tbOutputValue.Text = m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].OutputValue.ToString();
                    this.cbOutputChn.Visibility = Visibility.Hidden;
                }
                else if (cbValueType.SelectedIndex == 1)
                {
                    this.tbValueName.Text = MultiLanguage.GetText(21717);//时间函数:
                    this.tbOutputValue.Visibility = Visibility.Hidden;
                    this.cbOutputChn.Visibility = Visibility.Visible;
                    for (int i = 0; i < m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].AllTimeSignal.Count; i++)
                    {
                        if (m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].RxCANSignal == m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].AllTimeSignal[i])
                        {
                            cbOutputChn.SelectedIndex = i;
                        }
                    }
                }
            }
        }
    }
}
