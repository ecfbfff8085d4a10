/*
 * A WPF user control for viewing and editing per-channel coefficients of one CoiefType, which is
 * fixed by the constructor. SetParam must be called first: it stores the controller and hardware
 * interfaces, fills the channel combo and selects a channel. A selection fetches that channel's
 * values through GetChnModifyCoiefInfo for the mapped parameter type and shows them as numbered
 * grid rows. Edits and Ctrl+V pastes go through GetRightValue. The write button sends back only
 * the rows marked Yes, and the reset button sets every listed channel's values to 1.0. A popup on
 * the status column header marks all rows Yes or No, and Dispose detaches the handlers.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;
using Channel;
using System.Collections.ObjectModel;
namespace ParamCommonControl
{
    /// <summary>
    /// CoiefControl.xaml 的交互逻辑
    /// </summary>
    public partial class CoiefControl : UserControl
    {
        /// <summary>
        /// Both stay null until SetParam runs, and most handlers use them without a check, so
        /// SetParam must come before any user action.
        /// </summary>
        private IMainController m_IMainController = null;
        private IHardWareCtrl   m_IHardWareCtrl = null;
        /// <summary>
        /// Set only by the CoiefType constructor; with the parameterless constructor it keeps the
        /// enum's default value. The header text, the parameter type and the value range all depend
        /// on it.
        /// </summary>
        private CoiefType       m_CoiefType;
        /// <summary>
        /// The grid and combo are bound once to these collections, which are later cleared and
        /// refilled in place rather than replaced, so the bindings keep working.
        /// </summary>
        private ObservableCollection<ModifyCoief.WpfChannel> Channels;
        private ObservableCollection<WpfCoief> Coiefs;

        public CoiefControl()
        {
            InitializeComponent();
            // The status popup is placed against the status header button, where the hover and
            // mouse-move handlers open and close it.
            SetPopUpPlacement();

            Channels       = new ObservableCollection<ModifyCoief.WpfChannel>();
            comboChannels.ItemsSource = Channels;
            Coiefs         = new ObservableCollection<WpfCoief>();
            dataGrid.ItemsSource= Coiefs;

            // Ctrl+V is registered on both the grid and the whole control, and both route to the
            // same paste routine.
            FenbeVel.WpfExtFun.AddShortcutKey(dataGrid, ModifierKeys.Control, Key.V, CopyModifyCoief);
            FenbeVel.WpfExtFun.AddShortcutKey(this,     ModifierKeys.Control, Key.V, CopyModifyCoief);
        }

        private void SetPopUpPlacement()
        {
            cmWriteStatus.PlacementTarget = btnWriteStatus;
        }

        /// <summary>
        /// Calls the parameterless constructor first so the collections and bindings exist before
        /// the header and visibility are set.
        /// </summary>
        public CoiefControl(CoiefType coiefType)
            : this()
        {
            m_CoiefType = coiefType;
            SetVisibility();
            string strHeader = "";

            // Picks localized header text by id. Amplifier reuses the gain text, and any type not
            // listed leaves the header empty.
            switch (coiefType)
            {
                case CoiefType.Gain://"增益系数";
                    strHeader = ObdeVio.MultiLanguage.GetText(24213);
                    break;
                case CoiefType.Intergral://"积分系数";
                    strHeader = ObdeVio.MultiLanguage.GetText(24214);
                    break;
                case CoiefType.InputMode://"输入模式";
                    strHeader = ObdeVio.MultiLanguage.GetText(24215);
                    break;
                case CoiefType.Filter://"滤波器";
                    strHeader = ObdeVio.MultiLanguage.GetText(24216);
                    break;
                case CoiefType.BridgePress://"桥压"; 
                    strHeader = ObdeVio.MultiLanguage.GetText(24217);
                    break;
                case CoiefType.Sensor://"传感器"; 
                    strHeader = ObdeVio.MultiLanguage.GetText(24218);
                    break;
                case CoiefType.Current://"电流"; 
                    strHeader = ObdeVio.MultiLanguage.GetText(24224);
                    break;
                case CoiefType.SampleFreq://"采样频率";
                    strHeader = ObdeVio.MultiLanguage.GetText(24228);
                    break;
                case CoiefType.Amplifier:
                    strHeader = ObdeVio.MultiLanguage.GetText(24213);//"增益系数";
                    break;
                case CoiefType.Card:
                    strHeader = ObdeVio.MultiLanguage.GetText(24232);//"运放板系数";
                    break;
                case CoiefType.Zero8304:
                    strHeader = ObdeVio.MultiLanguage.GetText(24237);//"归零";
                    break;
                default:
                    break;
            }

            this.modifyTypeHeader.Header = strHeader;

            // Zero8304 rows hold plain values, so their column is titled as a value instead of a
            // coefficient.
            if (coiefType == CoiefType.Zero8304)
            {
                this.columnCoeif.Header = ObdeVio.MultiLanguage.GetText(24236);//"值";
            }
            else
            {
                this.columnCoeif.Header = ObdeVio.MultiLanguage.GetText(24211);//"系数";
            }
        }

        private void SetVisibility()
        {
            // The reset button is shown only for the Current type.
            btnReset.Visibility = (m_CoiefType == CoiefType.Current)
                                      ? Visibility.Visible
                                      : Visibility.Collapsed;
        }

        /// <summary>
        /// Maps the control's type to the integer parameter type passed to every
        /// GetChnModifyCoiefInfo and SetChnModifyCoiefInfo call; a type not listed maps to 0.
        /// </summary>
        private int GetParamType()
        {
            int nParamType=0;
            switch (m_CoiefType)
            {
	            case CoiefType.Gain:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_GAIN;
                    break;
                case CoiefType.Intergral:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_INTERGRAL;
                    break;
                case CoiefType.InputMode:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_INPUTMODE;
                    break;
                case CoiefType.Filter:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_FILTER;
                    break;
                case CoiefType.BridgePress:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_BRIDGEPRESS;
                    break;
                case CoiefType.Sensor:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_SENSOR;
                    break;
                case CoiefType.Current:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_CURRENT;
                    break;
                case CoiefType.SampleFreq:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_SAMPLEFREQ;
                    break;
                case CoiefType.Amplifier:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_AMPLIFIER;
                    break;
                case CoiefType.Card:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_CARD;
                    break;
                case CoiefType.Zero8304:
                    nParamType = (int)CHNMOD_COEF_TYPE.eCHNMOD_ZERO8304;
                    break;
                default:
                    break;
            }
            return nParamType;
        }

        /// <summary>
        /// 外部设置参数（可能会调用多次）
        /// </summary>
        public void SetParam(Common.IMainController mainController, Common.IHardWareCtrl hardWareCtrl)
        {
            m_IMainController = mainController;
            m_IHardWareCtrl = hardWareCtrl;

            // Handlers are removed before being added so repeated calls do not attach them twice.
            // InitUI runs while they are detached, so it calls the selection handler directly.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        /// <summary>
        /// Returns an empty list, never null, when the controller, the channel manager or the
        /// lookup gives nothing.
        /// </summary>
        private List<HardChannel> GetAnalogChannels()
        {
            List<HardChannel> lstChannels = new List<HardChannel>();
            if (m_IMainController != null)
            {
                GroupChannelManage channelManage = m_IMainController.GetOnLineGroupChannelManage();
                if (channelManage != null)
                    lstChannels = channelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            }

            if (lstChannels == null)
                lstChannels = new List<HardChannel>();

            return lstChannels;
        }

        private List<HardChannel> GetSignalSourceChannels()
        {
            List<HardChannel> lstChannels = new List<HardChannel>();
            if (m_IMainController != null)
            {
                GroupChannelManage channelManage = m_IMainController.GetOnLineGroupChannelManage();
                if (channelManage != null)
                    lstChannels = channelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.OUT_CHANNEL_STYLE);
            }

            if (lstChannels == null)
                lstChannels = new List<HardChannel>();

            return lstChannels;
        }

        /// <summary>
        /// Analog channels come first, then output channels, but the output channels are added only
        /// if a signal-source instrument exists.
        /// </summary>
        private List<HardChannel> GetModifyChannel()
        {
            List<HardChannel> lstChannelAll = new List<HardChannel>();
            lstChannelAll.AddRange(GetAnalogChannels());
            if (m_IMainController.IsExistDefInstrumentType(Common.HardWareManage.DefInstrumentInfo.DefInstrumentType.SIGNAL_SOURCE))
            {
                lstChannelAll.AddRange(GetSignalSourceChannels());
            }
            return lstChannelAll;
        }

        //加载
        private void InitUI()
        {
            // The write button follows the hardware's support for changing coefficients and is
            // rechecked on each SetParam.
            btnWriteCoief.IsEnabled = m_IHardWareCtrl.IsSupportModifyCoief();

            Channels.Clear();
            List<Channel.HardChannel> lstChannelAll = GetModifyChannel();
            if (lstChannelAll == null || lstChannelAll.Count == 0)
                return;

            Algorithm.AnalysisTime analysisTime = m_IMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            // Only hardware channels that have a signal in the online analysis time are listed;
            // the rest are skipped.
            for (int i = 0; i < lstChannelAll.Count; i++)
            {
                HardChannel hardChannel = lstChannelAll[i];
                Algorithm.Signal signal = analysisTime.GetSignalBaseHardChannel(hardChannel);
                if (signal != null)
                {
                    ModifyCoief.WpfChannel channel = ModifyCoief.WpfChannel.CreateWpfChannel(hardChannel, signal);
                    Channels.Add(channel);
                }
            }

            // The first channel is chosen only when nothing is selected. The selection handler is
            // detached at this point, so it is called directly to fill the grid.
            if (comboChannels.SelectedItem == null && Channels.Count > 0)
            {
                comboChannels.SelectedItem = Channels[0];
                comboChannels_SelectionChanged(null, null);
            }
        }

        //移除事件
        private void RemoveEvent()
        {
            // This list must mirror AddEvent handler for handler, or a handler would stay attached
            // after Dispose or be attached twice.
            comboChannels.SelectionChanged -= comboChannels_SelectionChanged;
            btnWriteCoief.Click -= btnWriteCoief_Click;
            // One routed Click handler on the item container serves every menu item in it;
            // WriteStatusMenuItem_Click tells the items apart by OriginalSource.
            this.ItemsWriteStatus.RemoveHandler(MenuItem.ClickEvent, (RoutedEventHandler)WriteStatusMenuItem_Click);
            ItemsWriteStatus.MouseLeave -= btnWriteStatus_MouseLeave;
            WriteStatusGrid.MouseMove -= HeaderGridMouseMove;
            btnWriteStatus.MouseEnter -= btnWriteStatus_MouseEnter;
            WriteStatusImage.MouseLeftButtonDown -= WriteStatusImage_MouseLeftButtonDown;
            btnReset.Click -= btnReset_Click; 
        }

        //添加事件
        private void AddEvent()
        {
            comboChannels.SelectionChanged += comboChannels_SelectionChanged;
            btnWriteCoief.Click += btnWriteCoief_Click;
            this.ItemsWriteStatus.AddHandler(MenuItem.ClickEvent, (RoutedEventHandler)WriteStatusMenuItem_Click);
            ItemsWriteStatus.MouseLeave += btnWriteStatus_MouseLeave; 
            WriteStatusGrid.MouseMove += HeaderGridMouseMove;
            btnWriteStatus.MouseEnter += btnWriteStatus_MouseEnter;
            WriteStatusImage.MouseLeftButtonDown += WriteStatusImage_MouseLeftButtonDown;
            btnReset.Click += btnReset_Click; 
        }

        //复位
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Unlike writing, reset covers every listed channel, not just the selected one. It
            // gathers all their values, sets each to 1.0 and sends them in one call.
            if (Channels == null || Channels.Count == 0)
                return;
            List<Channel_Key_Value> listValues = new List<Channel_Key_Value>();
            foreach (var chnnel in Channels)
            {
                HardChannel hardChannel = chnnel.m_HardChannel;
                Channel_Key sampleFreqkey = new Channel_Key(hardChannel);
                List<Channel_Key_Value> values = m_IHardWareCtrl.GetChnModifyCoiefInfo(sampleFreqkey, GetParamType());
                if (values != null && values.Count != 0)
                    listValues.AddRange(values);
            }

            foreach (var value in listValues)
            {
                value.m_fltValue = 1.0f; 
            }
            m_IHardWareCtrl.SetChnModifyCoiefInfo(listValues, GetParamType());

            //同步更新表格
            foreach (WpfCoief wpfCoeif in Coiefs)
            {
                wpfCoeif.Coief = 1.0f;  
            }
        }

        //写入系数
        private void btnWriteCoief_Click(object sender, RoutedEventArgs e)
        {
            if (!(comboChannels.SelectedItem is ModifyCoief.WpfChannel))
                return;
            // Only rows whose Status is Yes are written; if no row is marked, nothing is sent.
            List<WpfCoief> wpfCoeifs = WpfCoief.GetCoiefs(Coiefs.ToList(), WpfCoief.Yes);
            if (wpfCoeifs == null || wpfCoeifs.Count == 0)
                return;
            List<Channel_Key_Value> listValues = new List<Channel_Key_Value>();
            for (int i = 0; i < wpfCoeifs.Count;i++)
            {
                WpfCoief wpfCoeif = wpfCoeifs[i];
                // Each row's key value is combined with its edited Coief, so the hardware gets the
                // value shown in the grid.
                Channel_Key_Value keyValue = wpfCoeif.m_KeyValue.Clone();
                keyValue.m_fltValue = wpfCoeif.Coief;
                listValues.Add(keyValue);
            }
            m_IHardWareCtrl.SetChnModifyCoiefInfo(listValues, GetParamType());
        }

        //选择改变
        private void comboChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid is cleared first, so selecting nothing, or a channel with no stored values,
            // leaves it empty.
            Coiefs.Clear();
            if (!(comboChannels.SelectedItem is ModifyCoief.WpfChannel))
                return;
            var wpfChannel = comboChannels.SelectedItem as ModifyCoief.WpfChannel;
            HardChannel hardChannel = wpfChannel.m_HardChannel;
            Channel_Key sampleFreqkey = new Channel_Key(hardChannel);
            List<Channel_Key_Value> values = m_IHardWareCtrl.GetChnModifyCoiefInfo(sampleFreqkey, GetParamType());
            if (values == null || values.Count == 0)
                return;
            for (int i = 0; i < values.Count;i++)
            {
                WpfCoief wpfCoeif = WpfCoief.CreateWpfCoief(values[i]);
                // Ids are 1-based row numbers in the order the hardware returns the values.
                wpfCoeif.Id = i + 1;
                Coiefs.Add(wpfCoeif);
            }
        }

        private void WriteStatusMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Because the handler sits on the container, the clicked item comes from
            // OriginalSource; clicks on any other item do nothing.
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            if (menuItem == this.menuItemAllYes)
            {
                for (int i = 0; i < Coiefs.Count; i++)
                {
                    WpfCoief wpfCoeif = Coiefs[i];
                    wpfCoeif.Status = WpfCoief.Yes;
                }
                return;
            }

            if (menuItem == this.menuItemAllNo)
            {
                for (int i = 0; i < Coiefs.Count; i++)
                {
                    WpfCoief wpfCoeif = Coiefs[i];
                    wpfCoeif.Status = WpfCoief.No;
                }
            }
        }

        private void txtCoief_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter commits the text the same way as leaving the box.
            if (e.Key == Key.Return)
            {
                txtCoief_LostFocus(sender, e);
            }
        }

        private void txtCoief_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtCoief = sender as TextBox;
            if (txtCoief == null || !(txtCoief.DataContext is WpfCoief))
                return;
            string strValue = txtCoief.Text;
            float fltCoief = 0.0f;
            WpfCoief wpfCoeif = txtCoief.DataContext as WpfCoief;
            // Unparsable text keeps the previous value.
            if (!float.TryParse(strValue, out fltCoief))
                fltCoief = wpfCoeif.Coief;
            // The parsed value still passes the type's range check, and the status popup closes
            // after the commit.
            wpfCoeif.Coief = GetRightValue(wpfCoeif, fltCoief);
            cmWriteStatus.IsOpen = false;
        }

   

        /// <summary>
        /// Sensor and Zero8304 values are taken as given. Other types accept -2.0 to 3.0 inclusive
        /// and otherwise keep the row's current value; for Gain, 2.5 is kept, but 3.5 leaves the
        /// old value.
        /// </summary>
        private float GetRightValue(WpfCoief wpfCoief, float fltCoief)
        {
            float fltResult = 0.0f;
            if (m_CoiefType == CoiefType.Sensor)
            {
                fltResult = fltCoief;
            }
            else if (m_CoiefType == CoiefType.Zero8304)
            {
                fltResult = fltCoief;
            }
            else if (fltCoief >= -2.0f && fltCoief <= 3.0f)
            {
                fltResult = fltCoief;
            }
            else
            {
                fltResult = wpfCoief.Coief;
            }
            return fltResult;
        }

        private void tbWriteStatusMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tbWriteStatus = sender as TextBlock;
            if (tbWriteStatus == null || !(tbWriteStatus.DataContext is WpfCoief))
                return;
            WpfCoief wpfCoeif = tbWriteStatus.DataContext as WpfCoief;
            // A click on a row's status text flips it between Yes and No.
            wpfCoeif.Status = (wpfCoeif.Status == WpfCoief.Yes) ? WpfCoief.No : WpfCoief.Yes;
        }

        /// <summary>
        /// Pastes a spreadsheet column or a comma list into the grid. Values fill downward from the
        /// selected row and stop at whichever ends first, the grid or the values. For example,
        /// "1.1\r\n1.2" pasted on row index 2 sets rows 2 and 3. Any exception is swallowed, and
        /// rows already set keep their new values.
        /// </summary>
        private void CopyModifyCoief(object sender, EventArgs e)
        {
            if (dataGrid.SelectedItem == null)
                return;
            WpfCoief wpfCoeif = (WpfCoief)dataGrid.SelectedItem;
            string strClipBoard = Clipboard.GetText();
            if (string.IsNullOrEmpty(strClipBoard))
                return;
            try
            {
                //用逗号分隔。excel格式
                strClipBoard = strClipBoard.Replace("\r\n", ",");
                // Drops a trailing comma, which for a spreadsheet copy is left by the final line
                // break; e.g. "1.1\r\n1.2\r\n" becomes "1.1,1.2".
                if (strClipBoard.EndsWith(","))
                    strClipBoard = strClipBoard.Substring(0, strClipBoard.Length - 1);
                string[] strItems = strClipBoard.Split(new char[] { ',' });
                if (strItems != null && strItems.Length > 0)
                {
                    float[] fltCoiefs = new float[strItems.Length];
                    for(int i=0;i<strItems.Length;i++)
                    {
                        string strItem = strItems[i];
                        // An empty item stays at the array's default 0.0, which is within every
                        // type's range, so that row becomes 0.
                        if(!string.IsNullOrEmpty(strItem))
                        {
                            fltCoiefs[i] = ObdeVio.ExtFun.ToFloat(strItem);
                        }
                    }

                    int nIndex = Coiefs.IndexOf(wpfCoeif);
                    for (int i = nIndex; i < Coiefs.Count; i++)
                    {
                        // Stops once every pasted value has been used, even if more rows remain
                        // below.
                        if ((i - nIndex) == fltCoiefs.Length)
                            break;
                        WpfCoief currentCoeif = Coiefs[i];
                        currentCoeif.Coief = GetRightValue(currentCoeif, fltCoiefs[i - nIndex]);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Closes the status popup when the pointer leaves the header button to the left, above, or
        /// to the right within the button's height. Moving down toward the popup keeps it open.
        /// </summary>
        private void HeaderGridMouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null)
                return;
            Button btnHeader = null;
            Popup popUp = null;
            if (grid == WriteStatusGrid)
            {
                btnHeader = btnWriteStatus;
                popUp = cmWriteStatus;
            }

            Point p = e.GetPosition(btnHeader);
            if ((p.X < 0 && p.Y < btnHeader.ActualHeight)
                || (p.Y < 0 || (p.X > btnHeader.ActualWidth && p.Y < btnHeader.ActualHeight)))
            {
                popUp.IsOpen = false;
            }
        }

        private void btnWriteStatus_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering over the status header opens its popup.
            if (!cmWriteStatus.IsOpen)
            {
                cmWriteStatus.IsOpen = true;
            }
        }

        private void WriteStatusImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the header image toggles the popup.
            cmWriteStatus.IsOpen = !cmWriteStatus.IsOpen;
        }

        private void btnWriteStatus_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the menu items closes the popup.
            cmWriteStatus.IsOpen = false;
        }

        /// <summary>
        /// 退出时清除资源
        /// </summary>
        public void Dispose()
        {
            // Only the event handlers are detached; the collections and the stored controller
            // references stay as they are.
            RemoveEvent();
        }
    }
}
