/*
 * Chooses a torque unit label and matching coefficient from one hardware-config flag read once, so
 * both getters agree on the lb-in or Nm setting.
 */
using ObdeVio;

namespace Algorithm
{
    class TorqueHelper
    {
        private static bool IsDynaticWave = false;
        /// <summary>
        /// Runs once before either getter is used; any nonzero IsDynaticWave value, such as 2,
        /// selects lb-in, with 0 passed as the fallback.
        /// </summary>
        static TorqueHelper()
        {
            CommonIniFile cfg = null;
            cfg = new CommonIniFile(ValteRio.HardWareCfgPath);
            if (cfg.ReadInt("SystemParameter", "IsDynaticWave", 0) != 0)
            {
                IsDynaticWave = true;
            }
            else
            {
                IsDynaticWave = false;
            }
        }
        public static string GetTorqueUnit()
        {
            string unittext = null;
            if (IsDynaticWave == true)
            {
                unittext = "lb-in";
            }
            else
            {
                unittext = "Nm";
            }
            return unittext;
        }

        public static float GetTorqueCoief()
        {
            float coief = 1f;
            if (IsDynaticWave == true)
            {
                coief = 8.855984f;
            }
            return coief;
        }
    }
}
