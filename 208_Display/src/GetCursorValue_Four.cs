/*
 * Builds the readout for a four-cursor graph. After a title, it adds one line for cursors 0–1 and
 * one for cursors 2–3, each with both X positions, their X span and the CalCursorAvg value for
 * that pair. A last line gives the difference between the two pair values. Each text line gets a
 * matching colour entry, so the two lists stay index-aligned.
 */
using System;
using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// Get Cursor Values Information of Four Average (just Cursor 5)
    /// </summary>
    public class GetCursorValue_Four : GetCursorAve
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            // Both lists are cleared and refilled together, so on either early return below they
            // hold only the title and its colour.
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(181));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null || m_GetStringY == null)
            {
                return;
            }

            int nCount = m_Cursor.GetCursorCount();
            // The pairing needs exactly four cursors, so any other count shows only the title.
            if (nCount != 4)
            {
                return;
            }

            double[] dbPosX = new double[4];

            #region calculations

            double dbAvg1Y1 = (CalCursorAvg(m_Cursor.GetCursorPos(0), m_Cursor.GetCursorPos(1)));
            double dbAvg2Y2 = (CalCursorAvg(m_Cursor.GetCursorPos(2), m_Cursor.GetCursorPos(3)));

            for (int nIndex = 0; nIndex < 4; nIndex++)
            {
                dbPosX[nIndex] = m_Cursor.GetCoordValue(nIndex).x;
            }

            string str = string.Empty;
            str = "X1:[ ";
            str += m_GetStringX.GetValue(dbPosX[0], m_Condition.m_nDigitsX, 0);
            str += " , ";
            str += m_GetStringX.GetValue(dbPosX[1], m_Condition.m_nDigitsX, 0);
            str += " ] △t1: ";
            // The span is absolute, so cursor order does not matter: X positions 2.5 and 1.0 give
            // a △t1 of 1.5.
            str += m_GetStringX.GetValue(Math.Abs(dbPosX[1] - dbPosX[0]), m_Condition.m_nDigitsX, 0);

            str = str + " Ave(Y1):";
            str = str + ObdeVio.ExtFun.Round(dbAvg1Y1, m_Condition.m_nDigitsY).ToString();

            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

            str = "X2:[ ";
            str += m_GetStringX.GetValue(dbPosX[2], m_Condition.m_nDigitsX, 0);
            str += " , ";
            str += m_GetStringX.GetValue(dbPosX[3], m_Condition.m_nDigitsX, 0);
            str += " ] △t2: ";
            // The operands here are reversed from △t1, but Math.Abs gives the same span either
            // way.
            str += m_GetStringX.GetValue(Math.Abs(dbPosX[2] - dbPosX[3]), m_Condition.m_nDigitsX, 0);

            str = str + " Ave(Y2):";
            str = str + ObdeVio.ExtFun.Round(dbAvg2Y2, m_Condition.m_nDigitsY).ToString();

            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

            str = "Ave(Y2)-Ave(Y1): ";
            // The sign is pair 2 minus pair 1: pair values of 3.0 and 5.0 give 2.0.
            str = str + ObdeVio.ExtFun.Round(dbAvg2Y2 - dbAvg1Y1, m_Condition.m_nDigitsY).ToString();

            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

            #endregion
        }
    }
}
