/*
 * Holds public string constants that name modal identification modules and analysis steps; the
 * class has no state or methods.
 */
namespace PelviFen
{
    /// <summary>
    /// Every member is const, so each value is compiled into the code that reads it, and a changed
    /// string takes effect there only after that code is rebuilt.
    /// </summary>
    public class IdentifyDefine
    {
        #region 模态辨识
        /// <summary>
        /// Module analysis names, one per technique in the constant name; no two values anywhere in
        /// this class are equal, so each constant can be told apart by its value alone.
        /// </summary>
        public const string MODELIDENTIFY_X_MODULE_ANALYSIS = "ModalIndentifyXModuleAnalysis";
        public const string MODAL_PARAMIDENTIFY_MODULE_ANALYSIS = "ModalIdentifyModuleAnalysis";//模态辨识
        public const string MODELIDENTIFY_NYQUIST_MODULE_ANALYSIS = "ModalIndentifyNyquistModuleAnalysis";
        public const string MODELIDENTIFY_POLY_MODULE_ANALYSIS = "ModalIndentifyPolyModuleAnalysis";
        public const string MODELIDENTIFY_POLYLSCF_MODULE_ANALYSIS = "ModalIndentifyPolyLSCFModuleAnalysis";
        public const string MODELIDENTIFY_PRONY_MODULE_ANALYSIS = "ModalIndentifyPronyModuleAnalysis";
        public const string MODELIDENTIFY_PEAK_MODULE_ANALYSIS = "ModalIndentifyPeakModuleAnalysis";
        public const string MODELIDENTIFY_AUTOCROSSSPECT_MODULE_ANALYSIS = "ModalIndentifyAutoCrossSpectModuleAnalysis";
        public const string MODELIDENTIFY_EFDD_MODULE_ANALYSIS = "ModalIndentifyEFDDModuleAnalysis";
        public const string MODELIDENTIFY_OPPOLYLSCF_MODULE_ANALYSIS = "ModalIndentifyOPPolyLSCFModuleAnalysis";
        public const string MODELIDENTIFY_TRANSRATE_MODULE_ANALYSIS = "ModalIndentifyTransRateModuleAnalysis";

        /// <summary>
        /// Names of single analysis steps, not whole modules; like the group above, their values
        /// start with the ModalIndentify prefix.
        /// </summary>
        public const string MODELIDENTIFY_IDSEL_FUNC = "ModalIndentifyIDSelFunc";
        public const string MODELIDENTIFY_FFT_ANALYSIS = "ModalIndentifyFFTAnalysis";
        public const string MODELIDENTIFY_SELFREQWIDTH_ANALYSIS = "ModalIndentifySelFreqWidthAnalysis";
        public const string MODELIDENTIFY_STABLYPIC_ANALYSIS = "ModalIndentifyStablyPicAnalysis";
        public const string MODELIDENTIFY_PLOY_ANALYSIS = "ModalIndentifyPloyAnalysis";
        public const string MODELIDENTIFY_MODALIDEN_ANALYSIS = "ModalIndentifyModalIdenAnalysis";
        public const string MODELIDENTIFY_CORRELATION_ANALYSIS = "ModalIndentifyCorrelationAnalysis";

        /// <summary>
        /// More step names in the same region, set apart from the group above only by a blank line.
        /// </summary>
        public const string MODELIDENTIFY_DUMP_ANALYSIS = "ModalIndentifyDumpAnalysis";
        public const string MODELIDENTIFY_SELFREQ_ANALYSIS = "ModalIndentifySelFreqAnalysis";
        public const string MODELIDENTIFY_PARAMIDEN_ANALYSIS = "ModalIndentifyParamIdenAnalysis";
        public const string MODELIDENTIFY_SPECTRUM_ANALYSIS = "ModalIndentifySpectrumAnalysis";
        #endregion
    }
}
