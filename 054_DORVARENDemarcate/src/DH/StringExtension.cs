// The maker's string conversions (DH.StringExtension) that the calibration files call; no part holds
// them. Text that does not parse gives the default.
using System;
using System.Globalization;

namespace DH
{
    public static class StringExtension
    {
        public static int ToInt32(this string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float ToSingle(this string text, float defaultValue)
        {
            float value;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static bool ToBoolean(this string text, bool defaultValue)
        {
            bool value;
            if (bool.TryParse(text, out value))
            {
                return value;
            }
            int number;
            return int.TryParse(text, out number) ? number != 0 : defaultValue;
        }

        public static bool TryParseEnum<T>(this string text, bool ignoreCase, out T value) where T : struct
        {
            return Enum.TryParse(text, ignoreCase, out value) && Enum.IsDefined(typeof(T), value);
        }
    }
}
