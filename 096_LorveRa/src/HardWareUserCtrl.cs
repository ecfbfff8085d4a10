/*
 * Moves sampled data through two polling worker loops and ends sampling when a save fails.
 * ProcessTrigDataQueue drains m_ProcessTrigQueue, hands each sample to the trigger object if there
 * is one, and forwards it to m_SaveDataQueue. SaveAndCheckDataSync drains that queue, saves
 * through m_OnlineSensor, lets the trigger trim or judge each block, and passes samples to the
 * sensor's analysis queue. Both loops run while m_CheckSampleStatus.IsSampling(), poll every 10
 * ms, and set an event on exit (m_TrigEvent, m_SaveSourceDataEvent). After its loop,
 * SaveAndCheckDataSync fixes the final data count and may record a stop event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using Algorithm;
using Channel;
using Common;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IWriteIO, IMTS
    {
        /// <summary>
        /// 处理触发存储区数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessTrigDataQueue()
        {
            List<SampleData> saveData = null;
            while (m_CheckSampleStatus.IsSampling())
            {
                // Each pass takes the whole batch that has built up since the last poll.
                saveData = m_ProcessTrigQueue.GetAllData();

                // m_Trig is read once per batch, so every sample in the batch takes the same
                // branch.
                if (m_StartSampleParam.m_Trig == null)
                {
                    foreach (SampleData poData in saveData)
                    {
                        // Once sampling ends, the rest of the batch is not forwarded.
                        if (!m_CheckSampleStatus.IsSampling())
                        {
                            break;
                        }
                        m_SaveDataQueue.AddData(poData);
                    }
                }
                else
                {
                    foreach (SampleData poData in saveData)
                    {
                        if (!m_CheckSampleStatus.IsSampling())
                        {
                            break;
                        }
                        // The trigger receives each sample before it is placed on the save queue.
                        m_StartSampleParam.m_Trig.PutInSampleData(poData);
                        m_SaveDataQueue.AddData(poData);
                    }
                }
                Thread.Sleep(10);
            }

            // Set only after the loop exits, so a waiter on m_TrigEvent knows this thread has
            // finished.
            m_TrigEvent.Set();
            DebugWriteLine("ProcessTrigDataQueue Thread Exist");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveAndCheckDataSync()
        {
            // bSaveError stops further saving after the first failure, while samples still reach
            // the trigger judge and analysis queue; bStopSave turns every later sample into a log
            // write only.
            bool bSaveError = false;
            bool bStopSave = false;
            bool bJudgeTrig = false;
            bool bCheckRate = false;
            int nSaveLen = 0;
            string strExceptionInfo = null;
            long nbegpos = 0;
            float poSampleFreq = 0;

            List<SampleData> poAllData = null; //从队列取出整秒及补秒数据
            while (m_CheckSampleStatus.IsSampling())
            {
                poAllData = m_SaveDataQueue.GetAllData();
                // After end data, batches are only logged until sampling stops, and NeedEndSample
                // is not called again.
                if (bStopSave)
                {
                    for (int nDataIndex = 0; nDataIndex < poAllData.Count; nDataIndex++)
                    {
                        WriteDataSourceLayerLog(poAllData[nDataIndex]);
                    }
                    Thread.Sleep(10);
                    continue;
                }

                bJudgeTrig = false;
                // Trigger judging is decided once per batch and needs a data collector, zero group
                // IDs, active sampling without an exception stop, and a trigger object.
                if ((m_StartSampleParam.m_datacollect != null) && (m_OnlineGroupChannelManage.GetAllGroupID() == 0)
                    && m_CheckSampleStatus.IsSampling() && !m_CheckSampleStatus.IsExceptStop() && (m_StartSampleParam.m_Trig != null))
                {
                    bJudgeTrig = true;
                }

                foreach (SampleData sampleData in poAllData)
                {
                    if (bStopSave)
                    {
                        WriteDataSourceLayerLog(sampleData);
                        continue;
                    }

                    if (m_StartSampleParam.m_datacollect != null)
                    {
                        bCheckRate = false;
                        // Without reback data, the rate check depends on the message ID: 1, 6 and
                        // 14 always; 5 only in multi-hardware mode for a group ID the group
                        // manager does not know; others never. With reback data every sample is
                        // checked.
                        if (!m_bOnlineRebackData)
                        {
                            int nMsgID = sampleData.m_nMessageID;
                            switch (nMsgID)
                            {
                                case 1:
                                case 6:
                                case 14:
                                    bCheckRate = true;
                                    break;
                                case 5:
                                    if (m_IsMultiHardWareManage && !m_OnlineGroupChannelManage.ExistGroupId(sampleData.m_nChannelGroupID))
                                    {
                                        bCheckRate = true;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            bCheckRate = true;
                        }

                        if (!bSaveError)
                        {
                            if (bJudgeTrig)
                            {
                                // Positions are made relative to m_nLastDataCount. A block at 1000
                                // with m_nLastDataCount 200 is checked at 800. The length is
                                // replaced only when CheckSaveCount returns true.
                                nSaveLen = sampleData.GetDataLen(0);
                                if (m_StartSampleParam.m_Trig.CheckSaveCount(sampleData.GetDataPos(0) - m_nLastDataCount, ref nSaveLen))
                                {
                                    sampleData.SetDataLen(nSaveLen);
                                }
                            }

                            // SaveMachineData returns a status string, and IsJudgeStatus decides
                            // whether it means success.
                            strExceptionInfo = m_OnlineSensor.SaveMachineData(sampleData, bCheckRate);
                            // The end sample is still saved and passed on before the stop takes
                            // effect.
                            if (sampleData.IsEndData())
                            {
                                bStopSave = true;
                            }
                            // A failed save sets bSaveError, so later samples skip saving, and
                            // DealSaveException ends the run.
                            if (!IsJudgeStatus(strExceptionInfo))
                            {
                                bSaveError = true;
                                DealSaveException(strExceptionInfo);
                            }
                        }
                    }

                    if (bJudgeTrig)
                    {
                        // Runs even after a save error, using the length that may have been
                        // trimmed above.
                        m_StartSampleParam.m_Trig.JudgeNewRun(sampleData.GetDataPos(0) - m_nLastDataCount, sampleData.GetDataLen(0));
                    }
                    if (m_OnlineSensor != null)
                    {
                        // Every sample reached here goes to analysis, whether or not it was saved.
                        this.m_OnlineSensor.m_AnalysisDataQueue.AddData(sampleData);
                    }
                }

                // -1 marks the normal end, unlike the -2 used for save errors.
                if (bStopSave)
                {
                    NeedEndSample(-1);
                }
                Thread.Sleep(10);
            }

            // The end position and rate come from the active analysis time when m_bValrolorTrig is
            // set, and from the sensor's analysis time otherwise.
            if (m_CheckSampleStatus.m_bValrolorTrig)
            {
                AnalysisTime poAnalTime = m_StartSampleParam.m_ActiveAnalysisTime as AnalysisTime;
                nbegpos = poAnalTime.m_nSaveCount;
                poSampleFreq = poAnalTime.m_fltSampleFreq;
            }
            else
            {
                nbegpos = m_OnlineSensor.m_AnalysisTime.m_nSaveCount;
                poSampleFreq = m_OnlineSensor.m_AnalysisTime.m_fltSampleFreq;
            }

            if ((m_StartSampleParam.m_datacollect != null) && m_StartSampleParam.m_datacollect.IsExistData())
            {
                List<DATAPOS> poDataPos = null;
                if (m_StartSampleParam.m_datacollect.GetExistDataInfo(poSampleFreq, 0L, nbegpos, out poDataPos))
                {
                    // nbegpos moves to the end of the last existing segment. A segment at 5000
                    // holding 1000 points gives 6000.
                    nbegpos = poDataPos[poDataPos.Count - 1].nPerDataCount + poDataPos[poDataPos.Count - 1].nTotalDataPos;
                }
                m_StartSampleParam.m_datacollect.SetTotalDataCount(poSampleFreq, nbegpos);
            }

            // This test uses the field m_bJudgeTrig, not the per-batch local bJudgeTrig.
            if (!m_CheckSampleStatus.IsExceptStop() && m_bWriteEvent && (m_StartSampleParam.m_EventCollect != null) && (m_StartSampleParam.m_Trig != null))
            {
                bool bAddEvent = false;
                // Without trigger judging, the stop event needs stored data. With it, only
                // continuous sampling qualifies, and then only while no trigger storing is in
                // progress, or when the Valrolor save status is on.
                if (!m_bJudgeTrig)
                {
                    bAddEvent = m_StartSampleParam.m_datacollect.IsExistData();
                }
                else if (m_StartSampleParam.m_datacollect.IsContinueSample())
                {
                    if (m_CheckSampleStatus.m_bValrolorTrig)
                    {
                        bAddEvent = m_bCurrentValrolorSaveStatus;
                    }
                    else
                    {
                        bAddEvent = !m_StartSampleParam.m_Trig.GetTriggerState();
                    }
                }

                if (bAddEvent)
                {
                    // The event time is the first start-sample value, converted to a DateTime.
                    DateTime dtStart = Convert.ToDateTime(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    // The stop event is placed at nbegpos - 1, the last data position, and is
                    // marked as non-manual and not a start.
                    m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent
                    {
                        m_nEventPos = (nbegpos - 1),
                        m_DateTime = dtStart,
                        m_fltSampleFreq = poSampleFreq,
                        m_bStart = false,
                        m_nEventType = 1,
                        m_bManual = false,
                    });
                    m_StartSampleParam.m_EventCollect.SetReceive(false);
                    // RemoveEvent is given nbegpos, one past the stop event just added.
                    m_StartSampleParam.m_EventCollect.RemoveEvent(nbegpos);
                }
            }

            // Signals waiters on m_SaveSourceDataEvent only after the final count and any stop
            // event have been written.
            m_SaveSourceDataEvent.Set();
            DebugWriteLine("SaveAndCheckDataSync Thread Exist");
        }

        /// <summary>
        /// 处理存储异常情况
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DealSaveException(string strError)
        {
            // A status that IsJudgeStatus accepts returns here, so only real errors end sampling.
            if (IsJudgeStatus(strError))
            {
                return;
            }

            // Ends sampling with code -2, which sets error ends apart from normal ends.
            NeedEndSample(-2);
            // The message box is shown only when IsExistClientControl() is false.
            if (!IsExistClientControl())
            {
                System.Windows.Forms.MessageBox.Show(strError);
            }
        }

    }
}
