/*
 * Sets the Y-axis unit text to an empty string, provided that both the origin data condition and
 * the information target exist.
 */
namespace Display
{
    public class GetVAYUnit_Common : GetUnit
    {
        public override void GetUnitData()
        {
            if (null == m_OriDataCondition)
                return;
            if (null == m_Information)
                return;
            m_Information.m_strYUnit = "";//强制为无量刚
        }
    }
}
