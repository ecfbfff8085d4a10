namespace MilaRix
{
	/// <summary>
	/// Command identifiers shared by the toolbar and the module; ProjectModule only reacts to the
	/// IDs it registers in InitCalDealID.
	/// </summary>
	public class ProjectDefine
    {
		#region 工具栏
		/// <summary>
        /// 项目工具栏
        /// </summary>
		public const string PROJECT_MODULE		 			= "ProjectModule";
        /// <summary>
        /// 分析状态的项目工具栏
        /// </summary>
        public const string PROJECT_MODULE_ANALYSIS = "ProjectModuleAnalysis";
        /// <summary>
        /// 新建工程
        /// </summary>
        public const string PROJECT_NEW_FUNC = "NewPrjFunc";
        /// <summary>
        /// 打开工程
        /// </summary>
        public const string PROJECT_OPEN_FUNC = "OpenPrjFunc";
        /// <summary>
        /// 重命名工程
        /// </summary>
        public const string PROJECT_RENAME_FUNC = "RenamePrjFunc";
        /// <summary>
        /// 删除工程
        /// </summary>
        public const string PROJECT_DEL_FUNC = "DelPrjFunc";
        #endregion
    }
}
