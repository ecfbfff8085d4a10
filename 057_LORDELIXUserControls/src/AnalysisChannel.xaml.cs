/*
 * A WPF list control shows one row for each signal of each hardware channel in every run of the
 * current project, and opens a modal setup dialog for a row on double-click. SetQuery has to run
 * before the control is loaded, or the Loaded handler leaves the list unfilled. The control is its
 * own DataContext, so its bindings read WPFChannelInfoes. The dialog moves between rows through
 * callbacks into this control, and those callbacks skip rows whose hardware channel is a signal
 * source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Common;
using Channel;
using Algorithm;
using Project;
using ParamCommonControl;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// AnalysisChannel.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisChannel : UserControl, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Replaced as a whole by FillListViewData; the setter raises PropertyChanged so bindings
        /// pick up the new instance.
        /// </summary>
        private ObservableCollection<WPFChannelInfo> _WPFChannelInfoes = null;
        public ObservableCollection<WPFChannelInfo> WPFChannelInfoes
        {
            get { return _WPFChannelInfoes; }
            set
            {
                _WPFChannelInfoes = value;
                OnPropertyChanged("WPFChannelInfoes");
            }
        }

        /// <summary>
        /// Set by the double-click handler to the row passed to the setup dialog; it is a plain
        /// field and raises no change notification.
        /// </summary>
        public WPFChannelInfo SelectedChannel = null;

        private Common.IHardWareCtrl m_HardWareCtrl = null;
        private Common.IMainController m_MainController = null;

        public AnalysisChannel()
        {
            InitializeComponent();
            this.DataContext = this;

            this.Loaded += new System.Windows.RoutedEventHandler(AnalysisChannel_Loaded);
        }

        /// <summary>
        /// Stores the hardware controller taken from the main controller; it is later handed to
        /// each WPFChannelInfo and to the setup dialog.
        /// </summary>
        public void SetQuery(Common.IMainController mainController)
        {
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            m_MainController = mainController;
        }

        public void Dispose()
        {
        }

        #region 初始化

        void AnalysisChannel_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a prior SetQuery there is no project to read, so the list stays null.
            if (m_MainController == null)
                return;
            
            FillListViewData();

        }

        /// <summary>
        /// 填充listview数据
        /// </summary>
        private void FillListViewData()
        {
            Project.DHProject project = m_MainController.GetIProject() as Project.DHProject;
            // A fresh collection is built on each load, so reloading replaces the rows instead of
            // appending to them.
            WPFChannelInfoes = new ObservableCollection<WPFChannelInfo>();
            // Rows are added in the order runs, then hardware channels, then each channel's
            // signals; next/previous navigation in the dialog follows this order.
            foreach (Run run in project.Runs)
            {
                List<HardChannel> chns = run.GetChannelGroupManage().GetAllChannel();
                AnalysisTime timeAnalysis = run.GetTimeAnalysis();
                WPFChannelInfo WPFChnInfo = null;
                List<Signal> sigs;
                foreach (HardChannel hardChn in chns)
                {
                    sigs = timeAnalysis.GetSignalsBaseHardChannel(hardChn);
                    foreach (Signal sig in sigs)
                    { 
                        //创建WPFChannelInfo
                        WPFChnInfo = WPFChannelInfo.CreateWPFChannelInfo(run, hardChn, sig, m_HardWareCtrl);
                        // Skips signals for which no info object could be created, so the list
                        // holds no null rows.
                        if (WPFChnInfo == null) continue;
                        WPFChannelInfoes.Add(WPFChnInfo);
                    }
                }

                // This check sits inside the run loop, so once any rows exist the first row is
                // reselected after every run.
                if (lvChnInfo.Items.Count > 0)
                    lvChnInfo.SelectedItem = WPFChannelInfoes[0];
            }
        }

        #endregion

        #region 鼠标
        private void lvChnInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A 20-pixel strip across the top of the list; double-clicks inside it open no dialog.
            Rect rect = new Rect(0, 0, this.lvChnInfo.ActualWidth, 20);
            if (!rect.Contains(e.GetPosition(sender as IInputElement)))
            {
                if (lvChnInfo.SelectedItem != null)
                {
                    SelectedChannel = lvChnInfo.SelectedItem as WPFChannelInfo;
                }
                else
                    return;

                // Rows that fail IsChannelCanSet, such as signal-source channels, get no setup
                // dialog.
                if (!IsChannelCanSet(SelectedChannel))
                    return;

                AnChannelSetupWindow dlg = new AnChannelSetupWindow();

                dlg.GetNextChannel += new Func<WPFChannelInfo, WPFChannelInfo>(GetNextChannel);
                dlg.GetPreChannel += new Func<WPFChannelInfo, WPFChannelInfo>(GetPreChannel);
                dlg.IsNextEnable += new Func<WPFChannelInfo, bool>(IsNextEnable);
                dlg.IsPreEnable += new Func<WPFChannelInfo, bool>(IsPreEnable);

                dlg.Owner = System.Windows.Application.Current.MainWindow;
                dlg.SetParam(m_HardWareCtrl, SelectedChannel);
                dlg.ShowDialog();

                // Removing with new delegate instances works because delegates compare equal when
                // target and method match.
                dlg.GetNextChannel -= new Func<WPFChannelInfo, WPFChannelInfo>(GetNextChannel);
                dlg.GetPreChannel -= new Func<WPFChannelInfo, WPFChannelInfo>(GetPreChannel);
                dlg.IsNextEnable -= new Func<WPFChannelInfo, bool>(IsNextEnable);
                dlg.IsPreEnable -= new Func<WPFChannelInfo, bool>(IsPreEnable);
            }
        }

        /// <summary>
        /// Looks only at position, not at settability; for 5 rows, index 4 gives false. A row not
        /// in the list gives IndexOf -1, which is true unless the list is empty.
        /// </summary>
        private bool IsNextEnable(WPFChannelInfo info)
        {
            bool isEnable = false;
            int index = 0;
            index = WPFChannelInfoes.IndexOf(info);

            if (index != (WPFChannelInfoes.Count - 1))
                isEnable = true;

            return isEnable;
        }

        /// <summary>
        /// True for any index but 0, including -1 for a row not in the list.
        /// </summary>
        private bool IsPreEnable(WPFChannelInfo info)
        {
            bool isEnable = false;
            int index = 0;
            index = WPFChannelInfoes.IndexOf(info);

            if (index != 0)
                isEnable = true;

            return isEnable;
        }

        /// <summary>
        /// A row can be set only if it is non-null, has a hardware channel, and that channel is not
        /// a signal source.
        /// </summary>
        private bool IsChannelCanSet(WPFChannelInfo info)
        {
            bool isEnable = false;
            if (info != null)
            {
                if (info.m_HardChannel != null && !info.m_HardChannel.IsSignalSource())
                    isEnable = true;
                else
                    isEnable = false;
            }
            return isEnable;
        }

        /// <summary>
        /// Scans forward from the row after nowInfo and returns the first settable row, or null if
        /// none remains. A row not in the list gives IndexOf -1, so the scan starts at 0.
        /// </summary>
        private WPFChannelInfo GetNextChannel(WPFChannelInfo nowInfo)
        {
            WPFChannelInfo nextInfo = null;
            if (nowInfo == null)
                return nextInfo;

            ObservableCollection<WPFChannelInfo> infos = WPFChannelInfoes;

            for (int index = WPFChannelInfoes.IndexOf(nowInfo) + 1; index <= infos.Count - 1; index++)
            {
                if (IsChannelCanSet(infos[index]))
                {
                    nextInfo = infos[index];
                    break;
                }
            }

            return nextInfo;
        }

        /// <summary>
        /// Scans backward from the row before nowInfo and returns the first settable row. A row not
        /// in the list makes the start -2, so the loop is skipped and null is returned.
        /// </summary>
        private WPFChannelInfo GetPreChannel(WPFChannelInfo nowInfo)
        {
            WPFChannelInfo PreInfo = null;
            if (nowInfo == null)
                return PreInfo;

            ObservableCollection<WPFChannelInfo> infos = WPFChannelInfoes;

            for (int index = WPFChannelInfoes.IndexOf(nowInfo) - 1; index >= 0; index--)
            {
                if (IsChannelCanSet(infos[index]))
                {
                    PreInfo = infos[index];
                    break;
                }
            }

            return PreInfo;
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        private Channel_Key _ChannelInfo;
        public Channel_Key m_ChannelInfo
        {
            get
            {
                return _ChannelInfo;
            }
            set
            {
                _ChannelInfo = value;
            }
        }
    }
}
