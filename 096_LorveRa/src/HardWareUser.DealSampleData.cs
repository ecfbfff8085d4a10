/*
 * Handles the 64-bit sample-data event for the hardware user. DealSampleData copies the native
 * buffer into the SampleData and routes it by message ID. Depending on the case it goes to the
 * online analysis queue, the save queue, the trigger-processing queue, the trigger object or the
 * machine-data saver. WriteStoreEvent records the start of storage at most once while
 * m_bWriteEvent is set, using a lock shared by concurrent callers. SetRecTotalDataCount tells the
 * data collector the expected data count, worked out from the event's counts. All three read the
 * shared sampling state in m_CheckSampleStatus, m_StartSampleParam, m_bJudgeTrig and
 * m_bOnlyOutData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AxDHHardWareLib;
using Common;
using Channel;
using Algorithm;

#pragma warning disable 3021
#pragma warning restore 1591,1572,1573
namespace LorveRa
{
    public partial class HardWareUser : Common.IHardWareCtrl, Algorithm.IMTS, Algorithm.IWriteIO
    {
        #region Private Method

        /// <summary>
        /// Every branch first copies m_nTotalBytesCount bytes from e.varSampleData into a new
        /// array, so the routed SampleData holds its own bytes rather than an address. The switch
        /// uses data.m_nMessageID, not e.nMessageType, so the caller must have filled data to match
        /// the event.
        /// </summary>
        private void DealSampleData(AxDHHardWareLib._IRenbeToEvents_SampleDataChange64Event e, SampleData data)
        {
            IntPtr pData;

            int t;

            t = data.m_nMessageID;

            switch (t)
            {
                case 0:
                case 5:
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    pData = (IntPtr)e.varSampleData;
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    // These checks run in order and the first match returns. With the 5953F/8303
                    // flag set, group 0 goes only to analysis and never writes a store event, even
                    // when a trigger is active.
                    if (m_b5953FAnd8303 && (data.m_nChannelGroupID == 0))
                    {
                        m_OnlineSensor.m_AnalysisDataQueue.AddData(data);

                        return;
                    }

                    // In trigger mode the block feeds both the trigger and analysis but is neither
                    // saved nor marked by a store event here.
                    if (m_CheckSampleStatus.m_bValrolorTrig && (m_StartSampleParam.m_Trig != null))
                    {
                        m_StartSampleParam.m_Trig.PutInSampleData(data);
                        m_OnlineSensor.m_AnalysisDataQueue.AddData(data);

                        return;
                    }

                    // Scope sampling only displays data, so it skips storage entirely.
                    if (m_CheckSampleStatus.IsSampling()
                        && m_CheckSampleStatus.IsScopeSample())
                    {
                        m_OnlineSensor.m_AnalysisDataQueue.AddData(data);

                        return;
                    }

                    // The store event is written before the first block enters a save or trigger
                    // queue. Later calls return at once while m_bWriteEvent stays true.
                    WriteStoreEvent(e.nBlockIndex);
                    // m_bJudgeTrig sends blocks to trigger judging instead of saving them
                    // directly.
                    if (!m_bJudgeTrig)
                    {
                        m_SaveDataQueue.AddData(data);
                    }
                    else
                    {
                        m_ProcessTrigQueue.AddData(data);
                    }

                    break;

                // In the 64-bit event varSampleData is the buffer address for every ID. The copy reads
                // from that address.
                case 7:
                case 12:
                    pData = (IntPtr)e.varSampleData;
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    // The trigger takes precedence: when both a trigger and a data collector
                    // exist, only the trigger receives the block. Analysis gets it either way
                    // further down.
                    if (m_CheckSampleStatus.m_bValrolorTrig && (m_StartSampleParam.m_Trig != null))
                    {
                        m_StartSampleParam.m_Trig.PutInSampleData(data);
                    }
                    else if (m_StartSampleParam.m_datacollect != null)
                    {
                        SensorSaveMachineData(m_OnlineSensor, data, true);
                    }

                    // For IDs 7 and 12 a store event is written only in output-data-only mode
                    // during non-scope sampling.
                    if (m_bOnlyOutData
                        && m_CheckSampleStatus.IsSampling()
                        && (!m_CheckSampleStatus.IsScopeSample()))
                    {
                        WriteStoreEvent(e.nBlockIndex);
                    }

                    m_OnlineSensor.m_AnalysisDataQueue.AddData(data);
                    break;

                case 10:
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    pData = (IntPtr)e.varSampleData;
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    // Unlike IDs 7 and 12, ID 10 writes the store event on any non-scope sampling.
                    if (m_CheckSampleStatus.IsSampling()
                        && (!m_CheckSampleStatus.IsScopeSample()))
                    {
                        WriteStoreEvent(e.nBlockIndex);
                    }

                    if (m_StartSampleParam.m_datacollect != null)
                    {
                        SensorSaveMachineData(m_OnlineSensor, data, true);
                    }

                    m_OnlineSensor.m_AnalysisDataQueue.AddData(data);
                    break;

                case 17:
                case 21:
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    pData = (IntPtr)e.varSampleData;
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    // For IDs 17 and 21 (and 19 below) scope sampling goes only to analysis.
                    // Otherwise the block is stored through the save queue and never reaches
                    // analysis.
                    if (m_CheckSampleStatus.IsSampling()
                        && m_CheckSampleStatus.IsScopeSample())
                    {
                        m_OnlineSensor.m_AnalysisDataQueue.AddData(data);
                    }
                    else
                    {
                        WriteStoreEvent(e.nBlockIndex);
                        m_SaveDataQueue.AddData(data);
                    }

                    break;

                case 19:
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    pData = (IntPtr)e.varSampleData;
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    if (m_CheckSampleStatus.IsSampling()
                        && m_CheckSampleStatus.IsScopeSample())
                    {
                        m_OnlineSensor.m_AnalysisDataQueue.AddData(data);
                    }
                    else
                    {
                        WriteStoreEvent(e.nBlockIndex);
                        m_SaveDataQueue.AddData(data);
                    }

                    break;

                case 20:
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    pData = (IntPtr)e.varSampleData;
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    // ID 20 may write the store event but never saves through the save queue; the
                    // block always goes to analysis.
                    if (m_CheckSampleStatus.IsSampling()
                        && (!m_CheckSampleStatus.IsScopeSample()))
                    {
                        WriteStoreEvent(e.nBlockIndex);
                    }

                    m_OnlineSensor.m_AnalysisDataQueue.AddData(data);
                    break;

                // Unlisted IDs never write a store event; they only save machine data when a
                // collector exists, then go to analysis.
                default:
                    data.m_SampleData = new byte[data.m_nTotalBytesCount];
                    pData = (IntPtr)e.varSampleData;
                    ProcessStoreData.ReadBytesFromPointer(pData, 0, data.m_SampleData,
                        0, data.m_nTotalBytesCount);

                    if (m_StartSampleParam.m_datacollect != null)
                    {
                        SensorSaveMachineData(m_OnlineSensor, data, true);
                    }

                    m_OnlineSensor.m_AnalysisDataQueue.AddData(data);
                    break;
            }
        }

        /// <summary>
        /// Writes the store event once, under double-checked locking on m_bWriteEvent, first
        /// logging keep-sample info in the data collector when it reports some.
        /// </summary>
        private void WriteStoreEvent(int nBlockIndex)
        {
            // Unlocked fast path. The recheck inside the lock stops two threads that both passed
            // here from writing twice.
            if (m_bWriteEvent)
            {
                return;
            }

            lock (m_lock)
            {
                if (m_bWriteEvent)
                {
                    return;
                }

                bool bFind;

                long q;

                float l;

                DateTime x;

                long time;

                bFind = false;
                // q stays 0 when there is no data collector, so the overload then receives 0.
                q = 0L;

                if (m_StartSampleParam.m_datacollect != null)
                {
                    // bFind decides whether a keep-sample record is added. q and l come back from
                    // the collector and are passed on unchanged.
                    m_StartSampleParam.m_datacollect.GetKeepSampleInfo(out bFind, out q,
                        out l);

                    if (bFind)
                    {
                        // The time is stored as the binary form of a local DateTime. ToBinary
                        // keeps the Local kind, so DateTime.FromBinary can restore it.
                        x = DateTime.UtcNow;
                        x = x.ToLocalTime();
                        time = x.ToBinary();

                        m_StartSampleParam.m_datacollect.AddKeepSampleInfo(q, time, l,
                            DateTime.UtcNow.ToString(), true);
                    }
                }

                // With m_bJudgeTrig set the overload is not called, yet the flag below is still
                // set, so later calls return early either way.
                if (!m_bJudgeTrig)
                {
                    WriteStoreEvent(nBlockIndex, q);
                }

                // The flag is set last inside the lock, so the fast-path check sees true only
                // after the work above is finished.
                m_bWriteEvent = true;
            }
        }

        /// <summary>
        /// Updates the collector's expected total data count from the event. It does nothing
        /// without a data collector or for message types other than 0, 5 and 7.
        /// </summary>
        private void SetRecTotalDataCount(
            AxDHHardWareLib._IRenbeToEvents_SampleDataChange64Event e)
        {
            int t;

            float converTime = 0;

            long startTime;

            int l = 0;

            bool bFind;

            List<ChannelGroup> listSourceDataChn;

            if (m_StartSampleParam.m_datacollect == null)
            {
                return;
            }

            t = e.nMessageType;
            if (t == 0)
            {
                bFind = m_StartSampleParam.m_datacollect.IsContinueSample();
                if (bFind)
                {
                    // Continuous sampling passes the active groups' frequency and the sum of the
                    // event's counts, for example 4096 + 1024 = 5120.
                    m_StartSampleParam.m_datacollect.SetAndCheckTotalDataCount(
                        GroupGetSampleFreq(m_StartSampleParam.m_ActiveGroupChnManage), e.nTotalDataCount +
                            e.nDataCountPerChannel);

                    return;
                }

                m_OnlineGroupChannelManage.GetInstantSampleLongTime(out converTime,
                    out l);

                // Instant sampling multiplies the per-block value l by the block number plus one,
                // so block 0 counts as one block. For example, l = 1000 and nBlockIndex = 2 give
                // 3000.
                startTime = l * (e.nBlockIndex + 1);
                m_StartSampleParam.m_datacollect.SetAndCheckTotalDataCount(converTime,
                    startTime);
            }
            else if (t == 5)
            {
                // Type 5 uses the frequency of the event's own group. In the non-continuous branch
                // below, converTime is overwritten by the instant-sample value.
                converTime = GroupGetSampleFreqOf(m_StartSampleParam.m_ActiveGroupChnManage, e.nGroupID);

                bFind = m_StartSampleParam.m_datacollect.IsContinueSample();
                if (bFind)
                {
                    m_StartSampleParam.m_datacollect.SetAndCheckTotalDataCount(converTime,
                        e.nTotalDataCount + e.nDataCountPerChannel);
                }
                else
                {
                    m_OnlineGroupChannelManage.GetInstantSampleLongTime(out converTime,
                        out l);
                    startTime = l * (e.nBlockIndex + 1);
                    m_StartSampleParam.m_datacollect.SetAndCheckTotalDataCount(converTime,
                        startTime);
                }
            }
            else if (t == 7)
            {
                bFind = m_StartSampleParam.m_datacollect.IsContinueSample();
                if (bFind == false)
                {
                    m_OnlineGroupChannelManage.GetInstantSampleLongTime(out converTime,
                        out l);
                    startTime = l * (e.nBlockIndex + 1);
                    m_StartSampleParam.m_datacollect.SetAndCheckTotalDataCount(converTime,
                        startTime);

                    return;
                }

                // Continuous type 7 updates the count only in output-data-only mode; otherwise it
                // leaves the count as it is.
                if (m_bOnlyOutData)
                {
                    listSourceDataChn = m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup();

                    // With no output-data source group there is no frequency to use, so nothing is
                    // updated.
                    if (listSourceDataChn.Count <= 0)
                    {
                        return;
                    }

                    // The first source group's frequency stands for all of them.
                    m_StartSampleParam.m_datacollect.SetAndCheckTotalDataCount(
                        listSourceDataChn[0].GetSampleParam().GetSampleFreq(),
                        e.nTotalDataCount + e.nDataCountPerChannel);
                }
            }
        }
        #endregion Private Method
    }
}
