/*
 * Shows strain alarm rows in a grid and hides itself after a countdown. The owning group calls
 * AddAlarmInfo to append a row, then ShowWindow, which acts only while the window is not already
 * shown. m_IsShow holds that state and is cleared on every hide path. btnSure toggles between
 * starting a countdown from txtSecond and cancelling it. A one-second timer lowers m_LeftSecond
 * until it hides the window, and btnReset sends alarm status 0 and syncs the group's m_LastStatus.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using ObdeVio;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// AlarmLogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmLogWindow : DHWindow
    {
        /// <summary>
        /// Once the grid holds this many rows, each new alarm removes the oldest row first, so the
        /// count never goes above 1000.
        /// </summary>
        const int MaxRowCount = 1000;

        ObservableCollection<String> m_AlarmChannel;
        ObservableCollection<WpfAlarmInfo> m_AlarmInfos;
        DispatcherTimer m_Timer;
        int m_LeftSecond;
        /// <summary>
        /// True while a countdown is running, so the next btnSure click cancels it instead of
        /// starting a new one.
        /// </summary>
        bool m_IsNowCancleStatus;
        /// <summary>
        /// Guards ShowWindow, so repeated alarms while the window is open neither stop a running
        /// countdown nor reset the button text.
        /// </summary>
        bool m_IsShow;

        IWriteIO m_IWriteIO;
        StrainAlarmLogGroup m_Group;
        public AlarmLogWindow(IWriteIO writeIO, StrainAlarmLogGroup group)
        {
            InitializeComponent();
            ResetCloseBtnEvent = true;
            InitTimer();
            m_LeftSecond = 0;
            m_IsNowCancleStatus = false;
            txtSecond.Text = "5";
            m_IsShow = false;
            m_IWriteIO = writeIO;
            m_Group = group;
            m_AlarmInfos = new ObservableCollection<WpfAlarmInfo>();
            alarmInfoDataGrid.ItemsSource = m_AlarmInfos;
            m_AlarmChannel = new ObservableCollection<string>();
            cmbChannel.ItemsSource = m_AlarmChannel;
            this.Closed += AlarmInfoWindow_Closed;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AlarmInfoWindow_IsVisibleChanged);

            // The reset button appears only when the hardware config's
            // SystemParameter/AlarmLightControl reads 1; a missing key reads as 0 and hides it.
            CommonIniFile hdfile = new CommonIniFile(ValteRio.HardWareCfgPath);
            if (hdfile.ReadInt("SystemParameter", "AlarmLightControl", 0) == 1)
            {
                btnReset.Visibility = Visibility.Visible;
            }
            else
            {
                btnReset.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Catches hides not made through HideWindow, so the next ShowWindow is not skipped.
        /// </summary>
        void AlarmInfoWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible == false)
            {
                m_IsShow = false;
            }
        }

        /// <summary>
        /// Stops and unhooks the timer; the group drops its reference after closing, so a fresh
        /// window is built the next time one is needed.
        /// </summary>
        void AlarmInfoWindow_Closed(object sender, EventArgs e)
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Tick -= m_Timer_Tick;
                m_Timer = null;
            }
        }

        void InitTimer()
        {
            m_Timer = new DispatcherTimer();
            m_Timer.Tick += m_Timer_Tick;
            m_Timer.Interval = TimeSpan.FromSeconds(1);

        }

        void HideWindow()
        {
            m_IsShow = false;
            Hide();
        }
        public void ShowWindow()
        {
            if (m_IsShow == false)
            {
                m_IsShow = true;
                m_Timer.Stop();
                m_IsNowCancleStatus = false;
                btnSure.Content = MultiLanguage.GetText(92);
                Show();
            }
        }

        /// <summary>
        /// With a countdown of 3, the first two ticks leave 2 and 1 and update the button text; the
        /// third reaches 0, stops the timer and hides the window.
        /// </summary>
        void m_Timer_Tick(object sender, EventArgs e)
        {
            m_LeftSecond--;
            if (m_LeftSecond <= 0)
            {
                m_Timer.Stop();
                HideWindow();
            }
            else
            {
                ShowButtonContent();
            }
        }

        public void AddAlarmInfo(Signal signal, string alarmValue)
        {
            if (m_AlarmInfos.Count >= MaxRowCount)
            {
                m_AlarmInfos.RemoveAt(0);
            }
            WpfAlarmInfo info = new WpfAlarmInfo(signal, alarmValue);

            m_AlarmInfos.Add(info);
            alarmInfoDataGrid.ScrollIntoView(info);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // m_LastStatus is cleared only when the send succeeds, so the change check in the
            // group's SendAlarmStatus stays in step with the output.
            if (m_IWriteIO != null && m_IWriteIO.SendHBAlarmStatus(0))
            {
                m_Group.m_LastStatus = 0;
            }
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            if (m_IsNowCancleStatus)
            {
                btnSure.Content = MultiLanguage.GetText(92);
                m_Timer.Stop();
            }
            else //开始执行
            {
                String sXValEx = txtSecond.Text;
                float sfVal = 0;
                // Empty, unparsable or non-positive input hides the window at once instead of
                // counting down.
                if (String.IsNullOrEmpty(sXValEx) == true || float.TryParse(sXValEx, out sfVal) == false || sfVal <= 0f)
                {
                    HideWindow();
                }
                else
                {

                    // Fractions are dropped: "5.7" gives 5 seconds, while "0.5" gives 0, which
                    // hides the window at once.
                    int leftSeconds = (int)Math.Floor(sfVal);

                    if (leftSeconds < 1)
                    {
                        HideWindow();
                    }
                    else
                    {
                        m_Timer.Start();
                        m_LeftSecond = leftSeconds;
                        ShowButtonContent();
                    }
                }
            }
            // Flips on every click, even when the window was just hidden; ShowWindow sets it back
            // to false on the next show.
            m_IsNowCancleStatus = !m_IsNowCancleStatus;
        }

        void ShowButtonContent()
        {
            // Text 40687 is used as a format string and filled with the remaining seconds.
            String sText = MultiLanguage.GetText(40687);
            btnSure.Content = String.Format(sText, m_LeftSecond);
        }

        public void ClearInfos()
        {
            m_AlarmInfos.Clear();
        }
    }

    /// <summary>
    /// 报警信息
    /// </summary>
    class WpfAlarmInfo
    {
        public string ChannelId { get; set; }
        public string AlarmTime { get; set; }
        public string AmpValue { get; set; }
        public WpfAlarmInfo(Signal signal, string alarmValue)
        {
            String tm = DateTime.Now.ToString();
            String chlid = GetChannelId(signal);

            ChannelId = chlid;
            AlarmTime = tm;
            AmpValue = alarmValue;
        }
        /// <summary>
        /// Both numbers are shown one-based, with the channel padded to two digits: machine 0 with
        /// channel 4 gives "1-05", and channel 10 gives "1-11".
        /// </summary>
        public string GetChannelId(Signal signal)
        {
            int nmachineid = signal.GetMachineID() + 1;
            int nmacChnId = signal.GetMacChnID() + 1;

            string sChlid = nmachineid.ToString() + "-";
            if (nmacChnId >= 1 && nmacChnId <= 9)
            {
                sChlid += "0" + nmacChnId;
            }
            else
            {
                sChlid += nmacChnId;
            }
            return sChlid;
        }
    }


}
