/*
 * Lets the user pick which runs of a project to export and in what format, then writes those
 * choices into an ExportUserSelTmpParam. SetParam fills an observable list of WpfRun rows bound to
 * m_listRun. That list is led by a synthetic "all" row whose serial is "-1". Each row's
 * PropertyChanged goes to RunPropertyChanged, which keeps the "all" row and the real rows in step.
 * The format radio buttons show or hide the time-type combo box, and FillData later reads the
 * radio buttons, the combo box and either the project folder or the checked runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.IO;
using ExportDataPlugin;
using Algorithm;
using System.ComponentModel;
using PreviewControl;
using ObdeVio;


namespace CommonReport.AllTestData
{
    /// <summary>
    /// Interaction logic for AllTestView.xaml
    /// </summary>
    public partial class AllTestView : UserControl, IReport
    {
        /// <summary>
        /// Project from the last SetParam; FillData reads its directory when the current-folder
        /// option is checked, so SetParam must run before FillData.
        /// </summary>
        IProject m_Project;
        /// <summary>
        /// Rows bound to m_listRun; whenever the project has runs, index 0 is the "all" row.
        /// </summary>
        ObservableCollection<WpfRun> m_Runs;
        public AllTestView()
        {
            InitializeComponent();
            m_Runs = new ObservableCollection<WpfRun>();
            m_listRun.ItemsSource = m_Runs;
            AddUIEvent();
        }
        public void SetParam(IProject iProject, CommonChart commonChart, DataPreview dataPreview)
        {
            // Detaches and drops the rows from any earlier SetParam, so repeated calls neither
            // duplicate rows nor leave handlers on old WpfRun objects.
            ClearWpfRuns();
            m_Project = iProject;
            txtProjectDir.Text = iProject.GetProjectDir();
            List<RunInfo> runInfos = iProject.GetRunInfo();
            // With no runs the list stays empty and no "all" row is created.
            if (runInfos == null || runInfos.Count == 0)
                return;
            //AllRun
            WpfRun wpfRun = new WpfRun(MultiLanguage.GetText(1756), "-1", "", false);
            AddEvent(wpfRun);
            m_Runs.Add(wpfRun);
            foreach (RunInfo runinfo in runInfos)
            {
                wpfRun = new WpfRun(runinfo.Name, runinfo.RunSerialNumber, runinfo.RunPath, false);
                AddEvent(wpfRun);
                m_Runs.Add(wpfRun);
            }
        }
        private void AddUIEvent()
        {
            rbExcel.Click += new RoutedEventHandler(rb_Click);
            rbText.Click += new RoutedEventHandler(rb_Click);
            rbMatlab.Click += new RoutedEventHandler(rb_Click);
            rbWord.Click += new RoutedEventHandler(rb_Click);
        }

        private void RemoveUIEvent()
        {
            rbExcel.Click -= new RoutedEventHandler(rb_Click);
            rbText.Click -= new RoutedEventHandler(rb_Click);
            rbMatlab.Click -= new RoutedEventHandler(rb_Click);
            rbWord.Click -= new RoutedEventHandler(rb_Click);
        }

        /// <summary>
        /// Hides the time-type combo box for the Matlab and Word formats and shows it for Excel and
        /// text; it runs only on a click, so the starting visibility comes from the markup.
        /// </summary>
        void rb_Click(object sender, RoutedEventArgs e)
        {
            Visibility visibility = Visibility.Visible;
            RadioButton rb = sender as RadioButton;
            if (rb == rbMatlab || rb == rbWord)
            {
                visibility = Visibility.Collapsed;
            }

            cmbTimeType.Visibility = visibility;
        }

        private void AddEvent(WpfRun run)
        {
            if(run!=null)
            {
                run.PropertyChanged += new PropertyChangedEventHandler(RunPropertyChanged);
            }
        }
        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal when their
        /// target and method match.
        /// </summary>
        private void RemoveEvent(WpfRun run)
        {
            if (run != null)
            {
                run.PropertyChanged -= new PropertyChangedEventHandler(RunPropertyChanged);
            }
        }
        /// <summary>
        /// Keeps check states consistent: toggling the "all" row copies its state to every other
        /// row, and toggling a normal row checks the "all" row only when every normal row is
        /// checked. Example: with three runs all checked, unchecking one clears "all", and checking
        /// it again sets "all" back.
        /// </summary>
        void RunPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            string eventName = e.PropertyName;
            WpfRun run = sender as WpfRun;
            switch (eventName)
            {
                case "IsChecked":
                    string serial = run.RunSerial;
                    if (serial == "-1")
                    {
                        bool ischecked = run.IsChecked;
                        foreach (WpfRun w in m_Runs)
                        {
                            if (w == run)
                                continue;
                            // The handler is detached while the row changes, so setting IsChecked
                            // does not re-enter this method for each row and recompute the "all"
                            // row partway through the loop.
                            RemoveEvent(w);
                            w.IsChecked = ischecked;
                            AddEvent(w);
                        }
                    }
                    else
                    {
                        WpfRun AllRun = FindAllRun();
                        bool IsAllChecked = true;
                        foreach(WpfRun w in m_Runs)
                        {
                            if(w!=AllRun&&!w.IsChecked)
                            {
                                IsAllChecked = false;
                                break;
                            }
                        }
                        // Same detach as above, so updating the "all" row does not push its new
                        // state back down to every run.
                        RemoveEvent(AllRun);
                        AllRun.IsChecked = IsAllChecked;
                        AddEvent(AllRun);
                    }
                      break;
                  default:
                      break;
            }
        }
        /// <summary>
        /// 查找全部
        /// </summary>
        /// <returns></returns>
        private WpfRun FindAllRun()
        {
            WpfRun importantRun = null;
            foreach (WpfRun w in m_Runs)
            {
                if (w.RunSerial == "-1")
                {
                    importantRun = w;
                    break;
                }
            }
            return importantRun;
        }

        /// <summary>
        /// The result includes the "all" row when it is checked; FillData skips that row.
        /// </summary>
        private List<WpfRun> GetSelectRun()
        {
            List<WpfRun> selectRuns = new List<WpfRun>();
            foreach (WpfRun w in m_Runs)
            {
                if (w.IsChecked)
                    selectRuns.Add(w);
            }
            return selectRuns;
        }
        /// <summary>
        /// Returns true only when at least one path was collected and a known output-format radio
        /// button is checked.
        /// </summary>
        public bool FillData(ExportUserSelTmpParam param)
        {
            // Index 0 of the time-type combo box is stored as relative time; any other index is
            // stored as not relative.
            param.m_IsRelativeTime = cmbTimeType.SelectedIndex == 0;
            param.IsSaveInOneFile = rbSaveInOne.IsChecked.Value;

            RadioButton checkButton = null;
            // Treats every child of m_ExportTypePanel as a RadioButton; the first checked one
            // wins.
            foreach (RadioButton rb in m_ExportTypePanel.Children)
            {
                if (rb.IsChecked.Value)
                {
                    checkButton = rb;
                    break;
                }
            }
            // Format codes are Excel 0, Matlab 1, text 2 and Word 4; -1 remains when nothing
            // matches, and that makes the method return false.
            int OutPuttype = -1;
            if (checkButton != null)
            {
                if (checkButton == rbExcel)
                {
                    OutPuttype = 0;
                }
                else if (checkButton == rbText)
                {
                    OutPuttype = 2;
                }
                else if (checkButton == rbWord)
                {
                    OutPuttype = 4;
                }
                else if (checkButton == rbMatlab)
                {
                    OutPuttype = 1;
                }
            }
            param.OutPutType = OutPuttype;

            List<string> lstPath = new List<string>();
            // Current-folder mode ignores the run list and takes every file in the project
            // directory whose suffix matches the localized text; a missing directory yields no
            // paths.
            if (cbCurrentFolder.IsChecked.Value)
            {
                string strProjectDir = m_Project.GetProjectDir();
                if (Directory.Exists(strProjectDir))
                {
                    DirectoryInfo theFolder = new DirectoryInfo(strProjectDir);
                    List<FileInfo> fileInfos = ExtFun.FileNamesOfsuffix(theFolder, MultiLanguage.GetText(18545));
                    foreach (FileInfo fi in fileInfos)
                    {
                        lstPath.Add(fi.FullName);
                    }
                }
             
            }
            else
            {

                // Otherwise the paths of the checked runs are used.
                List<WpfRun> lstSelectRun = GetSelectRun();
                if (lstSelectRun.Count > 0)
                {
                    WpfRun AllWrun = FindAllRun();
                    foreach (WpfRun w in lstSelectRun)
                    {
                        if (w == AllWrun)//如果是全部就跳过
                            continue;

                        lstPath.Add(w.RunPath);
                    }
                }
            }
            param.m_lstRunPath = lstPath;
            return param.m_lstRunPath.Count > 0 && !(param.OutPutType == -1);
        }

        public void Dispose()
        {
            // Releases the row handlers added in SetParam and the radio-button handlers added in
            // the constructor.
            ClearWpfRuns();
            RemoveUIEvent();
        }
        private void ClearWpfRuns()
        {
            foreach (WpfRun w in m_Runs)
            {
                RemoveEvent(w);
            }
            m_Runs.Clear();
        }
        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
