/*
 * Exposes operations of the hosted ActiveX control as public virtual methods of the AxRenbeTo
 * host, covering balancing, calibration, signal sources, audio playback, instrument data and
 * sampling. Every method follows one pattern. It reads the shared ocx field and throws
 * AxHost.InvalidActiveXStateException, naming itself and ActiveXInvokeKind.MethodInvoke, when ocx
 * is null. Otherwise it hands its arguments to ocx, either directly or through a matching Invoke
 * helper, and returns results only through out and ref parameters. No state other than ocx is read
 * or written here, so the order of related calls, such as Init before StartSample or SendGetPower
 * before GetPower, is not enforced by this class.
 */
namespace AxDHHardWareLib {
    public partial class AxRenbeTo : System.Windows.Forms.AxHost {
        /// <summary>
        /// NoInlining keeps the wrapper as its own stack frame, so it shows up by name in stack
        /// traces and is never folded into a caller. The same attribute sits on every method below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetBalanceData(out string strBalanceData, out int returnValue) {
            // The null test is the only guard. If ocx is null, the method throws before touching
            // any parameter, so the caller never observes the out values.
            if ((this.ocx == null)) {
                // The first argument must match the method's own name, because it is the member
                // reported in the exception; keep it in step if the method is renamed. For
                // example, calling GetBalanceData while ocx is null raises an exception that names
                // "GetBalanceData".
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetBalanceData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both out values come straight from the control; this wrapper neither checks nor
            // converts them.
            this.ocx.GetBalanceData(out strBalanceData, out returnValue);
        }
        
        /// <summary>
        /// Takes a string as input and hands it to the control unchanged, with no length or format
        /// check here. The control's status arrives through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownBalanceData(string strBalanceData, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownBalanceData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownBalanceData(strBalanceData, out returnValue);
        }
        
