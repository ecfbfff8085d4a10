/*
 * Finds runs in the project's m_Runs list by serial number, name, path or active flag, and answers
 * analysis, group and signal queries for a chosen run. Most query methods share one pattern. The
 * serial number "PrjRunSerialNumber" sends the query to the project-level multi-run analysis, and
 * any other value is matched against each run's m_RunSerialNumber. The returned items are then
 * stamped with the requested serial number, and signals also with a run name. ActiveRun clears the
 * Active flag on every run, sets it on the chosen one and raises ActiveRunChanged; GetActiveRun,
 * PrePareSample and GetActiveRunInfo later read that flag. Static helpers build run and project
 * file paths, and reback creation turns device info into channel keys before delegating.
 */
using System;
using System.Collections.Generic;
using Channel;
using ObdeVio;
using Algorithm;
using Common;
using System.Windows.Forms;
namespace Project
{
    public partial class DHProject : Algorithm.ILookupSignal, Algorithm.IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        /// <summary>
        /// 设置某个Run为激活Run
        /// 激活Run：拥有控制权的Run。
        /// </summary>
        /// <param name="strRunSerialNumber">Run的内部唯一序列号。</param>
        /// <returns></returns>
        public bool ActiveRun(string strRunSerialNumber)
        {
            // While data is played back, the active run may change only when no sampling runs;
            // otherwise the switch is always allowed.
            if (!IsRebackData || !m_MainController.IsSampling())
            {
                // An unknown serial number leaves every Active flag as it was and raises no event.
                Run r = GetRun(strRunSerialNumber);
                if (r != null)
                {
                    // Records the run that was active before the switch: null if none was, and the
                    // last one in list order if several were flagged.
                    Run run = null;
                    foreach (Run r1 in m_Runs)
                    {
                        if (r1.Active)
                        {
                            run = r1;
                        }
                        // The flag is cleared on every run, the target included, so the target
                        // ends as the only active run even when it was already active.
                        r1.Active = false;
                    }
                    r.Active = true;
                    if (ActiveRunChanged != null)
                    {
                        // The event arguments carry the previously active run, which may be null
                        // or the same run again, not the new one; subscribers can reach the new
                        // one through GetActiveRun.
                        ActiveRunChanged(this, new EventActiveRunArgs(run));
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 通过RunSerialNumber获得Run。
        /// </summary>
        /// <param name="strRunSerialNumber">Run的SerialNumber。</param>
        /// <returns>不等于null，则获得的是对应的RUn；等于null表示没有可用的实例。</returns>
        public Run GetRun(string strRunSerialNumber)
        {
            // The == comparison is exact and case-sensitive, and the first match in list order
            // wins; no match returns null.
            Run ret = null;
            foreach (Run r in m_Runs)
            {
                if (r.m_RunSerialNumber == strRunSerialNumber)
                {
                    ret = r;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 通过Run名称得到Run。
        /// </summary>
        /// <param name="runName">要获取的Run名称。</param>
        /// <returns>Run不等于null，则为对应的Run;等于null则表示没有对应的Run。</returns>
        public Run GetRunFromName(string runName)
        {
            Run ret = null;
            foreach (Run r in m_Runs)
            {
                // Matches on the Name from each run's RunInfo, case-sensitively; the first match
                // wins and no match returns null.
                RunInfo ri = r.GetRunInfo();
                if (ri.Name == runName)
                {
                    ret = r;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 接口方法，通过RunSerialNumber得到Run。
        /// </summary>
        /// <param name="runSerialNumber">Run的序列号。</param>
        /// <returns>不等于null，则为对应的Run;等于null则表示没有对应的Run。</returns>
        public Algorithm.IRun GetIRun(string runSerialNumber)
        {
            return GetRun(runSerialNumber);
        }
        /// <summary>
        /// 通过Run路径得到Run。
        /// </summary>
        /// <param name="strRunPath">Run路径。</param>
        /// <returns>不等于null，则为对应的Run;等于null则表示没有对应的Run。</returns>
        public Run GetRunFromPath(string strRunPath)
        {
            for (int i = 0; i < m_Runs.Count; i++)
            {
                // The comparison ignores case, so "D:\Prj\Run1\Run1.dhprj" matches a run whose
                // path is "d:\prj\run1\run1.DHPRJ"; the first match in list order is returned.
                if (String.Compare(m_Runs[i].GetRunPath(), strRunPath, true) == 0)
                {
                    return m_Runs[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 通过激活Run得到Run。
        /// </summary>
        /// <returns>不等于null，则为对应的Run;等于null则表示没有对应的Run。</returns>
        public Run GetActiveRun()
        {
            Run r;
            for (int i = 0; i < m_Runs.Count; i++)
            {
                r = m_Runs[i];
                // The first run in list order with Active set is returned; null when no run is
                // active.
                if (r.Active)
                {
                    return r;
                }
            }
            return null;
        }
        /// <summary>
        /// Exposes GetActiveRun through the IRun interface, so it is null under the same condition.
        /// </summary>
        public Algorithm.IRun GetActiveIRun()
        {
            return this.GetActiveRun();
        }


        /// <summary>
        /// Exposes GetRunFromPath through the IRun interface, with the same case-insensitive match
        /// and null result.
        /// </summary>
        public Algorithm.IRun GetIRunFromPath(string strRunPath)
        {
            return this.GetRunFromPath(strRunPath);
        }





        public float GetSampleFreq(string strRunSerialNumber)
        {
            Run r = GetRun(strRunSerialNumber);
            if (r == null)
            {
                // An unknown serial number yields a default of 1000 rather than an error; a known
                // run reports the frequency of its channel group manager.
                return 1000f;
            }
            GroupChannelManage cm = r.GetChannelGroupManage();
            return cm.GetSampleFreq();
        }
        public void PrePareSample(float fltSampleFreq, bool bKeepSample, long lastSaveCount)
        {
            // The frequency reaches the auto new-run controller before the active-run check, so it
            // is updated even when there is no active run to prepare.
            m_AutoNewRunController.SetSampleFreq(fltSampleFreq);
            Run r = GetActiveRun();
            if (r == null)
            {
                // With no active run, nothing else is prepared.
                return;
            }
            bool bNeedQuickSave = false;
            GroupChannelManage cm = r.GetChannelGroupManage();
            // The run's own auto-store setting takes precedence. Otherwise quick save is needed
            // only when the online group auto-stores and samples continuously.
            if (cm.IsAutoStore())
            {
                bNeedQuickSave = true;
            }
            else
            {
                bNeedQuickSave = m_MainController.GetOnLineGroupChannelManage().IsAutoStore() && m_MainController.GetOnLineGroupChannelManage().IsContinueSample();
            }
            // The pause and trigger states come from the hardware (StatusEnumType 1 and 2).
            r.PrePareSample(m_MainController.GetHardWareCtrl().GetStatus(1), m_MainController.GetHardWareCtrl().GetStatus(2),
                bNeedQuickSave, bKeepSample, lastSaveCount);
        }
        /// <summary>
        /// 获得工程信息。
        /// </summary>
        /// <returns>Algorithm.ProjectInfo</returns>
        public Algorithm.ProjectInfo GetProjectInfo()
        {
            // A fresh ProjectInfo is returned unfilled when no project is open; once one is open,
            // its name and path are filled in.
            Algorithm.ProjectInfo pi = new Algorithm.ProjectInfo();
            if (!IsOpenProject())
            {
                return pi;
            }
            pi.strProjectName = m_ProjectName;
            pi.strProjectPath = m_ProjectPath;
            if (!m_IsOpenRun)
            {
                return pi;
            }
            pi.strProjectName = m_ProjectName;
            return pi;
        }
        /// <summary>
        /// 获得工程中Run的基本信息。
        /// </summary>
        /// <returns>List Algorithm.RanInfo</returns>
        public List<Algorithm.RunInfo> GetRunInfo()
        {
            // Builds one entry per run in list order; the list is empty when the project has no
            // runs.
            List<Algorithm.RunInfo> lstRunInfo = new List<Algorithm.RunInfo>();
            foreach (Run r in m_Runs)
            {
                Algorithm.RunInfo ri = r.GetRunInfo();
                lstRunInfo.Add(ri);
            }
            return lstRunInfo;
        }
        /// <summary>
        /// 获取活动Run的基本信息。
        /// </summary>
        /// <returns>Algorithm.RunInfo</returns>
        public Algorithm.RunInfo GetActiveRunInfo()
        {
            // When no run is active, callers get a default RunInfo whose RunSerialNumber is "",
            // not null, so they should test for the empty string.
            Algorithm.RunInfo ri = new Algorithm.RunInfo();
            ri.RunSerialNumber = "";
            foreach (Run r in m_Runs)
            {
                if (r.Active)
                {
                    ri = r.GetRunInfo();
                    break;
                }
            }
            return ri;
        }
        /// <summary>
        /// 获取Run的分析信息。
        /// </summary>
        /// <param name="strRunSerialNumber">Run唯一序列号。</param>
        /// <returns>Algorithm.AnalysisInfo</returns>
        public List<Algorithm.AnalysisInfo> GetAnalysisInfo(string strRunSerialNumber)
        {
            // The project-level serial number yields a one-item list that describes the multi-run
            // analysis and carries that same serial number.
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                List<Algorithm.AnalysisInfo> lstInfos = new List<Algorithm.AnalysisInfo>();
                Algorithm.AnalysisInfo info = new Algorithm.AnalysisInfo();
                info.MethodType = m_MultiRunAnalysisManage.MultiRunAnalysis.AnalysisType;
                info.Name = m_MultiRunAnalysisManage.MultiRunAnalysis.GetAnalysisName();
                info.RunSerialNumber = "PrjRunSerialNumber";
                lstInfos.Add(info);
                return lstInfos;
            }
            foreach (Run r in m_Runs)
            {
                if (r.m_RunSerialNumber == strRunSerialNumber)
                {
                    // Every item from the run's analysis manager gets RunSerialNumber set to the
                    // requested serial before it is returned.
                    List<Algorithm.AnalysisInfo> lstInfos = r.GetAnalysisManage().GetAnalysisInfo();
                    foreach (Algorithm.AnalysisInfo info in lstInfos)
                    {
                        info.RunSerialNumber = strRunSerialNumber;
                    }
                    return lstInfos;
                }
            }
            // An unmatched serial number yields an empty list, never null.
            return new List<Algorithm.AnalysisInfo>();
        }

        /// <summary>
        /// 获取指定Run中的通道组名和通道组属性字典
        /// </summary>
        /// <param name="strRunSerialNumber">Run唯一序列号。</param>
        /// <param name="analysismethodtype">分析方法标识。</param>
        /// <returns></returns>
        public List<Algorithm.GroupInfo> GetGroupInfo(string strRunSerialNumber, string analysismethodtype)
        {
            // For the project-level serial number, analysismethodtype is not used; each group from
            // the multi-run analysis is stamped with "PrjRunSerialNumber".
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                List<Algorithm.GroupInfo> lstInfos = m_MultiRunAnalysisManage.MultiRunAnalysis.GetGroupInfo();
                for (int i = 0; i < lstInfos.Count; i++)
                {
                    lstInfos[i].RunSerialNumber = "PrjRunSerialNumber";
                }
                return lstInfos;
            }
            foreach (Run r in m_Runs)
            {
                if (r.m_RunSerialNumber == strRunSerialNumber)
                {
                    // Only this per-run branch passes analysismethodtype on to the run's analysis
                    // manager.
                    List<Algorithm.GroupInfo> lstInfos = r.GetAnalysisManage().GetGroupInfo(analysismethodtype);
                    for (int i = 0; i < lstInfos.Count; i++)
                    {
                        lstInfos[i].RunSerialNumber = strRunSerialNumber;
                    }
                    return lstInfos;
                }
            }
            // An unmatched serial number yields an empty list, never null.
            return new List<Algorithm.GroupInfo>();
        }
        /// <summary>
        /// 获取Run信号信息。
        /// </summary>
        /// <param name="strRunSerialNumber">Run唯一序列号。</param>
        /// <param name="analysismethodtype">分析方法标识。</param>
        /// <returns></returns>
        public System.Collections.Generic.List<Algorithm.SignalInfo> GetSignalInfo(string strRunSerialNumber, string analysismethodtype)
        {
            // Stays null until one of the branches supplies a list; for the project-level branch
            // the run name is localized text entry 1772, and for a run it is that run's show name.
            List<Algorithm.SignalInfo> lstSignalInfo = null;
            string szRunName = "";
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                lstSignalInfo = m_MultiRunAnalysisManage.MultiRunAnalysis.GetSignalInfo();
                szRunName = MultiLanguage.GetText(1772);
            }
            else
            {
                foreach (Run r in m_Runs)
                {
                    if (r.m_RunSerialNumber == strRunSerialNumber)
                    {
                        lstSignalInfo = r.GetAnalysisManage().GetSignalInfo(analysismethodtype);
                        szRunName = r.GetShowName();
                        break;
                    }
                }
            }
            // An unmatched serial number, or a null list from the source, produces an empty list,
            // so callers never receive null.
            if(lstSignalInfo == null)
            {
                lstSignalInfo = new List<Algorithm.SignalInfo>();
            }
            else
            {
                foreach (Algorithm.SignalInfo info in lstSignalInfo)
                {
                    info.RunSerialNumber = strRunSerialNumber;
                    info.RunName = szRunName;
                }
            }
            // Sorting happens after stamping, with the SignalInfo.Sort comparison; List.Sort is
            // not stable, so items the comparer treats as equal may change order.
            lstSignalInfo.Sort(Algorithm.SignalInfo.Sort);
            return lstSignalInfo;
        }

        /// <summary>
        /// 获取指定组类型的信号。
        /// </summary>
        public System.Collections.Generic.List<Algorithm.SignalInfo> GetSignalInfo(string strRunSerialNumber, string analysismethodtype, int grouptype, bool bFindInside)
        {
            // Same flow as the overload above, except that grouptype and bFindInside are passed to
            // both the multi-run analysis and the run's analysis manager.
            List<Algorithm.SignalInfo> lstSignalInfo = null;
            string szRunName = "";
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                lstSignalInfo = m_MultiRunAnalysisManage.MultiRunAnalysis.GetSignalInfo(grouptype, bFindInside);
                szRunName = MultiLanguage.GetText(1772);
            }
            else
            {
                foreach (Run r in m_Runs)
                {
                    if (r.m_RunSerialNumber == strRunSerialNumber)
                    {
                        lstSignalInfo = r.GetAnalysisManage().GetSignalInfo(analysismethodtype, grouptype, bFindInside);
                        szRunName = r.GetShowName();
                        break;
                    }
                }
            }
            if (lstSignalInfo == null)
            {
                lstSignalInfo = new List<Algorithm.SignalInfo>();
            }
            else
            {
                foreach (Algorithm.SignalInfo info in lstSignalInfo)
                {
                    info.RunSerialNumber = strRunSerialNumber;
                    info.RunName = szRunName;
                }
            }
            lstSignalInfo.Sort(Algorithm.SignalInfo.Sort);
            return lstSignalInfo;
        }

        /// <summary>
        /// 获取Run的按组分类的信号列表信息。
        /// </summary>
        /// <param name="strRunSerialNumber">Run的唯一序列号。</param>
        /// <param name="analysismethodtype">分析方法标识。</param>
        /// <param name="grouptype">组类型（目前探针信号列表组为-1，统一录入组为3）。</param>
        /// <param name="bFindInside">是需要包含该组( true)还是排除该组( false)。(目前只使用了true,如果无法区分包含还是排除，请使用true)。</param>
        /// <returns>组组信号。</returns>
        public System.Collections.Generic.List<Algorithm.AlgorithmInfo> GetGroupSignalInfo(string strRunSerialNumber, string analysismethodtype, int grouptype, bool bFindInside)
        {
            // Unlike GetSignalInfo, this result is not sorted, and the groups keep the order their
            // source gave.
            List<Algorithm.AlgorithmInfo> lstGroupSignal = null;
            string szRunName = "";
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                lstGroupSignal = m_MultiRunAnalysisManage.MultiRunAnalysis.GetGroupSignalInfo(grouptype, bFindInside);
                szRunName = MultiLanguage.GetText(1772);
            }
            else
            {
                foreach (Run r in m_Runs)
                {
                    if (r.m_RunSerialNumber == strRunSerialNumber)
                    {
                        lstGroupSignal = r.GetAnalysisManage().GetGroupSignalInfo(analysismethodtype, grouptype, bFindInside);
                        szRunName = r.GetShowName();
                        break;
                    }
                }
            }
            if (lstGroupSignal == null)
            {
                lstGroupSignal = new List<Algorithm.AlgorithmInfo>();
            }
            else
            {
                foreach (Algorithm.AlgorithmInfo infos in lstGroupSignal)
                {
                    // Only the signals inside each group's m_lstSignal are stamped with serial
                    // number and run name; the group entries themselves are left untouched.
                    foreach (Algorithm.SignalInfo info in infos.m_lstSignal)
                    {
                        info.RunSerialNumber = strRunSerialNumber;
                        info.RunName = szRunName;
                    }
                }
            }
            // An unmatched serial number or a null source list yields an empty list here as well.
            return lstGroupSignal;
        }
        /// <summary>
        /// 获取指定通道组Run的按组分类的信号列表信息。
        /// </summary>
        public System.Collections.Generic.List<Algorithm.AlgorithmInfo> GetGroupSignalInfo(string strRunSerialNumber, string analysismethodtype, string groupSerNum, bool bFindInside)
        {
            // Picks the channel group by its serial number string instead of by group type;
            // otherwise it follows the same stamping and null handling as the overload above.
            List<Algorithm.AlgorithmInfo> lstGroupSignal = null;
            string szRunName = "";
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                lstGroupSignal = m_MultiRunAnalysisManage.MultiRunAnalysis.GetGroupSignalInfo(groupSerNum, bFindInside);
                szRunName = MultiLanguage.GetText(1772);
            }
            else
            {
                foreach (Run r in m_Runs)
                {
                    if (r.m_RunSerialNumber == strRunSerialNumber)
                    {
                        lstGroupSignal = r.GetAnalysisManage().GetGroupSignalInfo(analysismethodtype, groupSerNum, bFindInside);
                        szRunName = r.GetShowName();
                        break;
                    }
                }
            }
            if (lstGroupSignal == null)
            {
                lstGroupSignal = new List<Algorithm.AlgorithmInfo>();
            }
            else
            {
                foreach (Algorithm.AlgorithmInfo infos in lstGroupSignal)
                {
                    foreach (Algorithm.SignalInfo info in infos.m_lstSignal)
                    {
                        info.RunSerialNumber = strRunSerialNumber;
                        info.RunName = szRunName;
                    }
                }
            }
            return lstGroupSignal;
        }
        public bool IsComputing()
        {
            // Reports the Computing flag of the recomputation object m_ReCompute.
            return m_ReCompute.Computing;
        }
        public static string CombineRunPath(string strProjectDir, string strRunName)
        {
            // Builds the GetDir result, then a folder named after the run, then a file of the same
            // name with extension dhprj; "Run1" gives "<dir>Run1\Run1.dhprj". The format adds no
            // separator between the GetDir result and the name.
            string path = String.Format("{0}{1}\\{2}.{3}", SystemGlobalOption.GetDir(strProjectDir), strRunName, strRunName,
                "dhprj");
            return path;
        }
        public static string CombineProjectPath(string strProjectDir, string strPrjName)
        {
            // Same layout as CombineRunPath but with extension dhsln; "Prj1" gives
            // "<dir>Prj1\Prj1.dhsln".
            string path = String.Format("{0}{1}\\{2}.{3}", SystemGlobalOption.GetDir(strProjectDir), strPrjName, strPrjName,
                "dhsln");
            return path;
        }
        /// <summary>
        /// 检查是否有足够的磁盘空间让我们保存这个文件
        /// </summary>
        /// <param name="run"></param>
        /// <param name="nTotalDataCount"></param>
        /// <returns></returns>
        public bool CheckDiskIsEnough(Run run, ulong nTotalDataCount)
        {
            // Asks the run's channel group manager how many bytes nTotalDataCount data points
            // need, then expresses that in units of Global.ONE_GB.
            ulong ulDatacount = run.GetChannelGroupManage().GetAllDataNeedSize(nTotalDataCount);
            double nNeed2G = ulDatacount/Global.ONE_GB;
            if (nNeed2G < 0)
                nNeed2G = 0;
            
            // Adds one unit of margin, so a need of 3 units is compared as 4.
            nNeed2G++;
            long ulDriverLeft;
            // The first two characters of RunDir are used as the drive, so "D:\Data\Run1" gives
            // "D:"; this relies on RunDir starting with a drive letter and colon.
            string szPath = run.RunDir.Substring(0, 2);
            bool bgetdriver = DHDriveInfo.GetDriverLeftSize(szPath, out ulDriverLeft);
            // Integer division of the free bytes by ONE_GB truncates, so 4.9 units of free space
            // count as 4.
            ulDriverLeft /= (long)Global.ONE_GB;
            // When free space is below the need, localized message 1179, formatted with the drive,
            // is shown to the user.
            if (ulDriverLeft < nNeed2G)
            {
                string szMsg = string.Format(MultiLanguage.GetText(1179), szPath);
                DHMsgBox.Show(szMsg);
            }
            return true;
        }
        /// <summary>
        /// 创建回放Run，输入各个Channel的回放文件，获取最终回放Run
        /// </summary>
        /// <param name="strRebackName">回放名称</param>
        /// <param name="strRunParentDir">回放Run的父目录路径</param>
        /// <param name="strRunName">回放Run名称</param>
        /// <param name="macInfo">输入的源数据Run中的Mac设备信息</param>
        /// <returns>成功创建则返回true；否则返回false</returns>
        public bool? CreateRunReback(string strRebackName, string strRunParentDir, string strRunName, List<RebackMacInfo> macInfo)
        {
            // Builds one Channel_Key per macInfo entry, in the same order, copying IP, channel
            // group ID and channel ID.
            List<Channel_Key> lstKeys = new List<Channel_Key>();
            Channel_Key m;
            for (int i = 0; i < macInfo.Count; i++)
            {
                m = new Channel_Key();
                m.m_strIP = macInfo[i].IP;
                m.m_nChannelGroupID = macInfo[i].ChannelGroupID;
                m.m_nChannelID = macInfo[i].ChannelID;
                lstKeys.Add(m);  
            }
            int sampleRate;
            int supportSampleRate;
            // Gets the default instrument sample rate and supported rate from the main controller;
            // they are passed with the key list to the overload, whose nullable result is returned
            // unchanged.
            m_MainController.GetDefaultInstrumentInfo(out sampleRate, out supportSampleRate);
            return CreateRunReback(sampleRate, supportSampleRate, strRebackName, strRunParentDir, strRunName, lstKeys);
        }
    }
}
