/*
 * Widens both chart axes to fit a batch of X and Y data and reports whether either one changed.
 */
namespace Display
{
    public class ChangeMaxMinCoordValue_XY : ChangeMaxMinCoordValue
    {
        public override bool IsChangeMaxMinValue(float[] aXData, float[] aYData)
        {
            double dbXMax, dbXMin;
            double dbYMax, dbYMin;
            bool XIsChange = false, YIsChange = false;

            // If either axis is automatic, both axes are recomputed, since ChangeXMaxMin and
            // ChangeYMaxMin never check the scale type.
            if (m_Scale.m_nYScaleType == SCALE_TYPE.SCALE_TYPE_AUTO || m_Scale.m_nXScaleType == SCALE_TYPE.SCALE_TYPE_AUTO)
            {
                GetXMaxMin(aXData, out dbXMax, out dbXMin);
                GetYMaxMin(aYData, out dbYMax, out dbYMin);

                XIsChange = ChangeXMaxMin(dbXMax, dbXMin);
                YIsChange = ChangeYMaxMin(dbYMax, dbYMin);

                if (XIsChange || YIsChange)
                    return true;
            }

            return false;
        }
    }
}
