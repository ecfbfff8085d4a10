/*
 * Holds model validation thresholds that the static constructor loads once, on first use, from the
 * AppCfg setting ModelValidationParam. CalDataPosition is a shared window position that callers
 * assign before reading it.
 */
using System;
using ObdeVio;
using PelviFen;

namespace MilaRix
{
    public class UtilData
    {
        #region Model Validation Param
        internal static double ValidationFreq { get; set; }

        internal static double ValidationDump { get; set; }

        internal static double ValidationGene { get; set; }

        internal static double ValidationMaxDump { get; set; }

        /// <summary>
        /// 数据位置..应该在使用之前赋值一次
        /// </summary>
        internal static DataPosition CalDataPosition { get; set; }

        #endregion Model Validation Param

        static  UtilData()
        {
            // The setting is four comma-separated numbers, in the order frequency, dump, gene, max
            // dump.
            string[] arrValidations = AppCfg.Setting["ModelValidationParam"].Split(',');

            // Any other count of values leaves all four thresholds at their default of 0.
            if (arrValidations == null || arrValidations.Length != 4) return;
            double d = 0;
            // TryParse sets d to 0 on failure, so an entry that cannot be parsed becomes 0.
            double.TryParse(arrValidations[0], out d);
            ValidationFreq = d;
            double.TryParse(arrValidations[1], out d);
            ValidationDump = d;
            double.TryParse(arrValidations[2], out d);
            ValidationGene = d;
            double.TryParse(arrValidations[3], out d);
            ValidationMaxDump = d;
        }
    }
}
