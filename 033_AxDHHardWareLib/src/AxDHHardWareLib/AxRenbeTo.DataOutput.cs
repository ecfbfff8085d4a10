/*
 * Each method forwards one call to the hosted ActiveX control held in the shared ocx field, as a
 * public virtual void method on the AxHost wrapper. Every method follows the same path: it checks
 * whether ocx is null, throws InvalidActiveXStateException naming itself if so, and otherwise
 * passes its arguments unchanged and in the same order to the same-named method on ocx. Results
 * come back only through out parameters that the forwarded call fills, since no method here
 * returns a value. No method reads, validates, converts or caches any argument or result, so what
 * the control accepts and reports is exactly what the caller sees.
 */
namespace AxDHHardWareLib
{
    public partial class AxRenbeTo : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// NoInlining keeps this wrapper as its own stack frame, so the call appears by name in
        /// stack traces instead of being folded into its caller. The same attribute and the same
        /// null guard repeat on every method below, and a subclass can override any of them because
        /// each is virtual.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOffLineSampleStatus(out int returnValue)
        {
            // While ocx is null there is no control interface to call, so the wrapper refuses the
            // call here rather than failing later with a NullReferenceException on the forwarded
            // line.
            if ((this.ocx == null))
            {
                // The exception carries this method's name and MethodInvoke, so a caller can tell
                // which call was attempted and that it was a method call rather than a property
                // get or set.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOffLineSampleStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // returnValue is assigned only by the control. The wrapper never reads or changes it,
            // so its meaning is whatever the control reports.
            this.ocx.GetOffLineSampleStatus(out returnValue);
        }

        /// <summary>
        /// The result comes back as one string through strXML. Nothing here parses it, so a caller
        /// that needs structured data must read the string itself. If the control call throws, the
        /// exception propagates and the caller gets no value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllChnRectifyCoief(out string strXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllChnRectifyCoief", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChnRectifyCoief(out strXML);
        }

