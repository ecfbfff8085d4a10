/*
 * Builds the XY-recorder cursor readout: a title line, then one line per trace with that trace's
 * cursor X and Y. Each line gets the trace's line colour in the parallel colour list.
 */
using System.Collections.Generic;

namespace Display
{
    public class GetCursorValue_VA_XYRecorder : GetCursorValue_MoreLine
    {
        public override void GetValue(ref List<string> vecCursorValue)
        {
            // 实现光标中心线的显示
            string sTempX;
            string sTempY; // 保存y像素
            string sCursor;
            int iWave;
            double dValue;

            vecCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            // The title and its colour are added before the formatter checks, so a missing
            // formatter leaves just that one line.
            vecCursorValue.Add(ObdeVio.MultiLanguage.GetText(178));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null)
            {
                return;
            }
            if (m_GetStringY == null)
            {
                return;
            }
            if (vecCursorValue.Count == 0)
            {
                return ;
            }

            sCursor = string.Empty;
            // Both X and Y come from each trace's own cursor. m_lstGraphAttribute is indexed by
            // the same iWave, so it needs an entry for every condition.
            for (iWave = 0; iWave < m_lstCondition.Count; iWave++)
            {
                #region 光标横坐标
                sCursor = "X:";
                dValue = m_lstCondition[iWave].m_Cursor.GetCoordValue(0).x;
                sTempX = m_GetStringX.GetValue(dValue, m_Condition.m_nDigitsX, 0);
                sCursor += sTempX;
                #endregion
                // Short X text gets a second tab so the Y column stays roughly aligned. For
                // example, "1.5" (3 characters) is followed by two tabs, while "12.345" gets one.
                if (sTempX.Length <= 4)
                {
                    sCursor += "\t";
                }
                sCursor += "\t";
                sCursor += "Y:";
                #region 获取纵坐标
                dValue = m_lstCondition[iWave].m_Cursor.GetCoordValue(0).y;
                sTempY = m_GetStringY.GetValue(dValue, m_Condition.m_nDigitsY, 0);
                #endregion
                sCursor += sTempY;
                vecCursorValue.Add(sCursor);
                m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[iWave].GetLineColor());
            }
        }
    }
}
