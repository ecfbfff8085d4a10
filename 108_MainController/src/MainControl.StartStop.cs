/*
 * Starts and stops acquisition for the active run of the project. StartSample runs a chain of
 * guards: already sampling, no run, invalid sample conditions, a cyclic trigger time already
 * passed, and disk space on controllers and on the project drive. It then saves options, raises
 * PrepareHandler and builds a Sample_Info shared by the online controller, the real-time task
 * center and the high-speed file path. Trigger events are rewired, a START_SAMPLE_PARAM is built
 * and the instrument is started last. m_IsSamplingOrStoping stays true from the options save until
 * the instrument call returns or an exception is caught.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;

using ObdeVio;
using FenbeVel;
using Common;
using TalveDor;
using Algorithm; 
using Channel;
using Project;           
using LorveRa;
using DHMedia;

using System.IO;

using System.Windows.Controls;
using System.Windows.Shapes;
using Display;


namespace MainController
{
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        #region IMainController 成员
        /// <summary>
        /// 开始采集
        /// </summary>
        /// <param name="bKeepSample">保存数据</param>
        /// <returns></returns>
        public bool StartSample(bool bKeepSample, bool showMessageBox, bool bCheckMacLink)
        {
            // Any exception after this point resets the start flags and returns false, so a failed
            // start never leaves m_IsSamplingOrStoping set.
            try
            {
                // The start time is recorded before any guard, so it is set even when the start is
                // refused below.
                if (m_AutoCreateRunProcess.m_bFirstAutoCreateRun)
                {
                    m_AutoCreateRunProcess.m_StartSampleTime = GetCurrentTime();
                }

                Run run = (Run)GetActiveRunOfProject(m_Project);
                WriteDebugLog("StartSample0");

                // Refusals here and for a missing run show no message, whatever showMessageBox
                // says.
                if (IsSampling())
                {
                    return false;
                }

                if (run == null)
                {
                    return false;
                }

                if (!IsSampleConditionValid(false, showMessageBox, bCheckMacLink))
                {
                    return false;
                }

                // The wait-for-auto-created-file flag is cleared only once the basic conditions
                // have passed.
                SetIsWaitAutoCreatFile(false);

                // Only applies when no trigger info is set and the group uses cycle trigger mode.
                // An absolute trigger time already earlier than now refuses the start with message
                // 1164.
                if (!run.m_TrigController.IsSetTrigInfo && GetOnLineGroupChannelManage().m_SoftSampleParam.IsCycleTrigMode())
                {
                    Channel.TimeCondition time = GetOnLineGroupChannelManage().m_SoftSampleParam.m_StartStoreParam.m_TimeCondition;
                    if (time.m_bUseAbTime && time.m_TrigTime < GetCurrentTime())
                    {
                        if (showMessageBox)
                        {
                            DHMsgBox.Show(1164);
                        }
                        return false;
                    }
                }

                bool bCheckPrjDiskSpace = true;
                // If one second of saved data exceeds m_NetMBytes, the project-drive check is
                // skipped. For example, 20 MB per second against an m_NetMBytes of 10 clears
                // bCheckPrjDiskSpace, and the reback branch below then applies.
                if (m_bEVLENORCustom && m_CSControlType == 2 && !m_bSendAllData)
                {
                    double dSaveMBytes = ReadOneSecondSaveBytes(GetRunChannelGroupManage(run)) / 1024d / 1024d;
                    if (dSaveMBytes > m_NetMBytes)
                    {
                        bCheckPrjDiskSpace = false;
                    }
                }

                // Each controller's need comes from m_NeedSampleTime. totalNeedSpace sums the raw
                // needs, while each controller is compared against its own need plus 1073741824.
                // For example, a need of 500 MB must fit in 500 MB plus 2^30 of free space, but
                // only 500 MB is added to the total.
                if (m_bEVLENORCustom && m_CSControlType != 0)
                {
                    int nSampleTimeSS = m_NeedSampleTime;
                    List<Channel_Key_Value> freeSpaceList = m_SearchInstrument.GetCSControlFreeSpace();
                    long totalNeedSpace = 0;
                    for (int i = 0; i < freeSpaceList.Count; i++)
                    {
                        long needSpace = ReadControlFreeSpaceNeeded(m_OnlineGroupChannelManage, freeSpaceList[i].m_strIP, nSampleTimeSS);
                        totalNeedSpace += needSpace;
                        needSpace += 1073741824L;

                        // A reported free space of -1 aborts the whole start with message 1384
                        // naming that controller's IP. Later controllers are not checked.
                        if (freeSpaceList[i].m_nValue3 == -1L)
                        {
                            if (showMessageBox)
                            {
                                DHMsgBox.Show(string.Format(MultiLanguage.GetText(1384), freeSpaceList[i].m_strIP));
                            }
                            return false;
                        }

                        if (needSpace > freeSpaceList[i].m_nValue3)
                        {
                            if (showMessageBox)
                            {
                                DHMsgBox.Show(string.Format(MultiLanguage.GetText(1385), freeSpaceList[i].m_strIP, nSampleTimeSS));
                            }
                            return false;
                        }
                    }

                    // The project drive is compared against the summed need without the
                    // per-controller headroom.
                    if (bCheckPrjDiskSpace)
                    {
                        long prjFreeSpace = m_Project.GetPrjDriverFreeSpace();
                        if (totalNeedSpace > prjFreeSpace)
                        {
                            if (showMessageBox)
                            {
                                DHMsgBox.Show(string.Format(MultiLanguage.GetText(1779), nSampleTimeSS));
                            }
                            return false;
                        }
                    }
                }

                // bCheckPrjDiskSpace can only be false from the data-rate test above. In a
                // continuing sample, the run's group is then marked as needing reback data.
                if (!bCheckPrjDiskSpace && IsContinuingSample(m_OnlineGroupChannelManage))
                {
                    ApplyNeedRebackData(GetRunChannelGroupManage(run), true);
                }

                SaveGlobalOption(m_ParamOperator, m_ParamOperator.m_FilePath);
                // Marks the start-in-progress window. It is cleared after the instrument call or
                // in the catch block.
                m_IsSamplingOrStoping = true;

                if (PrepareHandler != null)
                {
                    PrepareHandler(this, new PrePareEventArgs(bKeepSample, true));
                }

                WriteDebugLog("StartSample2");
                // The block size returned here is passed on to the instrument in
                // START_SAMPLE_PARAM.
                int nBlockSize = InitQueryPrepareSample();

                m_Assicate = true;
                SetScopeSampling(FetchCheckSampleStatus(m_SearchInstrument), false);

                long startTimeSecond = 0;
                long sampleNo = 0;
                float sampleFrequency = ReadSampleFrequency(GetRunChannelGroupManage(run));

                if (bKeepSample)
                {
                    // A collection that was ignoring its invalid range is switched back and its
                    // total count is recomputed before anything is read from it.
                    if (IsIgnoringInvalidRange(run.m_SampleDataCollect))
                    {
                        SetIgnoreInvalidRange(run.m_SampleDataCollect, false);
                        run.CheckTotalDataCount();
                    }

                    // For a continuing sample, sampleNo becomes the existing sample total and
                    // startTimeSecond comes from the last stored sample time. Both stay 0 in every
                    // other case.
                    if (IsContinuingSample(GetOnLineGroupChannelManage()))
                    {
                        long lastTimeBinary = ReadLastSampleTime(run.m_SampleDataCollect, 0);
                        sampleNo = GetTotalSampleCount(run.m_SampleDataCollect, sampleFrequency, -1);
                        DateTime lastTime = ToDateTimeFromBinary(lastTimeBinary);
                        DateTime date1 = new DateTime(1970, 1, 1, 0, 0, 0);
                        // Ticks divided by 10000000 gives whole seconds since 1970, minus a fixed
                        // 28800. For example, a last time of 1970-01-02 00:00 gives 86400 - 28800
                        // = 57600.
                        TimeSpan timeSpan = lastTime - date1;
                        //到起始时刻的时间 时间同步信息中的秒数是为得到UNIX时间截
                        startTimeSecond = timeSpan.Ticks / 10000000 - 8 * 3600;
                    }
                }

                // The same info object is handed to the online controller, the real-time task
                // center and SetHighSpeedSampleFilePath. m_LastSaveCount carries the continuing
                // sample count.
                Sample_Info info = new Sample_Info();
                info.m_IsKeepSample = bKeepSample;
                info.m_IsSampling = true;
                info.m_IsScopeSample = false;
                info.m_LastSaveCount = sampleNo;
                info.m_IsHighSpeedSample = m_SearchInstrument.IsHighSpeedSample();
                info.m_Dir = (string)GetRunDirectory(run);
                info.m_bComputerTime = MiddleData.m_bComputerTime;
                info.m_WriteIO = m_SearchInstrument;
                // High-speed sampling is forced off unless the online group is in continuous
                // sampling, even if the instrument reports it.
                if (!GetOnLineGroupChannelManage().IsContinueSample())
                {
                    info.m_IsHighSpeedSample = false;
                }

                StartOnLineSample(m_OnLineController, info);

                WriteDebugLog("StartSample5 ");
                m_RealTimeTaskCenter.Start(info);

                WriteDebugLog("StartSample7 ");
                PrepareSampleRun(m_Project, GetMaxSampleFrequency(m_OnlineGroupChannelManage), bKeepSample, sampleNo);

                WriteDebugLog("StartSample8 ");
                FireSignalChange();

                // Each handler is removed before it is added, so repeated starts on the same run
                // never attach it twice. Removing an absent delegate does nothing.
                run.m_TrigController.StateChangeEvent -= new TrigController.StateChangeHandle(TrigPauseStatusChange);
                run.m_TrigController.StateChangeEvent += new TrigController.StateChangeHandle(TrigPauseStatusChange);

                run.m_TrigController.EndTrigEvent -= new TrigController.EndTrigHandle(TrigEnd);
                run.m_TrigController.EndTrigEvent += new TrigController.EndTrigHandle(TrigEnd);

                run.m_TrigController.TextTipEvent -= new TrigController.ShowTextHandle(ShowTrigTip);
                run.m_TrigController.TextTipEvent += new TrigController.ShowTextHandle(ShowTrigTip);

                START_SAMPLE_PARAM param = new START_SAMPLE_PARAM();
                param.m_Trig = m_Project;
                param.m_bScope = false;
                param.m_strRunName = (string)GetRunShowName(run);
                param.m_strRunDir = GetRunInformation(run).RunDir;
                param.m_nBlockSize = nBlockSize;
                param.m_EventCollect = run.m_EventCollect;
                param.m_datacollect = run.m_SampleDataCollect;
                param.m_ActiveGroupChnManage = run.GetChannelGroupManage();
                param.m_ActiveAnalysisTime = (Analysis)GetRunTimeAnalysis(run);

                WriteDebugLog("StartSample9 ");
                // m_IsGetSampleTime records whether the machine sample time could be read into
                // m_SampleTime.
                m_IsGetSampleTime = m_SearchInstrument.GetMacSampleTime(out m_SampleTime);

                // Keep info is first applied with a zero offset. The continuing branch below
                // applies it again with sampleNo.
                ApplyKeepSampleInfo(run.m_SampleDataCollect, bKeepSample, 0L, sampleFrequency);
                int existSmpCount = 0;

                // Three cases follow. A continuing sample hands the instrument sampleNo and
                // startTimeSecond. Keeping without continuing reads the run's existing instant
                // count and zeroes the continue info. Not keeping only zeroes the continue info.
                if (bKeepSample)
                {
                    if (IsContinuingSample(GetOnLineGroupChannelManage()))
                    {
                        m_SearchInstrument.SetContinueSampleInfo(sampleNo, startTimeSecond);
                        ApplyKeepSampleInfo(run.m_SampleDataCollect, bKeepSample, sampleNo, sampleFrequency);
                    }
                    else
                    {
                        existSmpCount = run.GetExistSampleInstantCount();
                        ApplyContinueSampleInfo(m_SearchInstrument, 0L, 0L);
                    }
                }
                else
                {
                    ApplyContinueSampleInfo(m_SearchInstrument, 0L, 0L);
                }

                SetHighSpeedSampleFilePath(info);

                // The instrument result becomes the return value. The flags below are reset even
                // when it is false, and the view is locked only on success.
                bool bInstrRet = InstrumentStartSample(param, existSmpCount);
                string strDebugLog = "StartSample " + GetCurrentTime() + " Path: " + GetRunPath(run);
                WriteLogEntry(strDebugLog, ObdeVio.Utility.LogLevel.Info);
                WriteDebugLog("StartSample10 ");

                m_EnterStopSampleCount = 0;
                m_IsSamplingOrStoping = false;
                RefreshSampleStatus(m_SearchInstrument);

                if (bInstrRet)
                {
                    ChangeLockViewStatus(true);
                }

                return bInstrRet;
            }
            catch (System.Exception ex)
            {
                // This mirrors the normal-path reset. The full exception text is logged, and shown
                // only when showMessageBox is set.
                m_EnterStopSampleCount = 0;
                m_IsSamplingOrStoping = false;
                RefreshSampleStatus(m_SearchInstrument);
                if (showMessageBox)
                {
                    System.Windows.MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                }
                WriteLogEntry(ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                return false;
            }
 
        }

       

        /// <summary>
        /// Only checked when m_bUseClock is set. Mode 1 passes, mode 0 fails with message 1386,
        /// mode 2 fails with message 1387, and any other mode fails silently.
        /// </summary>
        private bool CheckSampleRatio(bool showMessageBox)
        {
            if (!m_bUseClock)
            {
                return true;
            }

            int mode = CheckSampleRatioValid(m_OnlineGroupChannelManage);
            if (mode == 1)
            {
                return true;
            }

            if (mode == 0)
            {
                if (showMessageBox)
                {
                    DHMsgBox.Show(1386);
                }
                return false;
            }

            if (mode == 2)
            {
                if (showMessageBox)
                {
                    DHMsgBox.Show(1387);
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 外部请求采集服务器停止采集
        /// </summary>
        public void InstantOneStopSample()
        {
            // This asks the search instrument to stop directly, bypassing the Stop path used by
            // StopSample.
            m_SearchInstrument.StopSample();
        }

        #region IMainController 成员
        /// <summary>
        /// 停止采集
        /// </summary>
        /// <param name="autoStop">是否自动停止</param>
        public void StopSample(bool autoStop = false)
        {
            // Stop is always called with true as its first argument. autoStop is passed through
            // unchanged.
            Stop(true, autoStop);
        }    

        #endregion
    }
}
