/*
 * Formats the side-frequency cursor readout. It writes a title line, then the centre cursor's X
 * and Y, then one line per side point from CalSideFreqCursorPels. The left points come first,
 * counting outward, and the right points follow. Every line gets a colour entry, so the text and
 * colour lists stay the same length. The first half of the side array is treated as the left
 * points and the second half as the right points.
 */
using System.Collections.Generic;
using System.Text;

namespace Display
{
    public class GetCursorValue_SideFreq : GetCursorValue
    {
        /// <summary>
        /// This supplies the side coordinates and their count; it must be set before GetValue
        /// produces any output.
        /// </summary>
        public CalSideFreqCursorPels m_CalSideCursor;

        public override void GetValue(ref List<string> veCursorValue)
        {
            // Any missing input returns before the lists are cleared, so the previous lines and
            // colours stay as they were.
            if (m_GetStringX == null) return;
            if (m_GetStringY == null) return;
            if (m_CalSideCursor == null) return;
            if (m_CalSideCursor.m_aSideCoordData == null) return;

            DbPOS[] cpArrSideCoordData = m_CalSideCursor.m_aSideCoordData;
            // The count is taken separately from the array, and the loops index up to dwSideCount
            // - 1, so the array must hold at least that many points. A count of 0 skips both
            // loops, leaving only the title and centre lines.
            int dwSideCount = m_CalSideCursor.m_nSideCount;

            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();

            // 显示框第0行
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(184));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            StringBuilder szInfo;
            string szTemp;
            double xCursor;
            double yCursor;

            #region 光标中心的信息
            szInfo = new StringBuilder();
            szInfo.Length = 0;
            szInfo.Append("X： ");
            xCursor = m_Cursor.GetCoordValue(0).x;	// 计算出光标中心横坐标
            yCursor = m_Cursor.GetCoordValue(0).y;
            szTemp = m_GetStringX.GetValue(xCursor, m_Condition.m_nDigitsX, 0);
            szInfo.Append(szTemp);
            szInfo.Append("\tY：");
            szTemp = m_GetStringY.GetValue(yCursor, m_Condition.m_nDigitsY, 0);
            szInfo.Append(szTemp);
            veCursorValue.Add(szInfo.ToString());
            // The centre line and every side line share the m_clrCursor1 colour.
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrCursor1);
            #endregion

            #region 光标线左边的信息
            int iMinIndex;
            // The left half is walked backwards from its inner end so labels count outward. With
            // dwSideCount 6, indices 2, 1 and 0 become XL1, XL2 and XL3. An odd count puts the
            // middle point on the right: with 5, indices 1 and 0 go left and indices 2, 3 and 4 go
            // right.
            for (iMinIndex = dwSideCount / 2 - 1; iMinIndex >= 0; iMinIndex--)
            {
                // Resetting Length reuses the one builder for each line.
                szInfo.Length = 0;
                szInfo.Append("XL");
                szInfo.Append(dwSideCount / 2 - iMinIndex);
                szInfo.Append("：");
                szTemp = m_GetStringX.GetValue(cpArrSideCoordData[iMinIndex].x, m_Condition.m_nDigitsX, 0);
                szInfo.Append(szTemp);
                szInfo.Append("\tYL");
                szInfo.Append(dwSideCount / 2 - iMinIndex);
                szInfo.Append("：");
                szTemp = m_GetStringY.GetValue(cpArrSideCoordData[iMinIndex].y, m_Condition.m_nDigitsY, 0);
                szInfo.Append(szTemp);
                veCursorValue.Add(szInfo.ToString());
                m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrCursor1);
            }
            #endregion

            #region 光标线右边的信息
            int iMaxIndex;
            // The right half runs forward from dwSideCount / 2 and is numbered from 1. With 6,
            // indices 3, 4 and 5 become XR1, XR2 and XR3.
            for (iMaxIndex = dwSideCount / 2; iMaxIndex < dwSideCount; iMaxIndex++)
            {
                szInfo.Length = 0;
                szInfo.Append("XR");
                szInfo.Append(iMaxIndex - dwSideCount / 2 + 1);
                szInfo.Append("：");
                szTemp = m_GetStringX.GetValue(cpArrSideCoordData[iMaxIndex].x, m_Condition.m_nDigitsX, 0);
                szInfo.Append(szTemp);
                szInfo.Append("\tYR");
                szInfo.Append(iMaxIndex - dwSideCount / 2 + 1);
                szInfo.Append("：");
                szTemp = m_GetStringY.GetValue(cpArrSideCoordData[iMaxIndex].y, m_Condition.m_nDigitsY, 0);
                szInfo.Append(szTemp);
                veCursorValue.Add(szInfo.ToString());
                m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrCursor1);
            }
            #endregion
        }
    }
}
