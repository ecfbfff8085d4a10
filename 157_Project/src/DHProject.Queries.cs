/*
 * Answers queries about the open project or run and forwards sampling, trigger and signal-lookup
 * calls to the objects that do the work. Whether a project is open depends on m_ProjectName, and
 * whether a lone run is open depends on m_IsOpenRun. Calls to save counts and to create new runs
 * go to m_AutoNewRunController. Trigger calls go to the active run's trigger controller and do
 * nothing, or return false, when there is no active run or no trigger. Most single-signal lookups
 * check the project-level multi-run analysis before the individual runs in m_Runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
#region Other
using Common;
using Algorithm;
using System.IO;
#endregion
namespace Project
{
    /// <summary>
    /// Run,Project项目管理。
    /// </summary>
	public partial class DHProject : ILookupSignal,IOnLineQuery,IProject,ICreatePrjGroup,ITrig,IFindSignal
    {
        /// <summary>
        /// 保存项目文档
        /// </summary>
        /// <param name="doc">要保存的XmlDocument</param>
        /// <param name="iRun">Run</param>
        public void SaveProjectLayOut(XmlDocument doc, IRun iRun)
        {
            // Layout is written only while IsOpenProject() holds, i.e. while m_ProjectName is
            // set; when it is empty the call silently does nothing.
            if (!this.IsOpenProject())
                return ;
            // Without a run there is no layout path to write to, so the document is not saved;
            // GetProjectLayoutFilePath would otherwise hand doc.Save an empty string.
            if (iRun!=null)
            {
                doc.Save(this.GetProjectLayoutFilePath(iRun));
            }
        }
        /// <summary>
        /// 获得项目文档路径
        /// </summary>
        /// <returns></returns>
        private string GetProjectLayoutFilePath(IRun iRun)
        {
            if (iRun != null)
            {
                Run run = iRun as Run;
                // The layout file sits next to the run file: for a run named A whose run path lies
                // in folder X, the result is X\A.layout.
                string strProjectDir =Path.GetDirectoryName( run.GetRunPath());
                string strProjectLayoutFilePath = Path.Combine(strProjectDir, run.RunName + ".layout");
                return strProjectLayoutFilePath;
            }
            // An empty string tells the caller that no layout path exists because no run was
            // given.
            return "";
        }
        /// <summary>
        /// 得到当前文件路径
        /// </summary>
        /// <returns>文件路径</returns>
        public string GetProjectPath()
        {
            return this.m_ProjectPath;
        }
        /// <summary>
        /// 得到当前工程文件保存的路径
        /// </summary>
        /// <returns>保存的绝对路径</returns>
        public string GetProjectDir()
        {
            return this.m_PrjDirectory;
        }
        /// <summary>
        /// 得到工程文件的名字
        /// </summary>
        /// <returns>工程文件的名字</returns>
        public string GetProjectName()
        {
            // While a run is open on its own, a localized text (entry 1761) is shown in place of a
            // project name, even if m_ProjectName still holds a value.
            if (this.m_IsOpenRun)
                return ObdeVio.MultiLanguage.GetText(1761);
            return this.m_ProjectName;
        }
        /// <summary>
        /// 运行文件名是否已经存在
        /// </summary>
        /// <param name="runName">新运行文件名称</param>
        /// <returns>true:文件名已经存在;false:文件名不存在</returns>
        public bool IsExistRunName(string runName)
        {
            string strRunDir;
            // A new run folder goes under the open project's directory; with no project open, it
            // goes under the creation directory from the main controller's run parameters.
            if (this.IsOpenProject())
            {
                strRunDir = this.GetProjectDir();
            }
            else
            {
                ProjectRunParam runParam = this.m_MainController.GetProjectRunParam();
                strRunDir = runParam.CreateProjectDir;
            }
            string strRunFilePath = Path.Combine(strRunDir, runName);
            // Only a directory of that name counts as taken; a plain file with the same name
            // returns false.
            bool bExist = Directory.Exists(strRunFilePath);//文件名是否真的存在
            return bExist;
        }
        /// <summary>
        /// 判断是项目还是运行文件
        /// </summary>
        /// <returns>true:项目;false:运行文件</returns>
        public bool IsOpenProject()
        {
            // True exactly when m_ProjectName is set; IsOpen, ChangeProjectPath and
            // SaveProjectLayOut all depend on this test, so changing it changes all three.
            if (this.m_ProjectName != "")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断是否有打开的运行文件
        /// </summary>
        /// <returns>true:有,false:没有</returns>
        public bool IsOpen()
        {
            // True when either a lone run or a project is open; both flags are checked, so either
            // one is enough.
            return (this.m_IsOpenRun || this.IsOpenProject());
        }
        /// <summary>
        /// 改变当前工程文件保存的路径
        /// </summary>
        /// <param name="strNewPrjPath">当前工程文件保存的路径</param>
        /// <returns>true:处理成功;false:处理失败</returns>
        public bool ChangeProjectPath(string strNewPrjPath)
        {
            // A path change is refused when no project is open or when a run is open. On success
            // only the stored path changes; no files are moved here.
            if (!this.IsOpenProject() ||this.m_IsOpenRun==true)
                return false;
            this.m_ProjectPath = strNewPrjPath;
            return true;
        }
        /// <summary>
        /// 设置全局选项
        /// </summary>
        /// <param name="option"></param>
        public void SetGlobalOption(SystemGlobalOption option)
        {
            // The option is passed straight to the auto-new-run controller, which holds the
            // settings that CheckSaveCount and JudgeNewRun rely on.
            this.m_AutoNewRunController.SetGlobalOption(option);
        }
        /// <summary>
        /// 自动建立新文件控制实例
        /// </summary>
        /// <returns>自动建立新文件控制实例</returns>
        private AutoNewRunController GetAutoNewRun()
        {
            return this.m_AutoNewRunController;
        }
        /// <summary>
        /// 检查保存点数
        /// </summary>
        /// <param name="lPos">采样点数</param>
        /// <param name="nPerChnCount">每个通道的采样点数</param>
        /// <returns>判断后的结果</returns>
        public bool CheckSaveCount(long lPos, ref int nPerChnCount)
        {
            // The controller decides the result and may rewrite nPerChnCount through the ref, so
            // callers should read it back after the call.
            return this.m_AutoNewRunController.CheckSaveCount(lPos, ref nPerChnCount);
        }
        /// <summary>
        /// 判断是否建立新的运行文件
        /// </summary>
        /// <param name="lPos"></param>
        /// <param name="nPerChnCount"></param>
        /// <returns></returns>
        public bool JudgeNewRun(long lPos, int nPerChnCount)
        {
            // The per-channel count passed here is normally the one CheckSaveCount returned
            // through its ref parameter.
            return this.m_AutoNewRunController.CheckNewRun(lPos, nPerChnCount);
        }
        /// <summary>
        /// 是否暂停采样判断
        /// </summary>
        /// <returns>bool。true：暂停采集：false：正常运作</returns>
        public bool IsSetStop()
        {
            // The run parameters are fetched from the main controller on every call, so a change
            // to the stop flag takes effect on the next query.
            return this.m_MainController.GetProjectRunParam().IsSetStop;
        }
        /// <summary>
        /// 获取抽象类型实例，然后检测触发。
        /// 放入采样点数据(GetSampleData取出采样点数据)
        /// </summary>
        /// <param name="sampledata">采样点数据</param>
        public void PutInSampleData(SampleData sampledata)
        {
            // Samples are checked against the trigger of the active run only; with no active run
            // the sample is dropped without any error.
            Run run = this.GetActiveRun();
            if (run != null)
                run.m_TrigController.CheckTrig(sampledata);
        }

        /// <summary>
        /// 处理采样数据位置
        /// </summary>
        /// <param name="nTotalDataCount"></param>
        public void DealSampleDataPos(long nTotalDataCount)
        {
            // The total sample count is forwarded to the active run's trigger controller, which
            // adjusts its positions; nothing happens when no run is active.
            Run run = this.GetActiveRun();
            if (run != null)
                run.m_TrigController.DealSampleDataPos(nTotalDataCount);
        }
        /// <summary>
        /// 保存事件数据
        /// </summary>
        public void SaveEventData()
        {
            Run run = this.GetActiveRun();
            // The main controller's sampling flag is passed along, so the run can tell a save
            // during acquisition from one after it stops.
            if (run != null)
                run.SaveEventAndDataInfo(this.m_MainController.IsSampling());
        }
        /// <summary>
        /// 检测是否需要判断为触发点
        /// </summary>
        /// <returns></returns>
        public bool IsNeedJudgeTrig()
        {
            Run run = this.GetActiveRun();
            // False covers two cases, no active run and a trigger controller that does not ask for
            // judging.
            if (run != null && run.m_TrigController.m_bNeedJudgeTrig == true)
                return true;
            return false;
        }
        /// <summary>
        /// TrigController控制
        /// </summary>
        public void ChangePauseState()
        {
            Run run = this.GetActiveRun();
            if (run != null)
            {
                // A run may have no trigger condition object; in that case the pause toggle is
                // skipped and nothing happens.
                if (run.m_TrigController.m_Triggercon != null)
                    run.m_TrigController.m_Triggercon.ChangePauseState();
            }
        }
        /// <summary>
        /// TrigController控制
        /// </summary>
        public void ChangeTriggerState()
        {
            Run run = this.GetActiveRun();
            // Same guard as ChangePauseState, but both null checks are combined into one
            // condition.
            if (run != null && run.m_TrigController.m_Triggercon != null)
                run.m_TrigController.m_Triggercon.ChangeTriggerState();
        }
        /// <summary>
        /// 得到触发开关状态
        /// </summary>
        /// <returns></returns>
        public bool GetTriggerState()
        {
            Run run = this.GetActiveRun();
            if (run != null)
            {
                if (run.m_TrigController.m_Triggercon != null)
                    return ((ITrigCondition)run.m_TrigController.m_Triggercon.m_TrigBase).GetTriggerState();
            }
            return false;
        }
        //TrigController控制
        /// <summary>
        /// 获取TrigController控制状态
        /// </summary>
        /// <returns></returns>
        public bool GetPauseState()
        {
            Run run = this.GetActiveRun();
            if (run != null)
            {
                if (run.m_TrigController.m_Triggercon != null)
                    return ((ITrigCondition)run.m_TrigController.m_Triggercon.m_TrigBase).GetPauseState();
            }
            return false;
        }
        //TrigController控制
        /// <summary>
        /// 获取TrigController控制状态
        /// </summary>
        /// <returns></returns>
        public bool GetLastIsStopState()
        {
            Run run = this.GetActiveRun();
            if (run != null)
            {
                if (run.m_TrigController.m_Triggercon != null)
                    return ((ITrigCondition)run.m_TrigController.m_Triggercon.m_TrigBase).GetLastIsStopState();
            }
            return false;
        }
        /// <summary>
        /// 通过信号的序列号查找信号
        /// </summary>
        /// <param name="serialNumber">信号的序列号</param>
        /// <returns>信号的引用</returns>        
        public Signal FindSignal(string serialNumber)
        {
            // Project-level signals come first; the runs are searched only when none matches, in
            // m_Runs order, and the first match wins.
            Signal s = m_MultiRunAnalysisManage.MultiRunAnalysis.FindSignal(serialNumber);//先找工程内的 记录

            if (s == null)
            {
                foreach (Run run in this.m_Runs)//再查找每个运行的记录
                {
                    s = run.FindSignal(serialNumber);
                    if (s != null)
                        break;
                }
            }
            return s;
        }
        /// <summary>
        /// 通过信号的序列号和信号Type查找信号。为工程而用
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="serialNumber">信号的序列号</param>
        /// <returns>信号的引用</returns>
        public Signal FindSignal(int signalType, string serialNumber)
        {
            // Same search order as the serial-number overload, but a match also needs the same
            // signal type; the first run that matches ends the loop.
            Signal s = this.m_MultiRunAnalysisManage.MultiRunAnalysis.FindSignal(signalType, serialNumber);
            if (s == null)//工程文件里面查询不到。去文件文件里面去查询
            {
                foreach (Run run in this.m_Runs)
                {
                    s = run.FindSignal(signalType, serialNumber);
                    if (s != null)//找到了就不用再查询了
                        break;
                }
            }
            return s;
        }
        /// <summary>
        /// 在指定运行中查找信号
        /// </summary>
        /// <param name="strRunSerialNumber">运行的序列号</param>
        /// <param name="lstSignalID">信号ID链表</param>
        /// <param name="lstSignal">找到的信号</param>
        /// <param name="isIncludePrjSignal">是否包含工程信号</param>
        /// <param name="bFindInside">是否查找内部信号</param>
        public void FindRunSignal(string strRunSerialNumber, List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal, bool bFindInside)
        {
            // This fixed serial string stands for the project itself, so the search goes to the
            // multi-run analysis and not to a run.
            if (strRunSerialNumber == "PrjRunSerialNumber")
            {
                this.m_MultiRunAnalysisManage.MultiRunAnalysis.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal, bFindInside);
            }
            else
            {
                Run run = this.GetRun(strRunSerialNumber);
                if (run != null)
                    run.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal, bFindInside);
            }
            // The list may still be null if the caller passed null and nothing was found.
            // Otherwise, results from any source are put in Signal.SortSignal order.
            if (lstSignal != null)
                lstSignal.Sort(new Comparison<Signal>(Signal.SortSignal));
        }
        /// <summary>
        /// 在当前活动运行中查找信号
        /// </summary>
        /// <param name="lstSignalID">信号ID链表</param>
        /// <param name="lstSignal">找到的信号</param>
        /// <param name="isIncludePrjSignal">是否包含工程信号</param>
        /// <param name="bFindInside">是否查找内部信号</param>
        public void FindActiveRunSignal(List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal, bool bFindInside)
        {
            Run run = this.GetActiveRun();
            // With no active run the list is left as given, apart from the sort below.
            if (run != null)
                run.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal, bFindInside);
            if (lstSignal != null)
                lstSignal.Sort(new Comparison<Signal>(Signal.SortSignal));
        }
        /// <summary>
        /// 在所有运行中查找信号
        /// </summary>
        /// <param name="lstSignalID">信号ID链表</param>
        /// <param name="lstSignal">找到的信号</param>
        /// <param name="isIncludePrjSignal">是否包含工程信号</param>
        /// <param name="bFindInside">是否查找内部信号</param>
        public void FindSignal(List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal, bool bFindInside)
        {
            // Each run is searched with project signals turned off; project-level signals are
            // added once afterwards, only when isIncludePrjSignal is true.
            for (int i = 0; i < this.m_Runs.Count; i++)
                this.m_Runs[i].FindSignal(lstSignalID, ref lstSignal, false, bFindInside);
            if (isIncludePrjSignal)
                this.m_MultiRunAnalysisManage.MultiRunAnalysis.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal, bFindInside);
            if (lstSignal != null)
                lstSignal.Sort(new Comparison<Signal>(Signal.SortSignal));
        }
        /// <summary>
        /// 通过运行序列号、信号类型和信号序列号查找信号
        /// </summary>
        /// <param name="strRunSerialNumber">运行的序列号</param>
        /// <param name="SignalType">信号类型</param>
        /// <param name="strSerialNumber">信号的序列号</param>
        /// <returns>信号的引用</returns>
        public Signal FindSignal(string strRunSerialNumber, int SignalType, string strSerialNumber)
        {
            // The online serial means there is no stored run, so null is returned without any
            // search.
            if (strRunSerialNumber == "OnLineRunSerialNumber")
                return null;
            // Project-level signals are checked before the named run, so a project signal with
            // this type and serial is returned whatever run serial is given.
            Signal s = this.m_MultiRunAnalysisManage.MultiRunAnalysis.FindSignal(SignalType, strSerialNumber);
            if (s != null)
                return s;
            Run run = this.GetRun(strRunSerialNumber);
            if (run == null)
                return null;
            return run.FindSignal(SignalType, strSerialNumber);
        }
        /// <summary>
        /// 找出存在的分析类型
        /// </summary>
        /// <param name="lstAnalysisType">分析类型链表</param>
        public void ExistAnalysisType(List<string> lstAnalysisType)
        {
            // Every run's analysis manager adds to the same list, so it collects the types found
            // across all runs.
            foreach (Run run in this.m_Runs)
                run.GetAnalysisManage().ExistAnalysisType(lstAnalysisType);
        }
        /// <summary>
        /// 打开运行文件或者工程文件
        /// </summary>
        /// <param name="path">文件/工程的路径</param>
        /// <returns></returns>
        public bool Open(string path)
        {
            if (path == null)
                return false;
            // The comparison ignores case. Opening the path that is already open returns true
            // without reopening it.
            if (string.Compare(this.GetProjectPath(), path, true) != 0)
            {
                // A path ending in the localized extension (text 1072) opens as a project; any
                // other path opens as a run.
                if (path.EndsWith(ObdeVio.MultiLanguage.GetText(1072), StringComparison.CurrentCultureIgnoreCase) == true)
                    return this.OpenProject(path);
                return this.OpenRun(path);
            }
            return true;
        }
    }
}
