/*
 * Writes the second-amplifier settings of the online channels back into the second-amplifier Excel
 * parameter files, and lets the user pick a folder to load such settings from.
 * SaveSecondAmpAllParamExcel gets two channel lists from m_OnlineGroupChannelManage and reads the
 * existing files through HeatFlowParamHelper into a temperature entry list and a pressure entry
 * list. It runs the measure-type checks, which write warnings into a shared StringBuilder, then
 * copies each channel's hardware values into its matching entry according to the channel's measure
 * type. Both lists are then saved back to the same files. Channels with no matching entry are
 * listed in the same builder and shown after the save when isShowTip is true. LoadSecondAmp
 * refuses to run during sampling unless it is scope sampling, asks for a folder, remembers it in
 * the export parameters and passes it to the LoadSecondAmp overload that takes a path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Channel;
using ObdeVio;
using static ObdeVio.Utility;
using System.Windows;
using System.Windows.Threading;
using AnalysisInterface;
using Common;
using Project;
using System.Runtime.CompilerServices;
using MSOffice;

namespace MainController
{
    public partial class ParamOperator : IParamOperator
    {
        /// <summary>
        /// 保存二次放大所有设置到excel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveSecondAmpAllParamExcel(bool isShowTip)
        {

            // Any exception from reading, matching or saving ends up in the catch below, which
            // hides the tip, logs the error and shows the exception message; the method returns
            // nothing either way.
            try
            {
                //获取所有输出温度IO通道
                List<HardChannel> lstAllChannels = new List<HardChannel>();
                // The channels returned for style CS_UNKNOW form the first list; the Check calls
                // below pass false for this list and true for the output channel list.
                List<HardChannel> lstTemperatureOutputChannel = m_OnlineGroupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
                //获取所有输出电压通道
                List<HardChannel> lstOutputChannel = m_OnlineGroupChannelManage.GetAllOutDataChannel();
                // The CS_UNKNOW channels are added first, so their missing-entry notes come before
                // those of the output channels in Sb.
                lstAllChannels.AddRange(lstTemperatureOutputChannel);
                lstAllChannels.AddRange(lstOutputChannel);
                // With no channels there is nothing to write, so the method returns silently,
                // without reading the files or showing any message, even when isShowTip is true.
                if (lstAllChannels.Count == 0)
                {
                    return;
                }
                // The same path is used for reading here and for SaveParamInfo below, so the save
                // writes back into the files that were just read.
                string sourceFileName = HeatFlowParamHelper.SecondAmpExcelFilePath;
                //创建HeatFlowParamHelper对象
                HeatFlowParamHelper helper = new HeatFlowParamHelper(m_MainConroller.ShowTip,m_MainConroller.HideTip,IniCfgQuery.SecondAmpMeasureType);
                // Read loads the file set returned by Get8301Files into the helper; GetExcelData
                // and GetErrorData below work on what was loaded, so Read must run first.
                helper.Read(HeatFlowParamHelper.Get8301Files(sourceFileName), false);
                ////初始化HeatFlowParamHelper对象中的温度信息和压力信息
                List<MeasureTempChanInfo> lstTempInfo = null;
                List<MeasureTempChanInfo> lstPressInfo = null;
                // The switch below changes these two out lists in place, and the same list objects
                // are then handed to SaveParamInfo.
                helper.GetExcelData(out lstTempInfo, out lstPressInfo);
                List<MeasureTempChanInfo> lstErrorInfo1 = null;
                List<MeasureTempChanInfo> lstErrorInfo2 = null;
                List<MeasureTempChanInfo> lstErrorInfo3 = null;
                List<List<MeasureTempChanInfo>> lstErrorGroups = null;
                List<MeasureTempChanInfo> lstErrorInfo4 = null;
                helper.GetErrorData(out lstErrorInfo1, out lstErrorInfo2, out lstErrorInfo3, out lstErrorGroups, out lstErrorInfo4);
                // If the files gave no temperature and no pressure entries, no channel could be
                // matched, so the method stops before saving; message 1309 is shown only when
                // isShowTip is true.
                if (lstPressInfo.Count == 0 && lstTempInfo.Count == 0)
                {
                    if (isShowTip)
                    {
                        ShowMessage(MultiLanguage.GetText(1309));
                    }
                    return;
                }
                // Sb collects every warning and missing-channel note; IsResistanceValue is passed
                // by ref so any of the four Check calls can set it.
                StringBuilder Sb = new StringBuilder();
                bool IsResistanceValue = false;
                // The Check calls run before the loop so their text comes first in Sb, ahead of
                // the list of channels without an entry. The bool says whether the channels come
                // from the output list (true) or the instrument channel list (false).
                CheckTemperatureChannelsMeasureType(false, lstTemperatureOutputChannel, lstTempInfo, ref Sb, ref IsResistanceValue);
                CheckTemperatureChannelsMeasureType(true, lstOutputChannel, lstTempInfo, ref Sb, ref IsResistanceValue);
                CheckPressChannelsMeasureType(false, lstTemperatureOutputChannel, lstPressInfo, ref Sb, ref IsResistanceValue);
                CheckPressChannelsMeasureType(true, lstOutputChannel, lstPressInfo, ref Sb, ref IsResistanceValue);
                // Text 1305 is appended only once, after all check output, however many channels
                // set the flag.
                if (IsResistanceValue)
                {
                    Sb.Append(MultiLanguage.GetText(1305));
                }

                // Each channel is matched to at most one entry by machine ID and
                // channel-in-machine ID. The bool passed to GetFeachInfo is false for measure
                // types 0, 18, 20, 35 and 157, and true for types 151 to 156.
                for (int i = 0; i < lstAllChannels.Count; i++)
                {
                    HardChannel channel = lstAllChannels[i];
                    ushort measureType = channel.MeasureType;
                    switch (measureType)
                    {
                        // Measure type 0 is looked up in the pressure list and gets range, input
                        // mode, filter and the up and down frequencies.
                        case 0:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstPressInfo, false, channel.m_nMachineID, channel.m_nMacChnID);
                                if (info == null)
                                {
                                    // An unmatched channel is noted 1-based as machine-channel
                                    // followed by a space; for example, machine 0, channel 3 gives
                                    // "1-4 ". The break leaves only the switch, so the loop goes
                                    // on with the next channel.
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                // A repair ID of -1 leaves BlowUpChannelName as it was read from
                                // the file; any other ID replaces it with the name derived from
                                // that ID.
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                // Range and filter are read from the hardware as parameter IDs 90
                                // and 14.
                                info.Rand = m_HardwareUser.GetParamValue(channel, 90);
                                SetInputMode(info, channel.m_cSignalInputMode);
                                info.Filter = m_HardwareUser.GetParamValue(channel, 14);
                                SetUpFreq(info, channel.m_AmplifierInfo.m_cUpFrequency);
                                SetDownFreq(info, channel.m_AmplifierInfo.m_cDnFrequency);
                                break;
                            }
                        // Types 18 and 157 are also looked up in the pressure list. In addition to
                        // the type 0 values, they get the bridge voltage and, when available, the
                        // sensor slope and intercept.
                        case 18:
                        case 157:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstPressInfo, false, channel.m_nMachineID, channel.m_nMacChnID);
                                // The as cast gives null when m_MeasureInfo is not a
                                // PressChnParam; in that case the slope and intercept keep the
                                // values from the file.
                                PressChnParam pressParam = channel.m_MeasureInfo as PressChnParam;
                                if (info == null)
                                {
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                // The bridge voltage is stored as the text from its ToString.
                                info.BridgePress = channel.m_AmplifierInfo.m_cBridgeVoltage.ToString();
                                info.Rand = m_HardwareUser.GetParamValue(channel, 90);
                                SetInputMode(info, channel.m_cSignalInputMode);
                                info.Filter = m_HardwareUser.GetParamValue(channel, 14);
                                SetUpFreq(info, channel.m_AmplifierInfo.m_cUpFrequency);
                                SetDownFreq(info, channel.m_AmplifierInfo.m_cDnFrequency);
                                if (pressParam != null)
                                {
                                    info.SensorSlope = pressParam.m_fltSlope;
                                    info.SensorInter = pressParam.m_fltIntercept;
                                }
                                break;
                            }
                        // Type 20 is looked up in the temperature list and also gets the integral
                        // setting. When m_MeasureInfo is a ResistanceHeatChnParam, it also gets
                        // the initial voltage, initial resistance and lead resistance.
                        case 20:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstTempInfo, false, channel.m_nMachineID, channel.m_nMacChnID);
                                ResistanceHeatChnParam resistanceParam = channel.m_MeasureInfo as ResistanceHeatChnParam;
                                if (info == null)
                                {
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                info.Rand = m_HardwareUser.GetParamValue(channel, 90);
                                SetInputMode(info, channel.m_cSignalInputMode);
                                info.Filter = m_HardwareUser.GetParamValue(channel, 14);
                                SetUpFreq(info, channel.m_AmplifierInfo.m_cUpFrequency);
                                SetDownFreq(info, channel.m_AmplifierInfo.m_cDnFrequency);
                                SetIntergral(info, channel.m_AmplifierInfo.m_cIntegral);
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                if (resistanceParam != null)
                                {
                                    SetInitPressure(info, resistanceParam.m_fltInitalVlt);
                                    SetInitResis(info, resistanceParam.m_fltInitalResistance);
                                    info.LeadResis = resistanceParam.m_fltRLead;
                                }
                                break;
                            }
                        // Type 35 gets the same amplifier values as type 20 but no resistance
                        // parameters.
                        case 35:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstTempInfo, false, channel.m_nMachineID, channel.m_nMacChnID);
                                if (info == null)
                                {
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                info.Rand = m_HardwareUser.GetParamValue(channel, 90);
                                SetInputMode(info, channel.m_cSignalInputMode);
                                info.Filter = m_HardwareUser.GetParamValue(channel, 14);
                                SetUpFreq(info, channel.m_AmplifierInfo.m_cUpFrequency);
                                SetDownFreq(info, channel.m_AmplifierInfo.m_cDnFrequency);
                                SetIntergral(info, channel.m_AmplifierInfo.m_cIntegral);
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                break;
                            }
                        // Type 153 is looked up in the temperature list with the flag set to true.
                        // Its range comes from m_fltFullValue rather than hardware parameter 90,
                        // and its gain comes from m_fltAmpGainValue through SetPluse.
                        case 153:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstTempInfo, true, channel.m_nMachineID, channel.m_nMacChnID);
                                OutMeasureChnParam outParam = channel.m_MeasureInfo as OutMeasureChnParam;
                                if (info == null)
                                {
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                SetPluse(info, channel.m_AmplifierInfo.m_fltAmpGainValue);
                                // The range is stored as the text of m_fltFullValue.
                                info.Rand = channel.m_fltFullValue.ToString();
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                // Prefix gain, post gain, initial voltage, initial resistance and
                                // lead resistance are copied only when m_MeasureInfo is an
                                // OutMeasureChnParam.
                                if (outParam != null)
                                {
                                    SetPrefixPlus(info, outParam.m_fltPrefixPlus);
                                    info.PostPlus = outParam.m_fltPostPuls;
                                    SetInitPressure(info, outParam.m_fltInitalVlt);
                                    SetInitResis(info, outParam.m_fltInitalResistance);
                                    info.LeadResis = outParam.m_fltRLead;
                                }
                                break;
                            }
                        // Types 151, 152, 155 and 156 are looked up in the pressure list with the
                        // flag set to true. From an OutMeasureChnParam they take prefix gain, post
                        // gain and the sensor slope and intercept.
                        case 151:
                        case 152:
                        case 155:
                        case 156:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstPressInfo, true, channel.m_nMachineID, channel.m_nMacChnID);
                                OutMeasureChnParam outParam = channel.m_MeasureInfo as OutMeasureChnParam;
                                if (info == null)
                                {
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                info.Rand = channel.m_fltFullValue.ToString();
                                SetPluse(info, channel.m_AmplifierInfo.m_fltAmpGainValue);
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                if (outParam != null)
                                {
                                    SetPrefixPlus(info, outParam.m_fltPrefixPlus);
                                    info.PostPlus = outParam.m_fltPostPuls;
                                    info.SensorSlope = outParam.m_fltSlope;
                                    info.SensorInter = outParam.m_fltIntercept;
                                }
                                break;
                            }
                        // Type 154 is looked up in the temperature list with the flag set to true
                        // and takes only the prefix and post gain from its OutMeasureChnParam.
                        case 154:
                            {
                                MeasureTempChanInfo info = SecondAmpExtension.GetFeachInfo(lstTempInfo, true, channel.m_nMachineID, channel.m_nMacChnID);
                                OutMeasureChnParam outParam = channel.m_MeasureInfo as OutMeasureChnParam;
                                if (info == null)
                                {
                                    Sb.Append(string.Format("{0}-{1} ", channel.m_nMachineID + 1, channel.m_nMacChnID + 1));
                                    break;
                                }
                                SetPluse(info, channel.m_AmplifierInfo.m_fltAmpGainValue);
                                info.Rand = channel.m_fltFullValue.ToString();
                                if (channel.m_nRepairChannelID != -1)
                                {
                                    info.BlowUpChannelName = MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(channel.m_nRepairChannelID);
                                }
                                if (outParam != null)
                                {
                                    SetPrefixPlus(info, outParam.m_fltPrefixPlus);
                                    info.PostPlus = outParam.m_fltPostPuls;
                                }
                                break;
                            }
                        // Any other measure type is skipped completely: it is neither written nor
                        // listed as missing.
                        default:
                            break;
                    }
                }

                // Tip 1306 stays visible while the files are written; if SaveParamInfo throws, the
                // catch block hides it.
                m_MainConroller.ShowTip(MultiLanguage.GetText(1306), false);
                bool bResut = HeatFlowParamHelper.SaveParamInfo(lstPressInfo, lstTempInfo, HeatFlowParamHelper.Get8301Files(sourceFileName));
                m_MainConroller.HideTip();
                // The change flag is cleared only when SaveParamInfo returns true.
                if (bResut)
                {
                    // Clearing the flag marks the channel parameters as saved; after a failed save
                    // the flag keeps its earlier value.
                    m_IsChannelParamChange = false;
                }
                else
                {
                    WriteLog("SaveParamInfo returned false", LogLevel.Error);
                }
                // With isShowTip set, any warnings or missing channels are shown with text 1307
                // appended, even when the save failed. The success text 16193 appears only when
                // there were no warnings and the save succeeded. A failed save with no warnings
                // shows nothing and is only logged.
                if (isShowTip)
                {
                    string message = Sb.ToString();
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += MultiLanguage.GetText(1307);
                        ShowMessage(message);
                    }
                    else if (bResut)
                    {
                        ShowMessage(MultiLanguage.GetText(16193));
                    }
                }
            }
            catch (System.Exception Ex)
            {
                // Hides a tip that may have been shown before the exception, so it does not stay
                // on screen.
                m_MainConroller.HideTip(); 
                WriteLog(Ex.Message + Ex.StackTrace, LogLevel.Error);
                // The exception message box appears even when isShowTip is false.
                MessageBox.Show(Ex.Message);

            }
        }
        /// <summary>
        /// Lets the user choose a second-amplifier parameter folder and load it. Returns false
        /// without showing a dialog during non-scope sampling, and also when the user chooses
        /// nothing or an exception occurs; otherwise it returns the result of the path overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  bool LoadSecondAmp( )
        {
            bool bValue = false;
            string filePath = null;

            // Loading is blocked during normal sampling; scope sampling is allowed.
            if (m_MainConroller.IsSampling() && !m_MainConroller.IsScopeSample())
            {
                return false;
            }
            try
            {
                // The dialog starts in the last remembered folder, or in SecondAmpExcelFilePath
                // when none is stored or the stored folder no longer exists.
                string folder = m_MainConroller.GetExportParam().SecondAmpParamFileFolder;

                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    folder = HeatFlowParamHelper.SecondAmpExcelFilePath;
                }
                filePath = FenbeVel.WpfUtil.FolderBrowser(18174, folder, false);

                // A null or empty result leaves bValue false and does not change the remembered
                // folder.
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The chosen folder is stored before loading, so it is remembered even if the
                    // load then fails.
                    m_MainConroller.GetExportParam().SecondAmpParamFileFolder = filePath;
                    bValue = LoadSecondAmp(filePath);
                }
            }
            catch
            { 
                // Exceptions here are neither logged nor shown; the caller only sees false.
                bValue = false;
            }

            return bValue;
        }

    }

}
