using System.Windows;

namespace MilaRix
{
    /// <summary>
    /// Holds the fixed command identifiers for the measurement module. Lookup matches the string
    /// values, not the field names, and several values differ from their names:
    /// MEASURE_TRIGGER_FUNC is "MeasureTrigFunc", and MEASURE_VALROLOR_SNAP_FUNC is "MeasureSnapFunc".
    /// Because these are const, their values are compiled into every assembly that uses them, so
    /// changing one needs those assemblies rebuilt as well.
    /// </summary>
    public class MeasureDefine
    {
        //模块名称
        public const string MEASURE_MODULE = "MeasureModule";

        //Store功能
        public const string MEASURE_STORE_FUNC = "MeasureStoreFunc";
        //MEASURE_PAUSE_FUNC功能
        public const string MEASURE_PAUSE_FUNC = "MeasurePauseFunc";
        //MEASURE_CONTINUE_FUNC功能
        public const string MEASURE_CONTINUE_FUNC = "MeasureContinueFunc";
        //MEASURE_STOP_FUNC功能
        public const string MEASURE_STOP_FUNC = "MeasureStopFunc";
        //MEASURE_SHIBO_FUNC功能
        public const string MEASURE_SHIBO_FUNC = "MeasureShiBoFunc";
        //MEASURE_TRIGGER_FUNC功能
        public const string MEASURE_TRIGGER_FUNC = "MeasureTrigFunc";
        //MEASURE_FREEZE_FUNC功能
        public const string MEASURE_FREEZE_FUNC = "MeasureFreezeFunc";
        //MEASURE_BALANCEZERO_FUNC功能
        public const string MEASURE_BALANCEZERO_FUNC = "MeasureBalanceZero";
        //MEASURE_LOADBALANCERESULT功能
        public const string MEASURE_LOADBALANCERESULT = "MeasureLoadBalanceResult";
        //MEASURE_SAVEBALANCERESULT功能
        public const string MEASURE_SAVEBALANCERESULT = "MeasureSaveBalanceResult";
        //MEASURE_AUTORAND_FUNC功能
        public const string MEASURE_AUTORAND_FUNC = "MeasureAutoRand";
        //MEASURE_REBACKDATA_FUNC功能
        public const string MEASURE_REBACKDATA_FUNC = "MeasureRebackDataFunc";
        //MEASURE_VALROLOR_SNAP_FUNC功能
        public const string MEASURE_VALROLOR_SNAP_FUNC = "MeasureSnapFunc";
        //MEASURE_VALROLOR_CONTINUE_FUNC 功能
        public const string MEASURE_VALROLOR_CONTINUE_FUNC = "MeasureValrolorContinueFunc";
        //MEASURE_HIGHSTORE_FUNC功能
        public const string MEASURE_HIGHSTORE_FUNC = "MeasureHighStoreFunc";
        //MEASURE_VALROLOR_SURVEY_FUNC功能
        public const string MEASURE_VALROLOR_SURVEY_FUNC = "MeasureSurveyFunc";
        //MEASURE_VALROLOR_CLEARZERO功能
        public const string MEASURE_VALROLOR_CLEARZERO_FUNC = "MeasureValrolorZeroFunc";
        //MEASURE_VALROLOR_STORE_FUNC 功能
        public const string MEASURE_VALROLOR_STORE_FUNC = "MeasureValrolorStoreFunc";
        //MEASURE_SIGNAL_SOURCE_FUNC功能
        public const string MEASURE_SIGNAL_SOURCE_FUNC = "MeasureSignalSourceFunc";
        //MEASURE_MULTI_STORE_FUNC 功能
        public const string MEASURE_MULTI_STORE_FUNC = "MeasureMultiStoreFunc";
        //MEASURE_UDPSave_FUNC功能
        public const string MEASURE_UDPSave_FUNC = "MeasureUDPSaveFunc";
        //MEASURE_HIGHSTORERULE_FUNC功能
        public const string MEASURE_HIGHSTORERULE_FUNC = "MeasureHighStoreRuleFunc";
        //MEASURE_GROUP_BUTTON_ANALYSIS
        public const string MEASURE_GROUP_BUTTON_ANALYSIS = "MeasureGroupButtonAnalysis";
        //MEASURE_GPSSTATUS_FUNC
        public const string MEASURE_GPSSTATUS_FUNC = "MeasureGPSStatusFunc";
        //MEASURE_TRIGINFO_SHOW
        public const string MEASURE_TRIGINFO_SHOW = "MeasureTrigInfoShow";

        //传感器导出
        public const string MEASURE_DEMARCATEEXPORT_FUNC = "MeasureDemarcateExportFunc";
        /// <summary>
        /// This is a separate sensor export command and must keep a value distinct from
        /// MEASURE_DEMARCATEEXPORT_FUNC, since each string identifies a single command.
        /// </summary>
        public const string MEASURE_DEMARCATEEXPORTEXTRA_FUNC = "MeasureDemarcateExportExtraFunc";
        
        /// <summary>
        /// The class has no instance state, so an instance adds nothing; the constants are read
        /// through the type name.
        /// </summary>
        public MeasureDefine()
        { 
        }
    }
}
