/*
 * Wraps a COM ActiveX control, identified by the CLSID on the class, as a Windows Forms AxHost so
 * forms can call its methods as ordinary .NET members. Every public method here is virtual, marked
 * NoInlining, and follows the same path: check that the interface reference ocx is set, throw
 * AxHost.InvalidActiveXStateException naming the method if it is not, and otherwise pass the
 * arguments and out parameters straight to the control. The only shared state these methods read
 * is ocx, so any call made before the control is attached fails the same way. Results, many of
 * them XML strings or integer codes, come back unchecked through out parameters. Warning CS1591,
 * for public members without XML documentation, is off for the whole class.
 */
#pragma warning disable 1591

namespace AxDHHardWareLib {
    using System.ComponentModel;
    using System.Windows.Forms;
    
    
    [ClsidAttribute("{be2ddc3d-230e-4a6a-9502-30d3af268705}")]
    [DesignTimeVisibleAttribute(true)]
    [DefaultEvent("StatusChange")]
    public partial class AxRenbeTo : AxHost {
        
        /// <summary>
        /// Reads team data from the control into strTeamXML, plus an integer code in returnValue.
        /// Neither value is inspected here, so callers decide what counts as failure. NoInlining
        /// keeps each wrapper as its own stack frame, so an exception raised inside the control
        /// still shows which wrapper was entered.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetTeamInfo(out string strTeamXML, out int returnValue) {
            // This is the guard every wrapper repeats. For example, calling GetTeamInfo while ocx
            // is null throws with member name "GetTeamInfo" and kind MethodInvoke. Neither out
            // parameter is assigned, because the method leaves by exception before the control is
            // reached.
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetTeamInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamInfo(out strTeamXML, out returnValue);
        }
        
