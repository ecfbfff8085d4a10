/*
 * Lists the PWM channels of the online group's virtual scale-clique style as a bindable collection
 * and opens the channel editor for them. The host calls SetParam first, then InitUI, which pauses
 * sampling, re-registers this control with the chat event processor, optionally reloads the
 * channels and restarts sampling. Each listed WPFParam carries a PropertyChanged handler that
 * copies SignalDetail into its hardware channel. That handler is taken off the channel being
 * edited and moved through the editor's RegisterEvent and UnRegisterEvent as the user steps
 * between channels. The IChat members do no work, and the two sample hooks always return true.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;

namespace ParamSetup
{
    public partial class ScaleCliqueView : UserControl, IParamSetup, IChat, INotifyPropertyChanged
    {
        /// <summary>
        /// A zero-sized menu, held as one static instance shared by all views.
        /// </summary>
        public static ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };

        #region 参数列表

        /// <summary>
        /// 硬件操作控制器
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;

        /// <summary>
        /// 主控制器
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// 参数有效性判断接口
        /// </summary>
        private IProcessChatEvent m_ProcessChatEvent;

        /// <summary>
        /// 报警画面相关参数
        /// </summary>
        private AnalysisTime m_AnalysisTime;
        #endregion

        /// <summary>
        /// Backing field for Channels; InitChannel replaces the whole collection rather than
        /// editing it.
        /// </summary>
        private ObservableCollection<WPFParam> _showChannels;

        public ObservableCollection<WPFParam> Channels
        {
            get { return _showChannels; }
            // Raises a notification so that bindings follow when InitChannel swaps in a new
            // collection.
            set { _showChannels = value; this.OnPropertyChanged("Channels"); }
        }

        public WPFParam SelectedChannel { get; set; }

        public ScaleCliqueView()
        {
            InitializeComponent();
            Channels = new ObservableCollection<WPFParam>();
            // Bindings in the control, such as the one to Channels, resolve against this object.
            this.DataContext = this;
        }
    

        /// <summary>
        /// 设置窗体参数
        /// </summary>
        /// <param name="mIMainController">主控制器</param>
        /// <param name="mIHardWareCtrl">硬件操作控制器</param>
        /// <param name="mIProcessChatEvent">参数有效性判断接口</param>
        /// <param name="mAnalysisTime">报警画面相关参数</param>
        public void SetParam(IMainController mIMainController, IHardWareCtrl mIHardWareCtrl, IProcessChatEvent mIProcessChatEvent, AnalysisTime mAnalysisTime)
        {
            // Must run before InitUI, which uses the main controller and the chat event processor
            // stored here.
            m_HardWareCtrl = mIHardWareCtrl;
            m_MainController = mIMainController;
            m_ProcessChatEvent = mIProcessChatEvent;
            m_AnalysisTime = mAnalysisTime;
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="isLoad">根据组件的index可以区分是从配置文件开始运行还是参数设定界面来运行</param>
        public void InitUI(bool isLoad)
        {
            m_MainController.StopSample(false);
            // Removing before adding keeps a single registration when InitUI runs more than once.
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
            // The channel list is rebuilt only when isLoad is true; otherwise the current list
            // stays.
            if (isLoad)
                InitChannel();
            m_MainController.ScopSample();
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// 当参数设定界面关闭时 释放资源
        /// </summary>
        public void DisposeControl()
        {
            DisposeChannels();
        }

        private void InitChannel()
        {
            // Old channels lose their handler and the list is emptied first, so a null or empty
            // result leaves Channels empty.
            DisposeChannels();
            List<HardChannel> channelist = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.VIRTUALSCALECLIQUE_CHANNEL);
            if (channelist == null || channelist.Count == 0)
                return;
            ObservableCollection<WPFParam> tmpchlist = new ObservableCollection<WPFParam>();
            foreach (HardChannel hardch in channelist)
            {
                // Of the scale-clique channels, only those for which IsPWMChannel returns true are
                // shown, each with the change handler attached.
                if (hardch.IsPWMChannel())
                {
                    WPFParam wpfchn = WPFParam.CreateWPFChannel(m_MainController, hardch);
                    AddPropertyChangedEvent(wpfchn);
                    tmpchlist.Add(wpfchn);
                }
            }
            // Assigned through the property so that the change notification fires.
            Channels = new ObservableCollection<WPFParam>(tmpchlist);
        }

        /// <summary>
        /// Called by the editor for the channel it leaves, giving that channel its handler back.
        /// </summary>
        void edit_RegisterEvent(WPFParam chn)
        {
            this.AddPropertyChangedEvent(chn);
        }

        /// <summary>
        /// Called by the editor for the channel it moves to, taking that channel's handler off.
        /// </summary>
        void edit_UnRegisterEvent(WPFParam chn)
        {
            this.RemovePropertyChangedEvent(chn);
        }

        private void AddPropertyChangedEvent(WPFParam chn)
        {
            if (chn != null)
                chn.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
        }

        /// <summary>
        /// Null channels are ignored; removing a handler that is not attached has no effect, so
        /// repeating the removal does nothing.
        /// </summary>
        private void RemovePropertyChangedEvent(WPFParam chn)
        {
            if (chn != null)
                chn.PropertyChanged -= ch_PropertyChanged;
        }

        /// <summary>
        /// Only SignalDetail changes act, copying the new text into the hardware channel's
        /// m_cDetail; every other property name is ignored.
        /// </summary>
        private void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WPFParam chn = sender as WPFParam;
            switch (e.PropertyName)
            {
                case "SignalDetail":
                    {
                        chn.m_HardChannel.m_cDetail = chn.SignalDetail;
                        break;
                    }
            }
        }
        
        /// <summary>
        /// Opens the editor for the channel bound to the clicked text block; a click on anything
        /// without a WPFParam data context does nothing.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null) return;
            WPFParam chn = tb.DataContext as WPFParam;
            if (chn == null) return;
            // The editor writes m_cDetail itself, so the clicked channel loses the handler while
            // it is being edited.
            chn.PropertyChanged -= ch_PropertyChanged;
            // A fresh view is made for each click and positioned on the clicked channel, so the
            // editor's Left and Right buttons start from the right index.
            ListCollectionView mListCollectionView = new ListCollectionView(Channels);
            mListCollectionView.MoveCurrentTo(chn);
            EditScaleCliqueWindow win = new EditScaleCliqueWindow();
            // These let the editor give back or take away the handler as it moves between
            // channels.
            win.RegisterEvent += edit_RegisterEvent;
            win.UnRegisterEvent += edit_UnRegisterEvent;
            win.SetChannel(chn, m_MainController, m_HardWareCtrl, mListCollectionView);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
            // ShowDialog blocks until the editor closes, so this restores the handler on the
            // channel shown last; the editor has given the channels it left their handler back.
            win.channel.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
        }

        #region IChat 成员

        /// <summary>
        /// 当前控件刷新
        /// </summary>
        public void RefreshChat()
        { }

        /// <summary>
        /// 等待当前控件刷新
        /// </summary>
        public void WaitChatRefresh()
        { }

        /// <summary>
        /// 采集开始之前必须调用该方法
        /// </summary>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            // No preparation is done; the result is always success.
            return true;
        }

        /// <summary>
        /// 采集结束后必须调用该方法
        /// </summary>
        public bool EndSample()
        {
            return true;
        }

        /// <summary>
        /// 重计算启动之前通知组件重计算信息
        /// </summary>
        public void StartReCal(List<string> ListRunNumber)
        { }

        /// <summary>
        /// 重计算启动之后通知组件重计算信息
        /// </summary>
        public void EndReCal(List<string> ListRunNumber)
        { }

        /// <summary>
        /// 当前组件取得的连续数据个数
        /// </summary>
        /// <param name="nBlockSize">连续个数</param>
        public void GetMinContinueDataCount(ref int nBlockSize)
        { }

        #endregion
        /// <summary>
        /// Detaches the handler from each listed channel before clearing, so removed channels no
        /// longer write into their hardware channels through this view.
        /// </summary>
        private void DisposeChannels()
        {
            foreach (WPFParam ch in Channels)
                RemovePropertyChangedEvent(ch);
            Channels.Clear();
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

    /// <summary>
    /// 报警界面显示与否类型
    /// </summary>
    public enum ParamType
    {
        IsAlarmResponse
    }
}
