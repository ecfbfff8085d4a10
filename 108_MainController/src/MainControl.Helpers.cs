using System;
using Algorithm;
using Common;
using Channel;
using LorveRa;
using ObdeVio;
using Project;

namespace MainController
{
    // The controller's helpers that cast their arguments, as in MainControl.CastHelpers.cs: each one hands on
    // to the member of the part that holds the logic.
    public partial class MainControl
    {
        internal static void SetKeepSampleState(object timeAnalysis, bool bKeepSample)
        {
            ((AnalysisTime)timeAnalysis).PrePareRebackData(bKeepSample);
        }

        internal static bool CheckInstrumentRunName(object hardWareUser, object runName)
        {
            return IsRunNameControlled(hardWareUser, runName);
        }

        internal static void ApplyNeedRebackData(object channelManage, bool bNeed)
        {
            foreach (ChannelGroup group in ((GroupChannelManage)channelManage).GetAllChannelGroup())
            {
                group.SetNeedRebackData(bNeed);
            }
        }

        internal static int ReadOneSecondSaveBytes(object channelManage)
        {
            return ((GroupChannelManage)channelManage).GetOneSecondSaveBytes();
        }

        internal static long ReadControlFreeSpaceNeeded(object channelManage, object serverIP, int time)
        {
            return ((GroupChannelManage)channelManage).GetControlNeedFreeSpace((string)serverIP, time);
        }

        internal static bool IsContinuingSample(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsContinueSample();
        }

        internal static float ReadSampleFrequency(object channelManage)
        {
            return ((GroupChannelManage)channelManage).GetSampleFreq();
        }

        internal static bool IsIgnoringInvalidRange(object dataCollect)
        {
            return ((SampleDataCollect)dataCollect).IgnoreInvalidRange;
        }

        internal static void SetIgnoreInvalidRange(object dataCollect, bool bIgnore)
        {
            ((SampleDataCollect)dataCollect).ChangeIgnoreInvalidRangeStatus(bIgnore);
        }

        internal static long ReadLastSampleTime(object dataCollect, int nInstantIndex)
        {
            return ((SampleDataCollect)dataCollect).GetStartSample(nInstantIndex);
        }

        internal static long GetTotalSampleCount(object dataCollect, float fltSampleFreq, int machineID)
        {
            return ((SampleDataCollect)dataCollect).GetTotalDataCount(fltSampleFreq, machineID);
        }

        internal static DateTime ToDateTimeFromBinary(long value)
        {
            return DateTime.FromBinary(value);
        }

        internal static object GetRunDirectory(object run)
        {
            return ((Run)run).RunDir;
        }

        internal static void PrepareSampleRun(object project, float fltSampleFreq, bool bKeepSample, long lastSaveCount)
        {
            ((DHProject)project).PrePareSample(fltSampleFreq, bKeepSample, lastSaveCount);
        }

        internal static object GetRunShowName(object run)
        {
            return ((Run)run).GetShowName();
        }

        internal static RunInfo GetRunInformation(object run)
        {
            return ((Run)run).GetRunInfo();
        }

        internal static void ApplyKeepSampleInfo(object dataCollect, bool bKeepSample, long nLastDataCount, float fltFreq)
        {
            ((SampleDataCollect)dataCollect).SetKeepSampleInfo(bKeepSample, nLastDataCount, fltFreq);
        }

        internal static object GetRunPath(object run)
        {
            return ((Run)run).GetRunPath();
        }

        internal static void WriteLogEntry(object message, Utility.LogLevel level)
        {
            Utility.WriteLog((string)message, level);
        }

        internal static void StopOnlineSample(object onLineController)
        {
            ((DHOnLineController)onLineController).StopSample();
        }

        internal static void StopTaskCenterSample(object taskCenter)
        {
            ((TaskCenter)taskCenter).StopSample();
        }

        internal static void ValidateTotalDataCount(object run)
        {
            ((Run)run).CheckTotalDataCount();
        }

        internal static bool SaveRunRecord(object run, bool bBackup)
        {
            return ((Run)run).SaveRun(bBackup);
        }

        internal static bool IsNewRunStarted(object softSampleParam, int taskIndex, int taskTrigCount)
        {
            return ((SoftSampleParam)softSampleParam).IsNewRun(taskIndex, taskTrigCount);
        }

        internal static void ApplyTrigInfo(object trigController, int trigIndex, int trigCount)
        {
            ((TrigController)trigController).SetTrigInfo(trigIndex, trigCount);
        }

