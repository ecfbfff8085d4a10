/*
 * Builds the text rows for a two-cursor readout, and builds the color of each row in
 * m_graphAttribute.m_lstClrCursorValue at the same time. Each GetValue clears both lists and adds
 * a localized title row. Only when both the X and Y formatters are set does it then add one X row
 * comparing the two cursors, followed by the Y rows. GetCursorValue_Double writes one Y row per
 * entry in m_lstCondition, while GetCursorValue_Double_Self writes a single Y row from its own
 * cursor.
 */
using System.Collections.Generic;
using ObdeVio;
using Algorithm;
using DisplayCommon;
namespace Display
{
    public class GetCursorValue_Double : GetCursorValue_MoreLine
    {
        override public void GetValue(ref List<string> veCursorValue)
        {
            string sText;
            string sXvalue;
            Algorithm.DPOS sPos, ePos;
            long nCursorPos;
            int i, nLineItem;
            // Both lists are cleared and then grown together, so text row k always pairs with
            // color k; any new row needs a matching color Add.
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(770));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);
            // If either formatter is missing, the result holds just the title row and its color.
            if (m_GetStringX != null && m_GetStringY != null)
            {
                sText = "";
                sXvalue = "";

                sPos = m_Cursor.GetCoordValue(0);
                ePos = m_Cursor.GetCoordValue(1);

                // The X formatter receives the cursor's screen position offset by ScreenStartPos
                // as its third argument; the dX call below passes 0 there instead.
                nCursorPos = m_Cursor.GetCursorPos(0) + m_Position.ScreenStartPos;
                sText = "X1: ";
                sXvalue = m_GetStringX.GetValue(sPos.x, m_Condition.m_nDigitsX, nCursorPos);
                sText += sXvalue;
                // Short values get an extra tab so the next column lines up: "1.25" (4 characters)
                // is followed by two tabs before "X2:", while "12.345" gets only one.
                if (sXvalue.Length <= 4)
                    sText += "\t";
                nCursorPos = m_Cursor.GetCursorPos(1) + m_Position.ScreenStartPos;
                sText += "\tX2: ";
                sXvalue = m_GetStringX.GetValue(ePos.x, m_Condition.m_nDigitsX, nCursorPos);
                sText += sXvalue;


                if (sXvalue.Length <= 4)
                    sText += "\t";
                sText += "\tdX: ";
                sXvalue = m_GetStringX.GetValue(ePos.x - sPos.x, m_Condition.m_nDigitsX, 0);
                sText += sXvalue;

                veCursorValue.Add(sText);
                m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

                // nLineItem advances with i, so condition i is colored by m_lstGraphAttribute[i];
                // m_lstGetYValue and m_lstGraphAttribute must hold at least m_lstCondition.Count
                // entries, or the indexing throws.
                for (i = 0, nLineItem = 0; i < m_lstCondition.Count; i++)
                {
                    // Y values come from each condition's own cursor, not from m_Cursor, which
                    // supplied the X row.
                    sPos = m_lstCondition[i].m_Cursor.GetCoordValue(0);
                    ePos = m_lstCondition[i].m_Cursor.GetCoordValue(1);

                    sText = "Y1:";
                    sXvalue = (m_lstGetYValue[i]).GetValue(sPos.y, m_Condition.m_nDigitsY, 0);
                    sText += sXvalue;
                    if (sXvalue.Length <= 4)
                        sText += "\t";

                    sText += "\tY2:";
                    sXvalue = (m_lstGetYValue[i]).GetValue(ePos.y, m_Condition.m_nDigitsY, 0);
                    sText += sXvalue;
                    if (sXvalue.Length <= 4)
                        sText += "\t";
                    sText += "\tdY:";

                    sXvalue = (m_GetStringY).GetValue(ePos.y - sPos.y, m_Condition.m_nDigitsY, 0);
                    sText += sXvalue;

                    veCursorValue.Add(sText);
                    m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[nLineItem].GetLineColor());
                    nLineItem++;
                }
            }
        }
    }

    /// <summary>
    /// Single-graph variant: the X and Y rows both read m_Cursor, so the output is exactly three
    /// rows when both formatters are set.
    /// </summary>
    public class GetCursorValue_Double_Self : GetCursorValue
    {
        override public void GetValue(ref List<string> veCursorValue)
        {
            string sText;
            string sXvalue;
            Algorithm.DPOS sPos, ePos;
            long nCursorPos;
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(770));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);
            if (m_GetStringX != null && m_GetStringY != null)
            {
                sText = "";
                sXvalue = "";
                sPos = m_Cursor.GetCoordValue(0);
                ePos = m_Cursor.GetCoordValue(1);

                nCursorPos = m_Cursor.GetCursorPos(0) + m_Position.ScreenStartPos;
                sText = "X1: ";
                sXvalue = m_GetStringX.GetValue(sPos.x, m_Condition.m_nDigitsX, nCursorPos);
                sText += sXvalue;
                if (sXvalue.Length <= 4)
                    sText += "\t";
                nCursorPos = m_Cursor.GetCursorPos(1) + m_Position.ScreenStartPos;
                sText += "\tX2: ";
                sXvalue = m_GetStringX.GetValue(ePos.x, m_Condition.m_nDigitsX, nCursorPos);
                sText += sXvalue;


                if (sXvalue.Length <= 4)
                    sText += "\t";
                sText += "\tdX: ";
                sXvalue = m_GetStringX.GetValue(ePos.x - sPos.x, m_Condition.m_nDigitsX, 0);
                sText += sXvalue;

                veCursorValue.Add(sText);
                m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

                // The Y row reuses sPos and ePos read from m_Cursor above and applies the same
                // short-value tab padding as the X row.
                sText = "Y1: ";
                sXvalue = m_GetStringY.GetValue(sPos.y, m_Condition.m_nDigitsY, 0);
                sText += sXvalue;
                if (sXvalue.Length <= 4)
                    sText += "\t";
                sText += "\tY2: ";
                sXvalue = m_GetStringY.GetValue(ePos.y, m_Condition.m_nDigitsY, 0);
                sText += sXvalue;
                if (sXvalue.Length <= 4)
                    sText += "\t";
                sText += "\tdY: ";
                sXvalue = m_GetStringY.GetValue(ePos.y - sPos.y, m_Condition.m_nDigitsY, 0);
                sText += sXvalue;

                veCursorValue.Add(sText);

                // The single Y row takes its color from m_graphAttribute itself rather than from a
                // per-line attribute list.
                m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.GetLineColor());
            }
        }
    }

}
