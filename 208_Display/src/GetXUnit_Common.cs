
/*
 * Copies the X unit stored on the Y-axis data condition into the display information, and does
 * nothing if either object is missing.
 */
namespace Display
{
    public class        GetXUnit_Common:GetUnit                                                         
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
            m_Information.m_strXUnit    = m_OriDataCondition.m_YAxisDataCondition.m_strXUnit;
        }
    }
}
