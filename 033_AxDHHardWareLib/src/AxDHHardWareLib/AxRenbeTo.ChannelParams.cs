/*
 * Exposes the channel, sampling, signal-source, resistance-test, machine-link, project-file and
 * port members of the hosted ActiveX control as public virtual methods on the AxHost wrapper.
 * Every method has the same shape: it reads the shared ocx field, throws
 * InvalidActiveXStateException naming itself when that field is null, and otherwise forwards its
 * arguments unchanged, in the same order, to the same-named member on ocx. Out parameters are
 * filled directly by that forwarded call, so status integers, floats and XML strings reach the
 * caller exactly as the control produced them, with no checking or translation here. Since nothing
 * works while ocx is null, the wrapped control has to exist before any of these calls is made.
 */
using System.ComponentModel;
using System.Security.Permissions;
using ZaldeRia;
using _RenbeTo = ZaldeRia.IRenbeTo;
namespace AxDHHardWareLib
{
    public  partial class AxRenbeTo : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Passes strXMLClearZeroChn through untouched and returns the control's integer in
        /// returnValue. The wrapper neither parses the XML nor tests the string for null or
        /// emptiness, so such values reach the control as they are. NoInlining keeps this method
        /// its own call frame instead of letting the JIT fold it into callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChannelClearZero(string strXMLClearZeroChn, out int returnValue)
        {
            // The null test runs before anything else so that a missing control fails with an
            // exception naming this member as a method invocation, rather than with a
            // NullReferenceException from the forwarded call.
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChannelClearZero", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // returnValue is assigned only by this call. If the control throws, nothing here
            // catches it, so the exception propagates unchanged and the caller never sees an out
            // value.
            this.ocx.ChannelClearZero(strXMLClearZeroChn, out returnValue);
        }
        
