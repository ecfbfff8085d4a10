/*
 * Reads three on/off switches from the SystemParameter section of the INI file at
 * ValteRio.HardWareCfgPath once, when the type is first initialized, and exposes them as read-only
 * flags.
 */
using ObdeVio;

namespace Algorithm
{
	internal class FFTHelper
	{
		public static readonly bool IsExistAveFFTCountSignal;

		public static readonly bool IsAveFFTCalFrontBlockOnly;

		public static readonly bool IsExportFFTAmpValue;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static FFTHelper()
		{
			// The flags are fixed after type initialization, so later edits to the file take
			// effect only in a new process.
			CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
			// Only the value 1 sets a flag to true; 0 (the default passed in) or any other integer
			// leaves it false.
			IsExistAveFFTCountSignal = (ReadIniInt(iniFile, "SystemParameter", "IsExistAveFFTCountSignal", 0) == 1);
			IsAveFFTCalFrontBlockOnly = (ReadIniInt(iniFile, "SystemParameter", "IsAveFFTCalFrontBlockOnly", 0) == 1);
			IsExportFFTAmpValue = (ReadIniInt(iniFile, "SystemParameter", "IsExportFFTAmpValue", 0) == 1);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FFTHelper()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ReadIniInt(CommonIniFile iniFile, string section, string key, int defaultValue)
		{
			return iniFile.ReadInt(section, key, defaultValue);
		}
	}
}
