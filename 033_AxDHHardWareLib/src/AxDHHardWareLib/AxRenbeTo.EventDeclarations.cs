/*
 * Exposes an ActiveX control to Windows Forms code as a set of events and methods that forward to
 * the control's `ocx` object. Every method follows the same two steps. First it checks that `ocx`
 * is not null, which means the control's interface is available. Then it passes its arguments to
 * the method of the same name on `ocx` and hands back that call's out values unchanged. None of
 * the wrapper methods keeps state of its own.
 */
namespace AxDHHardWareLib {
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Windows.Forms;
    
    
    public partial class AxRenbeTo : AxHost {
        
        /// <summary>
        /// These events hold the handler lists for the delegate types named in each declaration.
        /// Subscribers attach with += and detach with -=, as with any C# event.
        /// </summary>
        public event _IRenbeToEvents_StatusChangeEventHandler StatusChange;
        
        public event _IRenbeToEvents_SampleDataChangeEventHandler SampleDataChange;
        
        public event _IRenbeToEvents_RebackDataChangeEventHandler RebackDataChange;
        
        /// <summary>
        /// The 32 and 64 variants are separate events from SampleDataChange and RebackDataChange. A
        /// handler attached to one of them does not receive the others' notifications.
        /// </summary>
        public event _IRenbeToEvents_SampleDataChange32EventHandler SampleDataChange32;
        
        public event _IRenbeToEvents_RebackDataChange32EventHandler RebackDataChange32;
        
        public event _IRenbeToEvents_SampleDataChange64EventHandler SampleDataChange64;
        
        public event _IRenbeToEvents_RebackDataChange64EventHandler RebackDataChange64;
        
        public event _IRenbeToEvents_SampleDataChangeVbEventHandler SampleDataChangeVb;
        
        /// <summary>
        /// When `ocx` is null, the call throws InvalidActiveXStateException naming this method as a
        /// MethodInvoke. The out parameter is then never assigned, so callers must not expect a
        /// returnValue after that exception. Every method below uses this same guard.
        /// </summary>
        public virtual void SetAlarmLight(int bIsAlarm, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAlarmLight", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAlarmLight(bIsAlarm, out returnValue);
        }
        
        /// <summary>
        /// All four out values come straight from the `ocx` call. The path string is forwarded as
        /// given, with no check for empty or null here.
        /// </summary>
        public virtual void GetLinuxProjectInfo(string strDapFilePath, out string strXMLGroupInfo, out int sampleTime, out int dataFileOffset, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetLinuxProjectInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetLinuxProjectInfo(strDapFilePath, out strXMLGroupInfo, out sampleTime, out dataFileOffset, out returnValue);
        }
        
        /// <summary>
        /// The XML string, ID and value are handed to `ocx` unchanged. Whatever `ocx` writes into
        /// assicatechn is what the caller receives.
        /// </summary>
        public virtual void ModifyChannelsParam(string strXML, int showParamID, string strParamValue, out string assicatechn) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ModifyChannelsParam", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyChannelsParam(strXML, showParamID, strParamValue, out assicatechn);
        }
        
        /// <summary>
        /// Only a size comes back through nBinarySize. This wrapper allocates no buffer and reads
        /// no data for that size.
        /// </summary>
        public virtual void GetAllChnRectifyCoiefEx(int point, out int nBinarySize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllChnRectifyCoiefEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllChnRectifyCoiefEx(point, out nBinarySize);
        }
        
        public virtual void GetSignalSourceVersion(out int nBinarySize) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetSignalSourceVersion", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetSignalSourceVersion(out nBinarySize);
        }
        
        public virtual void UpdateMaterialFile(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateMaterialFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateMaterialFile(out returnValue);
        }
        
        /// <summary>
        /// Both the XML text and the status code are whatever `ocx` returns. Nothing here checks or
        /// parses the XML.
        /// </summary>
        public virtual void GetPlaneTrigCondition(out string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetPlaneTrigCondition", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetPlaneTrigCondition(out strXML, out returnValue);
        }
        
        public virtual void GetAllMTSStatus(string strFileName, out string strXML, out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetAllMTSStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAllMTSStatus(strFileName, out strXML, out returnValue);
        }
        
        /// <summary>
        /// The answer arrives as an int through returnValue rather than as a bool. Callers read
        /// whatever `ocx` puts there.
        /// </summary>
        public virtual void IsCanHandTrig(out int returnValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsCanHandTrig", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsCanHandTrig(out returnValue);
        }
    }
}
