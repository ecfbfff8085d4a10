/*
 * Declares the managed view of a COM object's dual interface, so that C# code can call its 428
 * methods through a runtime callable wrapper. No method has a managed body: each call goes through
 * the interop layer to the native object, which holds all state, since the interface has no
 * fields. An instance is a COM object cast to this interface; the caller passes ints, floats,
 * longs, BSTR strings or VARIANTs and reads results back from out parameters. Many methods return
 * an int through an out parameter named ReturnValue or Result, and many others return text as
 * BSTRs. PreserveSig is not applied, so a failing HRESULT from the native side is raised as an
 * exception, not returned as a value.
 */
namespace ZaldeRia {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with the Guid marks this as an existing COM interface with that IID, so the
    /// runtime asks the object for it instead of generating one. With no InterfaceType attribute
    /// the runtime treats the interface as dual. Its vtable slots therefore come after IUnknown's
    /// three methods and IDispatch's four, in declaration order. Init takes slot 7, DHQuit slot 8,
    /// and ModifyChannelsParam, the 428th declaration, slot 434. Inserting, removing or reordering
    /// any declaration shifts every later slot and breaks early-bound calls.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("8FC9217C-AFF1-49F3-A858-A0E474935F42")]
    public interface IRenbeTo {
        
        /// <summary>
        /// DispIds run from 1 to 428 in declaration order, one per method. Late-bound IDispatch
        /// callers reach members by these numbers, apart from the vtable slot, so changing one
        /// redirects late-bound calls only. Init sends two BSTRs, strParentDir and
        /// strMultiLanguage, and gets an int back. The managed return is void, so on the native
        /// side that int is a pointer argument after the two BSTRs.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Init([In()] [MarshalAs(UnmanagedType.BStr)] string strParentDir, [In()] [MarshalAs(UnmanagedType.BStr)] string strMultiLanguage, out int ReturnValue);
        
        /// <summary>
        /// DHQuit takes and returns nothing, so the only failure signal is an HRESULT, which the
        /// wrapper turns into an exception.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DHQuit();
        
        /// <summary>
        /// The frequency list comes back as a single BSTR, not an array. The marshaler copies it
        /// into a managed string and frees the native BSTR. GetTeamSampleFreqList takes the same
        /// nSampleMode input, preceded by an nTeamID.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleFreqList([In()] int nSampleMode, [MarshalAs(UnmanagedType.BStr)] out string strFreqList);
        
        /// <summary>
        /// IsSampling and IsConnectMachine take no input and report one plain int. No
        /// MarshalAs(Bool) is applied, so callers compare the int themselves instead of receiving a
        /// bool.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSampling(out int ReturnValue);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsConnectMachine(out int ReturnValue);
        
        /// <summary>
        /// The b-prefixed out parameters here and in other Is methods are 32-bit ints. Interop does
        /// not convert a nonzero value to true.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistHardTrig(out int bExistHardTrig);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistExtraTrig(out int bExistExtraTrig);
        
        /// <summary>
        /// GetHardTrigRAM takes no frequency. GetHardTrigRAMEx adds a float sampleFreq, and
        /// GetTeamHardTrigRAM adds a teamID before that float; all three return the same out int
        /// nTrigRamSize.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetHardTrigRAM(out int nTrigRamSize);
        
        /// <summary>
        /// GetTeamAllowFreqModeValue is the team-scoped twin: it takes teamID first and returns the
        /// same kind of out int.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllowFreqModeValue(out int nAllowFreqMode);
        
        /// <summary>
        /// StartSample sends the run name as a BSTR plus two ints, nInstantIndex and nBlockSize,
        /// and receives one int. The run-name string form recurs in CheckExistAudioData,
        /// RebackAudioData and IsControlExistRunName.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartSample([In()] [MarshalAs(UnmanagedType.BStr)] string strRunName, [In()] int nInstantIndex, [In()] int nBlockSize, out int ReturnValue);
        
        /// <summary>
        /// No input and one int out. The call is synchronous: the managed thread waits until the
        /// native method returns or the wrapper raises an exception.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StopSample(out int ReturnValue);
        
        /// <summary>
        /// ReConnectAllMacEx is the form that takes nInstrumentType and nInterfaceType first; this
        /// one has no inputs.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReConnectAllMac(out int ReturnValue);
        
        /// <summary>
        /// Takes nothing and returns one int. The interface declares no fields, so whatever
        /// settings exist between calls are kept by the COM object, not by this wrapper.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ResetDefaultParam(out int ReturnValue);
        
        /// <summary>
        /// The XML string has no explicit [In], but a by-value string is marshaled in-only by
        /// default, so the wire format matches the [In] strings elsewhere.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChannelClearZero([MarshalAs(UnmanagedType.BStr)] string strXMLClearZeroChn, out int ReturnValue);
        
        /// <summary>
        /// Same shape as ChannelClearZero: one selection BSTR in, one int out. ChannelGNDBalance
        /// takes the same first argument, but passes its int by ref and adds an error string.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChannelBalance([MarshalAs(UnmanagedType.BStr)] string strXMLBalanceChn, out int ReturnValue);
        
        /// <summary>
        /// Parameterless counterpart of ChannelClearZero; AllChannelClearZeroEx adds an int bGND
        /// input.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AllChannelClearZero(out int ReturnValue);
        
        /// <summary>
        /// AllChannelGNDBalance differs from this method by also returning an error BSTR, and by
        /// placing ReturnValue first.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AllChannelBalance(out int ReturnValue);
        
        /// <summary>
        /// Read side of SetSignalSourceHandle. The getter reports an out int, and the setter passes
        /// an int by value and returns nothing, so the setter's only failure signal is an
        /// exception.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSignalSourceHandle(out int ReturnValue);
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSignalSourceStart(out int ReturnValue);
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSignalSourceHandle([In()] int bHandle);
        
        /// <summary>
        /// StartSignalSource and StopSignalSource have no parameters at all; nothing comes back
        /// besides a possible exception, and IsSignalSourceStart is the separate query reporting an
        /// int.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartSignalSource();
        
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StopSignalSource();
        
        /// <summary>
        /// Three variants exist. This one takes a channel XML string. SendChannelParamCode_Single
        /// takes a group id, a machine IP and a channel id, and SendChannelParamCodeEx adds
        /// ChannelStyle and CellID to that set.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendChannelParamCode([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChn, out int ReturnValue);
        
        /// <summary>
        /// Returns only a BSTR and no int. SetAllGroupChannel works in the opposite direction and
        /// does return an int.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllGroupChannel([MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
        
        /// <summary>
        /// For an in BSTR, the marshaler allocates the native string before the call and frees it
        /// afterwards. The COM object has to copy the text if it keeps it beyond the call.
        /// </summary>
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAllGroupChannel([MarshalAs(UnmanagedType.BStr)] string strChannelXML, out int ReturnValue);
        
        /// <summary>
        /// A channel group is addressed by nGroupID together with strMachineIP, here and in many
        /// methods below. The wrapper passes the IP as text and does not parse it.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGroupChannel([In()] int nGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
        
        /// <summary>
        /// strChannelXML carries no [In] while the other inputs do; for a by-value string this
        /// makes no marshaling difference.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetGroupChannel([In()] int nGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] string strChannelXML, out int ReturnValue);
        
        /// <summary>
        /// A single channel is addressed by five values in this fixed order: GroupChannelID,
        /// strMachineIP, ChannelStyle, ChannelID and CellID. The same sequence recurs in
        /// SetChannel, GetParamValue, ModifyParam, GetNotAssicateChannel, GetOutDataChannel and
        /// others. Arguments are positional, so they must keep this order in every such call.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannel([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [MarshalAs(UnmanagedType.BStr)] out string strXMLChannel, out int ReturnValue);
        
