/*
 * Picks the X unit label for a cycle chart depending on whether the cycle grid is shown.
 */
using ObdeVio;

namespace Display
{
    public class        GetXUnit_Cyc:GetUnit                                                           
    {
        public MiddleData   m_MiddleData;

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

            // With the grid shown, the unit comes from the Y-axis data condition; otherwise entry
            // 2020 of the multi-language text is used.
            if (m_MiddleData.m_bShowCycGrid)
            {
                //和时间轴一样
                m_Information.m_strXUnit    = m_OriDataCondition.m_YAxisDataCondition.m_strXUnit;
            }
            else
            {
                //和角度一样
                m_Information.m_strXUnit    = MultiLanguage.GetText(2020);
            }
        }
    }
}