        /// <summary>
        /// Same shape as ChannelClearZero, sending strXMLBalanceChn to the control's
        /// ChannelBalance. The integer in returnValue is not inspected, so a failure code from the
        /// control still returns normally and the caller must test it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChannelBalance(string strXMLBalanceChn, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChannelBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChannelBalance(strXMLBalanceChn, out returnValue);
        }
        
        /// <summary>
        /// Takes no channel argument, so which channels are covered is decided entirely by the
        /// control; the wrapper only relays its integer result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AllChannelClearZero(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AllChannelClearZero", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AllChannelClearZero(out returnValue);
        }
        
        /// <summary>
        /// Counterpart of AllChannelClearZero for balancing: no input, one integer out, and the
        /// same exception when ocx is null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AllChannelBalance(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AllChannelBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AllChannelBalance(out returnValue);
        }
        
        /// <summary>
        /// Despite the Is prefix, the answer arrives as an int in returnValue rather than a bool,
        /// so callers receive the raw integer the control reports and must apply their own test to
        /// it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSignalSourceHandle(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSignalSourceHandle", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSignalSourceHandle(out returnValue);
        }
        
        /// <summary>
        /// Like IsSignalSourceHandle, this returns an int, not a bool. The wrapper keeps no record
        /// of whether StartSignalSource was called, so this query is the only view of that state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSignalSourceStart(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSignalSourceStart", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSignalSourceStart(out returnValue);
        }
        
        /// <summary>
        /// bHandle is an int rather than a bool and is forwarded without a range check, so any
        /// value, including a negative one, reaches the control. No status comes back from this
        /// wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSignalSourceHandle(int bHandle)
        {
            if ((this.ocx == null))
            {
                // Members without an out value call through the _RenbeTo interface cast on
                // the next line. The cast only happens after the null check, so a missing control
                // never reaches the cast.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSignalSourceHandle", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSignalSourceHandle(bHandle);
        }
        
        /// <summary>
        /// A void call with no arguments. The only errors a caller can see are the
        /// InvalidActiveXStateException for a null ocx and any exception the control raises itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void StartSignalSource()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StartSignalSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.StartSignalSource();
        }
        
        /// <summary>
        /// The wrapper holds no started flag, so stopping without a prior start, or stopping twice,
        /// goes straight to the control, which alone decides how to handle it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void StopSignalSource()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StopSignalSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.StopSignalSource();
        }
        
        /// <summary>
        /// strXMLChn goes to the control's SendChannelParamCode, and the control's integer comes
        /// back in returnValue. No parsing or validation of the XML happens on this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendChannelParamCode(string strXMLChn, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendChannelParamCode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendChannelParamCode(strXMLChn, out returnValue);
        }
        
        /// <summary>
        /// The only output is strGroupChannelXML. There is no separate status integer, so the
        /// caller must judge the returned string itself, including when it is null or empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllGroupChannel(out string strGroupChannelXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllGroupChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllGroupChannel(out strGroupChannelXML);
        }
        
        /// <summary>
        /// Takes the whole-group XML in strChannelXML and reports through returnValue. Pairing it
        /// with GetAllGroupChannel is up to the caller; this method holds no copy of what was last
        /// read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetAllGroupChannel(string strChannelXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAllGroupChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAllGroupChannel(strChannelXML, out returnValue);
        }
        
        /// <summary>
        /// nGroupID and strMachineIP are forwarded together in that order. Neither the id nor the
        /// IP text is checked here, so a malformed address is passed to the control as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetGroupChannel(int nGroupID, string strMachineIP, out string strGroupChannelXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetGroupChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGroupChannel(nGroupID, strMachineIP, out strGroupChannelXML);
        }
        
        /// <summary>
        /// Uses the same group id and IP pair as GetGroupChannel, plus the XML to write.
        /// returnValue holds whatever integer the control reports.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetGroupChannel(int nGroupID, string strMachineIP, string strChannelXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetGroupChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetGroupChannel(nGroupID, strMachineIP, strChannelXML, out returnValue);
        }
        
        /// <summary>
        /// Five selector values (groupChannelID, strMachineIP, channelStyle, channelID, cellID) are
        /// passed by position. Because channelStyle, channelID and cellID are all int, swapping two
        /// of them at a call site still compiles and simply sends different values to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out string strXMLChannel, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // One forwarded call fills both out values, strXMLChannel and returnValue.
            this.ocx.GetChannel(groupChannelID, strMachineIP, channelStyle, channelID, cellID, out strXMLChannel, out returnValue);
        }
        
        /// <summary>
        /// Takes the same five selectors as GetChannel, in the same order, followed by
        /// strXMLChannel. Keeping that order identical between the two lets a caller read a
        /// channel, edit the XML and write it back with the same selector values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, string strXMLChannel, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetChannel(groupChannelID, strMachineIP, channelStyle, channelID, cellID, strXMLChannel, out returnValue);
        }
        
        /// <summary>
        /// Two outs are filled by one call: the parameter string in strSampleParam and a status in
        /// returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleParam(out string strSampleParam, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSampleParam(out strSampleParam, out returnValue);
        }
        
        /// <summary>
        /// Sends strSampleParam as given and returns the control's status. The wrapper holds no
        /// cached copy, so a later GetSampleParam reads from the control again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSampleParam(string strSampleParam, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSampleParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSampleParam(strSampleParam, out returnValue);
        }
        
        /// <summary>
        /// Uses GetChannel's selector list with showParamID added at the end. Unlike GetChannel, no
        /// status integer is returned, only strSelectValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetParamSelectValue(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, out string strSelectValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetParamSelectValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetParamSelectValue(groupChannelID, strMachineIP, channelStyle, channelID, cellID, showParamID, out strSelectValue);
        }
        
        /// <summary>
        /// The parameter names differ from GetParamSelectValue (channelGroupID, paramShowID), but
        /// they sit in the same positions and are forwarded the same way, so positional calls line
        /// up between the two.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetParamValue(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int paramShowID, out string strParamValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetParamValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetParamValue(channelGroupID, strMachineIP, channelStyle, channelID, cellID, paramShowID, out strParamValue);
        }
        
        /// <summary>
        /// Nine inputs, with the status returned in result rather than returnValue. strParamValue
        /// and nSelectIndex are both forwarded on every call; the wrapper does not choose between
        /// them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ModifyParam(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, string strParamValue, int nSelectIndex, out int result)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ModifyParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyParam(groupChannelID, strMachineIP, channelStyle, channelID, cellID, showParamID, strParamValue, nSelectIndex, out result);
        }
        
        /// <summary>
        /// nUsedFlag is an int passed without any mapping, and the method returns nothing, so the
        /// caller gets no confirmation that the change was accepted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeChannelUsedStatus(string strXMLChn, int nUsedFlag)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeChannelUsedStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeChannelUsedStatus(strXMLChn, nUsedFlag);
        }
        
        /// <summary>
        /// fltSampleFreq is a float, so a caller holding a double must narrow it before calling.
        /// The control's answer comes back as an int in returnValue, not a bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsAllowContinueSample(int groupChannelID, string strMachineIP, float fltSampleFreq, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsAllowContinueSample", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsAllowContinueSample(groupChannelID, strMachineIP, fltSampleFreq, out returnValue);
        }
        
        /// <summary>
        /// All path work is done by the control. Nothing here calls into System.IO, so the result
        /// in strPath follows the control's rules for joining strParent and strChild.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MakeAbsolutePath(string strParent, string strChild, out string strPath)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MakeAbsolutePath", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MakeAbsolutePath(strParent, strChild, out strPath);
        }
        
        /// <summary>
        /// Mirror of MakeAbsolutePath, forwarding the same two inputs to the control's
        /// MakeRelativePath and returning its strPath unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MakeRelativePath(string strParent, string strChild, out string strPath)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MakeRelativePath", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MakeRelativePath(strParent, strChild, out strPath);
        }
        
        /// <summary>
        /// Both the current id and nNewChannelGroupID are ints passed in that order after
        /// strMachineIP. Reversing them compiles, since the types match, but sends the opposite
        /// values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeChannelGroupID(int channelGroupID, string strMachineIP, int nNewChannelGroupID, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeChannelGroupID", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeChannelGroupID(channelGroupID, strMachineIP, nNewChannelGroupID, out returnValue);
        }
        
        /// <summary>
        /// Three outs from one call: nStatus, the float fltValue and returnValue. All are assigned
        /// only if the control returns normally.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SingleResistanceTest(string strXMLChn, out int nStatus, out float fltValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SingleResistanceTest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SingleResistanceTest(strXMLChn, out nStatus, out fltValue, out returnValue);
        }
        
        /// <summary>
        /// Returns the results for all channels as a single string in strResistanceValue, plus a
        /// status. Any splitting of that string is left to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AllChannelResistanceTest(out string strResistanceValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AllChannelResistanceTest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AllChannelResistanceTest(out strResistanceValue, out returnValue);
        }
        
        /// <summary>
        /// Takes no input and returns the control's check text in strCheckValue together with a
        /// status in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MacAutoCheck(out string strCheckValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MacAutoCheck", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MacAutoCheck(out strCheckValue, out returnValue);
        }
        
        /// <summary>
        /// nSampleMode and fltSampleFreq go in, and the answer comes back as an int named
        /// bOnlineRebackData, not as a bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsOnLineRebackData(int nSampleMode, float fltSampleFreq, out int bOnlineRebackData)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsOnLineRebackData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsOnLineRebackData(nSampleMode, fltSampleFreq, out bOnlineRebackData);
        }
        
        /// <summary>
        /// The float in fltMaxContinueFreq is returned as reported, with no status integer, so
        /// there is nothing to signal failure apart from an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetMaxContinueSampleFeq(out float fltMaxContinueFreq)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetMaxContinueSampleFeq", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMaxContinueSampleFeq(out fltMaxContinueFreq);
        }
        
        /// <summary>
        /// The out parameter shares its name with the one in GetMaxContinueSampleFeq, but here it
        /// is filled by the control's GetMaxRebackDataSampleFeq.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetMaxRebackDataSampleFeq(out float fltMaxContinueFreq)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetMaxRebackDataSampleFeq", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMaxRebackDataSampleFeq(out fltMaxContinueFreq);
        }
        
        /// <summary>
        /// strTestName and strMachineIPXML go in; one call fills three outs: the group XML,
        /// nTotalDataCount and returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCallbackTestInfo(string strTestName, string strMachineIPXML, out string strGroupInfoXML, out int nTotalDataCount, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCallbackTestInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCallbackTestInfo(strTestName, strMachineIPXML, out strGroupInfoXML, out nTotalDataCount, out returnValue);
        }
        
        /// <summary>
        /// strGroupInfo is forwarded as text, so any value produced by GetCallbackTestInfo can be
        /// passed back in unchanged, and only a status integer returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CallbackData(string strTestName, string strGroupInfo, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CallbackData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallbackData(strTestName, strGroupInfo, out returnValue);
        }
        
        /// <summary>
        /// Returns one XML string in strMacXML with no status integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCanLinkMacInfo(out string strMacXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCanLinkMacInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCanLinkMacInfo(out strMacXML);
        }
        
        /// <summary>
        /// Same signature as GetCanLinkMacInfo but forwards to the control's GetExistLinkMacInfo;
        /// the two share nothing on this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetExistLinkMacInfo(out string strMacXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetExistLinkMacInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetExistLinkMacInfo(out strMacXML);
        }
        
        /// <summary>
        /// Writes strMacXML through the control and reports its integer status, which is not
        /// checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ModifyLinkMacInfo(string strMacXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ModifyLinkMacInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyLinkMacInfo(strMacXML, out returnValue);
        }
        
        /// <summary>
        /// Three int selectors are forwarded in order, and the result returns as XML in
        /// strXMLShowParamInfo, with no status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetShowParamInfo(int nInstrumentType, int nInterfaceType, int nMeasureType, out string strXMLShowParamInfo)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetShowParamInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetShowParamInfo(nInstrumentType, nInterfaceType, nMeasureType, out strXMLShowParamInfo);
        }
        
        /// <summary>
        /// The machine is identified by both strMachineIP and nMachineID; both are forwarded, and
        /// the wrapper does not check that they agree.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetInstrumentPrjInfo(string strMachineIP, int nMachineID, out string strXMLPrjInfo)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetInstrumentPrjInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetInstrumentPrjInfo(strMachineIP, nMachineID, out strXMLPrjInfo);
        }
        
        /// <summary>
        /// Adds strPrjName to the same IP and id pair as GetInstrumentPrjInfo. An empty or null
        /// name is forwarded as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DeleteInstrumentPrj(string strMachineIP, int nMachineID, string strPrjName, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DeleteInstrumentPrj", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteInstrumentPrj(strMachineIP, nMachineID, strPrjName, out returnValue);
        }
        
        /// <summary>
        /// Two int outs, nFreeSpace and nTotalSpace, come back exactly as the control reports them,
        /// with no unit conversion and no status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetInstrumentFreeSpace(string strMachineIP, int nMachineID, out int nFreeSpace, out int nTotalSpace)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetInstrumentFreeSpace", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetInstrumentFreeSpace(strMachineIP, nMachineID, out nFreeSpace, out nTotalSpace);
        }
        
        /// <summary>
        /// An integer answer in returnValue, like the other Is members here; any non-boolean value
        /// the control returns passes through.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistInstantSampleMode(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistInstantSampleMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistInstantSampleMode(out returnValue);
        }
        
        /// <summary>
        /// Same form as IsExistInstantSampleMode, forwarding to the control's continue-mode query.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistContinueSampleMode(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistContinueSampleMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistContinueSampleMode(out returnValue);
        }
        
        /// <summary>
        /// Forwards the IP and id pair and returns a status. The wrapper holds no connection state
        /// of its own, so repeated calls each reach the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReconnectMac(string strMachineIP, int nMachineID, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReconnectMac", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ReconnectMac(strMachineIP, nMachineID, out returnValue);
        }
        
        /// <summary>
        /// One call fills both nPort and nBoundRate as ints, with no status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPortAndBoundRate(out int nPort, out int nBoundRate)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPortAndBoundRate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPortAndBoundRate(out nPort, out nBoundRate);
        }
        
        /// <summary>
        /// Takes the same two ints that GetPortAndBoundRate returns, in the same order, and reports
        /// a status in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetPortAndBoundRate(int nPort, int nBoundRate, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetPortAndBoundRate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetPortAndBoundRate(nPort, nBoundRate, out returnValue);
        }
        
        /// <summary>
        /// Unlike GetPortAndBoundRate, this one returns the port as a string in strPort, so the two
        /// results are not directly interchangeable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSelectPort(out string strPort)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSelectPort", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSelectPort(out strPort);
        }
        
        /// <summary>
        /// strDapFilePath is forwarded without any file-existence check on this side; the outs are
        /// the group XML, sampleTime and a status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOldProjectInfo(string strDapFilePath, out string strXMLGroupInfo, out int sampleTime, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOldProjectInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOldProjectInfo(strDapFilePath, out strXMLGroupInfo, out sampleTime, out returnValue);
        }
        
        /// <summary>
        /// strKeyInfo is passed as given and only a status returns; any file output happens inside
        /// the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ConvertOldProjectDataToFile(string strKeyInfo, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ConvertOldProjectDataToFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ConvertOldProjectDataToFile(strKeyInfo, out returnValue);
        }
        
        /// <summary>
        /// A void call taking nInstrumentMinorType. No result comes back, so a caller cannot tell
        /// from this wrapper whether initialization succeeded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PrepareInit(int nInstrumentMinorType)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PrepareInit", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PrepareInit(nInstrumentMinorType);
        }
        
        /// <summary>
        /// Reads the rate as a float with no status value. There is no local cache, so each call
        /// asks the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleFreq(out float fltSampleFreq)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleFreq", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSampleFreq(out fltSampleFreq);
        }
        
        /// <summary>
        /// fltSampleFreq is forwarded as a float without range checks, and the control's status
        /// comes back in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSampleFreq(float fltSampleFreq, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSampleFreq", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSampleFreq(fltSampleFreq, out returnValue);
        }
        
        /// <summary>
        /// The mode comes back as a raw int; this wrapper defines no mapping from numbers to modes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleMode(out int nSampleMode)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSampleMode(out nSampleMode);
        }
        
        /// <summary>
        /// Takes the same int form GetSampleMode returns, so a value read there can be written back
        /// unchanged; returnValue carries the control's status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSampleMode(int nSampleMode, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSampleMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSampleMode(nSampleMode, out returnValue);
        }
        
        /// <summary>
        /// The trigger mode is returned as a raw int, with no status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleTrigMode(out int nTrigMode)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleTrigMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSampleTrigMode(out nTrigMode);
        }
        
        /// <summary>
        /// Forwards nTrigMode as is and relays the control's integer status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSampleTrigMode(int nTrigMode, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSampleTrigMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSampleTrigMode(nTrigMode, out returnValue);
        }
        
        /// <summary>
        /// The method name says Count while the out parameter is named nBlockSize; both names stand
        /// as written, and the int is whatever the control's GetTrigBlockCount fills in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetTrigBlockCount(out int nBlockSize)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetTrigBlockCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTrigBlockCount(out nBlockSize);
        }
        
        /// <summary>
        /// Takes nBlockSize as an int, forwarded without bounds checks, so zero or negative values
        /// reach the control, and its status comes back in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetTrigBlockCount(int nBlockSize, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetTrigBlockCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetTrigBlockCount(nBlockSize, out returnValue);
        }
    }
}
