/*
 * Loads two settings from text resources once, when the class is first used.
 */
using ObdeVio;

namespace ViewControl
{
    class WrestShakeDefine
    {
        public static readonly string WheelSpaceFileSuffix;
        public static readonly int MaxLength;

        static WrestShakeDefine()
        {
            WheelSpaceFileSuffix = MultiLanguage.GetText(31436);
            int maxLength = 0;
            string value = MultiLanguage.GetText(31437);
            if (!string.IsNullOrEmpty(value))
            {
                int.TryParse(value, out maxLength);
            }
            // An empty, unparsable, zero or negative value falls back to 500000, so "abc" parses
            // to 0 and gives 500000.
            if (maxLength <= 0)
            {
                maxLength = 500000;
            }
            MaxLength = maxLength;
        }
    }
}
