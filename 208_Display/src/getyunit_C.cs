/*
 * Labels the Y axis in degrees, writing the unit only when both the data condition and the
 * information object are present.
 */
namespace Display
{
    public class GetYUnit_C : GetUnit
    {
        public override void GetUnitData()
        {
            if (null == m_OriDataCondition)
                return;
            if (null == m_Information)
                return;
            m_Information.m_strYUnit = "°";
        }
    }
}
