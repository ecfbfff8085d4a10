/*
 * Chooses fixed or exponential number formatting by the value's magnitude.
 */
using System;

namespace Display
{
    public class GetStringValue_Self : GetStringValue
    {
        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            string strInfo = "";

            // The test uses the absolute value, so both 100000 and -100000 use "e", while 99999.9
            // stays "f".
            if (Math.Abs(dbValue) < 100000.0)
                strInfo = ObdeVio.ExtFun.ToStringEx(dbValue, nDigits, "f");
            else
                strInfo = ObdeVio.ExtFun.ToStringEx(dbValue, nDigits, "e");

            return strInfo;
        }
    }
}