        /// <summary>
        /// Unlike GetChannel, the int inputs carry no [In]. By-value ints are in-only regardless,
        /// so the native signature is the same shape.
        /// </summary>
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChannel(int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, int ChannelStyle, int ChannelID, int CellID, [In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChannel, out int ReturnValue);
        
        /// <summary>
        /// Reports the settings as a BSTR together with an int. SetSampleParam sends a string in
        /// the same position, and GetTeamSampleParam and SetTeamSampleParam insert nTeamID first.
        /// </summary>
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleParam([MarshalAs(UnmanagedType.BStr)] out string strSampleParam, out int ReturnValue);
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSampleParam([MarshalAs(UnmanagedType.BStr)] string strSampleParam, out int ReturnValue);
        
        /// <summary>
        /// Adds ShowParamID to the five-value channel address. The result is a BSTR only; there is
        /// no separate int for this call.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetParamSelectValue([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ShowParamID, [MarshalAs(UnmanagedType.BStr)] out string strSelectValue);
        
        /// <summary>
        /// The first argument is named ChannelGroupID here but GroupChannelID in
        /// GetParamSelectValue. Both are the first int in the same five-value address followed by
        /// ShowParamID.
        /// </summary>
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetParamValue([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ParamShowID, [MarshalAs(UnmanagedType.BStr)] out string strParamValue);
        
        /// <summary>
        /// Takes the channel address, ShowParamID, the new value as a BSTR and an nSelectIndex, and
        /// reports into an out int named Result rather than ReturnValue. ModifyNotAssicateChnParam
        /// has the same layout without nSelectIndex.
        /// </summary>
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyParam([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ShowParamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strParamValue, [In()] int nSelectIndex, out int Result);
        
        /// <summary>
        /// Returns nothing, and nUsedFlag is a plain int. ChangeNotAssicateChnUsedStatus and
        /// ChangeOutDataChnUsedStatus take the identical pair.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeChannelUsedStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChn, [In()] int nUsedFlag);
        
        /// <summary>
        /// The frequency is a 4-byte float, so a double held by the caller is narrowed on the way
        /// in. For example, 0.1 becomes about 0.100000001.
        /// </summary>
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsAllowContinueSample([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] float fltSampleFreq, out int ReturnValue);
        
        /// <summary>
        /// Both paths go in as BSTRs and strPath comes back as a new BSTR. MakeRelativePath has the
        /// identical signature, so swapping the two calls still compiles.
        /// </summary>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MakeAbsolutePath([In()] [MarshalAs(UnmanagedType.BStr)] string strParent, [In()] [MarshalAs(UnmanagedType.BStr)] string strChild, [MarshalAs(UnmanagedType.BStr)] out string strPath);
        
        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MakeRelativePath([In()] [MarshalAs(UnmanagedType.BStr)] string strParent, [In()] [MarshalAs(UnmanagedType.BStr)] string strChild, [MarshalAs(UnmanagedType.BStr)] out string strPath);
        
        /// <summary>
        /// The current group is addressed by ChannelGroupID plus IP, and nNewChannelGroupID is a
        /// separate int. ChangeChannelGroupIDEx takes the whole request as one XML BSTR instead.
        /// </summary>
        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeChannelGroupID([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nNewChannelGroupID, out int ReturnValue);
        
        /// <summary>
        /// Returns three values in one call: an int nStatus, a float fltValue and an int
        /// ReturnValue, all written by the callee for the single channel named in strXMLChn.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SingleResistanceTest([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChn, out int nStatus, out float fltValue, out int ReturnValue);
        
        /// <summary>
        /// All-channel counterpart of SingleResistanceTest. It has no channel input, and its values
        /// come back together in one BSTR instead of an int and a float.
        /// </summary>
        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AllChannelResistanceTest([MarshalAs(UnmanagedType.BStr)] out string strResistanceValue, out int ReturnValue);
        
        /// <summary>
        /// No input; a BSTR and an int come back.
        /// </summary>
        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MacAutoCheck([MarshalAs(UnmanagedType.BStr)] out string strCheckValue, out int ReturnValue);
        
        /// <summary>
        /// Takes both nSampleMode and a float frequency. GetMaxContinueSampleFeq and
        /// GetMaxRebackDataSampleFeq take nothing and return a float.
        /// </summary>
        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsOnLineRebackData([In()] int nSampleMode, [In()] float fltSampleFreq, out int bOnlineRebackData);
        
        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMaxContinueSampleFeq(out float fltMaxContinueFreq);
        
        /// <summary>
        /// The out parameter is named fltMaxContinueFreq, exactly as in GetMaxContinueSampleFeq.
        /// Only the method, and therefore its DispId and slot, tells the two apart.
        /// </summary>
        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMaxRebackDataSampleFeq(out float fltMaxContinueFreq);
        
        /// <summary>
        /// Takes a test name and an XML of machine IPs, and returns group XML, a total data count
        /// and an int. GetCallbackTestInfoEx inserts nSampleTime before the count, and
        /// GetMultiMacCallbackTestInfo prefixes instrument and interface type ints to that Ex
        /// layout.
        /// </summary>
        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCallbackTestInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strTestName, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIPXML, [MarshalAs(UnmanagedType.BStr)] out string strGroupInfoXML, out int nTotalDataCount, out int ReturnValue);
        
        /// <summary>
        /// CallbackDataEx puts the instrument and interface type ints in front of these arguments.
        /// CallbackDataToDir instead takes a destination directory, a machine IP and a
        /// bDelLinuxData int.
        /// </summary>
        [DispId(47)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CallbackData([In()] [MarshalAs(UnmanagedType.BStr)] string strTestName, [In()] [MarshalAs(UnmanagedType.BStr)] string strGroupInfo, out int ReturnValue);
        
        /// <summary>
        /// GetCanLinkMacInfo, GetExistLinkMacInfo and ModifyLinkMacInfo share the strMacXML name.
        /// The two getters only return it, and the modifier sends it and returns an int. Their Ex
        /// forms add instrument and interface type ints in front, and the Server forms add a server
        /// IP.
        /// </summary>
        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCanLinkMacInfo([MarshalAs(UnmanagedType.BStr)] out string strMacXML);
        
        [DispId(49)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetExistLinkMacInfo([MarshalAs(UnmanagedType.BStr)] out string strMacXML);
        
        [DispId(50)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyLinkMacInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strMacXML, out int ReturnValue);
        
        /// <summary>
        /// Keyed by three ints, the instrument, interface and measure types, rather than by a
        /// channel address. GetCapacitorTypeCoief takes a similar triple with a channel type in
        /// third place.
        /// </summary>
        [DispId(51)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetShowParamInfo([In()] int nInstrumentType, [In()] int nInterfaceType, [In()] int nMeasureType, [MarshalAs(UnmanagedType.BStr)] out string strXMLShowParamInfo);
        
        /// <summary>
        /// These instrument calls address a machine by strMachineIP followed by nMachineID.
        /// DeleteInstrumentPrj and GetInstrumentFreeSpace use the same pair in the same order.
        /// </summary>
        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetInstrumentPrjInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nMachineID, [MarshalAs(UnmanagedType.BStr)] out string strXMLPrjInfo);
        
        /// <summary>
        /// DeleteInstrumentPrjFile takes only the project name, and DeleteInstrumentPrjFileEx adds
        /// instrument and interface type ints.
        /// </summary>
        [DispId(53)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteInstrumentPrj([In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.BStr)] string strPrjName, out int ReturnValue);
        
        /// <summary>
        /// Both results are 32-bit ints, so they cannot hold a value above 2147483647 in whatever
        /// unit they use. GetAllControlFreeSpace and GetSelMacFreeSpace return text instead, and
        /// SendFreeSpaceToClient takes a 64-bit long.
        /// </summary>
        [DispId(54)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetInstrumentFreeSpace([In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nMachineID, out int nFreeSpace, out int nTotalSpace);
        
        /// <summary>
        /// IsTeamExistInstantSampleMode is the per-team version, with teamID as its input.
        /// </summary>
        [DispId(55)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistInstantSampleMode(out int ReturnValue);
        
        [DispId(56)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistContinueSampleMode(out int ReturnValue);
        
        /// <summary>
        /// Targets one machine by IP and nMachineID; ReConnectAllMac takes no machine at all.
        /// </summary>
        [DispId(57)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReconnectMac([In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nMachineID, out int ReturnValue);
        
        /// <summary>
        /// Reports two ints. GetPortAndBoundRateEx returns both inside one XML string, and
        /// GetSignalPortAndBoundRate adds an nType selector in front.
        /// </summary>
        [DispId(58)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPortAndBoundRate(out int nPort, out int nBoundRate);
        
        [DispId(59)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPortAndBoundRate([In()] int nPort, [In()] int nBoundRate, out int ReturnValue);
        
        /// <summary>
        /// Returns the port as a BSTR, whereas GetPortAndBoundRate returns an int nPort.
        /// </summary>
        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSelectPort([MarshalAs(UnmanagedType.BStr)] out string strPort);
        
        /// <summary>
        /// Reads from a file path and returns group XML, an int SampleTime and a status int.
        /// GetLinuxProjectInfo has the same layout plus dataFileOffset before the status.
        /// </summary>
        [DispId(61)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOldProjectInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strDapFilePath, [MarshalAs(UnmanagedType.BStr)] out string strXMLGroupInfo, out int SampleTime, out int ReturnValue);
        
        /// <summary>
        /// All input goes in one BSTR, strKeyInfo, and the result is a single int.
        /// </summary>
        [DispId(62)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ConvertOldProjectDataToFile([In()] [MarshalAs(UnmanagedType.BStr)] string strKeyInfo, out int ReturnValue);
        
        /// <summary>
        /// Returns nothing. No call order between PrepareInit and Init is enforced by this
        /// declaration; any order the native object needs is up to the caller.
        /// </summary>
        [DispId(63)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PrepareInit([In()] int nInstrumentMinorType);
        
        /// <summary>
        /// The sampling settings that follow come as getter and setter pairs: frequency, mode,
        /// trigger mode, trigger block count and trigger delay count. Each getter writes one out
        /// value; each setter takes the value and returns an int.
        /// </summary>
        [DispId(64)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleFreq(out float fltSampleFreq);
        
        /// <summary>
        /// The frequency crosses as a 4-byte float, which carries about seven significant digits.
        /// For example, 12345678.9 arrives as 12345679, while 1000000.0 passes exactly.
        /// </summary>
        [DispId(65)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSampleFreq([In()] float fltSampleFreq, out int ReturnValue);
        
        [DispId(66)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleMode(out int nSampleMode);
        
        [DispId(67)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSampleMode([In()] int nSampleMode, out int ReturnValue);
        
        [DispId(68)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleTrigMode(out int nTrigMode);
        
        [DispId(69)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSampleTrigMode([In()] int nTrigMode, out int ReturnValue);
        
        /// <summary>
        /// The out parameter is named nBlockSize, the same name as the input of SetTrigBlockCount
        /// and the third argument of StartSample.
        /// </summary>
        [DispId(70)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTrigBlockCount(out int nBlockSize);
        
        [DispId(71)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetTrigBlockCount([In()] int nBlockSize, out int ReturnValue);
        
        [DispId(72)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTrigDelayCount(out int nDelayCount);
        
        [DispId(73)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetTrigDelayCount([In()] int nDelayCount, out int ReturnValue);
        
        /// <summary>
        /// Returns one count. GetChannelGroup takes an int nIndex, and the wrapper does no range
        /// checking, so any int reaches the native side as is.
        /// </summary>
        [DispId(74)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelGroupCount(out int nChannelGroupCount);
        
        /// <summary>
        /// Given an index, returns the nGroupChannelID and strMachineIP pair that
        /// GetChannelFirstID, GetChannelCount and the other group calls take as input.
        /// </summary>
        [DispId(75)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelGroup([In()] int nIndex, out int nGroupChannelID, [MarshalAs(UnmanagedType.BStr)] out string strMachineIP, out int ReturnValue);
        
        /// <summary>
        /// GetChannelFirstID and GetChannelCount each return one int for a group address.
        /// GetChannelIDFromIndex takes an nIndex within a group and returns nChannelID.
        /// </summary>
        [DispId(76)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelFirstID([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int nChannelFirstID);
        
        [DispId(77)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelCount([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int nChannelCount);
        
        /// <summary>
        /// IsChannelOnLine, GetChannelMeasureType, SetChannelMeasureType and the two coefficient
        /// getters take the group address plus nChannelID, without ChannelStyle or CellID.
        /// </summary>
        [DispId(78)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsChannelOnLine([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelID, out int bOnLine);
        
        [DispId(79)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelGroupDataType([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int nDataType);
        
        [DispId(80)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelMeasureType([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelID, out int nMeasureType);
        
        [DispId(81)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChannelMeasureType([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelID, [In()] int nMeasureType, out int ReturnValue);
        
        /// <summary>
        /// Both coefficient getters return a single float and no status. GetAllChnRectifyCoief
        /// returns values for all channels as text.
        /// </summary>
        [DispId(82)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelADtoMVCoief([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelID, out float fltCoief);
        
        [DispId(83)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelADtoEUCoief([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelID, out float fltCoief);
        
        [DispId(84)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendChannelParamCode_Single([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, out int ReturnValue);
        
        /// <summary>
        /// nBufferSize and BufferPoint are plain ints. Interop marshals only these two numbers and
        /// copies or checks no buffer. The results are three counts and an int. GetAllChnDataEx
        /// returns an object through a VARIANT instead of taking these two inputs.
        /// </summary>
        [DispId(85)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnData([In()] int nBufferSize, [In()] int BufferPoint, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
        
        /// <summary>
        /// varChnData comes back as a VARIANT converted to a managed object. If it holds a
        /// SAFEARRAY, the caller receives a managed array whose element type follows the VARIANT
        /// type; for example, a VT_R4 array arrives as float[].
        /// </summary>
        [DispId(86)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnDataEx([MarshalAs(UnmanagedType.Struct)] out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
        
        [DispId(87)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeChannelGroupIDEx([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        /// <summary>
        /// bUseSynchTrans is a plain int and nothing comes back. SetUseGPSSynch, SetCameraInfo and
        /// several later setters share this no-result shape.
        /// </summary>
        [DispId(88)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetUseSynchTrans([In()] int bUseSynchTrans);
        
        [DispId(89)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistChnAutoCheck(out int bExistChnAutoCheck);
        
        /// <summary>
        /// Network settings are exchanged as one XML BSTR per machine IP. SetNetModuleParam takes
        /// the same pair in and returns no int.
        /// </summary>
        [DispId(90)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNetModuleParam([In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strNetInfoXML);
        
        [DispId(91)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetNetModuleParam([In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] [MarshalAs(UnmanagedType.BStr)] string strNetInfoXML);
        
        /// <summary>
        /// GetGPSSynchStatus_BelveTix has the same shape, with its out int named nSynchStatus.
        /// </summary>
        [DispId(92)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGPSSynchStatus(out int bSynch);
        
        [DispId(93)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetUseGPSSynch([In()] int nSynch);
        
        [DispId(94)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCameraInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLCamera);
        
        /// <summary>
        /// The NotAssicate calls from here through GetNotAssicateGroupChannel mirror
        /// GetParamSelectValue, GetParamValue, ModifyParam, ChangeChannelUsedStatus, GetChannel and
        /// GetGroupChannel. They keep the same parameter order, except that
        /// ModifyNotAssicateChnParam has no nSelectIndex.
        /// </summary>
        [DispId(95)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNotAssicateChnParamSelectValue([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ShowParamID, [MarshalAs(UnmanagedType.BStr)] out string strSelectValue);
        
        [DispId(96)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNotAssicateChnParamValue([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ParamShowID, [MarshalAs(UnmanagedType.BStr)] out string strParamValue);
        
        [DispId(97)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyNotAssicateChnParam([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ShowParamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strParamValue, out int Result);
        
        [DispId(98)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeNotAssicateChnUsedStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChn, [In()] int nUsedFlag);
        
        [DispId(99)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNotAssicateChannel([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [MarshalAs(UnmanagedType.BStr)] out string strXMLChannel, out int ReturnValue);
        
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNotAssicateGroupChannel([In()] int nGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
        
        /// <summary>
        /// Addresses a channel by group id, IP, ChannelID and CellID, without ChannelStyle, then
        /// passes an int nValue. WritePWMChnDutyValue uses the same address with a float value.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteIOChnOutputValue([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, [In()] int CellID, [In()] int nValue, out int ReturnValue);
        
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteInstrumentPrjFile([In()] [MarshalAs(UnmanagedType.BStr)] string strPrjName, out int ReturnValue);
        
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendChannelParamCodeEx([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, out int ReturnValue);
        
        /// <summary>
        /// Takes one int count and returns an int. The wrapper does not reject zero or negative
        /// counts; they reach the native side unchanged.
        /// </summary>
        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetGetDataCountEveryTime([In()] int nDataCount, out int ReturnValue);
        
        [DispId(105)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetClientSN([In()] [MarshalAs(UnmanagedType.BStr)] string strSerialNumber);
        
        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistExtraTrigSignal(out int bExistExtraTrigSignal);
        
        /// <summary>
        /// Puts an nType selector before the same two outputs as GetPortAndBoundRate.
        /// GetSignalPortAndBoundRateEx keeps the name nPort but returns it as a BSTR, so its
        /// callers need a string variable.
        /// </summary>
        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalPortAndBoundRate([In()] int nType, out int nPort, out int nBoundRate);
        
        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSignalPortAndBoundRate([In()] int nType, [In()] int nPort, [In()] int nBoundRate, out int ReturnValue);
        
        /// <summary>
        /// The setter is spelled SelectSinalSouceType, while the matching reader is
        /// GetSignalSourceType, so a search for a Set/Get pair by name will not pair them.
        /// </summary>
        [DispId(109)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SelectSinalSouceType([In()] int nType, out int ReturnValue);
        
        [DispId(110)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalSourceType(out int nType);
        
        /// <summary>
        /// Takes a waveform int and three floats: frequency, voltage and delta.
        /// SendAgilentSignalSourceVoltageEx adds an out float fltResult before the status int.
        /// </summary>
        [DispId(111)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendAgilentSignalSourceVoltage([In()] int nWaveForm, [In()] float fltFreq, [In()] float fltVoltage, [In()] float fltDelta, out int ReturnValue);
        
        /// <summary>
        /// nStrainValue is an int, so fractional values cannot be passed directly; an explicit C#
        /// cast of 12.7 to int truncates it to 12.
        /// </summary>
        [DispId(112)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendStrainSignalSourceValue([In()] int nMachineID, [In()] int nChannelID, [In()] int nMeaType, [In()] int nBridgeType, [In()] int nStrainValue, out int ReturnValue);
        
        [DispId(113)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCallbackTestInfoEx([In()] [MarshalAs(UnmanagedType.BStr)] string strTestName, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIPXML, [MarshalAs(UnmanagedType.BStr)] out string strGroupInfoXML, out int nSampleTime, out int nTotalDataCount, out int ReturnValue);
        
        /// <summary>
        /// SetUseTeam and GetUseTeam form a pair over one int. The team-scoped methods further down
        /// take a team id as their first input.
        /// </summary>
        [DispId(114)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetUseTeam([In()] int bUseTeam);
        
        [DispId(115)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetUseTeam(out int bUseTeam);
        
        [DispId(116)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamSampleFreqList([In()] int nTeamID, [In()] int nSampleMode, [MarshalAs(UnmanagedType.BStr)] out string strFreqList);
        
        [DispId(117)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamSampleParam([In()] int nTeamID, [MarshalAs(UnmanagedType.BStr)] out string strSampleParam, out int ReturnValue);
        
        [DispId(118)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetTeamSampleParam([In()] int nTeamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strSampleParam, out int ReturnValue);
        
        /// <summary>
        /// As with ChangeChannelGroupIDEx, the whole request is one XML BSTR and only an int comes
        /// back.
        /// </summary>
        [DispId(119)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeChannelGroupTeamID([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        /// <summary>
        /// Takes two ints, bCalibrate and nLevel, and a channel key string. Interop does not
        /// convert the int flags to bool.
        /// </summary>
        [DispId(120)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeAutoCheckType([In()] int bCalibrate, [In()] int nLevel, [In()] [MarshalAs(UnmanagedType.BStr)] string strChannelKey, out int ReturnValue);
        
        [DispId(121)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportBalanceDataDown(out int ReturnValue);
        
        /// <summary>
        /// GetBalanceData returns strBalanceData and DownBalanceData sends a string of the same
        /// name in, each with an int. DownZeroData has the same inbound shape.
        /// </summary>
        [DispId(122)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetBalanceData([MarshalAs(UnmanagedType.BStr)] out string strBalanceData, out int ReturnValue);
        
        [DispId(123)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownBalanceData([In()] [MarshalAs(UnmanagedType.BStr)] string strBalanceData, out int ReturnValue);
        
        /// <summary>
        /// Returns a BSTR and an int with no input. GetInitialVolAndRes returns a BSTR only.
        /// </summary>
        [DispId(124)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InitVltAndResistanceTest([MarshalAs(UnmanagedType.BStr)] out string strInitValue, out int ReturnValue);
        
        [DispId(125)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AmpBalanceOperate(out int ReturnValue);
        
        /// <summary>
        /// GetCalibrateBatteryEx takes an nPortID first and returns the same two ints.
        /// </summary>
        [DispId(126)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCalibrateBattery(out int nBattery, out int ReturnValue);
        
        [DispId(127)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetNetSyncClkParam();
        
        [DispId(128)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsUseMultimeter(out int ReturnValue);
        
        [DispId(129)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetUseMultimeter([In()] int bUse);
        
        [DispId(130)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDemoWaveParam([MarshalAs(UnmanagedType.BStr)] out string strBalanceData, out int ReturnValue);
        
        [DispId(131)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDemoWaveParam([In()] [MarshalAs(UnmanagedType.BStr)] string strBalanceData, out int ReturnValue);
        
        [DispId(132)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistNewSignalSouce(out int ReturnValue);
        
        [DispId(133)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportGNDBalance(out int ReturnValue);
        
        /// <summary>
        /// The order differs from the rest of the interface: the int ReturnValue comes first and
        /// the error BSTR last. Both are outputs, so callers pass two out variables in that order.
        /// </summary>
        [DispId(134)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AllChannelGNDBalance(out int ReturnValue, [MarshalAs(UnmanagedType.BStr)] out string strError);
        
        /// <summary>
        /// ReturnValue is ref here, not out. The caller must assign it before the call; interop
        /// passes its current value in and copies the native value back, so a reused variable sends
        /// its old value. strError is a plain out BSTR.
        /// </summary>
        [DispId(135)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChannelGNDBalance([MarshalAs(UnmanagedType.BStr)] string strXMLBalanceChn, ref int ReturnValue, [MarshalAs(UnmanagedType.BStr)] out string strError);
        
        [DispId(136)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllFindMac([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(137)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsDelLinuxData(out int ReturnValue);
        
        /// <summary>
        /// The [In] int is named ReturnValue, but it only travels into the COM object and nothing
        /// comes back. SetSignalSourceUseType uses the same naming.
        /// </summary>
        [DispId(138)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDelLinuxData([In()] int ReturnValue);
        
        /// <summary>
        /// SendGetPower takes and returns nothing, GetPower returns a BSTR, and STQGetPower returns
        /// an int. The interface does not link them, so any order the object needs between them is
        /// up to the caller.
        /// </summary>
        [DispId(139)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendGetPower();
        
        [DispId(140)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPower([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(141)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportChnMultiFreq(out int bSupport);
        
        [DispId(142)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnSampleRate([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(143)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllSampleTime([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        [DispId(144)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalSourceUseType(out int ReturnValue);
        
        [DispId(145)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSignalSourceUseType([In()] int ReturnValue);
        
        [DispId(146)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDemoStatus([In()] int bDemoStatus);
        
        /// <summary>
        /// CheckExistAudioData and RebackAudioData take the same run-name BSTR. CheckRebackAudioEnd
        /// takes nothing and returns one int.
        /// </summary>
        [DispId(147)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CheckExistAudioData([In()] [MarshalAs(UnmanagedType.BStr)] string strRunName, out int ReturnValue);
        
        [DispId(148)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RebackAudioData([In()] [MarshalAs(UnmanagedType.BStr)] string strRunName, out int ReturnValue);
        
        [DispId(149)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CheckRebackAudioEnd(out int ReturnValue);
        
        [DispId(150)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendAgilentSignalSourceVoltageEx([In()] int nWaveForm, [In()] float fltFreq, [In()] float fltVoltage, [In()] float fltDelta, out float fltResult, out int ReturnValue);
        
        /// <summary>
        /// GetTeamExtraTrigSupportType takes teamID first and returns the same kind of XML string.
        /// </summary>
        [DispId(151)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetExtraTrigSupportType([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        /// <summary>
        /// PrePareDownLoadSignalData takes one XML BSTR. DownLoadSignalData takes an XML string
        /// plus strData as a second BSTR, so its data parameter is text, not a byte array or
        /// VARIANT.
        /// </summary>
        [DispId(152)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PrePareDownLoadSignalData([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(153)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownLoadSignalData([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [In()] [MarshalAs(UnmanagedType.BStr)] string strData, out int ReturnValue);
        
        [DispId(154)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WireLessChange([In()] int bWireLess);
        
        [DispId(155)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RefreshTedsSensorInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(156)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportReadTedsSensor(out int ReturnValue);
        
        [DispId(157)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetReconnectStatus([In()] int bReconnect);
        
        [DispId(158)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSelMacFreeSpace([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [MarshalAs(UnmanagedType.BStr)] out string strFreeSpace);
        
        [DispId(159)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteInstrumentData([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [In()] int nDayCount, out int ReturnValue);
        
        [DispId(160)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportPositive(out int bSupport);
        
        [DispId(161)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetReversalLength(out int nLength);
        
        [DispId(162)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UpdateQueryInfoFile(out int ReturnValue);
        
        /// <summary>
        /// The output is named ReturnValue but is a 4-byte float, not the int that other methods
        /// return under that name.
        /// </summary>
        [DispId(163)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCapacitorTypeCoief([In()] int nInstrumentType, [In()] int nInterfaceType, [In()] int nChannelType, out float ReturnValue);
        
        /// <summary>
        /// IsSupportSetupInterfaceEx and ShowSupportSetupInterfaceEx take instrument and interface
        /// type ints. ShowSupportSetupInterface takes nothing and returns nothing.
        /// </summary>
        [DispId(164)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportSetupInterface(out int ReturnValue);
        
        [DispId(165)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowSupportSetupInterface();
        
        [DispId(166)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOutDataSourceGroupChannel([MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
        
        /// <summary>
        /// Returns three values: an int flag, a server IP BSTR and an int port. The Ex form takes
        /// nOutDataType first, the PFI form names the flag bUseOutDataSource, and the matching
        /// setters take the same three values in the same order.
        /// </summary>
        [DispId(167)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOutDataSourceStatus(out int nUseOutDataSource, [MarshalAs(UnmanagedType.BStr)] out string strServerIP, out int ServerPort);
        
        [DispId(168)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOutDataSourceStatus([In()] int nUseOutDataSource, [In()] [MarshalAs(UnmanagedType.BStr)] string strServerIP, [In()] int ServerPort, out int ReturnValue);
        
        /// <summary>
        /// Both inputs are C# long, so each crosses as a 64-bit integer. The native method is
        /// called with 64-bit values in these positions, so changing either to int alters the
        /// signature the object receives.
        /// </summary>
        [DispId(169)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetContinueTestCount([In()] long nCount, [In()] long tmSample);
        
        [DispId(170)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportShowElec(out int ReturnValue);
        
        [DispId(171)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetupDigital(out int ReturnValue);
        
        [DispId(172)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNotAssicateGroupChannelXML([MarshalAs(UnmanagedType.BStr)] out string strGroupChannelXML);
        
        /// <summary>
        /// PowerOff and PowerOffEx take no confirmation argument. The Ex forms add instrument and
        /// interface type ints.
        /// </summary>
        [DispId(173)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportPowerOff(out int ReturnValue);
        
        [DispId(174)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PowerOff(out int ReturnValue);
        
        /// <summary>
        /// The only method with a non-void return. With PreserveSig absent, the native method gets
        /// an extra trailing int pointer for this result and still returns an HRESULT, so a failure
        /// throws instead of returning a code. Its order is nMachineID before strMachineIP, the
        /// reverse of GetInstrumentPrjInfo.
        /// </summary>
        [DispId(175)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int ClearInstrumentFS([In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP);
        
        [DispId(176)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportOffLineSample(out int ReturnValue);
        
        /// <summary>
        /// ChangeOffLineSampleStatus sends the int and returns an int. GetOffLineSampleStatus
        /// reports through an out int named ReturnValue.
        /// </summary>
        [DispId(177)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeOffLineSampleStatus([In()] int nOffLineSampleStatus, out int ReturnValue);
        
        [DispId(178)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOffLineSampleStatus(out int ReturnValue);
        
        /// <summary>
        /// GetAllChnRectifyCoiefEx takes an int point and returns nBinarySize instead of a string.
        /// </summary>
        [DispId(179)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnRectifyCoief([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(180)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportHighSpeedSample(out int ReturnValue);
        
        [DispId(181)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetHighSpeedSampleStatus(out int ReturnValue);
        
        [DispId(182)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetHighSpeedSampleStatus([In()] int bHighSpeedSample);
        
        /// <summary>
        /// The input is named strXML. SetHLHighSampleFilePath has the identical shape.
        /// </summary>
        [DispId(183)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetHighSpeedSampleFilePath([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        /// <summary>
        /// varChannelID is an input VARIANT. A managed int[] becomes a SAFEARRAY of 4-byte ints
        /// inside it, and a single int becomes a VT_I4. The results come back through a second
        /// VARIANT, two counts and an int.
        /// </summary>
        [DispId(184)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSelectedChnData([In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.Struct)] object varChannelID, [MarshalAs(UnmanagedType.Struct)] out object varSelectedChnData, out int nTotalDataPos, out int nReceiveCount, out int ReturnValue);
        
        /// <summary>
        /// SetDataGain and GetDataGain select machines through an XML string and carry the gain as
        /// an int. The getter has no status output.
        /// </summary>
        [DispId(185)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDataGain([In()] [MarshalAs(UnmanagedType.BStr)] string strMacXML, [In()] int nGain, out int ReturnValue);
        
        [DispId(186)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDataGain([In()] [MarshalAs(UnmanagedType.BStr)] string strMacXML, out int nGain);
        
        [DispId(187)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportSoftExtraTrigInstant(out int bSupportExtraTrigInstant);
        
        /// <summary>
        /// GetAcqFullCoief returns its answer through an out BSTR named ReturnValue, so in that
        /// method the name carries text, not an int.
        /// </summary>
        [DispId(188)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeAcqFullCoief([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(189)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAcqFullCoief([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [MarshalAs(UnmanagedType.BStr)] out string ReturnValue);
        
        [DispId(190)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportNormalSample(out int bSupport);
        
        /// <summary>
        /// Returns a float time and a float value for an nMachineID, an nChannelStyle and an
        /// nValueType selector, plus an int.
        /// </summary>
        [DispId(191)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleStatValue([In()] int nMachineID, [In()] int nChannelStyle, [In()] int nValueType, out float fltTime, out float fltValue, out int ReturnValue);
        
        [DispId(192)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetComputerMacAddress([MarshalAs(UnmanagedType.BStr)] out string strMacAddress, out int ReturnValue);
        
        /// <summary>
        /// Unlike most IsSupport queries, this one takes an input XML before its out int.
        /// </summary>
        [DispId(193)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportLeadResistanceTest([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(194)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportModifyCoief(out int ReturnValue);
        
        /// <summary>
        /// GetChnModifyCoiefInfo takes a channel XML and nParamType and returns text.
        /// SetChnModifyCoiefInfo sends text back keyed only by nParamType, and
        /// SetChnModifyConditionerCoiefInfo takes explicit ints and a float instead.
        /// </summary>
        [DispId(195)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChnModifyCoiefInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [In()] int nParamType, [MarshalAs(UnmanagedType.BStr)] out string strCoiefInfo, out int ReturnValue);
        
        [DispId(196)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChnModifyCoiefInfo([In()] int nParamType, [In()] [MarshalAs(UnmanagedType.BStr)] string strCoiefInfo, out int ReturnValue);
        
        [DispId(197)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportChangeWaveFormVlt(out int ReturnValue);
        
        [DispId(198)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeWaveFormVlt([In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        [DispId(199)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RebackLostData(out int ReturnValue);
        
        /// <summary>
        /// The GPS output calls are a flag getter, a flag setter with no result, port and rate
        /// accessors shaped like GetPortAndBoundRate, and OutputGPSData, which takes its data as
        /// one BSTR.
        /// </summary>
        [DispId(200)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsGPSOutput(out int ReturnValue);
        
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetGPSOutputStatus([In()] int nOutput);
        
        [DispId(202)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGPSOutputPortAndBoundRate(out int nPort, out int nBoundRate);
        
        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetGPSOutputPortAndBoundRate([In()] int nPort, [In()] int nBoundRate, out int ReturnValue);
        
        [DispId(204)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OutputGPSData([In()] [MarshalAs(UnmanagedType.BStr)] string gpsdata, out int ReturnValue);
        
        [DispId(205)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportValrolorOutData(out int ReturnValue);
        
        /// <summary>
        /// Returns two separate BSTRs in one call, DAStoLCS and then LCStoDAS.
        /// SetValrolorIOProtocol takes them in the same order.
        /// </summary>
        [DispId(206)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetValrolorIOProtocol([MarshalAs(UnmanagedType.BStr)] out string DAStoLCS, [MarshalAs(UnmanagedType.BStr)] out string LCStoDAS);
        
        [DispId(207)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetValrolorIOProtocol([In()] [MarshalAs(UnmanagedType.BStr)] string DAStoLCS, [In()] [MarshalAs(UnmanagedType.BStr)] string LCStoDAS, out int ReturnValue);
        
        [DispId(208)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOutDataSourceStatusEx([In()] int nOutDataType, out int bUseOutDataSource, [MarshalAs(UnmanagedType.BStr)] out string strServerIP, out int ServerPort);
        
        [DispId(209)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOutDataSourceStatusEx([In()] int nOutDataType, [In()] int bUseOutDataSource, [In()] [MarshalAs(UnmanagedType.BStr)] string strServerIP, [In()] int ServerPort, out int ReturnValue);
        
        [DispId(210)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportChangeFirstChnIDAndChnNumber([In()] int nInstrumentType, [In()] int nInterfaceType, out int bSupport);
        
        /// <summary>
        /// Sends varChnData as a VARIANT together with nChnCount and nDataCount. The wrapper does
        /// not check that the array's size matches those counts. SendDataOut adds a 64-bit
        /// nTotalDataCount, and SendDataOutEx also adds a channel XML.
        /// </summary>
        [DispId(211)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendDataOutput([In()] int nType, [In()] int nChnCount, [In()] int nDataCount, [In()] [MarshalAs(UnmanagedType.Struct)] object varChnData, out int ReturnValue);
        
        [DispId(212)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendDataOutputChnInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        [DispId(213)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeOutDataChnUsedStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChn, [In()] int nUsedFlag);
        
        [DispId(214)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsConnectOutDataSource([In()] int nOutDataType, out int bConnect);
        
        [DispId(215)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportEID(out int bSupport);
        
        [DispId(216)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RefreshEIDChn([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(217)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeChnEIDInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        /// <summary>
        /// SendCanOutChnInfo, SendDataOutChnInfo and SendSelOutChnInfo each take an int nType and a
        /// channel XML and return one int, so only the method distinguishes them.
        /// </summary>
        [DispId(218)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendCanOutChnInfo([In()] int nType, [In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        [DispId(219)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendDataOutChnInfo([In()] int nType, [In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        /// <summary>
        /// nTotalDataCount is a 64-bit long while the per-call counts are 32-bit ints. A running
        /// total can therefore pass 2147483647 without overflowing this parameter.
        /// </summary>
        [DispId(220)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendDataOut([In()] int nType, [In()] long nTotalDataCount, [In()] int nChnCount, [In()] int nDataCount, [In()] [MarshalAs(UnmanagedType.Struct)] object varChnData, out int ReturnValue);
        
        /// <summary>
        /// Keyed by a signal name string rather than a type int, followed by nSplitCount,
        /// nDataCount and the VARIANT data.
        /// </summary>
        [DispId(221)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendBlockDataOut([In()] [MarshalAs(UnmanagedType.BStr)] string strSingalName, [In()] int nSplitCount, [In()] int nDataCount, [In()] [MarshalAs(UnmanagedType.Struct)] object varChnData, out int ReturnValue);
        
        [DispId(222)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPortAndBoundRateEx([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(223)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPortAndBoundRateEx([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(224)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAgilentOutValue(out float OutValue, out int ReturnValue);
        
        [DispId(225)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CallbackDataToDir([In()] [MarshalAs(UnmanagedType.BStr)] string strTestName, [In()] [MarshalAs(UnmanagedType.BStr)] string strDestDir, [In()] [MarshalAs(UnmanagedType.BStr)] string strMacIP, [In()] int bDelLinuxData, out int ReturnValue);
        
        /// <summary>
        /// Server calls take a server IP as a BSTR. ReConnectAllServer has no input, and
        /// DisconnectServer has the same shape as ReConnectServer.
        /// </summary>
        [DispId(226)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReConnectServer([In()] [MarshalAs(UnmanagedType.BStr)] string serverIP, out int ReturnValue);
        
        [DispId(227)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReConnectAllServer(out int ReturnValue);
        
        /// <summary>
        /// ChangeSoftParam and GetServerSoftParam exchange one softParam string, and neither
        /// reports an int.
        /// </summary>
        [DispId(228)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeSoftParam([In()] [MarshalAs(UnmanagedType.BStr)] string softParam);
        
        [DispId(229)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetServerSoftParam([MarshalAs(UnmanagedType.BStr)] out string softParam);
        
        [DispId(230)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetServerAllClientInfo([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        [DispId(231)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DisconnectClient([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(232)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DisconnectServer([In()] [MarshalAs(UnmanagedType.BStr)] string serverIP, out int ReturnValue);
        
        [DispId(233)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMachineToNTPServerError([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        [DispId(234)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChnModifyConditionerCoiefInfo([In()] int nConderType, [In()] int nChnID, [In()] int nParamType, [In()] int nCode, [In()] float fCoief, out int ReturnValue);
        
        [DispId(235)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistClientControl(out int ReturnValue);
        
        /// <summary>
        /// GetTeamInfo and ChangeTeamInfo pass a strTeamXML string in opposite directions, each
        /// with an int.
        /// </summary>
        [DispId(236)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamInfo([MarshalAs(UnmanagedType.BStr)] out string strTeamXML, out int ReturnValue);
        
        [DispId(237)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeTeamInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strTeamXML, out int ReturnValue);
        
        [DispId(238)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllControlFreeSpace([MarshalAs(UnmanagedType.BStr)] out string xmlFreeSpace, out int ReturnValue);
        
        /// <summary>
        /// Takes a 64-bit long, whereas GetInstrumentFreeSpace reports 32-bit ints; passing an int
        /// value widens it without loss.
        /// </summary>
        [DispId(239)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendFreeSpaceToClient([In()] long lFreeSpace);
        
        /// <summary>
        /// Addresses a channel by nMachineID, strMachineIP and nChannelID, a scheme separate from
        /// the group-based addresses.
        /// </summary>
        [DispId(240)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDataIndex([In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelID, out int nDataIndex, out int ReturnValue);
        
        [DispId(241)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetServerExistLinkMacInfo([In()] [MarshalAs(UnmanagedType.BStr)] string serverIP, [MarshalAs(UnmanagedType.BStr)] out string macXML);
        
        [DispId(242)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetServerCanLinkMacInfo([In()] [MarshalAs(UnmanagedType.BStr)] string serverIP, [MarshalAs(UnmanagedType.BStr)] out string macXML);
        
        [DispId(243)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyServerLinkMacInfo([In()] [MarshalAs(UnmanagedType.BStr)] string serverIP, [In()] [MarshalAs(UnmanagedType.BStr)] string macXML, out int ReturnValue);
        
        [DispId(244)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownZeroData([In()] [MarshalAs(UnmanagedType.BStr)] string strBalanceData, out int ReturnValue);
        
        /// <summary>
        /// Replaces ModifyParam's five-value channel address with one XML string; ShowParamID, the
        /// value string and the out int Result follow in the same order. ModifyChannelsParam takes
        /// the same three inputs but returns a BSTR instead.
        /// </summary>
        [DispId(245)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyParamEx([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [In()] int ShowParamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strParamValue, out int Result);
        
        /// <summary>
        /// IsControlExistRunName returns into Result. SendToControlExistRunName sends an int
        /// existName with no output, and SendRunDataToClient takes an int status and an XML string.
        /// </summary>
        [DispId(246)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsControlExistRunName([In()] [MarshalAs(UnmanagedType.BStr)] string runName, out int Result);
        
        [DispId(247)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendToControlExistRunName([In()] int existName);
        
        [DispId(248)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendRunDataToClient([In()] int status, [In()] [MarshalAs(UnmanagedType.BStr)] string xml, out int Result);
        
        [DispId(249)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportSwitchClockMode(out int Result);
        
        [DispId(250)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetUpSoftParam([In()] int nType, [In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Takes nMacID first, and its outputs match GetAllChnDataEx. GetOneMacChnDataEx replaces
        /// the VARIANT with an int point, and GetOneMacChnData708 also takes bufferSize and returns
        /// nStartChnID.
        /// </summary>
        [DispId(251)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOneMacChnData([In()] int nMacID, [MarshalAs(UnmanagedType.Struct)] out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
        
        [DispId(252)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOneMacChnDataEx([In()] int nMacID, [In()] int point, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int ReturnValue);
        
        /// <summary>
        /// Takes an XML input and returns both an int named bSupport and a showXML string.
        /// </summary>
        [DispId(253)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsPrepareSample([In()] [MarshalAs(UnmanagedType.BStr)] string xml, out int bSupport, [MarshalAs(UnmanagedType.BStr)] out string showXML);
        
        /// <summary>
        /// ChangeSignalSourceVlt, ChangeSignalSourceFreq and ChangeSignalSourcePhase share the
        /// address nMachineID, strMachineIP, nChannelType, nChannelID, followed by a float; only
        /// the phase form adds refChnID.
        /// </summary>
        [DispId(254)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeSignalSourceVlt([In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelType, [In()] int nChannelID, [In()] float fltVlt, out int ReturnValue);
        
        [DispId(255)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeSignalSourceFreq([In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelType, [In()] int nChannelID, [In()] float fltFreq, out int ReturnValue);
        
        [DispId(256)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeSignalSourcePhase([In()] int nMachineID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nChannelType, [In()] int nChannelID, [In()] float fltPhase, [In()] int refChnID, out int ReturnValue);
        
        [DispId(257)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetRebackFilterInfo([In()] int bUseRebackFilter, [In()] [MarshalAs(UnmanagedType.BStr)] string xml, out int ReturnValue);
        
        [DispId(258)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCanLinkMacInfoEx([In()] int nInstrumentType, [In()] int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strMacXML);
        
        [DispId(259)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetExistLinkMacInfoEx([In()] int nInstrumentType, [In()] int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strMacXML);
        
        [DispId(260)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyLinkMacInfoEx([In()] int nInstrumentType, [In()] int nInterfaceType, [In()] [MarshalAs(UnmanagedType.BStr)] string strMacXML, out int ReturnValue);
        
        [DispId(261)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReConnectAllMacEx([In()] int nInstrumentType, [In()] int nInterfaceType, out int ReturnValue);
        
        [DispId(262)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportSetupInterfaceEx([In()] int nInstrumentType, [In()] int nInterfaceType, out int ReturnValue);
        
        [DispId(263)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowSupportSetupInterfaceEx([In()] int nInstrumentType, [In()] int nInterfaceType);
        
        [DispId(264)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeConvergentCoeff([In()] [MarshalAs(UnmanagedType.BStr)] string xml, out int ReturnValue);
        
        /// <summary>
        /// Returns the XML before the flag. Both are outputs, so callers declare two out variables.
        /// </summary>
        [DispId(265)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsMultiHardWareManage([MarshalAs(UnmanagedType.BStr)] out string xml, out int bMultiHardWareManage);
        
        [DispId(266)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsUseClock(out int ReturnValue);
        
        [DispId(267)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeUseClockStatus([In()] int bUseClock, out int ReturnValue);
        
        [DispId(268)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetHardWareManageLinkInfo([In()] int nInstrumentType, [In()] int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strMacXML);
        
        /// <summary>
        /// Spelled Freq here but Feq in GetMaxContinueSampleFeq; both return a float.
        /// </summary>
        [DispId(269)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamMaxContinueSampleFreq([In()] int nTeamID, out float fltMaxContinueFreq);
        
        /// <summary>
        /// Runs in the opposite direction from the Ex methods: it takes a machine XML and returns
        /// the nInstrumentType and nInterfaceType pair that those methods take as input.
        /// </summary>
        [DispId(270)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMacFromDefInstrumentType([In()] [MarshalAs(UnmanagedType.BStr)] string xmlMachine, out int nInstrumentType, out int nInterfaceType, out int ReturnValue);
        
        [DispId(271)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportPowerOffEx([In()] int nInstrumentType, [In()] int nInterfaceType, out int ReturnValue);
        
        [DispId(272)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PowerOffEx([In()] int nInstrumentType, [In()] int nInterfaceType, out int ReturnValue);
        
        [DispId(273)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMultiMacCallbackTestInfo([In()] int nInstrumentType, [In()] int nInterfaceType, [In()] [MarshalAs(UnmanagedType.BStr)] string strTestName, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIPXML, [MarshalAs(UnmanagedType.BStr)] out string strGroupInfoXML, out int nSampleTime, out int nTotalDataCount, out int ReturnValue);
        
        [DispId(274)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CallbackDataEx([In()] int nInstrumentType, [In()] int nInterfaceType, [In()] [MarshalAs(UnmanagedType.BStr)] string strTestName, [In()] [MarshalAs(UnmanagedType.BStr)] string strGroupInfo, out int ReturnValue);
        
        [DispId(275)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteInstrumentPrjFileEx([In()] int nInstrumentType, [In()] int nInterfaceType, [In()] [MarshalAs(UnmanagedType.BStr)] string strPrjName, out int ReturnValue);
        
        [DispId(276)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetStoreType([In()] int nStoreType, out int ReturnValue);
        
        /// <summary>
        /// Unlike GetSampleFreq, this getter also reports an int after the float.
        /// </summary>
        [DispId(277)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetValrolorSampleFreq(out float fltSampleFreq, out int ReturnValue);
        
        [DispId(278)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetValrolorSampleFreq([In()] float fltSampleFreq, out int ReturnValue);
        
        /// <summary>
        /// Keyed only by a channel group id, while SetOutDataSampleParam takes all its input as one
        /// XML string without that id.
        /// </summary>
        [DispId(279)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOutDataSampleParam([In()] int nChannelGroupID, [MarshalAs(UnmanagedType.BStr)] out string strSampleParam, out int ReturnValue);
        
        [DispId(280)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetHLHighSampleFilePath([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        /// <summary>
        /// WriteHardWareSerialNumber and ReadHardWareSerialNumber address a group by ChannelGroupID
        /// and IP, and pass the serial number as a BSTR in opposite directions.
        /// </summary>
        [DispId(281)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteHardWareSerialNumber([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] [MarshalAs(UnmanagedType.BStr)] string strSerialNumber, out int ReturnValue);
        
        [DispId(282)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadHardWareSerialNumber([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [MarshalAs(UnmanagedType.BStr)] out string strSerialNumber, out int ReturnValue);
        
        [DispId(283)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeSampleFreqAndChnSampleRate(out int ReturnValue);
        
        [DispId(284)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeValrolorStatus([In()] int type, [In()] int nStatus, out int ReturnValue);
        
        /// <summary>
        /// Addresses the channel by a key string, not by the numeric address that GetOutDataChannel
        /// takes.
        /// </summary>
        [DispId(285)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOutChannel([In()] [MarshalAs(UnmanagedType.BStr)] string strKey, [In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChannel, out int ReturnValue);
        
        [DispId(286)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetValrolorDataStatus([In()] int type, out int ReturnValue);
        
        [DispId(287)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChannelAdjustZero(out int ReturnValue);
        
        /// <summary>
        /// ChangeNTPDebugChn returns an int. GetNTPDebugChn reports the flag through bUse.
        /// </summary>
        [DispId(288)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeNTPDebugChn([In()] int useDebugChn, out int ReturnValue);
        
        [DispId(289)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNTPDebugChn(out int bUse);
        
        [DispId(290)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsAllegroDIO(out int bAllegroDIO);
        
        /// <summary>
        /// Takes a file path string and returns strDBCInfo as text together with an int.
        /// </summary>
        [DispId(291)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCanDBCMessageInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strDBCFile, [MarshalAs(UnmanagedType.BStr)] out string strDBCInfo, out int ReturnValue);
        
        /// <summary>
        /// GetAllChannelZeroValueEx takes an int point and returns a size instead of text.
        /// </summary>
        [DispId(292)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChannelZeroValue([MarshalAs(UnmanagedType.BStr)] out string strBalanceData);
        
        /// <summary>
        /// ChangeNeedSendClientStatus sets an int bDeal and IsClientNeedDeal reads one back.
        /// UpdateClientChannelParam takes a key XML and returns nothing.
        /// </summary>
        [DispId(293)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeNeedSendClientStatus([In()] int bDeal);
        
        [DispId(294)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UpdateClientChannelParam([In()] [MarshalAs(UnmanagedType.BStr)] string keyxml);
        
        [DispId(295)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsClientNeedDeal(out int bDeal);
        
        [DispId(296)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ElecChemAdjustAD(out int ReturnValue);
        
        [DispId(297)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void STQGetPower(out int ReturnValue);
        
        /// <summary>
        /// The cable calls share an int index. CreateCableAlg takes it with a parameter string,
        /// ResetCableAlg with nothing else, and CalCable with a data string, returning a float.
        /// DelAllCableAlg takes no index.
        /// </summary>
        [DispId(298)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateCableAlg([In()] int index, [In()] [MarshalAs(UnmanagedType.BStr)] string cableParam, out int ReturnValue);
        
        [DispId(299)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DelAllCableAlg(out int ReturnValue);
        
        [DispId(300)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ResetCableAlg([In()] int index, out int ReturnValue);
        
        [DispId(301)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CalCable([In()] int index, [In()] [MarshalAs(UnmanagedType.BStr)] string data, out float cabledata, out int ReturnValue);
        
        /// <summary>
        /// The output is named lFreqMode but is a 32-bit int, the same type SetFrequencyMode takes.
        /// </summary>
        [DispId(302)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetFrequencyMode(out int lFreqMode);
        
        [DispId(303)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetFrequencyMode([In()] int nFreqMode, out int ReturnValue);
        
        [DispId(304)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsReceiveMacReconnect(out int ReturnValue);
        
        [DispId(305)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendSelOutChnInfo([In()] int nType, [In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        [DispId(306)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOneMacChnData708([In()] int nMacID, [In()] int bufferSize, [In()] int point, out int nTotalDataPos, out int nReceiveCount, out int nStartChnID, out int nChnCount, out int ReturnValue);
        
        [DispId(307)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportShafting(out int ReturnValue);
        
        /// <summary>
        /// GetShaftingParam and SetShaftingParam move one strChnXML in opposite directions, each
        /// with an int.
        /// </summary>
        [DispId(308)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetShaftingParam([MarshalAs(UnmanagedType.BStr)] out string strChnXML, out int ReturnValue);
        
        [DispId(309)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetShaftingParam([In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        [DispId(310)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSensorLinkStatus([MarshalAs(UnmanagedType.BStr)] out string strSensorXML, out int ReturnValue);
        
        [DispId(311)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetIgnoreSensorLinkStatus([MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        [DispId(312)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendDataOutEx([In()] int nType, [In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, [In()] long nTotalDataCount, [In()] int nChnCount, [In()] int nDataCount, [In()] [MarshalAs(UnmanagedType.Struct)] object varChnData, out int ReturnValue);
        
        [DispId(313)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetJumpDataType([In()] int nType, [In()] int nMulti, [In()] [MarshalAs(UnmanagedType.BStr)] string strChnXML, out int ReturnValue);
        
        /// <summary>
        /// Returns isOutput, nSignalType and a float voltage. Switch8301Signal takes the same three
        /// values in the same order.
        /// </summary>
        [DispId(314)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get8301SignalInfo(out int isOutput, out int nSignalType, out float fltVltValue, out int ReturnValue);
        
        [DispId(315)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Switch8301Signal([In()] int isOutput, [In()] int nSignalType, [In()] float fltVltValue, out int ReturnValue);
        
        /// <summary>
        /// Both arguments are BSTRs. SendCANDataEx and SendCANDataContainOut instead take a channel
        /// address and int count and point values.
        /// </summary>
        [DispId(316)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendCANData([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [In()] [MarshalAs(UnmanagedType.BStr)] string strParam, out int ReturnValue);
        
        [DispId(317)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOutDataSampleParam([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLSample, out int ReturnValue);
        
        [DispId(318)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnParamSetStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLChn, [MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(319)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveLocalIPInfoToIni([In()] [MarshalAs(UnmanagedType.BStr)] string strIP, out int ReturnValue);
        
        /// <summary>
        /// PrepareAudioPlay takes two ints, samples per second and bits per sample. PlayAudio takes
        /// a VARIANT plus an int byte count that the wrapper does not compare with the VARIANT's
        /// size. StopAudioPlay has no parameters.
        /// </summary>
        [DispId(320)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PrepareAudioPlay([In()] int samplePerSec, [In()] int wBitsPerSample, out int ReturnValue);
        
        [DispId(321)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PlayAudio([In()] [MarshalAs(UnmanagedType.Struct)] object varChnData, [In()] int bytes, out int ReturnValue);
        
        [DispId(322)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StopAudioPlay();
        
        [DispId(323)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsExistMacSampling(out int ReturnValue);
        
        [DispId(324)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportBalance(out int ReturnValue);
        
        /// <summary>
        /// The three GPS-system calls address a machine by nMacID and strIP. GetGPSSystem returns
        /// nGPSSystem and SwitchGPSSystem takes one.
        /// </summary>
        [DispId(325)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportSwitchGPSSystem([In()] int nMacID, [In()] [MarshalAs(UnmanagedType.BStr)] string strIP, out int ReturnValue);
        
        [DispId(326)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGPSSystem([In()] int nMacID, [In()] [MarshalAs(UnmanagedType.BStr)] string strIP, out int nGPSSystem, out int ReturnValue);
        
        [DispId(327)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SwitchGPSSystem([In()] int nMacID, [In()] [MarshalAs(UnmanagedType.BStr)] string strIP, [In()] int nGPSSystem, out int ReturnValue);
        
        [DispId(328)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportDownOfflineParam(out int ReturnValue);
        
        [DispId(329)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownOfflineParamFile(out int ReturnValue);
        
        [DispId(330)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportClearInstrumentFS(out int ReturnValue);
        
        /// <summary>
        /// Takes strXMLMac and returns an XML BSTR with an int. SetDeviceLockStatus takes the same
        /// XML plus an int bLock.
        /// </summary>
        [DispId(331)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDeviceLockStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLMac, [MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        [DispId(332)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDeviceLockStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strXMLMac, [In()] int bLock, out int ReturnValue);
        
        [DispId(333)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AllChannelClearZeroEx([In()] int bGND, out int ReturnValue);
        
        [DispId(334)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelIDFromIndex([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int nIndex, out int nChannelID);
        
        /// <summary>
        /// Reports nBinarySize for a type int. GetGroupChannelFromBinary takes the same type with a
        /// point and an input nBufferSize, and interop passes point only as a 32-bit integer.
        /// </summary>
        [DispId(335)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGroupChannelBinarySize([In()] int type, out int nBinarySize);
        
        [DispId(336)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGroupChannelFromBinary([In()] int type, [In()] int point, [In()] int nBufferSize);
        
        /// <summary>
        /// The name is spelled NUmbers. The port-specific form is GetSignalSourceChannelNumbersEx,
        /// which takes an nPortID input.
        /// </summary>
        [DispId(337)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalSourceChannelNUmbers(out int nChannelCount);
        
        /// <summary>
        /// Uses the full five-value channel address. GetChannelFromBinary adds a point input but
        /// reports nBufferSize as an output, the opposite direction from GetGroupChannelFromBinary.
        /// </summary>
        [DispId(338)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelBinarySize([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, out int nBinarySize);
        
        [DispId(339)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelFromBinary([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int point, out int nBufferSize);
        
        /// <summary>
        /// One XML input, two string outputs: machinechannelNumber and channeluse.
        /// </summary>
        [DispId(340)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChannelStatus([In()] [MarshalAs(UnmanagedType.BStr)] string useGroupChannelxml, [MarshalAs(UnmanagedType.BStr)] out string machinechannelNumber, [MarshalAs(UnmanagedType.BStr)] out string channeluse);
        
        [DispId(341)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnRectifyCoiefEx([In()] int point, out int nBinarySize);
        
        /// <summary>
        /// The only output is named nBinarySize. GetSignalSourceVersionEx adds an nPortID before
        /// it.
        /// </summary>
        [DispId(342)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalSourceVersion(out int nBinarySize);
        
        [DispId(343)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UpdateMaterialFile(out int ReturnValue);
        
        [DispId(344)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPlaneTrigCondition([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        [DispId(345)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllMTSStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strFileName, [MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        /// <summary>
        /// IsCanHandTrig reports an int. HandleTrig takes nothing and returns one int.
        /// </summary>
        [DispId(346)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsCanHandTrig(out int ReturnValue);
        
        /// <summary>
        /// GetSampleStatusIndex returns a status string, ChangeSampleStatus sends one string in,
        /// and ModifySampleStatusList sends a list as one string.
        /// </summary>
        [DispId(347)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSampleStatusIndex([MarshalAs(UnmanagedType.BStr)] out string strSampleStatus, out int ReturnValue);
        
        [DispId(348)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeSampleStatus([In()] [MarshalAs(UnmanagedType.BStr)] string strSampleStatus, out int ReturnValue);
        
        [DispId(349)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void HandleTrig(out int ReturnValue);
        
        [DispId(350)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownLoadMTSParam([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(351)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifySampleStatusList([In()] [MarshalAs(UnmanagedType.BStr)] string strSampleStatusList, out int ReturnValue);
        
        [DispId(352)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChannelZeroValueEx([In()] int point, out int nBinarySize);
        
        [DispId(353)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetExternalTrigModeChn([In()] int outTrigChn, [In()] int ExternalTrigMode, out int ReturnValue);
        
        [DispId(354)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ComAutoControllInstrument([In()] [MarshalAs(UnmanagedType.BStr)] string strParam, out int ReturnValue);
        
        /// <summary>
        /// Returns XML with an int. DownECSolutionResistance sends a resistance string in, with an
        /// int back.
        /// </summary>
        [DispId(355)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ECSolutionResistanceTest([MarshalAs(UnmanagedType.BStr)] out string strXML, out int ReturnValue);
        
        [DispId(356)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownECSolutionResistance([In()] [MarshalAs(UnmanagedType.BStr)] string strResistanceValue, out int ReturnValue);
        
        [DispId(357)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DownSelectChnID([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(358)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ECSendTrigSampleFlag(out int ReturnValue);
        
        [DispId(359)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalPortAndBoundRateEx([In()] int nType, [MarshalAs(UnmanagedType.BStr)] out string nPort, out int nBoundRate);
        
        /// <summary>
        /// As in the getter, nPort is a BSTR here. Passing an int does not compile, so a numeric
        /// port has to be converted to text first.
        /// </summary>
        [DispId(360)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSignalPortAndBoundRateEx([In()] int nType, [In()] [MarshalAs(UnmanagedType.BStr)] string nPort, [In()] int nBoundRate, out int ReturnValue);
        
        [DispId(361)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalSourceChannelNumbersEx([In()] int nPortID, out int nChannelCount);
        
        [DispId(362)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCalibrateBatteryEx([In()] int nPortID, out int nBattery, out int ReturnValue);
        
        [DispId(363)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSignalSourceVersionEx([In()] int nPortID, out int nBinarySize);
        
        [DispId(364)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WritePWMChnDutyValue([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, [In()] int CellID, [In()] float fltValue, out int ReturnValue);
        
        /// <summary>
        /// Uses the four-value address of WriteIOChnOutputValue and returns an int nStatus.
        /// GetPWMCurrentDuty uses the same address and returns a float fltDuty.
        /// </summary>
        [DispId(365)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDIOCurrentStatus([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, [In()] int CellID, out int nStatus, out int ReturnValue);
        
        [DispId(366)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendCANDataEx([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, [In()] int CellID, [In()] int count, [In()] int point, out int ReturnValue);
        
        [DispId(367)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get5916SyncClockLinkStatus(out int ReturnValue);
        
        [DispId(368)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPWMCurrentDuty([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, [In()] int CellID, out float fltDuty, out int ReturnValue);
        
        /// <summary>
        /// Takes a command id, two strings and an int point. GetRS485ChnData reads separately with
        /// a buffer size and a BufferPoint, as GetAllChnData does.
        /// </summary>
        [DispId(369)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RS485AutoControl([In()] int cmdId, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineInfo, [In()] [MarshalAs(UnmanagedType.BStr)] string strValue, [In()] int point, out int ReturnValue);
        
        [DispId(370)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCtrlCard24VOutput([In()] int nOutput, out int ReturnValue);
        
        [DispId(371)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportInstantSetPoint(out int bSupport);
        
        [DispId(372)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeExtTrigKeepTime([In()] int nKeepTime, out int ReturnValue);
        
        /// <summary>
        /// GetCalibrateMachineId reads nMachineID for a port and SetMachineIDEx writes one for a
        /// port, each with an int.
        /// </summary>
        [DispId(373)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCalibrateMachineId([In()] int nPortID, out int nMachineID, out int ReturnValue);
        
        /// <summary>
        /// The caller states nNeedBufferSize, but the result comes back as a VARIANT, so the
        /// managed object's size follows the native content, not that int.
        /// </summary>
        [DispId(374)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChnPluseData([In()] int nChnID, [In()] int nNeedBufferSize, [MarshalAs(UnmanagedType.Struct)] out object varChnPluserData, out int ReturnValue);
        
        /// <summary>
        /// These EC setters each take one int or XML input and return one int. ECModifyParam
        /// instead takes a VARIANT value with an int nFlagType.
        /// </summary>
        [DispId(375)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ECSetSampleStopResetFlag([In()] int nReset, out int ReturnValue);
        
        [DispId(376)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ECSendChnAutoGainFlag([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, out int ReturnValue);
        
        [DispId(377)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ECSetMultiSampleFlag([In()] int nFlag, out int ReturnValue);
        
        /// <summary>
        /// Unlike the global IsSupport queries, this one takes the full five-value channel address.
        /// </summary>
        [DispId(378)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportCustomA([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, out int ReturnValue);
        
        [DispId(379)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportMultiRebackData(out int ReturnValue);
        
        [DispId(380)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetMultiRebackDataStatus([In()] int rebackStatus);
        
        /// <summary>
        /// Takes only the group id and the IP.
        /// </summary>
        [DispId(381)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportCANSendData([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, out int ReturnValue);
        
        [DispId(382)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetRS485ChnData([In()] int nMachineID, [In()] int nChannelID, [In()] int nBufferSize, [In()] int BufferPoint, out int nReceiveCount, out int nSignalCount, out int ReturnValue);
        
        [DispId(383)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetMachineIDEx([In()] int nPortID, [In()] int nMachineID, out int ReturnValue);
        
        /// <summary>
        /// IsHighStoreExcuteRule reports an int. ChangeHighStoreRuleStatus takes an int named
        /// UserStopRule and returns nothing.
        /// </summary>
        [DispId(384)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsHighStoreExcuteRule(out int ReturnValue);
        
        [DispId(385)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeHighStoreRuleStatus([In()] int UserStopRule);
        
        /// <summary>
        /// Same as SendCANDataEx, with an extra bAssicate int before count and point.
        /// </summary>
        [DispId(386)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SendCANDataContainOut([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelID, [In()] int CellID, [In()] int bAssicate, [In()] int count, [In()] int point, out int ReturnValue);
        
        [DispId(387)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetLibraryPath([In()] [MarshalAs(UnmanagedType.BStr)] string path);
        
        [DispId(388)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOutDataChannel([In()] int GroupChannelID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [MarshalAs(UnmanagedType.BStr)] out string strXMLChannel, out int ReturnValue);
        
        /// <summary>
        /// These three take only nInstrumentType, without the interface type that the Ex methods
        /// pair with it.
        /// </summary>
        [DispId(389)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportBalanceResultDisplay([In()] int nInstrumentType, out int ReturnValue);
        
        [DispId(390)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMacCardChnCount([In()] int nInstrumentType, out int ReturnValue);
        
        [DispId(391)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsSupportEditSensorCoief([In()] int nInstrumentType, out int ReturnValue);
        
        [DispId(392)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPFIOutDataSourceStatus([In()] int bUseOutDataSource, [In()] [MarshalAs(UnmanagedType.BStr)] string strServerIP, [In()] int ServerPort, out int ReturnValue);
        
        [DispId(393)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPFIOutDataSourceStatus(out int bUseOutDataSource, [MarshalAs(UnmanagedType.BStr)] out string strServerIP, out int ServerPort);
        
        [DispId(394)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPFIOutDataChannelsInfo([MarshalAs(UnmanagedType.BStr)] out string strChannelInfoXML);
        
        [DispId(395)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPFIOutDataSelectedList([MarshalAs(UnmanagedType.BStr)] out string strSelectedListXML);
        
        /// <summary>
        /// Takes a ShowParamID, a value, a channel count and a channel-id list string, and returns
        /// both an int Result and a channel XML. The wrapper does not check nChnCount against the
        /// list.
        /// </summary>
        [DispId(396)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPFIOutDataChannelParam([In()] int ShowParamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strParamValue, [In()] int nChnCount, [In()] [MarshalAs(UnmanagedType.BStr)] string strChnIDList, out int Result, [MarshalAs(UnmanagedType.BStr)] out string strChannelInfoXML);
        
        [DispId(397)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CheckNIBindPFIIsCorrect(out int ReturnValue);
        
        [DispId(398)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetInitialVolAndRes([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        /// <summary>
        /// SetNIOutDataChannelParam and GetNIOutDataChannelParam move strNIParamXML in opposite
        /// directions; the setter has no output.
        /// </summary>
        [DispId(399)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetNIOutDataChannelParam([In()] [MarshalAs(UnmanagedType.BStr)] string strNIParamXML);
        
        [DispId(400)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNIOutDataChannelParam([MarshalAs(UnmanagedType.BStr)] out string strNIParamXML);
        
        [DispId(401)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetHardTrigRAMEx([In()] float sampleFreq, out int nTrigRamSize);
        
        [DispId(402)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PFIConstCurrentRegulate(out int ReturnValue);
        
        [DispId(403)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PFIAmpBalance(out int ReturnValue);
        
        [DispId(404)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGPSClockStatus([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        /// <summary>
        /// Same as GetAllChnData with an extra out strGPSTime BSTR before the int.
        /// GetAllChnDataEx_BelveTix adds that string to GetAllChnDataEx in the same way.
        /// </summary>
        [DispId(405)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnData_BelveTix([In()] int nBufferSize, [In()] int BufferPoint, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, [MarshalAs(UnmanagedType.BStr)] out string strGPSTime, out int ReturnValue);
        
        [DispId(406)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllChnDataEx_BelveTix([MarshalAs(UnmanagedType.Struct)] out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, [MarshalAs(UnmanagedType.BStr)] out string strGPSTime, out int ReturnValue);
        
        [DispId(407)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetGPSSynchStatus_BelveTix(out int nSynchStatus);
        
        /// <summary>
        /// Returns two file names as separate BSTRs for an instrument and interface type pair.
        /// </summary>
        [DispId(408)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLayoutFileNameBaseInstrumentType([In()] int nInstrumentType, [In()] int nInterfaceType, [MarshalAs(UnmanagedType.BStr)] out string strFileName, [MarshalAs(UnmanagedType.BStr)] out string strHardWareFileName);
        
        [DispId(409)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMachineTrigStatue([MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(410)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ECModifyParam([In()] int nFlagType, [In()] [MarshalAs(UnmanagedType.Struct)] object varFlagValue, out int ReturnValue);
        
        /// <summary>
        /// The team-scoped queries in this region put an int teamID first. GetTeamHardTrigRAM also
        /// takes the float sampleFreq that GetHardTrigRAMEx takes.
        /// </summary>
        [DispId(411)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsTeamSupportPositive([In()] int teamID, out int bSupport);
        
        [DispId(412)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsTeamExistExtraTrig([In()] int teamID, out int bExistExtraTrig);
        
        [DispId(413)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamHardTrigRAM([In()] int teamID, [In()] float sampleFreq, out int nTrigRamSize);
        
        [DispId(414)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsTeamExistHardTrig([In()] int teamID, out int bExistHardTrig);
        
        [DispId(415)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsTeamSupportInstantSetPoint([In()] int teamID, out int bSupport);
        
        /// <summary>
        /// ChangeAllMacSerialNo reports into an out int named bChange rather than ReturnValue.
        /// </summary>
        [DispId(416)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAllMacSerialNo([MarshalAs(UnmanagedType.BStr)] out string xml);
        
        [DispId(417)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeAllMacSerialNo([In()] [MarshalAs(UnmanagedType.BStr)] string xml, out int bChange);
        
        [DispId(418)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamExtraTrigSupportType([In()] int teamID, [MarshalAs(UnmanagedType.BStr)] out string strXML);
        
        [DispId(419)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTeamAllowFreqModeValue([In()] int teamID, out int nAllowFreqMode);
        
        [DispId(420)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IsTeamExistInstantSampleMode([In()] int teamID, out int ReturnValue);
        
        [DispId(421)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ChangeKiolMulitInstrStatus([In()] int bKiloMultiInstr);
        
        /// <summary>
        /// GetExtendedParamValue matches GetParamValue's layout. SetExtendedParamValue matches
        /// ModifyNotAssicateChnParam's, with the same address, ShowParamID, value string and out
        /// int Result.
        /// </summary>
        [DispId(422)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetExtendedParamValue([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ShowParamID, [MarshalAs(UnmanagedType.BStr)] out string strParamValue);
        
        [DispId(423)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetExtendedParamValue([In()] int ChannelGroupID, [In()] [MarshalAs(UnmanagedType.BStr)] string strMachineIP, [In()] int ChannelStyle, [In()] int ChannelID, [In()] int CellID, [In()] int ShowParamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strParamValue, out int Result);
        
        /// <summary>
        /// A setter with no result, paired with GetIsUseWithOtherMachine, which reports through
        /// ReturnValue.
        /// </summary>
        [DispId(424)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetIsUseWithOtherMachine([In()] int bIsUseWithOtherMachine);
        
        [DispId(425)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetIsUseWithOtherMachine(out int ReturnValue);
        
        [DispId(426)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAlarmLight([In()] int bIsAlarm, out int ReturnValue);
        
        /// <summary>
        /// The file path goes in. Group XML, SampleTime, dataFileOffset and an int come out, in
        /// that order.
        /// </summary>
        [DispId(427)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLinuxProjectInfo([In()] [MarshalAs(UnmanagedType.BStr)] string strDapFilePath, [MarshalAs(UnmanagedType.BStr)] out string strXMLGroupInfo, out int SampleTime, out int dataFileOffset, out int ReturnValue);
        
        /// <summary>
        /// The last declaration, with DispId 428 in vtable slot 434; members appended after it
        /// leave every existing slot in place. Its result is a BSTR named assicatechn, and it has
        /// no int output.
        /// </summary>
        [DispId(428)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ModifyChannelsParam([In()] [MarshalAs(UnmanagedType.BStr)] string strXML, [In()] int ShowParamID, [In()] [MarshalAs(UnmanagedType.BStr)] string strParamValue, [MarshalAs(UnmanagedType.BStr)] out string assicatechn);
    }
}
