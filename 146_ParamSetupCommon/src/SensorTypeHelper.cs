/*
 * Maps each sensor type to its localized display text and converts in both directions between the
 * enum's integer value and that text.
 */
using System.Collections.Generic;

namespace ParamSetupCommon
{
    /// <summary>
    /// ObdeVio SINGLE SENSOR TYPE
    /// </summary>
    public class SensorTypeHelper
    {
        /// <summary>
        /// Filled once by the static constructor with three entries, each text taken from
        /// MultiLanguage.
        /// </summary>
        public static readonly Dictionary<SensorTypeEnum, string> SensorTypeDictionary;
        static SensorTypeHelper()
        {
            SensorTypeDictionary = new Dictionary<SensorTypeEnum, string>();
            SensorTypeDictionary.Add(SensorTypeEnum.Pluse, ObdeVio.MultiLanguage.GetText(21827));
            SensorTypeDictionary.Add(SensorTypeEnum.Rennelia, ObdeVio.MultiLanguage.GetText(21828));
            SensorTypeDictionary.Add(SensorTypeEnum.Torgue, ObdeVio.MultiLanguage.GetText(21832));
        }

        /// <summary>
        /// Returns the integer value of the first type whose text equals str exactly, or 0 when no
        /// text matches.
        /// </summary>
        public static int GetSensorType(string str)
        {
            int type = 0;
            foreach (SensorTypeEnum at in SensorTypeDictionary.Keys)
            {
                if (SensorTypeDictionary[at] == str)
                {
                    type = (int)at;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Returns the text for the type with this integer value, or an empty string when no key
        /// has that value.
        /// </summary>
        public static string GetSensorType(int val)
        {
            string str = "";
            foreach (SensorTypeEnum at in SensorTypeDictionary.Keys)
            {
                if ((int)at== val)
                {
                    str = SensorTypeDictionary[at];
                    break;
                }
            }
            return str;
        }
    }
}