        internal static void ShowWaitTip(object waitWindow, object text)
        {
            ((WaitWindowThread)waitWindow).ShowTip((string)text);
        }

        internal static void CloseWaitTip(object waitWindow)
        {
            ((WaitWindowThread)waitWindow).CloseTip();
        }

        internal static void SetSoftName(object packageInfo, object name)
        {
            ((SoftPackageInfo)packageInfo).SoftName = (string)name;
        }

        internal static void SetPackageName(object packageInfo, object name)
        {
            ((SoftPackageInfo)packageInfo).PackageName = (string)name;
        }

        internal static void SetModuleType(object packageInfo, object type)
        {
            ((SoftPackageInfo)packageInfo).ModuleType = (string)type;
        }

        internal static void SetModuleName(object packageInfo, object name)
        {
            ((SoftPackageInfo)packageInfo).ModuleName = (string)name;
        }

        internal static void SetMenuName(object packageInfo, object menuName)
        {
            ((SoftPackageInfo)packageInfo).MenuName = (string)menuName;
        }

        internal static object GetSoftType(object packageInfo)
        {
            return ((SoftPackageInfo)packageInfo).SoftType;
        }

        internal static void SetTriggerFlag(object sampleStatus, bool bTrig)
        {
            ((CheckSampleStatus)sampleStatus).SetTrig(bTrig);
        }

        internal static bool IsBalanceSupported(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).IsSupportBalance();
        }

        internal static void SetWirelessEnabled(object hardWareUser, bool bWireless)
        {
            ((HardWareUser)hardWareUser).ChangeWireless(bWireless);
        }

        internal static void RefreshMaterial(object hardWareUser)
        {
            ((HardWareUser)hardWareUser).UpdateMaterial();
        }

        internal static void LoadParamConfig(object paramOperator, object iniFile)
        {
            ((ParamOperator)paramOperator).ReadCfg((CommonIniFile)iniFile);
        }

        internal static bool HandleClientRequest(object cmdProcess, int cmdID, object info)
        {
            return ((CSCmdProcess)cmdProcess).DealClientRequest(cmdID, (string)info);
        }

        internal static object FindSignalByType(object onLineController, int signalType, object serialNumber)
        {
            return ((DHOnLineController)onLineController).FindSignal(signalType, (string)serialNumber);
        }

        internal static object FindSignalByName(object project, object runSerialNumber, int signalType, object serialNumber)
        {
            return ((DHProject)project).FindSignal((string)runSerialNumber, signalType, (string)serialNumber);
        }

        internal static bool IsHighSpeedSampleSupported(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).IsSupportHighSpeedSample();
        }

        internal static void ResetAutoRunState(object autoCreateRunProcess)
        {
            ((AutoCreateRunProcess)autoCreateRunProcess).ResetAutoCreateRun();
        }

        internal static object RunDosCommand(object cmd)
        {
            return Utility.RunDosCmd((string)cmd);
        }

        internal static void SaveGlobalOption(object paramOperator, object path)
        {
            ((ParamOperator)paramOperator).WriteGlobalOption((string)path);
        }

        internal static int CheckSampleRatioValid(object channelManage)
        {
            return ((GroupChannelManage)channelManage).CheckSampleRatioCorrect();
        }

        internal static void ResetTimeFileForSpectrum(object project, object run)
        {
            ((DHProject)project).ResetTimeFileBySpectrumAnalysis((Run)run);
        }

        internal static bool RestoreRebackData(object project, object runSerialNumber)
        {
            return ((DHProject)project).RebackData((string)runSerialNumber);
        }

        internal static bool IsTriggerActive(object project)
        {
            return ((DHProject)project).GetTriggerState();
        }

        internal static bool IsPaused(object project)
        {
            return ((DHProject)project).GetPauseState();
        }

        internal static bool AreAllChannelsGroundBalanced(object hardWareCtrl)
        {
            return ((IHardWareCtrl)hardWareCtrl).AllChnGNDBalance();
        }

        internal static bool AreAllChannelsBalanced(object hardWareCtrl)
        {
            return ((IHardWareCtrl)hardWareCtrl).AllChnBalance();
        }

        internal static bool ClearAllChannelsToZero(object hardWareCtrl, bool bGND)
        {
            return ((IHardWareCtrl)hardWareCtrl).AllChnClearZero(bGND);
        }

        internal static void LoadMiddleDataConfig(object iniFile)
        {
            Display.MiddleData.ReadCfg((CommonIniFile)iniFile);
        }
    }
}
