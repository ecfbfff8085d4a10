/*
 * Shows a list of runs with a check box each and reports back which runs the user left unchecked.
 * SetParam must be called before the window is shown, because it fills listBoxItems and binds them
 * to listBox1. OK builds lstNotUseRun by matching each unchecked item to its RunInfo by serial
 * number, then closes. Cancel only closes, so lstNotUseRun is left as it was.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Algorithm;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// SelectRunWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectRunWindow : Window
    {
        private ObservableCollection<WPFRunInfo> listBoxItems = new ObservableCollection<WPFRunInfo>();
        private List<RunInfo> m_lstRunInfo = null;
        public List<RunInfo> lstNotUseRun = new List<RunInfo>();
        public SelectRunWindow()
        {
            InitializeComponent();
        }

        public void SetParam(List<RunInfo> lstRunInfo)
        {
            m_lstRunInfo = lstRunInfo;
            listBoxItems.Clear();
            // The list was already cleared above, so a null or empty input leaves the box empty.
            if (lstRunInfo == null || lstRunInfo.Count == 0)
                return;

            WPFRunInfo _info;
            foreach (RunInfo _run in lstRunInfo)
            {
                _info = new WPFRunInfo();
                // Every run starts unchecked, so pressing OK without checking anything puts every
                // run into lstNotUseRun.
                _info.IsSelect = false;
                _info.RunName = _run.Name;
                _info.m_RunSerialNumber = _run.RunSerialNumber;
                listBoxItems.Add(_info);
            }
            listBox1.ItemsSource = listBoxItems;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so pressing OK again does not add the same runs twice.
            lstNotUseRun.Clear();
            if (m_lstRunInfo != null && m_lstRunInfo.Count > 0)
            {
                foreach (var _info in listBoxItems)
                {
                    if (_info.IsSelect == false)
                    {
                        // The lookup uses the serial number rather than the display name, and
                        // takes the first matching run.
                        RunInfo _run = m_lstRunInfo.Find(F => F.RunSerialNumber == _info.m_RunSerialNumber);
                        lstNotUseRun.Add(_run);
                    }
                }
            }
            this.Close();
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    /// <summary>
    /// Row model for the list box. Both properties raise a change notification so the bound check
    /// box and label stay in sync.
    /// </summary>
    public class WPFRunInfo : ObdeVio.NotifyPropertyChanged
    {
        private bool _IsIsSelect;
        public bool IsSelect
        {
            get { return _IsIsSelect; }
            set { _IsIsSelect = value; OnPropertyChanged("IsSelect"); }
        }

        private string _RunName;
        public string RunName
        {
            get { return _RunName; }
            set { _RunName = value; OnPropertyChanged("RunName"); }
        }

        /// <summary>
        /// Plain field with no notification, used only to find the matching RunInfo again on OK.
        /// </summary>
        public string m_RunSerialNumber;
    }
}
