/*
 * Places a 15 by 15 pixel legend box 4 pixels right of the graph, with each line's box 19 pixels
 * lower than the previous one's.
 */
namespace Display
{
    public class CalLegendPels_Common : CalLegendPels
    {
        public override void CalLegendPelsData()
        {
            m_PelsPosition.m_ipLegendValue.X = m_LineArea.GetBGraphRight() + 4;

            m_PelsPosition.m_nLegendWidth = 15;
            m_PelsPosition.m_nLegendHeight = 15;

            m_PelsPosition.m_ipLegendValue.Y = m_LineArea.GetBGraphTop() + (19) * (m_LineArea.GetLineIndex());
        }




    }
}
