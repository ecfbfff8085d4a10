
/*
 * Sets the X unit label to seconds, needing only the display information and not the source data
 * condition.
 */
namespace Display
{
    public class        GetXUnit_S:GetUnit                                                              
    {
        public override void                GetUnitData()
        {       
            if (m_Information == null)
            {
                return;
            }       
            m_Information.m_strXUnit    = "s";
        }
    }
}
