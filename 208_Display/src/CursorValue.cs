/*
 * Builds the cursor readout for a graph as text lines plus a color for each line, which the
 * display keeps in m_graphAttribute.m_lstClrCursorValue. Each class overrides GetValue the same
 * way. It clears both lists, adds the cursor name with the title color, and stops there if either
 * the X or the Y formatter is missing. Otherwise it appends formatted X and Y readouts, each
 * paired with a color. The classes differ in which cursor and condition objects supply the
 * coordinates, and in how the Y lines are colored.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// Shows one X line from the primary condition's cursor, then one Y line per entry in
    /// m_lstCondition. So m_lstGetYValue and m_lstGraphAttribute need at least as many entries as
    /// m_lstCondition.
    /// </summary>
    public class GetCursorValue_Single : GetCursorValue_MoreLine
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            double y;
            long x;
            string s;

            // Both lists are cleared first so that repeated calls rebuild the readout instead of
            // appending to the previous one.
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();

            base.GetCursorName(veCursorValue);//CURSORING, 2015/9/29
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null)
            {
                return;
            }

            if (m_GetStringY == null)
            {
                return;
            }

            // Here y holds the cursor's X coordinate value, while x is the absolute sample index:
            // the on-screen cursor position plus ScreenStartPos. For example, a cursor at 40 with
            // a start of 1000 gives 1040.
            y = m_Condition.m_Cursor.GetCoordValue(0).x;

            x = m_Condition.m_Cursor.GetCursorPos(0) + m_Position.ScreenStartPos;

            s = "X: ";
            s += m_GetStringX.GetValue(y, m_Condition.m_nDigitsX, x);//CURSORING, 2015/9/29
            veCursorValue.Add(s);
            m_graphAttribute.m_lstClrCursorValue.Add(base.GetXLineColor());

            for (int t2 = 0; t2 < m_lstCondition.Count; t2++)
            {
                s = "Y:";

                double temp = m_lstCondition[t2].m_Cursor.GetCoordValue(0).y;
                // Every line uses the primary condition's Y digit count rather than a per-line
                // one, and passes 0 as the position argument.
                string strTemp = m_lstGetYValue[t2].GetValue(temp, m_Condition.m_nDigitsY, 0);//CURSORING, 2015/9/29
                s += strTemp;

                veCursorValue.Add(s);
                m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[t2].GetLineColor());
            }
        }
    }


    //---------------------------------------------------------------------------------------------------------------------//
    public class GetCursorValue_Bode : GetCursorValue_MoreLine
    {
        /// <summary>
        /// Must be assigned before GetValue runs, because it supplies the time offsets and the X
        /// coordinates that GetValue reads.
        /// </summary>
        public LineCoordData m_LineData = null;

        public override void GetValue(ref List<string> veCursorValue)
        {
            long nPosCursor;
            long nPos;
            double y;
            string  w, s;
            DateTime time;
            float timeOffset;
            DateTime Cursortime;//cursor time
            double x;
            bool isRowRight = false;
            int matchStatus;

            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();

            base.GetCursorName(veCursorValue);//CURSORING, 2015/9/29
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null)
            {
                return;
            }

            if (m_GetStringY == null)
            {
                return;
            }

            nPosCursor = m_Condition.m_Cursor.GetCursorPos(0);

            x = m_Condition.m_Cursor.GetCoordValue(0).x;

            nPos = nPosCursor + m_Position.ScreenStartPos;

            // The time line is added only when the screen-relative cursor index falls inside
            // m_aTimeData. Note that the array is indexed with nPosCursor, not with the absolute
            // nPos.
            if (m_LineData.m_aTimeData.Length > nPosCursor)
            {
                // SampleTime is decoded as a binary DateTime and then shifted by the offset in
                // seconds. For example, an offset of 2.5 gives the base time plus 2.5 s.
                time = DateTime.FromBinary(m_LineData.m_Position.SampleTime);
                timeOffset = m_LineData.m_aTimeData[(int)nPosCursor];
                Cursortime = time.AddSeconds(timeOffset);
                s = "T: " +Cursortime.ToString();
                veCursorValue.Add(s);
                m_graphAttribute.m_lstClrCursorValue.Add(base.GetXLineColor());
            }

            w = "X: ";
            s = "";
            s = m_GetStringX.GetValue(x, m_Condition.m_nDigitsX, nPos);//CURSORING, 2015/9/29

            w += s;
            veCursorValue.Add(w);
            m_graphAttribute.m_lstClrCursorValue.Add(base.GetXLineColor());

            w = "Y:";
            y = m_lstCondition[0].m_Cursor.GetCoordValue(0).y;

            s = m_lstGetYValue[0].GetValue(y, m_Condition.m_nDigitsY, 0);//CURSORING, 2015/9/29

            w += s;
            veCursorValue.Add(w);

            matchStatus = m_Condition.m_CycleMachine.m_SpeedStatus;
            // When the status is 3, the point counts as reversed if its X coordinate is smaller
            // than the previous sample's. The bounds check excludes index 0 and any index past the
            // array end.
            if (matchStatus == 3)
            {
                isRowRight = false;
                if ((m_LineData.m_aXLineCoordData.Length > nPosCursor) && (nPosCursor > 0))
                {
                    if (m_LineData.m_aXLineCoordData[nPosCursor] < m_LineData.m_aXLineCoordData[nPosCursor - 1])
                    {
                        isRowRight = true;
                    }
                }
            }

            if (isRowRight == true && matchStatus == 3)
            {
                Color qssclr = m_lstGraphAttribute[0].GetLineColor();
                // Inverts each RGB channel and keeps alpha. For example, (A255, R0, G128, B255)
                // becomes (A255, R255, G127, B0), so reversed points show in a contrasting color.
                Color revclr = Color.FromArgb(qssclr.A, 255 - qssclr.R, 255 - qssclr.G, 255 - qssclr.B);
                m_graphAttribute.m_lstClrCursorValue.Add(revclr);
            }
            else
            {
                m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[0].GetLineColor());
            }
        }
    }


    /// <summary>
    /// Reads both X and Y from the same point of its own m_Cursor and formats each with its own
    /// formatter. The Y line always uses a fixed color.
    /// </summary>
    public class GetCursorValue_Single_Self : GetCursorValue
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            string s, p;
            double y;
            double x;
            long nPos;
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            base.GetCursorName(veCursorValue);
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null)
            {
                return;
            }

            if (m_GetStringY == null)
            {
                return;
            }

            x = m_Cursor.GetCoordValue(0).x;
            y = m_Cursor.GetCoordValue(0).y;
            nPos = m_Cursor.GetCursorPos(0) + m_Position.ScreenStartPos;

            s = "X: ";
            p = "";
            p = m_GetStringX.GetValue(x, m_Condition.m_nDigitsX, nPos);
            s += p;
            veCursorValue.Add(s);
            m_graphAttribute.m_lstClrCursorValue.Add(base.GetXLineColor());

            s = "Y: ";
            p = m_GetStringY.GetValue(y, m_Condition.m_nDigitsY, 0);

            s += p;
            veCursorValue.Add(s);
            // The three-argument FromArgb sets alpha to 255, so this is opaque green.
            m_graphAttribute.m_lstClrCursorValue.Add(Color.FromArgb(0, 255, 0));
        }
    }
}
