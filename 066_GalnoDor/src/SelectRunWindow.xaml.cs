/*
 * Dialog that lists the project files in a folder that the project has not yet loaded as runs, and
 * lets the user pick some of them. SetParam must be called before the window is used, because it
 * stores the project and run parameters and loads the project directory. Changing folder through
 * the browse button or the text box goes through ChangeFolder, which rebuilds the bound
 * collection. On OK, SelectPaths gives the full paths of the selected rows and IsOK is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Algorithm;
using ObdeVio;
using FenbeVel;

namespace GalnoDor
{
    /// <summary>
    /// 选择跑道路径
    /// </summary>
    public partial class SelectRunWindow : DHWindow
    {
        /// <summary>
        /// Rows bound to m_DataTable; ChangeFolder clears and refills this collection.
        /// </summary>
        private ObservableCollection<WpfRunPath> m_RunPaths;
        private Algorithm.IProject m_Project;
        /// <summary>
        /// Run parameters from SetParam; the browse button both reads and writes their
        /// UserSelectProjectPath.
        /// </summary>
        private ProjectRunParam m_Param;
        /// <summary>
        /// 当前已加载的文件夹
        /// </summary>
        private string m_CurrentFolder;
        /// <summary>
        /// 是否点击了确定按钮
        /// </summary>
        public Boolean IsOK { get; set; }
        /// <summary>
        /// 选择的跑道路径
        /// </summary>
        public List<string> SelectPaths
        {
            get
            {
                // Built afresh on every read from the grid's currently selected rows.
                List<string> list = new List<string>();
                foreach (WpfRunPath item in m_DataTable.SelectedItems)
                {
                    list.Add(item.RunPath);
                }
                return list;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectRunWindow()
        {
            InitializeComponent();
            IsOK = false;
            m_RunPaths = new ObservableCollection<WpfRunPath>();
            m_DataTable.ItemsSource = m_RunPaths;
        }

        /// <summary>
        /// 设置相关参数
        /// </summary>
        /// <param name="iProject">工程</param>
        /// <param name="runParam">跑道参数</param>
        public void SetParam(Algorithm.IProject iProject, Algorithm.ProjectRunParam runParam)
        {
            m_Project = iProject;
            m_Param = runParam;
            ChangeFolder(iProject.GetProjectDir());
        }

        /// <summary>
        /// 选择文件夹按钮事件
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void btnSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            string folderPath;
            string userSelectProjectPath = m_Param.UserSelectProjectPath;
            // Start folder for the browser: the last folder the user picked if it still exists,
            // else the project directory if it exists, else an empty path.
            if (!string.IsNullOrEmpty(userSelectProjectPath) && Directory.Exists(userSelectProjectPath))
            {
                folderPath = userSelectProjectPath;
            }
            else
            {
                string dir_ProejctPath = m_Project.GetProjectDir();
                if (Directory.Exists(dir_ProejctPath))
                {
                    folderPath = dir_ProejctPath;
                }
                else
                {
                    folderPath = "";
                }
            }
            String tempPath = FenbeVel.WpfUtil.FolderBrowser((int)ObdeVio.TextId.enTreeSelectFolder, folderPath, false);
            // A result that is not an existing directory changes nothing.
            if (Directory.Exists(tempPath))
            {
                // Saving the choice makes it the start folder for the next browse.
                m_Param.UserSelectProjectPath = tempPath;
                ChangeFolder(tempPath);
            }
        }

        /// <summary>
        /// 文本框键盘按下事件
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void txtFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter applies the typed path the same way as leaving the box.
                txtFolder_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 文本框失去焦点事件
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void txtFolder_LostFocus(object sender, RoutedEventArgs e)
        {
            string tempPath = txtFolder.Text;
            // An empty or missing path is ignored: the text box keeps what was typed and the list
            // is not changed.
            if (String.IsNullOrEmpty(tempPath) || !Directory.Exists(tempPath))
            {
                return;
            }
            ChangeFolder(tempPath);
        }

        /// <summary>
        /// 改变选择的文件夹
        /// </summary>
        /// <param name="folderPath">文件夹路径</param>
        private void ChangeFolder(string folderPath)
        {
            // The same folder as last time reloads nothing, so pressing Enter and then leaving the
            // box loads the folder only once.
            if (m_CurrentFolder != null && m_CurrentFolder == folderPath)
            {
                return;
            }
            m_CurrentFolder = folderPath;
            txtFolder.Text = folderPath;

            // The current folder and the text are updated and the list cleared before the
            // existence check, so a missing folder leaves an empty list.
            m_RunPaths.Clear();
            if (String.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
            {
                return;
            }

            DirectoryInfo dir = new DirectoryInfo(folderPath);
            // The file suffix is read from the language text table rather than fixed in code.
            String suffix = MultiLanguage.GetText((int)ObdeVio.TextId.enTreeProjectFileSuffixWithPoint);
            List<FileInfo> files = ObdeVio.ExtFun.FileNamesOfsuffix(dir, suffix);
            if (files == null || files.Count == 0)
            {
                return;
            }

            //查找出修改的跑道
            List<RunInfo> lstRunInfo = m_Project.GetRunInfo();
            List<String> lstRunName = new List<string>();
            List<String> lstModifyPath = new List<string>();
            // Keeps only files whose full path is not already a run of the project, and lstRunName
            // and lstModifyPath stay index-aligned. Example: files a and b, where b is already
            // loaded, give names [a] and paths [full path of a].
            for (int i = 0; i < files.Count; ++i)
            {
                string tempRunPath = files[i].FullName;
                bool bRet = IsExist(lstRunInfo, tempRunPath);
                if (!bRet)
                {
                    lstRunName.Add(Path.GetFileNameWithoutExtension(tempRunPath));
                    lstModifyPath.Add(tempRunPath);
                }
            }
            for (int i = 0; i < lstModifyPath.Count; ++i)
            {
                string runName = lstRunName[i];
                string runPath = lstModifyPath[i];
                WpfRunPath tempWpfRunInfo = new WpfRunPath(runName, runPath);
                m_RunPaths.Add(tempWpfRunInfo);
            }
        }

        /// <summary>
        /// 路径是否存在
        /// </summary>
        /// <param name="lstRunInfo">跑道信息</param>
        /// <param name="path">路径</param>
        /// <returns></returns>
        private bool IsExist(List<RunInfo> lstRunInfo, string path)
        {
            bool isExist = false;
            // Both sides get a trailing "//" when missing and are lowercased, so the match ignores
            // case and that suffix. For example, C:\Data\Run1 and c:\data\run1 compare equal.
            if (!path.EndsWith("//"))
            {
                path += "//";
            }
            path = path.ToLower();
            foreach (var item in lstRunInfo)
            {
                string projectPath = item.RunPath;
                if (!projectPath.EndsWith("//"))
                {
                    projectPath += "//";
                }
                projectPath = projectPath.ToLower();
                if (path == projectPath)
                {
                    isExist = true;
                    break;
                }
            }
            // Stays false for an empty run list.
            return isExist;
        }

        /// <summary>
        /// 点击确定按钮
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void BtnSure_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, a message is shown and the window stays open with IsOK still
            // false.
            if (SelectPaths.Count == 0)
            {
                //请选择一个跑道
                WpfUtil.WinMsgBox((int)TextId.em_Tree_RunWin_SelectRun, DHMsgBoxIcon.Information);
                return;
            }
            IsOK = true;
            this.Close();
        }

        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes without setting IsOK, so callers see false.
            this.Close();
        }
    }
}
