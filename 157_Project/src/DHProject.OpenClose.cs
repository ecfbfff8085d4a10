/*
 * Loads and unloads a project whose XML file lists its runs by path. OpenProject closes any
 * current project, splits the new path into directory, name and suffix, and hands each child of
 * the PROJECT node to SetValue, which adds each run whose file exists to m_Runs. Every loaded run
 * then gets this project as its signal source and an analysis manager, further runs are opened,
 * and the open events fire. CloseProject can first ask to save under a user-chosen path, saves,
 * raises the closing event, then closes and clears all runs and resets the path fields. The static
 * helpers read run paths without loading them, or ask the user for a project or run file path and
 * return an empty string on cancel.
 */
using Algorithm;
using Common;
using ObdeVio;
using FenroTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;
using Channel;
using Windows = System.Windows;
using Control = System.Windows.Forms.Control;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        /// <summary>
        /// 打开工程文件
        /// </summary>
        /// <param name="strPrjPath"></param>
        /// <returns></returns>
        public bool OpenProject(string strPrjPath)
        {
            // Opening is refused during sampling unless the sampling is scope sampling;
            // CloseProject checks the same condition.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }

            if (!File.Exists(strPrjPath))
            {
                return false;
            }

            // The comparison ignores case, so reopening the current path in any letter case
            // returns true without reloading anything.
            if (string.Compare(strPrjPath, m_ProjectPath, true) == 0)
            {
                return true;
            }

            if (IsRebackData)
            {
                DHMsgBox.Show(1126, System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            // The old project is closed and saved while m_ProjectPath still holds its path; the
            // return value is not checked here.
            CloseProject();

            // The path is stored before parsing so that ResetPrjPath can clear it together with
            // the other path fields if parsing fails.
            m_ProjectPath = strPrjPath;

            // 解析工程的路径
            if (Algorithm.SystemGlobalOption.ParseString(m_ProjectPath,
                out m_PrjDirectory, out m_ProjectName, out m_ProjectSuffix) == false)
            {
                ResetPrjPath();
                return false;
            }


            // 更新主控的数据选项基础到工程信息
            UpdateDataOptionBasePrjInfo();

            // 获取工程文件中的一些信息
            XmlNode node;
            int index;
            try
            {
                node = Utility.GetXmlNode(strPrjPath, PROJECT);
                if (node != null)
                {
                    // A PROJECTNAME attribute in the file takes the place of the name that was
                    // taken from the file path.
                    XmlNode subnode = node.Attributes[PROJECTNAME];
                    if (subnode != null)
                    {
                        m_ProjectName = subnode.InnerText;
                    }

                    for (index = 0; index < node.ChildNodes.Count; index++)
                    {
                        // Only children named "Run" have an effect; each adds one run through
                        // SetValue, in file order.
                        SetValue(m_MainController, node.ChildNodes[index], node.ChildNodes[index].Name, node.ChildNodes[index].InnerText);
                    }
                }
            }
            catch (Exception ex)
            {
                // A read or parse error partway through can leave some runs already added to
                // m_Runs; they are closed and removed and the path fields are reset here.
                foreach (Run tmprun in m_Runs)
                {
                    CloseRun(tmprun);
                }
                m_Runs.Clear();
                ResetPrjPath();
                DHMsgBox.Show(ex.Message, System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }
            foreach (Run tmprun in m_Runs)
            {
                // This is done only after every run has been added, so each run is handed this
                // project when the full run list is in place.
                tmprun.ReplaceSouceSignal(this);
            }

            Run run;
            // Each run is given its analysis manager in list order, before any run is opened
            // below.
            using (List<Run>.Enumerator m_RunsEor = m_Runs.GetEnumerator())
            {
                while (m_RunsEor.MoveNext())
                {
                    run = m_RunsEor.Current;
                    InitRunAfterOpen(run);
                }
            }

            // Only runs after the first active run are opened, with false; the active run itself
            // is not opened here. Example: runs A, B (active), C, D open C and D; B is left as
            // loaded.
            int nIndex = 0;
            bool bFlag = false;
            while (nIndex < m_Runs.Count)
            {
                if (bFlag)
                {
                    OpenRun(m_Runs[nIndex], false);
                }
                else if (m_Runs[nIndex].Active)
                {
                    bFlag = true;
                }
                nIndex++;
            }

            // If no run is active, only the first run is opened, with true; an empty project opens
            // nothing.
            if (!bFlag && m_Runs.Count > 0)
            {
                OpenRun(m_Runs[0], true);
            }
            // A null run is passed, as in CloseProject.
            if (ActiveRunChanged != null)
            {
                ActiveRunChanged(this, new EventActiveRunArgs(null));
            }

            if (EventProjectOpen != null)
            {
                EventProjectOpen(this, new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// 解析工程
        /// </summary>
        /// <param name="strPrjPath">工程路径</param>
        public static List<string> ParseRunsPath(string strPrjPath, IMainController manage)
        {
            // A missing file or a path that cannot be parsed gives an empty list.
            List<string> runs_path = new List<string>();

            if (!File.Exists(strPrjPath))
            {
                return runs_path;
            }

            string strProjectName, strPrjDirectory, strProjectSuffix;
            if (Algorithm.SystemGlobalOption.ParseString(strPrjPath,
                out strPrjDirectory, out strProjectName, out strProjectSuffix) == false)
            {
                return runs_path;
            }

            // 获取工程文件中的一些信息
            XmlNode node = Utility.GetXmlNode(strPrjPath, PROJECT);
            if (node != null && node.ChildNodes != null)
            {
                for (int nIndex = 0; nIndex < node.ChildNodes.Count; nIndex++)
                {
                    // One entry is added per child node. Children that are not "Run", or lack a
                    // run path node, add null, and no existence check is made.
                    string strRun = SetRunValue(manage, strPrjDirectory, node.ChildNodes[nIndex],
                        node.ChildNodes[nIndex].Name, node.ChildNodes[nIndex].InnerText);
                    runs_path.Add(strRun);
                }
            }

            return runs_path;
        }

        /// <summary>
        /// 设置工程或run的值
        /// </summary>
        /// <param name="node">字典</param>
        /// <param name="strName">节点</param>
        /// <param name="strValue">节点值</param>
        protected static string SetRunValue(IMainController manage, string projectdir, XmlNode node, string strName, string strValue)
        {
            string strResult = null;
            switch (strName)
            {
                case "Run":
                    XmlNode nameNode = node.SelectSingleNode(RUNPATH);
                    if (nameNode != null)
                    {
                        // The stored path is resolved against the project directory and forward
                        // slashes become backslashes, so "runs/r1.run" ends up as a backslash path
                        // under that directory.
                        strResult = manage.MakeAbsolutePath(projectdir, nameNode.InnerText);
                        strResult = strResult.Replace("/", "\\");
                    }
                    break;
            }

            return strResult;
        }

        /// <summary>
        /// 打开工程时初始化值
        /// </summary>
        /// <param name="node">字典</param>
        /// <param name="strName">节点</param>
        /// <param name="strValue">节点值</param>
        protected void SetValue(IMainController manage, XmlNode node, string strName, string strValue)
        {
            XmlNode nameNode;
            string strPath;
            switch (strName)
            {
                case "Run":
                    nameNode = node.SelectSingleNode("RunPath");
                    if (nameNode != null)
                    {
                        strPath = manage.MakeAbsolutePath(m_PrjDirectory, nameNode.InnerText);
                        strPath = strPath.Replace("/", "\\");
                        // A listed run whose file does not exist is skipped without a message.
                        if (File.Exists(strPath))
                        {
                            AddRun(strPath, false, -1);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 文件打开后的run初始化
        /// </summary>
        /// <param name="run"></param>
        private void InitRunAfterOpen(Run run)
        {
            // Shared project objects are attached first, then an analysis manager is built from
            // the run's sample data and event collections plus the shared query objects.
            InitRunAfterCreateRun(run);
            PassParam param = new PassParam();
            param.datacollect = run.m_SampleDataCollect;
            param.eventcollect = run.m_EventCollect;
            param.query = m_Query;
            param.m_MTSQuery = m_MainController.GetMTSQuery();
            IAnalysisManage analMrg = m_CreateManage.CreateAnalysisManage(false, run.RunDir, param, m_MultiRunAnalysisManage.MultiRunAnalysis);
            run.SetAnalysisManage(analMrg);
        }
        private void InitRunAfterCreateRun(Run run)
        {
            // Every run receives the same multi-run analysis, online group manager and hardware
            // controller that this project holds.
            run.m_ProjectAnalysis = m_MultiRunAnalysisManage.MultiRunAnalysis;
            run.m_OnlineGroupManange = m_MainController.GetOnLineGroupChannelManage();
            run.m_TrigController.m_bAllowPause = m_MainController.IsAllowPause();
            run.m_TrigController.SetHardWareCtrl(m_MainController.GetHardWareCtrl());
        }

        /// <summary>
        /// 关闭工程
        /// </summary>
        public bool CloseProject()
        {
            if (IsRebackData)
            {
                DHMsgBox.Show(1126, System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }

            // Any answer other than No, including closing the box, leads to the path dialog. A
            // cancelled dialog gives an empty path, so nothing is re-targeted, but the project is
            // still saved below.
            if (m_IsOpenRun)
            {
                MessageBoxResult close = System.Windows.MessageBox.Show(MultiLanguage.GetText(1191), ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.SoftName), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (close != MessageBoxResult.No)
                {
                    ProjectRunParam projectParam = m_MainController.GetProjectRunParam();
                    string m_PrjPath = GetUseSelectProjectPath(projectParam.UserSelectProjectPath);//文件保存对话框，用于保存当前项目

                    if (!string.IsNullOrEmpty(m_PrjPath))
                    {
                        NewProjectNotClosePrj(m_PrjPath);//将当前选择的工程地址作为当前工程地址
                    }
                }
            }

            // Saving happens whatever the answer to the prompt was.
            SaveProject();//保存项目

            // Closing handlers run after the save and while the runs are still loaded.
            if (EventProjectClosing != null)
            {
                EventProjectClosing(this, new EventArgs());
            }
            Run run;

            foreach (Run tmprun in m_Runs)
            {
                run = tmprun;
                CloseRun(run);
            }

            // The list is cleared only after every run has been closed.
            m_Runs.Clear();

            ResetPrjPath();

            if (ActiveRunChanged != null)
            {
                ActiveRunChanged(this, new EventActiveRunArgs(null));
            }

            return true;
        }

        /// <summary>
        /// 选择保存的文件路径
        /// </summary>
        public string GetUseSelectProjectPath(string strProjectDir)
        {
            string strPath = "";

            FormSaveFileDialog formStoreRule = new FormSaveFileDialog();//弹窗打开
            formStoreRule.Title = MultiLanguage.GetText(1009);
            formStoreRule.Filter = MultiLanguage.GetText(1010);
            formStoreRule.InitialDirectory = strProjectDir;
            formStoreRule.FileName = MultiLanguage.GetText(22);
            // The handler is attached only while the dialog is shown. Removing it with a new
            // delegate works because delegates compare equal by target and method.
            formStoreRule.ClickEvent += new EventHandler(StoreRule_ClickEvent);
            System.Windows.Forms.DialogResult result = formStoreRule.ShowDialog();
            formStoreRule.ClickEvent -= new EventHandler(StoreRule_ClickEvent);
            System.Windows.Forms.SaveFileDialog saveFile = formStoreRule.OpenDialog;
            // The dialog's path is read before it is disposed, even when the result is not OK;
            // that result is checked afterwards.
            string strSelectPath = Utility.CheckFilePath(saveFile.FilterIndex, saveFile.Filter, saveFile.FileName);
            formStoreRule.Dispose();
            formStoreRule = null;

            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return strPath;
            }

            strPath = strSelectPath;
            // An existing file is returned unchanged; otherwise the path is rebuilt from its
            // directory and name through CombineProjectPath, which does not receive the typed
            // suffix.
            if (File.Exists(strPath))
            {
                return strPath;
            }

            string directory, filename, suffix;
            if (!Algorithm.SystemGlobalOption.ParseString(strSelectPath, out directory, out filename, out suffix))
            {
                // A path that cannot be split returns empty, the same result as a cancel.
                return "";
            }
            return CombineProjectPath(directory, filename);
        }

        private void StoreRule_ClickEvent(object sender, EventArgs e)
        {
            // The dialog's click is passed on with its own sender, and only if something has
            // subscribed.
            if (EventStoreRule != null)
                EventStoreRule(sender, e);
        }
        /// <summary>
        /// 选择保存的文件路径
        /// </summary>
        public static string GetUseSelectRunFilePath(string strProjectDir)
        {
            String strResult = "";
            System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog();
            saveFile.Title = MultiLanguage.GetText(1103);
            saveFile.Filter = MultiLanguage.GetText(1115);
            saveFile.InitialDirectory = strProjectDir;
            string directory, filename, suffix;
            // The dialog is shown again until the user cancels or picks a parsable path whose name
            // differs from FILENAMENOTALLOW.
            while (true)
            {
                strResult = "";
                if (saveFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return strResult;
                }
                strResult = Utility.CheckFilePath(saveFile.FilterIndex, saveFile.Filter, saveFile.FileName);
                if (!Algorithm.SystemGlobalOption.ParseString(strResult, out directory, out filename, out suffix))
                {
                    // An unparsable path reopens the dialog without any message.
                    continue;
                }
                // The name check ignores case. A match shows message 1140 and loops back to the
                // dialog.
                if (string.Compare(filename, FILENAMENOTALLOW, true) != 0)
                {
                    break;
                }
                DHMsgBox.Show(1140, System.Windows.Forms.MessageBoxIcon.Hand, "");
            }

            // An existing run file is returned as chosen; a new one is built by CombineRunPath
            // from the directory and file name.
            if (File.Exists(strResult))
            {
                return strResult;
            }

            return CombineRunPath(directory, filename);
        }
    }
}
