namespace MilaRix
{
    /// <summary>
    /// 功率切换模块常量定义
    /// </summary>
    class PowerChangeModuleDefine
    {
        /// <summary>
        /// 功率切换模块名称
        /// </summary>
        public const string PowerChangeModule_Module = "PowerChangeModule";

        /// <summary>
        /// 功率切换模块报告响应ID
        /// </summary>
        public const string POWERCHANGE_MODULE_ANALYSIS = "PowerChangeModuleModuleAnalysis";

        
        /// <summary>
        ///  功率切换模块功能响应ID
        /// </summary>
        public const string POWERCHANGEMODULEFUNC = "PowerChangeModuleFunc";
    }
}
