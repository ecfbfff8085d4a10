/*
 * Static adapters that take loosely typed object arguments, cast each one to the concrete type
 * expected, and forward to a single member of that type or of a framework class, returning its
 * result unchanged. None of them keeps state of its own, so the caller sets the order of calls,
 * for example starting a Stopwatch before reading its elapsed time, or getting a run object before
 * asking it for its managers. Casts are unchecked: an argument of the wrong type throws
 * InvalidCastException, and a null target throws NullReferenceException when its member is called.
 * String parameters accept null and pass it on as null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using LorveRa;
using FenbeVel;
using Project;
using ViewControl;

namespace MainController
{
    /// <summary>
    /// 测试主控制类
    /// </summary>
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        #region 方法

        internal static bool IsScopeSampleAllowed(object systemParam)
        {
            // A DHSystemParam is required here. Any other type throws InvalidCastException, and
            // null throws NullReferenceException when the property is read.
            return ((DHSystemParam)systemParam).AllowScopeSample;
        }

        internal static object FetchCheckSampleStatus(object hardWareUser)
        {
            // The result goes back to the caller as object so it can be handed to SetCheckStatus,
            // IsSampleTriggered, IsSamplingActive and SetScopeSampling, which all cast it to
            // CheckSampleStatus.
            return ((HardWareUser)hardWareUser).GetCheckSampleStatus();
        }

        /// <summary>
        /// The bool is passed through unchanged; what true or false means is decided inside
        /// CheckSampleStatus.ChangeStatus.
        /// </summary>
        internal static void SetCheckStatus(object sampleStatus, bool bSample)
        {
            ((CheckSampleStatus)sampleStatus).ChangeStatus(bSample);
        }

        internal static bool IsSampleTriggered(object sampleStatus)
        {
            return ((CheckSampleStatus)sampleStatus).IsTrig();
        }

        internal static bool IsAnalysisFrozen(object analysisQuery)
        {
            return ((AnalysisQuery)analysisQuery).IsFreeze();
        }

        internal static bool IsSamplingActive(object sampleStatus)
        {
            return ((CheckSampleStatus)sampleStatus).IsSampling();
        }

        internal static object BuildRelativePath(object hardWareUser, object fromPath, object toPath)
        {
            // Both paths are cast to string, so a null path reaches _MakeRelativePath as null.
            return ((HardWareUser)hardWareUser)._MakeRelativePath((string)fromPath, (string)toPath);
        }

        internal static object GetPackageType(object packageInfo)
        {
            // Reads the same property that SetPackageType writes, so a value set there can be read
            // back here on the same package object.
            return ((SoftPackageInfo)packageInfo).PackageType;
        }

        internal static object GetMenuName2(object packageInfo)
        {
            return ((SoftPackageInfo)packageInfo).MenuName;
        }

        internal static bool HasClientControl(object hardWareCtrl)
        {
            return ((IHardWareCtrl)hardWareCtrl).IsExistClientControl();
        }

        /// <summary>
        /// Only a List&lt;int&gt; passes the cast; a list of any other element type is a different
        /// type and throws.
        /// </summary>
        internal static int GetIntListCount(object list)
        {
            return ((List<int>)list).Count;
        }

        internal static bool HasRebackData(int first, int second)
        {
            // A static query on IniCfgQuery, so no instance is needed; both ints are forwarded in
            // order.
            return IniCfgQuery.IsExistRebackData(first, second);
        }

        internal static bool IsLinuxMacSystem(int first, int second)
        {
            return GroupChannelManage.IsLinuxSystemMac(first, second);
        }

        internal static bool AreStringsEqual(object left, object right)
        {
            // The string == operator compares by value, ordinal, so two separate instances holding
            // "run1" are equal. Two nulls are equal, but null and "" are not.
            return (string)left == (string)right;
        }

        internal static object FindProjectPluginInfo(object pluginManage, object name)
        {
            return ((ChatPluginManage)pluginManage).GetProjectPluginInfo((string)name);
        }

        internal static object CombinePaths(object path1, object path2)
        {
            // Path.Combine("C:\\data", "run1") gives "C:\\data\\run1". If the second path is
            // rooted, it is returned on its own, and a null argument throws ArgumentNullException.
            return Path.Combine((string)path1, (string)path2);
        }

        internal static float GetMaxContinueFrequency(object hardWareUser)
        {
            // The hardware user's continuous-sampling maximum, which is separate from the
            // channel-management maximum that GetMaxSampleFrequency reads.
            return ((HardWareUser)hardWareUser).GetMaxContinueSampleFreq();
        }

        internal static float GetMaxSampleFrequency(object channelManage)
        {
            return ((GroupChannelManage)channelManage).GetMaxSampleFreq();
        }

        internal static void InitWaitWindow(object waitWindow)
        {
            ((WaitWindowThread)waitWindow).Init();
        }

        internal static void SetSoftType2(object packageInfo, object softType)
        {
            ((SoftPackageInfo)packageInfo).SoftType = (string)softType;
        }

        internal static void SetPackageType(object packageInfo, object packageType)
        {
            ((SoftPackageInfo)packageInfo).PackageType = (string)packageType;
        }

        /// <summary>
        /// The controller is cast to the IMainController interface, so any implementer works,
        /// including a MainControl instance.
        /// </summary>
        internal static void AssignMainControl(object project, object mainController)
        {
            ((DHProject)project).SetMainControl((IMainController)mainController);
        }

        internal static void CopyFile(object sourceFile, object destFile)
        {
            // The two-argument File.Copy does not overwrite: it throws IOException if the
            // destination already exists, and FileNotFoundException if the source is missing.
            File.Copy((string)sourceFile, (string)destFile);
        }

        /// <summary>
        /// Starting a running Stopwatch has no effect. Starting it after StopTiming resumes the
        /// count without resetting it.
        /// </summary>
        internal static void StartTiming(object stopwatch)
        {
            ((Stopwatch)stopwatch).Start();
        }

        internal static object GetCurrentAppDomain()
        {
            // Returns the AppDomain as object so it can be passed to GetAppBaseDirectory.
            return AppDomain.CurrentDomain;
        }

        internal static object GetAppBaseDirectory(object appDomain)
        {
            // BaseDirectory is the folder the application was loaded from; combined with
            // CombinePaths it gives paths next to the executable.
            return ((AppDomain)appDomain).BaseDirectory;
        }

        internal static void SetIniFilePath(object filePath)
        {
            // IniCfgQuery.SetFilePath is static, so the path applies to that class as a whole
            // rather than to one instance.
            IniCfgQuery.SetFilePath((string)filePath);
        }

        internal static void InitAnalysisQuery(object analysisQuery)
        {
            ((AnalysisQuery)analysisQuery).Init();
        }

        /// <summary>
        /// The multi-run object must be an AnalysisMultiRun; GetMultiRunAnalysis reads a DHProject
        /// property of the same name.
        /// </summary>
        internal static void InitProjectMultiRun(object project, object multiRun)
        {
            ((DHProject)project).Init((AnalysisMultiRun)multiRun);
        }

        internal static bool LoadLastInitSoftParam(object paramOperator)
        {
            // The bool from ParamOperator is returned unchanged, so the caller decides what to do
            // when loading reports false.
            return ((ParamOperator)paramOperator).LoadLastParamInitSoftParam();
        }

        internal static object GetMultiRunAnalysis(object project)
        {
            return ((DHProject)project).MultiRunAnalysis;
        }

        internal static object FindAnalysisByCreate(object analysisManage, object name)
        {
            // Pairs with InitAnalysisFromXml, whose argument is cast to Analysis.
            return ((AnalysisManage)analysisManage).GetAnalysisByCreate((string)name);
        }

        /// <summary>
        /// Any XmlNode subtype, such as an XmlElement, passes the cast, because it is a reference
        /// conversion to the base type.
        /// </summary>
        internal static void InitAnalysisFromXml(object analysis, object node)
        {
            ((Analysis)analysis).Init((XmlNode)node);
        }

        internal static int ReadIniInt(object iniFile, object section, object key, int defaultValue)
        {
            // The section, key and fallback are forwarded in order; the returned int comes
            // straight from CommonIniFile.ReadInt.
            return ((CommonIniFile)iniFile).ReadInt((string)section, (string)key, defaultValue);
        }

        internal static void StopTiming(object stopwatch)
        {
            ((Stopwatch)stopwatch).Stop();
        }

        /// <summary>
        /// Adds up every Start–Stop interval and truncates to whole milliseconds. For example, 1.5
        /// s running, stopped, then 0.7 s more gives 2200.
        /// </summary>
        internal static long GetElapsedMilliseconds(object stopwatch)
        {
            return ((Stopwatch)stopwatch).ElapsedMilliseconds;
        }

        internal static object ConcatStrings(object first, object second)
        {
            // string.Concat treats null as empty, so Concat("ab", null) gives "ab" rather than
            // throwing.
            return string.Concat((string)first, (string)second);
        }

        internal static bool CloseSystemService(object serviceName)
        {
            return SystemServices.SystemServiceClose((string)serviceName);
        }

        internal static bool OpenSystemService(object serviceName)
        {
            return SystemServices.SystemServiceOpen((string)serviceName);
        }

        internal static bool InitHardWareUser(object hardWareUser, object first, object second, object analysisManage, object channelManage, bool flag)
        {
            // Six arguments are forwarded in order: two strings, the analysis manager as
            // IAnalysisManage, the channel manager as GroupChannelManage, and the flag.
            return ((HardWareUser)hardWareUser).Init((string)first, (string)second, (IAnalysisManage)analysisManage, (GroupChannelManage)channelManage, flag);
        }

        internal static bool RemoveInstrumentData(object hardWareUser, int instrument)
        {
            return ((HardWareUser)hardWareUser).DeleteInstrumentData(instrument);
        }

        internal static int GetChannelKeyCount(object list)
        {
            // Only a List<Channel_Key> passes the cast.
            return ((List<Channel_Key>)list).Count;
        }

        internal static bool ShowMessageBox(object text, DHMsgBoxIcon icon, object owner, bool flag, int value)
        {
            // Overload with a literal message text; ShowMessageBoxByCode takes a text id instead.
            // The owner is cast to Window, and null passes through.
            return DHMsgBox.Show((string)text, icon, (Window)owner, flag, value);
        }

        internal static bool CheckDispatcherAccess(object dispatcherObject)
        {
            // True only when the calling thread owns the object's dispatcher. When it is false,
            // the object can be passed to GetDispatcher and then to InvokeOnDispatcher.
            return ((DispatcherObject)dispatcherObject).CheckAccess();
        }

        internal static object InvokeOnDispatcher(object dispatcher, object method, object args)
        {
            // The arguments must already be an object[]. Invoke runs the delegate synchronously on
            // the dispatcher's thread, blocks the caller until it finishes, and returns its return
            // value.
            return ((Dispatcher)dispatcher).Invoke((Delegate)method, (object[])args);
        }

        internal static object FindRunByName(object project, object runName)
        {
            // The run comes back as object; GetRunChannelGroupManage, GetRunRebackName,
            // GetRunTimeAnalysis and GetRunAnalysisManage cast it back to Run.
            return ((DHProject)project).GetRun((string)runName);
        }

        internal static bool HasPendingRebackData(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsExistNeedRebackData();
        }

        internal static object GetRunChannelGroupManage(object run)
        {
            return ((Run)run).GetChannelGroupManage();
        }

        internal static bool IsAllInstrumentOfType(object channelManage, int instrumentType)
        {
            return ((GroupChannelManage)channelManage).IsAllInstrumentType(instrumentType);
        }

        internal static bool HasAllInstrumentAudio(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsAllInstruExistAudio();
        }

        internal static object GetRunRebackName(object run)
        {
            return ((Run)run).GetRebackName();
        }

        internal static bool HasAudioData(object hardWareCtrl, object name)
        {
            return ((IHardWareCtrl)hardWareCtrl).IsExistAudioData((string)name);
        }

        internal static object GetRunTimeAnalysis(object run)
        {
            return ((Run)run).GetTimeAnalysis();
        }

        /// <summary>
        /// The time analysis must be an AnalysisTime, such as the result of GetRunTimeAnalysis.
        /// </summary>
        internal static void PrepareRebackData(object timeAnalysis, bool flag)
        {
            ((AnalysisTime)timeAnalysis).PrePareRebackData(flag);
        }

        internal static bool RestoreAudioData(object hardWareCtrl, object name)
        {
            return ((IHardWareCtrl)hardWareCtrl).RebackAudioData((string)name);
        }

        internal static object GetLocalizedText(int textId)
        {
            return MultiLanguage.GetText(textId);
        }

        /// <summary>
        /// Blocks the calling thread; on the UI thread it also stops input and rendering. Zero
        /// gives up the time slice, -1 waits forever, and other negative values throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void SleepThread(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        internal static DateTime GetCurrentTime()
        {
            // Local wall-clock time, which moves with system clock changes, unlike Stopwatch.
            return DateTime.Now;
        }

        internal static TimeSpan GetTimeDifference(DateTime end, DateTime start)
        {
            // If end is 10:00:05 and start is 10:00:02 the result is 3 s. Swapping them gives −3
            // s, because no absolute value is taken here.
            return end - start;
        }

        internal static double GetAbsoluteValue(double value)
        {
            // Math.Abs(−3.0) is 3.0, so it can turn the TotalSeconds of a reversed difference into
            // a positive gap. NaN stays NaN.
            return Math.Abs(value);
        }

        internal static bool AreAllChannelsLinked(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsAllLink();
        }

        internal static bool IsLinuxDataDeletable(object hardWareCtrl)
        {
            return ((IHardWareCtrl)hardWareCtrl).IsDelLinuxData();
        }

        internal static bool RemoveAllInstrumentInfo(object hardWareCtrl, object name)
        {
            return ((IHardWareCtrl)hardWareCtrl).DeleteAllInstrumentInfo((string)name);
        }

        internal static object ReadDataValue(object analysisQuery, object name)
        {
            return ((AnalysisQuery)analysisQuery).GetDataValue((string)name);
        }

        internal static bool IsStringNullOrEmpty(object value)
        {
            // True for both null and "", so callers need no separate null check.
            return string.IsNullOrEmpty((string)value);
        }

        internal static object GetExceptionMessage(object exception)
        {
            // Message is never null for a normal Exception; StackTrace, read by
            // GetExceptionStackTrace, can be null if the exception was never thrown.
            return ((Exception)exception).Message;
        }

        internal static void ClearAssociation(object onLineController)
        {
            ((DHOnLineController)onLineController).ClearAssicate();
        }

        internal static void StartTaskCenter(object taskCenter, object sampleInfo)
        {
            ((TaskCenter)taskCenter).Start((Sample_Info)sampleInfo);
        }

        internal static object GetDispatcher(object dispatcherObject)
        {
            // The dispatcher returned here is the one CheckDispatcherAccess tests against.
            return ((DispatcherObject)dispatcherObject).Dispatcher;
        }

        internal static int GetStringListCount(object list)
        {
            return ((List<string>)list).Count;
        }

        internal static object GetRunAnalysisManage(object run)
        {
            return ((Run)run).GetAnalysisManage();
        }

        /// <summary>
        /// The status int is forwarded as is to every signal through IAnalysisManage.
        /// </summary>
        internal static void ApplyAllSignalStatus(object analysisManage, int status)
        {
            ((IAnalysisManage)analysisManage).SetAllSignalStatus(status);
        }

        internal static void QuitAndSaveParam(object paramOperator)
        {
            ((ParamOperator)paramOperator).QuitSaveParam();
        }

        internal static bool PersistProject(object project)
        {
            return ((DHProject)project).SaveProject();
        }

        internal static bool TerminateProject(object project)
        {
            return ((DHProject)project).CloseProject();
        }

        internal static bool QuitHardWare(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).Quit();
        }

        internal static void DisplayTipText(object hardWareUser, object text)
        {
            ((HardWareUser)hardWareUser).ShowTipText((string)text);
        }

        internal static void WriteTraceLine(object message)
        {
            // Trace methods are marked Conditional("TRACE"), so this call is compiled only when
            // TRACE is defined for this assembly. Output goes to every registered trace listener.
            Trace.WriteLine((string)message);
        }

        internal static int GetChannelGroupCount(object list)
        {
            // Only a List<ChannelGroup> passes the cast.
            return ((List<ChannelGroup>)list).Count;
        }

        internal static bool HasAllChannelSignalSource(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsAllChnSignalSource();
        }

        internal static bool ShowMessageBoxByCode(int textId, DHMsgBoxIcon icon, object owner, bool flag, int value)
        {
            // The same DHMsgBox.Show call as ShowMessageBox, but it takes an int text id instead
            // of a string.
            return DHMsgBox.Show(textId, icon, (Window)owner, flag, value);
        }

        internal static bool HasAnalogChannelOn(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsExistAnalogChnOn();
        }

        internal static bool HasLink(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsExistLink();
        }

        internal static bool HasMacSampling(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).IsExistMacSampling();
        }

        internal static int GetChannelStoreType(object channelManage)
        {
            return ((GroupChannelManage)channelManage).GetStoreType();
        }

        internal static bool IsOutDataSourceLinked(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsOutDataSourceLink();
        }

        internal static bool IsValrolorCanSampling(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsValrolorCanSample();
        }

        internal static bool HasSameOutGroupWithSameGroupId(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsExistSameOutGroupSameGroupID();
        }

        internal static int GetHardWareSampleMode(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).GetSampleMode();
        }

        internal static bool IsOutContinuousSampling(object channelManage)
        {
            return ((GroupChannelManage)channelManage).IsOutContinueSample();
        }

        internal static float GetHardWareSampleFrequency(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).GetSampleFreq();
        }

        /// <summary>
        /// The frequency is a float, so the value from GetHardWareSampleFrequency can be passed
        /// straight in along with the analysis manager.
        /// </summary>
        internal static void InitBufferCountForAnalysis(object analysisQuery, float fltSampleFreq, object analysisManage)
        {
            ((AnalysisQuery)analysisQuery).InitBufferCount(fltSampleFreq, (IAnalysisManage)analysisManage);
        }

        internal static bool IsHighSpeedSampling(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).IsHighSpeedSample();
        }

        internal static void SetAnalysisFrozen(object analysisQuery, bool bFreeze)
        {
            ((AnalysisQuery)analysisQuery).SetFreeze(bFreeze);
        }

        internal static void SetScopeSampling(object sampleStatus, bool scopeSample)
        {
            ((CheckSampleStatus)sampleStatus).SetScopeSample(scopeSample);
        }

        internal static void StartOnLineSample(object onLineController, object sampleInfo)
        {
            ((DHOnLineController)onLineController).StartSample((Sample_Info)sampleInfo);
        }

        /// <summary>
        /// Both longs are forwarded in the order given; swapping them changes what
        /// SetContinueSampleInfo receives.
        /// </summary>
        internal static void ApplyContinueSampleInfo(object hardWareUser, long first, long second)
        {
            ((HardWareUser)hardWareUser).SetContinueSampleInfo(first, second);
        }

        internal static void RefreshSampleStatus(object hardWareUser)
        {
            ((HardWareUser)hardWareUser).UpdateSampleStatus();
        }

        internal static object GetExceptionStackTrace(object exception)
        {
            return ((Exception)exception).StackTrace;
        }

        internal static object ConcatThreeStrings(object first, object second, object third)
        {
            // Three-part concatenation; any null part counts as empty, so ("a", null, "c") gives
            // "ac".
            return string.Concat((string)first, (string)second, (string)third);
        }

        internal static void DisplayTip(object hardWareUser, object text)
        {
            ((HardWareUser)hardWareUser).ShowTip((string)text);
        }

        /// <summary>
        /// Asks the same question as HasClientControl, but on a HardWareUser instead of an
        /// IHardWareCtrl.
        /// </summary>
        internal static bool HasHardWareClientControl(object hardWareUser)
        {
            return ((HardWareUser)hardWareUser).IsExistClientControl();
        }

        internal static void ApplyMultiRebackDataStatus(object hardWareUser, bool status)
        {
            ((HardWareUser)hardWareUser).ChangeMultiRebackDataStatus(status);
        }

        internal static void ValidateActiveRun(object project)
        {
            ((DHProject)project).CheckActiveRunValid();
        }

        internal static bool ShowWinMessageBox(int textId, DHMsgBoxIcon icon)
        {
            // Unlike the DHMsgBox overloads, no owner window or extra arguments are passed, only
            // the text id and icon.
            return WpfUtil.WinMsgBox(textId, icon);
        }

        internal static bool HasChannelParamChanged(object paramOperator)
        {
            return ((ParamOperator)paramOperator).IsChannelParamChange();
        }

        /// <summary>
        /// isShowTip is forwarded unchanged to SaveSecondAmpAllParamExcel.
        /// </summary>
        internal static void SaveAllParamToExcel(object paramOperator, bool isShowTip)
        {
            ((ParamOperator)paramOperator).SaveSecondAmpAllParamExcel(isShowTip);
        }

        internal static bool VerifyOrCreateProject(object project, bool flag)
        {
            return ((DHProject)project).CheckAndCreateProject(flag);
        }

        /// <summary>
        /// The run name and flag are forwarded; the bool result comes from DHProject.NewRun.
        /// </summary>
        internal static bool CreateNewRun(object project, object runName, bool flag)
        {
            return ((DHProject)project).NewRun((string)runName, flag);
        }

        internal static object GetActiveRunItem(object project)
        {
            // Returns the project's active run as the IRun view. GetActiveRunOfProject returns it
            // through GetActiveRun instead.
            return ((DHProject)project).GetActiveIRun();
        }

        internal static bool IsRunNameControlled(object hardWareUser, object runName)
        {
            return ((HardWareUser)hardWareUser).IsControlExistRunName((string)runName);
        }

        internal static object GetActiveRunOfProject(object project)
        {
            return ((DHProject)project).GetActiveRun();
        }

        #endregion
    }
}
