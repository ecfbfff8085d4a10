/*
 * Runs a small draggable window that lists the NTP error of each time server reported by an
 * IHardWareCtrl, with a fixed localized header row first. SetParam stores the controller and loads
 * the list once; StartTimer then reloads it every second until the window is closed or the close
 * button hides it. Each reload removes every row except the header, adds one row per server and
 * sets the window height from the row count. A minimize button switches between a 200-wide bar and
 * the size it had before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Channel;
using Common;

namespace ParamCommonControl
{
    /// <summary>
    /// NtpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NtpWindow : Window
    {
        private IHardWareCtrl m_HardWareCtrl;
        private ObservableCollection<WpfNtp> m_WpfNtps;
        /// <summary>
        /// Header row that stays in m_WpfNtps across reloads; ClearRecord keeps it by reference.
        /// </summary>
        private WpfNtp m_FirstRecord;
        #region 动作方法
        private DispatcherTimer m_Timer;
        #endregion
        public NtpWindow()
        {
            InitializeComponent();

            // The timer is only created here; it starts when StartTimer is called, which needs
            // SetParam to have run first so that Refresh has a controller.
            InitTimer();

            m_FirstRecord = new WpfNtp() { Ip = ObdeVio.MultiLanguage.GetText(25840), Val = ObdeVio.MultiLanguage.GetText(25841) };
            m_WpfNtps = new ObservableCollection<WpfNtp>();
            m_WpfNtps.Add(m_FirstRecord);
            ntpItemsControl.ItemsSource = m_WpfNtps;

            this.Closed += new EventHandler(NtpWindow_Closed);
        }

        void NtpWindow_Closed(object sender, EventArgs e)
        {
            DisposeTimer();
        }

        private void InitTimer()
        {
            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(1);
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        /// <summary>
        /// Detaching Tick before stopping keeps the closed window from refreshing again.
        /// </summary>
        private void DisposeTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Tick -= new EventHandler(m_Timer_Tick);
                m_Timer.Stop();
            }
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        public void SetParam(IHardWareCtrl hardWareCtrl)
        {
            m_HardWareCtrl = hardWareCtrl;
            Refresh();
        }

        public void StartTimer()
        {
            m_Timer.Start();
        }

        /// <summary>
        /// Removal is done from a separate list because removing items from an ObservableCollection
        /// while enumerating it throws.
        /// </summary>
        private void ClearRecord()
        {
            List<WpfNtp> lst = new List<WpfNtp>();
            foreach (var item in m_WpfNtps)
            {
                if (item != m_FirstRecord)
                {
                    lst.Add(item);
                }
            }

            foreach (var item in lst)
            {
                m_WpfNtps.Remove(item);
            }
        }

        private bool m_IsMinStatus = false;
        private double lastHeight;
        private double lastWidth;
        /// <summary>
        /// The header counts as a row, so a header plus up to two servers gives 110 and more gives
        /// 300; while minimized the height is left alone so the bar stays collapsed.
        /// </summary>
        private void SetHeight()
        {
            if (m_IsMinStatus)
                return;
            if (m_WpfNtps.Count <= 3)
            {
                this.Height = 110;
            }
            else
            {
                this.Height = 300;
            }
        }

        private void Refresh()
        {
            ClearRecord();
            List<Channel_Key_Value> list = m_HardWareCtrl.GetServerNTPError();
            WpfNtp rec;
            foreach (var item in list)
            {
                rec = new WpfNtp();
                rec.Ip = item.m_strIP;
                //m_bStatus==1 正常时间状态
                if (item.m_bStatus == 1)
                {
                    rec.Val = (item.m_fltValue * 1000) + " us";
                }
                else
                {
                    rec.Val = "--";
                }
                m_WpfNtps.Add(rec);
            }

            SetHeight();
        }

        private void topLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            // A width above 200 means the window is not minimized: it saves the current size,
            // shrinks to a 200 by 37 bar and hides the close button; otherwise it restores the
            // saved size.
            if (this.ActualWidth > 200)
            {
                m_IsMinStatus = true;
                lastHeight = this.ActualHeight;
                this.Height = 37;

                lastWidth = this.ActualWidth;
                this.Width = 200;

                btnClose.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_IsMinStatus = false;
                this.Height = lastHeight;
                this.Width = lastWidth;

                btnClose.Visibility = Visibility.Visible;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing only stops the timer and hides the window, so it can be shown again and
            // restarted with StartTimer.
            m_Timer.Stop();
            this.Hide();
        }
    }

    /// <summary>
    /// Row data for the NTP list; Ip and Val raise no change notifications, so rows are replaced
    /// rather than edited.
    /// </summary>
    class WpfNtp : ObdeVio.NotifyPropertyChanged
    {
        public string Ip { get; set; }

        public string Val { get; set; }
    }
}
