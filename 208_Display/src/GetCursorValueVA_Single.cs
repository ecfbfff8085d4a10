/*
 * Builds the cursor read-out for several lines that share one X axis. The text list gets the
 * cursor name, one X entry from the main condition's first cursor, and then one Y entry per line
 * condition. For each entry added here, a colour is appended to
 * m_graphAttribute.m_lstClrCursorValue, so drawing code can pair text with colour by index.
 */
using System;
using System.Collections.Generic;

using Algorithm;
using Display;


namespace Display
{
    public class GetCursorValueVA_Single : GetCursorValue_MoreLine
    {
        //-------------------------------------------------------
		// 기    능 : 생성자
		// 인    수 : 없음
		// 반    환 : 없음
		//-------------------------------------------------------
		public GetCursorValueVA_Single():base()
		{
			
		}

        //-------------------------------------------------------
        // 기    능 : 커서의 좌표값을 문자열로 반환
        // 인    수 : veCursorValue - 문자열 저장할 Vector
        // 반    환 : 없음
        //-------------------------------------------------------
        public override void GetValue(ref List<string> veCursorValue)
        {
            double dCursorInfo;
            Int64 lCursorPos;
            string sCursor;
            string printString;

            ///....................................................................
            /// 커서정보 X, Y값을 문자열에 추가
            ///....................................................................

            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();

            ///------------------------------------------------
            /// 이 배열의 글은 Cursor 이름이 된다.
            ///------------------------------------------------
            GetCursorName(veCursorValue);

            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            // If either formatter is missing, the output stops after the name, leaving only the
            // title colour in the colour list.
            if (m_GetStringX == null || m_GetStringY == null)
                return;

            dCursorInfo = m_Condition.m_Cursor.GetCoordValue(0).x;
            // The X formatter gets the cursor position offset by ScreenStartPos; for example, a
            // cursor at 40 with a start of 1000 gives 1040.
            lCursorPos = m_Condition.m_Cursor.GetCursorPos(0) + m_Position.ScreenStartPos;

            sCursor = m_GetStringX.GetValue(dCursorInfo, m_Condition.m_nDigitsX, lCursorPos);
            printString = "X: " + sCursor;
            veCursorValue.Add(printString);   // 인덱스는 마음대로 넘어도 됨.

            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

            // The same i indexes m_lstGetYValue and m_lstGraphAttribute, so both need at least as
            // many entries as m_lstCondition.
            for (int i = 0; i < m_lstCondition.Count; i++)
            {
                dCursorInfo = m_lstCondition[i].m_Cursor.GetCoordValue(0).y;
                printString = "Y:";

                // Each line uses its own Y formatter but takes its digit count from the main
                // condition, with 0 as the position. The prefix has no space, unlike "X: ".
                printString = printString + m_lstGetYValue[i].GetValue(dCursorInfo,
                                            m_Condition.m_nDigitsY, 0);

                veCursorValue.Add(printString);

                m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[i].GetLineColor());
            }
        }
    }
}
