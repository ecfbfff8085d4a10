using System;
using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// 三光标的光标值：两段(光标1-2、2-3)的时间差与各段Y均值
    /// </summary>
    public class GetCursorValue_Three : GetCursorAve
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            veCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            veCursorValue.Add(ObdeVio.MultiLanguage.GetText(181));
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);

            if (m_GetStringX == null || m_GetStringY == null)
            {
                return;
            }
            if (m_Cursor.GetCursorCount() != 3)
            {
                return;
            }

            for (int nSpan = 0; nSpan < 2; nSpan++)
            {
                double dbStartX = m_Cursor.GetCoordValue(nSpan).x;
                double dbEndX = m_Cursor.GetCoordValue(nSpan + 1).x;
                double dbAvg = CalCursorAvg(m_Cursor.GetCursorPos(nSpan), m_Cursor.GetCursorPos(nSpan + 1));

                string str = "X" + (nSpan + 1) + ":[ ";
                str += m_GetStringX.GetValue(dbStartX, m_Condition.m_nDigitsX, 0);
                str += " , ";
                str += m_GetStringX.GetValue(dbEndX, m_Condition.m_nDigitsX, 0);
                str += " ] △t" + (nSpan + 1) + ": ";
                str += m_GetStringX.GetValue(Math.Abs(dbEndX - dbStartX), m_Condition.m_nDigitsX, 0);
                str += " Ave(Y" + (nSpan + 1) + "):";
                str += ObdeVio.ExtFun.Round(dbAvg, m_Condition.m_nDigitsY).ToString();

                veCursorValue.Add(str);
                m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());
            }
        }
    }
}
