/*
 * Forwards each of its public virtual methods to the same-named member of the ocx interface that
 * this AxRenbeTo host wraps, passing every argument through unchanged. Each method follows the
 * same path: if ocx is null it throws InvalidActiveXStateException naming itself, and otherwise it
 * makes one forwarded call. Results come back through out parameters that this call fills, and
 * ClearInstrumentFS is the only method that returns its int directly. The methods share no state
 * besides ocx and impose no call order, so pairings such as a size query before a binary read are
 * left to the caller and the control. Warning 1591, about public members without XML
 * documentation, is turned off up to the matching restore at the end.
 */
#pragma warning disable 1591

namespace AxDHHardWareLib {
    using System.ComponentModel;
    using System.Windows.Forms;
    
    
    public partial class AxRenbeTo : System.Windows.Forms.AxHost {
        
        /// <summary>
        /// Reads one int from the control into bUse. If ocx is null, the exception is thrown before
        /// the call, so bUse is never assigned and the caller only sees the exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNTPDebugChn(out int bUse) {
            // Every method here uses this guard. With no interface attached, the next line would
            // fail with a NullReferenceException, so the wrapper raises a clearer invalid-state
            // error first.
            if ((this.ocx == null)) {
                // The exception carries the member name and MethodInvoke, so a handler can tell
                // which wrapper failed and that it was a method call, not a property get or set.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetNTPDebugChn", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNTPDebugChn(out bUse);
        }
        
        /// <summary>
        /// bAllegroDIO is an int filled by the control, not a C# bool, so callers must compare it
        /// against the control's own values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsAllegroDIO(out int bAllegroDIO) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsAllegroDIO", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsAllegroDIO(out bAllegroDIO);
        }
        
