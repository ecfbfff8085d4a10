/*
 * Shows a grid of five counters read from the hardware control. SetParam stores the controller,
 * creates a one-second timer only when snapshots are supported, and then calls Refresh. Refresh
 * decides whether that timer runs and reads every counter once right away. Each read fills the row
 * that matches its CountType, and those rows live in the ObservableCollection bound to the grid.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Channel;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// ValrolorCountView.xaml 的交互逻辑
    /// </summary>
    public partial class ValrolorCountView : UserControl
    {
        /// <summary>
        /// Taken from the main controller in SetParam; RefreshValrolorInfo dereferences it, so Refresh
        /// must not run before SetParam.
        /// </summary>
        private Common.IMainController m_Maincontroller;
        private Common.IHardWareCtrl m_HardWareCtrl;
        private ObservableCollection<WpfCount> m_Items;
        /// <summary>
        /// Stays null when the controller reports no snapshot support; the counts then change only
        /// when Refresh is called.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_Timer;

        public ValrolorCountView()
        {
            InitializeComponent();

            // One row per CountType. GetWpfCount returns null for a type not added here, so every
            // type read in RefreshValrolorInfo needs a row.
            m_Items = new ObservableCollection<WpfCount>();
            m_Items.Add(new WpfCount(CountType.SnapCount, MultiLanguage.GetText(1964)));
            m_Items.Add(new WpfCount(CountType.StoreCount, MultiLanguage.GetText(1965)));
            m_Items.Add(new WpfCount(CountType.SurveyPointCount, MultiLanguage.GetText(1966)));
            m_Items.Add(new WpfCount(CountType.SurveyTimeCount, MultiLanguage.GetText(1967)));
            m_Items.Add(new WpfCount(CountType.FastStoreCount, MultiLanguage.GetText(1969)));

            countDataGrid.ItemsSource = m_Items;
        }


        public void SetParam(Common.IMainController mainController)
        {
            m_Maincontroller = mainController;
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            CreateTimer();

            Refresh();
        }

        /// <summary>
        /// Returns early if a timer already exists, so a second SetParam call adds no second timer
        /// or Tick handler.
        /// </summary>
        private void CreateTimer()
        {
            if (m_Timer != null)
                return;

            if (!m_Maincontroller.IsSupportSnapShot())
                return;

            m_Timer = new System.Windows.Threading.DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(1);
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            RefreshValrolorInfo();
        }

        /// <summary>
        /// The timer is started or stopped only here, so callers need to call Refresh again
        /// whenever the sampling state changes.
        /// </summary>
        public void Refresh()
        {
            CheckTimer();
            RefreshValrolorInfo();
        }

        /// <summary>
        /// GetValrolorDataStatus indices map as 0 snapshots, 1 survey points, 2 stored records, 3
        /// fast-store records. The round count comes from the function status instead.
        /// </summary>
        private void RefreshValrolorInfo()
        {
            ValrolorFunStatus funStatus = m_HardWareCtrl.GetValrolorFunStatus();
            GetWpfCount(CountType.SurveyTimeCount).Count = funStatus.GetSurveyIndex();
            GetWpfCount(CountType.SnapCount).Count = m_HardWareCtrl.GetValrolorDataStatus(0);
            GetWpfCount(CountType.SurveyPointCount).Count = m_HardWareCtrl.GetValrolorDataStatus(1);
            GetWpfCount(CountType.StoreCount).Count = m_HardWareCtrl.GetValrolorDataStatus(2);
            GetWpfCount(CountType.FastStoreCount).Count = m_HardWareCtrl.GetValrolorDataStatus(3);
        }

        /// <summary>
        /// Linear search that returns the first row with the given type, or null when none matches.
        /// </summary>
        private WpfCount GetWpfCount(CountType countType)
        {
            WpfCount retWpfCount = null;
            foreach (WpfCount wpfCount in m_Items)
            {
                if (wpfCount.CountType == countType)
                {
                    retWpfCount = wpfCount;
                    break;
                }
            }

            return retWpfCount;
        }

        /// <summary>
        /// The timer is always stopped first and restarted only while data is being stored, so
        /// ticks never run while sampling is off or during scope sampling.
        /// </summary>
        private void CheckTimer()
        {
            if (m_Timer == null)
                return;

            m_Timer.Stop();

            bool isStoreData = IsStoreData();
            if (isStoreData)
            {
                m_Timer.Start();
            }
        }

        /// <summary>
        /// True only when the controller is sampling and that sampling is not scope sampling;
        /// sampling with scope sampling active gives false.
        /// </summary>
        private bool IsStoreData()
        {
            bool isDownLoad = false;

            if (m_Maincontroller.IsSampling() && !m_Maincontroller.IsScopeSample())
            {
                isDownLoad = true;
            }

            return isDownLoad;
        }
    }
}
