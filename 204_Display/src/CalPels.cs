/*
 * Base for pixel calculators, sharing the line area, information, coordinate data and scale
 * fields. Its helpers clamp a coordinate into the plotting area in place: Y between m_BrtPoint.Y
 * and m_FlbPoint.Y, and X between m_FlbPoint.X and m_BrtPoint.X.
 */
using DisplayCommon;

namespace Display
{
    public class CalPels
    {
        public SingleLineArea m_LineArea;
        public Information m_Information;
        public LineCoordData m_LineCoordData;
        public Scale m_Scale;
        protected void ModifyYBoundary(ref int y)
        {
            // The lower bound is applied first, so if the two bounds cross, the second
            // comparison's bound wins.
            y = y < m_LineArea.m_BrtPoint.Y ? m_LineArea.m_BrtPoint.Y : y;
            y = y > m_LineArea.m_FlbPoint.Y ? m_LineArea.m_FlbPoint.Y : y;
        }
        protected void ModifyYBoundary(ref float y)
        {
            y = y < m_LineArea.m_BrtPoint.Y ? m_LineArea.m_BrtPoint.Y : y;
            y = y > m_LineArea.m_FlbPoint.Y ? m_LineArea.m_FlbPoint.Y : y;
        }

        protected void ModifyXBoundary(ref int x)
        {
            x = x < m_LineArea.m_FlbPoint.X ? m_LineArea.m_FlbPoint.X : x;
            x= x > m_LineArea.m_BrtPoint.X ? m_LineArea.m_BrtPoint.X : x;
        }

        protected void ModifyXBoundary(ref float x)
        {
            x = x < m_LineArea.m_FlbPoint.X ? m_LineArea.m_FlbPoint.X : x;
            x = x > m_LineArea.m_BrtPoint.X ? m_LineArea.m_BrtPoint.X : x;
        }

    }
}
