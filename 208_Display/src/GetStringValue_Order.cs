/*
 * Writes the value as fixed-point text followed by "X", such as "2.00X".
 */
using ObdeVio;

namespace Display
{
    public class GetStringValue_Order : GetStringValue
    {
        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            string strValue = dbValue.ToStringEx(nDigits, "f") + "X";
            return strValue;
        }
    }
}
