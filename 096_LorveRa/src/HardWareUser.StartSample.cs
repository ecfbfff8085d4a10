/*
 * Starts a sampling run on the hardware and, at the end of each instant, decides whether another
 * instant should follow. StartSample records the instant index and the series start index, then
 * StartSampleEx configures the hardware and starts it. It then marks the run as sampling, queues
 * two thread-pool workers for saving/sync and trigger processing, and starts the sensor.
 * CheckStopSampleAndInstantSample writes the store events for an instant, polls until the sensor
 * has received the expected amount or sampling stops, and zeroes the per-group receive counts. It
 * then reports through EventTrigEnd whether to restart and with which parameters. m_nInstantIndex,
 * m_nContinueInstantIndex and m_StartSampleParam carry state between the two.
 */
using System;
using System.Collections.Generic;
using Channel;
using System.Diagnostics;
using System.Threading;
using Common;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

using System.Windows;
using Algorithm;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// Blocks the calling thread until the instant's data is fully received or sampling stops,
        /// then raises EventTrigEnd with the restart decision; the index passed in is the one
        /// reported, while m_nInstantIndex may be advanced here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckStopSampleAndInstantSample(int nInstantIndex)
        {
            // Read before the wait, so the instant count used in the restart decision reflects the
            // group state at the moment the instant ended.
            int nInstantCount = GroupGetTotalTrigCount(m_OnlineGroupChannelManage);
            WriteStoreEvent(nInstantIndex, 0L);
            WriteStoreTrigEvent(nInstantIndex);
            WriteEndStoreEvent(nInstantIndex);

            // Expected total across groups; for example an instant size of 1000 plus an out size
            // of 200 gives 1200 when the controller reports amp-second mode.
            long nTotalCount = GroupGetTotalInstantSize(m_OnlineGroupChannelManage);
            if (m_MainController.IsAmpSecond())
            {
                nTotalCount += GroupGetOutInstantSize(m_OnlineGroupChannelManage);
            }

            List<ChannelGroup> lstGroup = m_OnlineGroupChannelManage.GetAllChannelGroup();
            // With no groups the restart decision below is discarded, though the end event is
            // still raised.
            bool bHasGroup = true;
            if (lstGroup.Count == 0)
                bHasGroup = false;

            bool bNeedStart = false;
            START_SAMPLE_PARAM sampleParam = default(START_SAMPLE_PARAM);
            bool bReceiveAll = false;
            // Polls every 200 ms; if sampling is stopped before the count is reached, bReceiveAll
            // stays false and no restart is requested.
            while (m_CheckSampleStatus.IsSampling())
            {
                long nReceiveCount = m_OnlineSensor.GetReceiveCount();
                if (nReceiveCount >= nTotalCount)
                {
                    bReceiveAll = true;
                    break;
                }
                DebugWriteLine("CheckStopSampleAndInstantSample Wait");
                System.Threading.Thread.Sleep(200);
            }

            // A restart is only decided when every expected sample arrived while sampling was active.
            if (bReceiveAll)
            {
                // A zero instant count requests a restart but leaves sampleParam at its default
                // value, not the stored start parameters.
                if (nInstantCount == 0)
                {
                    bNeedStart = true;
                }
                // Instants taken since the series' first start, this one included, are counted
                // against the instant count; a follow-up start is decided while some remain.
                else if (m_nInstantIndex + 1 - m_nContinueInstantIndex < nInstantCount)
                {
                    // Example: series started at index 3, current index 4, instant count 3 gives 4
                    // + 1 - 3 = 2 < 3, so a start follows at index 5; at index 5 the value is 3
                    // and the series ends.
                    sampleParam = m_StartSampleParam;
                    bNeedStart = false;
                    // In continuous-sample mode the parameters are still passed on, but no start
                    // is requested and the index is not advanced.
                    if (!m_OnlineGroupChannelManage.IsContinueSample())
                    {
                        m_nInstantIndex++;
                        // The follow-up start is forced to a block size of 1024 with scope mode
                        // off, whatever the first start used.
                        sampleParam.m_nBlockSize = 1024;
                        sampleParam.m_bScope = false;
                        bNeedStart = true;
                    }
                }
            }

            if (!bHasGroup)
                bNeedStart = false;

            // Receive counts are zeroed only after the wait, so the next instant's comparison
            // against nTotalCount starts from zero.
            for (int i = 0; i < lstGroup.Count; i++)
            {
                m_OnlineSensor.m_DicReceiveCount[lstGroup[i].GetChannelGroupID()] = 0L;
            }

            // Out-data groups are reset only when the controller supports out data and only for
            // groups that are linked.
            if (IsSupportOutData(m_MainController))
            {
                List<ChannelGroup> lstOutGroup = m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup();
                for (int i = 0; i < lstOutGroup.Count; i++)
                {
                    if (ChannelGroupIsLink(lstOutGroup[i]))
                    {
                        m_OnlineSensor.m_DicReceiveCount[lstOutGroup[i].GetChannelGroupID()] = 0L;
                    }
                }
            }

            // Subscribers receive the decision and parameters; the start itself is left to them.
            if (this.EventTrigEnd != null)
            {
                Common.TrigSampleEndEventArgs args = new Common.TrigSampleEndEventArgs(nInstantIndex);
                args.bNeedStart = bNeedStart;
                args.startparam = sampleParam;
                this.EventTrigEnd(this, args);
            }
            DebugWriteLine("CheckStopSampleAndInstantSample Stop");
        }
        /// <summary>
        /// Returns true only when the hardware reports a start result of 1 and no exception is
        /// thrown; any exception is logged and yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool StartSampleEx(START_SAMPLE_PARAM startparam)
        {
            bool hr = true;
            // Data is sent back online unless the group manager stores locally only.
            m_bOnlineRebackData = !IsLocalStoreOnly(m_OnlineGroupChannelManage);
            if (startparam.m_EventCollect == null)
                m_bSetSampleTime = false;
            Debug.WriteLine("StartSample ********************************************" + DateTime.Now.ToString());
            m_LastReceiveDateTime = DateTime.Now;
            try
            {
                // When only out data is handled, the continuous-sample flag keeps its previous
                // value.
                if (!m_bOnlyOutData)
                    m_bContinueSample = m_OnlineGroupChannelManage.IsContinueSample();
                m_StartSampleParam = startparam;
          

                ResetParamChangeStatus();
                StatusSetScopeSample(m_CheckSampleStatus, startparam.m_bScope);
                if (startparam.m_EventCollect != null)
                    EventSetReceive(startparam.m_EventCollect, true);
                m_SALT_FOG = "";
                m_bCurrentValrolorSaveStatus = false;
                DebugWriteLine("m_CheckSampleStatus StartSample");

                // Blocks in 50 ms steps until at least one channel group exists; with none, this
                // call does not return.
                while (m_OnlineGroupChannelManage.GetAllChannelGroup().Count == 0)
                {
                    System.Threading.Thread.Sleep(50);
                }
                m_TrigEvent.Reset();
                m_SaveSourceDataEvent.Reset();
                if (m_DataOutToValrolor.IsStart())
                {
                    ValrolorStopTrans(m_DataOutToValrolor);
                }

                if (m_OnlineDateBaseAlarm != null)
                {
                    m_OnlineDateBaseAlarm.ClearAlarm();
                    m_OnlineDateBaseAlarm.Reset();
                }
                
                // Synchronized transfer is chosen only when the status is cleared, that is,
                // outside continuous-sample mode: store type 2 selects 1, any other selects 0; in
                // continuous mode the previous setting is kept.
                if (startparam.m_ActiveGroupChnManage != null)
                {
                    SetHLSample(m_HardWareControl, 1);
                    bool bClearStatus = true;
                    if (m_OnlineGroupChannelManage.IsContinueSample())
                        bClearStatus = false;
                    if (m_DicNoDataInfo != null) m_DicNoDataInfo.Clear();
                    if(bClearStatus)
                    {                      
                        if (m_StartSampleParam.m_ActiveGroupChnManage.GetStoreType() == 2)
                        {
                            m_HardWareControl.SetUseSynchTrans(1);
                        }
                        else
                        {
                            m_HardWareControl.SetUseSynchTrans(0);
                        }
                    }

                }
                else
                {

                    // bClearStatus is always true here, so without an active group manager
                    // synchronized transfer is always turned off.
                    bool bClearStatus = true;
                    if (bClearStatus)
                    {
                        m_HardWareControl.SetUseSynchTrans(0);
                    }

                }

                // Runs in every case, so its value replaces the one set in the active-group
                // branch.
                if (m_MainController.IsSupportHLSample())
                {
                    SetHLSample(m_HardWareControl, 1);
                }
                else
                {
                    SetHLSample(m_HardWareControl, 0);
                }
                // Third-party sync is only used for a trigger of type TrigValrolor when no start time
                // was given.
                if ((startparam.m_Trig as TrigValrolor) != null && startparam.m_StartSampleTime == DateTime.MinValue)
                {
                    m_HardWareControl.SetIsUseWithOtherMachine(1);
                    SendTrigInfo(startparam.m_Trig as TrigValrolor);

                }
                else
                {
                    m_HardWareControl.SetIsUseWithOtherMachine(0);
                }
                // A block size of 1 turns on the Valrolor status and forces synchronized transfer,
                // overriding the setting chosen above.
                if (startparam.m_nBlockSize ==1)
                {
                    m_CheckSampleStatus.m_ValrolorStatus.m_IsEnable = true;
                    m_HardWareControl.SetUseSynchTrans(1);
                }
                // A block size of 16 passes the software store type to the hardware; the error
                // code is not checked.
                if (startparam.m_nBlockSize == 16)
                {
                    int hwRebackMode = m_OnlineGroupChannelManage.m_SoftSampleParam.GetStoreType();
                    int errorCode;
                    m_HardWareControl.SetStoreType(hwRebackMode, out errorCode);
                }
                ExtraInterface.ExtraInterface.InitDataInfoDeal(m_OnLineAnalysisTime.GetAllDesSignals());
                int nStartResult;
                // The current m_nInstantIndex set by StartSample is passed as the instant number
                // for this run.
                m_HardWareControl.StartSample(startparam.m_strRunName, m_nInstantIndex, startparam.m_nBlockSize, out nStartResult);
                hr = nStartResult == 1;
                m_OnlineSensor.m_AnalysisDataQueue.Clear();
                StatusSetSampleStatus(m_CheckSampleStatus, true);
                // The save/sync worker is queued right after the status is marked as sampling.
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(SaveAndSyncData), this);
                m_ProcessTrigQueue.Clear();
                m_SaveDataQueue.Clear();

                // The trigger worker is queued after the trigger and save queues are cleared.
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(JudgeTrig), this);
                m_bJudgeTrig = true;
                m_CheckSampleStatus.m_bCOMAllow = true;
                SensorStart(m_OnlineSensor, !IsLocalAnalysis(m_MainController), m_MainController.IsAmpSecond());
                
            }
            catch (Exception ex)
            {
                // The log timestamp carries milliseconds so entries from rapid restarts stay
                // ordered.
                DHRealLogManage.WriteLog(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), "CheckLogError.txt", ex.Message, "", ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                hr = false;
            }
            // These values and the tip are cleared after every start attempt, whether it succeeded
            // or failed.
            m_PBZ40_CONTROL = "";
            m_ADG_1000_51_CONTROL = "";
            m_TEMP_JUFU = "";
            m_TEMP_SANMU = "";
            if (!m_bOnlyOutData)
                ShowTip("");
            return hr;
        }
        /// <summary>
        /// Sends the run directory to the hardware as soft parameter 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownRunDir(String runDir)
        {
            HwSetUpSoftParam(m_HardWareControl, 0, runDir);
        }
        /// <summary>
        /// Keeps the data count locally in m_nLastDataCount and forwards it with the sample time to
        /// the hardware.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetContinueSampleInfo(long nDataCount, long tmSample)
        {
            m_nLastDataCount = nDataCount;
            HwSetContinueTestCount(m_HardWareControl, nDataCount, tmSample);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StartSample(START_SAMPLE_PARAM startparam, int nInstantIndex)
        {
            bool hr;
            // A follow-up start comes with the index CheckStopSampleAndInstantSample advanced to and
            // keeps the series' start index, so its instant count check measures instants taken
            // since the series' first start; any other start begins a new series.
            if (nInstantIndex != m_nInstantIndex)
                m_nContinueInstantIndex = nInstantIndex;
            m_nInstantIndex = nInstantIndex;
            hr = StartSampleEx(startparam);
            return hr;
        }

      
        /// <summary>
        /// Thread-pool entry point; the state object must be the HardWareUser whose trigger queue
        /// is to be processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void JudgeTrig(object o)
        {
            HardWareUser dd = (HardWareUser)o;
            dd.ProcessTrigDataQueue();
        }
        /// <summary>
        /// Thread-pool entry point; the state object must be the HardWareUser whose data is saved
        /// and checked for sync.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveAndSyncData(object o)
        {
            HardWareUser dd = (HardWareUser)o;
            dd.SaveAndCheckDataSync();
        }
    }
}
