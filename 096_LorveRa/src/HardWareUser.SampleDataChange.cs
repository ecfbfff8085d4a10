/*
 * Turns the hardware control's SampleDataChange callback into stored or forwarded sample data.
 * While sampling runs, m_HardWareControl_SampleDataChange builds a SampleData header with
 * InitEventInfo and keeps the shared no-data group map m_DicNoDataInfo up to date. It then either
 * hands the data to DealSampleData or copies the unmanaged buffer and saves it through
 * m_OnlineSensor. Once sampling has stopped, DealAfterStopSampleData still stores re-sent lost
 * data and a few channel styles. MakeValrolorEvent writes save-state changes into the event table,
 * and GetNoDataInfo returns a copy of the no-data map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Algorithm;
using Common;
using System.Windows.Forms;
using AxDHHardWareLib;
using System.Windows.Media.Animation;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// 针对特殊需要采集信号做特殊事件,把相关事件信息存到一个事件表中
        /// </summary>
        /// <param name="isContinueTrig"></param>
        /// <param name="bSave"></param>
        /// <param name="nPos"></param>
        /// <param name="nCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MakeValrolorEvent(bool isContinueTrig, bool bSave, long nPos, int nCount)
        {//VALROLOR 特殊事件生成
            // bAddEvet decides whether any event is produced at all; bStartSave then chooses
            // between a start event and a stop event.
            bool bAddEvet = false;
            bool bStartSave = true;
            SampleEvent oEvent = null;
            // Both collections are required: the event collection receives the event and the data
            // collection supplies its start time.
            if (null == m_StartSampleParam.m_EventCollect || null == m_StartSampleParam.m_datacollect)
                return;

            // On the first call the state is only recorded; a start event is made only if saving
            // is already on, because there is no earlier save to end.
            if (m_bFirstDealValrolorStatus)
            {
                m_bCurrentValrolorSaveStatus = bSave;
                if (bSave)
                {
                    bAddEvet = true;
                    bStartSave = true;
                }
                m_bFirstDealValrolorStatus = false;
            }
            else if (m_bCurrentValrolorSaveStatus != bSave)
            {//存储状态改变
                // Later calls act only on a change, and the new kind is the opposite of the old
                // state. Example: previous false, bSave true gives bStartSave true, so a start
                // event is made.
                bAddEvet = true;
                bStartSave = !m_bCurrentValrolorSaveStatus;
                m_bCurrentValrolorSaveStatus = bSave;
            }

            if (!bAddEvet)
                return;

            oEvent = new SampleEvent();
            oEvent.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
            oEvent.m_bManual = false;
            // The start time is kept as a binary DateTime value, so DateTime.FromBinary restores
            // it.
            oEvent.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
            if (bStartSave)
            {
                oEvent.m_bStart = true;
                oEvent.m_nEventPos = nPos;
            }
            else
            {
                oEvent.m_bStart = false;
                // A stop event is placed one position before nPos; for example, nPos 1000 gives
                // 999.
                oEvent.m_nEventPos = nPos - 1;
            }
            // Event type 6 marks a continuous trigger and 5 any other trigger.
            if (isContinueTrig)
                oEvent.m_nEventType = 6;
            else
                oEvent.m_nEventType = 5;

            if (bStartSave)
            {
                oEvent.m_strEvent = ObdeVio.MultiLanguage.GetText(667);
                m_StartSampleParam.m_EventCollect.AddEvent(oEvent);
            }
            else
            {
                oEvent.m_strEvent = ObdeVio.MultiLanguage.GetText(668);
                // A stop event is stored only for continuous triggers; otherwise it is built but
                // not added.
                if (isContinueTrig)
                    m_StartSampleParam.m_EventCollect.AddEvent(oEvent);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected SampleData InitEventInfo(_IRenbeToEvents_SampleDataChange64Event e)
        {
            // Only header fields are copied here; callers fill m_SampleData themselves when they
            // need the bytes.
            SampleData oSampleData = new SampleData();

            string[] vGroupID = null;
            int i = 0; int nGroupID = 0;
            oSampleData.m_nTrigBlockIndex = e.nBlockIndex;
            oSampleData.m_nMessageID = e.nMessageType;
            oSampleData.m_nChannelGroupID = e.nGroupID;
            oSampleData.m_nChannelStyle = e.nChannelStyle;
            oSampleData.SetTotalDataCount(e.nTotalDataCount);
            oSampleData.SetPerChnCount(e.nDataCountPerChannel);
            oSampleData.m_nTotalBytesCount = e.nBufferCount;
            oSampleData.m_nMacChnID = e.nChannelID;
            oSampleData.m_nMachineID = e.nMachineID;
            // For message types 0, 20 and 21, strNoDataGroupID is a '|'-separated list of group
            // numbers, and parts that are not numbers are skipped. For example, "1|x|3" gives [1,
            // 3].
            switch (e.nMessageType)
            {
                case 0:
                case 20:
                case 21:
                    vGroupID = e.strNoDataGroupID.Split('|');
                    if (null != vGroupID)
                    {
                        for (i = 0; i < vGroupID.Length; i++)
                        {
                            if (int.TryParse(vGroupID[i], out nGroupID))
                            {//分组编号， 支持这样传输：“1|2|3|4”
                                oSampleData.m_lstNoDataGroupID.Add(nGroupID);
                            }
                        }
                    }
                    break;
            }
            return oSampleData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DealAfterStopSampleData(_IRenbeToEvents_SampleDataChange64Event e)
        {
            SampleData oSampleData;
            IntPtr oPointer;
            byte[] vByte;
            // Events are ignored until the object is initialised.
            if (!m_bInit)
                return;

            // Messages 9 and 13 are re-sent lost data, stored only while m_bRebackLostDataStatus
            // is set. nBufferCount bytes are copied out of the unmanaged pointer, and the active
            // analysis time is passed when one exists.
            if (m_bRebackLostDataStatus && (e.nMessageType == 9 || e.nMessageType == 13))
            {//补传数据
                oSampleData = InitEventInfo(e);
                oPointer = (IntPtr)e.varSampleData;
                vByte = new byte[e.nBufferCount];
                Algorithm.ProcessStoreData.ReadBytesFromPointer(oPointer, 0, vByte, 0, e.nBufferCount);
                oSampleData.m_SampleData = vByte;
                if (null == m_StartSampleParam.m_ActiveAnalysisTime)
                    m_OnlineSensor.SaveLostData(null, oSampleData);
                else
                    m_OnlineSensor.SaveLostData(m_StartSampleParam.m_ActiveAnalysisTime, oSampleData);
                return;
            }

            // After a stop, only message type 1 is handled apart from the lost-data case above.
            if (e.nMessageType != 1)
                return;

            // Styles 4, 8 and 12 are queued to the GPS data queue; style 6 is saved directly, and
            // its arrival time is kept in m_LastRebackAudioTime.
            switch (e.nChannelStyle)
            {
                case 4:
                case 8:
                case 12:
                    oSampleData = InitEventInfo(e);
                    oPointer = (IntPtr)e.varSampleData;
                    vByte = new byte[e.nBufferCount];
                    Algorithm.ProcessStoreData.ReadBytesFromPointer(oPointer, 0, vByte, 0, e.nBufferCount);
                    oSampleData.m_SampleData = vByte;
                    m_OnlineSensor.m_GPSDataQueue.AddData(oSampleData);
                    break;
                case 6:
                    m_LastRebackAudioTime = DateTime.Now;
                    oSampleData = InitEventInfo(e);
                    oPointer = (IntPtr)e.varSampleData;
                    vByte = new byte[e.nBufferCount];
                    Algorithm.ProcessStoreData.ReadBytesFromPointer(oPointer, 0, vByte, 0, e.nBufferCount);
                    oSampleData.m_SampleData = vByte;
                    m_OnlineSensor.SaveMachineData(oSampleData, true);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_HardWareControl_SampleDataChange(object sender, _IRenbeToEvents_SampleDataChange64Event e)
        {
            bool bDeal = false;
            SampleData vSampleData = null;
            IntPtr pPointer;
            byte[] vByte = null;
            Dictionary<int, DateTime> vDicNoDataInfo = null;
            string strError = null;

            // When sampling has stopped, the message goes to the after-stop handler instead of the
            // main path.
            if (!m_CheckSampleStatus.IsSampling())
            {
                DealAfterStopSampleData(e);
                return;
            }

            vSampleData = InitEventInfo(e);
            // bDeal set to true sends the message on to the shared timing and saving steps below.
            // Type 1 with style 6, type 15 and type 16 are finished inside their cases.
            switch (e.nMessageType)
            {
                case 0:
                    // Groups already known keep their first no-data time, new groups get the
                    // current time, and groups no longer listed drop out. Example: old {1:t0,
                    // 2:t0} with message "2|3" becomes {2:t0, 3:now}.
                    if (vSampleData.m_lstNoDataGroupID.Count > 0)
                    {//部分无数据
                        vDicNoDataInfo = new Dictionary<int, DateTime>();
                        for (int i = 0; i < vSampleData.m_lstNoDataGroupID.Count; i++)
                            vDicNoDataInfo[vSampleData.m_lstNoDataGroupID[i]] = DateTime.Now;
                        foreach (int nGroupID in m_DicNoDataInfo.Keys)
                        {
                            if (vDicNoDataInfo.ContainsKey(nGroupID))
                                vDicNoDataInfo[nGroupID] = m_DicNoDataInfo[nGroupID];
                        }
                        // The field gets a new dictionary instead of being edited in place;
                        // GetNoDataInfo copies whichever dictionary it reads.
                        m_DicNoDataInfo = vDicNoDataInfo;
                    }
                    else
                    {
                        m_DicNoDataInfo = new Dictionary<int, DateTime>();
                    }
                    bDeal = true;
                    break;
                case 1:
                    // Style 6 data is copied and saved here and goes no further; every other style
                    // takes the shared path.
                    if (e.nChannelStyle != 6)
                    {
                        bDeal = true;
                        break;
                    }
                    pPointer = (IntPtr)e.varSampleData;
                    vByte = new byte[e.nBufferCount];
                    Algorithm.ProcessStoreData.ReadBytesFromPointer(pPointer, 0, vByte, 0, e.nBufferCount);
                    vSampleData.m_SampleData = vByte;
                    m_OnlineSensor.SaveMachineData(vSampleData, true);
                    break;
                case 15:
                    // Types 15 and 16 pass the raw pointer and group string to m_AnalysisMTS and
                    // nothing more; they are dropped when it is null.
                    if (null != m_AnalysisMTS)
                    {//输入通道无数据
                        m_AnalysisMTS.AddDHSampleData((int)e.nTotalDataCount, e.nDataCountPerChannel,
                            e.nBufferCount, (IntPtr)e.varSampleData, e.strNoDataGroupID);
                    }
                    break;
                case 16:
                    if (m_AnalysisMTS != null)
                        m_AnalysisMTS.AddRealSampleData(e.nBufferCount, (IntPtr)e.varSampleData, e.strNoDataGroupID);
                    break;
                default:
                    bDeal = true;
                    break;
            }
            if (!bDeal)
                return;

            // NeedStopSample fires only when ordering is on, the total count has reached
            // m_NeedStopSample and the status check agrees. Processing of this block continues
            // after the event.
            if (m_bOrder && e.nTotalDataCount >= m_NeedStopSample && m_CheckSampleStatus.IsNeedStopSample())
            {
                if (null != NeedStopSample)
                    NeedStopSample.Invoke(this, null);
            }

            // The receive time, sample time and total count are updated before the save decision,
            // so both branches below see the new values.
            m_LastReceiveDateTime = DateTime.Now;
            SetSampleTime(e);
            SetRecTotalDataCount(e);

            if (null == m_StartSampleParam.m_datacollect || m_StartSampleParam.m_datacollect.IsPauseSave())
            {
                // Without a data collector, or while saving is paused, DealSampleData gets the
                // header-only SampleData.
                DealSampleData(e, vSampleData);
                return;
            }

            pPointer = (IntPtr)e.varSampleData;
            // m_nTotalBytesCount is e.nBufferCount, copied in InitEventInfo, so the whole event
            // buffer is copied.
            vSampleData.m_SampleData = new byte[vSampleData.m_nTotalBytesCount];
            Algorithm.ProcessStoreData.ReadBytesFromPointer(pPointer, 0, vSampleData.m_SampleData, 0, vSampleData.m_nTotalBytesCount);
            strError = m_OnlineSensor.SaveMachineData(vSampleData, true);
            // The error string from SaveMachineData goes to DealSaveException, then the sample
            // buffer is released with Clear.
            DealSaveException(strError);
            vSampleData.Clear();
        }
        #region IMTS 成员
        /// <summary>
        /// 获取无数据通道与时间对应关系
        /// </summary>
        /// <returns>无数据通道与时间对应关系</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<int, DateTime> GetNoDataInfo()
        {
            Dictionary<int, DateTime> vDicInfo = new Dictionary<int, DateTime>();
            // The field is read once, so the loop walks a single dictionary even if the field is
            // replaced meanwhile. The copy lets callers change the result without touching
            // m_DicNoDataInfo.
            Dictionary<int, DateTime> vNoDataInfo = m_DicNoDataInfo;
            foreach (KeyValuePair<int, DateTime> kv in vNoDataInfo)
            {
                vDicInfo[kv.Key] = kv.Value;
            }
            return vDicInfo;
        }
        #endregion
    }
}
