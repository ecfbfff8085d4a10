/*
 * Reads one switch from the hardware config file once, in the static constructor. It is true only
 * when the stored value is 1, and a missing entry reads as 0.
 */
using ObdeVio;

namespace ViewControl
{
    class ConfigHelper
    {
        public readonly static bool IsMahchineStatasThresholdAnalysis;

        static ConfigHelper()
        {
            CommonIniFile configFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            IsMahchineStatasThresholdAnalysis = (configFile.ReadInt("SystemParameter", "IsMahchineStatasThresholdAnalysis", 0) == 1);
            configFile = null;
        }
    }
}
