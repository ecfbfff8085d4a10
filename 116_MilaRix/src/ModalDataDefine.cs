/*
 * String identifiers for the module type and its command IDs; ModalDataModule registers all seven
 * command IDs, looks them up in its configuration, and matches tool buttons against them.
 */
namespace MilaRix
{
    public class ModalDataDefine
    {
        public const string MODAL_DATA_MODULE = "ModalDataModule";
        public const string MODAL_DATA_MODULE_ANALYSIS = "ModalDataModuleAnalysis";
        public const string MODALDATA_FILEMANGE_MODULE_ANALYSIS = "ModalFileManageFunc";
        public const string MODALDATA_MEASUREFORCE_MODULE_ANALYSIS = "ModalMeasureForceModuleAnalysis";
        public const string MODALDATA_MEASURENOFORCE_MODULE_ANALYSIS = "ModalMeasureNoForceModuleAnalysis";
        public const string MODALDATA_SIMO_MODULE_ANALYSIS = "ModalSingleInMultiOutFunc";
        public const string MODALDATA_MISO_MODULE_ANALYSIS = "ModalMultiInSingleOutFunc";
        public const string MODALDATA_MIMO_MODULE_ANALYSIS = "ModalMultiInMultiOutFunc";
    }
}
