/*
 * Edits the recorded data of a project's runs: it picks the file path for a new run, resamples the
 * active run to a lower rate, and deletes or cuts time ranges. The edits either go into a new run
 * or are made in place on an existing run. The copying edits share one sequence. They check the
 * channel group allows the edit, get a path from CreateNewRunPath, and reject a path already used
 * by a run in m_Runs. They then build a new run from the active run's analysis and channel-group
 * settings and move the data with ShowTip as the progress callback. After that they hide the tip,
 * recompute, save, and call ClearAssicate on the source run's analysis manager. Any exception is
 * logged, the tip is hidden, associations are cleared and false is returned.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using AnalysisInterface;
using Channel;
using ObdeVio;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Common;
using System.Xml.Serialization;

namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig,IFindSignal
    {
        /// <summary>
        /// 获取新的路径
        /// </summary>
        /// <param name="bUseAutoRunPath">是否使用自动运行路径</param>
        /// <param name="bContinueSample">是否连续采样</param>
        /// <returns>自动运行路径</returns>
        private string GetNewRunPath(bool bUseAutoRunPath, out bool bContinueSample)
        {
            // Set first so that every return path leaves the out value assigned; only the
            // keep-sample branch sets it to true.
            bContinueSample = false;
            string strFolderPath = GetProjectDir();

            string strCurRunPath = "";
            if (!bUseAutoRunPath)
            {
                // Without the auto path, the current run file is used with only its extension
                // normalized, and ChangeDefaultRunName is not called on this branch.
                strCurRunPath = GetCurRunFile(strFolderPath);
                return CheckRunPath(strCurRunPath);
            }
            ProjectRunParam param = m_MainController.GetProjectRunParam();
            // When keep-sample applies, the active run's path is reused, and its channel groups
            // are copied into the online group manager so the online groups match the run being
            // continued.
            if (CheckKeepSample())
            {
                bContinueSample = true;
                Run run = GetActiveRun();
                m_MainController.GetOnLineGroupChannelManage().CopyFrom(run.GetChannelGroupManage());
                return CheckRunPath(run.RunPath);
            }
            // The same call is repeated inside the retry loop below to get further candidate
            // names.
            string strRunName = param.GetNewRunNameAndChangeIndex(true);
            // The generated name is used only if it is non-empty and either auto-create is on or
            // the user changed the test name; otherwise the user-selected path is used.
            if (!string.IsNullOrEmpty(strRunName) && (param.IsAutoCreateRun || param.IsUserChangeTestName))
            {
                strCurRunPath = Path.Combine(strFolderPath, strRunName);
                if (File.Exists(strCurRunPath))
                {
                    // On a name collision in manual mode the user chooses the file; in auto-create
                    // mode new names are tried instead.
                    if (!param.IsAutoCreateRun)
                    {
                        strCurRunPath = GetUseSelectRunFilePath(strFolderPath);
                    }
                    else
                    {
                        int nIndex = 0;
                        bool bRepeat = true;
                        // At most 10001 attempts (nIndex 0 to 10000), each after a 10 ms sleep, so
                        // the worst case waits about 100 seconds before giving up.
                        while (nIndex <= 10000)
                        {
                            Thread.Sleep(10);
                            strRunName = param.GetNewRunNameAndChangeIndex(true);
                            strCurRunPath = Path.Combine(strFolderPath, strRunName);
                            if (!File.Exists(strCurRunPath))
                            {
                                bRepeat = false;
                                break;
                            }
                            nIndex++;
                        }
                        // bRepeat is still true only if every candidate file already existed; the
                        // current run file is then used as the fallback.
                        if (bRepeat)
                        {
                            strCurRunPath = GetCurRunFile(strFolderPath);
                        }
                    }
                }
            }
            else
            {
                strCurRunPath = GetUseSelectRunFilePath(strFolderPath);
                //当前文件是否符合使用要求
                if (!param.IsAutoCreateRun && !CheckRunIsOk(param))
                {
                    if (IsAllowKeepSample())
                    {
                        string strFilePath, strTestName, strSerialNum;
                        SystemGlobalOption.ParseString(strCurRunPath, out strFilePath, out strTestName, out strSerialNum);
                        param.RunName = strTestName;
                    }
                }
            }
            // Stores the test name of the chosen path as the default run name (this has no effect
            // in auto-create mode), then makes sure the path ends in dhprj.
            ChangeDefaultRunName(strCurRunPath);
            return CheckRunPath(strCurRunPath);
        }

        /// <summary>
        /// 修改默认运行名称
        /// </summary>
        /// <param name="runPath"></param>
        protected void ChangeDefaultRunName(string runPath)
        {
            ProjectRunParam param = m_MainController.GetProjectRunParam();
            // In auto-create mode RunName is left alone, and an empty path also leaves it
            // unchanged.
            if (param.IsAutoCreateRun)
            {
                return;
            }
            if (string.IsNullOrEmpty(runPath))
            {
                return;
            }
            string filePath, testName, testNumber;
            // ParseString splits the path into file path, test name and serial number; only the
            // test name is kept.
            SystemGlobalOption.ParseString(runPath, out filePath, out testName, out testNumber);
            param.RunName = testName;
        }

        /// <summary>
        /// 检查运行路径
        /// </summary>
        /// <param name="runpath"></param>
        /// <returns></returns>
        protected string CheckRunPath(string runpath)
        {
            // Paths of five characters or fewer are returned unchanged. Example: "D:\a\Test1" ends
            // in "Test1", so ".dhprj" is appended; "run.DHPRJ" is kept because the compare ignores
            // case. A path ending in "xdhprj" is also kept, because the dot is not part of the
            // check.
            if (!string.IsNullOrEmpty(runpath) && runpath.Length > 5)
            {
                string runstr = runpath.Substring(runpath.Length - 5);
                if (string.Compare(runstr, "dhprj", true) != 0)
                {
                    runpath = runpath + ".dhprj";
                }
            }
            return runpath;
        }

        /// <summary>
        /// Builds a new run holding the active run's data at a lower sample rate; the instant
        /// index, time range and all-instant flag are passed through unchanged to the run's
        /// resample methods.
        /// </summary>
        public bool ResampleRun(float fltNewSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant)
        {
            Run activeRun = GetActiveRun();
            if (activeRun == null)
            {
                return false;
            }
            try
            {
                if (!activeRun.GetChannelGroupManage().IsAllowResample())
                {
                    DHMsgBox.Show(1186, MessageBoxIcon.Hand, "");
                    return false;
                }
                if (!activeRun.GetChannelGroupManage().IsExistChannel())
                {
                    DHMsgBox.Show(1192, MessageBoxIcon.Hand, "");
                    return false;
                }
                float oldSampleFreq = activeRun.GetChannelGroupManage().GetSampleFreq();
                // Rates within 0.00001 of each other count as equal and are rejected; for example,
                // 1000 and 1000.000001 are treated as the same rate.
                if (Math.Abs(oldSampleFreq - fltNewSampleFreq) < 0.00001)
                {
                    DHMsgBox.Show(1193, MessageBoxIcon.Hand, "");
                    return false;
                }
                // A higher rate is rejected, so only downsampling passes; for example, going from
                // 1000 to 500 is accepted.
                if (fltNewSampleFreq - oldSampleFreq > 0.00001)
                {
                    DHMsgBox.Show(1194, MessageBoxIcon.Hand, "");
                    return false;
                }
                bool bIsContinue = false;
                // An empty path aborts without any message.
                string strCurRunPath = CreateNewRunPath(false, out bIsContinue);
                if (string.IsNullOrEmpty(strCurRunPath))
                {
                    return false;
                }
                // A path matching any run already in m_Runs is refused, and the message names that
                // run.
                for (int i = 0; i < this.m_Runs.Count; i++)
                {
                    Run index = this.m_Runs[i];
                    if (IsSameFilePath(strCurRunPath, index.GetRunPath()))
                    {
                        DHMsgBox.Show(string.Format(MultiLanguage.GetText(31241), index.GetRunInfo().Name), MessageBoxIcon.Exclamation, "");
                        return false;
                    }
                }
                Run run = NewRun(strCurRunPath, activeRun.GetAnalysisManage(), activeRun.GetChannelGroupManage(), false, false, true);
                if (run == null)
                {
                    return false;
                }
                // All analyses except time analysis are removed from the new run before data is
                // written into it.
                run.GetAnalysisManage().ClearAnalysisBesideTimeAnalysis();
                // The new run first takes its sample rate from the active run, and only then does
                // the active run copy its data into it with ShowTip reporting progress.
                run.ResampleChangeSampleFreq(activeRun, fltNewSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant);
                activeRun.ResampleCopyData(run, fltNewSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, ShowTip);
                m_MainController.HideTip();
                // The new run is recomputed before it is saved, so the saved file reflects the new
                // data.
                ReComuputRunData(0, run, true, false);
                run.SaveRun(false);
                // The source run's associations are cleared on success and also in the catch
                // block.
                activeRun.GetAnalysisManage().ClearAssicate();
                return true;
            }
            catch (Exception ex)
            {
                // No message is shown for an exception; it is only logged with its stack trace,
                // and false is returned.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                m_MainController.HideTip();
                activeRun.GetAnalysisManage().ClearAssicate();
            }
            return false;
        }

        /// <summary>
        /// 删除当前数据段
        /// </summary>
        /// <param name="dbStart">起始位置</param>
        /// <param name="dbEnd">终点位置</param>
        /// <returns></returns>
        public bool DeleteRunData(double dbStart, double dbEnd)
        {
            Run activeRun = GetActiveRun();
            if (activeRun == null)
            {
                return false;
            }

            try
            {
                // Range editing needs continuous sampling; otherwise message 1519 is shown and
                // control falls through to return false.
                if (!activeRun.GetChannelGroupManage().IsContinueSample())
                {
                    DHMsgBox.Show(1519, MessageBoxIcon.Hand, "");
                }
                else
                {
                    bool bIsContinue = false;
                    string runPath = CreateNewRunPath(false, out bIsContinue);
                    if (string.IsNullOrEmpty(runPath))
                    {
                        return false;
                    }
                    Run run = null;
                    // The run variable is reused for the duplicate check and is then overwritten
                    // by NewRun.
                    for (int i = 0; i < m_Runs.Count; i++)
                    {
                        run = m_Runs[i];
                        if (IsSameFilePath(runPath, run.GetRunPath()))
                        {
                            DHMsgBox.Show(string.Format(MultiLanguage.GetText(31241), run.GetRunInfo().Name), MessageBoxIcon.Exclamation, "");
                            return false;
                        }
                    }
                    run = NewRun(runPath, activeRun.GetAnalysisManage(), activeRun.GetChannelGroupManage(), false, false, true);
                    if (run == null)
                    {
                        return false;
                    }
                    run.GetAnalysisManage().ClearAnalysisBesideTimeAnalysis();
                    // The active run writes into the new run using the range dbStart to dbEnd; the
                    // new run's total data count is checked afterwards.
                    activeRun.DeleteDataRun(run, dbStart, dbEnd, ShowTip);
                    run.CheckTotalDataCount();
                    m_MainController.HideTip();
                    ReComuputRunData(0, run, true, false);
                    run.SaveRun(false);
                    activeRun.GetAnalysisManage().ClearAssicate();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                activeRun.GetAnalysisManage().ClearAssicate();
                m_MainController.HideTip();
            }
            return false;
        }

        /// <summary>
        /// 删除某一个Run 的数据
        /// </summary>
        /// <param name="runSerialNum">运行ID</param>
        /// <param name="dbStart">起始位置</param>
        /// <param name="dbEnd">终点位置</param>
        /// <returns></returns>
        public bool DeleteRunOwnData(string runSerialNum, double dbStart, double dbEnd)
        {
            // Works in place on the run with this serial number, so no new path or duplicate check
            // is needed; associations are cleared on that same run.
            Run run = GetRun(runSerialNum);
            if (run == null)
            {
                return false;
            }
            try
            {
                if (!run.GetChannelGroupManage().IsContinueSample())
                {
                    DHMsgBox.Show(1519, MessageBoxIcon.Hand, "");
                    return false;
                }
                // The run itself removes the range and reports progress through ShowTip, and its
                // total count is then rechecked before the recompute.
                run.DeleteRunOwnData(dbStart, dbEnd, ShowTip);
                run.CheckTotalDataCount();
                m_MainController.HideTip();
                ReComuputRunData(0, run, true, false);
                run.SaveRun(false);
                run.GetAnalysisManage().ClearAssicate();
                return true;
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                run.GetAnalysisManage().ClearAssicate();
                m_MainController.HideTip();
            }
            return false;
        }

        /// <summary>
        /// 删除当前所有数据段
        /// </summary>
        /// <param name="lstStartEnd">位置</param>
        /// <returns></returns>
        public bool DeleteRunData(List<Start_End> lstStartEnd)
        {
            // A null or empty list returns false before the active run is looked up.
            if (lstStartEnd == null || lstStartEnd.Count == 0)
            {
                return false;
            }
            // Sorts the caller's list in place with Start_End.Sort, so the caller sees it
            // reordered after the call.
            lstStartEnd.Sort(Start_End.Sort);
            Run activeRun = GetActiveRun();
            if (activeRun == null)
            {
                return false;
            }
            try
            {
                if (!activeRun.GetChannelGroupManage().IsContinueSample())
                {
                    DHMsgBox.Show(1519, MessageBoxIcon.Hand, "");
                    return false;
                }
                else
                {
                    bool bIsContinue = false;
                    string runPath = CreateNewRunPath(false, out bIsContinue);
                    if (string.IsNullOrEmpty(runPath))
                    {
                        return false;
                    }
                    Run run = null;
                    for (int i = 0; i < m_Runs.Count; i++)
                    {
                        run = m_Runs[i];
                        if (IsSameFilePath(runPath, run.GetRunPath()))
                        {
                            DHMsgBox.Show(string.Format(MultiLanguage.GetText(31241), run.GetRunInfo().Name), MessageBoxIcon.Exclamation, "");
                            return false;
                        }
                    }
                    run = NewRun(runPath, activeRun.GetAnalysisManage(), activeRun.GetChannelGroupManage(), false, false, true);
                    if (run == null)
                    {
                        return false;
                    }

                    run.GetAnalysisManage().ClearAnalysisBesideTimeAnalysis();
                    // The whole sorted list of ranges goes to the active run in one call, so the
                    // new run is built in a single pass.
                    activeRun.DeleteDataRun(run, lstStartEnd, ShowTip);
                    run.CheckTotalDataCount();
                    m_MainController.HideTip();
                    ReComuputRunData(0, run, true, false);
                    run.SaveRun(false);
                    activeRun.GetAnalysisManage().ClearAssicate();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                activeRun.GetAnalysisManage().ClearAssicate();
                m_MainController.HideTip();
            }
            return false;
        }

        /// <summary>
        /// 根据切割点切出run数据
        /// </summary>
        /// <param name="runSerialNum">run唯一标识</param>
        /// <param name="lstPos">位置</param>
        /// <returns>是否切除成功</returns>
        public bool IntercepteRunOwnData(string runSerialNum, List<DATAPOS> lstPos)
        {
            // Cuts the run in place at the given positions; the list is passed straight to the run
            // without a null or empty check here.
            Run run = GetRun(runSerialNum);
            if (run == null)
            {
                return false;
            }
            try
            {
                if (!run.GetChannelGroupManage().IsContinueSample())
                {
                    DHMsgBox.Show(1519, MessageBoxIcon.Hand, "");
                    return false;
                }
                // After the cut, the data count is rechecked and the run is recomputed and saved,
                // the same order as the other in-place edit.
                run.IntercepteRunOwnData(lstPos, ShowTip);
                run.CheckTotalDataCount();
                m_MainController.HideTip();
                ReComuputRunData(0, run, true, false);
                run.SaveRun(false);
                run.GetAnalysisManage().ClearAssicate();
                return true;
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                run.GetAnalysisManage().ClearAssicate();
                m_MainController.HideTip();
            }
            return false;
        }
    }
}
