/*
 * Holds the string identifiers that ParamModule uses. PARAM_MODULE is its module type, and the
 * other constants are the command IDs it registers in InitCalDealID and switches on when a tool
 * button is processed.
 */
using System.Windows.Controls;
using Algorithm;
using FenbeVel;
using CommonInterface;
using System.Windows;
using ObdeVio;


namespace MilaRix
{    
    public class ParamDefine
    {
        public const string PARAM_MODULE = "ParamModule";
        public const string PARAM_MODULE_ANALYSIS = "ParamModuleAnalysis";
        /// <summary>
        /// Each command ID is compared by exact string value, so renaming a value here changes
        /// which tool-button command the module recognises.
        /// </summary>
        public const string PARAMFILE_NEW_FUNC = "NewParamFunc";
        public const string PARAMFILE_LOAD_FUNC = "LoadParamFunc";
        public const string PARAMFILE_SAVE_FUNC = "SaveParamFunc";
        public const string PARAMFILE_SAVETO_FUNC = "SaveToParamFunc";
        public const string PARAMFILE_RENAME_FUNC = "RenameParamFunc";
        public const string PARAMFILE_DEL_FUNC = "DelParamFunc";
        public const string PARAMFILE_COPY_FUNC = "CopyParamFunc";
        public const string PARAMFILE_CUT_FUNC = "CutParamFunc";
        public const string PARAMFILE_PASTE_FUNC = "PasteParamFunc";
        public const string PARAMFILE_LOADSECONDAMPPARAM_FUNC = "LoadSecondAmpParamFunc";
    }
}
