/*
 * Binds a COM coclass into .NET as a runtime-callable wrapper. RenbeToClass is marked ComImport
 * with a fixed Guid, so constructing it asks COM to create that class. Every method is an extern
 * InternalCall stub with no managed body, and the CLR marshals each call straight to the COM
 * object. Results come back through out parameters, many named ReturnValue, while strings cross as
 * BSTRs and object parameters as VARIANTs; because no member uses PreserveSig, a failing HRESULT
 * surfaces as a .NET exception rather than in those out values. ComSourceInterfaces names
 * _IRenbeToEvents as the outgoing event interface, in the null-delimited string form the attribute
 * expects, so handlers attached through _IRenbeToEvents_Event are wired to the COM object's
 * connection point.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZaldeRia
{
	#region RenbeToClass
	[TypeLibType(34)]
	[Guid("BE2DDC3D-230E-4A6A-9502-30D3AF268705")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("DHHardWareLib._IRenbeToEvents\0\0")]
	
	[ComImport]
	public partial class RenbeToClass : IRenbeTo, RenbeTo, _IRenbeToEvents_Event
	{
		// Methods
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Init([In][MarshalAs(UnmanagedType.BStr)] string strParentDir, [In][MarshalAs(UnmanagedType.BStr)] string strMultiLanguage, out int ReturnValue);
		/// <summary>
		/// Takes and returns nothing, so a failure here can only show up as an exception translated
		/// from the COM HRESULT; unlike Init just above, which writes a ReturnValue, there is no
		/// status value to inspect once the call returns.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DHQuit();
		/// <summary>
		/// The list of frequencies arrives packed into one BSTR in strFreqList, so the caller has
		/// to split or parse it. nSampleMode is passed by value and only chooses which list the COM
		/// side builds.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleFreqList([In]int nSampleMode, [MarshalAs(UnmanagedType.BStr)] out string strFreqList);
		/// <summary>
		/// The flag comes back as a 32-bit int, not a bool, so callers test it against zero. The
		/// DispId on this and every other member has to stay equal to the dispatch ID the COM
		/// interface declares; renumbering or reusing one would send late-bound calls to the wrong
		/// member.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSampling(out int ReturnValue);
		/// <summary>
		/// Answers through an int out value like IsSampling. It takes no argument, so the answer
		/// reflects only state held inside the COM object and cannot be narrowed to one machine.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsConnectMachine(out int ReturnValue);
		/// <summary>
		/// The out parameter is named bExistHardTrig instead of ReturnValue, but it is marshaled
		/// the same way, as a 32-bit int written by the callee.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistHardTrig(out int bExistHardTrig);
		/// <summary>
		/// Same shape as IsExistHardTrig: one int flag out and no inputs. Swapping the two calls
		/// compiles without complaint, so keep the DispIds paired with the right names.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistExtraTrig(out int bExistExtraTrig);
		/// <summary>
		/// The size is a 32-bit int. GetHardTrigRAMEx further down also takes a float sample
		/// frequency, and GetTeamHardTrigRAM adds a team id as well, so this form carries no
		/// frequency context at all.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetHardTrigRAM(out int nTrigRamSize);
		/// <summary>
		/// Returns a single int, nAllowFreqMode; GetTeamAllowFreqModeValue near the end gives the
		/// per-team counterpart keyed by teamID.
		/// </summary>
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllowFreqModeValue(out int nAllowFreqMode);
		/// <summary>
		/// The run name goes in as a BSTR, and nInstantIndex and nBlockSize go in as ints by value.
		/// The int result is separate from the HRESULT, so a caller has two things to check:
		/// whether an exception was raised and what ReturnValue holds.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void StartSample([In][MarshalAs(UnmanagedType.BStr)] string strRunName, [In]int nInstantIndex, [In]int nBlockSize, out int ReturnValue);
		/// <summary>
		/// Nothing in this wrapper tracks whether sampling is running. Any rule that StopSample
		/// must follow StartSample is enforced, if at all, inside the COM object.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void StopSample(out int ReturnValue);
		/// <summary>
		/// Takes no machine selector, unlike ReconnectMac further down, which names one machine by
		/// IP and id. The outcome is reported only as an int.
		/// </summary>
		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ReConnectAllMac(out int ReturnValue);
		/// <summary>
		/// No input is given, so which parameters count as defaults is decided entirely by the COM
		/// object; the int result is the only feedback.
		/// </summary>
		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ResetDefaultParam(out int ReturnValue);
		/// <summary>
		/// strXMLClearZeroChn carries no [In] attribute, but a string passed by value is marshaled
		/// in-only by default, so it behaves like the [In] strings on neighbouring members.
		/// </summary>
		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChannelClearZero([MarshalAs(UnmanagedType.BStr)] string strXMLClearZeroChn, out int ReturnValue);
		/// <summary>
		/// Balances the channels picked by one selection string. AllChannelBalance below takes no
		/// selection, and ChannelGNDBalance near DispId 135 takes a string of the same name but
		/// adds an error string and uses ref for its status.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChannelBalance([MarshalAs(UnmanagedType.BStr)] string strXMLBalanceChn, out int ReturnValue);
		/// <summary>
		/// Parameterless form of ChannelClearZero; AllChannelClearZeroEx near the end adds an int
		/// bGND argument ahead of the status.
		/// </summary>
		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AllChannelClearZero(out int ReturnValue);
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AllChannelBalance(out int ReturnValue);
		/// <summary>
		/// This getter and IsSignalSourceStart both return int flags. SetSignalSourceHandle is the
		/// matching setter by name, and no member here reports signal-source start state other than
		/// IsSignalSourceStart.
		/// </summary>
		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSignalSourceHandle(out int ReturnValue);
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSignalSourceStart(out int ReturnValue);
		/// <summary>
		/// bHandle is an int used as a flag, and no value comes back. Reading the setting back goes
		/// through a separate call such as IsSignalSourceHandle, or relies on an exception if the
		/// COM side rejects it.
		/// </summary>
		[DispId(20)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSignalSourceHandle([In]int bHandle);
		/// <summary>
		/// Neither start nor stop of the signal source reports a status value, so only an exception
		/// from the HRESULT signals that the COM object refused the call.
		/// </summary>
		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void StartSignalSource();
		[DispId(22)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void StopSignalSource();
		/// <summary>
		/// Picks channels by the strXMLChn string rather than by ids. SendChannelParamCode_Single
		/// and SendChannelParamCodeEx further down address a single channel by numeric keys
		/// instead.
		/// </summary>
		[DispId(23)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendChannelParamCode([In][MarshalAs(UnmanagedType.BStr)] string strXMLChn, out int ReturnValue);
		/// <summary>
		/// Returns the whole group-channel description as one BSTR with no status value.
		/// SetAllGroupChannel takes a string back and does report an int, so a read-modify-write
		/// goes through this pair.
		/// </summary>
		[DispId(24)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllGroupChannel([MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
		[DispId(25)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetAllGroupChannel([MarshalAs(UnmanagedType.BStr)] string strChannelXML, out int ReturnValue);
		/// <summary>
		/// A group is keyed by both nGroupID and strMachineIP. The same id-plus-IP pair recurs
		/// across many members below, so a group id alone is not enough to address a group.
		/// </summary>
		[DispId(26)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGroupChannel([In]int nGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
		[DispId(27)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetGroupChannel([In]int nGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] string strChannelXML, out int ReturnValue);
		/// <summary>
		/// One channel is addressed by five keys: group id, machine IP, ChannelStyle, ChannelID and
		/// CellID. Both the channel text and a status int come back through out parameters, the
		/// text first.
		/// </summary>
		[DispId(28)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannel([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [MarshalAs(UnmanagedType.BStr)] out string strXMLChannel, out int ReturnValue);
		/// <summary>
		/// The int keys here have no [In] attribute, unlike in GetChannel, but ints passed by value
		/// are in-only anyway, so both calls marshal their keys identically.
		/// </summary>
		[DispId(29)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetChannel(int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, int ChannelStyle, int ChannelID, int CellID, [In][MarshalAs(UnmanagedType.BStr)] string strXMLChannel, out int ReturnValue);
		/// <summary>
		/// Sample settings travel as a single BSTR here and in SetSampleParam. The numeric getters
		/// and setters further down, such as GetSampleFreq and SetSampleMode, handle individual
		/// values instead.
		/// </summary>
		[DispId(30)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleParam([MarshalAs(UnmanagedType.BStr)] out string strSampleParam, out int ReturnValue);
		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSampleParam([MarshalAs(UnmanagedType.BStr)] string strSampleParam, out int ReturnValue);
		/// <summary>
		/// ShowParamID selects which parameter of the addressed channel to describe. The result is
		/// only the string, with no status out value, so failure is visible only as an exception.
		/// </summary>
		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetParamSelectValue([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ShowParamID, [MarshalAs(UnmanagedType.BStr)] out string strSelectValue);
		/// <summary>
		/// Same six keys as GetParamSelectValue, but the first is named ChannelGroupID and
		/// ShowParamID is named ParamShowID. They are positional ints, so the names do not affect
		/// marshaling.
		/// </summary>
		[DispId(33)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetParamValue([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ParamShowID, [MarshalAs(UnmanagedType.BStr)] out string strParamValue);
		/// <summary>
		/// The new value goes in both as strParamValue and as nSelectIndex, and the outcome comes
		/// back through Result rather than ReturnValue. ModifyNotAssicateChnParam further down has
		/// the same shape without the index.
		/// </summary>
		[DispId(34)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifyParam([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ShowParamID, [In][MarshalAs(UnmanagedType.BStr)] string strParamValue, [In]int nSelectIndex, out int Result);
		/// <summary>
		/// nUsedFlag is an int flag and nothing is returned. ChangeNotAssicateChnUsedStatus and
		/// ChangeOutDataChnUsedStatus share this exact parameter list.
		/// </summary>
		[DispId(35)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeChannelUsedStatus([In][MarshalAs(UnmanagedType.BStr)] string strXMLChn, [In]int nUsedFlag);
		/// <summary>
		/// The frequency crosses as a 32-bit float, so a double in calling code is narrowed first;
		/// for example, 0.1 arrives as about 0.100000001. Group id and IP select which group the
		/// check applies to.
		/// </summary>
		[DispId(36)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsAllowContinueSample([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]float fltSampleFreq, out int ReturnValue);
		/// <summary>
		/// Path joining runs inside the COM object, not in .NET, so its treatment of separators and
		/// relative segments follows that code. The joined path arrives in strPath with no status
		/// value.
		/// </summary>
		[DispId(37)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void MakeAbsolutePath([In][MarshalAs(UnmanagedType.BStr)] string strParent, [In][MarshalAs(UnmanagedType.BStr)] string strChild, [MarshalAs(UnmanagedType.BStr)] out string strPath);
		/// <summary>
		/// Mirrors MakeAbsolutePath with the same three strings in the same order; only the DispId
		/// and the COM-side operation differ.
		/// </summary>
		[DispId(38)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void MakeRelativePath([In][MarshalAs(UnmanagedType.BStr)] string strParent, [In][MarshalAs(UnmanagedType.BStr)] string strChild, [MarshalAs(UnmanagedType.BStr)] out string strPath);
		/// <summary>
		/// The old group is named by id and IP, the new one by id alone, so a group keeps its
		/// machine IP through this call. ChangeChannelGroupIDEx does a similar change driven by a
		/// single string.
		/// </summary>
		[DispId(39)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeChannelGroupID([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nNewChannelGroupID, out int ReturnValue);
		/// <summary>
		/// Returns three separate outs: a status int, the measured float and the call's own
		/// ReturnValue. The wrapper does not combine them, so fltValue has to be read together with
		/// nStatus.
		/// </summary>
		[DispId(40)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SingleResistanceTest([In][MarshalAs(UnmanagedType.BStr)] string strXMLChn, out int nStatus, out float fltValue, out int ReturnValue);
		/// <summary>
		/// Results for all channels come back packed in one BSTR, rather than as the single float
		/// that SingleResistanceTest returns.
		/// </summary>
		[DispId(41)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AllChannelResistanceTest([MarshalAs(UnmanagedType.BStr)] out string strResistanceValue, out int ReturnValue);
		/// <summary>
		/// Like AllChannelResistanceTest, it returns a string result plus an int status, and it
		/// takes no input selecting machines or channels.
		/// </summary>
		[DispId(42)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void MacAutoCheck([MarshalAs(UnmanagedType.BStr)] out string strCheckValue, out int ReturnValue);
		/// <summary>
		/// Both the sample mode and a float frequency are inputs, so a cached answer is valid only
		/// for the exact pair it was asked with.
		/// </summary>
		[DispId(43)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsOnLineRebackData([In]int nSampleMode, [In]float fltSampleFreq, out int bOnlineRebackData);
		[DispId(44)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMaxContinueSampleFeq(out float fltMaxContinueFreq);
		/// <summary>
		/// Its out parameter shares the name fltMaxContinueFreq with the member above, but this is
		/// a separate member with its own DispId, 45, and its own COM entry.
		/// </summary>
		[DispId(45)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMaxRebackDataSampleFeq(out float fltMaxContinueFreq);
		/// <summary>
		/// Group details come back as a string and the total data count as an int.
		/// GetCallbackTestInfoEx adds a sample time, and GetMultiMacCallbackTestInfo further down
		/// also takes instrument and interface types.
		/// </summary>
		[DispId(46)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCallbackTestInfo([In][MarshalAs(UnmanagedType.BStr)] string strTestName, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIPXML, [MarshalAs(UnmanagedType.BStr)] out string strGroupInfoXML, out int nTotalDataCount, out int ReturnValue);
		/// <summary>
		/// Input is the test name plus a group-info string, and only a status int comes back.
		/// CallbackDataEx and CallbackDataToDir are variants that add type selectors or a
		/// destination directory.
		/// </summary>
		[DispId(47)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CallbackData([In][MarshalAs(UnmanagedType.BStr)] string strTestName, [In][MarshalAs(UnmanagedType.BStr)] string strGroupInfo, out int ReturnValue);
		/// <summary>
		/// This member and GetExistLinkMacInfo return their machine lists as strings with no
		/// status. Of the three link members, only ModifyLinkMacInfo reports a ReturnValue.
		/// </summary>
		[DispId(48)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCanLinkMacInfo([MarshalAs(UnmanagedType.BStr)] out string strMacXML);
		[DispId(49)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetExistLinkMacInfo([MarshalAs(UnmanagedType.BStr)] out string strMacXML);
		[DispId(50)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifyLinkMacInfo([In][MarshalAs(UnmanagedType.BStr)] string strMacXML, out int ReturnValue);
		/// <summary>
		/// The three int selectors are passed by value and the description returns as one string.
		/// The instrument-type and interface-type pair is also the key for the Ex members from
		/// DispId 258 on.
		/// </summary>
		[DispId(51)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetShowParamInfo([In]int nInstrumentType, [In]int nInterfaceType, [In]int nMeasureType, [MarshalAs(UnmanagedType.BStr)] out string strXMLShowParamInfo);
		/// <summary>
		/// Takes the machine as an IP string plus a numeric id, in that order, and returns project
		/// details as a string with no status value.
		/// </summary>
		[DispId(52)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetInstrumentPrjInfo([In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nMachineID, [MarshalAs(UnmanagedType.BStr)] out string strXMLPrjInfo);
		[DispId(53)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DeleteInstrumentPrj([In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nMachineID, [In][MarshalAs(UnmanagedType.BStr)] string strPrjName, out int ReturnValue);
		/// <summary>
		/// Free and total space come back as 32-bit ints, so nothing above Int32.MaxValue
		/// (2147483647) can be expressed through this signature, whatever unit the COM side uses.
		/// </summary>
		[DispId(54)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetInstrumentFreeSpace([In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nMachineID, out int nFreeSpace, out int nTotalSpace);
		[DispId(55)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistInstantSampleMode(out int ReturnValue);
		/// <summary>
		/// This member and IsExistInstantSampleMode above are parameterless int-flag queries;
		/// IsTeamExistInstantSampleMode further down adds a teamID.
		/// </summary>
		[DispId(56)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistContinueSampleMode(out int ReturnValue);
		/// <summary>
		/// Reconnects one machine selected by IP and numeric id. ReConnectAllMac above takes no
		/// arguments, and ReConnectAllMacEx scopes the same operation by instrument and interface
		/// type.
		/// </summary>
		[DispId(57)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ReconnectMac([In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nMachineID, out int ReturnValue);
		/// <summary>
		/// Port and rate return as two ints. GetPortAndBoundRateEx replaces both with one string,
		/// and GetSignalPortAndBoundRate adds an nType selector in front.
		/// </summary>
		[DispId(58)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetPortAndBoundRate(out int nPort, out int nBoundRate);
		[DispId(59)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetPortAndBoundRate([In]int nPort, [In]int nBoundRate, out int ReturnValue);
		/// <summary>
		/// The port comes back here as a string, unlike the int port of GetPortAndBoundRate, so
		/// callers should not assume one converts into the other.
		/// </summary>
		[DispId(60)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSelectPort([MarshalAs(UnmanagedType.BStr)] out string strPort);
		/// <summary>
		/// Given a file path, returns group information as a string, a sample time as an int and a
		/// status. The member at DispId 427 takes the same path and also returns an int
		/// dataFileOffset.
		/// </summary>
		[DispId(61)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOldProjectInfo([In][MarshalAs(UnmanagedType.BStr)] string strDapFilePath, [MarshalAs(UnmanagedType.BStr)] out string strXMLGroupInfo, out int SampleTime, out int ReturnValue);
		[DispId(62)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ConvertOldProjectDataToFile([In][MarshalAs(UnmanagedType.BStr)] string strKeyInfo, out int ReturnValue);
		/// <summary>
		/// Takes only an instrument subtype and reports nothing back. Nothing in this class checks
		/// whether it was called before or after Init; any such ordering is up to the COM object.
		/// </summary>
		[DispId(63)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void PrepareInit([In]int nInstrumentMinorType);
		/// <summary>
		/// The getter returns only the float, while SetSampleFreq reports an int status. Both cross
		/// the boundary as 32-bit floats.
		/// </summary>
		[DispId(64)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleFreq(out float fltSampleFreq);
		[DispId(65)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSampleFreq([In]float fltSampleFreq, out int ReturnValue);
		[DispId(66)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleMode(out int nSampleMode);
		/// <summary>
		/// Within this block, each setter returns an int status and each matching getter returns
		/// only its value, so only writes give direct feedback.
		/// </summary>
		[DispId(67)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSampleMode([In]int nSampleMode, out int ReturnValue);
		[DispId(68)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleTrigMode(out int nTrigMode);
		[DispId(69)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSampleTrigMode([In]int nTrigMode, out int ReturnValue);
		/// <summary>
		/// The out parameter is named nBlockSize, the same name as SetTrigBlockCount's input and
		/// StartSample's block argument. All three are plain 32-bit ints.
		/// </summary>
		[DispId(70)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTrigBlockCount(out int nBlockSize);
		[DispId(71)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetTrigBlockCount([In]int nBlockSize, out int ReturnValue);
		/// <summary>
		/// Delay count is an int read and written through this pair. SetTrigDelayCount reports a
		/// status and this getter does not.
		/// </summary>
		[DispId(72)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTrigDelayCount(out int nDelayCount);
		[DispId(73)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetTrigDelayCount([In]int nDelayCount, out int ReturnValue);
		[DispId(74)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelGroupCount(out int nChannelGroupCount);
		/// <summary>
		/// Enumerating groups pairs GetChannelGroupCount with this call. nIndex is a position,
		/// while the group id and IP it returns are the keys the per-group members take, with
		/// ReturnValue last.
		/// </summary>
		[DispId(75)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelGroup([In]int nIndex, out int nGroupChannelID, [MarshalAs(UnmanagedType.BStr)] out string strMachineIP, out int ReturnValue);
		/// <summary>
		/// Together with GetChannelCount, gives the first channel id and the channel count for a
		/// group in separate calls. Neither reports a status value.
		/// </summary>
		[DispId(76)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelFirstID([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int nChannelFirstID);
		[DispId(77)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelCount([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int nChannelCount);
		/// <summary>
		/// Locates a channel by group, IP and channel id only, without the ChannelStyle and CellID
		/// keys that GetChannel needs.
		/// </summary>
		[DispId(78)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsChannelOnLine([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelID, out int bOnLine);
		[DispId(79)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelGroupDataType([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int nDataType);
		/// <summary>
		/// The measure type is an int code read here and written by SetChannelMeasureType. The
		/// setter reports a status and the getter does not.
		/// </summary>
		[DispId(80)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelMeasureType([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelID, out int nMeasureType);
		[DispId(81)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetChannelMeasureType([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelID, [In]int nMeasureType, out int ReturnValue);
		/// <summary>
		/// Returns a float coefficient for one channel. GetChannelADtoEUCoief has an identical
		/// signature, so swapping the two compiles silently and yields the other coefficient.
		/// </summary>
		[DispId(82)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelADtoMVCoief([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelID, out float fltCoief);
		[DispId(83)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelADtoEUCoief([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelID, out float fltCoief);
		/// <summary>
		/// Sends parameters for one channel keyed by group, IP and channel id.
		/// SendChannelParamCodeEx adds ChannelStyle and CellID to that key.
		/// </summary>
		[DispId(84)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendChannelParamCode_Single([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, out int ReturnValue);
		/// <summary>
		/// Buffer size and BufferPoint pass as plain 32-bit ints, and positions and counts come
		/// back. No managed array is marshaled here, in contrast to GetAllChnDataEx, which returns
		/// its data inside a VARIANT.
		/// </summary>
		[DispId(85)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnData([In]int nBufferSize, [In]int BufferPoint, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
		/// <summary>
		/// varChnData arrives as a VARIANT unwrapped into object, so the caller has to cast it to
		/// whatever type the COM side stored. The total position, receive count and channel count
		/// come back alongside it.
		/// </summary>
		[DispId(86)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnDataEx([MarshalAs(UnmanagedType.Struct)] out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
		/// <summary>
		/// Unlike ChangeChannelGroupID, which takes separate old and new keys, this takes the whole
		/// change as one string and reports a status.
		/// </summary>
		[DispId(87)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeChannelGroupIDEx([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// bUseSynchTrans is an int flag and nothing is returned, so a rejected value can surface
		/// only as an exception.
		/// </summary>
		[DispId(88)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetUseSynchTrans([In]int bUseSynchTrans);
		[DispId(89)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistChnAutoCheck(out int bExistChnAutoCheck);
		/// <summary>
		/// The machine is named by IP string alone. SetNetModuleParam returns nothing, so whether
		/// new settings took effect is visible only by reading them back through this call.
		/// </summary>
		[DispId(90)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNetModuleParam([In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strNetInfoXML);
		[DispId(91)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetNetModuleParam([In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In][MarshalAs(UnmanagedType.BStr)] string strNetInfoXML);
		/// <summary>
		/// GetGPSSynchStatus and SetUseGPSSynch use int flags. The getter reports a sync status and
		/// the setter takes a use flag, so they are not a value round trip.
		/// </summary>
		[DispId(92)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGPSSynchStatus(out int bSynch);
		[DispId(93)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetUseGPSSynch([In]int nSynch);
		[DispId(94)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetCameraInfo([In][MarshalAs(UnmanagedType.BStr)] string strXMLCamera);
		/// <summary>
		/// This NotAssicate block, DispId 95 to 100, repeats the signatures of GetParamSelectValue,
		/// GetParamValue, ModifyParam, ChangeChannelUsedStatus, GetChannel and GetGroupChannel.
		/// Each has its own DispId, so the two families must not be confused.
		/// </summary>
		[DispId(95)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNotAssicateChnParamSelectValue([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ShowParamID, [MarshalAs(UnmanagedType.BStr)] out string strSelectValue);
		[DispId(96)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNotAssicateChnParamValue([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ParamShowID, [MarshalAs(UnmanagedType.BStr)] out string strParamValue);
		/// <summary>
		/// Lacks the nSelectIndex argument that ModifyParam has, so only the string value and the
		/// six keys go in before Result.
		/// </summary>
		[DispId(97)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifyNotAssicateChnParam([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ShowParamID, [In][MarshalAs(UnmanagedType.BStr)] string strParamValue, out int Result);
		[DispId(98)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeNotAssicateChnUsedStatus([In][MarshalAs(UnmanagedType.BStr)] string strXMLChn, [In]int nUsedFlag);
		[DispId(99)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNotAssicateChannel([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [MarshalAs(UnmanagedType.BStr)] out string strXMLChannel, out int ReturnValue);
		[DispId(100)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNotAssicateGroupChannel([In]int nGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
		/// <summary>
		/// Addresses the channel without ChannelStyle and writes an int. WritePWMChnDutyValue
		/// further down takes the same four keys with a float instead.
		/// </summary>
		[DispId(101)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void WriteIOChnOutputValue([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, [In]int CellID, [In]int nValue, out int ReturnValue);
		[DispId(102)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DeleteInstrumentPrjFile([In][MarshalAs(UnmanagedType.BStr)] string strPrjName, out int ReturnValue);
		/// <summary>
		/// Adds ChannelStyle and CellID to the key of SendChannelParamCode_Single, so it can reach
		/// channels the shorter key cannot distinguish.
		/// </summary>
		[DispId(103)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendChannelParamCodeEx([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, out int ReturnValue);
		/// <summary>
		/// The count is an int passed by value with a status out. The call is separate from the
		/// buffer size passed to the data-fetch members.
		/// </summary>
		[DispId(104)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetGetDataCountEveryTime([In]int nDataCount, out int ReturnValue);
		/// <summary>
		/// Takes one string and returns nothing, so the COM object's acceptance of the value is not
		/// visible to the caller.
		/// </summary>
		[DispId(105)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetClientSN([In][MarshalAs(UnmanagedType.BStr)] string strSerialNumber);
		[DispId(106)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistExtraTrigSignal(out int bExistExtraTrigSignal);
		/// <summary>
		/// nType selects which port pair is read. GetSignalPortAndBoundRateEx returns the port as a
		/// string instead, under a parameter still named nPort.
		/// </summary>
		[DispId(107)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalPortAndBoundRate([In]int nType, out int nPort, out int nBoundRate);
		[DispId(108)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSignalPortAndBoundRate([In]int nType, [In]int nPort, [In]int nBoundRate, out int ReturnValue);
		/// <summary>
		/// The method name spells Sinal and Souce as written, and callers must match that spelling.
		/// nType is an int code echoed back by GetSignalSourceType.
		/// </summary>
		[DispId(109)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SelectSinalSouceType([In]int nType, out int ReturnValue);
		[DispId(110)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalSourceType(out int nType);
		/// <summary>
		/// The waveform is an int code, and frequency, voltage and delta are 32-bit floats. The
		/// variant at DispId 150 takes the same inputs and also returns a float result.
		/// </summary>
		[DispId(111)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendAgilentSignalSourceVoltage([In]int nWaveForm, [In]float fltFreq, [In]float fltVoltage, [In]float fltDelta, out int ReturnValue);
		/// <summary>
		/// The strain value is an int, so fractional values cannot be passed. Machine id, channel
		/// id, measure type and bridge type precede it as int selectors.
		/// </summary>
		[DispId(112)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendStrainSignalSourceValue([In]int nMachineID, [In]int nChannelID, [In]int nMeaType, [In]int nBridgeType, [In]int nStrainValue, out int ReturnValue);
		/// <summary>
		/// Extends GetCallbackTestInfo with nSampleTime, which is inserted before the total data
		/// count, so positional out arguments shift by one.
		/// </summary>
		[DispId(113)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCallbackTestInfoEx([In][MarshalAs(UnmanagedType.BStr)] string strTestName, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIPXML, [MarshalAs(UnmanagedType.BStr)] out string strGroupInfoXML, out int nSampleTime, out int nTotalDataCount, out int ReturnValue);
		/// <summary>
		/// Team mode is set as an int flag with no status. The team-scoped members below take an
		/// nTeamID, or teamID near the end, to direct each query to one team.
		/// </summary>
		[DispId(114)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetUseTeam([In]int bUseTeam);
		[DispId(115)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetUseTeam(out int bUseTeam);
		/// <summary>
		/// Team id comes before sample mode, and the list returns as one string, as
		/// GetSampleFreqList does for the non-team case.
		/// </summary>
		[DispId(116)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTeamSampleFreqList([In]int nTeamID, [In]int nSampleMode, [MarshalAs(UnmanagedType.BStr)] out string strFreqList);
		[DispId(117)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTeamSampleParam([In]int nTeamID, [MarshalAs(UnmanagedType.BStr)] out string strSampleParam, out int ReturnValue);
		/// <summary>
		/// Team sample settings travel as a single string with a status, mirroring SetSampleParam
		/// but keyed by nTeamID.
		/// </summary>
		[DispId(118)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetTeamSampleParam([In]int nTeamID, [In][MarshalAs(UnmanagedType.BStr)] string strSampleParam, out int ReturnValue);
		[DispId(119)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeChannelGroupTeamID([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// bCalibrate and nLevel are ints and strChannelKey is a string selecting channels. Only an
		/// int status comes back.
		/// </summary>
		[DispId(120)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeAutoCheckType([In]int bCalibrate, [In]int nLevel, [In][MarshalAs(UnmanagedType.BStr)] string strChannelKey, out int ReturnValue);
		[DispId(121)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportBalanceDataDown(out int ReturnValue);
		/// <summary>
		/// Balance data is read as one string here and written back as one string through
		/// DownBalanceData, so a round trip keeps whatever format the COM side emits.
		/// </summary>
		[DispId(122)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetBalanceData([MarshalAs(UnmanagedType.BStr)] out string strBalanceData, out int ReturnValue);
		[DispId(123)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownBalanceData([In][MarshalAs(UnmanagedType.BStr)] string strBalanceData, out int ReturnValue);
		/// <summary>
		/// An initial-value string and a status come back, and no channel selection is passed in.
		/// </summary>
		[DispId(124)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void InitVltAndResistanceTest([MarshalAs(UnmanagedType.BStr)] out string strInitValue, out int ReturnValue);
		[DispId(125)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AmpBalanceOperate(out int ReturnValue);
		/// <summary>
		/// The battery level is an int that comes before the status out. GetCalibrateBatteryEx near
		/// the end adds an nPortID in front.
		/// </summary>
		[DispId(126)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCalibrateBattery(out int nBattery, out int ReturnValue);
		/// <summary>
		/// Takes nothing and returns nothing, so its effect cannot be observed through this wrapper
		/// except by an exception on failure.
		/// </summary>
		[DispId(127)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetNetSyncClkParam();
		[DispId(128)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsUseMultimeter(out int ReturnValue);
		[DispId(129)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetUseMultimeter([In]int bUse);
		/// <summary>
		/// Shares the out name strBalanceData with GetBalanceData, but this is the demo-wave member
		/// pair with its own DispIds, 130 and 131.
		/// </summary>
		[DispId(130)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetDemoWaveParam([MarshalAs(UnmanagedType.BStr)] out string strBalanceData, out int ReturnValue);
		[DispId(131)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetDemoWaveParam([In][MarshalAs(UnmanagedType.BStr)] string strBalanceData, out int ReturnValue);
		[DispId(132)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistNewSignalSouce(out int ReturnValue);
		[DispId(133)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportGNDBalance(out int ReturnValue);
		/// <summary>
		/// ReturnValue comes first and an error string second, the reverse of the usual status-last
		/// order, so positional out arguments must follow this signature.
		/// </summary>
		[DispId(134)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AllChannelGNDBalance(out int ReturnValue, [MarshalAs(UnmanagedType.BStr)] out string strError);
		/// <summary>
		/// ReturnValue is ref, not out, so C# requires it to be assigned before the call, and its
		/// value is marshaled into the COM method as well as back out.
		/// </summary>
		[DispId(135)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChannelGNDBalance([MarshalAs(UnmanagedType.BStr)] string strXMLBalanceChn, ref int ReturnValue, [MarshalAs(UnmanagedType.BStr)] out string strError);
		/// <summary>
		/// The discovered machines come back as one string with no status value.
		/// </summary>
		[DispId(136)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllFindMac([MarshalAs(UnmanagedType.BStr)] out string strXML);
		[DispId(137)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsDelLinuxData(out int ReturnValue);
		/// <summary>
		/// The input is named ReturnValue but is an [In] int passed by value, so nothing comes back
		/// through it.
		/// </summary>
		[DispId(138)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetDelLinuxData([In]int ReturnValue);
		/// <summary>
		/// Takes and returns nothing. GetPower returns a string, and nothing in this class ties the
		/// two together, so any need to call one before the other rests with the COM object.
		/// </summary>
		[DispId(139)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendGetPower();
		[DispId(140)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetPower([MarshalAs(UnmanagedType.BStr)] out string strXML);
		[DispId(141)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportChnMultiFreq(out int bSupport);
		/// <summary>
		/// All channel sample rates return together as one string. IsSupportChnMultiFreq is the int
		/// flag query in the same area.
		/// </summary>
		[DispId(142)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnSampleRate([MarshalAs(UnmanagedType.BStr)] out string strXML);
		/// <summary>
		/// Returns a string plus a status, unlike GetAllChnSampleRate just above, which returns the
		/// string only.
		/// </summary>
		[DispId(143)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllSampleTime([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
		[DispId(144)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalSourceUseType(out int ReturnValue);
		/// <summary>
		/// As with SetDelLinuxData, the [In] int named ReturnValue is an input, and nothing is
		/// written back to the caller.
		/// </summary>
		[DispId(145)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSignalSourceUseType([In]int ReturnValue);
		[DispId(146)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetDemoStatus([In]int bDemoStatus);
		/// <summary>
		/// The run name goes in as a string; this member, RebackAudioData and CheckRebackAudioEnd
		/// each report only an int.
		/// </summary>
		[DispId(147)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CheckExistAudioData([In][MarshalAs(UnmanagedType.BStr)] string strRunName, out int ReturnValue);
		[DispId(148)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void RebackAudioData([In][MarshalAs(UnmanagedType.BStr)] string strRunName, out int ReturnValue);
		[DispId(149)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CheckRebackAudioEnd(out int ReturnValue);
		/// <summary>
		/// Adds a float fltResult before the status, after the same waveform, frequency, voltage
		/// and delta inputs as the member at DispId 111.
		/// </summary>
		[DispId(150)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendAgilentSignalSourceVoltageEx([In]int nWaveForm, [In]float fltFreq, [In]float fltVoltage, [In]float fltDelta, out float fltResult, out int ReturnValue);
		[DispId(151)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetExtraTrigSupportType([MarshalAs(UnmanagedType.BStr)] out string strXML);
		/// <summary>
		/// Both this and DownLoadSignalData take a descriptor string, and the latter also takes the
		/// data as a BSTR, so any payload must be expressed as text before the call.
		/// </summary>
		[DispId(152)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void PrePareDownLoadSignalData([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(153)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownLoadSignalData([In][MarshalAs(UnmanagedType.BStr)] string strXML, [In][MarshalAs(UnmanagedType.BStr)] string strData, out int ReturnValue);
		[DispId(154)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void WireLessChange([In]int bWireLess);
		/// <summary>
		/// Refreshes from a selection string and reports a status. IsSupportReadTedsSensor is the
		/// matching support query.
		/// </summary>
		[DispId(155)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void RefreshTedsSensorInfo([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(156)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportReadTedsSensor(out int ReturnValue);
		[DispId(157)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetReconnectStatus([In]int bReconnect);
		/// <summary>
		/// Machines are selected by an input string, and the free space returns as a string, unlike
		/// the two int outs of GetInstrumentFreeSpace.
		/// </summary>
		[DispId(158)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSelMacFreeSpace([In][MarshalAs(UnmanagedType.BStr)] string strXML, [MarshalAs(UnmanagedType.BStr)] out string strFreeSpace);
		/// <summary>
		/// nDayCount is a plain int passed by value next to the selection string, and a status int
		/// comes back.
		/// </summary>
		[DispId(159)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DeleteInstrumentData([In][MarshalAs(UnmanagedType.BStr)] string strXML, [In]int nDayCount, out int ReturnValue);
		[DispId(160)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportPositive(out int bSupport);
		[DispId(161)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetReversalLength(out int nLength);
		[DispId(162)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void UpdateQueryInfoFile(out int ReturnValue);
		/// <summary>
		/// The float out is named ReturnValue here, unlike the int status values elsewhere that
		/// share that name. Three int selectors pick the coefficient.
		/// </summary>
		[DispId(163)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCapacitorTypeCoief([In]int nInstrumentType, [In]int nInterfaceType, [In]int nChannelType, out float ReturnValue);
		[DispId(164)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportSetupInterface(out int ReturnValue);
		[DispId(165)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ShowSupportSetupInterface();
		[DispId(166)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOutDataSourceGroupChannel([MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
		/// <summary>
		/// The server IP is a string and the port an int, both returned next to the int use flag.
		/// SetOutDataSourceStatus takes the same three values in the same order plus a status out.
		/// </summary>
		[DispId(167)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOutDataSourceStatus(out int nUseOutDataSource, [MarshalAs(UnmanagedType.BStr)] out string strServerIP, out int ServerPort);
		[DispId(168)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetOutDataSourceStatus([In]int nUseOutDataSource, [In][MarshalAs(UnmanagedType.BStr)] string strServerIP, [In]int ServerPort, out int ReturnValue);
		/// <summary>
		/// Both arguments are C# long, so they marshal as 64-bit integers; an int argument widens
		/// implicitly, and no narrowing happens on this side.
		/// </summary>
		[DispId(169)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetContinueTestCount([In]long nCount, [In]long tmSample);
		[DispId(170)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportShowElec(out int ReturnValue);
		[DispId(171)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetupDigital(out int ReturnValue);
		[DispId(172)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNotAssicateGroupChannelXML([MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
		[DispId(173)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportPowerOff(out int ReturnValue);
		[DispId(174)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void PowerOff(out int ReturnValue);
		/// <summary>
		/// Returns its int directly as the COM retval instead of through an out parameter. The
		/// argument order is machine id first, then IP, the reverse of ReconnectMac's IP-then-id
		/// order.
		/// </summary>
		[DispId(175)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual int ClearInstrumentFS([In]int nMachineID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP);
		[DispId(176)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportOffLineSample(out int ReturnValue);
		/// <summary>
		/// The status flag is an int input with a status out. GetOffLineSampleStatus returns the
		/// current flag through a single int.
		/// </summary>
		[DispId(177)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeOffLineSampleStatus([In]int nOffLineSampleStatus, out int ReturnValue);
		[DispId(178)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOffLineSampleStatus(out int ReturnValue);
		[DispId(179)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnRectifyCoief([MarshalAs(UnmanagedType.BStr)] out string strXML);
		[DispId(180)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportHighSpeedSample(out int ReturnValue);
		/// <summary>
		/// This getter returns an int and SetHighSpeedSampleStatus takes one without reporting a
		/// result. Only the getter shows the current state.
		/// </summary>
		[DispId(181)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetHighSpeedSampleStatus(out int ReturnValue);
		[DispId(182)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetHighSpeedSampleStatus([In]int bHighSpeedSample);
		/// <summary>
		/// The path information goes in as one string. SetHLHighSampleFilePath at DispId 280 has
		/// the same signature under a separate DispId.
		/// </summary>
		[DispId(183)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetHighSpeedSampleFilePath([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// varChannelID goes in as a VARIANT, so the object passed must be a type the interop
		/// marshaler can place in one, such as a primitive or an array of primitives. The selected
		/// data returns as another VARIANT.
		/// </summary>
		[DispId(184)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSelectedChnData([In]int nMachineID, [MarshalAs(UnmanagedType.Struct), In] object varChannelID, [MarshalAs(UnmanagedType.Struct)] out object varSelectedChnData, out int nTotalDataPos, out int nReceiveCount, out int ReturnValue);
		/// <summary>
		/// The gain is an int, and machines are chosen by the strMacXML string. GetDataGain takes
		/// the same string and returns the gain without a status.
		/// </summary>
		[DispId(185)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetDataGain([In][MarshalAs(UnmanagedType.BStr)] string strMacXML, [In]int nGain, out int ReturnValue);
		[DispId(186)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetDataGain([In][MarshalAs(UnmanagedType.BStr)] string strMacXML, out int nGain);
		[DispId(187)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportSoftExtraTrigInstant(out int bSupportExtraTrigInstant);
		[DispId(188)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeAcqFullCoief([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// ReturnValue here is a string marked Out, not a status int, so it carries the coefficient
		/// data itself.
		/// </summary>
		[DispId(189)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAcqFullCoief([In][MarshalAs(UnmanagedType.BStr)] string strXML, [MarshalAs(UnmanagedType.BStr), Out] out string ReturnValue);
		[DispId(190)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportNormalSample(out int bSupport);
		/// <summary>
		/// Returns a time and a value as floats for the given machine, channel style and value
		/// type, followed by a separate status int.
		/// </summary>
		[DispId(191)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleStatValue([In]int nMachineID, [In]int nChannelStyle, [In]int nValueType, out float fltTime, out float fltValue, out int ReturnValue);
		[DispId(192)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetComputerMacAddress([MarshalAs(UnmanagedType.BStr)] out string strMacAddress, out int ReturnValue);
		[DispId(193)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportLeadResistanceTest([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(194)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportModifyCoief(out int ReturnValue);
		/// <summary>
		/// nParamType is passed to both this getter and SetChnModifyCoiefInfo. The coefficient data
		/// travels as strCoiefInfo in both directions.
		/// </summary>
		[DispId(195)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChnModifyCoiefInfo([In][MarshalAs(UnmanagedType.BStr)] string strXML, [In]int nParamType, [MarshalAs(UnmanagedType.BStr)] out string strCoiefInfo, out int ReturnValue);
		[DispId(196)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetChnModifyCoiefInfo([In]int nParamType, [In][MarshalAs(UnmanagedType.BStr)] string strCoiefInfo, out int ReturnValue);
		[DispId(197)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportChangeWaveFormVlt(out int ReturnValue);
		[DispId(198)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeWaveFormVlt([In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		/// <summary>
		/// Takes no arguments and reports only an int, so which data counts as lost is decided by
		/// the COM object.
		/// </summary>
		[DispId(199)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void RebackLostData(out int ReturnValue);
		[DispId(200)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsGPSOutput(out int ReturnValue);
		[DispId(201)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetGPSOutputStatus([In]int nOutput);
		/// <summary>
		/// Port and rate are two ints, read here and written by SetGPSOutputPortAndBoundRate, which
		/// also returns a status.
		/// </summary>
		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGPSOutputPortAndBoundRate(out int nPort, out int nBoundRate);
		[DispId(203)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetGPSOutputPortAndBoundRate([In]int nPort, [In]int nBoundRate, out int ReturnValue);
		/// <summary>
		/// The data goes out as a BSTR named gpsdata, and a status comes back.
		/// </summary>
		[DispId(204)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void OutputGPSData([In][MarshalAs(UnmanagedType.BStr)] string gpsdata, out int ReturnValue);
		[DispId(205)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportValrolorOutData(out int ReturnValue);
		/// <summary>
		/// Two strings come back in a fixed order, DAStoLCS then LCStoDAS. SetValrolorIOProtocol
		/// takes them in the same order, so values read can be passed back unchanged.
		/// </summary>
		[DispId(206)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetValrolorIOProtocol([MarshalAs(UnmanagedType.BStr)] out string DAStoLCS, [MarshalAs(UnmanagedType.BStr)] out string LCStoDAS);
		[DispId(207)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetValrolorIOProtocol([In][MarshalAs(UnmanagedType.BStr)] string DAStoLCS, [In][MarshalAs(UnmanagedType.BStr)] string LCStoDAS, out int ReturnValue);
		/// <summary>
		/// Adds an nOutDataType selector to GetOutDataSourceStatus. The server IP comes back as a
		/// string and the port as an int.
		/// </summary>
		[DispId(208)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOutDataSourceStatusEx([In]int nOutDataType, out int bUseOutDataSource, [MarshalAs(UnmanagedType.BStr)] out string strServerIP, out int ServerPort);
		[DispId(209)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetOutDataSourceStatusEx([In]int nOutDataType, [In]int bUseOutDataSource, [In][MarshalAs(UnmanagedType.BStr)] string strServerIP, [In]int ServerPort, out int ReturnValue);
		[DispId(210)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportChangeFirstChnIDAndChnNumber([In]int nInstrumentType, [In]int nInterfaceType, out int bSupport);
		/// <summary>
		/// The channel and sample counts travel as ints next to the data VARIANT. The wrapper does
		/// not check them against the object's actual size.
		/// </summary>
		[DispId(211)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendDataOutput([In]int nType, [In]int nChnCount, [In]int nDataCount, [MarshalAs(UnmanagedType.Struct), In] object varChnData, out int ReturnValue);
		[DispId(212)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendDataOutputChnInfo([In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		[DispId(213)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeOutDataChnUsedStatus([In][MarshalAs(UnmanagedType.BStr)] string strXMLChn, [In]int nUsedFlag);
		/// <summary>
		/// nOutDataType selects which outside data source to ask about, matching the selector of
		/// the Ex status members above.
		/// </summary>
		[DispId(214)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsConnectOutDataSource([In]int nOutDataType, out int bConnect);
		[DispId(215)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportEID(out int bSupport);
		[DispId(216)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void RefreshEIDChn([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// This member and RefreshEIDChn above take a single string and return a status.
		/// IsSupportEID is the matching int flag query.
		/// </summary>
		[DispId(217)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeChnEIDInfo([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// Same parameters as SendDataOutChnInfo below: an int type, a channel string and a status.
		/// Only the DispId tells them apart.
		/// </summary>
		[DispId(218)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendCanOutChnInfo([In]int nType, [In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		[DispId(219)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendDataOutChnInfo([In]int nType, [In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		/// <summary>
		/// nTotalDataCount is a long, 64 bits, while the per-call channel and data counts are
		/// 32-bit ints. The data itself goes in as a VARIANT.
		/// </summary>
		[DispId(220)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendDataOut([In]int nType, [In]long nTotalDataCount, [In]int nChnCount, [In]int nDataCount, [MarshalAs(UnmanagedType.Struct), In] object varChnData, out int ReturnValue);
		/// <summary>
		/// Passes a signal name string, a split count and a data count as ints, and the block as a
		/// VARIANT.
		/// </summary>
		[DispId(221)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendBlockDataOut([In][MarshalAs(UnmanagedType.BStr)] string strSingalName, [In]int nSplitCount, [In]int nDataCount, [MarshalAs(UnmanagedType.Struct), In] object varChnData, out int ReturnValue);
		[DispId(222)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetPortAndBoundRateEx([MarshalAs(UnmanagedType.BStr)] out string strXML);
		/// <summary>
		/// The port and rate settings are written as one string, the counterpart of
		/// GetPortAndBoundRateEx.
		/// </summary>
		[DispId(223)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetPortAndBoundRateEx([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(224)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAgilentOutValue(out float OutValue, out int ReturnValue);
		/// <summary>
		/// The test name, destination directory and machine IP go in as strings, and the int flag
		/// passed last is a by-value input.
		/// </summary>
		[DispId(225)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CallbackDataToDir([In][MarshalAs(UnmanagedType.BStr)] string strTestName, [In][MarshalAs(UnmanagedType.BStr)] string strDestDir, [In][MarshalAs(UnmanagedType.BStr)] string strMacIP, [In]int bDelLinuxData, out int ReturnValue);
		[DispId(226)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ReConnectServer([In][MarshalAs(UnmanagedType.BStr)] string serverIP, out int ReturnValue);
		[DispId(227)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ReConnectAllServer(out int ReturnValue);
		/// <summary>
		/// Takes a string and returns nothing. GetServerSoftParam reads a string under the same
		/// parameter name.
		/// </summary>
		[DispId(228)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeSoftParam([In][MarshalAs(UnmanagedType.BStr)] string softParam);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(229)]
		public extern virtual void GetServerSoftParam([MarshalAs(UnmanagedType.BStr)] out string softParam);
		/// <summary>
		/// The client list returns as a string with a status. DisconnectClient takes a string of
		/// the same kind as input.
		/// </summary>
		[DispId(230)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetServerAllClientInfo([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
		[DispId(231)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DisconnectClient([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// DisconnectServer and ReConnectServer each take one server IP string. ReConnectAllServer
		/// takes none.
		/// </summary>
		[DispId(232)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DisconnectServer([In][MarshalAs(UnmanagedType.BStr)] string serverIP, out int ReturnValue);
		[DispId(233)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMachineToNTPServerError([MarshalAs(UnmanagedType.BStr), Out] out string strXML, out int ReturnValue);
		/// <summary>
		/// fCoief is a 32-bit float, and the four int selectors before it are conderType, channel
		/// id, parameter type and code, in that order.
		/// </summary>
		[DispId(234)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetChnModifyConditionerCoiefInfo([In]int nConderType, [In]int nChnID, [In]int nParamType, [In]int nCode, [In]float fCoief, out int ReturnValue);
		[DispId(235)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistClientControl(out int ReturnValue);
		/// <summary>
		/// Team information returns as a string plus a status. ChangeTeamInfo takes the same kind
		/// of string back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(236)]
		public extern virtual void GetTeamInfo([MarshalAs(UnmanagedType.BStr)] out string strTeamXML, out int ReturnValue);
		[DispId(237)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeTeamInfo([In][MarshalAs(UnmanagedType.BStr)] string strTeamXML, out int ReturnValue);
		[DispId(238)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllControlFreeSpace([MarshalAs(UnmanagedType.BStr)] out string xmlFreeSpace, out int ReturnValue);
		/// <summary>
		/// lFreeSpace is a long, 64 bits, while GetInstrumentFreeSpace returns 32-bit ints, so
		/// moving values between the two needs a range check when narrowing.
		/// </summary>
		[DispId(239)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendFreeSpaceToClient([In]long lFreeSpace);
		/// <summary>
		/// The channel is keyed by machine id, IP and channel id, in that order, and the index
		/// comes back as an int before the status.
		/// </summary>
		[DispId(240)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetDataIndex([In]int nMachineID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelID, out int nDataIndex, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(241)]
		public extern virtual void GetServerExistLinkMacInfo([In][MarshalAs(UnmanagedType.BStr)] string serverIP, [MarshalAs(UnmanagedType.BStr)] out string macXML);
		/// <summary>
		/// These server-scoped link members mirror GetCanLinkMacInfo, GetExistLinkMacInfo and
		/// ModifyLinkMacInfo, each with a serverIP string added first.
		/// </summary>
		[DispId(242)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetServerCanLinkMacInfo([In][MarshalAs(UnmanagedType.BStr)] string serverIP, [MarshalAs(UnmanagedType.BStr)] out string macXML);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(243)]
		public extern virtual void ModifyServerLinkMacInfo([In][MarshalAs(UnmanagedType.BStr)] string serverIP, [In][MarshalAs(UnmanagedType.BStr)] string macXML, out int ReturnValue);
		[DispId(244)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownZeroData([In][MarshalAs(UnmanagedType.BStr)] string strBalanceData, out int ReturnValue);
		/// <summary>
		/// Addresses the channels through strXML instead of the five numeric keys ModifyParam uses,
		/// and it has no nSelectIndex.
		/// </summary>
		[DispId(245)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifyParamEx([In][MarshalAs(UnmanagedType.BStr)] string strXML, [In]int ShowParamID, [In][MarshalAs(UnmanagedType.BStr)] string strParamValue, out int Result);
		[DispId(246)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsControlExistRunName([In][MarshalAs(UnmanagedType.BStr)] string runName, out int Result);
		/// <summary>
		/// The flag goes out as an int with no result, while IsControlExistRunName above returns
		/// Result for a given run name.
		/// </summary>
		[DispId(247)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendToControlExistRunName([In]int existName);
		[DispId(248)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendRunDataToClient([In]int status, [In][MarshalAs(UnmanagedType.BStr)] string xml, out int Result);
		[DispId(249)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportSwitchClockMode(out int Result);
		[DispId(250)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetUpSoftParam([In]int nType, [In][MarshalAs(UnmanagedType.BStr)] string name);
		/// <summary>
		/// Returns the data for one machine as a VARIANT, like GetAllChnDataEx. GetOneMacChnDataEx
		/// below takes a point int instead and returns only counts.
		/// </summary>
		[DispId(251)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOneMacChnData([In]int nMacID, [MarshalAs(UnmanagedType.Struct)] out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
		[DispId(252)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOneMacChnDataEx([In]int nMacID, [In]int point, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
		/// <summary>
		/// A display string comes back in showXML next to the bSupport flag, and the input is a
		/// string.
		/// </summary>
		[DispId(253)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsPrepareSample([In][MarshalAs(UnmanagedType.BStr)] string xml, out int bSupport, [MarshalAs(UnmanagedType.BStr)] out string showXML);
		/// <summary>
		/// The voltage is a float, and the channel is keyed by machine id, IP, channel type and
		/// channel id. ChangeSignalSourceFreq has the identical signature with a frequency instead.
		/// </summary>
		[DispId(254)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeSignalSourceVlt([In]int nMachineID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelType, [In]int nChannelID, [In]float fltVlt, out int ReturnValue);
		[DispId(255)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeSignalSourceFreq([In]int nMachineID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelType, [In]int nChannelID, [In]float fltFreq, out int ReturnValue);
		/// <summary>
		/// Unlike the voltage and frequency members above, this one takes an extra refChnID int
		/// after the float phase.
		/// </summary>
		[DispId(256)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeSignalSourcePhase([In]int nMachineID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nChannelType, [In]int nChannelID, [In]float fltPhase, [In]int refChnID, out int ReturnValue);
		/// <summary>
		/// The use flag is an int and the filter settings are a string, with a status returned.
		/// </summary>
		[DispId(257)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetRebackFilterInfo([In]int bUseRebackFilter, [In][MarshalAs(UnmanagedType.BStr)] string xml, out int ReturnValue);
		/// <summary>
		/// Each Ex member from DispId 258 to 263 takes the instrument-type and interface-type pair
		/// ahead of its usual arguments, scoping the call to that pair.
		/// </summary>
		[DispId(258)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCanLinkMacInfoEx([In]int nInstrumentType, [In]int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strMacXML);
		[DispId(259)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetExistLinkMacInfoEx([In]int nInstrumentType, [In]int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strMacXML);
		[DispId(260)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifyLinkMacInfoEx([In]int nInstrumentType, [In]int nInterfaceType, [In][MarshalAs(UnmanagedType.BStr)] string strMacXML, out int ReturnValue);
		[DispId(261)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ReConnectAllMacEx([In]int nInstrumentType, [In]int nInterfaceType, out int ReturnValue);
		[DispId(262)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportSetupInterfaceEx([In]int nInstrumentType, [In]int nInterfaceType, out int ReturnValue);
		[DispId(263)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ShowSupportSetupInterfaceEx([In]int nInstrumentType, [In]int nInterfaceType);
		[DispId(264)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeConvergentCoeff([In][MarshalAs(UnmanagedType.BStr)] string xml, out int ReturnValue);
		/// <summary>
		/// The string out comes before the flag here, the reverse of the flag-only Is members.
		/// </summary>
		[DispId(265)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsMultiHardWareManage([MarshalAs(UnmanagedType.BStr)] out string xml, out int bMultiHardWareManage);
		[DispId(266)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsUseClock(out int ReturnValue);
		/// <summary>
		/// The use flag goes in as an int with a status out. IsUseClock returns the current flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(267)]
		public extern virtual void ChangeUseClockStatus([In]int bUseClock, out int ReturnValue);
		[DispId(268)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetHardWareManageLinkInfo([In]int nInstrumentType, [In]int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strMacXML);
		[DispId(269)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTeamMaxContinueSampleFreq([In]int nTeamID, out float fltMaxContinueFreq);
		/// <summary>
		/// Instrument and interface types are returned from a machine string; they are the pair the
		/// Ex members take as inputs.
		/// </summary>
		[DispId(270)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMacFromDefInstrumentType([In][MarshalAs(UnmanagedType.BStr)] string xmlMachine, out int nInstrumentType, out int nInterfaceType, out int ReturnValue);
		[DispId(271)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportPowerOffEx([In]int nInstrumentType, [In]int nInterfaceType, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(272)]
		public extern virtual void PowerOffEx([In]int nInstrumentType, [In]int nInterfaceType, out int ReturnValue);
		/// <summary>
		/// Adds the instrument and interface type pair in front of the parameter list of
		/// GetCallbackTestInfoEx; the outs are otherwise in the same order.
		/// </summary>
		[DispId(273)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMultiMacCallbackTestInfo([In]int nInstrumentType, [In]int nInterfaceType, [In][MarshalAs(UnmanagedType.BStr)] string strTestName, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIPXML, [MarshalAs(UnmanagedType.BStr)] out string strGroupInfoXML, out int nSampleTime, out int nTotalDataCount, out int ReturnValue);
		[DispId(274)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CallbackDataEx([In]int nInstrumentType, [In]int nInterfaceType, [In][MarshalAs(UnmanagedType.BStr)] string strTestName, [In][MarshalAs(UnmanagedType.BStr)] string strGroupInfo, out int ReturnValue);
		[DispId(275)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DeleteInstrumentPrjFileEx([In]int nInstrumentType, [In]int nInterfaceType, [In][MarshalAs(UnmanagedType.BStr)] string strPrjName, out int ReturnValue);
		/// <summary>
		/// nStoreType is an int code, and only a status comes back.
		/// </summary>
		[DispId(276)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetStoreType([In]int nStoreType, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(277)]
		public extern virtual void GetValrolorSampleFreq(out float fltSampleFreq, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(278)]
		public extern virtual void SetValrolorSampleFreq([In]float fltSampleFreq, out int ReturnValue);
		/// <summary>
		/// nChannelGroupID is the only input here. SetOutDataSampleParam at DispId 317 takes its
		/// settings as one string with no group id.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(279)]
		public extern virtual void GetOutDataSampleParam([In]int nChannelGroupID, [MarshalAs(UnmanagedType.BStr)] out string strSampleParam, out int ReturnValue);
		[DispId(280)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetHLHighSampleFilePath([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		/// <summary>
		/// The serial number is a string written for a group and IP. ReadHardWareSerialNumber reads
		/// it back under the same keys.
		/// </summary>
		[DispId(281)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void WriteHardWareSerialNumber([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In][MarshalAs(UnmanagedType.BStr)] string strSerialNumber, out int ReturnValue);
		[DispId(282)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ReadHardWareSerialNumber([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strSerialNumber, out int ReturnValue);
		[DispId(283)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeSampleFreqAndChnSampleRate(out int ReturnValue);
		[DispId(284)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeValrolorStatus([In]int type, [In]int nStatus, out int ReturnValue);
		/// <summary>
		/// strKey and strXMLChannel both go in as strings, and a status comes back.
		/// </summary>
		[DispId(285)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetOutChannel([In][MarshalAs(UnmanagedType.BStr)] string strKey, [In][MarshalAs(UnmanagedType.BStr)] string strXMLChannel, out int ReturnValue);
		[DispId(286)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetValrolorDataStatus([In]int type, out int ReturnValue);
		[DispId(287)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChannelAdjustZero(out int ReturnValue);
		/// <summary>
		/// The flag is set as an int with a status, and GetNTPDebugChn reads it back without one.
		/// </summary>
		[DispId(288)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeNTPDebugChn([In]int useDebugChn, out int ReturnValue);
		[DispId(289)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNTPDebugChn(out int bUse);
		[DispId(290)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsAllegroDIO(out int bAllegroDIO);
		/// <summary>
		/// The file is named by a string, and the parsed message info returns as a string plus a
		/// status.
		/// </summary>
		[DispId(291)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCanDBCMessageInfo([In][MarshalAs(UnmanagedType.BStr)] string strDBCFile, [MarshalAs(UnmanagedType.BStr)] out string strDBCInfo, out int ReturnValue);
		[DispId(292)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChannelZeroValue([MarshalAs(UnmanagedType.BStr)] out string strBalanceData);
		/// <summary>
		/// This member and UpdateClientChannelParam below return nothing. IsClientNeedDeal reads an
		/// int flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(293)]
		public extern virtual void ChangeNeedSendClientStatus([In]int bDeal);
		[DispId(294)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void UpdateClientChannelParam([In][MarshalAs(UnmanagedType.BStr)] string keyxml);
		[DispId(295)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsClientNeedDeal(out int bDeal);
		[DispId(296)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ElecChemAdjustAD(out int ReturnValue);
		[DispId(297)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void STQGetPower(out int ReturnValue);
		/// <summary>
		/// CreateCableAlg, ResetCableAlg and CalCable share an int index argument, while
		/// DelAllCableAlg takes none.
		/// </summary>
		[DispId(298)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CreateCableAlg([In]int index, [In][MarshalAs(UnmanagedType.BStr)] string cableParam, out int ReturnValue);
		[DispId(299)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DelAllCableAlg(out int ReturnValue);
		[DispId(300)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ResetCableAlg([In]int index, out int ReturnValue);
		/// <summary>
		/// The data goes in as a string, and one float comes back before the status.
		/// </summary>
		[DispId(301)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CalCable([In]int index, [In][MarshalAs(UnmanagedType.BStr)] string data, out float cabledata, out int ReturnValue);
		[DispId(302)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetFrequencyMode(out int lFreqMode);
		/// <summary>
		/// The mode is an int written here with a status. GetFrequencyMode returns it under the out
		/// name lFreqMode.
		/// </summary>
		[DispId(303)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetFrequencyMode([In]int nFreqMode, out int ReturnValue);
		[DispId(304)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsReceiveMacReconnect(out int ReturnValue);
		[DispId(305)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendSelOutChnInfo([In]int nType, [In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		/// <summary>
		/// Takes a buffer size as well as point, and returns nStartChnID ahead of the channel count
		/// in addition to the outputs of GetOneMacChnDataEx.
		/// </summary>
		[DispId(306)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOneMacChnData708([In]int nMacID, [In]int bufferSize, [In]int point, out int nTotalDataPos, out int nReceiveCount, out int nStartChnID, out int nChnCount, out int ReturnValue);
		[DispId(307)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportShafting(out int ReturnValue);
		[DispId(308)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetShaftingParam([MarshalAs(UnmanagedType.BStr)] out string strChnXML, out int ReturnValue);
		[DispId(309)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetShaftingParam([In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		[DispId(310)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSensorLinkStatus([MarshalAs(UnmanagedType.BStr)] out string strSensorXML, out int ReturnValue);
		[DispId(311)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetIgnoreSensorLinkStatus([MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		/// <summary>
		/// Adds a channel string after nType to the parameters of SendDataOut, and keeps
		/// nTotalDataCount as a 64-bit long.
		/// </summary>
		[DispId(312)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendDataOutEx([In]int nType, [In][MarshalAs(UnmanagedType.BStr)] string strChnXML, [In]long nTotalDataCount, [In]int nChnCount, [In]int nDataCount, [MarshalAs(UnmanagedType.Struct), In] object varChnData, out int ReturnValue);
		[DispId(313)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetJumpDataType([In]int nType, [In]int nMulti, [In][MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
		/// <summary>
		/// Returns the output flag, signal type and float voltage in the same order that the
		/// following switch member takes them, so values read can be passed straight back.
		/// </summary>
		[DispId(314)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Get8301SignalInfo(out int isOutput, out int nSignalType, out float fltVltValue, out int ReturnValue);
		[DispId(315)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Switch8301Signal([In]int isOutput, [In]int nSignalType, [In]float fltVltValue, out int ReturnValue);
		/// <summary>
		/// Two strings go in, one for the target and one for parameters, and a status comes back.
		/// </summary>
		[DispId(316)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendCANData([In][MarshalAs(UnmanagedType.BStr)] string strXML, [In][MarshalAs(UnmanagedType.BStr)] string strParam, out int ReturnValue);
		[DispId(317)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetOutDataSampleParam([In][MarshalAs(UnmanagedType.BStr)] string strXMLSample, out int ReturnValue);
		/// <summary>
		/// The channel selection goes in as a string and the status report returns as a string,
		/// with no int result.
		/// </summary>
		[DispId(318)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnParamSetStatus([In][MarshalAs(UnmanagedType.BStr)] string strXMLChn, [MarshalAs(UnmanagedType.BStr)] out string strXML);
		[DispId(319)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SaveLocalIPInfoToIni([In][MarshalAs(UnmanagedType.BStr)] string strIP, out int ReturnValue);
		/// <summary>
		/// The sample rate and bits per sample are ints passed by value. PlayAudio then sends data,
		/// and StopAudioPlay takes and returns nothing.
		/// </summary>
		[DispId(320)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void PrepareAudioPlay([In]int samplePerSec, [In]int wBitsPerSample, out int ReturnValue);
		/// <summary>
		/// bytes is an int passed beside the VARIANT data; the wrapper does not derive it from the
		/// object, so the two must be kept consistent by the caller.
		/// </summary>
		[DispId(321)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void PlayAudio([MarshalAs(UnmanagedType.Struct), In] object varChnData, [In]int bytes, out int ReturnValue);
		[DispId(322)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void StopAudioPlay();
		[DispId(323)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsExistMacSampling(out int ReturnValue);
		[DispId(324)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportBalance(out int ReturnValue);
		[DispId(325)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportSwitchGPSSystem([In]int nMacID, [In][MarshalAs(UnmanagedType.BStr)] string strIP, out int ReturnValue);
		/// <summary>
		/// The machine is keyed by id then IP string. SwitchGPSSystem takes the same keys plus the
		/// new int system code.
		/// </summary>
		[DispId(326)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGPSSystem([In]int nMacID, [In][MarshalAs(UnmanagedType.BStr)] string strIP, out int nGPSSystem, out int ReturnValue);
		[DispId(327)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SwitchGPSSystem([In]int nMacID, [In][MarshalAs(UnmanagedType.BStr)] string strIP, [In]int nGPSSystem, out int ReturnValue);
		[DispId(328)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportDownOfflineParam(out int ReturnValue);
		[DispId(329)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownOfflineParamFile(out int ReturnValue);
		[DispId(330)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportClearInstrumentFS(out int ReturnValue);
		/// <summary>
		/// The machines go in as a string, and lock state comes back as a string.
		/// SetDeviceLockStatus applies a single int bLock to the given machines.
		/// </summary>
		[DispId(331)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetDeviceLockStatus([In][MarshalAs(UnmanagedType.BStr)] string strXMLMac, [MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
		[DispId(332)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetDeviceLockStatus([In][MarshalAs(UnmanagedType.BStr)] string strXMLMac, [In]int bLock, out int ReturnValue);
		/// <summary>
		/// bGND is an int flag added in front of the status out that AllChannelClearZero returns
		/// alone.
		/// </summary>
		[DispId(333)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AllChannelClearZeroEx([In]int bGND, out int ReturnValue);
		/// <summary>
		/// Maps a position to a channel id within the group keyed by id and IP, with no status
		/// value.
		/// </summary>
		[DispId(334)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelIDFromIndex([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int nIndex, out int nChannelID);
		/// <summary>
		/// This and GetGroupChannelFromBinary take the same type selector. The size returned here
		/// and nBufferSize there are both ints, and point is a plain int too.
		/// </summary>
		[DispId(335)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGroupChannelBinarySize([In]int type, out int nBinarySize);
		[DispId(336)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGroupChannelFromBinary([In]int type, [In]int point, [In]int nBufferSize);
		[DispId(337)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalSourceChannelNUmbers(out int nChannelCount);
		[DispId(338)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelBinarySize([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, out int nBinarySize);
		/// <summary>
		/// Here nBufferSize is an out value, while in GetGroupChannelFromBinary it is an input, so
		/// the two calls do not use the parameter the same way.
		/// </summary>
		[DispId(339)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelFromBinary([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int point, out int nBufferSize);
		/// <summary>
		/// One string goes in and two strings come back, machine channel number first and channel
		/// use second.
		/// </summary>
		[DispId(340)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChannelStatus([In][MarshalAs(UnmanagedType.BStr)] string useGroupChannelxml, [MarshalAs(UnmanagedType.BStr)] out string machinechannelNumber, [MarshalAs(UnmanagedType.BStr)] out string channeluse);
		/// <summary>
		/// The out is named nBinarySize, and point is passed as a plain int.
		/// </summary>
		[DispId(341)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnRectifyCoiefEx([In]int point, out int nBinarySize);
		/// <summary>
		/// The version comes back in an int out named nBinarySize. The Ex variant at DispId 363
		/// adds an nPortID.
		/// </summary>
		[DispId(342)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalSourceVersion(out int nBinarySize);
		[DispId(343)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void UpdateMaterialFile(out int ReturnValue);
		[DispId(344)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetPlaneTrigCondition([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
		/// <summary>
		/// The file name goes in as a string, and status returns as a string marked Out plus an
		/// int.
		/// </summary>
		[DispId(345)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllMTSStatus([In][MarshalAs(UnmanagedType.BStr)] string strFileName, [MarshalAs(UnmanagedType.BStr), Out] out string strXML, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(346)]
		public extern virtual void IsCanHandTrig(out int ReturnValue);
		[DispId(347)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSampleStatusIndex([MarshalAs(UnmanagedType.BStr)] out string strSampleStatus, out int ReturnValue);
		/// <summary>
		/// The sample status is passed as a string. GetSampleStatusIndex returns the current one in
		/// the same form.
		/// </summary>
		[DispId(348)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeSampleStatus([In][MarshalAs(UnmanagedType.BStr)] string strSampleStatus, out int ReturnValue);
		[DispId(349)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void HandleTrig(out int ReturnValue);
		[DispId(350)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownLoadMTSParam([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(351)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifySampleStatusList([In][MarshalAs(UnmanagedType.BStr)] string strSampleStatusList, out int ReturnValue);
		[DispId(352)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChannelZeroValueEx([In]int point, out int nBinarySize);
		/// <summary>
		/// outTrigChn and ExternalTrigMode are ints passed in that order.
		/// </summary>
		[DispId(353)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetExternalTrigModeChn([In]int outTrigChn, [In]int ExternalTrigMode, out int ReturnValue);
		[DispId(354)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ComAutoControllInstrument([In][MarshalAs(UnmanagedType.BStr)] string strParam, out int ReturnValue);
		[DispId(355)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ECSolutionResistanceTest([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
		[DispId(356)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownECSolutionResistance([In][MarshalAs(UnmanagedType.BStr)] string strResistanceValue, out int ReturnValue);
		[DispId(357)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void DownSelectChnID([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(358)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ECSendTrigSampleFlag(out int ReturnValue);
		/// <summary>
		/// nPort is a string out despite its n prefix, unlike the int port of
		/// GetSignalPortAndBoundRate.
		/// </summary>
		[DispId(359)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalPortAndBoundRateEx([In]int nType, [MarshalAs(UnmanagedType.BStr)] out string nPort, out int nBoundRate);
		/// <summary>
		/// nPort is a string input here, matching the Ex getter above, while nBoundRate stays an
		/// int.
		/// </summary>
		[DispId(360)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetSignalPortAndBoundRateEx([In]int nType, [In][MarshalAs(UnmanagedType.BStr)] string nPort, [In]int nBoundRate, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(361)]
		public extern virtual void GetSignalSourceChannelNumbersEx([In]int nPortID, out int nChannelCount);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(362)]
		public extern virtual void GetCalibrateBatteryEx([In]int nPortID, out int nBattery, out int ReturnValue);
		[DispId(363)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetSignalSourceVersionEx([In]int nPortID, out int nBinarySize);
		/// <summary>
		/// Keyed like WriteIOChnOutputValue but writes a 32-bit float duty value.
		/// </summary>
		[DispId(364)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void WritePWMChnDutyValue([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, [In]int CellID, [In]float fltValue, out int ReturnValue);
		[DispId(365)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetDIOCurrentStatus([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, [In]int CellID, out int nStatus, out int ReturnValue);
		/// <summary>
		/// count and point are plain ints, and no data array is marshaled, in contrast to
		/// SendCANData, which takes strings.
		/// </summary>
		[DispId(366)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendCANDataEx([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, [In]int CellID, [In]int count, [In]int point, out int ReturnValue);
		[DispId(367)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Get5916SyncClockLinkStatus(out int ReturnValue);
		[DispId(368)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetPWMCurrentDuty([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, [In]int CellID, out float fltDuty, out int ReturnValue);
		/// <summary>
		/// cmdId and point are ints, and the machine info and value travel as strings.
		/// </summary>
		[DispId(369)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void RS485AutoControl([In]int cmdId, [In][MarshalAs(UnmanagedType.BStr)] string strMachineInfo, [In][MarshalAs(UnmanagedType.BStr)] string strValue, [In]int point, out int ReturnValue);
		[DispId(370)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetCtrlCard24VOutput([In]int nOutput, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(371)]
		public extern virtual void IsSupportInstantSetPoint(out int bSupport);
		[DispId(372)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeExtTrigKeepTime([In]int nKeepTime, out int ReturnValue);
		[DispId(373)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetCalibrateMachineId([In]int nPortID, out int nMachineID, out int ReturnValue);
		/// <summary>
		/// nNeedBufferSize goes in as an int, and the data returns as a VARIANT unwrapped to
		/// object.
		/// </summary>
		[DispId(374)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetChnPluseData([In]int nChnID, [In]int nNeedBufferSize, [MarshalAs(UnmanagedType.Struct)] out object varChnPluserData, out int ReturnValue);
		[DispId(375)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ECSetSampleStopResetFlag([In]int nReset, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(376)]
		public extern virtual void ECSendChnAutoGainFlag([In][MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
		[DispId(377)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ECSetMultiSampleFlag([In]int nFlag, out int ReturnValue);
		[DispId(378)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportCustomA([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, out int ReturnValue);
		[DispId(379)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportMultiRebackData(out int ReturnValue);
		[DispId(380)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetMultiRebackDataStatus([In]int rebackStatus);
		[DispId(381)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportCANSendData([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int ReturnValue);
		/// <summary>
		/// The buffer size and BufferPoint are ints, as in GetAllChnData, and counts and a status
		/// come back.
		/// </summary>
		[DispId(382)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetRS485ChnData([In]int nMachineID, [In]int nChannelID, [In]int nBufferSize, [In]int BufferPoint, out int nReceiveCount, out int nSignalCount, out int ReturnValue);
		[DispId(383)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetMachineIDEx([In]int nPortID, [In]int nMachineID, out int ReturnValue);
		[DispId(384)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsHighStoreExcuteRule(out int ReturnValue);
		[DispId(385)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeHighStoreRuleStatus([In]int UserStopRule);
		/// <summary>
		/// Inserts a bAssicate flag before count and point into the parameters of SendCANDataEx.
		/// </summary>
		[DispId(386)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SendCANDataContainOut([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelID, [In]int CellID, [In]int bAssicate, [In]int count, [In]int point, out int ReturnValue);
		/// <summary>
		/// Takes one path string and returns nothing, so a rejected path shows up only as an
		/// exception.
		/// </summary>
		[DispId(387)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetLibraryPath([In][MarshalAs(UnmanagedType.BStr)] string path);
		[DispId(388)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetOutDataChannel([In]int GroupChannelID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [MarshalAs(UnmanagedType.BStr)] out string strXMLChannel, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(389)]
		public extern virtual void IsSupportBalanceResultDisplay([In]int nInstrumentType, out int ReturnValue);
		[DispId(390)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMacCardChnCount([In]int nInstrumentType, out int ReturnValue);
		[DispId(391)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsSupportEditSensorCoief([In]int nInstrumentType, out int ReturnValue);
		/// <summary>
		/// Mirrors SetOutDataSourceStatus in parameter order; GetPFIOutDataSourceStatus below
		/// returns the same three values.
		/// </summary>
		[DispId(392)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetPFIOutDataSourceStatus([In]int bUseOutDataSource, [In][MarshalAs(UnmanagedType.BStr)] string strServerIP, [In]int ServerPort, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(393)]
		public extern virtual void GetPFIOutDataSourceStatus(out int bUseOutDataSource, [MarshalAs(UnmanagedType.BStr)] out string strServerIP, out int ServerPort);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(394)]
		public extern virtual void GetPFIOutDataChannelsInfo([MarshalAs(UnmanagedType.BStr)] out string strChannelInfoXML);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(395)]
		public extern virtual void GetPFIOutDataSelectedList([MarshalAs(UnmanagedType.BStr)] out string strSelectedListXML);
		/// <summary>
		/// nChnCount and strChnIDList are passed separately, so the count is not derived from the
		/// list here. The updated channel info comes back in strChannelInfoXML after Result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(396)]
		public extern virtual void SetPFIOutDataChannelParam([In]int ShowParamID, [In][MarshalAs(UnmanagedType.BStr)] string strParamValue, [In]int nChnCount, [In][MarshalAs(UnmanagedType.BStr)] string strChnIDList, out int Result, [MarshalAs(UnmanagedType.BStr)] out string strChannelInfoXML);
		[DispId(397)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void CheckNIBindPFIIsCorrect(out int ReturnValue);
		[DispId(398)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetInitialVolAndRes([MarshalAs(UnmanagedType.BStr)] out string strXML);
		[DispId(399)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetNIOutDataChannelParam([In][MarshalAs(UnmanagedType.BStr)] string strNIParamXML);
		[DispId(400)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetNIOutDataChannelParam([MarshalAs(UnmanagedType.BStr)] out string strNIParamXML);
		/// <summary>
		/// Adds a float sample frequency to the plain GetHardTrigRAM query.
		/// </summary>
		[DispId(401)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetHardTrigRAMEx([In]float sampleFreq, out int nTrigRamSize);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(402)]
		public extern virtual void PFIConstCurrentRegulate(out int ReturnValue);
		[DispId(403)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void PFIAmpBalance(out int ReturnValue);
		[DispId(404)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetGPSClockStatus([MarshalAs(UnmanagedType.BStr)] out string strXML);
		/// <summary>
		/// Has the same outputs as GetAllChnData plus strGPSTime, which is placed before
		/// ReturnValue.
		/// </summary>
		[DispId(405)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnData_BelveTix([In]int nBufferSize, [In]int BufferPoint, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, [MarshalAs(UnmanagedType.BStr)] out string strGPSTime, out int ReturnValue);
		/// <summary>
		/// Adds strGPSTime to the outputs of GetAllChnDataEx, so varChnData still arrives as a
		/// VARIANT.
		/// </summary>
		[DispId(406)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllChnDataEx_BelveTix([MarshalAs(UnmanagedType.Struct)] out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, [MarshalAs(UnmanagedType.BStr)] out string strGPSTime, out int ReturnValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(407)]
		public extern virtual void GetGPSSynchStatus_BelveTix(out int nSynchStatus);
		/// <summary>
		/// Two file names come back for the given instrument and interface type pair.
		/// </summary>
		[DispId(408)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetLayoutFileNameBaseInstrumentType([In]int nInstrumentType, [In]int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strFileName, [MarshalAs(UnmanagedType.BStr)] out string strHardWareFileName);
		[DispId(409)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetMachineTrigStatue([MarshalAs(UnmanagedType.BStr)] out string strXML);
		/// <summary>
		/// nFlagType is an int, and varFlagValue goes in as a VARIANT, so its managed type must be
		/// one the marshaler can place in a VARIANT.
		/// </summary>
		[DispId(410)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ECModifyParam([In]int nFlagType, [MarshalAs(UnmanagedType.Struct), In] object varFlagValue, out int ReturnValue);
		/// <summary>
		/// This and the team members that follow repeat earlier global queries with a teamID in
		/// front.
		/// </summary>
		[DispId(411)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsTeamSupportPositive([In]int teamID, out int bSupport);
		[DispId(412)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsTeamExistExtraTrig([In]int teamID, out int bExistExtraTrig);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(413)]
		public extern virtual void GetTeamHardTrigRAM([In]int teamID, [In]float sampleFreq, out int nTrigRamSize);
		[DispId(414)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsTeamExistHardTrig([In]int teamID, out int bExistHardTrig);
		[DispId(415)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsTeamSupportInstantSetPoint([In]int teamID, out int bSupport);
		[DispId(416)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetAllMacSerialNo([MarshalAs(UnmanagedType.BStr)] out string xml);
		/// <summary>
		/// The change is described by one string, and bChange reports the outcome as an int.
		/// </summary>
		[DispId(417)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeAllMacSerialNo([In][MarshalAs(UnmanagedType.BStr)] string xml, out int bChange);
		[DispId(418)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTeamExtraTrigSupportType([In]int teamID, [MarshalAs(UnmanagedType.BStr)] out string strXML);
		[DispId(419)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetTeamAllowFreqModeValue([In]int teamID, out int nAllowFreqMode);
		[DispId(420)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void IsTeamExistInstantSampleMode([In]int teamID, out int ReturnValue);
		[DispId(421)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ChangeKiolMulitInstrStatus([In]int bKiloMultiInstr);
		/// <summary>
		/// The keys match GetParamValue, and strParamValue is marked Out. SetExtendedParamValue
		/// below takes the same keys and reports Result.
		/// </summary>
		[DispId(422)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetExtendedParamValue([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ShowParamID, [MarshalAs(UnmanagedType.BStr), Out] out string strParamValue);
		[DispId(423)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetExtendedParamValue([In]int ChannelGroupID, [In][MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In]int ChannelStyle, [In]int ChannelID, [In]int CellID, [In]int ShowParamID, [In][MarshalAs(UnmanagedType.BStr)] string strParamValue, out int Result);
		/// <summary>
		/// The flag goes in as an int. GetIsUseWithOtherMachine returns it through an int named
		/// ReturnValue.
		/// </summary>
		[DispId(424)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetIsUseWithOtherMachine([In]int bIsUseWithOtherMachine);
		[DispId(425)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetIsUseWithOtherMachine(out int ReturnValue);
		[DispId(426)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetAlarmLight([In]int bIsAlarm, out int ReturnValue);
		/// <summary>
		/// Like GetOldProjectInfo, it returns group info, a sample time and a status, and it also
		/// returns an int dataFileOffset before the status.
		/// </summary>
		[DispId(427)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetLinuxProjectInfo([In][MarshalAs(UnmanagedType.BStr)] string strDapFilePath, [MarshalAs(UnmanagedType.BStr)] out string strXMLGroupInfo, out int SampleTime, out int dataFileOffset, out int ReturnValue);
		/// <summary>
		/// Returns no status int; the only output is the assicatechn string, written after the
		/// parameter id and value go in.
		/// </summary>
		[DispId(428)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ModifyChannelsParam([In][MarshalAs(UnmanagedType.BStr)] string strXML, [In]int ShowParamID, [In][MarshalAs(UnmanagedType.BStr)] string strParamValue, [MarshalAs(UnmanagedType.BStr), Out] out string assicatechn);
	}
	#endregion
}
