/*
 * Creates runs in the project and merges them: it can cut a time range out of the active run into
 * a new run, merge runs into a base run's file or into a fresh run, start a new online run, and
 * write a high-sample-rate run file. Most of these paths go through the protected NewRun. NewRun
 * checks state, prepares the directory, drops any loaded run at the same path, builds the Run from
 * the given analysis and channel-group managers, evicts the oldest run at the load limit, appends
 * to m_Runs, saves, and raises EventNewRun. Callers then fill the new run with data, check its
 * data count, recompute it with ReComuputRunData and save it again. Shared state is the m_Runs
 * list plus m_MainController for tips and hardware.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Channel;
using Common;
using ObdeVio;
using Algorithm;
using System.IO;

namespace Project
{
    public partial class DHProject:ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        /// <summary>
        /// Copies the range dbStart..dbEnd of the active run into a new run file and returns false
        /// on any rejection or exception.
        /// </summary>
        public bool IntercepteRun(string strRunPath, int nInstantIndex, double dbStart, double dbEnd, bool bInner)
        {
            // The active run is the data source, so nothing can be cut without one.
            Run run = GetActiveRun();
            if (run == null)
            {
                return false;
            }
            try
            {
                bool bNewFile = false;
                // An empty path means a fresh path is generated, and a given one is passed through
                // CheckNewRunPath; an empty result from either aborts the cut.
                if (string.IsNullOrEmpty(strRunPath))
                {
                    //add new run;
                    strRunPath = CreateNewRunPath(false, out bNewFile);
                }
                else
                {
                    strRunPath = CheckNewRunPath(strRunPath);
                }
                if (string.IsNullOrEmpty(strRunPath))
                {
                    return false;
                }
                // Rejects a target already used by a loaded run and names that run, because NewRun
                // would otherwise delete the loaded run through CheckAndRemoveExistNewRun.
                for (int i = 0; i < m_Runs.Count; i++)
                {
                    Run run1 = m_Runs[i];
                    //if same file name;
                    if (DHProject.IsSameFilePath(strRunPath, run1.GetRunPath()))
                    {
                        string strExistRunName = run1.GetRunInfo().Name;
                        string str1 = string.Format(MultiLanguage.GetText(31241), strExistRunName);
                        DHMsgBox.Show(str1, MessageBoxIcon.Exclamation, "");
                        return false;
                    }
                }

                // The new run inherits the source's analysis and channel-group managers, is not
                // made active, is saved without backup, and still gets the sample-rate check.
                Run runNewRun = NewRun(strRunPath, run.GetAnalysisManage(), run.GetChannelGroupManage(), false, false, true);
                if (runNewRun == null)
                {
                    return false;
                }

                // Only the time analysis survives in the new run before data is copied into it.
                runNewRun.GetAnalysisManage().ClearAnalysisBesideTimeAnalysis();
                // The sample frequency is adjusted for the cut range before the copy, and ShowTip
                // is handed to the copy as its progress callback.
                runNewRun.InterceptChangeSampleFreq(dbStart, dbEnd);
                run.CopyDataToRun(runNewRun, nInstantIndex, dbStart, dbEnd, bInner, ShowTip);
                runNewRun.CheckTotalDataCount();

                // The tip is hidden before recomputation because the copy may have left a progress
                // tip showing.
                m_MainController.HideTip();
                ReComuputRunData(0, runNewRun, true, false);
                runNewRun.SaveRun(false);

                // ClearAssicate on the source runs both on success and in the catch block, so the
                // source is released on either path.
                run.GetAnalysisManage().ClearAssicate();
                return true;
            }
            catch (System.Exception exception)
            {
                // On an exception the run that NewRun already created stays in m_Runs, and only
                // the log, tip and source association are handled.
                Utility.WriteLog(exception.Message + exception.StackTrace, Utility.LogLevel.Error);
                m_MainController.HideTip();
                run.GetAnalysisManage().ClearAssicate();
                return false;
            }
        }
        /// <summary>
        /// Merges the listed runs into the file of the base run, then reloads that file as a run.
        /// </summary>
        public bool CombineRun(string baseRunSerial,List<string> lstRunSerial)
        {
            if (lstRunSerial.Count == 0)
            {;
                return false;
            }
            Run baseRun = GetRun(baseRunSerial);
            if (baseRun==null)
            {
                return false;
            }
            List<Run> lstRun=new List<Run>();
            List<String> lstRunPath=new List<string>();
            // Serials with no loaded run are skipped, and if none remain the merge is refused.
            foreach (string runID in lstRunSerial)
            {
                Run minRun=GetRun(runID);
                if (minRun!=null)
                {
                    lstRun.Add(minRun);
                    lstRunPath.Add(minRun.RunPath);
                }
            }
            if (lstRunPath.Count == 0)
            {
                return false;
            }
            // The base run joins only the validation list; its path is not added to the list
            // passed to CombineRun.
            lstRun.Add(baseRun);
            // Every run, the base run included, must be continuously sampled and free of invalid
            // data ranges, or an error box is shown.
            foreach (Run run in lstRun)
            {
                if (run.GetChannelGroupManage().IsContinueSample()==false)
                {
                    DHMsgBox.Show(1519,MessageBoxIcon.Error);
                    return false;
                }
            }
            foreach (Run run in lstRun)
            {
                if (run.GetSampleDataCollect().IsExistInvalidDataRange())
                {
                    DHMsgBox.Show(1801, MessageBoxIcon.Error);
                    return false;
                }
            }
            // The base run is unloaded before merging. Only when CombineRun succeeds are the
            // merged runs removed and the base file loaded again through AddRun.
            RemoveRun(baseRunSerial);
            bool bCombine=baseRun.CombineRun(lstRunPath);
            if (bCombine)
            {
                foreach (string runID in lstRunSerial)
                {
                    RemoveRun(runID);
                }
                AddRun(baseRun.RunPath,true);
            }

            return bCombine;
        }
        /// <summary>
        /// Merges two or more loaded runs, in start-time order, into a newly created run file.
        /// </summary>
        public bool CombineRunData(List<string> lstRunSerial)
        {
            StringBuilder strErrorTips=null;
            List<Run> lstRun = new List<Run>();
            foreach (string runID in lstRunSerial)
            {
                Run minRun = GetRun(runID);
                if (minRun != null)
                {
                    lstRun.Add(minRun);
                }
            }

            // Fewer than two found runs leave nothing to merge.
            if (lstRun.Count <= 1)
            {
                return false;
            }

            foreach (Run run in lstRun)
            {
                if (run.GetChannelGroupManage().IsContinueSample() == false)
                {
                    DHMsgBox.Show(1519, MessageBoxIcon.Error);
                    return false;
                }
            }
            foreach (Run run in lstRun)
            {
                if (run.GetSampleDataCollect().IsExistInvalidDataRange())
                {
                    DHMsgBox.Show(1801, MessageBoxIcon.Error);
                    return false;
                }
            }

            // The first found run, taken before sorting, is the reference for parameters and
            // supplies the new run's managers. Every other run must get 1 from
            // IsKeepContinueSameParam; the error tips it outputs are not used.
            Run baseRun = lstRun[0];

            for (int nrun = 1; nrun < lstRun.Count;nrun++ )
            {
                Run run = lstRun[nrun];
                if (run.GetChannelGroupManage().IsKeepContinueSameParam(baseRun.GetChannelGroupManage(),false, out strErrorTips )!=1)
                {
                    string strMessage = string.Format(MultiLanguage.GetText(1802), baseRun.RunName, run.RunName);
                    DHMsgBox.Show(strMessage, MessageBoxIcon.Error);
                    return false;
                }
            }
            // Sorting puts the data in chronological order, so the offsets computed below follow
            // start times rather than the order of the serials.
            lstRun.Sort(SortByStartSampleTime);
            
            bool bNewFile = false;
            string strNewRunPath = CreateNewRunPath(false, out bNewFile);
            if (string.IsNullOrEmpty(strNewRunPath))
            {
                return false;
            }
            // Same guard as in IntercepteRun: a generated path that is already loaded is rejected
            // rather than deleted by NewRun.
            for (int i = 0; i < m_Runs.Count; i++)
            {
                Run run = m_Runs[i];
                //if same file name;
                if (DHProject.IsSameFilePath(strNewRunPath, run.GetRunPath()))
                {
                    string strExistRunName = run.GetRunInfo().Name;
                    string str1 = string.Format(MultiLanguage.GetText(31241), strExistRunName);
                    DHMsgBox.Show(str1, MessageBoxIcon.Exclamation, "");
                    return false;
                }
            }
            Run newRun = NewRun(strNewRunPath, baseRun.GetAnalysisManage(), baseRun.GetChannelGroupManage(), false, false,true);
            if (newRun == null)
            {
                return false;
            }

            newRun.GetAnalysisManage().ClearAnalysisBesideTimeAnalysis();

            // Sums each run's data count at its own sample frequency; for example, runs of 1000
            // and 500 give 1500.
            long totalSegmentCount = 0;
            foreach (Run run in lstRun)
            {
                totalSegmentCount += run.m_SampleDataCollect.GetTotalDataCount(run.GetChannelGroupManage().GetSampleFreq());
            }

            baseRun.CombineRunData(newRun, totalSegmentCount);

            AnalysisTime newRunTimeAnalysis = newRun.GetTimeAnalysis();
            long startCount = 0;
            // Each run's time data is written at the running offset; in the 1000/500 example the
            // first run starts at 0 and the second at 1000.
            for (int nrun = 0; nrun < lstRun.Count; nrun++)
            {
                Run run = lstRun[nrun];
                run.GetChannelGroupManage().GetSampleFreq();
                AnalysisTime timeAnalysis = run.GetTimeAnalysis();
                timeAnalysis.CombineData(newRunTimeAnalysis, startCount);
                startCount += run.m_SampleDataCollect.GetTotalDataCount(run.GetChannelGroupManage().GetSampleFreq());
            }

            // The result is checked, recomputed and saved in the same order as in IntercepteRun.
            newRun.CheckTotalDataCount();

            m_MainController.HideTip();
            ReComuputRunData(0, newRun, true, false);
            newRun.SaveRun(false);

            baseRun.GetAnalysisManage().ClearAssicate();
            return true;
        }

        /// <summary>
        /// Orders runs ascending by the start sample time at index 0. Equal times return 0, and
        /// List.Sort is not stable, so runs that start at the same time may come out in any order.
        /// </summary>
        private int SortByStartSampleTime(Run run1, Run run2)
        {
            if (run1.GetStartSampleTime(0) > run2.GetStartSampleTime(0))
            {
                return 1;
            }
            else if (run1.GetStartSampleTime(0) == run2.GetStartSampleTime(0))
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// Progress callback that forwards the tip text to the main controller with the false flag.
        /// </summary>
        void ShowTip(string strTip)
        {
            m_MainController.ShowTip(strTip, false);
        }

        /// <summary>
        /// Creates a run from the online channel and analysis setup and makes it the active run.
        /// </summary>
        public bool NewRun(string strRunPath,bool bBackup=true)
        {
            // A path that fails Check5925NFilePath gets a warning and no run.
            if (Check5925NFilePath(strRunPath) == false)
            {
                DHMsgBox.Show(1027, MessageBoxIcon.Warning);
                return false;
            }

            Channel.GroupChannelManage groupmanage = m_MainController.GetOnLineGroupChannelManage();
            // The data-reback status is refreshed before NewRun, which refuses to create a run
            // while IsRebackData is set.
            groupmanage.CheckAllNeedRebackDataStatus();

            Run run = NewRun(strRunPath, m_OnLineAnalysisManage,groupmanage, true, bBackup);
            if (run == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Writes a high-sample-rate run file for the online setup without keeping it loaded.
        /// </summary>
        public bool CreateHighSampleRun(string strRunPath, long sampleTime)
        {
            string strRunPathDir;
            string strRunFileName;
            string strExt;
            if (SystemGlobalOption.ParseString(strRunPath, out strRunPathDir, out strRunFileName, out strExt) == false)
            {
                return false;
            }
            if (CreateAllDir(strRunPathDir) == false)
            {
                return false;
            }
            // Any loaded run at this path is deleted first, so the file is rebuilt from the online
            // parameters.
            CheckAndRemoveExistNewRun(strRunPath);
            CreateAllDir(strRunPathDir);

            Run run = null;
            run = new Run();
            if (run.SetRunPath(strRunPath) == false)
            {
                return false;
            }
            InitRunAfterCreateRun(run);
            PassParam passParam = new PassParam();
            passParam.query = m_Query;
            passParam.m_MTSQuery = m_MainController.GetMTSQuery();
            bool bCreateSuccess = run.CopyInstrParamAndAnalysisParam(m_OnLineAnalysisManage, m_MainController.GetOnLineGroupChannelManage(), passParam);
            // The start sample for index 0 is set to sampleTime before the time-group file paths
            // and offsets are read.
            run.m_SampleDataCollect.SetStartSample(0, sampleTime, true);

            List<Channel.Channel_Key_Value> vecSeedRange = run.GetTimeAnalysis().GetAllTimeGroupFilePathAndOffset(0);

            // The hardware controller receives those paths and offsets before the result of the
            // parameter copy is checked.
            m_MainController.GetHardWareCtrl().SetHLHighSampleFilePath(vecSeedRange); 

            if (bCreateSuccess == false)
            {
                DeleteRun(run.m_RunSerialNumber);
                return false;
            }

            // The file is saved with backup, and the Run object is then dropped by serial, so
            // nothing stays in the project list.
            run.SaveRun(true);
            DeleteRun(run.m_RunSerialNumber);
            return true;
        }

        /// <summary>
        /// Shared factory that validates, builds, registers and saves a run, returning null on any
        /// refusal.
        /// </summary>
        protected Run NewRun(string strRunPath, IAnalysisManage analysisManage, GroupChannelManage groupmanage,bool bNeedActive, bool bBackup=false, bool bNeedCheckParam = true)
        {
            string strRunPath1;
            string strRunFileName;
            string ext;
            if (IsRebackData)
            {
                DHMsgBox.Show(1126, MessageBoxIcon.Error);
                return null;
            }
            // The hardware sample-rate change check runs only when bNeedCheckParam is true.
            if (bNeedCheckParam && groupmanage.CheckChangeHardSamplerate(true))
            {
                DHMsgBox.Show(1769, MessageBoxIcon.Error);
                return null;
            }
            if (SystemGlobalOption.ParseString(strRunPath, out strRunPath1, out strRunFileName, out ext) == false)
            {
                DHMsgBox.Show(1119, MessageBoxIcon.Error);
                return null;
            }
            if (CreateAllDir(strRunPath1) == false)
            {
                return null;
            }
            CheckAndRemoveExistNewRun(strRunPath);

            // With remote storage the directory is prepared through the remote store and a false
            // result aborts; otherwise it is created locally.
            if (m_MainController.IsRemoteStorage())
            {
                if (m_MainController.GetRemoteStorage().PrepareRunDir(strRunPath1) == false)
                {
                    return null;
                }
            }
            else
            {
                CreateAllDir(strRunPath1);
            }

            Run newRun = new Run();
            if (newRun.SetRunPath(strRunPath)==false)
            {
                return null;
            }
            InitRunAfterCreateRun(newRun);

            PassParam param = new PassParam();
            param.query = m_Query;
            param.m_MTSQuery = m_MainController.GetMTSQuery();
            bool bInitSuccess = newRun.CopyInstrParamAndAnalysisParam(analysisManage, groupmanage, param);
            // A failed parameter copy deletes the half-built run by serial before returning null.
            if (!bInitSuccess)
            {
                DeleteRun(newRun.m_RunSerialNumber);
                return null;
            }

            // At the load limit the oldest run (index 0) is evicted; with a limit of 3 and three
            // runs loaded, the first is removed and the count stays 3 after the add. If the
            // hardware ini sets CreateDirFileName, a directory named after the evicted run's path
            // plus that value is created first, and a failure there is only logged.
            if (m_Runs.Count != 0 && m_Runs.Count >= m_CanLoadRunCount)
            {
                string strMode = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath).ReadString("SystemParameter", "CreateDirFileName", "");
                if (string.IsNullOrEmpty(strMode) == false)
                {
                    try
                    {
                        Directory.CreateDirectory(m_Runs[0].GetRunPath() + strMode);
                    }
                    catch (System.Exception e)
                    {
                        Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
                    }
                }
                this.RemoveRun(m_Runs[0].m_RunSerialNumber);
            }
            m_Runs.Add(newRun);

            // The last element is the run just added, so this activates newRun.
            if (bNeedActive)
            {
                ActiveRun(m_Runs[m_Runs.Count - 1].m_RunSerialNumber);
            }
            // Project info is saved before the run file, and subscribers are notified last with
            // the new serial.
            SaveProjectInfo();
            newRun.SaveRun(bBackup);
        
            if (this.EventNewRun != null)
            {
                this.EventNewRun(this, new EventPrj(newRun.m_RunSerialNumber, false));
            }

            return newRun;
        }
        /// <summary>
        /// Compares paths ignoring case; only the first match is deleted, and true reports that one
        /// was found.
        /// </summary>
        protected bool CheckAndRemoveExistNewRun(string strNewRunPath)
        {
            for (int j = 0; j < m_Runs.Count; j++)
            {
                string strRunPath = m_Runs[j].GetRunPath();
                if (string.Compare(strRunPath, strNewRunPath, true) == 0)
                {
                    this.DeleteRun(m_Runs[j].m_RunSerialNumber);
                    return true;
                }
            }

            return false;
        }
        //Is id Exist;
        protected bool CheckExistRunSerial(string strRunSerialNumber)
        {
            // Serials are compared with ==, an ordinal comparison that respects case.
            for (int i = 0; i < m_Runs.Count; i++)
            {
                if (m_Runs[i].m_RunSerialNumber == strRunSerialNumber)
                {
                    return true;;
                }                
            }
            return false;
        }
        protected bool IsExistRun(string strRunPath)
        {
            // Paths are compared ignoring case with string.Compare.
            for (int i = 0; i < m_Runs.Count; i++)
            {
                if (string.Compare(m_Runs[i].GetRunPath(), strRunPath, true)==0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
