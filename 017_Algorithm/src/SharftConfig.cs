/*
 * The static constructor fills the list once, before first use. It always adds 18, and it adds 74
 * when OutSourceType in the hardware configuration file is 17.
 */
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// Lists the rennelia signal types the hardware accepts.
    /// </summary>
    class SharftConfig
    {
        /// <summary>
        /// readonly fixes only the reference; the list itself can still be changed.
        /// </summary>
        public static readonly List<int> SupportRenneliaSignal = new List<int>() ;
        static SharftConfig()
        {
            SupportRenneliaSignal.Add(18);
            ObdeVio.CommonIniFile hardFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            int OutSourceType = hardFile.ReadInt("SystemParameter", "OutSourceType", 0);
            if (OutSourceType == 17)
            {
                SupportRenneliaSignal.Add(74);
            }
        }

        public SharftConfig()
        {
        }
    }
}
