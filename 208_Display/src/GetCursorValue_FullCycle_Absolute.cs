/*
 * Builds the cursor readout for a graph with several traces: one X line from the shared cursor,
 * then one Y line per trace. Each text line gets a matching colour in
 * m_graphAttribute.m_lstClrCursorValue, so the two lists grow together. The class also keeps a
 * list of OriginDataCondition items, which callers fill and empty through the add and clear
 * methods.
 */
using System;
using System.Collections.Generic;

//游标类，

namespace Display
{
    public class GetCursorValue_FullCycle_Absolute : GetCursorValue_MoreLine
    {
        protected List<OriginDataCondition> m_listOriginDataCondition; // 原始数据结构
      
       // 添加原始数据
        public void AddOriginDataCondition(OriginDataCondition Origin)
        {
            m_listOriginDataCondition.Add(Origin);
        }

        public void ClearOriginDataCondition()
        {
            m_listOriginDataCondition.Clear(); // 清楚原始数据
        }

        /// <summary>
        /// Both output lists are cleared first, so a repeated call rebuilds the readout instead of
        /// appending to the old lines.
        /// </summary>
        public override void GetValue(ref List<String> vecCursorValue)
        {
            double xValue; // 光标值x向
            double yValue; // 光标值y向
            Int64 lTemp = 0; // 保存光标位置
            String strTemp; // 保存横坐标
            String m_string; // 保存编辑的数据
            int iWave; // 迭代器

            vecCursorValue.Clear();
            m_graphAttribute.m_lstClrCursorValue.Clear();
            base.GetCursorName(vecCursorValue);

            // 显示光标第一行数据
            m_graphAttribute.m_lstClrCursorValue.Add(m_graphAttribute.m_clrInfoTitle);
            // Without both formatters the method returns early, leaving whatever GetCursorName
            // added plus the single title colour.
            if (m_GetStringX == null || m_GetStringY == null)
            {
                return;
            }

            // 光标中心线显示，上
            xValue = m_Condition.m_Cursor.GetCoordValue(0).x;
            // The cursor position is offset by the screen start before it reaches the X formatter.
            // For example, position 120 with ScreenStartPos 3000 passes 3120; the Y lines pass 0
            // instead.
            lTemp = m_Condition.m_Cursor.GetCursorPos(0) + m_Position.ScreenStartPos; // 获取光标中心线显示数据
            m_string = "X: ";
            strTemp = m_GetStringX.GetValue(xValue, m_Condition.m_nDigitsX, lTemp);
            m_string += strTemp; // 获取光标x值

            vecCursorValue.Add(m_string);
            m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

            // 显示光标中心线数据 ，下
            // 迭代器
            iWave = 1;
            // Each trace reads Y from its own cursor but uses m_Condition's Y digit count. Labels
            // start at Y1, and colours are read at iWave - 1, so m_lstGraphAttribute needs at
            // least as many entries as m_lstCondition.
            foreach (var m_semiCondition in m_lstCondition)
            {
                // 幅值  
                yValue = m_semiCondition.m_Cursor.GetCoordValue(0).y;
                strTemp = m_GetStringY.GetValue(yValue, m_Condition.m_nDigitsY, 0);
                m_string = "";
                m_string = String.Format("Y{0:d}: ", iWave);
                m_string += strTemp;
                // 通道的光标颜色
                m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[iWave - 1].GetLineColor());
                vecCursorValue.Add(m_string);
                iWave++;
            }
        }
    }
}
