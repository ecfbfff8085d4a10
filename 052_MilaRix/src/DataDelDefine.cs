/*
 * String identifiers for the data-deletion module: its own module type, and the menu and command
 * IDs that the module registers and switches on.
 */
namespace MilaRix
{
    public class DataDelDefine
    {
        public const string DATA_DEL_MODULE = "DataDelModule"; // 数据删除模块
         

         
        public const string MODAL_ANALYSIS = "ModalAnalysis";  // 模态分析主菜单
        public const string DATA_DEL_MODULE_ANALYSIS = "DataDelModuleAnalysis";     // 数据删除二级菜单
        public const string MODEL_DATADEL_FUNC = "ModalDataDelFunc";     // 数据删除 功能

    }
}
