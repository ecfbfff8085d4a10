/*
 * Copies the unit string configured on the Y-axis data condition into the display information, and
 * skips this when either object is null.
 */
namespace Display
{
    public class GetYUnit_Common : GetUnit
    {
        public override void GetUnitData()
        {
            if (null == m_OriDataCondition)
                return;
            if (null == m_Information)
                return;
            m_Information.m_strYUnit = m_OriDataCondition.m_YAxisDataCondition.m_strUnit;
        }
    }
}
