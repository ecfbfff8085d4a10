/*
 * Edits one PWM scale-clique channel in a draggable dialog and lets the user step to neighbouring
 * channels of a shared ListCollectionView without closing it. SetChannel is the entry point, and
 * it runs again on every step: it snapshots the channel's hardware settings to XML, binds the
 * window to the channel and rewires the control handlers. Description edits are written into both
 * the WPFParam and its hardware channel as soon as Enter is pressed or focus leaves the box.
 * Cancel restores the snapshot of the channel currently shown, pushes it to the hardware while
 * sampling is paused, then closes. RegisterEvent and UnRegisterEvent tell the owner which channel
 * leaves or enters the editor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Algorithm;
using Channel;
using Common;
using System.ComponentModel;
using System.Windows.Data;

namespace ParamSetup
{
    /// <summary>
    /// 通道编辑窗口后台
    /// </summary>
    public partial class EditScaleCliqueWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the channel the editor is moving to, before the window is reloaded for it.
        /// </summary>
        public event Action<WPFParam> UnRegisterEvent;

        /// <summary>
        /// Raised with the channel the editor is moving away from.
        /// </summary>
        public event Action<WPFParam> RegisterEvent;

        /// <summary>
        /// View over the owner's channel list; its current position decides which channel Left and
        /// Right step to.
        /// </summary>
        public ListCollectionView ListCollectionView { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public EditScaleCliqueWindow()
        {
            InitializeComponent();
            // A left press anywhere on the window starts dragging the whole window.
            MouseLeftButtonDown += EditDOWindow_MouseLeftButtonDown;
        }

        private void EditDOWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public WPFParam channel
        {
            // Raises a change notification so that bindings to channel update when a neighbouring
            // channel is loaded.
            set { _channel = value; this.OnPropertyChanged("channel"); }
            get { return _channel; }
        }

        /// <summary>
        /// 设置要操作的通道对象
        /// </summary>
        public void SetChannel(WPFParam Channel, IMainController maincontroller, IHardWareCtrl HardWareCtrl, ListCollectionView mListCollectionView)
        {
            channel = Channel;
            hardChannel = Channel.m_HardChannel;
            // The snapshot lives in a fresh XmlDocument and is replaced on each call, so Cancel
            // can only roll back the channel shown last.
            xmlElement = new XmlDocument().CreateElement("Channel");
            hardChannel.Save(xmlElement);

            BackupParam = channel.Clone();
            this.m_MainController = maincontroller;
            this.m_HardWareCtrl = HardWareCtrl;
            this.m_ChannelInfo = new Channel_Key(hardChannel);
            this.ListCollectionView = mListCollectionView;
            // Needs ListCollectionView to be set already, because it reads Count and
            // CurrentPosition.
            SetLeftRightButtonEnable();
            this.DataContext = channel;
            InitParam();
        }
        private WPFParam _channel;
        private Channel.HardChannel hardChannel;
        private Channel_Key m_ChannelInfo;
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        private WPFParam BackupParam;
        private XmlElement xmlElement;
        private int initCount;
        private void InitParam()
        {
            this.initCount++;
            // Handlers are removed before they are added, so repeated SetChannel calls during
            // navigation leave each handler attached only once.
            this.RemoveEvent();
            this.channel.RefreshParam();
            tbChannelName.Text = channel.ChannelName;
            txtDescri.Text = channel.SignalDetail;
            this.AddEvent();
        }

        private void RemoveEvent()
        {
            txtDescri.LostFocus -= txtDescri_LostFocus;
            txtDescri.KeyDown -= txtDescri_KeyDown;

            btnSubmit.Click -= btnSubmit_Click;
            btnCancel.Click -= btnCancel_Click;

            btnLeft.Click -= btnLeft_Click;
            btnRight.Click -= btnRight_Click;
        }
        private void AddEvent()
        {
            txtDescri.LostFocus += txtDescri_LostFocus;
            txtDescri.KeyDown += txtDescri_KeyDown;

            btnSubmit.Click += btnSubmit_Click;
            btnCancel.Click += btnCancel_Click;

            btnLeft.Click += btnLeft_Click;
            btnRight.Click += btnRight_Click;
        }
        private void AddPropertyChangeEvent(WPFParam wPFChannel)
        {
            if (wPFChannel == null)
                return;
            if (this.RegisterEvent != null)
                this.RegisterEvent(wPFChannel);
        }

        private void RemovePropertyChangeEvent(WPFParam wPFChannel)
        {
            if (wPFChannel == null)
                return;
            if (this.UnRegisterEvent != null)
                this.UnRegisterEvent(wPFChannel);
        }

        private void txtDescri_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            // Enter commits the description the same way losing focus does; the handler ignores
            // its arguments, so nulls are passed.
            this.txtDescri_LostFocus(null, null);
        }
        private void txtDescri_LostFocus(object sender, RoutedEventArgs e)
        {

            if (channel == null)
                return;
            // Unchanged text is skipped, so a mere focus change raises no change notification.
            if (channel.SignalDetail == this.txtDescri.Text)
                return;
            this.channel.SignalDetail = this.txtDescri.Text;
            // Both the bound description and the hardware channel's copy are set.
            this.channel.m_HardChannel.m_cDetail = this.txtDescri.Text;
        }

        private void SetLeftRightButtonEnable()
        {
            btnLeft.IsEnabled = true;
            btnRight.IsEnabled = true;
            // Example with Count 5: position 0 disables Left, position 4 disables Right, and
            // positions 1 to 3 leave both enabled; a single channel disables both.
            if (this.ListCollectionView.Count == 1)
            {
                btnLeft.IsEnabled = false;
                btnRight.IsEnabled = false;
            }
            else if (this.ListCollectionView.CurrentPosition == 0)
            {
                btnLeft.IsEnabled = false;
            }
            else if (this.ListCollectionView.CurrentPosition == this.ListCollectionView.Count - 1)
                btnRight.IsEnabled = false;
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            // The channel being left gets the owner's handler back before the current item
            // changes; the button states keep the move inside the list.
            AddPropertyChangeEvent(this.channel);
            this.ListCollectionView.MoveCurrentToNext();
            this.SetLeftRightButtonEnable();
            WPFParam wPFChannel = this.ListCollectionView.CurrentItem as WPFParam;
            // The channel being entered loses the owner's handler while it is in the editor, then
            // SetChannel reloads the window for it.
            RemovePropertyChangeEvent(wPFChannel);
            this.Move(wPFChannel);
        }
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            AddPropertyChangeEvent(this.channel);
            this.ListCollectionView.MoveCurrentToPrevious();
            this.SetLeftRightButtonEnable();
            WPFParam wPFChannel = this.ListCollectionView.CurrentItem as WPFParam;
            RemovePropertyChangeEvent(wPFChannel);
            this.Move(wPFChannel);
        }

        private void Move(WPFParam ch)
        {

            this.SetChannel(ch, this.m_MainController, this.m_HardWareCtrl, this.ListCollectionView);
        }

        /// <summary>
        /// 取消按钮点击事件-回滚参数
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelHard(hardChannel);
            Close();
        }

        private void CancelHard(Channel.HardChannel hard)
        {
            // Sampling is paused while the saved settings are reloaded into the hardware channel
            // and sent to the hardware control, then restarted with ScopSample.
            m_MainController.StopSample(false);
            hard.Load(xmlElement, true);
            m_HardWareCtrl.ChangeChannelInfo(hard);
            channel.m_HardChannel = hard;
            channel.RefreshParam();
            m_MainController.ScopSample();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Closing keeps every change, because description edits are written through as they
            // are made.
            this.Close();
        }

        private void btnAlarmSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the alarm setup for the current channel as a modal child of this window.
            AlarmSetupWindow win = new AlarmSetupWindow();
            win.SetParam(m_MainController, m_HardWareCtrl, channel);
            win.Owner = this;
            win.ShowDialog();
        }

        #region INotifyPropertyChanged 成员
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
