/*
 * Widens only the Y axis, and only when its scale is automatic. It takes either plain Y values or
 * JUMPDATA min/max pairs and ignores X data.
 */
namespace Display
{
    public class ChangeMaxMinCoordValue_Y : ChangeMaxMinCoordValue
    {
        public override bool IsChangeMaxMinValue(float[] aXData, float[] aYData)
        {
            double dbYMax, dbYMin;
            bool YIsChange = false;

            if (m_Scale == null) return false;
            // A fixed Y scale is never changed. GetYMaxMin and then ChangeYMaxMin do the work and
            // report whether the range grew.
            if (m_Scale.m_nYScaleType == SCALE_TYPE.SCALE_TYPE_AUTO)
            {
                GetYMaxMin(aYData, out dbYMax, out dbYMin);
                YIsChange = ChangeYMaxMin(dbYMax, dbYMin);

                if (YIsChange)
                    return true;
            }

            return false;
        }
        public override bool IsChangeMaxMinValue(Algorithm.JUMPDATA[] aData)
        {
            double dbMax, dbMin;
            if (m_Scale == null) return false;
            if (m_Scale.m_nYScaleType != SCALE_TYPE.SCALE_TYPE_AUTO) return false;
            if (aData == null) return false;
            if (aData.Length == 0)
                return false;
            else
            {
                // The Y range runs from the lowest fltMin to the highest fltMax over all entries,
                // seeded from the first entry. For example, the pairs (1,4) and (-2,3) give min -2
                // and max 4.
                dbMax = aData[0].fltMax;
                dbMin = aData[0].fltMin;
                for (int i = 1; i < aData.Length; i++)
                {
                    if (dbMax < aData[i].fltMax)
                        dbMax = aData[i].fltMax;
                    if (dbMin > aData[i].fltMin)
                        dbMin = aData[i].fltMin;
                }

                return ChangeYMaxMin(dbMax, dbMin);
            }
        }
    }
}
