/*
 * Builds a three-line readout for one graph: a title, the X value at cursor 0 in white, and this
 * graph's own cursor distortion in green. Each text line is added with its colour, so both lists
 * stay index-aligned.
 */
using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// Get Cursor Values Information of Harmonic_Self
    /// </summary>
    public class GetCursorValue_Harmonic_Self : GetCursorValue
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(2010));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            // If either formatter is missing, the readout holds only the title line and its
            // colour.
            if (m_GetStringX == null || m_GetStringY == null)
            {
                return;
            }

            string strY = "";
            string str = ObdeVio.MultiLanguage.GetText(2017);

            double dbPosX = m_Cursor.GetCoordValue(0).x;
            // The distortion is read from this graph's own cursor, not from a list of conditions.
            double dbDistortion = m_Cursor.m_dbDistortion;

            string strX = m_GetStringX.GetValue(dbPosX, m_Condition.m_nDigitsX, 0);

            str += strX;
            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(System.Drawing.Color.FromArgb(255, 255, 255));

            str = ObdeVio.MultiLanguage.GetText(2016);
            // The Y digit count from m_Condition sets the formatting, just as the X digit count
            // does for the position line.
            strY = m_GetStringY.GetValue(dbDistortion, m_Condition.m_nDigitsY, 0);

            str += strY;
            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(System.Drawing.Color.FromArgb(0, 255, 0));
        }
    }
}
