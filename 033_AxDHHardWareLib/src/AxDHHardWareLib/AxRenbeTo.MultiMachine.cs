/*
 * Wraps a batch of the hosted ActiveX control's methods as virtual methods of the AxHost wrapper.
 * Every method reads the shared ocx field first. If ocx is null, it throws
 * AxHost.InvalidActiveXStateException tagged with its own name and MethodInvoke. Otherwise it
 * passes its arguments and out parameters straight to the control method of the same name. Two
 * setters route through the InvokeChangeKiolMulitInstrStatus and InvokeSetIsUseWithOtherMachine
 * helpers instead of calling ocx directly, and ECModifyParam zeroes its result before forwarding.
 * No method here keeps state of its own, and the wrapper imposes no call order beyond requiring
 * the control to be present.
 */
namespace AxDHHardWareLib
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;

    public partial class AxRenbeTo : AxHost
    {

        /// <summary>
        /// Forwards to the control and hands back its status text unchanged. The NoInlining
        /// attribute, repeated on every wrapper here, keeps the JIT from inlining the method, so
        /// each wrapper stays a separate frame in stack traces.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetGPSClockStatus(out string strXML)
        {
            // The guard runs before anything else, so a wrapper called while ocx is null throws
            // without touching the control and leaves none of its out values assigned.
            if (this.ocx == null)
            {
                // The exception carries this method's name and the MethodInvoke kind, so the
                // message identifies which wrapper was called too early; every guard in this file
                // follows the same pattern.
                throw new AxHost.InvalidActiveXStateException("GetGPSClockStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGPSClockStatus(out strXML);
        }

        /// <summary>
        /// Passes a buffer size and position to the control and receives five out values: a data
        /// position, a receive count, a channel count, a time string and a result code.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetAllChnData_BelveTix(int nBufferSize, int bufferPoint, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out string strGPSTime, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetAllChnData_BelveTix", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both input ints go through unchanged; the wrapper checks only the ocx reference, so
            // any range rule on the size or position is up to the control.
            this.ocx.GetAllChnData_BelveTix(nBufferSize, bufferPoint, out nTotalDataPos, out nReceiveCount, out nChnCount, out strGPSTime, out returnValue);
        }

        /// <summary>
        /// Unlike GetAllChnData_BelveTix, this variant takes no buffer arguments and returns the
        /// channel data itself as an object in varChnData.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetAllChnDataEx_BelveTix(out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out string strGPSTime, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetAllChnDataEx_BelveTix", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // varChnData comes back as whatever object the interop layer produced from the
            // control's result, so callers must cast it to the type the control actually returns
            // before reading it.
            this.ocx.GetAllChnDataEx_BelveTix(out varChnData, out nTotalDataPos, out nReceiveCount, out nChnCount, out strGPSTime, out returnValue);
        }

        /// <summary>
        /// Reads a single int status from the control; the wrapper does not interpret or map the
        /// number.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetGPSSynchStatus_BelveTix(out int nSynchStatus)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetGPSSynchStatus_BelveTix", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGPSSynchStatus_BelveTix(out nSynchStatus);
        }

        /// <summary>
        /// Takes an instrument type and interface type pair, the same pair used by the Ex methods
        /// further down, and receives two file name strings.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetLayoutFileNameBaseInstrumentType(int nInstrumentType, int nInterfaceType, out string strFileName, out string strHardWareFileName)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetLayoutFileNameBaseInstrumentType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetLayoutFileNameBaseInstrumentType(nInstrumentType, nInterfaceType, out strFileName, out strHardWareFileName);
        }

        /// <summary>
        /// Returns the control's status as a string without parsing it; any XML handling is the
        /// caller's job.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetMachineTrigStatue(out string strXML)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetMachineTrigStatue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMachineTrigStatue(out strXML);
        }

        /// <summary>
        /// Sends a flag id together with an arbitrary object value; because the value is passed
        /// through as object, which types it may hold depends on the control.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ECModifyParam(int nFlagType, object varFlagValue, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ECModifyParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // returnValue is given 0 here, before the forwarded call assigns it again through its
            // own out argument; this is the one wrapper in the file that sets an out value itself.
            returnValue = 0;
            this.ocx.ECModifyParam(nFlagType, varFlagValue, out returnValue);
        }

        /// <summary>
        /// Queries a per-team capability; the answer arrives as an int in bSupport rather than a
        /// bool, and the wrapper performs no conversion.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsTeamSupportPositive(int teamID, out int bSupport)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTeamSupportPositive", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsTeamSupportPositive(teamID, out bSupport);
        }

        /// <summary>
        /// Like the other team queries in this file, this one takes only a team id and returns one
        /// int; the wrapper does not validate that the id exists.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsTeamExistExtraTrig(int teamID, out int bExistExtraTrig)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTeamExistExtraTrig", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsTeamExistExtraTrig(teamID, out bExistExtraTrig);
        }

        /// <summary>
        /// Combines a team id with a float sample frequency to obtain an int size; the frequency is
        /// forwarded as float without rounding or range checks.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetTeamHardTrigRAM(int teamID, float sampleFreq, out int nTrigRamSize)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTeamHardTrigRAM", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamHardTrigRAM(teamID, sampleFreq, out nTrigRamSize);
        }

        /// <summary>
        /// Same team-id query shape as above; callers compare the returned int themselves.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsTeamExistHardTrig(int teamID, out int bExistHardTrig)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTeamExistHardTrig", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsTeamExistHardTrig(teamID, out bExistHardTrig);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsTeamSupportInstantSetPoint(int teamID, out int bSupport)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTeamSupportInstantSetPoint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsTeamSupportInstantSetPoint(teamID, out bSupport);
        }

        /// <summary>
        /// Returns a string covering serial numbers for all machines; it pairs by name with
        /// ChangeAllMacSerialNo, which takes a string parameter of the same name and reports
        /// through bChange.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetAllMacSerialNo(out string xml)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetAllMacSerialNo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllMacSerialNo(out xml);
        }

        /// <summary>
        /// The string is handed over as given; the wrapper neither parses nor validates it, and
        /// bChange is an int, not a bool.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeAllMacSerialNo(string xml, out int bChange)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeAllMacSerialNo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeAllMacSerialNo(xml, out bChange);
        }

        /// <summary>
        /// Per-team query that returns a string rather than an int, so the caller must parse
        /// whatever format the control produces.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetTeamExtraTrigSupportType(int teamID, out string strXML)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTeamExtraTrigSupportType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamExtraTrigSupportType(teamID, out strXML);
        }

        /// <summary>
        /// Returns the allowed frequency mode for a team as a raw int, with no mapping to named
        /// values.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetTeamAllowFreqModeValue(int teamID, out int nAllowFreqMode)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTeamAllowFreqModeValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamAllowFreqModeValue(teamID, out nAllowFreqMode);
        }

        /// <summary>
        /// Same team-id shape as the other team queries, though here the int result is named
        /// returnValue.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsTeamExistInstantSampleMode(int teamID, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTeamExistInstantSampleMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsTeamExistInstantSampleMode(teamID, out returnValue);
        }

        /// <summary>
        /// Takes an int flag and returns nothing; unlike most wrappers here, it does not call ocx
        /// directly.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeKiolMulitInstrStatus(int bKiloMultiInstr)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeKiolMulitInstrStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The call goes through the InvokeChangeKiolMulitInstrStatus helper with the ocx
            // reference, after the null guard has already confirmed that reference is present.
            InvokeChangeKiolMulitInstrStatus(this.ocx, bKiloMultiInstr);
        }

        /// <summary>
        /// Reads one parameter value as a string, addressed by six arguments: group id, machine IP
        /// string, channel style, channel id, cell id and parameter id.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetExtendedParamValue(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, out string strParamValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetExtendedParamValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetExtendedParamValue(channelGroupID, strMachineIP, channelStyle, channelID, cellID, showParamID, out strParamValue);
        }

        /// <summary>
        /// Write counterpart of GetExtendedParamValue: it takes the same six addressing arguments
        /// in the same order plus the new value as a string, and reports an int result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetExtendedParamValue(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, string strParamValue, out int result)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetExtendedParamValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The value stays a string through this wrapper; any numeric conversion happens on the
            // control's side.
            this.ocx.SetExtendedParamValue(channelGroupID, strMachineIP, channelStyle, channelID, cellID, showParamID, strParamValue, out result);
        }

        /// <summary>
        /// Setter paired by name with GetIsUseWithOtherMachine below; the flag is an int, not a
        /// bool.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetIsUseWithOtherMachine(int bIsUseWithOtherMachine)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetIsUseWithOtherMachine", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Routed through the InvokeSetIsUseWithOtherMachine helper with ocx; this is the
            // second of the two wrappers here that do not invoke ocx directly.
            InvokeSetIsUseWithOtherMachine(this.ocx, bIsUseWithOtherMachine);
        }

        /// <summary>
        /// Getter paired by name with SetIsUseWithOtherMachine; it returns whatever int the control
        /// reports.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetIsUseWithOtherMachine(out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetIsUseWithOtherMachine", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetIsUseWithOtherMachine(out returnValue);
        }

        /// <summary>
        /// Addresses one channel by machine id, IP string, channel type and channel id, and passes
        /// a float phase with a reference channel id; the wrapper forwards all of them in this
        /// order.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeSignalSourcePhase(int nMachineID, string strMachineIP, int nChannelType, int nChannelID, float fltPhase, int refChnID, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeSignalSourcePhase", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeSignalSourcePhase(nMachineID, strMachineIP, nChannelType, nChannelID, fltPhase, refChnID, out returnValue);
        }

        /// <summary>
        /// Carries an int enable flag together with a settings string to the control in a single
        /// call, with one int result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetRebackFilterInfo(int bUseRebackFilter, string xml, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetRebackFilterInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetRebackFilterInfo(bUseRebackFilter, xml, out returnValue);
        }

        /// <summary>
        /// First of a group of Ex methods keyed by the instrument type and interface type pair.
        /// This method and GetExistLinkMacInfoEx both return a machine string, and
        /// ModifyLinkMacInfoEx sends one back.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetCanLinkMacInfoEx(int nInstrumentType, int nInterfaceType, out string strMacXML)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetCanLinkMacInfoEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCanLinkMacInfoEx(nInstrumentType, nInterfaceType, out strMacXML);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetExistLinkMacInfoEx(int nInstrumentType, int nInterfaceType, out string strMacXML)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetExistLinkMacInfoEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetExistLinkMacInfoEx(nInstrumentType, nInterfaceType, out strMacXML);
        }

        /// <summary>
        /// The string is forwarded verbatim; it has the same parameter name as the out value of the
        /// two Get methods above.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ModifyLinkMacInfoEx(int nInstrumentType, int nInterfaceType, string strMacXML, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ModifyLinkMacInfoEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyLinkMacInfoEx(nInstrumentType, nInterfaceType, strMacXML, out returnValue);
        }

        /// <summary>
        /// Takes only the type pair and reports an int result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ReConnectAllMacEx(int nInstrumentType, int nInterfaceType, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ReConnectAllMacEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ReConnectAllMacEx(nInstrumentType, nInterfaceType, out returnValue);
        }

        /// <summary>
        /// IsSupportSetupInterfaceEx returns an int, and ShowSupportSetupInterfaceEx takes the same
        /// pair.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsSupportSetupInterfaceEx(int nInstrumentType, int nInterfaceType, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsSupportSetupInterfaceEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportSetupInterfaceEx(nInstrumentType, nInterfaceType, out returnValue);
        }

        /// <summary>
        /// The only Ex method here with no out value, so a caller gets no result code back from
        /// this wrapper.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ShowSupportSetupInterfaceEx(int nInstrumentType, int nInterfaceType)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ShowSupportSetupInterfaceEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ShowSupportSetupInterfaceEx(nInstrumentType, nInterfaceType);
        }

        /// <summary>
        /// Sends one string and gets back an int result; the string is not inspected here.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeConvergentCoeff(string xml, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeConvergentCoeff", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeConvergentCoeff(xml, out returnValue);
        }

        /// <summary>
        /// Returns two values at once, a string and an int flag, both filled by the control.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsMultiHardWareManage(out string xml, out int bMultiHardWareManage)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsMultiHardWareManage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsMultiHardWareManage(out xml, out bMultiHardWareManage);
        }

        /// <summary>
        /// Getter paired by name with ChangeUseClockStatus, which sends an int flag and reports a
        /// result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsUseClock(out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsUseClock", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsUseClock(out returnValue);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeUseClockStatus(int bUseClock, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeUseClockStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeUseClockStatus(bUseClock, out returnValue);
        }

        /// <summary>
        /// Same type-pair shape as the link methods above, returning a machine string.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetHardWareManageLinkInfo(int nInstrumentType, int nInterfaceType, out string strMacXML)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetHardWareManageLinkInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetHardWareManageLinkInfo(nInstrumentType, nInterfaceType, out strMacXML);
        }

        /// <summary>
        /// The team's maximum continuous frequency is returned as a float, the same type as the
        /// sample frequencies passed elsewhere in this file.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetTeamMaxContinueSampleFreq(int nTeamID, out float fltMaxContinueFreq)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTeamMaxContinueSampleFreq", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamMaxContinueSampleFreq(nTeamID, out fltMaxContinueFreq);
        }

        /// <summary>
        /// Goes the other way from the type-pair methods: it takes a machine string and returns an
        /// instrument type and interface type, plus a result code.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetMacFromDefInstrumentType(string xmlMachine, out int nInstrumentType, out int nInterfaceType, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetMacFromDefInstrumentType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMacFromDefInstrumentType(xmlMachine, out nInstrumentType, out nInterfaceType, out returnValue);
        }

        /// <summary>
        /// IsSupportPowerOffEx and PowerOffEx take the same type pair and each reports one int; the
        /// wrapper does not make PowerOffEx depend on the check.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void IsSupportPowerOffEx(int nInstrumentType, int nInterfaceType, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsSupportPowerOffEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportPowerOffEx(nInstrumentType, nInterfaceType, out returnValue);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void PowerOffEx(int nInstrumentType, int nInterfaceType, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("PowerOffEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PowerOffEx(nInstrumentType, nInterfaceType, out returnValue);
        }

        /// <summary>
        /// Takes the type pair, a test name and a machine IP string, and returns a group info
        /// string, a sample time, a total data count and a result code.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetMultiMacCallbackTestInfo(int nInstrumentType, int nInterfaceType, string strTestName, string strMachineIPXML, out string strGroupInfoXML, out int nSampleTime, out int nTotalDataCount, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetMultiMacCallbackTestInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMultiMacCallbackTestInfo(nInstrumentType, nInterfaceType, strTestName, strMachineIPXML, out strGroupInfoXML, out nSampleTime, out nTotalDataCount, out returnValue);
        }

        /// <summary>
        /// Takes the same type pair and test name as GetMultiMacCallbackTestInfo, plus a group info
        /// string, the same kind of value that method returns in strGroupInfoXML.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void CallbackDataEx(int nInstrumentType, int nInterfaceType, string strTestName, string strGroupInfo, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallbackDataEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallbackDataEx(nInstrumentType, nInterfaceType, strTestName, strGroupInfo, out returnValue);
        }

        /// <summary>
        /// Names a project by string for the given type pair and reports an int result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void DeleteInstrumentPrjFileEx(int nInstrumentType, int nInterfaceType, string strPrjName, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeleteInstrumentPrjFileEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteInstrumentPrjFileEx(nInstrumentType, nInterfaceType, strPrjName, out returnValue);
        }

        /// <summary>
        /// Forwards an int store type; the wrapper does not restrict which numbers are sent.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetStoreType(int nStoreType, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetStoreType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetStoreType(nStoreType, out returnValue);
        }

        /// <summary>
        /// Get and set pair for a float sample frequency, each reporting an int result; the
        /// frequency is not range-checked here.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetValrolorSampleFreq(out float fltSampleFreq, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetValrolorSampleFreq", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetValrolorSampleFreq(out fltSampleFreq, out returnValue);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetValrolorSampleFreq(float fltSampleFreq, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetValrolorSampleFreq", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetValrolorSampleFreq(fltSampleFreq, out returnValue);
        }

        /// <summary>
        /// Returns sampling parameters for one channel group as a string, plus a result code.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetOutDataSampleParam(int nChannelGroupID, out string strSampleParam, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetOutDataSampleParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOutDataSampleParam(nChannelGroupID, out strSampleParam, out returnValue);
        }

        /// <summary>
        /// Sends a string and returns a result code; the string is not parsed here.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetHLHighSampleFilePath(string strXML, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetHLHighSampleFilePath", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetHLHighSampleFilePath(strXML, out returnValue);
        }

        /// <summary>
        /// Write and read pair addressed by channel group id and machine IP string; the serial
        /// number travels as a string in both directions.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void WriteHardWareSerialNumber(int channelGroupID, string strMachineIP, string strSerialNumber, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("WriteHardWareSerialNumber", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.WriteHardWareSerialNumber(channelGroupID, strMachineIP, strSerialNumber, out returnValue);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ReadHardWareSerialNumber(int channelGroupID, string strMachineIP, out string strSerialNumber, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ReadHardWareSerialNumber", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ReadHardWareSerialNumber(channelGroupID, strMachineIP, out strSerialNumber, out returnValue);
        }

        /// <summary>
        /// Takes no inputs at all and returns only a result code.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeSampleFreqAndChnSampleRate(out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeSampleFreqAndChnSampleRate", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeSampleFreqAndChnSampleRate(out returnValue);
        }

        /// <summary>
        /// Pairs by name with GetValrolorDataStatus below: both take an int type, and this method
        /// also sends an int status.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeValrolorStatus(int type, int nStatus, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeValrolorStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeValrolorStatus(type, nStatus, out returnValue);
        }

        /// <summary>
        /// Forwards a key string and a channel string, and returns an int result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetOutChannel(string strKey, string strXMLChannel, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetOutChannel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetOutChannel(strKey, strXMLChannel, out returnValue);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void GetValrolorDataStatus(int type, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetValrolorDataStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetValrolorDataStatus(type, out returnValue);
        }

        /// <summary>
        /// Takes no inputs; only a result code comes back.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChannelAdjustZero(out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChannelAdjustZero", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChannelAdjustZero(out returnValue);
        }

        /// <summary>
        /// Sends an int flag for the debug channel and reports an int result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void ChangeNTPDebugChn(int useDebugChn, out int returnValue)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeNTPDebugChn", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeNTPDebugChn(useDebugChn, out returnValue);
        }
    }
}
