
/*
 * Chooses the X unit for a torque chart from the X calculation type, after checking that the data
 * condition and display information exist.
 */
namespace Display
{
    public class        GetXUnit_Torque:GetUnit                                                         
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

            // A degree-based X axis gets the fixed label deg; every other type takes the unit from
            // the Y-axis data condition.
            if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_DEG)
            {
                m_Information.m_strXUnit    = "deg";
            }
            else
            {
                m_Information.m_strXUnit    = m_OriDataCondition.m_YAxisDataCondition.m_strXUnit;   
            }                                                                                    
        }
    }
}
