/*
 * Creates and saves projects and runs for DHProject, guarded by message boxes that explain each
 * refusal. CheckAndCreateProject decides whether to keep the open project or close it and call
 * CreateNewProject, which picks a path and hands it to NewProject. NewProject checks the path,
 * sampling state and IsRebackData, closes the current project, then calls NewProjectNotClosePrj.
 * That method splits the path into m_PrjDirectory, m_ProjectName and m_ProjectSuffix, creates the
 * folder, writes the names back into ProjectRunParam and saves the XML run list. Run creation
 * picks a path, requires more than OneG of free disk space, then calls NewRun.
 */
#pragma warning disable 0169, 0649
using System;
using Algorithm;
using ObdeVio;
using System.Diagnostics;
using Common;
using System.Xml;

namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        /// <summary>
        /// 项目创建回调函数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CheckAndCreateProject(bool bUseOption)
        {
            string strPath;

            // With no project open, nothing needs saving, so creation starts at once.
            if ( !IsOpenProject() ) {
                return CreateNewProject(bUseOption);
            }

            // With a project already open and bUseOption false, the open project is kept as it is.
            if (!bUseOption) {
                return true;
            }

            ProjectRunParam projectRunParam = m_MainController.GetProjectRunParam();
            m_MainController.WriteDebugLog("CheckAndCreateProject PrjDir: " + projectRunParam.CreateProjectDir + " PrjName: " + projectRunParam.ProjectName);
            // No separator is inserted, so this path only equals m_ProjectPath when
            // CreateProjectDir already ends with one.
            strPath = projectRunParam.CreateProjectDir + projectRunParam.ProjectName;

            if (string.IsNullOrEmpty(projectRunParam.ProjectName)) {
                return true;
            }

            // The comparison ignores case, so "D:\P\A" and "d:\p\a" both count as the open project
            // and nothing is recreated.
            if ( string.Compare(strPath, this.m_ProjectPath, true) == 0 ) {
                return true;
            }

            // 保存项目
            if ( CloseProject() ) {
                // A new project is created only if CloseProject reports success; otherwise the
                // open project stays and false is returned.
                return CreateNewProject(bUseOption);
            }
            return false;
        }

        /// <summary>
        /// 创建新项目
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CreateNewProject(bool bUseOption)
        {
            ProjectRunParam projectRunParam;
            String strPath;

            projectRunParam = m_MainController.GetProjectRunParam();
            // The configured name is used only when it is set and IsUserChangeProjectName is true;
            // otherwise the path comes from GetUseSelectProjectPath.
            if (!string.IsNullOrEmpty(projectRunParam.ProjectName) && projectRunParam.IsUserChangeProjectName) {
                strPath = projectRunParam.CreateProjectDir + projectRunParam.ProjectName;
                // An existing file at the configured path is reused only when bUseOption is true;
                // with false, GetUseSelectProjectPath supplies the path instead.
                if (System.IO.File.Exists(strPath) && !bUseOption) {
                    strPath = GetUseSelectProjectPath(projectRunParam.CreateProjectDir);
                }
            }
            else
            {
                strPath = GetUseSelectProjectPath(projectRunParam.CreateProjectDir);
            }

            // A null or empty path stops creation before anything is closed or written.
            if (strPath == null || strPath == string.Empty) {
                return false;
            }

            if ( !NewProject(strPath) ) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查文件路径是否合法,特定型号的仪器不能把项目建在C盘
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean Check5925NFilePath(string strFilePath)
        {
            int nInstrumentModel, design;
            if (string.IsNullOrEmpty(strFilePath))
            {
                return false;
            }
            m_MainController.GetDefaultInstrumentInfo(out nInstrumentModel, out design);
            // Only instrument model 0x72 has its path checked; every other model passes any
            // non-empty path.
            if (nInstrumentModel != 0x72)
            {
                return true;
            }
            // The first folder name must differ from "C" by an exact, case-sensitive string
            // comparison.
            return !string.Equals(GetFirstFolderName(strFilePath), "C");
        }
        
        /// <summary>
        /// 新建项目,先保存原来项目
        /// strProjectPath：新项目路径
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool NewProject(string strProjectPath)
        {
            if (!Check5925NFilePath(strProjectPath)) {
                DHMsgBox.Show((int)(ObdeVio.SystemMessage.EXE_PATH_ERROR), System.Windows.Forms.MessageBoxIcon.Exclamation, "");
                return false;
            }

            // Sampling blocks creation, unless the main controller reports a scope sample.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample()) {
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.NO_ROOT_GROUP), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            if (IsRebackData) {
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.CANT_CREATE_PRJ_NOW), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            // The result of CloseProject is ignored here, and NewProjectNotClosePrj runs the same
            // three checks again.
            CloseProject();
            return NewProjectNotClosePrj(strProjectPath);
        }

        /// <summary>
        /// 新建项目(不关闭之前的项目,如果系统中有页面打开项目)
        /// strProjectPath：新项目路径
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool NewProjectNotClosePrj(string strProjectPath)
        {
            if (!Check5925NFilePath(strProjectPath)) {
                DHMsgBox.Show((int)(ObdeVio.SystemMessage.EXE_PATH_ERROR), System.Windows.Forms.MessageBoxIcon.Exclamation, "");
                return false;
            }

            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample()) {
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.NO_ROOT_GROUP), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            if (IsRebackData) {
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.CANT_CREATE_PRJ_NOW), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            // m_ProjectPath is set before parsing, so it must be cleared again on every failure
            // path below.
            this.m_ProjectPath = strProjectPath;
            // ParseString fills m_PrjDirectory, m_ProjectName and m_ProjectSuffix from the path; a
            // false result empties m_ProjectPath before the message box.
            if (!Algorithm.SystemGlobalOption.ParseString(strProjectPath, out m_PrjDirectory, out m_ProjectName, out m_ProjectSuffix)) {
                this.m_ProjectPath = System.String.Empty;
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.PRJ_NAME_NULL), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            // 工程名字为空时不能创建
            if (this.m_ProjectName == System.String.Empty) {
                // An empty name can still parse successfully, so it gets its own check, and
                // ResetPrjPath undoes the stored path.
                this.ResetPrjPath();
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.PRJ_NAME_EMPTY), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }

            // Directory.CreateDirectory also creates missing parent folders and does not fail if
            // the folder already exists.
            if (!CreateAllDir(this.m_PrjDirectory)) {
                this.ResetPrjPath();
                return false;
            }

            m_IsOpenRun = false;
            // This runs after the fields are parsed, because UpdateDataOptionBasePrjInfo reads
            // m_PrjDirectory and m_ProjectName.
            UpdateDataOptionBasePrjInfo();
            // The XML file is written at once, so the new project exists on disk before any run is
            // added.
            SaveProjectInfo();

            // Handlers are raised with null event arguments, and only after every step above has
            // succeeded.
            if (EventProjectNew != null) {
                EventProjectNew(this, null);
            }

            return true;
        }

        /// <summary>
        /// 配置选项页跟工程路径相关的数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDataOptionBasePrjInfo()
        {
            if (!IsOpenProject()) {
                return;
            }
            try {
                ProjectRunParam projectRunParam = m_MainController.GetProjectRunParam();
                // Example: m_PrjDirectory "D:\Data\Demo\" and name "Demo" become "D:\Data\Demo",
                // then "D:\Data\", so CreateProjectDir is "D:\Data\" and ProjectName is "Demo".
                string strPrjPath = this.m_PrjDirectory;
                // Only one trailing backslash is removed; the LastIndexOf call here always finds
                // it.
                if (strPrjPath.EndsWith("\\")) {
                    strPrjPath = strPrjPath.Substring(0, strPrjPath.LastIndexOf(@"\"));
                }
                string strParentPrjDirName = strPrjPath.Substring(strPrjPath.LastIndexOf(@"\") + 1);
                // When the last folder has a different name, for example "D:\Data" with name
                // "Demo", the directory is stored as "D:\Data" with no trailing separator.
                if (string.Compare(strParentPrjDirName, m_ProjectName, true) == 0) {
                    strPrjPath = strPrjPath.Substring(0, strPrjPath.LastIndexOf(@"\") + 1);
                }
                
                projectRunParam.CreateProjectDir = strPrjPath;
                projectRunParam.ProjectName = m_ProjectName;
            } catch (Exception ex) {
                // Any exception, such as a null directory, is only logged, and ProjectRunParam may
                // then be left partly updated.
                ObdeVio.Utility.WriteLog(ex.Message + (ex.StackTrace), ObdeVio.Utility.LogLevel.Error);
            }
        }
        /// <summary>
        /// 创建项目目录
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CreateAllDir(string strDir)
        {
            try {
                System.IO.Directory.CreateDirectory(strDir);
            } catch (Exception ex) {
                // The exception text is shown to the user, and false makes the caller reset the
                // project path.
                DHMsgBox.Show(ex.Message, System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存项目的所有Run信息和项目自身信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SaveProject()
        {
            // The project file is written first and then each run is saved with SaveRun(false).
            // The method returns true whatever those calls do.
            SaveProjectInfo();
            for (int i = 0; i < m_Runs.Count; i++) {
                m_Runs[i].SaveRun(false);
            }

            return true;
        }
        /// <summary>
        /// 保存项目的路径信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveProjectInfo()
        {
            if (this.m_ProjectPath == null || this.m_ProjectPath == string.Empty) {
                return;
            }
            // PROJECT serves both as the required ending of the file name and as the root element
            // name, compared case-insensitively under the current culture.
            if (!this.m_ProjectPath.EndsWith(PROJECT, System.StringComparison.CurrentCultureIgnoreCase))
                return;
            try {
                     XmlDocument xmlDocument = new XmlDocument();
                     XmlElement xmlElementProject = xmlDocument.CreateElement(PROJECT);
                     XmlElement xmlElementRun;
                     XmlElement xmlElementRunPath;
                     xmlElementProject.SetAttribute(PROJECTNAME, m_ProjectName);
                     string strRunPath;
                     xmlDocument.AppendChild(xmlElementProject);
                     int i;
                     for (i = 0; i < this.m_Runs.Count; i++) {
                         // Run paths are stored relative to m_PrjDirectory, so the index does not
                         // hold absolute run locations.
                         strRunPath = m_MainController.MakeRelativePath(m_PrjDirectory, m_Runs[i].GetRunPath());
                         // Each run gets one "Run" element holding a single RUNPATH child, in
                         // m_Runs order.
                         xmlElementRun = xmlDocument.CreateElement("Run");
                         xmlElementProject.AppendChild(xmlElementRun);
                         xmlElementRunPath = xmlDocument.CreateElement(RUNPATH);
                         xmlElementRunPath.InnerText = strRunPath;
                         xmlElementRun.AppendChild(xmlElementRunPath);
                     }
                     // Save overwrites any existing file at m_ProjectPath.
                     xmlDocument.Save(this.m_ProjectPath);
            } catch (Exception e) {
                // Write errors are logged, not rethrown, so callers such as SaveProject cannot see
                // that the save failed.
                ObdeVio.Utility.WriteLog(e.Message + (e.StackTrace), ObdeVio.Utility.LogLevel.Error);
            }
        }
        /// <summary>
        /// 创建新的Run
        /// bContinueSample：是否继续采样
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateNewRun(out bool bContinueSample)
        {
            string strRunPath;
            // The out flag is set first so that it is assigned on the early IsRebackData return.
            bContinueSample = false;
            if (IsRebackData) {
                DHMsgBox.Show((int)(ObdeVio.AlogrithmMessage.CANT_CREATE_PRJ_NOW), System.Windows.Forms.MessageBoxIcon.Hand, "");
                return false;
            }
            strRunPath = CreateNewRunPath(true, out bContinueSample);
            if (string.IsNullOrEmpty(strRunPath)) {
                return false;
            }
            // When sampling continues, no run is created, and the current run stays in use.
            if (bContinueSample) {
                return true;
            }
            if (NewRun(strRunPath, true)) {
                // A waveform is added using the MathChildNum of the run that NewRun has just made
                // active.
                m_MainController.AddWfm(GetActiveRun().MathChildNum);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 为创建一个新的Run确定路径，返回该路径
        /// 返回值：为空时创建Run不能继续，否则可以建Run
        /// strRunPath：为默认的运行路径，但在Run不能覆盖时创建了一个新路径
        /// 这个段函数唯一目的是为立即更新Run路径，保证其下次点击创建Run时不会更新Run路径，主要用于Batch
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string CreateNewRunPath(bool bUseAutoRunPath, out bool bContinueSample)
        {
            // The disk check also runs when bContinueSample is true, so an empty result makes
            // CreateNewRun return false even then.
            string strRunPath = GetNewRunPath(bUseAutoRunPath, out bContinueSample);
            return CheckNewRunPath(strRunPath);
        }
        
        /// <summary>
        /// 检查新的Run路径是否合法，strRunPath:Run新的路径
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private String CheckNewRunPath(string strRunPath)
        {
            if (string.IsNullOrEmpty(strRunPath)) {
                return strRunPath;
            }
            string strHardDriveName;
            long lDriveSize = 0;
            // The first character is taken as the drive letter, so "E:\Runs\R1" is checked as
            // "E:\".
            strHardDriveName = Convert.ToString(strRunPath[0]) + ":\\";
            // If the free-space query fails, an empty path is returned with no message box.
            if (!DHDriveInfo.GetDriverLeftSize(strHardDriveName, out lDriveSize)) {
                return string.Empty;
            }
            // Free space must be strictly greater than OneG; exactly OneG is refused with a
            // disk-space warning.
            if (lDriveSize > OneG) {
                return strRunPath;
            }
            DHMsgBox.Show(strHardDriveName + ObdeVio.AlogrithmMessage.DISK_SPACE_LACKED.ToString(), System.Windows.Forms.MessageBoxIcon.Exclamation, ObdeVio.AlogrithmMessage.NEW_RUN_PROTECT.ToString());
            return string.Empty;
        }
        
        /// <summary>
        /// 设置是否自动更新运行路径
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetRunAutoName(bool auto)
        {
            ProjectRunParam projectRunParam = m_MainController.GetProjectRunParam();
            // CheckKeepSample reads IsAutoCreateRun, and true there stops sampling from being
            // kept.
            projectRunParam.IsAutoCreateRun = auto;
        }
        
        /// <summary>
        /// 检查是否保持采样，是则重新关联当前Run的分析
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckKeepSample()
        {
            ProjectRunParam projectRunParam;
            Run run;
            String strRunPath;
            // Keeping the sample needs, in this order: sampling in progress, IsAutoCreateRun
            // false, an active run, and IsAllowKeepSample true.
            if (!m_MainController.IsSampling()) {
                return false;
            }
            projectRunParam = m_MainController.GetProjectRunParam();
            if (projectRunParam.IsAutoCreateRun) {
                return false;
            }
            run = GetActiveRun();
            if (run == null) {
                return false;
            }
            if (!IsAllowKeepSample()) {
                return false;
            }
            strRunPath = projectRunParam.RunName;
            // A configured RunName must be empty or exactly match the active run's name, compared
            // case-sensitively.
            if (!string.IsNullOrEmpty(strRunPath) && strRunPath != run.RunName) {
                return false;
            }
            // Old associations are cleared before the active run's analysis manager is linked, and
            // the result of LinkAssicate becomes the return value.
            m_OnLineAnalysisManage.ClearAssicate();
            return m_OnLineAnalysisManage.LinkAssicate(run.GetAnalysisManage());
        }
    }
}
