/*
 * Lists the signal-source hardware channels in a WPF grid and lets the user switch all of them on
 * or off, choose a waveform type per row with a matching editor, and toggle a hardware handle
 * flag. SetParam must run before InitUI, because InitUI reads the controller, the hardware control
 * and the analysis time it stores. InitUI(true) rebuilds the rows from the online channel groups,
 * with each row built by SignalSourceHelper from a hardware channel and its Signal. Changes to
 * IsHandle and to the used flags reach the hardware between a stop and a restart of sampling. Row
 * editors that implement IHide are tracked so that opening one hides the text boxes of the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Common;
using ParamCommonControl;
using Channel;
using Algorithm;
using System.ComponentModel;
using FenbeVel;

namespace ParamSetup
{
    /// <summary>
    /// SignalSourceView.xaml 的交互逻辑
    /// </summary>
    public partial class SignalSourceView : System.Windows.Controls.UserControl, IChat, IParamSetup,
        INotifyPropertyChanged
    {
        /// <summary>
        /// The collections and helper are created before InitializeComponent, so XAML bindings
        /// never see null. The control is its own DataContext, so XAML binds directly to
        /// ShowChannels, IsHandle and listCollectionView.
        /// </summary>
        public SignalSourceView()
        {
            Channels = new ObservableCollection<SignalSourceParam>();
            ShowChannels = new ObservableCollection<SignalSourceParam>();
            m_SignalSourceHelper = new SignalSourceHelper();
            lstIHide = new List<IHide>();
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += new RoutedEventHandler(SignalSourceView_Loaded);
        }

        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        private IProcessChatEvent m_ProcessChatEvent;


        AnalysisTime m_AnalysisTime;
        /// <summary>
        /// Holds the full row set that the on/off menu walks. It holds the same row objects as
        /// ShowChannels.
        /// </summary>
        ObservableCollection<SignalSourceParam> Channels {get;set;}

        private ObservableCollection<SignalSourceParam> _showChannels;
        public ObservableCollection<SignalSourceParam> ShowChannels
        {
            get { return _showChannels; }
            set
            {
                _showChannels = value;
                OnPropertyChanged("ShowChannels");
            }
        }
        SignalSourceHelper m_SignalSourceHelper;

        private int _isHandle;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes. Once InitUI has attached
        /// SignalSourceView_PropertyChanged, each change is pushed to the hardware.
        /// </summary>
        public int IsHandle
        {
            get { return _isHandle; }
            set
            {
                if (_isHandle != value)
                {
                    _isHandle = value;
                    OnPropertyChanged("IsHandle");
                }
            }
        }

        List<IHide> lstIHide;
        /// <summary>
        /// Read from the hardware in SetParam and only forwarded to the helper.
        /// </summary>
        private bool m_IsExistNewSignalSource = false;


        private void SignalSourceView_Loaded(object sender, RoutedEventArgs e)
        {
            cmONOff.PlacementTarget = btnONOff;//设置相对开关按钮位置，以便调整设置区域
        }
        /// <summary>
        /// Stores the collaborators and asks the hardware whether a new signal source exists, so
        /// hardctrl must not be null. The helper receives the same hardware control and controller
        /// that the view uses.
        /// </summary>
        public void SetParam(IMainController maincontroller,
            IHardWareCtrl hardctrl, IProcessChatEvent process, AnalysisTime analysis)
        {
            m_MainController = maincontroller;
            m_HardWareCtrl = hardctrl;
            m_ProcessChatEvent = process;
            m_AnalysisTime = analysis;
            m_IsExistNewSignalSource = m_HardWareCtrl.IsExistNewSignalSource();
            m_SignalSourceHelper.SetParam(m_HardWareCtrl, m_MainController);
            m_SignalSourceHelper.SetIsExistNewSignalSource(m_IsExistNewSignalSource);
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }

        public void DisposeControl()
        {
        }

        /// <summary>
        /// Sampling is stopped on every call. The output combo box follows IsCSCanModifyParam. With
        /// isLoad false the rows are kept and only the handle state is reread.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            m_MainController.StopSample(false);
            this.cmbOutput.IsEnabled = m_MainController.IsCSCanModifyParam();

            if (isLoad)
            {
                // Both lists are cleared and the helper is disposed before new rows are created
                // through it, so rows from an earlier load do not survive.
                ShowChannels.Clear();
                Channels.Clear();
                m_SignalSourceHelper.Dispose();
                List<ChannelGroup> chGroups = m_MainController.GetOnLineGroupChannelManage().GetAllChannelGroup();
                // Groups that are null or have no signal-source channels are skipped. So are
                // channels whose IsSignalSource is false and channels for which the analysis time
                // has no Signal, so the row count can be lower than the channel count.
                foreach (ChannelGroup cg in chGroups)
                {
                    if (cg == null)
                        continue;
                    List<HardChannel> lsthc = cg.GetChannelBaseChannelStyle(CHANNEL_STYLE.SIGNAL_SOURCE);
                    if (lsthc == null || lsthc.Count == 0)
                        continue;
                    foreach (HardChannel hc in lsthc)
                    {
                        if (hc.IsSignalSource() == false)
                            continue;

                        Channel_Key ck = new Channel_Key(hc);
                        Signal rsm = m_AnalysisTime.GetSignalBaseHardChannel(hc);
                        if (rsm == null)
                            continue;
                        SignalSourceParam chn = m_SignalSourceHelper.CreateSignalSourceParam(rsm, hc, cg);

                        Channels.Add(chn);
                        ShowChannels.Add(chn);
                    }
                }

                // The view wraps Channels, not ShowChannels, and stays null until the first
                // InitUI(true).
                listCollectionView = new ListCollectionView(Channels);
            }

            // The current handle state is read from the hardware into IsHandle.
            int isHandle = 0;
            m_HardWareCtrl.IsSignalSourceHandle(out isHandle);
            IsHandle = isHandle;

            // The handler is attached after IsHandle has been loaded, so on a first call that
            // initial load does not run the stop/set/scope sequence.
            PropertyChanged += new PropertyChangedEventHandler(SignalSourceView_PropertyChanged);
        }

        /// <summary>
        /// Only IsHandle is handled. The helper's StopSample receives true when IsHandle is 0. The
        /// new value is then written to the hardware, and the helper's ScopeSample runs after the
        /// write.
        /// </summary>
        void SignalSourceView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propName = e.PropertyName;
            if (propName == null)
                return;
            if (propName == "IsHandle")
            {
                m_SignalSourceHelper.StopSample(IsHandle==0);
                m_HardWareCtrl.SetSignalSourceHandle(IsHandle);
                m_SignalSourceHelper.ScopeSample();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
        }

        public void RefreshChat()
        {
        }

        public void WaitChatRefresh()
        {
        }

        /// <summary>
        /// No preparation is done, so this always reports success. EndSample likewise always
        /// returns true.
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




        /// <summary>
        /// The clicked item's position in ItemsONOff selects the action: 0 turns every row on
        /// (SignalStatus 1, IsSave true), and 1 turns every row off (SignalStatus 0, IsSave false).
        /// Any other index only closes the menu. In each row IsAll is true while those two values
        /// change and is reset to false afterwards.
        /// </summary>
        private void cmONOff_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = e.OriginalSource as MenuItem;
            int index = ItemsONOff.Items.IndexOf(mi);
            List<Channel_Key> ck_list = new List<Channel_Key>();
            switch (index)
            {
                case 0://选用
                    {
                        foreach (SignalSourceParam chn in Channels)
                        {
                            chn.IsAll = true;
                            chn.SignalStatus = 1;
                            chn.IsSave = true;
                            chn.IsAll = false;
                            ck_list.Add(new Channel_Key(chn.m_HardChannel));
                        }
                        // The keys of all rows go to the hardware in one ChangeChannelUsedFlag
                        // call, made between stopping and restarting sampling.
                        m_SignalSourceHelper.StopSample(false);
                        m_HardWareCtrl.ChangeChannelUsedFlag(ck_list, true);
                        m_SignalSourceHelper.ScopeSample();
                    }
                    break;
                case 1://非选用
                    {
                        foreach (SignalSourceParam chn in Channels)
                        {
                            chn.IsAll = true;
                            chn.SignalStatus = 0;
                            chn.IsSave = false;
                            chn.IsAll = false;
                            ck_list.Add(new Channel_Key(chn.m_HardChannel));
                        }
                        m_SignalSourceHelper.StopSample(false);
                        m_HardWareCtrl.ChangeChannelUsedFlag(ck_list, false);
                        m_SignalSourceHelper.ScopeSample();
                    }
                    break;
                default:
                    break;
            }
            cmONOff.IsOpen = false;
        }

        private void imONOff_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void btnONOff_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps a cell out of edit mode when it receives focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            if (dgc != null)
            {
                dgc.IsEditing = false;
            }
        }

        /// <summary>
        /// Opens the edit dialog modally for the row under the mouse, taking the row from the
        /// DataContext of the clicked element, and makes the window that hosts this control its
        /// owner.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EditSignalSourceWindow editSignalSourceWindow = new EditSignalSourceWindow();
            editSignalSourceWindow.Owner = Window.GetWindow(this);

            SignalSourceParam sp = (e.OriginalSource as FrameworkElement).DataContext as SignalSourceParam;

            editSignalSourceWindow.SetChannel(m_MainController, m_HardWareCtrl, m_SignalSourceHelper, sp);
            editSignalSourceWindow.ShowDialog();
        }

       
        /// <summary>
        /// The row's color is updated from the picker even when the row has no Signal. The Signal,
        /// if present, gets the same color converted to ARGB.
        /// </summary>
        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            SignalSourceParam sp = tb.DataContext as SignalSourceParam;
            
            sp.Color = ElriTix.GetColor(sp.Color);

            if (sp.Signal == null)
                return;
            sp.Signal.SetColor(WpfExtFun.ToArgb(sp.Color));
        }


        /// <summary>
        /// The clicked grid must have at least two children. Its second child is shown and focused.
        /// </summary>
        void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid gr = sender as Grid;
            gr.Children[1].Visibility = Visibility.Visible;
            gr.Children[1].Focus();
        }

        /// <summary>
        /// Return switches the parent grid back to its first child and collapses the second.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            Grid gr = tb.Parent as Grid;
            if (e.Key == Key.Return)
            {
                (gr.Children[0]).Visibility = Visibility.Visible;
                gr.Children[1].Visibility = Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// Leaving the combo box collapses it and shows its grid's second child instead.
        /// </summary>
        private void cmbType_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                Grid grid = fe.Parent as Grid;
                grid.Children[1].Visibility = Visibility.Visible;
                fe.Visibility = Visibility.Collapsed;
            }
        }

        void ChangeWaretype(SignalSourceParam chn)
        {
            m_SignalSourceHelper.ChangeChannelType(chn);
        }

        /// <summary>
        /// The host grid sits three parents above the combo box. Its child at index 1 is the
        /// current editor, which is detached from the IHide tracking and removed before a new one
        /// is added.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            Grid grid = ((cmb.Parent as FrameworkElement).Parent as FrameworkElement).Parent as Grid;

            SignalSourceParam chn = (sender as FrameworkElement).DataContext as SignalSourceParam;
            
            UserControl newContent = null;

            if (grid.Children.Count >= 2)
            {
                var item = grid.Children[1];
                if (item is IHide)
                {
                    IHide iHide = item as IHide;
                    UnRegisterIHideEvent(iHide);
                    if (lstIHide.Contains(iHide))
                    {
                        lstIHide.Remove(iHide);
                    }
                }
                grid.Children.Remove(item);
            }


            // The switch below reads chn.WareType after the helper's ChangeChannelType has run.
            ChangeWaretype(chn);

            // New editors are enabled only when parameters may be modified and the channel is not
            // locked.
            var bEnabled = m_MainController.IsCSCanModifyParam() && (!m_MainController.IsChannelLock());

            // WareType picks the editor. For example, 11 shares the fixed-sine editor with 0,
            // while unlisted values such as 1 or 5 fall to ChannelItemRandom. Only the disk editor
            // (6) gets margins and the controller, helper and hardware control.
            switch (chn.WareType)
            {
                case 0:
                case 11:
                    newContent = new ChannelItemSinFixed();
                    break;
                case 2:
                    newContent = new ChannelItemFakeRandow();
                    break;
                case 3:
                    newContent = new ChannelItemSwept();
                    break;
                case 4:
                    newContent = new ChannelItemSudRandom();
                    break;
                case 6:
                    {
                        ChannelItemDisk newContentpart = new ChannelItemDisk();
                        newContentpart.SignalNameThickness = new Thickness(22, 0, 0, 0);
                        newContentpart.RunAndSignalNameThickness = new Thickness(33, 0, 0, 0);
                        newContentpart.SetParam(m_MainController, m_SignalSourceHelper, m_HardWareCtrl);
                        newContent = newContentpart;
                    }
                    break;
                case 7:
                    newContent = new ChannelItemHalfSine();
                    break;
                case 8:
                    newContent = new ChannelItem();
                    break;
                case 9:
                    newContent = new ChannelItemPulse();
                    break;
                case 19:
                    newContent = new ChannelNarrowBand();
                    break;
                case 21:
                    newContent = new ChannelItemSquarePlus();
                    break;
                case 24:
                    newContent = new ChannelItemCustom();
                    break;
                default:
                    newContent = new ChannelItemRandom();
                    break;
                
            }

            // The editor is added, then tracked if it implements IHide, then placed in grid column
            // 1.
            grid.Children.Add(newContent);
            if (newContent is IHide)
            {
                RegisterIHideEvent(newContent as IHide);
                lstIHide.Add(newContent as IHide);
            }
            newContent.IsEnabled = bEnabled;
            newContent.SetValue(Grid.ColumnProperty, 1);
        }
        /// <summary>
        /// Null is ignored. Unsubscribing first means repeated registration still leaves one
        /// subscription, because delegate removal matches the same target and method.
        /// </summary>
        void RegisterIHideEvent(IHide iHide)
        {
            if (iHide != null)
            {
                UnRegisterIHideEvent(iHide);
            }
            else
            {
                return;
            }
            iHide.HideAllControlTextboxBesideItesSelf += new Action<object>(iHide_HideAllControlTextboxBesideItesSelf);
        }
        void UnRegisterIHideEvent(IHide iHide)
        {
            if (iHide == null)
                return;
            iHide.HideAllControlTextboxBesideItesSelf -= new Action<object>(iHide_HideAllControlTextboxBesideItesSelf);
        }
        /// <summary>
        /// Hides every tracked editor except the sender. Each editor's event is detached while its
        /// HideAll runs, so a raise from inside HideAll does not re-enter this handler.
        /// </summary>
        void iHide_HideAllControlTextboxBesideItesSelf(object obj)
        {
            if (lstIHide == null)
                return;

            if (lstIHide.Count > 0)
            {
                foreach (var item in lstIHide )
                {
                    if (item == null )
                        continue;
                    if (item == obj)
                        continue;
                    UnRegisterIHideEvent(item);
                    item.HideAll();
                    RegisterIHideEvent(item);
                }
            }  
        }

        public ListCollectionView listCollectionView { get; set; }

        /// <summary>
        /// Raises the event only when a subscriber exists.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Hovering over the switch button opens the on/off menu, and leaving the button closes it.
        /// </summary>
        void btnONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (cmONOff.IsOpen == false)
            {
                cmONOff.IsOpen = true;
            }
        }
        void btnONOff_MouseLeave(object sender, MouseEventArgs e)
        {
            cmONOff.IsOpen = false;
        }

        /// <summary>
        /// The menu closes when the pointer is left of, right of or above the button, while any
        /// point at or below its bottom edge leaves it unchanged. With a button 30 high, Y 35
        /// returns at once and X -2 closes the menu.
        /// </summary>
        void onOffGrid_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(btnONOff);
            if (p.Y >= btnONOff.ActualHeight)
            {
                return;
            }
            if (p.X < 0 || p.Y < 0)
            {
                cmONOff.IsOpen = false;
                return;
            }
            if (p.X > btnONOff.ActualWidth)
            {
                cmONOff.IsOpen = false;
                return;
            }
        }

        private void ONOffImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image toggles the menu open or closed.
            cmONOff.IsOpen ^= true;
        }


        /// <summary>
        /// Focusing a type combo box hides the text boxes of every tracked editor, with no
        /// exception for the sender, again detaching each editor's event during HideAll.
        /// </summary>
        void cmbType_GotFocus(object sender, RoutedEventArgs e)
        {
            if (lstIHide == null)
                return;
            if (lstIHide.Count == 0)
                return;
            foreach (var item in lstIHide)
            {
                if (item != null)
                {
                    UnRegisterIHideEvent(item);
                    item.HideAll();
                    RegisterIHideEvent(item);
                }
            }
        }
    }
}
