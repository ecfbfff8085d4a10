/*
 * Puts the legend 4 pixels right of the value GetBGraphRight returns and level with the graph top,
 * with 15 by 15 pixel entries, writing only into m_PelsPosition.
 */
namespace Display
{
    public class CalLegendPels_Self : CalLegendPels
    {
        public override void CalLegendPelsData()
        {
            //将图例动态移动
            m_PelsPosition.m_ipLegendValue.X = (m_LineArea.GetBGraphRight()) + 4;
            m_PelsPosition.m_ipLegendValue.Y = m_LineArea.GetBGraphTop();
            m_PelsPosition.m_nLegendWidth = 15;
            m_PelsPosition.m_nLegendHeight = 15;
        }
    }
}
