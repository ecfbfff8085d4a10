// The maker's text checks (DH.StringValidator, DH.NumberType) that the calibration windows validate their
// inputs with; no part holds them.
using System.Globalization;
using System.Text.RegularExpressions;

namespace DH
{
    /// <summary>
    /// What a number may look like: any, greater than zero (Plus), or written without an exponent
    /// (NoEngNumberOnly).
    /// </summary>
    public enum NumberType
    {
        Any = 0,
        Plus = 1,
        NoEngNumberOnly = 2
    }

    public static class StringValidator
    {
        public static bool IsEmpty(string text)
        {
            return string.IsNullOrEmpty(text) || text.Trim().Length == 0;
        }

        public static bool IsDecimal(string text)
        {
            return IsDecimal(text, NumberType.Any);
        }

        public static bool IsDecimal(string text, NumberType type)
        {
            if (IsEmpty(text))
            {
                return false;
            }
            text = text.Trim();
            if (type == NumberType.NoEngNumberOnly && !Regex.IsMatch(text, @"^[+-]?(\d+\.?\d*|\.\d+)$"))
            {
                return false;
            }
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            return type != NumberType.Plus || value > 0;
        }

        public static bool IsInteger(string text)
        {
            return IsInteger(text, NumberType.Any);
        }

        public static bool IsInteger(string text, NumberType type)
        {
            long value;
            if (IsEmpty(text) || !long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            return type != NumberType.Plus || value > 0;
        }
    }
}
