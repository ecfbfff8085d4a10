/*
 * Exposes loosely typed forwarding helpers: each method takes its arguments as object, casts them
 * to the concrete type it expects (channel groups, sampling and end-store parameters, time
 * conditions, channels, INI and text writers, lists and strings) and passes the call straight
 * through. None keeps state, so they can be called in any order and from any caller in the class.
 * A wrong runtime type fails at the cast with InvalidCastException rather than inside the callee,
 * and a null target on an instance call fails with NullReferenceException.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
namespace Channel
{
	public partial class GroupChannelManage
	{
		internal static bool InvokeIsExistCAN(object group)
		{
			// The cast happens before the call, so passing anything other than a ChannelGroup
			// throws here; every other group wrapper below follows the same pattern.
			return ((ChannelGroup)group).IsExistCAN();
		}
		internal static bool InvokeIsExistPlus(object group)
		{
			return ((ChannelGroup)group).IsExistPlus();
		}
		internal static void InvokeChangeChannelGroupID(object group, int nNewGroupID)
		{
			((ChannelGroup)group).ChangeChannelGroupID(nNewGroupID);
		}
		internal static object IntToString(int value)
		{
			// Boxes the converted text as object; the digits come from Convert.ToString, so for
			// example 42 becomes "42" and -7 becomes "-7".
			return Convert.ToString(value);
		}
		internal static bool InvokeIsExistForceSignal(object group)
		{
			return ((ChannelGroup)group).IsExistForceSignal();
		}
		internal static bool InvokeIsExistHideChn(object group)
		{
			return ((ChannelGroup)group).IsExistHideChn();
		}
		internal static bool InvokeIsExistGPS(object group)
		{
			return ((ChannelGroup)group).IsExistGPS();
		}
		internal static bool InvokeIsExistMICChn(object group)
		{
			return ((ChannelGroup)group).IsExistMICChn();
		}
		internal static bool InvokeIsExist1553Chn(object group)
		{
			return ((ChannelGroup)group).IsExist1553Chn();
		}
		internal static bool InvokeIsExistWiFiChn(object group)
		{
			return ((ChannelGroup)group).IsExistWiFiChn();
		}
		internal static bool InvokeIsExistOutData(object group)
		{
			return ((ChannelGroup)group).IsExistOutData();
		}
		internal static bool InvokeIsExistValrolorIOChn(object group)
		{
			return ((ChannelGroup)group).IsExistValrolorIOChn();
		}
		internal static bool InvokeIsExist422Chn(object group)
		{
			return ((ChannelGroup)group).IsExist422Chn();
		}
		internal static bool InvokeIsExistPWMChn(object group)
		{
			return ((ChannelGroup)group).IsExistPWMChn();
		}
		internal static bool InvokeIsUseNegativeDelay(object sampleParam, int teamID)
		{
			// Only the team ID is forwarded; which team settings are consulted is decided inside
			// SoftSampleParam.
			return ((SoftSampleParam)sampleParam).IsUseNegativeDelay(teamID);
		}
		internal static void InvokeChangeUseNegativeDelay(object sampleParam, int teamID, bool bUseNegativeDelay)
		{
			((SoftSampleParam)sampleParam).ChangeUseNegativeDelay(teamID, bUseNegativeDelay);
		}
		internal static int InvokeGetDelayDataType(object sampleParam, int teamID)
		{
			return ((SoftSampleParam)sampleParam).GetDelayDataType(teamID);
		}
		internal static long InvokeGetDelayPointCount(object sampleParam, int teamID, float fltSampleFreq)
		{
			// The sample frequency is passed through unchanged, so the caller must supply the same
			// frequency the delay was defined against for the point count to match.
			return ((SoftSampleParam)sampleParam).GetDelayPointCount(teamID, fltSampleFreq);
		}
		internal static void InvokeChangeDelayDataType(object sampleParam, int teamID, int delayDataType)
		{
			((SoftSampleParam)sampleParam).ChangeDelayDataType(teamID, delayDataType);
		}
		internal static void InvokeChangeDelayValue(object sampleParam, int teamID, float delayValue)
		{
			((SoftSampleParam)sampleParam).ChangeDelayValue(teamID, delayValue);
		}
		internal static int GetEndStoreTriggerType(object endParam)
		{
			// Reads the TriggerType member directly instead of calling a method, so no work is
			// done beyond the cast.
			return ((EndStoreParam)endParam).TriggerType;
		}
		internal static byte InvokeGetExtraType(object sampleParam, int teamID)
		{
			return ((SoftSampleParam)sampleParam).GetExtraType(teamID);
		}
		internal static long InvokeGetCycleCount(object sampleParam, float fltSampleFreq)
		{
			return ((SoftSampleParam)sampleParam).GetCycleCount(fltSampleFreq);
		}
		internal static float InvokeTransDataTypeToValue(object condition, float fltSampleFreq, long nCount)
		{
			// Converts a point count back to a value at the given frequency;
			// InvokeTransDataTypeToCount goes the other way.
			return ((TimeCondition)condition).TransDataTypeToValue(fltSampleFreq, nCount);
		}
		internal static int GetCycleTaskCount(object tasks)
		{
			// A null list casts without error but then throws NullReferenceException on Count; an
			// empty list returns 0.
			return ((List<CycleSampleTask>)tasks).Count;
		}
		internal static long InvokeGetInstantCount(object sampleParam, int teamID, int triggerType, float fltSampleFreq)
		{
			return ((SoftSampleParam)sampleParam).GetInstantCount(teamID, triggerType, fltSampleFreq);
		}
		internal static object InvokeGetTeamCondition(object endParam, int teamID)
		{
			// Returns the condition as object so that it can be handed straight into
			// InvokeGetValueType or InvokeTransDataTypeToValue, which cast it back to
			// TimeCondition.
			return ((EndStoreParam)endParam).GetTeamCondition(teamID);
		}
		internal static int InvokeGetValueType(object endParam, object condition, int triggerType)
		{
			return ((EndStoreParam)endParam).GetValueType((TimeCondition)condition, triggerType);
		}
		internal static long InvokeTransDataTypeToCount(float fltSampleFreq, int nDataType, float fltValue)
		{
			// Calls a static member of TimeCondition, so unlike its neighbours this wrapper needs
			// no instance argument.
			return TimeCondition.TransDataTypeToCount(fltSampleFreq, nDataType, fltValue);
		}
		internal static bool InvokeSetInstantCount(object sampleParam, int teamID, int triggerType, float fltSampleFreq, long nCount)
		{
			// The boolean result comes straight from SetInstantCount and is not checked here.
			return ((SoftSampleParam)sampleParam).SetInstantCount(teamID, triggerType, fltSampleFreq, nCount);
		}
		internal static int InvokeGetTimeType(object endParam)
		{
			return ((EndStoreParam)endParam).GetTimeType();
		}
		internal static DateTime InvokeGetEndTrigTime(object endParam)
		{
			return ((EndStoreParam)endParam).GetEndTrigTime();
		}
		internal static bool IsSameTime(DateTime left, DateTime right)
		{
			// DateTime equality compares ticks only, so two times with the same ticks but a
			// different Kind still count as equal.
			return left == right;
		}
		internal static void InvokeSetEndTrigTime(object endParam, DateTime time)
		{
			((EndStoreParam)endParam).SetEndTrigTime(time);
		}
		internal static void RemoveLevelTrigConditionAt(object conditions, int index)
		{
			((List<LevelTrigCondition>)conditions).RemoveAt(index);
		}
		internal static int InvokeGetOneDataAllChnBytes(object group)
		{
			return ((ChannelGroup)group).GetOneDataAllChnBytes();
		}
		internal static bool InvokeIsOperateClient(object group)
		{
			return ((ChannelGroup)group).IsOperateClient();
		}
		internal static bool InvokeIsNeedRebackData(object group)
		{
			return ((ChannelGroup)group).IsNeedRebackData();
		}
		internal static int InvokeGetMaxSampleRate(object group)
		{
			return ((ChannelGroup)group).GetMaxSampleRate();
		}
		internal static int InvokeGetInterfaceType(object group)
		{
			return ((ChannelGroup)group).GetInterfaceType();
		}
		internal static bool InvokeIsContinueSample(object sampleParam)
		{
			return ((SampleParam)sampleParam).IsContinueSample();
		}
		internal static void InvokeChangeLink(object group, bool bLink)
		{
			((ChannelGroup)group).ChangeLink(bLink);
		}
		internal static void InvokeSetNeedRebackData(object group, bool bNeedRebackData)
		{
			((ChannelGroup)group).SetNeedRebackData(bNeedRebackData);
		}
		internal static bool InvokeIsExistIO(object group)
		{
			return ((ChannelGroup)group).IsExistIO();
		}
		internal static bool FileExists(object path)
		{
			// A null path casts to a null string, and File.Exists returns false for it instead of
			// throwing.
			return File.Exists((string)path);
		}
		internal static void DeleteFile(object path)
		{
			// File.Delete raises no error when the file is absent, but it throws on a null or
			// malformed path.
			File.Delete((string)path);
		}
		internal static int InvokeGetMachineCount(object group)
		{
			return ((ChannelGroup)group).GetMachineCount();
		}
		internal static void IniWriteInt(object ini, object section, object key, int iVal)
		{
			((IniRead)ini).WriteInt((string)section, (string)key, iVal);
		}
		internal static bool InvokeIsCalibrateChn(object channel)
		{
			return ((HardChannel)channel).IsCalibrateChn();
		}
		internal static object FormatTwo(object format, object arg0, object arg1)
		{
			// The format and both arguments go to string.Format unchanged; a placeholder index
			// above {1} throws FormatException.
			return string.Format((string)format, arg0, arg1);
		}
		internal static void IniWriteString(object ini, object section, object key, object value)
		{
			((IniRead)ini).WriteString((string)section, (string)key, (string)value);
		}
		internal static object GetDefaultEncoding()
		{
			// The encoding returned depends on the runtime: the system ANSI code page on .NET
			// Framework, UTF-8 on .NET Core and later.
			return Encoding.Default;
		}
		internal static object FormatThree(object format, object arg0, object arg1, object arg2)
		{
			return string.Format((string)format, arg0, arg1, arg2);
		}
		internal static void WriterWrite(object writer, object text)
		{
			((TextWriter)writer).Write((string)text);
		}
		internal static object InvokeGetExportProcessValue(object channel)
		{
			return ((HardChannel)channel).GetExportProcessValue();
		}
		internal static void WriterClose(object writer)
		{
			((TextWriter)writer).Close();
		}
		internal static void WriterDispose(object writer)
		{
			((TextWriter)writer).Dispose();
		}
		internal static int GetStringListCount(object list)
		{
			return ((List<string>)list).Count;
		}
		internal static bool InvokeIsDemoSN(object group)
		{
			return ((ChannelGroup)group).IsDemoSN();
		}
		internal static object InvokeGetClientSN(object group)
		{
			return ((ChannelGroup)group).GetClientSN();
		}
		internal static float AbsValue(float value)
		{
			// A NaN input comes back as NaN.
			return Math.Abs(value);
		}
		internal static bool InvokeIsAllChannelSameFreq(object group)
		{
			return ((ChannelGroup)group).IsAllChannelSameFreq();
		}
		internal static int InvokeGetSampleRate(object channel)
		{
			return ((HardChannel)channel).GetSampleRate();
		}
		internal static bool InvokeIsAllSignalSourceChannel(object group)
		{
			return ((ChannelGroup)group).IsAllSignalSourceChannel();
		}
		internal static bool InvokeIsPermitChangeSampleParam(object group)
		{
			return ((ChannelGroup)group).IsPermitChangeSampleParam();
		}
		internal static int GetIntListCount(object list)
		{
			return ((List<int>)list).Count;
		}
		internal static int InvokeGetSaveBytes(object group)
		{
			return ((ChannelGroup)group).GetSaveBytes();
		}
		internal static object InvokeGetDetail(object channel)
		{
			return ((HardChannel)channel).GetDetail();
		}
		internal static bool StringContains(object text, object value)
		{
			// Casting a null search value throws ArgumentNullException inside Contains rather than
			// returning false.
			return ((string)text).Contains((string)value);
		}
		internal static int StringLength(object text)
		{
			return ((string)text).Length;
		}
		internal static object StringSubstring(object text, int startIndex, int length)
		{
			// Throws ArgumentOutOfRangeException when startIndex plus length runs past the end,
			// for example startIndex 3 and length 4 on a five-character string.
			return ((string)text).Substring(startIndex, length);
		}
		internal static object ConcatObjects(object values)
		{
			// The argument must be an object array; null elements are joined as empty text, and a
			// null array throws ArgumentNullException.
			return string.Concat((object[])values);
		}
		internal static int StringLastIndexOf(object text, char value)
		{
			// Returns -1 when the character is absent, so callers that use the result as a
			// Substring bound must check for that first.
			return ((string)text).LastIndexOf(value);
		}
		internal static void SortIntList(object list)
		{
			((List<int>)list).Sort();
		}
		internal static ushort GetMeasureType(object channel)
		{
			// Casts to BaseChannel rather than HardChannel, so any channel object assignable to
			// BaseChannel is accepted.
			return ((BaseChannel)channel).MeasureType;
		}
		internal static bool InvokeIsCanSetRepairChn(object strainParam)
		{
			return ((StrainParam)strainParam).IsCanSetRepairChn();
		}
		internal static bool InvokeIsRepairChnBridgeTypeValid(object strainParam)
		{
			return ((StrainParam)strainParam).IsRepairChnBridgeTypeValid();
		}
	}
}
