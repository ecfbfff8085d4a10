/*
 * Formats a relative cursor reading, either as clock time or as a plain number with a millisecond
 * fallback. When the condition's X axis is in full-time mode, the whole seconds become clock text
 * with a day prefix once past the first day, and the sign is restored at the end. Otherwise values
 * below one are shown in milliseconds. SetCondition must be called before GetValue, which reads
 * the stored condition.
 */
using System;
using ObdeVio;

namespace Display
{
    public class GetStringValue_Cursor_Relatively : GetStringValue
    {
        private Condition m_Condition = null;
        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
        }

        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            string strValue = "";
            // The loop body runs once, and each branch leaves it with break.
            do
            {
                if (m_Condition.m_nXEditType == AXISX_FORMAT_TYPE.FULLTIME)
                {
                    int nValue = (int)dbValue;
                    nValue = Math.Abs(nValue);
                    DateTime dt = new DateTime();
                    dt = dt.AddSeconds(nValue);

                    string strBeforeDot = String.Empty;

                    // The default DateTime is the first day of the month, so fewer than 86400
                    // seconds stay on day 1. For example, 90061 seconds gives "02, 01:01:01".
                    if (dt.Day <= 1)
                        strBeforeDot = dt.ToString("HH:mm:ss");
                    else
                        strBeforeDot = dt.ToString("dd, HH:mm:ss");

                    int nPos = strValue.IndexOf('.');
                    if (nPos > 0)
                        strValue = strBeforeDot + strValue.Substring(nPos, strValue.Length - nPos);
                    else
                        strValue = strBeforeDot;

                    if (dbValue < 0)
                        strValue = "-" + strValue;

                    break;
                }
                else
                {
                    // Nonzero values under one, including negatives, are scaled to milliseconds.
                    // For example, 0.0025 becomes 2.5 and is followed by "ms".
                    if (dbValue >= 1 || dbValue == 0)
                    {
                        strValue = dbValue.ToStringEx(nDigits, "f");
                    }
                    else
                    {
                        dbValue *= 1000;
                        strValue = dbValue.ToStringEx(nDigits, "f");
                        strValue += "ms";
                    }
                    break;
                }

            } while (false);

            return strValue;
        }
    }
}
