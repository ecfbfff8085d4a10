/*
 * Handles hardware events: stamping the sample start time, copying playback data from an unmanaged
 * buffer into analysis storage, and recording store start and end events. SetSampleTime turns the
 * device's seconds value into a local DateTime in binary form and passes it to the online analysis
 * timer and the data collector. The three Write methods read that value back through
 * m_datacollect.GetStartSample to timestamp the SampleEvent objects they add to m_EventCollect.
 * The two start-event writers then reset m_Trig; the end-event writer does not.
 */
using System;
using System.Windows.Forms;

using Algorithm;
using AxDHHardWareLib;
using Common;
using System.Diagnostics;
using ExtraInterface;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Channel;
namespace LorveRa
{
    public partial class HardWareUser : Common.IHardWareCtrl, Algorithm.IMTS, Algorithm.IWriteIO
    {
        /// <summary>
        /// Only message types 0, 5, 10, 17, 19, 20 and 21 get past the switch. Type 7 gets past
        /// only when m_bOnlyOutData is set, and every other type returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSampleTime(AxDHHardWareLib._IRenbeToEvents_SampleDataChange64Event e)
        {
            switch (e.nMessageType)
            {
                case 0:
                case 5:
                case 10:
                case 17:
                case 19:
                case 20:
                case 21:
                    break;
                case 7:
                    if (!m_bOnlyOutData)
                    {
                        return;
                    }
                    break;
                default:
                    return;
            }
            // Once a time has been set, continuous sampling keeps it. Outside continuous sampling,
            // each accepted message overwrites it.
            if (m_bSetSampleTime && m_bContinueSample)
            {
                return;
            }
            // Seconds are scaled by 10,000,000 DateTime ticks per second and then shifted by the
            // tick count of 1970-01-01. For example, sampleTime 60 gives that offset plus
            // 600,000,000 ticks, one minute later.
            long ticks = (e.sampleTime * 10000000L) + 621355968000000000L;
            long sampleTime = 0L;
            DateTime time;
            try
            {
                // The DateTime constructor throws when the ticks fall outside its range, and the
                // catch then uses the current time. ToLocalTime treats this Unspecified value as
                // UTC.
                time = new DateTime(ticks);
                time = time.ToLocalTime();
                // ToBinary keeps the Local kind, so DateTime.FromBinary in the Write methods
                // restores the same local time.
                sampleTime = time.ToBinary();
            }
            catch (Exception)
            {
                time = DateTime.Now;
                time = time.ToLocalTime();
                sampleTime = time.ToBinary();
            }
            this.m_bSetSampleTime = true;
            long firstTrigTime = m_OnLineAnalysisTime.GetFirstTriggerTime();
            // The analysis start time is set only when it differs from the first trigger time.
            if (sampleTime != firstTrigTime)
            {
                m_OnLineAnalysisTime.SetStartSampleOK(sampleTime);
            }
            // SetStartSample needs a data collector; without one only the analysis start time is
            // updated.
            if (m_StartSampleParam.m_datacollect == null)
            {
                return;
            }
            // The time is stored under nBlockIndex, which is the index the Write methods later
            // pass to GetStartSample.
            m_StartSampleParam.m_datacollect.SetStartSample(e.nBlockIndex, sampleTime, true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_HardWareControl_RebackDataChange(object sender, AxDHHardWareLib._IRenbeToEvents_RebackDataChange64Event e)
        {
            // Reback events are ignored until both reback objects exist and the reback status flag
            // is on.
            if ((m_RebackAnalysisTime == null) || (m_RebackGroupChannelmanage == null) || (!this.m_bRebackDataStatus))
            {
                return;
            }
            Stopwatch watch = new Stopwatch();
            watch.Start();
            SampleData data = new SampleData();
            DateTime time = new DateTime(e.sampleTime * 10000000L + 621355968000000000L);
            data.m_nTrigBlockIndex = e.blockIndex;
            data.m_nMessageID = e.messageType;
            data.m_nChannelGroupID = e.nChannelGroupID;
            data.m_nChannelStyle = e.channelStyle;
            data.m_nMachineID = e.nMachineID;
            data.m_nMacChnID = e.nChannelID;
            data.SetChnCount(e.totalCount);
            data.SetReceiveCount(e.receiveCount);
            data.m_nTotalBytesCount = e.nBufferCount;
            // The buffer is exactly nBufferCount bytes long, and Marshal.Copy fills all of it from
            // the unmanaged pointer the event supplies.
            data.m_SampleData = new byte[data.m_nTotalBytesCount];
            if (data.m_SampleData != null)
            {
                Marshal.Copy((IntPtr) e.rebackDataPoint, data.m_SampleData, 0, data.m_nTotalBytesCount);
                try
                {
                    // The message ID picks where the bytes go. Types 3 and 18 also move the
                    // group's position to start plus per-channel count, so start 1000 with 500
                    // points gives 1500. Types 4 and 22 differ only in their final flag, and any
                    // other type is copied and then dropped.
                    switch (data.m_nMessageID)
                    {
                        case 3:
                            m_RebackAnalysisTime.SaveAnalogRebackData(e.nChannelGroupID, 0, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
                            m_RebackGroupChannelmanage.ChangeExistBackCount(e.nChannelGroupID, data.GetStartPos(0) + data.GetPerChnCount(0));
                            break;
                        case 4:
                            m_RebackAnalysisTime.SaveStaticData(data.m_nChannelGroupID, data.m_nChannelStyle, data.m_nMachineID, data.m_nMacChnID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData, data.m_nTotalBytesCount, true);
                            break;
                        case 11:
                            m_RebackAnalysisTime.SaveAnalogRebackData(e.nChannelGroupID, e.nMachineID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
                            break;
                        case 18:
                            m_RebackAnalysisTime.SaveAnalogRebackData(e.nChannelGroupID, e.nChannelID, 0, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
                            m_RebackGroupChannelmanage.SetStartPos(e.nChannelGroupID, data.GetStartPos(0) + data.GetPerChnCount(0));
                            break;
                        case 22:
                            m_RebackAnalysisTime.SaveStaticData(data.m_nChannelGroupID, data.m_nChannelStyle, data.m_nMachineID, data.m_nMacChnID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData, data.m_nTotalBytesCount, false);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Save errors show a message box only when no client control exists; otherwise
                    // they are swallowed.
                    if (!this.IsExistClientControl())
                    {
                        MessageBox.Show(exception.Message);
                    }
                }
                data.Clear();
            }
            data = null;
            watch.Stop();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteStoreEvent(int nInstantIndex, long nEventPos)
        {
            // WriteStoreEvent needs the event collector, the data collector and the trigger. It
            // adds a start event of type 1 at the given position, timestamped with the start time
            // stored for that instant index, and then reinitializes the trigger.
            if ((this.m_StartSampleParam.m_EventCollect == null) || (this.m_StartSampleParam.m_datacollect == null))
            {
                return;
            }
            if (this.m_StartSampleParam.m_Trig == null)
            {
                return;
            }
            SampleEvent event1 = new SampleEvent();
            event1.m_fltSampleFreq = this.GetSampleParam().GetInstantSampleFreq();
            event1.m_bManual = false;
            event1.m_nInstantIndex = nInstantIndex;
            event1.m_DateTime = DateTime.FromBinary(this.m_StartSampleParam.m_datacollect.GetStartSample(nInstantIndex));
            event1.m_bStart = true;
            event1.m_nEventPos = nEventPos;
            event1.m_nEventType = 1;
            event1.m_strEvent = "";
            this.m_StartSampleParam.m_EventCollect.AddEvent(event1);
            this.m_StartSampleParam.m_Trig.Initialize();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteStoreTrigEvent(int nInstantIndex)
        {
            if ((this.m_StartSampleParam.m_EventCollect == null) || (this.m_StartSampleParam.m_datacollect == null))
            {
                return;
            }
            if (this.m_StartSampleParam.m_Trig == null)
            {
                return;
            }
            // The trigger start event is skipped when m_bPositive is set, when the trigger mode is
            // 0, or when grouping is in use.
            SampleParam param = this.GetSampleParam();
            if (param.m_bPositive)
            {
                return;
            }
            if (param.m_nSampleTrigMode == 0)
            {
                return;
            }
            if (this.IsUseGrouping())
            {
                return;
            }
            // Its position is the configured delay point count, not a position passed in, and its
            // type is 3.
            this.m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent { m_fltSampleFreq = this.GetSampleParam().GetInstantSampleFreq(), m_bManual = false, m_nInstantIndex = nInstantIndex, m_DateTime = DateTime.FromBinary(this.m_StartSampleParam.m_datacollect.GetStartSample(nInstantIndex)), m_bStart = true, m_nEventPos = param.GetDelayPoints(), m_nEventType = 3, m_strEvent = ""});
            this.m_StartSampleParam.m_Trig.Initialize();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteEndStoreEvent(int nInstantIndex)
        {
            if ((this.m_StartSampleParam.m_EventCollect == null) || (this.m_StartSampleParam.m_datacollect == null))
            {
                return;
            }
            if (this.m_StartSampleParam.m_Trig == null)
            {
                return;
            }
            // WriteEndStoreEvent adds the matching end event with m_bStart false, and it leaves
            // the trigger as it is.
            float single1 = 0f;
            int num = 0;
            // Both values come out through out parameters, so their starting values of zero are
            // replaced.
            this.m_OnlineGroupChannelManage.GetInstantSampleLongTime(out single1, out num);
            DateTime time = DateTime.FromBinary(this.m_StartSampleParam.m_datacollect.GetStartSample(nInstantIndex));
            // The position num - 1 is the index of the last of num points, so 2048 points gives
            // 2047. The frequency comes from the group manager rather than from the sample
            // parameters.
            this.m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent { m_nEventPos = num - 1, m_DateTime = time, m_nInstantIndex = nInstantIndex, m_fltSampleFreq = single1, m_bStart = false, m_nEventType = 1, m_bManual = false });
        }

    }
}
