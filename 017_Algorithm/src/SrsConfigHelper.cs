/*
 * Loads one switch from the hardware INI file, once, when the class is first used.
 */
using ObdeVio;

namespace Algorithm
{
    class SrsConfigHelper
    {
        public static readonly bool IsSrsCalSelectData;

        /// <summary>静态构造函数，初始化静态配置</summary>
        static SrsConfigHelper()
        {
            CommonIniFile f = new CommonIniFile(ValteRio.HardWareCfgPath);
            // A missing key reads as 0, so only a stored 1 gives true.
            SrsConfigHelper.IsSrsCalSelectData = f.ReadInt("SystemParameter", "IsSrsCalSelectData", 0) == 1;
        }
    }
}
