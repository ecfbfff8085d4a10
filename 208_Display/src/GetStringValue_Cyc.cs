/*
 * Labels X positions by cycle when the cycle grid is shown, and otherwise falls back to
 * fixed-point text. All three public fields must be assigned before GetValue runs.
 */
using System;
using ObdeVio;

namespace Display
{
    public class GetStringValue_Cyc : GetStringValue
    {
        public MiddleData m_MiddleData;
        public Condition m_Condition;
        public LineCoordData m_LineData;
        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            if (m_MiddleData.m_bShowCycGrid)
            {
                double dbDelta = m_LineData.m_dbDelta;
                // The value is converted to a whole count of grid steps. With a delta of 0.5, an
                // order of 2 and a value of 3.0, the count is 6, nOrder is 4 and the label is
                // "2.3".
                double dbCount = dbValue / dbDelta;
                dbCount = Math.Round(dbCount, 0);
                int nCount = (int)dbCount;
                int nOrder = m_Condition.m_CycleMachine.m_nOrderUp * 2;
                int nIndex = nCount / nOrder;
                nIndex++;
                int nLeft = nCount % nOrder;
                string strValue = nIndex.ToString() + "." + (nLeft + 1).ToString();
                return strValue;
            }

            return dbValue.ToStringEx(nDigits, "f");
        }
    }
}
