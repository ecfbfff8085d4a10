
/*
 * Sets the X unit for an XY record chart from the X-axis data condition, unlike the common getter,
 * which reads the Y-axis condition.
 */
namespace Display
{
    public class        GetXUnit_XYRecord:GetUnit                                                       
    {
        public override void                GetUnitData()
        {
            if (m_OriDataCondition == null)
            {
                return;
            }
            
            if (m_Information == null)
            {
                return;
            }        
            m_Information.m_strXUnit      = m_OriDataCondition.m_XAxisDataCondition.m_strUnit;
        }        
    }
}
