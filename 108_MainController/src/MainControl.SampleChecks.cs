/*
 * Decides whether the controller may start acquisition and starts a scope run that saves no data.
 * IsSampleConditionValid runs an ordered chain of checks on the client serial, instrument
 * readiness, channel groups, links, playback state, external data sources and sample ratio, and
 * returns false at the first failure. A failure may show a tip text, a trace line, a message box
 * or nothing, depending on the bScope and showMessageBox flags. ForceScopeSample calls that check,
 * then InitQueryPrepareSample to size the data block and fill m_Query, and then hands the start
 * parameters to InstrumentStartSample. ScopSample adds mode, option and client-control gates in
 * front of ForceScopeSample, while OveragainSampleStore goes through PrepareSample and StartSample
 * instead.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.Diagnostics;
using Common;
using Algorithm;
using Project;
using Channel;
using ParamSetup;
using ObdeVio;
using FenbeVel;
using TalveDor;
using LorveRa;

namespace MainController
{
    //@brief 设备响应的主控制器，它接受设备的采集数据，并把数据传送到分析模块中
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        #region 主控制器性能参数值和函数。
        // 是否允许扫描采集
        private bool IsSampleConditionValid(bool bScope, bool showMessageBox, bool bCheckMacLink)
        {
            // This first gate reports a wrong client serial only as a tip in scope mode; a
            // non-scope caller gets false with no message box even when showMessageBox is set.
            if (!m_OnlineGroupChannelManage.IsClientSNCorrect())
            {
                if (bScope)
                {
                    DisplayTipText(m_SearchInstrument, ObdeVio.MultiLanguage.GetText(281));
                }
                return false;
            }

            // When the instrument is not prepared, scope mode writes only a trace line, while
            // other callers see the raw flag name in a message box if they asked for one.
            if (!m_SearchInstrument.m_bPrePareSample)
            {
                if (bScope)
                {
                    WriteTraceLine("m_SearchInstrument.m_bPrePareSample FALSE");
                }
                else if (showMessageBox)
                {
                    ShowMessageBox("m_SearchInstrument.m_bPrePareSample FALSE", DHMsgBoxIcon.Information, null, false, 9);
                }
                return false;
            }

            // bHasChannelGroup records whether any online channel group exists. With zero groups,
            // checking goes on only when IsAmpSecond is true; the whole channel block below is
            // then skipped, and the external data source branch decides.
            bool bHasChannelGroup = true;
            if (GetChannelGroupCount(GetOnLineGroupChannelManage().GetAllChannelGroup()) == 0)
            {
                bHasChannelGroup = false;
                if (!IsAmpSecond())
                {
                    if (showMessageBox)
                    {
                        DHMsgBox.Show(1124, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }
            }

            if (bHasChannelGroup)
            {
                if (!m_OnlineGroupChannelManage.IsAllInstrExistChn())
                {
                    if (bScope)
                    {
                        DisplayTipText(m_SearchInstrument, "Zero Channel");
                    }
                    else if (showMessageBox)
                    {
                        DHMsgBox.Show("Zero Channel", DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }

                // Here a true result from HasAllChannelSignalSource is the failing case and
                // reports code 1188.
                if (HasAllChannelSignalSource(m_OnlineGroupChannelManage))
                {
                    if (showMessageBox)
                    {
                        ShowMessageBoxByCode(1188, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }

                if (!HasAnalogChannelOn(m_OnlineGroupChannelManage))
                {
                    if (showMessageBox)
                    {
                        ShowMessageBoxByCode(1195, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }

                // 要进行采样和开始采样动作判断，需要设备进行判断
                string cap = null;
                // The instrument supplies its own reason in cap. Outside scope mode it goes to a
                // message box even when showMessageBox is false.
                if (!m_SearchInstrument.IsPrepareSample(out cap))
                {
                    if (bScope)
                    {
                        DisplayTipText(m_SearchInstrument, cap);
                    }
                    else
                    {
                        DHMsgBox.Show(cap, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }

                // bCheckMacLink sets how strict the link test is: true requires IsAllLink and
                // reports code 1125, while false only requires HasLink and fails silently.
                if (bCheckMacLink)
                {
                    if (!GetOnLineGroupChannelManage().IsAllLink())
                    {
                        if (bScope)
                        {
                            DisplayTipText(m_SearchInstrument, GetLocalizedText(1125));
                        }
                        else if (showMessageBox)
                        {
                            ShowMessageBoxByCode(1125, DHMsgBoxIcon.Information, null, false, 9);
                        }
                        return false;
                    }
                }
                else if (!HasLink(GetOnLineGroupChannelManage()))
                {
                    return false;
                }

                // 这种情况需要检查是否设置了同ID的采样组
                if (GetOnLineGroupChannelManage().IsExistSameChannelGroupID(false))
                {
                    if (bScope)
                    {
                        DisplayTipText(m_SearchInstrument, ObdeVio.MultiLanguage.GetText(1130));
                    }
                    else if (showMessageBox)
                    {
                        ShowMessageBoxByCode(1130, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }
            }

            // Data playback blocks acquisition in both scope and non-scope modes.
            if (m_Project.IsRebackData)
            {
                if (bScope)
                {
                    DisplayTipText(m_SearchInstrument, GetLocalizedText(1126));
                }
                else if (showMessageBox)
                {
                    ShowMessageBoxByCode(1126, DHMsgBoxIcon.Information, null, false, 9);
                }
                return false;
            }

            // In scope mode, a mac sampling that is already running makes the check fail silently.
            if (bScope && HasMacSampling(m_SearchInstrument))
            {
                return false;
            }

            // Store type 2 needs a linked external data source and must pass IsValrolorCanSampling.
            // Every other type also needs a linked source, and then checks the external groups
            // against the channel groups.
            if (GetChannelStoreType(m_OnlineGroupChannelManage) == 2)
            {
                // For store type 2, a missing external link reports 1390, and a failed
                // IsValrolorCanSampling reports 1391.
                if (!IsOutDataSourceLinked(m_OnlineGroupChannelManage))
                {
                    if (bScope)
                    {
                        DisplayTipText(m_SearchInstrument, GetLocalizedText(1390));
                    }
                    else if (showMessageBox)
                    {
                        DHMsgBox.Show(1390, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }

                if (!IsValrolorCanSampling(m_OnlineGroupChannelManage))
                {
                    if (bScope)
                    {
                        DisplayTipText(m_SearchInstrument, ObdeVio.MultiLanguage.GetText(1391));
                    }
                    else if (showMessageBox)
                    {
                        ShowMessageBoxByCode(1391, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }
            }
            else
            {
                if (!IsOutDataSourceLinked(m_OnlineGroupChannelManage))
                {
                    if (bScope)
                    {
                        m_SearchInstrument.ShowTipText((string)GetLocalizedText(1392));
                    }
                    else if (showMessageBox)
                    {
                        ShowMessageBoxByCode(1392, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }

                // When external groups exist alongside channel groups, both must agree on
                // continuous sampling (1403) and must not share group IDs (1401). When there are
                // no external groups, channel groups are required; for example, no channel groups
                // with IsAmpSecond true and no external groups ends at 1124, the same code as the
                // zero-group failure above.
                if (m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup().Count > 0)
                {
                    if (bHasChannelGroup)
                    {
                        if (m_OnlineGroupChannelManage.IsOutContinueSample() != m_OnlineGroupChannelManage.IsContinueSample())
                        {
                            if (bScope)
                            {
                                DisplayTipText(m_SearchInstrument, GetLocalizedText(1403));
                            }
                            else if (showMessageBox)
                            {
                                DHMsgBox.Show(1403, DHMsgBoxIcon.Information, null, false, 9);
                            }
                            return false;
                        }

                        if (HasSameOutGroupWithSameGroupId(m_OnlineGroupChannelManage))
                        {
                            if (bScope)
                            {
                                DisplayTipText(m_SearchInstrument, GetLocalizedText(1401));
                            }
                            else if (showMessageBox)
                            {
                                ShowMessageBoxByCode(1401, DHMsgBoxIcon.Information, null, false, 9);
                            }
                            return false;
                        }
                    }
                }
                else if (!bHasChannelGroup)
                {
                    if (showMessageBox)
                    {
                        ShowMessageBoxByCode(1124, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    return false;
                }
            }

            // The sample ratio check runs only under the custom flag with a nonzero CS control
            // type, and its failure shows nothing here.
            if (m_bEVLENORCustom && m_CSControlType != 0 && CheckSampleRatio(false) == false)
            {
                return false;
            }

            // Non-scope callers succeed at this point; the remaining checks apply only to a scope
            // start.
            if (!bScope)
            {
                return true;
            }

            // With channel groups, a scope start needs instrument sample mode 2. Otherwise it
            // shows tip 1300, or 1389 when the hardware sample mode is 3.
            if (bHasChannelGroup)
            {
                if (m_SearchInstrument.GetSampleMode() == 2)
                {
                    return true;
                }
                string bk = ObdeVio.MultiLanguage.GetText(1300);
                if (GetHardWareSampleMode(m_SearchInstrument) == 3)
                {
                    bk = ObdeVio.MultiLanguage.GetText(1389);
                }
                DisplayTipText(m_SearchInstrument, bk);
                return false;
            }

            // Without channel groups, a scope start is accepted only when the external source
            // samples continuously.
            if (IsOutContinuousSampling(m_OnlineGroupChannelManage))
            {
                return true;
            }
            DisplayTipText(m_SearchInstrument, GetLocalizedText(1300));
            return false;
        }

        /// <summary>
        /// Computes the block size for a run. It starts at 1024, lets the analysis manager and the
        /// real-time task center lower or raise it through ref, and lets JudgeBlockSize adjust it.
        /// A positive appointed size in seconds then replaces it, for example 1000 Hz times 2 s
        /// gives 2000. Instrument 48 with pending playback data forces 64, which wins because it is
        /// applied last.
        /// </summary>
        protected int InitQueryPrepareSample()
        {
            InitBufferCountForAnalysis(m_Query, GetHardWareSampleFrequency(m_SearchInstrument), m_OnLineController.m_AnalysisManage);

            int nMaxDataSize = 1024;
            m_OnLineController.m_AnalysisManage.GetMinContinueDataCount(ref nMaxDataSize);
            m_RealTimeTaskCenter.GetMinContinueDataCount(ref nMaxDataSize);
            nMaxDataSize = GetOnLineGroupChannelManage().JudgeBlockSize(nMaxDataSize);
            if (m_nAppointedBlockSizeSec > 0)
            {
                nMaxDataSize = (int)GetHardWareSampleFrequency(m_SearchInstrument) * m_nAppointedBlockSizeSec;
            }
            if (m_DefaultInstrument == 48 && HasPendingRebackData(GetOnLineGroupChannelManage()))
            {
                nMaxDataSize = 64;
            }

            // Playback counts as online only when no playback data is pending.
            m_Query.m_IsRebackDataOnLine = !HasPendingRebackData(GetOnLineGroupChannelManage());
            m_Query.m_IsMultiHardWareManage = IsMultiHardWareManage();       // 判断是否多设备工作方式
            m_Query.m_RebackMacID = GetOnLineGroupChannelManage().GetAllMacRebackDataStatus();
            m_Query.m_MacMaxContinueDataCount = nMaxDataSize;
            m_Query.m_IsHighSpeedSample = IsHighSpeedSampling(m_SearchInstrument);
            // The query is unfrozen so that analysis accepts the new run's data.
            SetAnalysisFrozen(m_Query, false);
            // The returned size becomes the block size of the start parameters in
            // ForceScopeSample.
            return nMaxDataSize;
        }

        // 扫描采样
        public bool ForceScopeSample()
        {
            try
            {
                // A run already in progress returns true after a trace line, so callers see
                // success and nothing new is started.
                if (IsSampling())
                {
                    WriteTraceLine("ScopSample Error****************************************");
                    return true;
                }

                // Scope mode with the strict link test and no message boxes, so failures appear
                // only as tip text.
                if (IsSampleConditionValid(true, false, true) == false)
                {
                    return false;
                }

                SetIsWaitAutoCreatFile(false);
                // The flag stays true from here until the instrument start returns, and the catch
                // block clears it on an exception.
                m_IsSamplingOrStoping = true;
                if (PrepareHandler != null)
                {
                    PrepareHandler(this, new PrePareEventArgs(false, false));
                }
                // The block size is computed after the prepare handlers have run.
                int nMaxDataSize = InitQueryPrepareSample();

                m_Assicate = false;
                ClearAssociation(m_OnLineController);

                // 进行瞬时扫描采集
                SetScopeSampling(m_SearchInstrument.GetCheckSampleStatus(), true);
                // The same Sample_Info goes to the online controller, the real-time task center
                // and the high-speed file path setup, marked as a scope run that neither saves nor
                // keeps data.
                Sample_Info curInfo = new Sample_Info();
                curInfo.m_IsSaveData = false;
                curInfo.m_IsKeepSample = false;
                curInfo.m_IsScopeSample = true;
                curInfo.m_IsSampling = true;
                curInfo.m_IsHighSpeedSample = m_SearchInstrument.IsHighSpeedSample();
                curInfo.m_WriteIO = m_SearchInstrument;
                StartOnLineSample(m_OnLineController, curInfo);
                m_RealTimeTaskCenter.Start(curInfo);

                // A scope run has no data, event or trigger collection, uses the run name "Scope"
                // with an empty directory, and takes its block size from InitQueryPrepareSample.
                START_SAMPLE_PARAM startparam = new START_SAMPLE_PARAM();
                startparam.m_bScope = true;
                startparam.m_strRunName = "Scope";
                startparam.m_strRunDir = "";
                startparam.m_nBlockSize = nMaxDataSize;
                startparam.m_datacollect = null;            // 瞬时扫描采集，没有数据收集
                startparam.m_EventCollect = null;
                startparam.m_Trig = null;
                startparam.m_ActiveGroupChnManage = null;
                startparam.m_ActiveAnalysisTime = null;

                // Continuous sampling information is reset to zero for a scope run.
                ApplyContinueSampleInfo(m_SearchInstrument, 0L, 0L);
                SetHighSpeedSampleFilePath(curInfo);
                // Instant index 0 is passed; on failure InstrumentStartSample itself calls Stop.
                bool bStarted = InstrumentStartSample(startparam, 0);
                m_IsSamplingOrStoping = false;
                RefreshSampleStatus(m_SearchInstrument);
                // The stop counter is reset after a start attempt, whether or not it succeeded.
                m_EnterStopSampleCount = 0;
                return bStarted;
            }
            catch (Exception e)
            {
                // On an exception the sampling flag is cleared and the status refreshed. A message
                // box appears only without client control, but the error is logged in every case,
                // and the method falls through to return false.
                m_IsSamplingOrStoping = false;
                RefreshSampleStatus(m_SearchInstrument);
                if (!m_SearchInstrument.IsExistClientControl())
                {
                    MessageBox.Show(e.Message + "\r\n" + e.StackTrace);
                }
                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
            }
            return false;
        }

        /// <summary>
        /// On a true return from the instrument's StartSample, raises SampleStartFailed with null
        /// arguments if anyone subscribed, and returns true. On a false return it resets the stop
        /// counter and calls Stop(false, false) before returning false.
        /// </summary>
        private bool InstrumentStartSample(START_SAMPLE_PARAM startparam, int nInstantIndex)
        {
            if (m_SearchInstrument.StartSample(startparam, nInstantIndex))
            {
                if (SampleStartFailed != null)
                {
                    SampleStartFailed(this, null);
                }
                return true;
            }

            m_EnterStopSampleCount = 0;
            // 改成Stop
            Stop(false, false);
            return false;
        }

        /// <summary>
        /// Clears any earlier tip first. In a nonzero CS control mode, the system option, the
        /// analysis state and IsCfgAllowScope must all permit a scope run. Client control blocks a
        /// scope run in every mode.
        /// </summary>
        public bool ScopSample()
        {
            DisplayTip(m_SearchInstrument, "");
            if (GetCSControlMode() != 0)
            {
                if (!m_ParamOperator.m_GlobalOption.m_SystemOption.AllowScopeSample)
                {
                    return false;
                }
                if (m_IsAnalysisStatus)// 当检查设备状态时，判断当前是否是分析或回放状态，防止发射台报警误报警
                {
                    return false;
                }
                if (!IsCfgAllowScope())
                {
                    return false;
                }
            }
            if (m_SearchInstrument.IsExistClientControl())   // 自检测状态不允许扫描采集
            {
                return false;
            }
            return ForceScopeSample();
        }

        /// <summary>
        /// Unlike ScopSample, this start goes through PrepareSample with an empty name and scope
        /// requested. The bPrepareResult it returns is passed on to StartSample.
        /// </summary>
        public bool OveragainSampleStore()
        {
            bool bScope = true;
            bool bDlgOver = true;
            bool bPrepareResult;
            if (!PrepareSample("", bScope, out bPrepareResult))
            {
                return false;
            }
            // Hardware under client control turns the start into a non-scope one.
            if (HasHardWareClientControl(m_SearchInstrument))
            {
                bScope = false;
            }
            // The multi-device playback status is set before the start.
            ApplyMultiRebackDataStatus(m_SearchInstrument, true);
            if (!StartSample(bPrepareResult, bScope, bDlgOver))
            {
                // After a failed start, the active run is checked so the project is not left with
                // an invalid run.
                m_Project.CheckActiveRunValid();
                return false;
            }
            WriteDebugLog("SampleStore7");
            return true;
        }

        #endregion
    }
}