        /// <summary>
        /// strDBCFile is passed on as given, with no null or path check on this side. Both
        /// strDBCInfo and returnValue come only from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCanDBCMessageInfo(string strDBCFile, out string strDBCInfo, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetCanDBCMessageInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCanDBCMessageInfo(strDBCFile, out strDBCInfo, out returnValue);
        }
        
        /// <summary>
        /// Returns the control's strBalanceData string untouched. The wrapper does no parsing, so
        /// its format is whatever the control writes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllChannelZeroValue(out string strBalanceData) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllChannelZeroValue", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChannelZeroValue(out strBalanceData);
        }
        
        /// <summary>
        /// This method has no out parameter and returns nothing. An exception, from the guard or
        /// from the forwarded call, is the only way the caller learns of a problem.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeNeedSendClientStatus(int bDeal) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeNeedSendClientStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeNeedSendClientStatus(bDeal);
        }
        
        /// <summary>
        /// keyxml is forwarded as is. No XML validation happens here, so malformed text reaches the
        /// control unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void UpdateClientChannelParam(string keyxml) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateClientChannelParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateClientChannelParam(keyxml);
        }
        
        /// <summary>
        /// The wrapper keeps no copy of bDeal, so each call asks the control again. A value written
        /// through ChangeNeedSendClientStatus is only visible here if the control reports it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsClientNeedDeal(out int bDeal) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsClientNeedDeal", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsClientNeedDeal(out bDeal);
        }
        
        /// <summary>
        /// Takes no input and reports only returnValue. Because the method is virtual, a subclass
        /// can override it, for example to call base and then inspect the value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ElecChemAdjustAD(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ElecChemAdjustAD", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ElecChemAdjustAD(out returnValue);
        }
        
        /// <summary>
        /// A single-int query. returnValue is assigned by ocx.STQGetPower, never by the wrapper
        /// itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void STQGetPower(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("STQGetPower", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.STQGetPower(out returnValue);
        }
        
        /// <summary>
        /// index and cableParam go straight to the control. There is no range check on index, so
        /// handling of an out-of-range index is up to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CreateCableAlg(int index, string cableParam, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CreateCableAlg", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CreateCableAlg(index, cableParam, out returnValue);
        }
        
        /// <summary>
        /// Nothing is passed in. The wrapper keeps no list of entries created by CreateCableAlg, so
        /// what gets removed is decided by the control alone.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DelAllCableAlg(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DelAllCableAlg", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DelAllCableAlg(out returnValue);
        }
        
        /// <summary>
        /// As in CreateCableAlg, index is forwarded without checks, and returnValue is the
        /// control's answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ResetCableAlg(int index, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ResetCableAlg", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ResetCableAlg(index, out returnValue);
        }
        
        /// <summary>
        /// One forwarded call sets both outputs, the float cabledata and the int returnValue. When
        /// no exception is thrown, the two always come from the same invocation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CalCable(int index, string data, out float cabledata, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CalCable", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CalCable(index, data, out cabledata, out returnValue);
        }
        
        /// <summary>
        /// lFreqMode is read from the control on every call. Nothing is cached, so a value read
        /// before SetFrequencyMode is not refreshed automatically.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetFrequencyMode(out int lFreqMode) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetFrequencyMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetFrequencyMode(out lFreqMode);
        }
        
        /// <summary>
        /// nFreqMode is passed unchanged and not compared with anything read earlier, so asking for
        /// the current mode again still reaches the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetFrequencyMode(int nFreqMode, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetFrequencyMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetFrequencyMode(nFreqMode, out returnValue);
        }
        
        /// <summary>
        /// An int query, forwarded with the standard null guard and no extra handling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsReceiveMacReconnect(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsReceiveMacReconnect", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsReceiveMacReconnect(out returnValue);
        }
        
        /// <summary>
        /// nType and strChnXML are forwarded together unchanged. The wrapper does not check that
        /// they agree with each other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendSelOutChnInfo(int nType, string strChnXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendSelOutChnInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendSelOutChnInfo(nType, strChnXML, out returnValue);
        }
        
        /// <summary>
        /// The widest call here takes three ints in and gives five ints out. bufferSize and point
        /// are plain ints and are not checked against each other, so keeping them consistent is up
        /// to the caller. All five outputs are set by the single forwarded call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOneMacChnData708(int nMacID, int bufferSize, int point, out int nTotalDataPos, out int nReceiveCount, out int nStartChnID, out int nChnCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetOneMacChnData708", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // If this call throws, the caller gets none of the five outputs, because the exception
            // leaves the method before any of them are returned.
            this.ocx.GetOneMacChnData708(nMacID, bufferSize, point, out nTotalDataPos, out nReceiveCount, out nStartChnID, out nChnCount, out returnValue);
        }
        
        /// <summary>
        /// A plain capability query. The wrapper does not consult it before GetShaftingParam or
        /// SetShaftingParam, so callers that need the check must make it themselves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportShafting(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportShafting", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportShafting(out returnValue);
        }
        
        /// <summary>
        /// strChnXML and returnValue both come from the control. The wrapper changes neither, so
        /// passing the string back to SetShaftingParam gives the control exactly what it produced.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetShaftingParam(out string strChnXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetShaftingParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetShaftingParam(out strChnXML, out returnValue);
        }
        
        /// <summary>
        /// strChnXML is forwarded without validation, and returnValue is the control's verdict on
        /// it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetShaftingParam(string strChnXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetShaftingParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetShaftingParam(strChnXML, out returnValue);
        }
        
        /// <summary>
        /// Returns the control's strSensorXML text as is, with returnValue alongside it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSensorLinkStatus(out string strSensorXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSensorLinkStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSensorLinkStatus(out strSensorXML, out returnValue);
        }
        
        /// <summary>
        /// The XML sent here is not checked against the text read from GetSensorLinkStatus. Any
        /// link between the two calls lives in the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetIgnoreSensorLinkStatus(string strChnXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetIgnoreSensorLinkStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetIgnoreSensorLinkStatus(strChnXML, out returnValue);
        }
        
        /// <summary>
        /// nTotalDataCount is a long, while nChnCount and nDataCount are ints. varChnData is typed
        /// object, so any value compiles, and nothing here checks its size against the two counts
        /// before it is handed over.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendDataOutEx(int nType, string strChnXML, long nTotalDataCount, int nChnCount, int nDataCount, object varChnData, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendDataOutEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendDataOutEx(nType, strChnXML, nTotalDataCount, nChnCount, nDataCount, varChnData, out returnValue);
        }
        
        /// <summary>
        /// nType, nMulti and strChnXML are forwarded in this order. Only returnValue comes back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetJumpDataType(int nType, int nMulti, string strChnXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetJumpDataType", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetJumpDataType(nType, nMulti, strChnXML, out returnValue);
        }
        
        /// <summary>
        /// Reads three values in the same order and types that Switch8301Signal takes (int, int,
        /// float), plus returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Get8301SignalInfo(out int isOutput, out int nSignalType, out float fltVltValue, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Get8301SignalInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Get8301SignalInfo(out isOutput, out nSignalType, out fltVltValue, out returnValue);
        }
        
        /// <summary>
        /// Mirrors Get8301SignalInfo in parameter order and types. isOutput is an int rather than a
        /// bool, so any int reaches the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Switch8301Signal(int isOutput, int nSignalType, float fltVltValue, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Switch8301Signal", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Switch8301Signal(isOutput, nSignalType, fltVltValue, out returnValue);
        }
        
        /// <summary>
        /// strXML and strParam are forwarded unchanged, and only returnValue is reported back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendCANData(string strXML, string strParam, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendCANData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendCANData(strXML, strParam, out returnValue);
        }
        
        /// <summary>
        /// strXMLSample goes to the control unparsed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetOutDataSampleParam(string strXMLSample, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetOutDataSampleParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetOutDataSampleParam(strXMLSample, out returnValue);
        }
        
        /// <summary>
        /// There is no returnValue here. The only result is strXML, so this wrapper does not report
        /// failure separately from the text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllChnParamSetStatus(string strXMLChn, out string strXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllChnParamSetStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChnParamSetStatus(strXMLChn, out strXML);
        }
        
        /// <summary>
        /// strIP is passed as text with no format check here. Whether the save succeeds is reported
        /// only through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SaveLocalIPInfoToIni(string strIP, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SaveLocalIPInfoToIni", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SaveLocalIPInfoToIni(strIP, out returnValue);
        }
        
        /// <summary>
        /// samplePerSec and wBitsPerSample are passed as ints with no range check. The wrapper
        /// holds no audio state, so anything PlayAudio relies on is kept by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PrepareAudioPlay(int samplePerSec, int wBitsPerSample, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PrepareAudioPlay", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PrepareAudioPlay(samplePerSec, wBitsPerSample, out returnValue);
        }
        
        /// <summary>
        /// varChnData is an object and bytes an int. The wrapper does not check that bytes matches
        /// the size of varChnData before forwarding both.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PlayAudio(object varChnData, int bytes, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PlayAudio", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PlayAudio(varChnData, bytes, out returnValue);
        }
        
        /// <summary>
        /// Takes no arguments and returns nothing, so the guard's exception is its only visible
        /// outcome on this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void StopAudioPlay() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StopAudioPlay", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.StopAudioPlay();
        }
        
        /// <summary>
        /// An int query with the usual guard.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistMacSampling(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsExistMacSampling", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistMacSampling(out returnValue);
        }
        
        /// <summary>
        /// A capability query returning an int. The wrapper does not use it to gate any other
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportBalance(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportBalance", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportBalance(out returnValue);
        }
        
        /// <summary>
        /// nMacID and strIP are both forwarded. The wrapper does not check that they name the same
        /// device, so if they conflict, the outcome depends on the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportSwitchGPSSystem(int nMacID, string strIP, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportSwitchGPSSystem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportSwitchGPSSystem(nMacID, strIP, out returnValue);
        }

        /// <summary>
        /// Reads nGPSSystem for the device given by nMacID and strIP. returnValue is a separate
        /// status, set by the same call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetGPSSystem(int nMacID, string strIP, out int nGPSSystem, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetGPSSystem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGPSSystem(nMacID, strIP, out nGPSSystem, out returnValue);
        }
        
        /// <summary>
        /// Takes the same device pair as GetGPSSystem. IsSupportSwitchGPSSystem is not called
        /// first, so callers that need that check must make it themselves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SwitchGPSSystem(int nMacID, string strIP, int nGPSSystem, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SwitchGPSSystem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SwitchGPSSystem(nMacID, strIP, nGPSSystem, out returnValue);
        }
        
        /// <summary>
        /// A plain int query, not used by DownOfflineParamFile.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportDownOfflineParam(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportDownOfflineParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportDownOfflineParam(out returnValue);
        }
        
        /// <summary>
        /// Takes no input. Everything about what gets sent is decided by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownOfflineParamFile(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownOfflineParamFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownOfflineParamFile(out returnValue);
        }
        
        /// <summary>
        /// Reports only an int through returnValue. ClearInstrumentFS does not call it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportClearInstrumentFS(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportClearInstrumentFS", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportClearInstrumentFS(out returnValue);
        }
        
        /// <summary>
        /// strXMLMac goes in and strXML comes out, both as raw text, plus returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetDeviceLockStatus(string strXMLMac, out string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetDeviceLockStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetDeviceLockStatus(strXMLMac, out strXML, out returnValue);
        }
        
        /// <summary>
        /// bLock is an int, so any value, not just 0 or 1, reaches the control unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetDeviceLockStatus(string strXMLMac, int bLock, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDeviceLockStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetDeviceLockStatus(strXMLMac, bLock, out returnValue);
        }
        
        /// <summary>
        /// bGND is forwarded as an int without normalising, and returnValue is the control's reply.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AllChannelClearZeroEx(int bGND, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AllChannelClearZeroEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AllChannelClearZeroEx(bGND, out returnValue);
        }
        
        /// <summary>
        /// nChannelID is the only output, and there is no returnValue. Success and failure are not
        /// reported separately by this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChannelIDFromIndex(int groupChannelID, string strMachineIP, int nIndex, out int nChannelID) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChannelIDFromIndex", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetChannelIDFromIndex(groupChannelID, strMachineIP, nIndex, out nChannelID);
        }

        /// <summary>
        /// Reports nBinarySize for the given type. The wrapper does not remember it, so
        /// GetGroupChannelFromBinary receives no size unless the caller passes one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetGroupChannelBinarySize(int type, out int nBinarySize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetGroupChannelBinarySize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGroupChannelBinarySize(type, out nBinarySize);
        }
        
        /// <summary>
        /// Has no out parameter and returns nothing. type, point and nBufferSize are ints passed
        /// through unchanged, and any result is produced by the control, not returned here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetGroupChannelFromBinary(int type, int point, int nBufferSize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetGroupChannelFromBinary", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGroupChannelFromBinary(type, point, nBufferSize);
        }

        /// <summary>
        /// A single-int query filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalSourceChannelNUmbers(out int nChannelCount) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSignalSourceChannelNUmbers", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalSourceChannelNUmbers(out nChannelCount);
        }
        
        /// <summary>
        /// Takes five inputs identifying a channel and returns nBinarySize. The same five inputs
        /// also open GetChannelFromBinary.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChannelBinarySize(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out int nBinarySize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChannelBinarySize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetChannelBinarySize(groupChannelID, strMachineIP, channelStyle, channelID, cellID, out nBinarySize);
        }
        
        /// <summary>
        /// Unlike GetGroupChannelFromBinary, nBufferSize is an out parameter here, set by the
        /// control, while point is an input. The wrapper does not compare nBufferSize with any
        /// earlier GetChannelBinarySize result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChannelFromBinary(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, int point, out int nBufferSize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChannelFromBinary", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetChannelFromBinary(groupChannelID, strMachineIP, channelStyle, channelID, cellID, point, out nBufferSize);
        }

        /// <summary>
        /// Returns two strings and no returnValue. useGroupChannelxml is forwarded without
        /// validation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetChannelStatus(string useGroupChannelxml, out string machinechannelNumber, out string channeluse) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetChannelStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetChannelStatus(useGroupChannelxml, out machinechannelNumber, out channeluse);
        }
        
        /// <summary>
        /// Takes no input and reports only returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetupDigital(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetupDigital", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetupDigital(out returnValue);
        }
        
        /// <summary>
        /// strGroupChannelXML is produced entirely by the control, and the wrapper adds no
        /// processing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNotAssicateGroupChannelXML(out string strGroupChannelXML) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetNotAssicateGroupChannelXML", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNotAssicateGroupChannelXML(out strGroupChannelXML);
        }
        
        /// <summary>
        /// A capability query. PowerOff does not consult it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportPowerOff(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportPowerOff", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportPowerOff(out returnValue);
        }
        
        /// <summary>
        /// Forwards immediately once the guard passes. There is no confirmation or support check on
        /// this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PowerOff(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PowerOff", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PowerOff(out returnValue);
        }
        
        /// <summary>
        /// This is the only method here that returns its result directly instead of through an out
        /// parameter. The guard still runs first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual int ClearInstrumentFS(int nMachineID, string strMachineIP) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ClearInstrumentFS", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The int from the control is returned unchanged, with no interpretation or check of
            // its value.
            int returnValue = this.ocx.ClearInstrumentFS(nMachineID, strMachineIP);
            return returnValue;
        }
        
        /// <summary>
        /// A plain int query, separate from ChangeOffLineSampleStatus.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportOffLineSample(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsSupportOffLineSample", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportOffLineSample(out returnValue);
        }
        
        /// <summary>
        /// nOffLineSampleStatus is forwarded as an int without range checks, and returnValue is the
        /// control's answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeOffLineSampleStatus(int nOffLineSampleStatus, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ChangeOffLineSampleStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeOffLineSampleStatus(nOffLineSampleStatus, out returnValue);
        }
    }
}
#pragma warning restore 1591
