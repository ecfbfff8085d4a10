/*
 * Holds the string IDs the channel setup module works with: the module type, the module's own
 * analysis ID, and one command ID per parameter setup plugin. ChnSetupModule compares a control's
 * CmdID against the PARAM_ constants in IsExistChannel to decide whether that plugin's button is
 * shown.
 */
namespace MilaRix
{
    public class ChnSetupDefine
    {
        /// <summary>
        /// Set as the module type in the ChnSetupModule constructor. The analysis ID below is both
        /// the handled ID and the key used to look up the module's menu.
        /// </summary>
        public const string CHNSETUP_MODULE = "ChnSetupModule";
        public const string CHNSETUP_MODULE_ANALYSIS = "ChnSetupModuleAnalysis";

        /// <summary>
        /// Each value must equal the CmdID of its toolbar control exactly. A CmdID that matches
        /// none of these counts as having no channel, so its button is hidden.
        /// </summary>
        public const string PARAM_ANALOG_MODULE_ANALYSIS = "AnalogParamModuleAnalysis";
        public const string PARAM_RENNELIA_MODULE_ANALYSIS = "RenneliaParamModuleAnalysis";
        public const string PARAM_SIGNAL_MODULE_ANALYSIS = "SignalParamModuleAnalysis";
        public const string PARAM_GPS_MODULE_ANALYSIS = "GPSParamModuleAnalysis";
        public const string PARAM_CAN_MODULE_ANALYSIS = "CANParamModuleAnalysis";
        public const string PARAM_VIDEO_MODULE_ANALYSIS = "VideoParamModuleAnalysis";
        public const string PARAM_COUNTER_MODULE_ANALYSIS = "CounterParamModuleAnalysis";
        public const string PARAM_AUDIO_MODULE_ANALYSIS = "AudioParamModuleAnalysis";
        public const string PARAM_OUTDATA_MODULE_ANALYSIS = "OutDataParamModuleAnalysis";
        public const string PARAM_DIGITAL_MODULE_ANALYSIS = "DigitalParamModuleAnalysis";
        public const string PARAM_FORCE_MODULE_ANALYSIS = "ForceParamModuleAnalysis";
        public const string PARAM_CALIBRATE_MODULE_ANALYSIS = "CalibrateParamModuleAnalysis";
        public const string PARAM_MIC_MODULE_ANALYSIS = "MicParamModuleAnalysis";
        public const string PARAM_PCI1553_MODULE_ANALYSIS = "PCI1553ParamModuleAnalysis";
        public const string PARAM_JalbeZa_ANALYSIS = "ValrolorParamModuleAnalysis";
        public const string PARAM_DIO_MODULE_ANALYSIS = "DIOParamModuleAnalysis";
        public const string PARAM_Axis_MODULE_ANALYSIS = "AxisParamModuleAnalysis";
        public const string PARAM_RS485_MODULE_ANALYSIS = "RS485ModuleAnalysis";
        public const string PARAM_SCALECLIQUE_MODULE_ANALYSIS = "ScaleCliqueParamModuleAnalysis";
        public const string PARAM_RS422_MODULE_ANALYSIS = "RS422ParamModuleAnalysis";
        public const string PARAM_PFI_MODULE_ANALYSIS = "PFIParamModuleAnalysis";
        public const string PARAM_NI_MODULE_ANALYSIS = "NIParamModuleAnalysis";
    }
}
