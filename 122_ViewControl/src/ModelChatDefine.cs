namespace ViewControl
{
	/// <summary>
	/// 模型图形(ModelChat)收的命令号与查询号：取参数面板(ModelView)发送、查询时所用的数；
	/// OMA_MODEL 无文件记录，取 558(所选，不与其他号重)
	/// </summary>
	public static class DisplayID
	{
		public const int GetMVController = 84;       // 查询：m_wParam 返回 ViewEventsBinder
		public const int GetModelSignalCount = 92;   // 查询：m_wParam 返回有测点号的模态信号数
		public const int EDIT_MODEL = 139;
		public const int SAVE_IMAGE = 140;           // m_wParam 为 "AVI" 或 "Screenshot"
		public const int MODEL_ANIMATION = 551;      // m_wParam 为 bool：开始/停止动画
		public const int LOAD_MODEL = 557;           // m_wParam 为模型文件路径
		public const int OMA_MODEL = 558;            // 所选号
	}

	/// <summary>
	/// 弹出菜单项的文字号(同其他图形的“导出”菜单)
	/// </summary>
	public enum MainWindowInterface
	{
		LOGAREATOBMP = 10005,
	}
}

namespace Disp
{
	/// <summary>
	/// 模型编辑窗口所用文字号：与 ModalAnalysis 的 ModelEditView 同一操作所用的号相同
	/// (保存标题取 WpfUtil.SaveFile 的缺省 4066)；IDS_EDIT_TITLE 无文件记录，取 62620(所选)
	/// </summary>
	public enum ClassDisp
	{
		IDS_SAVE_AS_TITLE = 4030,
		IDS_SAVE_TITLE = 4066,
		IDS_IMPORT_FILE_INFO_FLT = 4430,
		IDS_SAVE_TIPS = 4445,
		IDS_EDIT_TITLE = 62620,
	}
}
