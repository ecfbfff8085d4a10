/*
 * Shows a per-machine trigger summary in a data grid that refreshes once per second. The
 * DispatcherTimer starts only in SetParam, which also supplies the controller, so SetParam must
 * precede any tick. Each tick fetches Channel_Key_Value items from the hardware controller and
 * rebuilds the bound collection of WPFTrigInfo rows. Dispose stops the timer and unhooks it.
 */
using System.Collections.ObjectModel;
using FenbeVel;
using Channel;
using System.Windows.Threading;
using Common;
using System;
using ObdeVio;
using System.ComponentModel;

namespace MilaRix
{
    /// <summary>
    /// 触发简要信息
    /// </summary>
    public partial class TrigInfoShow : DHWindow
    {
        /// <summary>
        /// Bound to dataGrid, so clearing it and adding rows updates the grid directly.
        /// </summary>
        private ObservableCollection<WPFTrigInfo> m_ObsWPFTrigInfo;
        private IMainController m_MainController;
        /// <summary>
        /// Ticks run on the dispatcher thread, which is what allows the bound collection to be
        /// modified in the tick handler.
        /// </summary>
        private DispatcherTimer m_Timer = null;//定时器
        public TrigInfoShow()
        {
            this.InitializeComponent();
            m_ObsWPFTrigInfo = new ObservableCollection<WPFTrigInfo>();
            this.dataGrid.ItemsSource = m_ObsWPFTrigInfo;

            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(1);
            
            m_Timer.Tick += m_Timer_Tick;
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            GetTrigInfo();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainController"></param>
        internal void SetParam(IMainController mainController)
        {
            this.m_MainController = mainController;
            // The controller is stored before the timer starts, because GetTrigInfo dereferences
            // it on the first tick.
            m_Timer.Start();
        }

        /// <summary>
        /// 获取触发信息
        /// </summary>
        private void GetTrigInfo()
        {
            var trigInfo = m_MainController.GetHardWareCtrl().GetTrigInfoShow();
            if (trigInfo == null)
            {
                // A null result keeps the rows from the previous tick on screen.
                return;
            }
            // The rows are rebuilt from scratch each tick rather than updated in place.
            m_ObsWPFTrigInfo.Clear();
            WPFTrigInfo temp;
            foreach (Channel_Key_Value item in trigInfo)
            {
                temp = new WPFTrigInfo();
                // The displayed ID is one-based: machine 0 is shown as 1.
                temp.MacID = item.m_nMachineID + 1;
                // Fields of Channel_Key_Value are reused here: channel style 0 picks one status
                // text and anything else picks the other, channel ID 0 does the same for the
                // trigger status, and cell ID carries the trigger count.
                temp.MacStatus = item.m_nChannelStyle == 0 ? MultiLanguage.GetText(52933) : MultiLanguage.GetText(52934);
                temp.TrigStatus = item.m_nChannelID == 0 ? MultiLanguage.GetText(52935) : MultiLanguage.GetText(52936);
                temp.TrigCount = item.m_nCellID;
                // A positive status shows the value; otherwise 0 is displayed.
                if (item.m_bStatus > 0)//电量显示，0不显示
                {
                    temp.ElecPercent = item.m_fltValue;
                }
                else
                {
                    temp.ElecPercent = 0;
                }
                m_ObsWPFTrigInfo.Add(temp);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void Dispose()
        {
            if (m_Timer != null)
            {
                // Stopping and detaching the timer prevents further ticks that would query the
                // controller after the window is gone.
                m_Timer.Stop();
                m_Timer.Tick -= m_Timer_Tick;
            }
        }

    }

    #region 类
    /// <summary>
    /// 信息显示类
    /// </summary>
    public class WPFTrigInfo : INotifyPropertyChanged
    {
        private int macid;
        private string macStatus;
        private string trigStatus;
        private int trigCount;
        private double elecPercent;

        public int MacID
        {
            get { return macid; }
            set
            {
                // Notifications are raised only on an actual change, so rewriting equal values
                // causes no grid refresh.
                if (macid != value)
                {
                    macid = value;
                    OnPropertyChanged("MacID");
                }
            }
        }

        public string MacStatus
        {
            get { return macStatus; }
            set
            {
                if (macStatus != value)
                {
                    macStatus = value;
                    OnPropertyChanged("MacStatus");
                }
            }
        }

        public string TrigStatus
        {
            get { return trigStatus; }
            set
            {
                if (trigStatus != value)
                {
                    trigStatus = value;
                    OnPropertyChanged("TrigStatus");
                }
            }
        }

        public int TrigCount
        {
            get { return trigCount; }
            set
            {
                if (trigCount != value)
                {
                    trigCount = value;
                    OnPropertyChanged("TrigCount");
                }
            }
        }

        public double ElecPercent
        {
            get { return elecPercent; }
            set
            {
                if (elecPercent != value)
                {
                    elecPercent = value;
                    OnPropertyChanged("ElecPercent");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // The null check avoids invoking the event when no binding is listening.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
    #endregion

    /// <summary>
    /// Plain holder pairing an event type and name with an Algorithm.SampleEvent.
    /// </summary>
    public class EventsInfo
    {
        public int EventType
        {
            get;
            set;
        }
        public string EventName
        {
            get;
            set;
        }

        public Algorithm.SampleEvent SampleEvent
        {
            get;
            set;
        }
    }

}
