/*
 * Shows the project's runs as a checkable list headed by an aggregate entry with serial "-1", and
 * turns the user's choice into the run paths of an ExportUserSelTmpParam. SetParam rebuilds the
 * bound collection and hooks each run's PropertyChanged to RunPropertyChanged, which keeps the
 * aggregate entry and the single runs in step. FillData takes either every file with the
 * configured suffix in the project folder or the paths of the checked single runs. SetParam must
 * come before FillData, which reads the stored project.
 */
namespace CommonReport.AllTestData
{
    using Algorithm;
    using CommonReport.AllTestStat;
    using ObdeVio;
    using ExportDataPlugin;
    using PreviewControl;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// LANLAFENView.xaml 的交互逻辑
    /// </summary>
    public partial class LANLAFENView : UserControl, IReport
    {
        IProject m_Project;
        /// <summary>
        /// Bound once to m_listRun in the constructor; it is cleared and refilled rather than
        /// replaced, so the list keeps showing this same collection.
        /// </summary>
        ObservableCollection<WpfRun> m_Runs;

        public LANLAFENView()
        {
            this.InitializeComponent();

            this.m_Runs = new ObservableCollection<WpfRun>();

            m_listRun.ItemsSource = this.m_Runs;
        }

        public void SetParam(IProject iProject, CommonChart commonChart, DataPreview dataPreview)
        {
            // Detaches and removes the entries of any earlier call, so a second SetParam does not
            // duplicate runs or leave stale handlers behind.
            ClearWpfRuns();

            m_Project = iProject;

            this.txtProjectDir.Text = iProject.GetProjectDir();

            //获取Run信息
            List<RunInfo> lstRun = iProject.GetRunInfo();

            // With no runs the list stays empty, without an aggregate entry either.
            if (lstRun == null || lstRun.Count == 0)
            {
                return;
            }

            #region 生成显示用 WPF格式 Run
            // The aggregate entry goes first and is recognised elsewhere by its serial "-1", not
            // by its position.
            WpfRun allRun = new WpfRun(MultiLanguage.GetText(1756), "-1", "", false);
            AddEvent(allRun);
            m_Runs.Add(allRun);

            foreach (RunInfo info in lstRun)
            {
                WpfRun wpfRun = new WpfRun(info.Name, info.RunSerialNumber, info.RunPath, false);
                AddEvent(wpfRun);
                m_Runs.Add(wpfRun);
            }
            #endregion
        }

        private void rb_Click(object sender, RoutedEventArgs e)
        {
        }

        private void AddEvent(WpfRun run)
        {
            if (run != null)
            {
                run.PropertyChanged += RunPropertyChanged;
            }
        }

        private void RemoveEvent(WpfRun run)
        {
            if (run != null)
            {
                run.PropertyChanged -= RunPropertyChanged;
            }
        }

        private void RunPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            string strName = e.PropertyName;

            WpfRun wpfRun = sender as WpfRun;

            switch (strName)
            {
                case "IsChecked":
                    {
                        string strRunSerialNumber = wpfRun.RunSerial;

                        if (strRunSerialNumber == "-1")//点击"全部",反馈全部
                        {
                            bool bCheck = wpfRun.IsChecked;

                            foreach (WpfRun item in m_Runs)
                            {
                                if (item != wpfRun)
                                {
                                    // Each handler is detached while its state is set, so the
                                    // change does not re-enter this method and recompute the
                                    // aggregate entry in the middle of the loop.
                                    RemoveEvent(item);

                                    item.IsChecked = bCheck;

                                    AddEvent(item);
                                }
                            }
                        }
                        else//点击的是单个Run,查看所有Run的选择状态
                        {
                            // Example: with three runs of which two are checked, the loop stops at
                            // the unchecked one and the aggregate entry is unchecked; checking the
                            // third run checks it.
                            WpfRun allRun = FindAllRun();

                            bool bCheckAllRun = true;//是否选中全部
                            foreach (WpfRun item in m_Runs)
                            {
                                if (item == allRun)
                                {
                                    continue;
                                }

                                if (item.IsChecked == false)
                                {
                                    bCheckAllRun = false;
                                    break;
                                }
                            }

                            // Detached for the same reason: setting the aggregate entry here must
                            // not spread its state back over every run.
                            RemoveEvent(allRun);

                            allRun.IsChecked = bCheckAllRun;

                            AddEvent(allRun);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the first entry with serial "-1", or null when the list is empty.
        /// </summary>
        private WpfRun FindAllRun()
        {
            WpfRun run = null;

            foreach (WpfRun item in m_Runs)
            {
                if (item.RunSerial == "-1")
                {
                    run = item;
                    break;
                }
            }

            return run;
        }

        /// <summary>
        /// Includes the aggregate entry when it is checked; callers skip it themselves.
        /// </summary>
        private List<WpfRun> GetSelectRun()
        {
            List<WpfRun> lst = new List<WpfRun>();

            foreach (WpfRun item in m_Runs)
            {
                if (item.IsChecked)
                {
                    lst.Add(item);
                }
            }

            return lst;
        }

        public bool FillData(ExportUserSelTmpParam param)
        {
            param.OutPutType = 0;
            List<string> lstRunPath = new List<string>();

            // A checked current-folder box overrides the run list: the selection is ignored and
            // the folder is scanned instead, giving no paths if the folder does not exist.
            if (this.cbCurrentFolder.IsChecked.Value)
            {
                string strFolder = m_Project.GetProjectDir();

                if (Directory.Exists(strFolder))
                {
                    DirectoryInfo dInfo = new DirectoryInfo(strFolder);

                    List<FileInfo> fileInfos = ExtFun.FileNamesOfsuffix(dInfo, MultiLanguage.GetText(18545));

                    foreach (FileInfo fileInfo in fileInfos)
                    {
                        lstRunPath.Add(fileInfo.FullName);
                    }
                }
            }
            else
            {
                List<WpfRun> lstSelectRun = GetSelectRun();

                if (lstSelectRun.Count > 0)
                {
                    WpfRun allRun = this.FindAllRun();

                    foreach (WpfRun item in lstSelectRun)
                    {
                        // The aggregate entry has no path of its own, so only single runs add
                        // paths.
                        if (item == allRun)
                        {
                            continue;
                        }

                        lstRunPath.Add(item.RunPath);
                    }
                }
            }

            param.m_lstRunPath = lstRunPath;

            // Since OutPutType was set to 0 above, the result turns on whether any path was
            // collected.
            return param.m_lstRunPath.Count > 0 && param.OutPutType != -1;
        }

        public void Dispose()
        {
            ClearWpfRuns();
        }

        /// <summary>
        /// Handlers are removed before clearing so removed entries no longer call back into this
        /// view.
        /// </summary>
        private void ClearWpfRuns()
        {
            foreach (WpfRun item in m_Runs)
            {
                RemoveEvent(item);
            }

            this.m_Runs.Clear();
        }

        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
