/*
 * Clears the X unit label to an empty string, but only when both the source data condition and the
 * display information are present.
 */
namespace Display
{
    public class        GetVAXUnit_XYRecord:GetUnit                                                       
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
            m_Information.m_strXUnit    = "";
        }
    }
}