        /// <summary>
        /// Sends strTeamXML to the control, the reverse direction of GetTeamInfo. The string is
        /// passed as is, with no null or format check, so a null or malformed value reaches the
        /// control unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeTeamInfo(string strTeamXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeTeamInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeTeamInfo(strTeamXML, out returnValue);
        }
        
        /// <summary>
        /// Both outputs come only from the control. xmlFreeSpace is whatever string it writes, with
        /// no parsing on this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllControlFreeSpace(out string xmlFreeSpace, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetAllControlFreeSpace", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllControlFreeSpace(out xmlFreeSpace, out returnValue);
        }
        
        /// <summary>
        /// This method has no out result. The only failures this wrapper can surface are the
        /// null-ocx exception or an exception from the COM call itself. lFreeSpace is a 64-bit C#
        /// long.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendFreeSpaceToClient(long lFreeSpace) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendFreeSpaceToClient", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendFreeSpaceToClient(lFreeSpace);
        }
        
        /// <summary>
        /// Looks a value up by three keys: nMachineID, strMachineIP and nChannelID. nDataIndex is
        /// handed back without any range check, so its validity rests on the control and on
        /// returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetDataIndex(int nMachineID, string strMachineIP, int nChannelID, out int nDataIndex, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetDataIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetDataIndex(nMachineID, strMachineIP, nChannelID, out nDataIndex, out returnValue);
        }
        
        /// <summary>
        /// Returns no status code, so the XML in macXML is the only result a caller gets from this
        /// lookup by serverIP.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetServerExistLinkMacInfo(string serverIP, out string macXML) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetServerExistLinkMacInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // macXML holds null on entry to the control call, which then assigns it through the
            // out argument.
            macXML = null;
            this.ocx.GetServerExistLinkMacInfo(serverIP, out macXML);
        }
        
        /// <summary>
        /// Has the same shape as GetServerExistLinkMacInfo: serverIP goes in, a single XML string
        /// comes out, and there is no integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetServerCanLinkMacInfo(string serverIP, out string macXML) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetServerCanLinkMacInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            macXML = null;
            this.ocx.GetServerCanLinkMacInfo(serverIP, out macXML);
        }
        
        /// <summary>
        /// Takes serverIP and macXML as inputs, the same parameter names the two Get...LinkMacInfo
        /// wrappers return, and yields an integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ModifyServerLinkMacInfo(string serverIP, string macXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ModifyServerLinkMacInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // returnValue starts at 0 before the control call writes its own value through the out
            // argument.
            returnValue = 0;
            this.ocx.ModifyServerLinkMacInfo(serverIP, macXML, out returnValue);
        }
        
        /// <summary>
        /// Forwards strBalanceData unchanged and returns the control's integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DownZeroData(string strBalanceData, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("DownZeroData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DownZeroData(strBalanceData, out returnValue);
        }
        
        /// <summary>
        /// strXML, showParamID and strParamValue go to the control in this order. The outcome comes
        /// back in result rather than returnValue, but it is the same kind of unchecked integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ModifyParamEx(string strXML, int showParamID, string strParamValue, out int result) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ModifyParamEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyParamEx(strXML, showParamID, strParamValue, out result);
        }
        
        /// <summary>
        /// Like every yes-or-no style query in this class, the answer is an int, never a bool.
        /// Callers therefore compare it numerically.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsControlExistRunName(string runName, out int result) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsControlExistRunName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsControlExistRunName(runName, out result);
        }
        
        /// <summary>
        /// Passes a single integer on and returns nothing. There is no way to tell from here
        /// whether the control accepted it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendToControlExistRunName(int existName) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendToControlExistRunName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendToControlExistRunName(existName);
        }
        
        /// <summary>
        /// Sends an integer status and an XML string together in one call. The control's integer
        /// verdict comes back in result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendRunDataToClient(int status, string xml, out int result) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendRunDataToClient", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendRunDataToClient(status, xml, out result);
        }
        
        /// <summary>
        /// Writes a single int flag from the control into result. There are no inputs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportSwitchClockMode(out int result) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsSupportSwitchClockMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportSwitchClockMode(out result);
        }
        
        /// <summary>
        /// Unlike most wrappers here, this one does not call a member of ocx itself. It hands ocx,
        /// nType and name to InvokeSetUpSoftParam once the null guard has passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetUpSoftParam(int nType, string name) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetUpSoftParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetUpSoftParam(this.ocx, nType, name);
        }
        
        /// <summary>
        /// Returns data for one nMacID as an object, the form a COM VARIANT takes in .NET. The
        /// caller must cast it to the concrete type it expects. The four ints that come with it
        /// arrive in the order nTotalDataPos, nReceiveCount, nChnCount, returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOneMacChnData(int nMacID, out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetOneMacChnData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOneMacChnData(nMacID, out varChnData, out nTotalDataPos, out nReceiveCount, out nChnCount, out returnValue);
        }
        
        /// <summary>
        /// This is the companion of GetOneMacChnData. It takes an extra int point and returns only
        /// the four integers, with no data object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetOneMacChnDataEx(int nMacID, int point, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetOneMacChnDataEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetOneMacChnDataEx(nMacID, point, out nTotalDataPos, out nReceiveCount, out nChnCount, out returnValue);
        }
        
        /// <summary>
        /// A single call yields two results: an int bSupport and a string showXML, both filled by
        /// the control from the xml input.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsPrepareSample(string xml, out int bSupport, out string showXML) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsPrepareSample", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsPrepareSample(xml, out bSupport, out showXML);
        }
        
        /// <summary>
        /// fltVlt is a 32-bit float, so a double argument is rounded to single precision before the
        /// call. For example, 0.1 reaches the control as about 0.100000001. The machine, IP,
        /// channel type and channel ID keys are forwarded in the order given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeSignalSourceVlt(int nMachineID, string strMachineIP, int nChannelType, int nChannelID, float fltVlt, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeSignalSourceVlt", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeSignalSourceVlt(nMachineID, strMachineIP, nChannelType, nChannelID, fltVlt, out returnValue);
        }
        
        /// <summary>
        /// Has the same key arguments and float rounding as ChangeSignalSourceVlt. Only the final
        /// value, fltFreq, differs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeSignalSourceFreq(int nMachineID, string strMachineIP, int nChannelType, int nChannelID, float fltFreq, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeSignalSourceFreq", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeSignalSourceFreq(nMachineID, strMachineIP, nChannelType, nChannelID, fltFreq, out returnValue);
        }
        
        /// <summary>
        /// Has the same outputs as GetOneMacChnData but no nMacID argument. varChnData again
        /// arrives as an object that the caller must cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetAllChnDataEx(out object varChnData, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetAllChnDataEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChnDataEx(out varChnData, out nTotalDataPos, out nReceiveCount, out nChnCount, out returnValue);
        }
        
        /// <summary>
        /// Forwards one XML string and returns the control's integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeChannelGroupIDEx(string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeChannelGroupIDEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeChannelGroupIDEx(strXML, out returnValue);
        }
        
        /// <summary>
        /// Like SetUpSoftParam, this routes through a helper, InvokeSetUseSynchTrans, that receives
        /// ocx. The int bUseSynchTrans is passed on unchanged, and there is no result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetUseSynchTrans(int bUseSynchTrans) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetUseSynchTrans", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetUseSynchTrans(this.ocx, bUseSynchTrans);
        }
        
        /// <summary>
        /// Returns an int flag, not a bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistChnAutoCheck(out int bExistChnAutoCheck) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsExistChnAutoCheck", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistChnAutoCheck(out bExistChnAutoCheck);
        }
        
        /// <summary>
        /// Reads per-machine settings, keyed by strMachineIP, into strNetInfoXML. There is no
        /// status code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNetModuleParam(string strMachineIP, out string strNetInfoXML) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetNetModuleParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNetModuleParam(strMachineIP, out strNetInfoXML);
        }
        
        /// <summary>
        /// This is the write side of GetNetModuleParam, with the same key. It returns nothing, so a
        /// rejected XML string cannot be detected from this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetNetModuleParam(string strMachineIP, string strNetInfoXML) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetNetModuleParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetNetModuleParam(strMachineIP, strNetInfoXML);
        }
        
        /// <summary>
        /// bSynch is an int filled by the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetGPSSynchStatus(out int bSynch) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetGPSSynchStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGPSSynchStatus(out bSynch);
        }
        
        /// <summary>
        /// Sets the flag with an int and returns nothing. GetGPSSynchStatus is the nearest
        /// read-side call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetUseGPSSynch(int nSynch) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetUseGPSSynch", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetUseGPSSynch(nSynch);
        }
        
        /// <summary>
        /// Hands the camera XML to the control with no result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetCameraInfo(string strXMLCamera) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetCameraInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetCameraInfo(strXMLCamera);
        }
        
        /// <summary>
        /// Keyed by six values in a fixed order: group ID, machine IP, channel style, channel ID,
        /// cell ID and show-param ID. The two methods after this one take the same keys in the same
        /// positions, even though the first parameter's name changes between them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNotAssicateChnParamSelectValue(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, out string strSelectValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetNotAssicateChnParamSelectValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNotAssicateChnParamSelectValue(groupChannelID, strMachineIP, channelStyle, channelID, cellID, showParamID, out strSelectValue);
        }
        
        /// <summary>
        /// Uses the same six-value key as GetNotAssicateChnParamSelectValue. It returns
        /// strParamValue instead of the select-value string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNotAssicateChnParamValue(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int paramShowID, out string strParamValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetNotAssicateChnParamValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNotAssicateChnParamValue(channelGroupID, strMachineIP, channelStyle, channelID, cellID, paramShowID, out strParamValue);
        }
        
        /// <summary>
        /// This is the write counterpart of the two getters above. It uses the same key plus
        /// strParamValue, and its integer code comes back in result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ModifyNotAssicateChnParam(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, string strParamValue, out int result) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ModifyNotAssicateChnParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyNotAssicateChnParam(channelGroupID, strMachineIP, channelStyle, channelID, cellID, showParamID, strParamValue, out result);
        }
        
        /// <summary>
        /// Also routes through a helper, InvokeChangeNotAssicateChnUsedStatus, rather than a direct
        /// ocx call. The XML and the int flag go through unchanged, and there is no result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeNotAssicateChnUsedStatus(string strXMLChn, int nUsedFlag) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeNotAssicateChnUsedStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeChangeNotAssicateChnUsedStatus(this.ocx, strXMLChn, nUsedFlag);
        }
        
        /// <summary>
        /// Uses the same key as the parameter getters but without the show-param ID. It returns the
        /// channel XML together with an integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNotAssicateChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out string strXMLChannel, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetNotAssicateChannel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNotAssicateChannel(groupChannelID, strMachineIP, channelStyle, channelID, cellID, out strXMLChannel, out returnValue);
        }
        
        /// <summary>
        /// Takes only a group ID and machine IP, and returns XML with no status code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetNotAssicateGroupChannel(int nGroupID, string strMachineIP, out string strGroupChannelXML) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetNotAssicateGroupChannel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetNotAssicateGroupChannel(nGroupID, strMachineIP, out strGroupChannelXML);
        }
        
        /// <summary>
        /// Uses four keys, group ID, IP, channel ID and cell ID, with no channel style. nValue is
        /// written without any range check on this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void WriteIOChnOutputValue(int groupChannelID, string strMachineIP, int channelID, int cellID, int nValue, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("WriteIOChnOutputValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.WriteIOChnOutputValue(groupChannelID, strMachineIP, channelID, cellID, nValue, out returnValue);
        }
        
        /// <summary>
        /// Forwards strPrjName and returns the control's code. No file handling happens in this
        /// wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DeleteInstrumentPrjFile(string strPrjName, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("DeleteInstrumentPrjFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteInstrumentPrjFile(strPrjName, out returnValue);
        }
        
        /// <summary>
        /// Uses the same five-value key as GetNotAssicateChannel and returns only an integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendChannelParamCodeEx(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendChannelParamCodeEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendChannelParamCodeEx(groupChannelID, strMachineIP, channelStyle, channelID, cellID, out returnValue);
        }
        
        /// <summary>
        /// nDataCount is forwarded without any bounds check. Zero or negative values are left for
        /// the control to accept or reject through returnValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetGetDataCountEveryTime(int nDataCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetGetDataCountEveryTime", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetGetDataCountEveryTime(nDataCount, out returnValue);
        }
        
        /// <summary>
        /// This is another helper-routed setter: ocx and strSerialNumber go to InvokeSetClientSN,
        /// and nothing is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetClientSN(string strSerialNumber) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetClientSN", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetClientSN(this.ocx, strSerialNumber);
        }
        
        /// <summary>
        /// Returns an int flag, like the other Is... queries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsExistExtraTrigSignal(out int bExistExtraTrigSignal) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsExistExtraTrigSignal", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsExistExtraTrigSignal(out bExistExtraTrigSignal);
        }
        
        /// <summary>
        /// Selects by nType and returns two ints, nPort and nBoundRate. There is no status code, so
        /// an unknown nType can only be judged from the values that come back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalPortAndBoundRate(int nType, out int nPort, out int nBoundRate) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetSignalPortAndBoundRate", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalPortAndBoundRate(nType, out nPort, out nBoundRate);
        }
        
        /// <summary>
        /// This is the write side of GetSignalPortAndBoundRate, with the same nType key, and it
        /// returns an integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetSignalPortAndBoundRate(int nType, int nPort, int nBoundRate, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetSignalPortAndBoundRate", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSignalPortAndBoundRate(nType, nPort, nBoundRate, out returnValue);
        }
        
        /// <summary>
        /// Sets a type by integer. GetSignalSourceType, which follows, reads one back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SelectSinalSouceType(int nType, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SelectSinalSouceType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SelectSinalSouceType(nType, out returnValue);
        }
        
        /// <summary>
        /// Returns the current type as an int, with no status code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetSignalSourceType(out int nType) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetSignalSourceType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalSourceType(out nType);
        }
        
        /// <summary>
        /// Forwards an int waveform code and three 32-bit floats, so double arguments are rounded
        /// to single precision as in ChangeSignalSourceVlt.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendAgilentSignalSourceVoltage(int nWaveForm, float fltFreq, float fltVoltage, float fltDelta, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendAgilentSignalSourceVoltage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendAgilentSignalSourceVoltage(nWaveForm, fltFreq, fltVoltage, fltDelta, out returnValue);
        }
        
        /// <summary>
        /// Every argument is an int, including nStrainValue. A caller holding a double must convert
        /// it first, and a plain cast truncates toward zero, so 12.7 arrives as 12.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SendStrainSignalSourceValue(int nMachineID, int nChannelID, int nMeaType, int nBridgeType, int nStrainValue, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendStrainSignalSourceValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SendStrainSignalSourceValue(nMachineID, nChannelID, nMeaType, nBridgeType, nStrainValue, out returnValue);
        }
        
        /// <summary>
        /// Two strings go in, and four values come out: strGroupInfoXML, nSampleTime,
        /// nTotalDataCount and returnValue, in that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetCallbackTestInfoEx(string strTestName, string strMachineIPXML, out string strGroupInfoXML, out int nSampleTime, out int nTotalDataCount, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetCallbackTestInfoEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetCallbackTestInfoEx(strTestName, strMachineIPXML, out strGroupInfoXML, out nSampleTime, out nTotalDataCount, out returnValue);
        }
        
        /// <summary>
        /// Routes through InvokeSetUseTeam with ocx, while GetUseTeam below calls ocx directly. The
        /// flag is an int, not a bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetUseTeam(int bUseTeam) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetUseTeam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            InvokeSetUseTeam(this.ocx, bUseTeam);
        }
        
        /// <summary>
        /// Reads the flag that SetUseTeam writes, as an int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetUseTeam(out int bUseTeam) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetUseTeam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetUseTeam(out bUseTeam);
        }
        
        /// <summary>
        /// nTeamID and nSampleMode select the list, which returns as one string with no status
        /// code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetTeamSampleFreqList(int nTeamID, int nSampleMode, out string strFreqList) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetTeamSampleFreqList", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamSampleFreqList(nTeamID, nSampleMode, out strFreqList);
        }
        
        /// <summary>
        /// Returns sample settings for one nTeamID as a string, plus an integer code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void GetTeamSampleParam(int nTeamID, out string strSampleParam, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetTeamSampleParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetTeamSampleParam(nTeamID, out strSampleParam, out returnValue);
        }
        
        /// <summary>
        /// This is the write side of GetTeamSampleParam, keyed by nTeamID. strSampleParam is passed
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetTeamSampleParam(int nTeamID, string strSampleParam, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetTeamSampleParam", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetTeamSampleParam(nTeamID, strSampleParam, out returnValue);
        }
        
        /// <summary>
        /// Forwards one XML string and returns an integer code, the same shape as
        /// ChangeChannelGroupIDEx.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeChannelGroupTeamID(string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeChannelGroupTeamID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeChannelGroupTeamID(strXML, out returnValue);
        }
        
        /// <summary>
        /// bCalibrate is an int used as a flag. It is forwarded with nLevel and strChannelKey, in
        /// that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeAutoCheckType(int bCalibrate, int nLevel, string strChannelKey, out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ChangeAutoCheckType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeAutoCheckType(bCalibrate, nLevel, strChannelKey, out returnValue);
        }
        
        /// <summary>
        /// Returns an int flag like the other Is... queries. Like every wrapper here, it relies on
        /// ocx being attached first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void IsSupportBalanceDataDown(out int returnValue) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsSupportBalanceDataDown", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsSupportBalanceDataDown(out returnValue);
        }
    }
}
#pragma warning restore 1591
