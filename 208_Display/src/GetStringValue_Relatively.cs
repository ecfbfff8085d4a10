/*
 * Formats a relative axis value, giving clock time in full-time mode and plain fixed-point text
 * otherwise. SetCondition must be called before GetValue.
 */
using System;
using ObdeVio;

namespace Display
{
    public class GetStringValue_Relatively : GetStringValue
    {
        private Condition m_Condition = null;
        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
        }

        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            string strValue = dbValue.ToStringEx(nDigits, "f");
            if (m_Condition.m_nXEditType != AXISX_FORMAT_TYPE.FULLTIME)
                return strValue;

            // Only the whole seconds are kept and the sign is dropped here, then restored at the
            // end.
            int nValue = (int)dbValue;
            nValue = Math.Abs(nValue);
            DateTime dt = new DateTime();
            dt = dt.AddSeconds(nValue);

            string strBeforeDot = String.Empty;

            if (dt.Day <= 1)
                strBeforeDot = dt.ToString("HH:mm:ss");
            else
                strBeforeDot = dt.ToString("dd, HH:mm:ss");

            // Any fractional part of the formatted number is appended to the clock text. For
            // example, 3725.5 formatted with one digit becomes "01:02:05.5".
            int nPos = strValue.IndexOf('.');
            if (nPos > 0)
                strValue = strBeforeDot + strValue.Substring(nPos, strValue.Length - nPos);
            else
                strValue = strBeforeDot;

            if (dbValue < 0)
                strValue = "-" + strValue;

            return strValue;
        }
    }
}
