/*
 * Turns a plotted value into fixed-point text through ToStringEx, using the requested digit count.
 */
using ObdeVio;

namespace Display
{
    public class GetStringValue_VACommon : GetStringValue
    {
        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            return dbValue.ToStringEx(nDigits, "f");
        }
    }
}
