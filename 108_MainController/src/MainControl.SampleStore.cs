/*
 * Starts a stored sampling run. The public overloads pass the work to PrepareSample and then to
 * StartSample. PrepareSample stops scope sampling that is already running and checks the client
 * serial and whether the instrument is ready. It may also ask before stopping sampling on another
 * machine. It then makes sure a project exists, creates a new run for it and clears pause. State
 * shared with the rest of the class includes m_SearchInstrument, m_Project,
 * m_bCheckMacSampleStatus and m_CSControlType.
 */
using System;

using Algorithm;
using Common;
using ObdeVio;
using LorveRa;
using Project;
using FenbeVel;

namespace MainController
{
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        /// <summary>
        /// 开始采样
        /// </summary>
        /// <param name="showMessageBox">是否显示继续采样的提示框</param>
        /// <returns>true：执行成功;false：执行失败</returns>
        public bool SampleStore(bool showMessageBox = true, bool bCheckMacLink = true)
        {
            // An empty run path lets the project create the run itself and report through
            // bContinueSample whether this continues an earlier sampling.
            return SampleStore("", showMessageBox, bCheckMacLink);
        }
        public bool SampleStore(string runPath, bool showMessageBox, bool bCheckMacLink)
        {
            bool bContinueSample;

            //准备采样测试
            if (!PrepareSample(runPath, showMessageBox, out bContinueSample))
            {
                return false;
            }
            // When the instrument has a client control, the start step gets no prompts, even if
            // the caller asked for them.
            if (m_SearchInstrument.IsExistClientControl())
            {
                showMessageBox = false;
            }
            ApplyMultiRebackDataStatus(m_SearchInstrument, false);
            //设置采样状态
            if (StartSample(bContinueSample, showMessageBox, bCheckMacLink))
            {
                WriteDebugLog("SampleStore7");
                return true;
            }
            else
            {
                // A failed start leaves the run that PrepareSample created, so the project's
                // active run is passed to ValidateActiveRun.
                ValidateActiveRun(m_Project);
                return false;
            }
        }
        #region protected
        //开始执行测量
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool PrepareSample(string runPath, bool showMessageBox, out bool bContinueSample)
        {
            #region 开始执行测量
            //准备执行测量的变量
            string strQuestion = null;
            DHProject dHProject;
            IRun tempIRun;
            string showName;
            bool bPrepareOk;
            bContinueSample = false;
            WriteDebugLog("SampleStore1");
            // Non-scope sampling that is already running counts as success without creating a run.
            // Scope sampling is stopped first so that a stored run can begin.
            if (IsSampling())
            {
                if (!IsScopeSample())
                {
                    return true;
                }
                StopSample(false);
            }
            //设置程序运行的状态
            if (!IsClientSNCorrect())
            {
                // Error 281 is shown only when no hardware client control is present, but
                // preparation fails in both cases.
                if (!HasHardWareClientControl(m_SearchInstrument))
                {
                    ShowWinMessageBox(281, DHMsgBoxIcon.Error);
                }
                return false;
            }
            // In IsAmpSecond mode the instrument readiness check is skipped. Otherwise the
            // instrument's question text is shown only if prompts are on and the text is not
            // empty.
            if (!IsAmpSecond() && !m_SearchInstrument.IsPrepareSample(out strQuestion))
            {
                if (showMessageBox && !IsStringNullOrEmpty(strQuestion))
                {
                    ShowMessageBox(strQuestion, DHMsgBoxIcon.Warning, null, false, 9);
                }
                return false;
            }
            // This check runs only when prompts are allowed. Declining message 463 aborts;
            // accepting sets m_bAllowStopSample before StopSample is called.
            if (m_bCheckMacSampleStatus && HasMacSampling(m_SearchInstrument) && showMessageBox)
            {
                if (!ShowMessageBoxByCode(463, DHMsgBoxIcon.Question, null, false, 9))
                {
                    return false;
                }
                m_bAllowStopSample = true;
                StopSample(false);
            }
            try
            {
                // Declining message 334 only skips the Excel save and does not abort preparation.
                if (IsAmpSecond() && HasChannelParamChanged(m_ParamOperator)
                    && ShowMessageBoxByCode(334, DHMsgBoxIcon.Question, null, false, 9))
                {
                    SaveAllParamToExcel(m_ParamOperator, false);
                }
                dHProject = GetProject();
                WriteDebugLog("SampleStore2");
                if (!VerifyOrCreateProject(dHProject, true))
                {
                    return false;
                }
                WriteDebugLog("SampleStore3");
                // With a given path, the CreateNewRun overload is used and bContinueSample stays
                // false.
                if (IsStringNullOrEmpty(runPath))
                {
                    if (!dHProject.CreateNewRun(out bContinueSample))
                    {
                        return false;
                    }
                }
                else if (!CreateNewRun(dHProject, runPath, true))
                {
                    return false;
                }
                // For control type 2, a name match reported by CheckInstrumentRunName for the
                // active run must be confirmed through message 1388, or preparation stops.
                if (m_CSControlType == 2)
                {
                    tempIRun = m_Project.GetActiveIRun();
                    if (tempIRun != null)
                    {
                        showName = ((IRun)GetActiveRunItem(m_Project)).GetShowName();
                        if (CheckInstrumentRunName(m_SearchInstrument, showName)
                            && !ShowMessageBoxByCode(1388, DHMsgBoxIcon.Question, null, false, 9))
                        {
                            return false;
                        }
                    }
                }
                #region 判断是否检验
                // ApplyNeedRebackData is applied to the active run's channel groups only when the
                // machine sampling check is off.
                if (!m_bCheckMacSampleStatus && GetActiveRunOfProject(m_Project) != null)
                {
                    ApplyNeedRebackData(((Project.Run)GetActiveRunOfProject(m_Project)).GetChannelGroupManage(), true);
                }
                #endregion
                WriteDebugLog("SampleStore5");
                // Pause is cleared only after a run exists.
                SetPause(false);
                WriteDebugLog("SampleStore6");
                bPrepareOk = true;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and becomes a false result.
                // bContinueSample may already be set at that point.
                Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
                bPrepareOk = false;
            }
            return bPrepareOk;
            #endregion
        }
        #endregion
    }
}
