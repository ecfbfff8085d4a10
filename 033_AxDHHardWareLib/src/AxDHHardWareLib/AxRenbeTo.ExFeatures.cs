/*
 * Exposes operations of the hosted ActiveX control through public virtual methods on the AxRenbeTo
 * host. Each method first checks that the ocx reference is non-null and throws
 * InvalidActiveXStateException naming itself if it is. Otherwise it forwards its arguments to the
 * ocx call of the same name, and out values flow back to the caller unchanged. Four setters pass
 * ocx and their value to separate Invoke helpers instead of calling ocx directly. Apart from ocx,
 * the methods share no state and impose no call order beyond needing the control to be available.
 */
namespace AxDHHardWareLib
{
    public partial class AxRenbeTo : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it stays a separate stack frame.
        /// Both the status string and the integer result are filled in by the control; this method
        /// reads neither.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleStatusIndex(out string strSampleStatus, out int returnValue)
        {
            // Guard used by all methods here. Without it, a call made while ocx is null would fail
            // with a NullReferenceException instead of an AxHost error that names the member.
            if ((this.ocx == null))
            {
                // The exception carries the method name and the MethodInvoke kind, so the failure
                // identifies which control call was attempted. No out parameter is assigned on
                // this path because the method exits by throwing.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleStatusIndex", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Passes the caller's out variables straight through, so the values come from the
            // control as-is. An empty or failing result shows up only in returnValue, which
            // callers must inspect themselves.
            this.ocx.GetSampleStatusIndex(out strSampleStatus, out returnValue);
        }

        /// <summary>
        /// Sends the status string to the control unchanged, with no null or format check here. The
        /// control's integer result is returned raw through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeSampleStatus(string strSampleStatus, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeSampleStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Whatever the control puts in returnValue reaches the caller unmodified; a nonzero or
            // error code is not turned into an exception.
            this.ocx.ChangeSampleStatus(strSampleStatus, out returnValue);
        }

