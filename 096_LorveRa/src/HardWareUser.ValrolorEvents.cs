/*
 * Turns channel status records into SampleEvent entries in the start-sample event collection, and
 * raises the end-of-sample notification. MakeValrolorEvent reads one Channel_Key_Value and picks a
 * branch by its status code; statuses it does not list add nothing. Each branch takes the sample
 * frequency from the online group channel manager, the base time from the data collection, and the
 * position from the key's m_nValue3. Statuses 15 and 26 also work out a fast-store folder name and
 * register a project file for it with the main controller's project. NeedEndSample raises
 * EventEndSample and marks the stop as automatic when its id is -1.
 */
using System;
using System.Diagnostics;
using Common;
using Channel;
using Algorithm;
using ExtraInterface;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObdeVio;

namespace LorveRa
{
    /// <summary>
    /// 硬件用户类
    /// </summary>
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// 根据通道状态生成采样事件
        /// </summary>
        /// <param name="key"></param>
        void MakeValrolorEvent(Channel_Key_Value key)
        {
            // Both collections are required: m_EventCollect receives the event and m_datacollect
            // supplies the start time, so the method does nothing until both are set.
            if (null == m_StartSampleParam.m_EventCollect)
                return;
            if (null == m_StartSampleParam.m_datacollect)
                return;
            SampleEvent traceEvt;
            // The key's m_nValue3 is used as the sample position. It becomes the event position
            // and, for statuses 15 and 26, the time offset of the fast-store file.
            long nPos = key.m_nValue3;
            switch (key.m_bStatus)
            {
                // These four statuses always give a start event at exactly nPos, labelled with
                // text Str0667.
                case 5:
                case 7:
                case 11:
                case 12:
                    traceEvt = new SampleEvent();
                    traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                    traceEvt.m_bManual = false;
                    // GetStartSample(0) is read as a DateTime.ToBinary value and turned back into
                    // a DateTime with FromBinary.
                    traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    traceEvt.m_bStart = true;
                    traceEvt.m_nEventPos = nPos;
                    traceEvt.m_SurveyIndex = key.m_nMacChnID;
                    traceEvt.m_nEventType = key.m_bStatus;
                    traceEvt.m_strEvent = MultiLanguage.GetText("Str0667");
                    m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);
                    break;
                // Start or end depends on the key's channel group ID. Only 1 means start. End
                // events are placed one sample earlier, so nPos 1000 gives position 999.
                case 6:
                case 8:
                case 9:
                case 10:
                case 14:
                case 28:
                    traceEvt = new SampleEvent();
                    traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                    traceEvt.m_bManual = false;
                    traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    traceEvt.m_bStart = (1 == key.m_nChannelGroupID);
                    if (traceEvt.m_bStart)
                        traceEvt.m_nEventPos = nPos;
                    else
                        traceEvt.m_nEventPos = nPos - 1;
                    traceEvt.m_nEventType = key.m_bStatus;
                    traceEvt.m_SurveyIndex = key.m_nMacChnID;
                    traceEvt.m_strEvent = MultiLanguage.GetText("Str0667");
                    m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);
                    break;
                // Unlike the other branches, statuses 13 and 24 set neither m_SurveyIndex nor
                // m_strEvent. Instead they write a trace line such as "Zero 13 status True pos
                // 1000".
                case 13:
                case 24:
                    traceEvt = new SampleEvent();
                    traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                    traceEvt.m_bManual = false;
                    traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    traceEvt.m_bStart = (1 == key.m_nChannelGroupID);
                    if (traceEvt.m_bStart)
                        traceEvt.m_nEventPos = nPos;
                    else
                        traceEvt.m_nEventPos = nPos - 1;
                    traceEvt.m_nEventType = key.m_bStatus;
                    object[] param = new object[6];
                    param[0] = "Zero ";
                    param[1] = key.m_bStatus;
                    param[2] = " status ";
                    param[3] = traceEvt.m_bStart;
                    param[4] = " pos ";
                    param[5] = nPos;
                    Trace.WriteLine(string.Concat(param));
                    m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);
                    break;
                // Start events at nPos labelled Str0674. The event is marked manual only when the
                // key's machine ID is 1.
                case 16:
                case 18:
                    traceEvt = new SampleEvent();
                    traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                    traceEvt.m_bManual = false;
                    traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    traceEvt.m_bStart = true;
                    traceEvt.m_nEventPos = nPos;
                    traceEvt.m_SurveyIndex = key.m_nMacChnID;
                    traceEvt.m_nEventType = key.m_bStatus;
                    if (1 == key.m_nMachineID)
                    {
                        traceEvt.m_bManual = true;
                    }
                    traceEvt.m_strEvent = MultiLanguage.GetText("Str0674");
                    m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);
                    break;
                // Same start/end rule as statuses 6–28 above, but labelled Str0674.
                case 17:
                case 19:
                case 20:
                case 21:
                case 25:
                case 27:
                    traceEvt = new SampleEvent();
                    traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                    traceEvt.m_bManual = false;
                    traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    traceEvt.m_bStart = (1 == key.m_nChannelGroupID);
                    if (traceEvt.m_bStart)
                        traceEvt.m_nEventPos = nPos;
                    else
                        traceEvt.m_nEventPos = nPos - 1;
                    traceEvt.m_SurveyIndex = key.m_nMacChnID;
                    traceEvt.m_nEventType = key.m_bStatus;
                    traceEvt.m_strEvent = MultiLanguage.GetText("Str0674");
                    m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);
                    break;
                // Statuses 22 and 23 always give a start event at nPos.
                case 22:
                case 23:
                    traceEvt = new SampleEvent();
                    traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                    traceEvt.m_bManual = false;
                    traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                    traceEvt.m_bStart = true;
                    traceEvt.m_nEventPos = nPos;
                    traceEvt.m_SurveyIndex = key.m_nMacChnID;
                    traceEvt.m_nEventType = key.m_bStatus;
                    traceEvt.m_strEvent = MultiLanguage.GetText("Str0674");
                    m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);
                    break;
                case 15:
                case 26:
                    // Any exception in this branch is discarded and the method returns normally.
                    // If the throw comes after AddEvent, the event stays in the collection even
                    // though no file was registered.
                    try
                    {
                        traceEvt = new SampleEvent();
                        traceEvt.m_fltSampleFreq = m_OnlineGroupChannelManage.GetSampleFreq();
                        traceEvt.m_bManual = false;
                        traceEvt.m_DateTime = DateTime.FromBinary(m_StartSampleParam.m_datacollect.GetStartSample(0));
                        traceEvt.m_bStart = (1 == key.m_nChannelGroupID);
                        if (traceEvt.m_bStart)
                            traceEvt.m_nEventPos = nPos;
                        else
                            traceEvt.m_nEventPos = nPos - 1;
                        traceEvt.m_nEventType = key.m_bStatus;

                        // Status 15 ignores bFreeRun. For status 26, an m_nMacChnID of 1 selects
                        // the Auto folder, and any other value selects the Hand folder.
                        bool bFreeRun = (1 == key.m_nMacChnID);
                        string szDirPath = "HandFastStoreData";
                        // Status 15 always uses the Valrolor folder. Status 26 uses the Auto folder in
                        // free-run mode and the Hand folder otherwise.
                        if (15 == key.m_bStatus)
                            szDirPath = "ValrolorFastStoreData";
                        else if (bFreeRun)
                            szDirPath = "AutoFastStoreData";

                        RunInfo runInfo = default(RunInfo);
                        DateTime fileTime = default(DateTime);
                        string strFile = null;
                        if (traceEvt.m_bStart)
                        {
                            runInfo = m_MainController.GetIProject().GetActiveRunInfo();
                            // The file time is the start time plus nPos divided by the sample
                            // frequency, in seconds. For example, nPos 5000 at 1000 Hz is 5
                            // seconds after start. The name is the folder prefix, then the machine
                            // ID plus one, then this time as yyyy-MM-dd HH-mm-ss, so machine 0
                            // gives "...FastStoreData1_" followed by the time. Only start events
                            // carry the name; end events keep a null m_strEvent.
                            fileTime = traceEvt.m_DateTime.AddSeconds(nPos / traceEvt.m_fltSampleFreq);
                            strFile = szDirPath + (key.m_nMachineID + 1).ToString() + "_" + fileTime.ToString("yyyy-MM-dd HH-mm-ss");
                            traceEvt.m_strEvent = strFile;
                        }
                        m_StartSampleParam.m_EventCollect.AddEvent(traceEvt);

                        if (traceEvt.m_bStart)
                        {
                            // The FastData directory under the run directory is created only if it
                            // is absent. The project file path is FastData\name\name.dhprj.
                            Directory.CreateDirectory(runInfo.RunDir + "FastData\\");
                            string strFileName = runInfo.RunDir + "FastData\\" + strFile + "\\" + strFile + ".dhprj";
                            // The registered time is moved back by the high delay time in seconds.
                            // For example, 5 seconds after start with a delay of 2 registers 3
                            // seconds after start.
                            fileTime = fileTime.AddSeconds(-m_OnlineGroupChannelManage.GetSampleParam().m_HighDelayTime);
                            m_MainController.GetIProject().AddFastStoreData(strFileName, fileTime.ToBinary());
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    break;
                // Statuses not listed above leave the collection unchanged.
                default:
                    return;
            }
        }


        /// <summary>
        /// The args are built with false, and m_AutoStop is set only when id is -1. The null check
        /// skips raising the event when nothing has subscribed.
        /// </summary>
        protected void NeedEndSample(int id)
        {
            StopSampleEventArgs args = new StopSampleEventArgs(false);
            if (id == -1)
            {
                args.m_AutoStop = true;
            }
            if (this.EventEndSample != null)
            {
                this.EventEndSample(this, args);
            }
        }
    }
}