        /// <summary>
        /// Two results come back from one call: a string in strInitValue and a status in
        /// returnValue. Both are assigned only when ocx is present.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void InitVltAndResistanceTest(out string strInitValue, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("InitVltAndResistanceTest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.InitVltAndResistanceTest(out strInitValue, out returnValue);
        }
        
        /// <summary>
        /// Takes no input and yields only the control's status code through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AmpBalanceOperate(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AmpBalanceOperate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AmpBalanceOperate(out returnValue);
        }
        
        /// <summary>
        /// Returns a numeric nBattery and a separate returnValue. Because they are distinct out
        /// parameters, a caller must read the status to decide whether nBattery is meaningful;
        /// nothing here does that.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCalibrateBattery(out int nBattery, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCalibrateBattery", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCalibrateBattery(out nBattery, out returnValue);
        }
        
        /// <summary>
        /// Has no parameters and no result, so a caller gets no status from this call. It still
        /// throws on a null ocx like the rest.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetNetSyncClkParam() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetNetSyncClkParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetNetSyncClkParam();
        }
        
        /// <summary>
        /// Pairs with SetUseMultimeter below; the getter calls ocx directly and yields an int flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsUseMultimeter(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsUseMultimeter", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsUseMultimeter(out returnValue);
        }
        
        /// <summary>
        /// Unlike the getter above, this routes through InvokeSetUseMultimeter with ocx passed as
        /// the first argument. The null check runs first, so that helper never receives a null ocx
        /// from this path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetUseMultimeter(int bUse) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetUseMultimeter", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetUseMultimeter(this.ocx, bUse);
        }
        
        /// <summary>
        /// The out parameter is named strBalanceData even though the method deals with demo wave
        /// parameters. The name is only a label and has no effect on what the control returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetDemoWaveParam(out string strBalanceData, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetDemoWaveParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetDemoWaveParam(out strBalanceData, out returnValue);
        }
        
        /// <summary>
        /// Setter counterpart of GetDemoWaveParam. The string goes to the control as given, and any
        /// rejection shows up only in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetDemoWaveParam(string strBalanceData, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDemoWaveParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetDemoWaveParam(strBalanceData, out returnValue);
        }
        
        /// <summary>
        /// Yields an int flag from the control; no interpretation of its value happens here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistNewSignalSouce(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistNewSignalSouce", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistNewSignalSouce(out returnValue);
        }
        
        /// <summary>
        /// Query that a caller can use before AllChannelGNDBalance or ChannelGNDBalance. Those
        /// methods do not call it themselves, so nothing here stops a balance call on an
        /// unsupported device.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportGNDBalance(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportGNDBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportGNDBalance(out returnValue);
        }
        
        /// <summary>
        /// Parameter order differs from most methods here: the status comes first and the error
        /// text second, both as out values filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AllChannelGNDBalance(out int returnValue, out string strError) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AllChannelGNDBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AllChannelGNDBalance(out returnValue, out strError);
        }
        
        /// <summary>
        /// returnValue is ref rather than out. The caller must assign it before calling, its
        /// current value is passed into the control, and the control may overwrite it. strError is
        /// out and is filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChannelGNDBalance(string strXMLBalanceChn, ref int returnValue, out string strError) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChannelGNDBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The ref and out arguments are passed through unchanged, so the caller's variables
            // are updated in place once ocx returns.
            this.ocx.ChannelGNDBalance(strXMLBalanceChn, ref returnValue, out strError);
        }
        
        /// <summary>
        /// Returns only a string and no status code, so a caller cannot tell failure from an empty
        /// result using this method alone.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllFindMac(out string strXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllFindMac", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllFindMac(out strXML);
        }
        
        /// <summary>
        /// Getter paired with SetDelLinuxData; it calls ocx directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsDelLinuxData(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsDelLinuxData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsDelLinuxData(out returnValue);
        }
        
        /// <summary>
        /// Despite its name, returnValue is an input here: the int is sent to the control through
        /// InvokeSetDelLinuxData, not returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetDelLinuxData(int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDelLinuxData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetDelLinuxData(this.ocx, returnValue);
        }
        
        /// <summary>
        /// Takes no arguments and returns nothing, and it goes through InvokeSendGetPower rather
        /// than a direct ocx call. Any result must be fetched separately, for instance through
        /// GetPower, which this method does not call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendGetPower() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendGetPower", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSendGetPower(this.ocx);
        }
        
        /// <summary>
        /// Reads a string from the control with no status code. Whether it reflects a prior
        /// SendGetPower depends on the control, not on this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetPower(out string strXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPower", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPower(out strXML);
        }
        
        /// <summary>
        /// The int out value is named like a flag; it is copied from the control without conversion
        /// to bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportChnMultiFreq(out int bSupport) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportChnMultiFreq", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportChnMultiFreq(out bSupport);
        }
        
        /// <summary>
        /// Returns all sample-rate data as a single string; a caller must parse it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllChnSampleRate(out string strXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllChnSampleRate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChnSampleRate(out strXML);
        }
        
        /// <summary>
        /// Like GetAllChnSampleRate, but it also yields a status in returnValue, so failures can be
        /// distinguished from empty output.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllSampleTime(out string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllSampleTime", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllSampleTime(out strXML, out returnValue);
        }
        
        /// <summary>
        /// Getter for the value that SetSignalSourceUseType writes; it calls ocx directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalSourceUseType(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSignalSourceUseType", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalSourceUseType(out returnValue);
        }
        
        /// <summary>
        /// The parameter named returnValue is the value being set, passed to
        /// InvokeSetSignalSourceUseType along with ocx.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSignalSourceUseType(int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSignalSourceUseType", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetSignalSourceUseType(this.ocx, returnValue);
        }
        
        /// <summary>
        /// Sends an int through InvokeSetDemoStatus. No matching getter appears among these
        /// methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetDemoStatus(int bDemoStatus) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDemoStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetDemoStatus(this.ocx, bDemoStatus);
        }
        
        /// <summary>
        /// Takes a run name and reports through returnValue; the string is not validated or trimmed
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CheckExistAudioData(string strRunName, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CheckExistAudioData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CheckExistAudioData(strRunName, out returnValue);
        }
        
        /// <summary>
        /// Starts playback for the given run name through the control. CheckRebackAudioEnd is the
        /// separate call for checking completion, and this method does not wait for it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RebackAudioData(string strRunName, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RebackAudioData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.RebackAudioData(strRunName, out returnValue);
        }
        
        /// <summary>
        /// Returns a status only. Polling it repeatedly is left to the caller, since nothing here
        /// loops or blocks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CheckRebackAudioEnd(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CheckRebackAudioEnd", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CheckRebackAudioEnd(out returnValue);
        }
        
        /// <summary>
        /// The widest call in this file: four inputs, an int and three floats, are passed in order,
        /// and two outputs come back, a float result and an int status. Swapping the float
        /// arguments would compile but send different values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendAgilentSignalSourceVoltageEx(int nWaveForm, float fltFreq, float fltVoltage, float fltDelta, out float fltResult, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendAgilentSignalSourceVoltageEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendAgilentSignalSourceVoltageEx(nWaveForm, fltFreq, fltVoltage, fltDelta, out fltResult, out returnValue);
        }
        
        /// <summary>
        /// Returns a string describing trigger support, with no status code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetExtraTrigSupportType(out string strXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetExtraTrigSupportType", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetExtraTrigSupportType(out strXML);
        }
        
        /// <summary>
        /// First step of a two-call download. This wrapper keeps no record that it was called, so
        /// DownLoadSignalData will forward even if this was skipped or failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PrePareDownLoadSignalData(string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PrePareDownLoadSignalData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PrePareDownLoadSignalData(strXML, out returnValue);
        }
        
        /// <summary>
        /// Passes two strings, a description and the data, to the control in that order. Their size
        /// and content are not checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownLoadSignalData(string strXML, string strData, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownLoadSignalData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownLoadSignalData(strXML, strData, out returnValue);
        }
        
        /// <summary>
        /// Sends an int through InvokeWireLessChange with ocx and returns nothing, so the caller
        /// gets no confirmation from this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void WireLessChange(int bWireLess) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WireLessChange", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeWireLessChange(this.ocx, bWireLess);
        }
        
        /// <summary>
        /// Forwards a string and reports a status; pair it with IsSupportReadTedsSensor if support
        /// must be checked first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RefreshTedsSensorInfo(string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RefreshTedsSensorInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.RefreshTedsSensorInfo(strXML, out returnValue);
        }
        
        /// <summary>
        /// Returns an int flag from the control as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportReadTedsSensor(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportReadTedsSensor", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportReadTedsSensor(out returnValue);
        }
        
        /// <summary>
        /// Unlike the other setters that take an int and return nothing, this one calls
        /// ocx.SetReconnectStatus directly instead of going through an Invoke helper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetReconnectStatus(int bReconnect) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetReconnectStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetReconnectStatus(bReconnect);
        }
        
        /// <summary>
        /// Both input and output are strings, and no status code is returned, so an empty or
        /// unexpected strFreeSpace is the only sign of trouble.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSelMacFreeSpace(string strXML, out string strFreeSpace) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSelMacFreeSpace", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSelMacFreeSpace(strXML, out strFreeSpace);
        }
        
        /// <summary>
        /// nDayCount is forwarded unchanged, including zero or negative values; any range rules
        /// belong to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DeleteInstrumentData(string strXML, int nDayCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DeleteInstrumentData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteInstrumentData(strXML, nDayCount, out returnValue);
        }
        
        /// <summary>
        /// The out int is copied straight from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportPositive(out int bSupport) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportPositive", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportPositive(out bSupport);
        }
        
        /// <summary>
        /// Yields an int length from the control with no status code, so a caller cannot separate a
        /// zero length from a failed query here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetReversalLength(out int nLength) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetReversalLength", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetReversalLength(out nLength);
        }
        
        /// <summary>
        /// Status-only call; returnValue is its single output.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void UpdateQueryInfoFile(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateQueryInfoFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateQueryInfoFile(out returnValue);
        }
        
        /// <summary>
        /// Takes three int codes and returns a float, with no separate status value. An invalid
        /// combination can only be detected from the float the control returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCapacitorTypeCoief(int nInstrumentType, int nInterfaceType, int nChannelType, out float returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCapacitorTypeCoief", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCapacitorTypeCoief(nInstrumentType, nInterfaceType, nChannelType, out returnValue);
        }
        
        /// <summary>
        /// Check this before ShowSupportSetupInterface; that method does not consult the result
        /// itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportSetupInterface(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportSetupInterface", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportSetupInterface(out returnValue);
        }
        
        /// <summary>
        /// Goes through InvokeShowSupportSetupInterface and returns nothing to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ShowSupportSetupInterface() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowSupportSetupInterface", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeShowSupportSetupInterface(this.ocx);
        }
        
        /// <summary>
        /// Returns a single string describing groups and channels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOutDataSourceGroupChannel(out string strGroupChannelXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOutDataSourceGroupChannel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOutDataSourceGroupChannel(out strGroupChannelXML);
        }
        
        /// <summary>
        /// Three outputs, an int flag, a server address string and a port, are filled in one call,
        /// so they come from the same moment in the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOutDataSourceStatus(out int nUseOutDataSource, out string strServerIP, out int serverPort) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOutDataSourceStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOutDataSourceStatus(out nUseOutDataSource, out strServerIP, out serverPort);
        }
        
        /// <summary>
        /// Mirror of GetOutDataSourceStatus with the same three values as inputs plus a status out.
        /// The port is an int and is not range-checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetOutDataSourceStatus(int nUseOutDataSource, string strServerIP, int serverPort, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetOutDataSourceStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetOutDataSourceStatus(nUseOutDataSource, strServerIP, serverPort, out returnValue);
        }
        
        /// <summary>
        /// Both arguments are 64-bit longs and are passed to InvokeSetContinueTestCount with ocx
        /// exactly as given, so large counts or times reach that helper without narrowing in this
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetContinueTestCount(long nCount, long tmSample) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetContinueTestCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetContinueTestCount(this.ocx, nCount, tmSample);
        }
        
        /// <summary>
        /// Returns an int flag from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportShowElec(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportShowElec", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportShowElec(out returnValue);
        }
        
        /// <summary>
        /// Takes two strings and reports a status. No other method in this file checks that Init
        /// was called first; each one checks only ocx.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Init(string strParentDir, string strMultiLanguage, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Init", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Init(strParentDir, strMultiLanguage, out returnValue);
        }
        
        /// <summary>
        /// Goes through InvokeDHQuit and returns no status. Calls made afterwards still pass the
        /// ocx check as long as ocx is not null, because this method does not clear it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DHQuit() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DHQuit", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeDHQuit(this.ocx);
        }
        
        /// <summary>
        /// The int mode selects which list the control returns. The list comes back as one string
        /// that the caller must split.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSampleFreqList(int nSampleMode, out string strFreqList) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSampleFreqList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSampleFreqList(nSampleMode, out strFreqList);
        }
        
        /// <summary>
        /// Status probe that a caller can use around StartSample and StopSample; it has no effect
        /// on them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSampling(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSampling", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSampling(out returnValue);
        }
        
        /// <summary>
        /// Returns an int connection flag from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsConnectMachine(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsConnectMachine", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsConnectMachine(out returnValue);
        }
        
        /// <summary>
        /// Paired with IsExistExtraTrig; both return int flags and share no state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistHardTrig(out int bExistHardTrig) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistHardTrig", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistHardTrig(out bExistHardTrig);
        }
        
        /// <summary>
        /// Returns an int flag from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistExtraTrig(out int bExistExtraTrig) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistExtraTrig", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistExtraTrig(out bExistExtraTrig);
        }
        
        /// <summary>
        /// Returns a size as an int, with no status code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetHardTrigRAM(out int nTrigRamSize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetHardTrigRAM", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetHardTrigRAM(out nTrigRamSize);
        }
        
        /// <summary>
        /// Returns an int mode value that the control defines; it is not decoded here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllowFreqModeValue(out int nAllowFreqMode) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllowFreqModeValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllowFreqModeValue(out nAllowFreqMode);
        }
        
        /// <summary>
        /// Forwards the run name, an index and a block size in that order; nBlockSize is not
        /// checked for zero or negative values before the call. The status returns in returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void StartSample(string strRunName, int nInstantIndex, int nBlockSize, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StartSample", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.StartSample(strRunName, nInstantIndex, nBlockSize, out returnValue);
        }
        
        /// <summary>
        /// Status-only counterpart to StartSample. It forwards even when no sampling is running,
        /// because nothing here tracks that state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void StopSample(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StopSample", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.StopSample(out returnValue);
        }
        
        /// <summary>
        /// Takes no input; the control's status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReConnectAllMac(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReConnectAllMac", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ReConnectAllMac(out returnValue);
        }
        
        /// <summary>
        /// Status-only call with no input.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ResetDefaultParam(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ResetDefaultParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ResetDefaultParam(out returnValue);
        }
    }
}
