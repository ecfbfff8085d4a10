/*
 * Builds one file creator per run of a project and coordinates them. The constructor collects the
 * runs and their creators. Callers then drive file generation, cancelling, layout loading and
 * header loading, each of which loops over the creators. Progress from the creators' percent items
 * is reported through the tip callback. GetSignal finds a signal's data for a find parameter by
 * opening the run that owns the data file, keeping one such run open in m_LastClickRun and
 * swapping it when another run path is needed. The signal manager is shared through
 * GetValrolorSignal and filled by LoadHeaderFile.
 */
using Algorithm;
using ObdeVio;
using ExportData;
using ViewControl;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using PreviewControl;
using Common;
using AnalysisInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MilaRix
{
    public class ValrolorProject
    {
        /// <summary>
        /// Generated data lives under the project directory in this folder, with one subfolder per
        /// run name.
        /// </summary>
        private const string ValrolorDataRootFolderName = "Data";
        private IProject m_Project;//dh项目工程
        private List<ValrolorFileCreater> m_lstValrolorFileCreater;//Moog文件生成器队列
        private ValrolorTreeItem m_ValrolorTreeItem;//树结构数据
        private CValrolorSignalManage m_SiganlMgr;//信号管理器
        private Action<List<string>, List<string>, List<float>, List<bool>> m_ShowTip;//tip显示回调
        /// <summary>
        /// Only one run is held open for signal lookups; GetSignal replaces it when a different run
        /// path is needed, and DisposeLastClickSignalRun closes it.
        /// </summary>
        private IRun m_LastClickRun;   //根据运行路径只打开一次，引用次数会递增
        /// <summary>
        /// Out value from OpenRunWithoutAddToProject, passed on to CloseRun and to AddSignalData.
        /// </summary>
        private bool m_IsExist;        //pm是否是已经打开Run

        public ValrolorProject(IProject iProject, Action<List<string>, List<string>, List<float>, List<bool>> showTip)
        {
            m_LastClickRun = null;
            m_IsExist = false;
            m_ValrolorTreeItem = new ValrolorTreeItem();
            m_SiganlMgr = new CValrolorSignalManage();
            m_lstValrolorFileCreater = new List<ValrolorFileCreater>();
            m_Project = iProject;
            m_ShowTip = showTip;
            string valrolorDataRootFolder = GetValrolorDataRootFolder();
            List<RunInfo> lstRunInfo = GetAllRunInfo();
            for (int i = 0; i < lstRunInfo.Count; i++)
            {
                RunInfo runInfo = lstRunInfo[i];
                // Each creator's progress item records its run name, its 1-based position and the
                // total run count.
                PercentItem percentItem = new PercentItem(runInfo.Name, i + 1, lstRunInfo.Count);
                string valrolorDataRunFolder = Path.Combine(valrolorDataRootFolder, runInfo.Name);
                ValrolorFileCreater valrolorFileCreater = new ValrolorFileCreater(runInfo, iProject, valrolorDataRunFolder, percentItem, ShowTip);
                m_lstValrolorFileCreater.Add(valrolorFileCreater);
            }
        }

        /// <summary>
        /// Runs already open in the project come first. Then .dhprj files in the project directory
        /// and in each of its immediate subdirectories are added; deeper folders are not searched.
        /// </summary>
        private List<RunInfo> GetAllRunInfo()
        {
            List<RunInfo> lstRunInfo = new List<RunInfo>();
            
            //记录已经打开的Run
            List<RunInfo> lstOpenRunInfo = m_Project.GetRunInfo();
            foreach(RunInfo runInfo in lstOpenRunInfo)
            {
                lstRunInfo.Add(runInfo);
            }
            
            //记录所有可以打开的Run
            string projectDir = m_Project.GetProjectDir();
            // A missing or empty project directory leaves just the open runs.
            if(string.IsNullOrEmpty(projectDir) || !Directory.Exists(projectDir))
            {
                return lstRunInfo;
            }
            GetRunInfo(projectDir, ref lstRunInfo);
            string[] subDir = Directory.GetDirectories(projectDir);
            if(subDir != null && subDir.Length > 0)
            {
                foreach(string tempDir in subDir)
                {
                    GetRunInfo(tempDir, ref lstRunInfo);
                }
            }
            return lstRunInfo;
        }

        /// <summary>
        /// A file is added only if no entry already has the same RunPath, compared as an exact
        /// string, so open runs and repeated finds are not listed twice. Name is the file name
        /// without extension, which also names the run's data subfolder.
        /// </summary>
        private void GetRunInfo(string dir, ref List<RunInfo> lstRunInfo)
        {
            string[] fns = Directory.GetFiles(dir, "*.dhprj");
            if (fns != null && fns.Length > 0)
            {
                foreach (string fn in fns)
                {
                    bool isExist = false;
                    foreach(RunInfo runInfo in lstRunInfo)
                    {
                        if(runInfo.RunPath == fn)
                        {
                            isExist = true;
                            break;
                        }
                    }
                    if(isExist)
                    {
                        continue;
                    }
                    RunInfo tempRunInfo = new RunInfo();
                    tempRunInfo.RunPath = fn;
                    tempRunInfo.RunDir = Path.GetDirectoryName(fn);
                    tempRunInfo.Name = Path.GetFileNameWithoutExtension(fn);
                    lstRunInfo.Add(tempRunInfo);
                }
            }
        }

        private string GetValrolorDataRootFolder()
        {
            return Path.Combine(m_Project.GetProjectDir(), ValrolorDataRootFolderName);
        }
        
        public List<PercentItem> GetPercents()
        {
            List<PercentItem> percentList = new List<PercentItem>();
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                percentList.Add(creater.GetPercentItem());
            }

            return percentList;
        }

        /// <summary>
        /// Cancelled creators are left out, and the four lists stay parallel, so index k describes
        /// the same run in each.
        /// </summary>
        private void ShowTip()
        {
            if (m_ShowTip != null)
            {
                List<string> lstRunName = new List<string>();
                List<string> lstRunPaths = new List<string>();
                List<float> lstPercents = new List<float>();
                List<bool> lstIsComplete = new List<bool>();
                foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
                {
                    PercentItem percentItem = creater.GetPercentItem();
                    if(percentItem.IsCancle)
                    {
                        continue;
                    }
                    lstRunName.Add(percentItem.m_RunName);
                    lstRunPaths.Add(creater.GetRunPath());
                    lstPercents.Add(percentItem.m_Percent);
                    lstIsComplete.Add(percentItem.IsComplete);
                }
                m_ShowTip(lstRunName, lstRunPaths, lstPercents, lstIsComplete);
            }
        }

        public void CancleSave(List<string> lstCancleRun)
        {
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                // Only runs still in progress are cancelled; complete or already cancelled ones
                // are left alone, as are paths not in lstCancleRun.
                if(!creater.GetPercentItem().IsComplete && !creater.GetPercentItem().IsCancle)
                {
                    string runPath = creater.GetRunPath();
                    if (lstCancleRun.Contains(runPath))
                    {
                        creater.SetIsCancle(true);
                        //加快取消过程
                        creater.GetPercentItem().SetIsCancle(true);
                    }
                }
            }
            // Reporting again drops the cancelled runs from the tip.
            ShowTip();
        }

        public void CreateValrolorFile()
        {
            // The signal manager and the last opened run are released before any percent is reset
            // or generation starts.
            DisposeSignalMgr();
            DisposeLastClickSignalRun();
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                creater.GetPercentItem().ResetInfo();
            }

            ShowTip();

            // Creators are started in list order, after the tip has shown every run at its reset
            // state.
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                creater.CreateValrolorFile();
            }
        }

        public ValrolorTreeItem GetValrolorTreeItem()
        {
            return m_ValrolorTreeItem;
        }

        public CValrolorSignalManage GetValrolorSignal()
        {
            return m_SiganlMgr;
        }

        private void OpenRun(string runPath)
        {
            bool isExist;
            IRun run = m_Project.OpenRunWithoutAddToProject(runPath, out isExist);

            m_LastClickRun = run;
            m_IsExist = isExist;            
        }

        public CFileSerialSignal GetSignal(CValrolorFindParam param, string signalName)
        {
            // The find parameter's file is closed first and reopened at the end whatever happens
            // in between, so the final lookup reads the file after any signal data has been added.
            m_SiganlMgr.CloseFile(param);
            foreach(ValrolorFileCreater valrolorFileCreater in m_lstValrolorFileCreater)
            {
                // Only the first creator with a matching run serial and an existing data file is
                // used; the loop breaks after it.
                if(valrolorFileCreater.GetRunSerial() != param.m_RunSerial)
                {
                    continue;
                }

                string dataFilePath = m_SiganlMgr.GetDataFilePath(param);
                if(string.IsNullOrEmpty(dataFilePath) || !File.Exists(dataFilePath))
                {
                    continue;
                }
                string runPath = valrolorFileCreater.GetRunPath(dataFilePath, param.m_ValrolorFileType);

                // A run is opened only when none is open or the open one has another path; the
                // same path reuses the open run.
                if(m_LastClickRun == null)
                {
                    OpenRun(runPath);
                }
                else
                {
                    if(m_LastClickRun.GetRunPath() != runPath)
                    {
                        DisposeLastClickSignalRun();
                        OpenRun(runPath);
                    }
                }

                // If no run could be opened, the search stops and the manager is asked for the
                // signal as it stands.
                if(m_LastClickRun == null)
                {
                    break;
                }
                
                List<Signal> lstConsiderSignal = ValrolorFileCreater.GetConsiderSignal(m_LastClickRun);
                foreach (Signal tempSignal in lstConsiderSignal)
                {
                    if (tempSignal.GetName() == signalName)
                    {
                        // An offset of -1 means the manager has no position for this signal, and
                        // nothing is added.
                        long dataOffset = m_SiganlMgr.GetDataOffset(param, signalName);
                        if (dataOffset == -1 || dataFilePath == "")
                        {
                            break;
                        }

                        valrolorFileCreater.AddSignalData(param.m_ValrolorFileType, m_IsExist, tempSignal, dataFilePath, dataOffset);
                        break;
                    }
                }
                break;
            }

            m_SiganlMgr.OpenFile(param);
            return m_SiganlMgr.GetSignal(param, signalName);
        }

        public void SaveLayOut()
        {
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                creater.SaveLayOut();
            }
        }

        public void LoadLayOut()
        {
            ProjectInfo projectInfo = m_Project.GetProjectInfo();
            m_ValrolorTreeItem.m_ValrolorName = projectInfo.strProjectName;
            m_ValrolorTreeItem.m_ValrolorDataRootPath = GetValrolorDataRootFolder();
            // The test list is rebuilt on each call; creators that return no test item are
            // skipped.
            m_ValrolorTreeItem.m_lstTestItem.Clear();
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                TestItem testItem = creater.LoadLayOut();
                if (testItem != null)
                {
                    m_ValrolorTreeItem.m_lstTestItem.Add(testItem);
                }
            }
        }

        /// <summary>
        /// Each call adds the creators' run managers to whatever m_RunManage already holds;
        /// creators returning null add nothing.
        /// </summary>
        public CValrolorSignalManage LoadHeaderFile()
        {
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                CRunFileManage runFileMgr = creater.LoadHeaderFile();
                if (runFileMgr != null)
                {
                    m_SiganlMgr.m_RunManage.Add(runFileMgr);
                }
            }
            return m_SiganlMgr;
        }

        /// <summary>
        /// The creators are disposed first, and then the signal manager and the last opened run,
        /// which mirrors the order in CreateValrolorFile.
        /// </summary>
        public void Dispose()
        {
            foreach (ValrolorFileCreater creater in m_lstValrolorFileCreater)
            {
                creater.Dispose();
            }
            // After clearing, GetPercents returns an empty list and ShowTip reports no runs.
            m_lstValrolorFileCreater.Clear();
            DisposeSignalMgr();
            DisposeLastClickSignalRun();
        }

        private void DisposeLastClickSignalRun()
        {
            HighSpeedFile.CloseRun(m_IsExist, m_LastClickRun);
            // Cleared so that the next GetSignal opens its run afresh.
            m_LastClickRun = null;
        }

        private void DisposeSignalMgr()
        {
            m_SiganlMgr.Dispose();
        }
    }
}
