/*
 * Loads second-amplification parameters from a folder of spreadsheet files, but only when the
 * controller is not sampling or is doing scope sampling. LoadSecondAmp checks that every needed
 * file is in the folder, reads it with HeatFlowParamHelper and passes the channel and error lists
 * to LoadSecondAmpAllParamExcel. Before that, CheckExcelParam changes the range of each NI channel
 * whose range is not in the allowed list. The messages from the check and from the load are joined
 * and shown. The NI output data channel parameters are set again at the end of each load attempt,
 * even when it fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ObdeVio;
using Channel;
using AnalysisInterface;
using FenbeVel;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Windows;

namespace MainController
{
    public partial class ParamOperator : IParamOperator
    {
        /// <summary>
        /// 加载二次放大excel数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoadSecondAmp(string folderName)
        {
            bool returnvalue = false;
            // If sampling is running and it is not scope sampling, the method returns false before
            // the try block, so the finally step is skipped.
            if (m_MainConroller.IsSampling() && !m_MainConroller.IsScopeSample())
            {
                return false;
            }

            string[] saveFiles;
            try
            {
                // IsAllExist also fills saveFiles, and that same list is later used by Read and
                // CopyFiles.
                bool isAllExist = MSOffice.HeatFlowParamHelper.IsAllExist(folderName, out saveFiles);
                if(!isAllExist)
                {
                    // This early return is inside the try block, so the finally step still runs.
                    WpfUtil.WinMsgBox(18175, DHMsgBoxIcon.Warning);
                    return returnvalue;
                }
                MSOffice.HeatFlowParamHelper helper = new MSOffice.HeatFlowParamHelper(m_MainConroller.ShowTip, m_MainConroller.HideTip, IniCfgQuery.SecondAmpMeasureType);
                // Read must be called before GetExcelData and GetErrorData, which return what was
                // read.
                helper.Read(saveFiles, false);
                List<MSOffice.MeasureTempChanInfo> sisPressInfo;
                List<MSOffice.MeasureTempChanInfo> sisTempInfo;
                // GetExcelData gives the temperature list first and then the pressure list, the
                // opposite of how the variables are declared.
                helper.GetExcelData(out sisTempInfo, out sisPressInfo);
                List<MSOffice.MeasureTempChanInfo> detOutErrorPressInfo;
                List<MSOffice.MeasureTempChanInfo> detOutErrorTempInfo;
                List<MSOffice.MeasureTempChanInfo> detOutNotMeasInfo;
                List<List<MSOffice.MeasureTempChanInfo>> detOutFanSpeedInfo;
                List<MSOffice.MeasureTempChanInfo> detOutLiquidTempInfo;
                helper.GetErrorData(out detOutErrorTempInfo, out detOutErrorPressInfo, out detOutNotMeasInfo, out detOutFanSpeedInfo, out detOutLiquidTempInfo);

                // 检查载入数据是否正确
                string msg0;
                // This runs before the load and may change Rand on the same item objects, so
                // LoadSecondAmpAllParamExcel gets the changed ranges.
                CheckExcelParam(sisPressInfo, sisTempInfo, out msg0);
                MSOffice.HeatFlowParamHelper.CopyFiles(folderName, MSOffice.HeatFlowParamHelper.SecondAmpExcelFilePath, saveFiles, MSOffice.HeatFlowParamHelper.Get8301Files(MSOffice.HeatFlowParamHelper.SecondAmpExcelFilePath), false, true);
                string msg1;
                returnvalue = LoadSecondAmpAllParamExcel(sisPressInfo, sisTempInfo, detOutErrorTempInfo, detOutErrorPressInfo,
                detOutNotMeasInfo, detOutLiquidTempInfo, detOutFanSpeedInfo, out msg1);
                // A line break goes between the two messages only when both have text, so "A" and
                // "B" become "A", a new line, then "B".
                if (!string.IsNullOrEmpty(msg0) && !string.IsNullOrEmpty(msg1))
                {
                    msg0 += Environment.NewLine;
                }
                string msg2;
                if (!string.IsNullOrEmpty(msg0) || !string.IsNullOrEmpty(msg1))
                {
                    msg2 = msg0 + msg1;
                    ShowMessage(msg2);
                }
            }
            catch
            {
                // Any exception from reading, copying or loading makes the method return false,
                // and no message is shown.
                returnvalue = false;
            }
            finally
            {
                m_HardwareUser.GetNIControl().SetNIOutDataChannelParam();
            }

            return returnvalue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetMachineChannelIdList(List<HardChannel> lstHard, out List<int> lstMachineId, out List<int> lstChannelId)
        {
            // The two lists run side by side: position i in each one comes from lstHard[i], so an
            // index found in them is also an index into lstHard.
            lstMachineId = new List<int>();
            lstChannelId = new List<int>();
            foreach (HardChannel item in lstHard)
            {
                lstMachineId.Add(item.m_nMachineID);
                lstChannelId.Add(item.m_nMacChnID);
            }
        }
        
        /// <summary>
        /// string.Append
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AppendNewLine(StringBuilder sb, ref int lineCount, int maxCount)
        {
            // The call that brings lineCount up to maxCount also adds "......" once, and later
            // calls do nothing. For example, with maxCount 3, the calls at counts 0, 1 and 2 add
            // line breaks, and the third call also adds "......".
            if (lineCount < maxCount)
            {
                sb.AppendLine();
                lineCount++;
                if (lineCount >= maxCount)
                {
                    sb.Append("......");
                }
            }
        }

        /// <summary>
        /// 加载字符串
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AppendString(StringBuilder sb, string str, int lineCount, int maxCount)
        {
            // Uses the same limit as AppendNewLine, so no text is added after the "......".
            if (lineCount >= maxCount){return;}
            sb.Append(str);
        }

        /// <summary>
        /// 检查载入Excel参数的量程，不在可用量程中的使用第一个可用量程
        /// </summary>
        /// <param name="sisPressInfo">压力Excel参数</param>
        /// <param name="sisTempInfo">温度Excel参数</param>
        /// <param name="message">无法通过检测的错误信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckExcelParam(List<MSOffice.MeasureTempChanInfo> sisPressInfo, List<MSOffice.MeasureTempChanInfo> sisTempInfo, out string message)
        {
            message = "";
            // Exceptions are caught and dropped, so ranges already changed before an error keep
            // their new values.
            try 
            {
                List<MSOffice.MeasureTempChanInfo> pressInfo = new List<MSOffice.MeasureTempChanInfo>();
                foreach (MSOffice.MeasureTempChanInfo item in sisPressInfo)
                {
                    // Only NI channels are collected for the range check.
                    if (item.IsNIChannel)
                    {
                        pressInfo.Add(item);
                    }
                }
                List<MSOffice.MeasureTempChanInfo> tempInfo = new List<MSOffice.MeasureTempChanInfo>();
                foreach (MSOffice.MeasureTempChanInfo item in sisTempInfo)
                {
                    if (item.IsNIChannel)
                    {
                        tempInfo.Add(item);
                    }
                }
                List<MSOffice.MeasureTempChanInfo> mProInfo = new List<MSOffice.MeasureTempChanInfo>();
                mProInfo.AddRange(pressInfo);
                mProInfo.AddRange(tempInfo);
                
                // GetMachineChannelIdList builds its id lists from this list, so feachIndex can be
                // used directly as an index into it.
                List<HardChannel> hardChannelList = m_OnlineGroupChannelManage.GetAllOutDataChannel();
                HardwareSampleInfo hardwareSampleInfo = m_HardwareUser.GetNIControl().GetHardwareSampleInfo();
                List<int> lstMachineId;
                List<int> lstChannelId;
                GetMachineChannelIdList(hardChannelList, out lstMachineId, out lstChannelId);
                // Groups the items by the slot number of the hardware channel each one belongs to.
                Dictionary<int, List<MSOffice.MeasureTempChanInfo>> channelDic = new Dictionary<int, List<MSOffice.MeasureTempChanInfo>>();
                int feachIndex;
                foreach (MSOffice.MeasureTempChanInfo item in mProInfo)
                {
                    // Items that GetFeachIndex cannot match to an output data channel are skipped.
                    if (!MSOffice.SecondAmpExtension.GetFeachIndex(item, true, lstMachineId, lstChannelId, out feachIndex)) { continue; }
                    HardChannel hardChannel = hardChannelList[feachIndex];
                    ChannelInfo channelInfo = null;

                    // Looks through the sample info one entry at a time for the same channel id,
                    // to find the slot number. If no entry matches, the item is skipped.
                    foreach (var channelITem in hardwareSampleInfo.m_lstChannelInfo)
                    {
                        if(hardChannel.m_nChannelID.Equals(channelITem.m_nChannelID))
                        {
                            channelInfo = channelITem;
                            break;
                        }
                    }
                    if (channelInfo == null) { continue; }
                    int slotNum = channelInfo.m_nSlotNumber;
                    
                    if (channelDic.ContainsKey(slotNum))
                    {
                        channelDic[slotNum].Add(item);
                    }
                    else
                    {
                        channelDic.Add(slotNum, new List<MSOffice.MeasureTempChanInfo>() { item });
                    }
                }

                // 获取可用的量程
                List<string> ranges = new List<string>();
                // The allowed ranges come from text 52602, split at commas. The parts are not
                // trimmed, so a space after a comma stays part of the entry.
                string strExistRanges = MultiLanguage.GetText(52602);
                if (!string.IsNullOrEmpty(strExistRanges))
                {
                    // Split on a non-empty string always gives at least one part, so ranges[0]
                    // below always exists.
                    string[] listTemp = strExistRanges.Split(new char[] { ',' });
                    foreach (string item in listTemp)
                    {
                        ranges.Add(item);
                    }
                }
                else
                {
                    // When the text is empty, the allowed ranges are "1000" and "5000".
                    ranges.Add("1000");
                    ranges.Add("5000");
                }

                // 如果量程不在列表中则使用第一个
                string defRange = ranges[0];
                // The first allowed range is used as the default for every slot.
                foreach (int slotNum in channelDic.Keys)
                {
                    List<MSOffice.MeasureTempChanInfo> machinList = channelDic[slotNum];
                    for (int i = 0; i < machinList.Count; i++)
                    {
                        MSOffice.MeasureTempChanInfo temp1Machine = machinList[i];
                        // The match is an exact string comparison. For example, Rand "2000" with
                        // allowed ranges "1000" and "5000" is changed to "1000".
                        if (ranges.Contains(temp1Machine.Rand))
                        {
                            continue;
                        }
                        else
                        {
                            temp1Machine.Rand = defRange;
                        }
                    }
                }
            }
            catch
            { }
        }
    }
}
