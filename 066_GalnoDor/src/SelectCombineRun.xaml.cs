/*
 * Dialog that lists a project's runs, other than a base run, as checkable items and returns the
 * serial numbers the user checked. A caller calls SetParam before showing it, then after it closes
 * reads IsOK and, if true, GetCombineRun. The two click handlers keep the select-all box and the
 * per-run checkboxes in step, and WpfRun raises change notifications so the list redraws when
 * select-all changes it.
 */
using Algorithm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GalnoDor
{
    /// <summary>
    /// SelectCombineRun.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCombineRun : FenbeVel.DHWindow
    {
        #region 成员
        /// <summary>
        /// Bound as the list box's ItemsSource in the constructor, so adding, clearing or
        /// rechecking items updates the view.
        /// </summary>
        private ObservableCollection<WpfRun> m_Runs;
        #endregion
        #region 属性
        public bool IsOK
        {
            get;
            set;
        }
        #endregion
        #region 初始化
        public SelectCombineRun()
        {
            InitializeComponent();
            this.IsOK = false;
            this.m_Runs = new ObservableCollection<WpfRun>();
            this.m_RunListBox.ItemsSource = this.m_Runs;
        }
        #endregion

        #region 公共接口
        public void SetParam(IProject iProject, string baseRunSerialNum)
        {
            // Cleared first so that calling SetParam again replaces the items rather than
            // appending; on a null or empty run list the dialog stays empty.
            m_Runs.Clear();
            List<RunInfo> runInfos = iProject.GetRunInfo();
            if (runInfos == null || runInfos.Count == 0)
            {
                return;
            }
            for (int i = 0; i < runInfos.Count; i++)
            {
                // Excludes the base run by serial number, so every run sharing that number is
                // dropped.
                if (runInfos[i].RunSerialNumber != baseRunSerialNum)
                {
                    WpfRun run = new WpfRun(runInfos[i]);
                    m_Runs.Add(run);
                }
            }
        }

        public List<string> GetCombineRun()
        {
            List<string> runIDs = new List<string>();
            // The result keeps list order; with nothing checked it is an empty list, not null.
            for (int i = 0; i < m_Runs.Count; i++)
            {
                if (m_Runs[i].IsChecked)
                {
                    runIDs.Add(m_Runs[i].RunInfo.RunSerialNumber);
                }
            }
            return runIDs;
        }
        #endregion
        #region 响应事件
        private void BtnSure_Click(object sender, RoutedEventArgs e)
        {
            // Only the confirm button sets IsOK; closing the window any other way leaves it false.
            this.IsOK = true;
            this.Close();
        }
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void cbAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < m_Runs.Count; i++)
            {
                m_Runs[i].IsChecked = cbAll.IsChecked.Value;
            }
        }
        private void RunName_Click(object sender, RoutedEventArgs e)
        {
            // Select-all ends up checked only when every run is checked; with no runs it becomes
            // checked.
            bool IsAll = true;
            for (int i = 0; i < m_Runs.Count; i++)
            {
                if (!m_Runs[i].IsChecked)
                {
                    IsAll = false;
                    break;
                }
            }
            this.cbAll.IsChecked = IsAll;
        }

        #endregion
    }

    class WpfRun : System.ComponentModel.INotifyPropertyChanged
    {
        private RunInfo _RunInfo;

        public WpfRun(RunInfo runInfo)
        {
            _RunInfo = runInfo;
            RunName = runInfo.Name;
        }
        public RunInfo RunInfo
        {
            get { return _RunInfo; }
        }
        public string RunName
        {
            get;
            set;
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            // Raises PropertyChanged on every assignment, even when the value does not change.
            set
            {
                _IsChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot null it.
            System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChanged;
            if (h != null)
                h(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
