using ObdeVio;

namespace Algorithm
{
	/// <summary>
	/// 应力合成的计算方式开关，取自 HardWareCfg.ini 的 SystemParameter 节（同 FFTHelper），只有值 1 为开
	/// </summary>
	internal static class StressComFileHelp
	{
		public static readonly bool IsStressCom;

		static StressComFileHelp()
		{
			CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
			IsStressCom = iniFile.ReadInt("SystemParameter", "IsStressCom", 0) == 1;
		}
	}
}