        /// <summary>
        /// The result is an int written by the control, not a bool. Callers compare it against
        /// values themselves, because this wrapper adds no conversion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportHighSpeedSample(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportHighSpeedSample", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportHighSpeedSample(out returnValue);
        }

        /// <summary>
        /// Reads the current state into an int out parameter. The setter that follows takes a plain
        /// int of the same shape, so a value read here can be passed straight back to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetHighSpeedSampleStatus(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetHighSpeedSampleStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetHighSpeedSampleStatus(out returnValue);
        }

        /// <summary>
        /// Takes the flag as an int and returns nothing, so this wrapper gives no status. The only
        /// failure it raises itself is the exception for a null ocx; any other error comes from the
        /// control call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetHighSpeedSampleStatus(int bHighSpeedSample)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetHighSpeedSampleStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetHighSpeedSampleStatus(bHighSpeedSample);
        }

        /// <summary>
        /// The path arrives as strXML and is forwarded unchanged, including a null or empty string,
        /// because nothing here checks it. returnValue holds the control's result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetHighSpeedSampleFilePath(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetHighSpeedSampleFilePath", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetHighSpeedSampleFilePath(strXML, out returnValue);
        }

        /// <summary>
        /// varChannelID and varSelectedChnData are typed object, so this wrapper applies no type
        /// check to what goes in or comes out. The caller must cast varSelectedChnData itself.
        /// nTotalDataPos, nReceiveCount and returnValue are filled by the same single call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSelectedChnData(int nMachineID, object varChannelID, out object varSelectedChnData, out int nTotalDataPos, out int nReceiveCount, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSelectedChnData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The order must match the control's signature exactly. The three int outs share a
            // type, so swapping any two of them would still compile but would mix up their values.
            this.ocx.GetSelectedChnData(nMachineID, varChannelID, out varSelectedChnData, out nTotalDataPos, out nReceiveCount, out returnValue);
        }

        /// <summary>
        /// nGain is passed exactly as given, with no range check here, and strMacXML is forwarded
        /// as an opaque string. The control's verdict arrives only in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetDataGain(string strMacXML, int nGain, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDataGain", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetDataGain(strMacXML, nGain, out returnValue);
        }

        /// <summary>
        /// The gain comes back through the nGain out parameter. This follows the pattern of every
        /// method in this file: all return void and deliver results through out parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetDataGain(string strMacXML, out int nGain)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetDataGain", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetDataGain(strMacXML, out nGain);
        }

        /// <summary>
        /// The support flag comes back as an int, even though its parameter name reads like a
        /// boolean. No conversion to bool happens in this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportSoftExtraTrigInstant(out int bSupportExtraTrigInstant)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportSoftExtraTrigInstant", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportSoftExtraTrigInstant(out bSupportExtraTrigInstant);
        }

        /// <summary>
        /// strXML is forwarded unchanged and returnValue carries the control's status. The wrapper
        /// keeps no copy of what was sent, so any later read has to go back to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeAcqFullCoief(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeAcqFullCoief", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeAcqFullCoief(strXML, out returnValue);
        }

        /// <summary>
        /// Here the out value is a string rather than an int, and strXML is an input. A string
        /// therefore flows both into and out of this one call, and the two are never compared here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAcqFullCoief(string strXML, out string returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAcqFullCoief", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAcqFullCoief(strXML, out returnValue);
        }

        /// <summary>
        /// No input goes in and one int comes out, filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportNormalSample(out int bSupport)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportNormalSample", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportNormalSample(out bSupport);
        }

        /// <summary>
        /// Three int selectors go in, and two floats plus a status come out, all from one control
        /// call. fltTime and fltValue are single precision, so any widening to double is left to
        /// the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleStatValue(int nMachineID, int nChannelStyle, int nValueType, out float fltTime, out float fltValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleStatValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSampleStatValue(nMachineID, nChannelStyle, nValueType, out fltTime, out fltValue, out returnValue);
        }

        /// <summary>
        /// Two values come back from the one forwarded call: a string and an int status. Nothing is
        /// cached, so each call asks the control again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetComputerMacAddress(out string strMacAddress, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetComputerMacAddress", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetComputerMacAddress(out strMacAddress, out returnValue);
        }

        /// <summary>
        /// strXML is input and the answer is an int. The result therefore depends on the string the
        /// caller supplies, not only on the control's fixed state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportLeadResistanceTest(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportLeadResistanceTest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportLeadResistanceTest(strXML, out returnValue);
        }

        /// <summary>
        /// Takes no input and yields a single int filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportModifyCoief(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportModifyCoief", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportModifyCoief(out returnValue);
        }

        /// <summary>
        /// nParamType and strXML go in, and strCoiefInfo and returnValue come out. The string
        /// written to strCoiefInfo is typed like the string input of SetChnModifyCoiefInfo, but
        /// nothing here checks that one fits the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChnModifyCoiefInfo(string strXML, int nParamType, out string strCoiefInfo, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChnModifyCoiefInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetChnModifyCoiefInfo(strXML, nParamType, out strCoiefInfo, out returnValue);
        }

        /// <summary>
        /// The order differs from the getter: nParamType comes first, then the string. Using the
        /// getter's order would not compile, because the int and string positions are swapped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetChnModifyCoiefInfo(int nParamType, string strCoiefInfo, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetChnModifyCoiefInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetChnModifyCoiefInfo(nParamType, strCoiefInfo, out returnValue);
        }

        /// <summary>
        /// One int out and no input. The control alone decides the value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportChangeWaveFormVlt(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportChangeWaveFormVlt", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportChangeWaveFormVlt(out returnValue);
        }

        /// <summary>
        /// strChnXML is forwarded unchanged and returnValue is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeWaveFormVlt(string strChnXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeWaveFormVlt", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeWaveFormVlt(strChnXML, out returnValue);
        }

        /// <summary>
        /// Takes no input, so the single int out is all the caller learns from this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RebackLostData(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RebackLostData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.RebackLostData(out returnValue);
        }

        /// <summary>
        /// Reads a single int from the control. The setter that follows takes one int back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsGPSOutput(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsGPSOutput", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsGPSOutput(out returnValue);
        }

        /// <summary>
        /// Like the other setters without a status out, this one lets the caller learn of a failure
        /// only from an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetGPSOutputStatus(int nOutput)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetGPSOutputStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetGPSOutputStatus(nOutput);
        }

        /// <summary>
        /// Both values come back through out parameters in port-then-rate order, the same order
        /// SetGPSOutputPortAndBoundRate takes them. Since both are ints, a swapped pair would
        /// compile but carry the wrong values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetGPSOutputPortAndBoundRate(out int nPort, out int nBoundRate)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetGPSOutputPortAndBoundRate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGPSOutputPortAndBoundRate(out nPort, out nBoundRate);
        }

        /// <summary>
        /// nPort and nBoundRate are forwarded without any range check here. returnValue reports the
        /// control's answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetGPSOutputPortAndBoundRate(int nPort, int nBoundRate, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetGPSOutputPortAndBoundRate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetGPSOutputPortAndBoundRate(nPort, nBoundRate, out returnValue);
        }

        /// <summary>
        /// gpsdata is a string forwarded as is. The wrapper does no formatting, trimming or length
        /// check before the control sees it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void OutputGPSData(string gpsdata, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("OutputGPSData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.OutputGPSData(gpsdata, out returnValue);
        }

        /// <summary>
        /// Takes no input and yields one int filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportValrolorOutData(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportValrolorOutData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportValrolorOutData(out returnValue);
        }

        /// <summary>
        /// Two strings come back in the same order SetValrolorIOProtocol takes them, so this call's
        /// outputs can be handed straight back to the setter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetValrolorIOProtocol(out string dAStoLCS, out string lCStoDAS)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetValrolorIOProtocol", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetValrolorIOProtocol(out dAStoLCS, out lCStoDAS);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetValrolorIOProtocol(string dAStoLCS, string lCStoDAS, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetValrolorIOProtocol", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Argument order matters. The first string fills the control's first protocol slot and
            // the second fills the other, mirroring GetValrolorIOProtocol.
            this.ocx.SetValrolorIOProtocol(dAStoLCS, lCStoDAS, out returnValue);
        }

        /// <summary>
        /// nOutDataType is the only input. bUseOutDataSource, strServerIP and serverPort are all
        /// filled by this one forwarded call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOutDataSourceStatusEx(int nOutDataType, out int bUseOutDataSource, out string strServerIP, out int serverPort)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOutDataSourceStatusEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOutDataSourceStatusEx(nOutDataType, out bUseOutDataSource, out strServerIP, out serverPort);
        }

        /// <summary>
        /// Takes the same three values the getter returns, in the same order, after nOutDataType,
        /// plus a status out. bUseOutDataSource is an int, not a bool, and strServerIP is passed as
        /// an unchecked string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetOutDataSourceStatusEx(int nOutDataType, int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetOutDataSourceStatusEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetOutDataSourceStatusEx(nOutDataType, bUseOutDataSource, strServerIP, serverPort, out returnValue);
        }

        /// <summary>
        /// Two int inputs produce one int out. Nothing is cached, so every call reaches the
        /// control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportChangeFirstChnIDAndChnNumber(int nInstrumentType, int nInterfaceType, out int bSupport)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportChangeFirstChnIDAndChnNumber", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportChangeFirstChnIDAndChnNumber(nInstrumentType, nInterfaceType, out bSupport);
        }

        /// <summary>
        /// The caller must keep nChnCount and nDataCount consistent with varChnData, because this
        /// wrapper does not compare them or inspect the object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendDataOutput(int nType, int nChnCount, int nDataCount, object varChnData, out int returnValue)
        {
            // The guard runs before any argument is touched, so varChnData is not examined at all
            // when ocx is null.
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendDataOutput", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendDataOutput(nType, nChnCount, nDataCount, varChnData, out returnValue);
        }

        /// <summary>
        /// strChnXML is forwarded unchanged and returnValue is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendDataOutputChnInfo(string strChnXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendDataOutputChnInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendDataOutputChnInfo(strChnXML, out returnValue);
        }

        /// <summary>
        /// Returns nothing, so a caller learns of a failure only through an exception. nUsedFlag is
        /// passed as the int given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeOutDataChnUsedStatus(string strXMLChn, int nUsedFlag)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeOutDataChnUsedStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeOutDataChnUsedStatus(strXMLChn, nUsedFlag);
        }

        /// <summary>
        /// nOutDataType goes in and the answer comes back as an int in bConnect, with no conversion
        /// to bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsConnectOutDataSource(int nOutDataType, out int bConnect)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsConnectOutDataSource", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsConnectOutDataSource(nOutDataType, out bConnect);
        }

        /// <summary>
        /// Takes no input and yields one int filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportEID(out int bSupport)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportEID", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportEID(out bSupport);
        }

        /// <summary>
        /// strXML is forwarded as is, and the control's answer arrives in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RefreshEIDChn(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RefreshEIDChn", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.RefreshEIDChn(strXML, out returnValue);
        }

        /// <summary>
        /// Same shape as the method above: one string in, one int status out, and nothing checked
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeChnEIDInfo(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeChnEIDInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeChnEIDInfo(strXML, out returnValue);
        }

        /// <summary>
        /// nType and strChnXML travel together in one call, and returnValue reports the outcome.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendCanOutChnInfo(int nType, string strChnXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendCanOutChnInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendCanOutChnInfo(nType, strChnXML, out returnValue);
        }

        /// <summary>
        /// Same parameter shape as SendCanOutChnInfo, yet each forwards to its own distinct control
        /// method, so choosing between them decides which control call runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendDataOutChnInfo(int nType, string strChnXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendDataOutChnInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendDataOutChnInfo(nType, strChnXML, out returnValue);
        }

        /// <summary>
        /// nTotalDataCount is a long, the only 64-bit count in this file, so it can exceed
        /// int.MaxValue (2,147,483,647), while nChnCount and nDataCount stay int. varChnData goes
        /// through as an unchecked object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendDataOut(int nType, long nTotalDataCount, int nChnCount, int nDataCount, object varChnData, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendDataOut", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendDataOut(nType, nTotalDataCount, nChnCount, nDataCount, varChnData, out returnValue);
        }

        /// <summary>
        /// strSingalName is forwarded as it stands. nSplitCount and nDataCount travel beside
        /// varChnData without being compared to it here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendBlockDataOut(string strSingalName, int nSplitCount, int nDataCount, object varChnData, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendBlockDataOut", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendBlockDataOut(strSingalName, nSplitCount, nDataCount, varChnData, out returnValue);
        }

        /// <summary>
        /// The settings come back as a single string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPortAndBoundRateEx(out string strXML)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPortAndBoundRateEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPortAndBoundRateEx(out strXML);
        }

        /// <summary>
        /// The setter takes the settings back as one string, so a string read by the getter can be
        /// passed here unchanged, and returnValue reports the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetPortAndBoundRateEx(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetPortAndBoundRateEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetPortAndBoundRateEx(strXML, out returnValue);
        }

        /// <summary>
        /// outValue is a single-precision float. It and returnValue both come from one forwarded
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAgilentOutValue(out float outValue, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAgilentOutValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAgilentOutValue(out outValue, out returnValue);
        }

        /// <summary>
        /// Three strings and an int flag go in, in this order. Since the three leading parameters
        /// are all strings, a swapped pair compiles and is not caught here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CallbackDataToDir(string strTestName, string strDestDir, string strMacIP, int bDelLinuxData, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CallbackDataToDir", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallbackDataToDir(strTestName, strDestDir, strMacIP, bDelLinuxData, out returnValue);
        }

        /// <summary>
        /// Takes one address string, while the method after it takes none. Both report only through
        /// returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReConnectServer(string serverIP, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReConnectServer", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ReConnectServer(serverIP, out returnValue);
        }

        /// <summary>
        /// Takes no input, so returnValue is the caller's only feedback.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReConnectAllServer(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReConnectAllServer", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ReConnectAllServer(out returnValue);
        }

        /// <summary>
        /// softParam is forwarded with no status out, so this method cannot report a result itself
        /// beyond throwing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeSoftParam(string softParam)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeSoftParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeSoftParam(softParam);
        }

        /// <summary>
        /// The value comes back only as a string in softParam.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetServerSoftParam(out string softParam)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetServerSoftParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetServerSoftParam(out softParam);
        }

        /// <summary>
        /// A string and an int status both come from one call. Nothing is cached between calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetServerAllClientInfo(out string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetServerAllClientInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetServerAllClientInfo(out strXML, out returnValue);
        }

        /// <summary>
        /// strXML is forwarded unchanged, and returnValue reports the control's answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DisconnectClient(string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisconnectClient", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DisconnectClient(strXML, out returnValue);
        }

        /// <summary>
        /// Takes one address string and reports only through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DisconnectServer(string serverIP, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisconnectServer", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DisconnectServer(serverIP, out returnValue);
        }

        /// <summary>
        /// Fills a string and a status from one call, with no parsing here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetMachineToNTPServerError(out string strXML, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetMachineToNTPServerError", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetMachineToNTPServerError(out strXML, out returnValue);
        }

        /// <summary>
        /// Five inputs go through in order. nConderType, nChnID, nParamType and nCode are all ints,
        /// so a swapped argument compiles and is not caught here. fCoief is a float, so a caller
        /// holding a double must cast it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetChnModifyConditionerCoiefInfo(int nConderType, int nChnID, int nParamType, int nCode, float fCoief, out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetChnModifyConditionerCoiefInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetChnModifyConditionerCoiefInfo(nConderType, nChnID, nParamType, nCode, fCoief, out returnValue);
        }

        /// <summary>
        /// Takes no input and yields one int filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistClientControl(out int returnValue)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistClientControl", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistClientControl(out returnValue);
        }
    }
}
