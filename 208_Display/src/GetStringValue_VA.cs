/*
 * Formats a value with the axis unit through ToVAString, letting the signal's YDigitalCount
 * parameter replace the requested digit count.
 */
namespace Display
{
    public class GetStringValue_VA : GetStringValue
    {
        public AxisDataCondition m_Condition = null;//轴的数据条件，

        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            object digitalObj;
            m_Condition.ChatSignal.GetParamValue("YDigitalCount", "", out digitalObj);
            // Only an int result replaces nDigits; any other result keeps the caller's value.
            if (digitalObj is int)
            {
                nDigits = (int)digitalObj;
            }

            return ObdeVio.ExtFun.ToVAString(dbValue, m_Condition.m_strUnit, nDigits, true);
        }
    }
}
