/*
 * Lets the user pick parameter files from a project folder and export the modal data of the
 * checked ones to an SQL database. SetParam fills the bound list, and the header check box sets
 * every item to its own state. The OK button resolves each checked file to a project run, adding
 * the run temporarily when the project does not already have it. ExportModalToSQL exports only
 * when the hardware configuration marks the system as online.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Algorithm;
using FenbeVel;
using ObdeVio;
using Project;
using MainController;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// BatchModalView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchModalView : Window
    {
        private ObservableCollection<ModalItem> m_Items = null;
        private MainController.MainControl m_MainControl;

        public BatchModalView()
        {
            InitializeComponent();
            this.m_Items = new ObservableCollection<ModalItem>();
            this.lstBox.ItemsSource = this.m_Items;
        }

        public void SetParam(string projectPath, MainController.MainControl mainControl)
        {
            // Must run before the OK button, which uses the project of the stored MainControl. The
            // list is rebuilt from scratch on every call.
            m_MainControl = mainControl;
            this.m_Items.Clear();
            DirectoryInfo folder = new DirectoryInfo(projectPath);

            //所有参数文件
            List<FileInfo> parameterFiles = ExtFun.FileNamesOfsuffix(folder, MultiLanguage.GetText((int)DHLanguageManager.TextId.ParameterFileFullPath));
            ModalItem item;
            foreach (var file in parameterFiles)
            {
                item = new ModalItem();
                item.FullName = file.FullName;
                item.Name = file.Name;
                item.IsCheck = false;
                m_Items.Add(item);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            var isChecked = chk.IsChecked.Value;
            foreach (var item in m_Items)
            {
                item.IsCheck = isChecked;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Project.DHProject project = m_MainControl.m_Project;
            var items = lstBox.Items;
            Project.Run run;
            bool bAdded;
            string serialNumber;
            foreach (ModalItem item in items)
            {
                if (item.IsCheck == false)
                {
                    continue;
                }
                // Runs already in the project are exported and kept. Others are added, exported
                // and then removed by serial number, so the project ends with the runs it had. A
                // file that cannot be added is skipped without notice.
                run = project.GetRunFromPath(item.FullName);
                if (run != null)
                {
                    ExportModalToSQL(run);
                    continue;
                }
                bAdded = project.AddRun(item.FullName, false);
                if (bAdded)
                {
                    run = project.GetRunFromPath(item.FullName);
                    serialNumber = run.m_RunSerialNumber;
                    ExportModalToSQL(run);
                    project.RemoveRun(serialNumber);
                }
            }
            Close();
        }

        private void ExportModalToSQL(Project.Run run)
        {
            try
            {
                //检查是否上线（是否导出数据）, 防止现场数据未选择上线时误将本地数据倒入现场数据库
                string path = ValteRio.HardWareCfgPath;
                CommonIniFile sectionSystemParameter = new CommonIniFile(path);

                //判断是否在线
                int isOnLine = 0;
                // The SybevanOnline key in SystemParameter must be exactly 1. A missing key leaves
                // the default of 0, and nothing is exported.
                isOnLine = sectionSystemParameter.ReadInt("SystemParameter", "SybevanOnline", isOnLine);

                if (run != null && isOnLine == 1)
                {
                    this.m_MainControl.ShowTip(MultiLanguage.GetText((int)DHLanguageManager.TextId.ExportingModalData));

                    //导出到SQL数据库，实时数据库(内网)---（并行）
                    IList<Signal> signallst = InputProvider.GetSignals(run);//获取原始信号
                    AutoExportSQL autoExportSQL = new AutoExportSQL();
                    autoExportSQL.ExportDataToSQL(signallst, run.GetStopSampleTime(0));

                    this.m_MainControl.HideTip();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the stack trace and not rethrown, so the loop in
                // btnOk_Click continues with the next file.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
