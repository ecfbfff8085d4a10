/*
 * Builds the Y-axis caption text and its box for the detached layout. It joins the Y axis data
 * name with the bracketed unit, measures the result in the m_lfCoordY font, and places the box
 * left of the plot, centred vertically. The text and rectangle are stored in m_PelsPosition, or
 * cleared when CheckYValid fails and m_MiddleData.m_bCustomElec is false.
 */
using System.Drawing;

namespace Display
{
    public class CalUnitPels_Detach : CalUnitPels
    {
        //根据最小刻度间隔大小数字单位
        protected override void CalYUnitPels()
        {
            string strYUnit = ""; //Y轴单位
            int x, y;
            Point ptCenter;
            //为得到传入参数Rect,定义bitmap及graph时候不考虑这两个参数对应的图形大小
            Bitmap bmp = new Bitmap(30, 40);
            Graphics graph = Graphics.FromImage(bmp);

            string strSpace = m_OriginData.m_YAxisDataCondition.m_strName;

            // With no unit the caption becomes the axis name followed by a single space.
            if (m_Information.m_strYUnit != null && m_Information.m_strYUnit != "")
            {
                strYUnit = " [ " + m_Information.m_strYUnit + " ] ";
            }

            //求Y轴单位刻度次数标记需要的宽度和高度
            int width1 = 0;
            int height0 = 0;
            int height1 = 0;
            int nInterZero = 4;
            for (int i = 0; i < m_PelsPosition.m_vecYCoordPels.Count; i++)
            {
                if (height1 < m_PelsPosition.m_vecYCoordPels[i].Height)
                {
                    height1 = m_PelsPosition.m_vecYCoordPels[i].Height;
                }
            }

            ptCenter = Point.Empty;
            ptCenter.X = m_LineArea.m_SingleRect.Left + height1 + 3;
            ptCenter.Y = m_LineArea.GetFGraphTop() + m_LineArea.GetGraphHeight() / 2;

            strYUnit = strSpace + " " + strYUnit;

            SizeF sizeF = graph.MeasureString(strYUnit, m_Graph.m_lfCoordY);
            Size size = sizeF.ToSize();

            width1 = size.Width;
            height0 = size.Height;

            // The box is turned on its side, so its height is the text width. For top 100, bottom
            // 300 and text width 80, y = 160, so the text spans 160 to 240 around 200.
            y = m_LineArea.m_FltPoint.Y +
               (m_LineArea.m_FlbPoint.Y - m_LineArea.m_FltPoint.Y) / 2 - width1 / 2;
            x = m_LineArea.m_FltPoint.X - height0 - m_PelsPosition.m_nYCoordValueWidth;//Y轴原点处为Y轴上数字顶格
            // Leaves a 4-pixel gap between the caption and the value labels.
            x -= nInterZero;
            if (!CheckYValid(ref x, ref y, ref height0, ref width1))
            {
                if (!m_MiddleData.m_bCustomElec)
                {
                    m_PelsPosition.m_strYInfo = "";
                    m_PelsPosition.m_rtYUnit = new Rectangle(0, 0, 0, 0);
                    graph.Dispose();
                    return;
                }
            }
            m_PelsPosition.m_strYInfo = strYUnit;
            // Width and height are swapped (text height, text width) to match the rotated
            // placement of y and x above.
            m_PelsPosition.m_rtYUnit = new Rectangle(x, y, height0, width1);
            graph.Dispose();
            return;
        }

    }
}
