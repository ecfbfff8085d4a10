using ObdeVio;

namespace Algorithm
{
	/// <summary>
	/// 统计算法的导出开关，取自 HardWareCfg.ini 的 SystemParameter 节（同 FFTHelper），只有值 1 为开
	/// </summary>
	internal static class StatFileHelper
	{
		public static readonly bool IsExportStatValue;

		public static readonly bool IsExportTotalValue;

		static StatFileHelper()
		{
			CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
			IsExportStatValue = iniFile.ReadInt("SystemParameter", "IsExportStatValue", 0) == 1;
			IsExportTotalValue = iniFile.ReadInt("SystemParameter", "IsExportTotalValue", 0) == 1;
		}
	}
}