        /// <summary>
        /// Takes no input. It asks the control to act and returns only its integer result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void HandleTrig(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("HandleTrig", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.HandleTrig(out returnValue);
        }

        /// <summary>
        /// Forwards an XML string to the control without parsing or validating it here. Malformed
        /// or empty XML is left for the control to report through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownLoadMTSParam(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownLoadMTSParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownLoadMTSParam(strXML, out returnValue);
        }

        /// <summary>
        /// Passes the list string through unchanged. Any splitting or validation of its contents is
        /// left to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ModifySampleStatusList(string strSampleStatusList, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ModifySampleStatusList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifySampleStatusList(strSampleStatusList, out returnValue);
        }

        /// <summary>
        /// Unlike most methods here, the only output is nBinarySize, and no separate status value
        /// comes back. The point argument is passed by value as an int and goes to the control
        /// untouched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllChannelZeroValueEx(int point, out int nBinarySize)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllChannelZeroValueEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChannelZeroValueEx(point, out nBinarySize);
        }

        /// <summary>
        /// Both integers go to the control in the order given, trigger channel first and then mode.
        /// Swapping them would still compile, so callers must keep the order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetExternalTrigModeChn(int outTrigChn, int externalTrigMode, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetExternalTrigModeChn", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetExternalTrigModeChn(outTrigChn, externalTrigMode, out returnValue);
        }

        /// <summary>
        /// The parameter string is handed over as a single opaque value; this method builds nothing
        /// from it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ComAutoControllInstrument(string strParam, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ComAutoControllInstrument", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ComAutoControllInstrument(strParam, out returnValue);
        }

        /// <summary>
        /// Both outputs, an XML string and an integer result, come from one control call. The XML
        /// is returned without parsing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ECSolutionResistanceTest(out string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ECSolutionResistanceTest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ECSolutionResistanceTest(out strXML, out returnValue);
        }

        /// <summary>
        /// The resistance value is passed as a string, not a number, so any numeric conversion
        /// happens before this call or inside the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownECSolutionResistance(string strResistanceValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownECSolutionResistance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownECSolutionResistance(strResistanceValue, out returnValue);
        }

        /// <summary>
        /// Another XML-in, status-out pass-through. The string content is not examined here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownSelectChnID(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownSelectChnID", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownSelectChnID(strXML, out returnValue);
        }

        /// <summary>
        /// Takes no arguments. The result code is the only feedback the caller gets.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ECSendTrigSampleFlag(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ECSendTrigSampleFlag", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ECSendTrigSampleFlag(out returnValue);
        }

        /// <summary>
        /// nPort is declared as a string despite its prefix, while nBoundRate is an int. Both are
        /// filled from the control for the given nType.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalPortAndBoundRateEx(int nType, out string nPort, out int nBoundRate)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSignalPortAndBoundRateEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalPortAndBoundRateEx(nType, out nPort, out nBoundRate);
        }

        /// <summary>
        /// Mirror of the getter above. It takes the same nType, a string port and an int rate, plus
        /// a status output.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSignalPortAndBoundRateEx(int nType, string nPort, int nBoundRate, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSignalPortAndBoundRateEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSignalPortAndBoundRateEx(nType, nPort, nBoundRate, out returnValue);
        }

        /// <summary>
        /// The channel count comes back directly through nChannelCount for the given port ID, and
        /// no status code is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalSourceChannelNumbersEx(int nPortID, out int nChannelCount)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSignalSourceChannelNumbersEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalSourceChannelNumbersEx(nPortID, out nChannelCount);
        }

        /// <summary>
        /// Returns two integers from the control for the given port: nBattery and a status in
        /// returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCalibrateBatteryEx(int nPortID, out int nBattery, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCalibrateBatteryEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCalibrateBatteryEx(nPortID, out nBattery, out returnValue);
        }

        /// <summary>
        /// Only nBinarySize is returned for the port ID, with no status code, just as in
        /// GetAllChannelZeroValueEx.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalSourceVersionEx(int nPortID, out int nBinarySize)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSignalSourceVersionEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalSourceVersionEx(nPortID, out nBinarySize);
        }

        /// <summary>
        /// The first four parameters (group, machine IP string, channel, cell) address a channel,
        /// and the same leading sequence appears in several methods below. The float value is
        /// passed unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void WritePWMChnDutyValue(int groupChannelID, string strMachineIP, int channelID, int cellID, float fltValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WritePWMChnDutyValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Argument order must match the control's signature exactly, because ints and a string
            // are passed positionally and a swapped int would not be caught at compile time.
            this.ocx.WritePWMChnDutyValue(groupChannelID, strMachineIP, channelID, cellID, fltValue, out returnValue);
        }

        /// <summary>
        /// Uses the same channel addressing as WritePWMChnDutyValue and returns the status in
        /// nStatus, separately from the call's returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetDIOCurrentStatus(int groupChannelID, string strMachineIP, int channelID, int cellID, out int nStatus, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetDIOCurrentStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetDIOCurrentStatus(groupChannelID, strMachineIP, channelID, cellID, out nStatus, out returnValue);
        }

        /// <summary>
        /// Adds count and point to the channel addressing. Both are plain ints forwarded unchanged
        /// to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendCANDataEx(int groupChannelID, string strMachineIP, int channelID, int cellID, int count, int point, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendCANDataEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendCANDataEx(groupChannelID, strMachineIP, channelID, cellID, count, point, out returnValue);
        }

        /// <summary>
        /// Takes no input and returns one integer from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Get5916SyncClockLinkStatus(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Get5916SyncClockLinkStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Get5916SyncClockLinkStatus(out returnValue);
        }

        /// <summary>
        /// Read counterpart of WritePWMChnDutyValue. It returns the duty as a float through fltDuty
        /// and the status separately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPWMCurrentDuty(int groupChannelID, string strMachineIP, int channelID, int cellID, out float fltDuty, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPWMCurrentDuty", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPWMCurrentDuty(groupChannelID, strMachineIP, channelID, cellID, out fltDuty, out returnValue);
        }

        /// <summary>
        /// The command ID, two strings and an int point go to the control in this order. No check
        /// is made that cmdId is meaningful.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RS485AutoControl(int cmdId, string strMachineInfo, string strValue, int point, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS485AutoControl", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.RS485AutoControl(cmdId, strMachineInfo, strValue, point, out returnValue);
        }

        /// <summary>
        /// The output selector is an int sent as-is; no range is enforced on nOutput here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetCtrlCard24VOutput(int nOutput, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetCtrlCard24VOutput", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetCtrlCard24VOutput(nOutput, out returnValue);
        }

        /// <summary>
        /// The support flag arrives as an int, not a bool, so callers compare it numerically. No
        /// separate status code is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportInstantSetPoint(out int bSupport)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportInstantSetPoint", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportInstantSetPoint(out bSupport);
        }

        /// <summary>
        /// The keep time is forwarded as an int without any range or unit conversion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeExtTrigKeepTime(int nKeepTime, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeExtTrigKeepTime", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeExtTrigKeepTime(nKeepTime, out returnValue);
        }

        /// <summary>
        /// Returns the machine ID and a status, both for the given port ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCalibrateMachineId(int nPortID, out int nMachineID, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCalibrateMachineId", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCalibrateMachineId(nPortID, out nMachineID, out returnValue);
        }

        /// <summary>
        /// Requests data for a channel with a caller-stated buffer size. The data comes back typed
        /// as object, so the caller must cast or inspect it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChnPluseData(int nChnID, int nNeedBufferSize, out object varChnPluserData, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChnPluseData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Because varChnPluserData is object, the element type and length depend on what the
            // control returns; nothing here checks them against nNeedBufferSize.
            this.ocx.GetChnPluseData(nChnID, nNeedBufferSize, out varChnPluserData, out returnValue);
        }

        /// <summary>
        /// Forwards the reset flag and returns the control's status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ECSetSampleStopResetFlag(int nReset, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ECSetSampleStopResetFlag", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Gives returnValue a defined value before the call; the control call then writes it
            // again as an out argument.
            returnValue = 0;
            this.ocx.ECSetSampleStopResetFlag(nReset, out returnValue);
        }

        /// <summary>
        /// XML in, status out. The string is not parsed here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ECSendChnAutoGainFlag(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ECSendChnAutoGainFlag", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ECSendChnAutoGainFlag(strXML, out returnValue);
        }

        /// <summary>
        /// Same shape as ECSetSampleStopResetFlag: returnValue is preset to 0 and then set by the
        /// control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ECSetMultiSampleFlag(int nFlag, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ECSetMultiSampleFlag", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            returnValue = 0;
            // The control's out argument replaces the 0 written just above.
            this.ocx.ECSetMultiSampleFlag(nFlag, out returnValue);
        }

        /// <summary>
        /// Adds channelStyle between the machine IP and channelID, unlike the four-part addressing
        /// used elsewhere, so argument positions differ from the PWM and DIO methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportCustomA(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportCustomA", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportCustomA(groupChannelID, strMachineIP, channelStyle, channelID, cellID, out returnValue);
        }

        /// <summary>
        /// Takes no input. The integer result indicates support, and callers need to interpret its
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportMultiRebackData(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportMultiRebackData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportMultiRebackData(out returnValue);
        }

        /// <summary>
        /// Has no out value, so the caller gets no status back. The value reaches the control
        /// through the Invoke helper rather than a direct ocx call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetMultiRebackDataStatus(int rebackStatus)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetMultiRebackDataStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Passes the live ocx reference and the status to the helper; the null check above
            // ensures the helper never receives a null ocx.
            InvokeSetMultiRebackDataStatus(this.ocx, rebackStatus);
        }

        /// <summary>
        /// Addresses only a group and machine IP, with no channel or cell, and returns an integer
        /// result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportCANSendData(int groupChannelID, string strMachineIP, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportCANSendData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportCANSendData(groupChannelID, strMachineIP, out returnValue);
        }

        /// <summary>
        /// Takes a buffer size and a buffer point and returns two counts and a status from one
        /// control call. The buffer arguments are not checked against each other here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetRS485ChnData(int nMachineID, int nChannelID, int nBufferSize, int bufferPoint, out int nReceiveCount, out int nSignalCount, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetRS485ChnData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetRS485ChnData(nMachineID, nChannelID, nBufferSize, bufferPoint, out nReceiveCount, out nSignalCount, out returnValue);
        }

        /// <summary>
        /// Sets the machine ID for a port and returns a status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetMachineIDEx(int nPortID, int nMachineID, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetMachineIDEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetMachineIDEx(nPortID, nMachineID, out returnValue);
        }

        /// <summary>
        /// Returns one integer from the control with no input.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsHighStoreExcuteRule(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsHighStoreExcuteRule", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsHighStoreExcuteRule(out returnValue);
        }

        /// <summary>
        /// Like SetMultiRebackDataStatus, this returns nothing to the caller and goes through an
        /// Invoke helper with ocx.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeHighStoreRuleStatus(int userStopRule)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeHighStoreRuleStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeChangeHighStoreRuleStatus(this.ocx, userStopRule);
        }

        /// <summary>
        /// Extends SendCANDataEx with an extra int flag placed before count and point. Callers
        /// switching between the two must shift their arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendCANDataContainOut(int groupChannelID, string strMachineIP, int channelID, int cellID, int bAssicate, int count, int point, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendCANDataContainOut", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendCANDataContainOut(groupChannelID, strMachineIP, channelID, cellID, bAssicate, count, point, out returnValue);
        }

        /// <summary>
        /// Forwards the path string through an Invoke helper. The path is not checked for null,
        /// existence or format here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetLibraryPath(string path)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetLibraryPath", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetLibraryPath(this.ocx, path);
        }

        /// <summary>
        /// Uses the five-part addressing with channelStyle, like IsSupportCustomA, and returns the
        /// channel description as an XML string plus a status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOutDataChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out string strXMLChannel, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOutDataChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOutDataChannel(groupChannelID, strMachineIP, channelStyle, channelID, cellID, out strXMLChannel, out returnValue);
        }

        /// <summary>
        /// Queries by instrument type and returns the integer answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportBalanceResultDisplay(int nInstrumentType, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportBalanceResultDisplay", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportBalanceResultDisplay(nInstrumentType, out returnValue);
        }

        /// <summary>
        /// Takes the same single instrument type as its neighbours. Here returnValue carries a
        /// count, not a status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetMacCardChnCount(int nInstrumentType, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetMacCardChnCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMacCardChnCount(nInstrumentType, out returnValue);
        }

        /// <summary>
        /// Another per-instrument-type query returning an integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportEditSensorCoief(int nInstrumentType, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportEditSensorCoief", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportEditSensorCoief(nInstrumentType, out returnValue);
        }

        /// <summary>
        /// The use flag is an int, not a bool. The server IP string and port are sent together with
        /// it, so they are forwarded even when the flag disables the source.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetPFIOutDataSourceStatus(int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetPFIOutDataSourceStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetPFIOutDataSourceStatus(bUseOutDataSource, strServerIP, serverPort, out returnValue);
        }

        /// <summary>
        /// Getter counterpart of SetPFIOutDataSourceStatus. It returns all three values with no
        /// separate status code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPFIOutDataSourceStatus(out int bUseOutDataSource, out string strServerIP, out int serverPort)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPFIOutDataSourceStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPFIOutDataSourceStatus(out bUseOutDataSource, out strServerIP, out serverPort);
        }

        /// <summary>
        /// Returns channel information as an XML string only, with no status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPFIOutDataChannelsInfo(out string strChannelInfoXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPFIOutDataChannelsInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPFIOutDataChannelsInfo(out strChannelInfoXML);
        }

        /// <summary>
        /// Returns the selected list as an XML string only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPFIOutDataSelectedList(out string strSelectedListXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPFIOutDataSelectedList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPFIOutDataSelectedList(out strSelectedListXML);
        }

        /// <summary>
        /// Here the status output, named result, comes before the XML output, reversing the order
        /// used by the other methods. Callers must match this order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strChannelInfoXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetPFIOutDataChannelParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The updated channel XML is returned from the same call, so callers get the new state
            // without a separate GetPFIOutDataChannelsInfo call.
            this.ocx.SetPFIOutDataChannelParam(showParamID, strParamValue, nChnCount, strChnIDList, out result, out strChannelInfoXML);
        }

        /// <summary>
        /// No input; returns one integer result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CheckNIBindPFIIsCorrect(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CheckNIBindPFIIsCorrect", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CheckNIBindPFIIsCorrect(out returnValue);
        }

        /// <summary>
        /// Returns a single XML string with no status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetInitialVolAndRes(out string strXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetInitialVolAndRes", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetInitialVolAndRes(out strXML);
        }

        /// <summary>
        /// Sends the parameter XML through an Invoke helper and returns nothing.
        /// GetNIOutDataChannelParam below reads the value back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetNIOutDataChannelParam(string strNIParamXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetNIOutDataChannelParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetNIOutDataChannelParam(this.ocx, strNIParamXML);
        }

        /// <summary>
        /// Read side of SetNIOutDataChannelParam. It returns the XML as an out string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNIOutDataChannelParam(out string strNIParamXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetNIOutDataChannelParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNIOutDataChannelParam(out strNIParamXML);
        }

        /// <summary>
        /// The sample frequency is a float passed unchanged, and the size comes back as an int with
        /// no separate status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetHardTrigRAMEx(float sampleFreq, out int nTrigRamSize)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetHardTrigRAMEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetHardTrigRAMEx(sampleFreq, out nTrigRamSize);
        }

        /// <summary>
        /// No input; returns the control's integer result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PFIConstCurrentRegulate(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PFIConstCurrentRegulate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PFIConstCurrentRegulate(out returnValue);
        }

        /// <summary>
        /// Same shape as PFIConstCurrentRegulate: a parameterless call whose only output is the
        /// integer result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PFIAmpBalance(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PFIAmpBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PFIAmpBalance(out returnValue);
        }
    }
}
