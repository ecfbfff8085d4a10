/*
 * Static forwarding helpers on the partial HardWareUser class, each making exactly one call on
 * another object or static API. Every helper takes its target and any reference-typed arguments as
 * object, casts them to the concrete type, and passes value-typed arguments through unchanged.
 * Reference results come back as object, and value results keep their own type. The helpers share
 * no fields and hold no state, so none depends on another having run first; any required order
 * comes from the called APIs, such as entering a lock before MonitorExit or loading XML before
 * selecting nodes. A mismatched runtime type throws InvalidCastException at the cast, before the
 * target is called.
 */
using Common;
using Algorithm;
using Channel;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows;
using System.Xml;
using ExtraInterface;
using System.Runtime.InteropServices;
using System.Linq;
using System.Windows.Controls;
using DHMedia;
using ObdeVio;
using System.Runtime.CompilerServices;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// NoInlining stops the JIT from folding this body into its callers, so every helper here
        /// keeps its own stack frame. The argument must be a string[]; any other type fails at the
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object values)
        {
            // string.Concat skips null elements, so {"a", null, "b"} gives "ab". A null array
            // throws ArgumentNullException, and an empty array gives an empty string.
            return string.Concat((string[])values);
        }

        /// <summary>
        /// The target must implement IDisposable. Because the cast comes first, an object without
        /// it throws InvalidCastException rather than being skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object target) => ((IDisposable)target).Dispose();

        /// <summary>
        /// A null name passes the string cast unchanged and reaches SetRebackName as null; a
        /// non-string name throws at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunSetRebackName(object run, object name) => ((IRun)run).SetRebackName((string)name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime DateTimeFromBinary(long value)
        {
            // The long is the 64-bit form DateTime.ToBinary produces: the top two bits hold the
            // Kind and the rest hold the ticks. Ticks outside the DateTime range throw
            // ArgumentException.
            return DateTime.FromBinary(value);
        }

        /// <summary>
        /// Calls the parameterless GetSampleFreq; GroupGetSampleFreqOf below calls the overload
        /// that takes a group index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GroupGetSampleFreq(object manage) => ((GroupChannelManage)manage).GetSampleFreq();

        /// <summary>
        /// This getter casts to CDataCollect, while CollectSetStartSample casts to
        /// SampleDataCollect, so one object used with both helpers must be assignable to both
        /// types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long CollectGetStartSample(object collect, int index) => ((CDataCollect)collect).GetStartSample(index);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RunInfo ProjectGetActiveRunInfo(object project) => ((IProject)project).GetActiveRunInfo();

        /// <summary>
        /// The name must be a string or null, and the sample count is passed through as a long with
        /// no range check here. The bool result is returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ProjectCreateHighSampleRun(object project, object name, long sample) => ((IProject)project).CreateHighSampleRun((string)name, sample);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SampleDataSetStartPos(object data, long pos) => ((SampleData)data).SetStartPos(pos);

        /// <summary>
        /// The buffer must be a byte[]. The pointer, offset, start and count are forwarded in the
        /// same order with no bounds check in this helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StoreReadBytesFromPointer(IntPtr pointer, int offset, object buffer, int start, int count)
        {
            // The pointer may come from ToIntPtr, which turns a stored long address into an
            // IntPtr.
            ProcessStoreData.ReadBytesFromPointer(pointer, offset, (byte[])buffer, start, count);
        }

        /// <summary>
        /// All three arguments are cast before the call, so a wrong type in any of them throws
        /// before SaveLostData runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SensorSaveLostData(object sensor, object analysis, object data) => ((Sensor)sensor).SaveLostData((Analysis)analysis, (SampleData)data);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void QueueAddData(object queue, object data) => ((SourceDataQueue)queue).AddData((SampleData)data);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr ToIntPtr(long value)
        {
            // The explicit long-to-IntPtr conversion throws OverflowException in a 32-bit process
            // when the value is outside the int range, for example 0x1_0000_0000. In a 64-bit
            // process every long converts.
            return (IntPtr)value;
        }

        /// <summary>
        /// The result of SaveMachineData is handed back as object, so callers must cast it to use
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SensorSaveMachineData(object sensor, object data, bool flag) => ((Sensor)sensor).SaveMachineData((SampleData)data, flag);

        /// <summary>
        /// The IntPtr data block is passed through untouched. Group index, channel count and count
        /// go to AddDHSampleData in that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MtsAddDHSampleData(object mts, int groupIndex, int chnCount, int count, IntPtr data, object name) => ((AnalysisMTS)mts).AddDHSampleData(groupIndex, chnCount, count, data, (string)name);

        /// <summary>
        /// Same as MtsAddDHSampleData without the group index and channel count, calling
        /// AddRealSampleData instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MtsAddRealSampleData(object mts, int count, IntPtr data, object name) => ((AnalysisMTS)mts).AddRealSampleData(count, data, (string)name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CollectIsContinueSample(object collect) => ((CDataCollect)collect).IsContinueSample();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SampleDataRelease(object data) => ((SampleData)data).ReleaseData();

        /// <summary>
        /// The trigger is cast to the ITrig interface, so any object implementing it is accepted,
        /// not one concrete class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TrigPutInSampleData(object trig, object data) => ((ITrig)trig).PutInSampleData((SampleData)data);

        /// <summary>
        /// Arguments go to AddKeepSampleInfo in order: start, count, frequency, name, flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CollectAddKeepSampleInfo(object collect, long start, long count, float freq, object name, bool flag) => ((SampleDataCollect)collect).AddKeepSampleInfo(start, count, freq, (string)name, flag);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MonitorExit(object lockObject)
        {
            // Monitor.Exit throws SynchronizationLockException when the calling thread does not
            // hold the lock and ArgumentNullException on null. The caller must have entered the
            // lock on this same thread, and one Exit undoes one Enter.
            Monitor.Exit(lockObject);
        }

        /// <summary>
        /// The frequency comes before the count here, which is the reverse of
        /// CollectAddKeepSampleInfo's count-then-frequency order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CollectSetAndCheckTotalDataCount(object collect, float freq, long count) => ((SampleDataCollect)collect).SetAndCheckTotalDataCount(freq, count);

        /// <summary>
        /// Same cast as GroupGetSampleFreq, but it asks for the frequency of the given group index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GroupGetSampleFreqOf(object manage, int groupIndex) => ((GroupChannelManage)manage).GetSampleFreq(groupIndex);

        /// <summary>
        /// AnalysisGetSampleTime and AnalysisSetSampleTime read and write the same long through
        /// Analysis, so a value read here can be written back unchanged with the setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long AnalysisGetSampleTime(object analysis) => ((Analysis)analysis).GetSampleTime();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AnalysisSetSampleTime(object analysis, long time) => ((Analysis)analysis).SetSampleTime(time);

        /// <summary>
        /// Unlike CollectGetStartSample, this casts to SampleDataCollect and also passes a flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CollectSetStartSample(object collect, int index, long sample, bool flag) => ((SampleDataCollect)collect).SetStartSample(index, sample, flag);

        /// <summary>
        /// The setter takes only a count, while SampleDataGetPerChnCount below takes an index, so
        /// set and get do not use the same signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SampleDataSetPerChnCount(object data, int count) => ((SampleData)data).SetPerChnCount(count);

        /// <summary>
        /// GetStartPos takes an index, while SampleDataSetStartPos sets the position with no index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long SampleDataGetStartPos(object data, int index) => ((SampleData)data).GetStartPos(index);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int SampleDataGetPerChnCount(object data, int index) => ((SampleData)data).GetPerChnCount(index);

        /// <summary>
        /// This overload passes the group index first and calls the SaveAnalogRebackData overload
        /// that takes it. TimeSaveAnalogRebackData is the same call without the group index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TimeSaveAnalogRebackDataOfGroup(object analysis, int groupIndex, int machine, int chnCount, int count, long pos, int length, object buffer) => ((AnalysisTime)analysis).SaveAnalogRebackData(groupIndex, machine, chnCount, count, pos, length, (byte[])buffer);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void GroupChangeExistBackCount(object manage, int groupIndex, long count) => ((GroupChannelManage)manage).ChangeExistBackCount(groupIndex, count);

        /// <summary>
        /// The machine, channel count, count, position, length and buffer are forwarded in that
        /// order. The buffer must be a byte[].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TimeSaveAnalogRebackData(object analysis, int machine, int chnCount, int count, long pos, int length, object buffer) => ((AnalysisTime)analysis).SaveAnalogRebackData(machine, chnCount, count, pos, length, (byte[])buffer);

        /// <summary>
        /// Eleven arguments are forwarded in order. The buffer and its separate bufferLength are
        /// both passed, so the called method receives the caller's length rather than
        /// buffer.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TimeSaveStaticData(object analysis, int groupIndex, int machine, int chnCount, int count, int dataType, long pos, int length, object buffer, int bufferLength, bool flag) => ((AnalysisTime)analysis).SaveStaticData(groupIndex, machine, chnCount, count, dataType, pos, length, (byte[])buffer, bufferLength, flag);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TrigSaveEventData(object trig) => ((ITrig)trig).SaveEventData();

        /// <summary>
        /// GroupGetTotalInstantSize and GroupGetOutInstantSize are separate queries on the same
        /// manager, and each returns a long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GroupGetTotalInstantSize(object manage) => ((GroupChannelManage)manage).GetTotalInstantSize();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GroupGetOutInstantSize(object manage) => ((GroupChannelManage)manage).GetOutInstantSize();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SleepThread(int milliseconds)
        {
            // Thread.Sleep(0) gives up the rest of the time slice, and -1 (Timeout.Infinite)
            // blocks forever. Any other negative value throws ArgumentOutOfRangeException.
            Thread.Sleep(milliseconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GroupGetTotalTrigCount(object manage) => ((GroupChannelManage)manage).GetTotalTrigCount();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ChannelGroupIsLink(object group) => ((ChannelGroup)group).IsLink();

        /// <summary>
        /// The map must be exactly Dictionary&lt;int, DateTime&gt;. Clear empties it, and later
        /// lookups of earlier keys fail until they are added again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearTimeMap(object map) => ((Dictionary<int, DateTime>)map).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GroupIsExistNeedRebackData(object manage) => ((GroupChannelManage)manage).IsExistNeedRebackData();

        /// <summary>
        /// The status setters below, from StatusSetScopeSample to StatusSetPause, each pass one
        /// bool to a different CheckSampleStatus method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StatusSetScopeSample(object status, bool bScopeSample) => ((CheckSampleStatus)status).SetScopeSample(bScopeSample);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EventSetReceive(object events, bool receive) => ((EventCollect)events).SetReceive(receive);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StatusSetSampleStatus(object status, bool bSampling) => ((CheckSampleStatus)status).SetSampleStatus(bSampling);

        /// <summary>
        /// Reset puts the event in the non-signaled state, so a later WaitHandleWaitOne on it
        /// blocks until it is set again or its timeout passes. It returns true on success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ResetWaitHandle(object handle) => ((EventWaitHandle)handle).Reset();

        /// <summary>
        /// Clear on a SourceDataQueue; QueueAddData adds SampleData items to the same type of
        /// queue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void QueueClear(object queue) => ((SourceDataQueue)queue).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TrigIsNeedJudgeTrig(object trig) => ((ITrig)trig).IsNeedJudgeTrig();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueueWorkItem(object callback, object state)
        {
            // The callback must be a WaitCallback; it runs later on a thread-pool thread with
            // state as its argument. A true result means it was queued, not that it has run, and a
            // null callback throws ArgumentNullException.
            return ThreadPool.QueueUserWorkItem((WaitCallback)callback, state);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StatusResetStatus(object status) => ((CheckSampleStatus)status).ResetStatus();

        /// <summary>
        /// Like every Hw-prefixed helper here, this casts the target to AxDHHardWareLib.AxRenbeTo
        /// and passes the int value unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetUseSynchTrans(object hardWare, int value) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetUseSynchTrans(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TrigIsSetStop(object trig) => ((ITrig)trig).IsSetStop();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TimeIsExistRepairChnUseOtherGroup(object analysis) => ((AnalysisTime)analysis).IsExistRepairChnUseOtherGroup();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GroupIsExistInstrumentType(object manage, int type) => ((GroupChannelManage)manage).IsExistInstrumentType(type);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ControllerIsVATest(object controller) => ((IMainController)controller).IsVATest();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SensorStart(object sensor, bool first, bool second) => ((Sensor)sensor).Start(first, second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentThread()
        {
            // The Thread is returned as object; GetManagedThreadId reads its id, which lets two
            // calls compare which thread they run on.
            return Thread.CurrentThread;
        }

        /// <summary>
        /// ManagedThreadId is fixed for the life of the thread, so ids read at different times from
        /// one thread are equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetManagedThreadId(object thread) => ((Thread)thread).ManagedThreadId;

        /// <summary>
        /// ValrolorPrePareTrans and ValrolorStopTrans call the same pair of methods on
        /// RealTimeToValrolor that OutputPrePareTrans and OutputStopTrans call on
        /// RealTimeDataOutput.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValrolorPrePareTrans(object valrolor) => ((RealTimeToValrolor)valrolor).PrePareTrans();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OutputPrePareTrans(object output) => ((RealTimeDataOutput)output).PrePareTrans();

        /// <summary>
        /// The param must be a string or null; the int type is forwarded first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetUpSoftParam(object hardWare, int type, object param) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetUpSoftParam(type, (string)param);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValrolorStopTrans(object valrolor) => ((RealTimeToValrolor)valrolor).StopTrans();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OutputStopTrans(object output) => ((RealTimeDataOutput)output).StopTrans();

        /// <summary>
        /// Both counts are longs, passed in the order count then total.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetContinueTestCount(object hardWare, long count, long total) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetContinueTestCount(count, total);

        /// <summary>
        /// Lets static code reach the instance method SaveAndCheckDataSync on a given HardWareUser;
        /// the object must be a HardWareUser.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UserSaveAndCheckDataSync(object user) => ((HardWareUser)user).SaveAndCheckDataSync();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GroupGetStoreType(object manage) => ((GroupChannelManage)manage).GetStoreType();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GroupIsNeedRebackData(object manage, int groupIndex) => ((GroupChannelManage)manage).IsNeedRebackData(groupIndex);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SampleDataSetSaveChnCount(object data, int count) => ((SampleData)data).SetSaveChnCount(count);

        /// <summary>
        /// Reads the IsStopSample property rather than calling a method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SampleDataIsStopSample(object data) => ((SampleData)data).IsStopSample;

        /// <summary>
        /// GetDataPosCount, GetParamShowStatusCount, GetExtraTrigCount and GetStringListCount each
        /// read Count from a List of one exact element type, and a list of another element type
        /// fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDataPosCount(object list) => ((List<DATAPOS>)list).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TrigGetLastIsStopState(object trig) => ((ITrig)trig).GetLastIsStopState();

        /// <summary>
        /// The id is a long passed straight to RemoveEvent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EventRemoveEvent(object events, long id) => ((EventCollect)events).RemoveEvent(id);

        /// <summary>
        /// The result is true if the handle is signaled within the timeout. A timeout of 0 tests
        /// without blocking, and -1 waits forever.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool WaitHandleWaitOne(object handle, int milliseconds) => ((WaitHandle)handle).WaitOne(milliseconds);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DebugWriteLine(object message)
        {
            // Debug.WriteLine is marked Conditional("DEBUG"), so when this file is compiled
            // without DEBUG the call is removed and the helper does nothing.
            Debug.WriteLine((string)message);
        }

        /// <summary>
        /// CloseTip on a WaitWindowThread, cast like the other helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WaitWindowCloseTip(object window) => ((WaitWindowThread)window).CloseTip();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetDelLinuxData(object hardWare, int value) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetDelLinuxData(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSendGetPower(object hardWare) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SendGetPower();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetNetSyncClkParam(object hardWare) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetNetSyncClkParam();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetUseMultimeter(object hardWare, int value) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetUseMultimeter(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetSignalSourceUseType(object hardWare, int type) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetSignalSourceUseType(type);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSetUseGPSSynch(object hardWare, int value) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetUseGPSSynch(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwStartSignalSource(object hardWare) => ((AxDHHardWareLib.AxRenbeTo)hardWare).StartSignalSource();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwStopSignalSource(object hardWare) => ((AxDHHardWareLib.AxRenbeTo)hardWare).StopSignalSource();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GroupIsAllChannelGroupSampleContinue(object manage, float freq) => ((GroupChannelManage)manage).IsAllChannelGroupSampleContinue(freq);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetParamShowStatusCount(object list) => ((List<PARAM_SHOW_STATUS>)list).Count;

        /// <summary>
        /// Reads the ShowParamID property of a ShowParamInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetShowParamID(object info) => ((ShowParamInfo)info).ShowParamID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ControllerIsUseGroupAllowInstantSample(object controller) => ((IMainController)controller).IsUseGroupAllowInstantSample();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseFreqList(object text)
        {
            // Calls the static ParseFreqList on ICheckSampleMode and returns its result as object,
            // so callers cast it back.
            return ICheckSampleMode.ParseFreqList((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TimeGetRepairChnName(object analysis, object channel) => ((AnalysisTime)analysis).GetRepairChnName((Channel.HardChannel)channel);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GroupIsExistLink(object manage) => ((GroupChannelManage)manage).IsExistLink();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisconnectExtra()
        {
            // A static call with no target object; nothing is passed or returned.
            ExtraInterface.ExtraInterface.Disconnect();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLinuxSystemMac(int first, int second)
        {
            // Both ints are passed in order to the static GroupChannelManage.IsLinuxSystemMac, and
            // its bool is returned.
            return GroupChannelManage.IsLinuxSystemMac(first, second);
        }

        /// <summary>
        /// The machine IP is returned as object, whatever type GetMachineIP gives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ChannelGroupGetMachineIP(object group) => ((ChannelGroup)group).GetMachineIP();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GroupIsExistDataRebackFunc(object manage) => ((GroupChannelManage)manage).IsExistDataRebackFunc();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Guid TextToGuid(object text)
        {
            // Returns a Guid that can be passed directly to ValidateAuth below.
            return ExtFun.ToGuid((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ValidateAuth(Guid id)
        {
            // Passes the Guid to AuthQuery.Validate and returns its bool.
            return AuthQuery.Validate(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StatusSetTrig(object status, bool bTrig) => ((CheckSampleStatus)status).SetTrig(bTrig);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StatusSetPause(object status, bool bPause) => ((CheckSampleStatus)status).SetPause(bPause);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetExtraTrigCount(object list) => ((List<ExtraTrigInfo>)list).Count;

        /// <summary>
        /// Append returns the same StringBuilder, returned here as object, so repeated calls build
        /// one string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendText(object builder, object text) => ((StringBuilder)builder).Append((string)text);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwWireLessChange(object hardWare, int value) => ((AxDHHardWareLib.AxRenbeTo)hardWare).WireLessChange(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void GroupChangeWireless(object manage, bool wireless) => ((GroupChannelManage)manage).ChangeWireless(wireless);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwShowSupportSetupInterface(object hardWare) => ((AxDHHardWareLib.AxRenbeTo)hardWare).ShowSupportSetupInterface();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringListCount(object list) => ((List<string>)list).Count;

        /// <summary>
        /// Append(byte) adds the value as decimal text, so 255 appends the three characters "255",
        /// not one raw byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendByte(object builder, byte value) => ((StringBuilder)builder).Append(value);

        /// <summary>
        /// LoadXml replaces the whole document and throws XmlException on malformed text, so it
        /// must run before XmlSelectSingleNode queries that document.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void XmlLoadText(object document, object xml) => ((XmlDocument)document).LoadXml((string)xml);

        /// <summary>
        /// The path is XPath. The first matching node is returned, or null when none matches, and
        /// an invalid expression throws XPathException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object XmlSelectSingleNode(object node, object path) => ((XmlNode)node).SelectSingleNode((string)path);

        /// <summary>
        /// A null node from XmlSelectSingleNode passes this cast and reaches LoadOutDataSourceNode
        /// as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void GroupLoadOutDataSourceNode(object manage, object node) => ((GroupChannelManage)manage).LoadOutDataSourceNode((XmlNode)node);

        /// <summary>
        /// The helper name uses DelOutGroup but calls DelOutGoup, as that member is spelled on
        /// AnalysisTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TimeDelOutGroup(object analysis) => ((AnalysisTime)analysis).DelOutGoup();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValrolorSetOutTrans(object valrolor, bool bOutput) => ((RealTimeToValrolor)valrolor).SetOutTrans(bOutput);

        /// <summary>
        /// The int result of ClearInstrumentFS is returned unchanged to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int HwClearInstrumentFS(object hardWare, int machine, object path) => ((AxDHHardWareLib.AxRenbeTo)hardWare).ClearInstrumentFS(machine, (string)path);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwSendFreeSpaceToClient(object hardWare, long space) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SendFreeSpaceToClient(space);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HwStopAudioPlay(object hardWare) => ((AxDHHardWareLib.AxRenbeTo)hardWare).StopAudioPlay();

        /// <summary>
        /// The text must be a string or null, and the bool from ConvertToC is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PlaneTrigConvertToC(object condition, object text) => ((PlaneTrigCondition)condition).ConvertToC((string)text);
	}
}
