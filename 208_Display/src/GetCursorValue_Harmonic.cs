/*
 * Builds the harmonic readout: a title, the X value at cursor 0, then one numbered line for each
 * entry of m_lstCondition showing that condition's cursor distortion. Each text line is paired
 * with a colour in m_lstClrCursorValue.
 */
using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// Get Cursor Values Information of Harmonic
    /// </summary>
    public class GetCursorValue_Harmonic : GetCursorValue_MoreLine
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(2010));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null || m_GetStringY == null)
            {
                return;
            }

            double dbPosX = m_Cursor.GetCoordValue(0).x;

            string str = ObdeVio.MultiLanguage.GetText(2017);
            string strY = "";
            string strX = m_GetStringX.GetValue(dbPosX, m_Condition.m_nDigitsX, 0);
            str += strX;

            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

            int nHarmBand = 1;
            // m_lstGetYValue and m_lstGraphAttribute share nIndex with m_lstCondition, so each
            // needs at least as many entries as m_lstCondition.
            for (int nIndex = 0; nIndex < m_lstCondition.Count; nIndex++)
            {
                // Labels count from 1 while nIndex counts from 0, so three conditions give lines
                // numbered 1, 2 and 3.
                str = string.Format(ObdeVio.MultiLanguage.GetText(2019) + "{0:d}: ", nHarmBand);

                double dbDistortion = m_lstCondition[nIndex].m_Cursor.m_dbDistortion;

                strY = m_lstGetYValue[nIndex].GetValue(dbDistortion, m_Condition.m_nDigitsY, 0);
                str += strY;

                veCursorValue.Add(str);

                m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[nIndex].GetLineColor());

                nHarmBand++;
            }
            return;
        }
    }
}
