using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// 四光标的光标值，另加第二段均值相对第一段均值的百分比
    /// </summary>
    public class GetCursorValue_Four_ShowPer : GetCursorValue_Four
    {
        public override void GetValue(ref List<string> veCursorValue)
        {
            base.GetValue(ref veCursorValue);
            if (m_GetStringX == null || m_GetStringY == null || m_Cursor.GetCursorCount() != 4)
            {
                return;
            }

            double dbAvg1 = CalCursorAvg(m_Cursor.GetCursorPos(0), m_Cursor.GetCursorPos(1));
            double dbAvg2 = CalCursorAvg(m_Cursor.GetCursorPos(2), m_Cursor.GetCursorPos(3));
            //第一段均值为0时百分比无意义
            string str = "Ave(Y2)/Ave(Y1): ";
            str += dbAvg1 == 0 ? "--" : ObdeVio.ExtFun.Round(dbAvg2 / dbAvg1 * 100, m_Condition.m_nDigitsY).ToString() + "%";

            veCursorValue.Add(str);
            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());
        }
    }
}
