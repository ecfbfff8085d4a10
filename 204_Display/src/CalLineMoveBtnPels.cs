/*
 * Works out where the line-move up and down buttons go and stores them as m_rtLineMoveUp and
 * m_rtLineMoveDown in the shared PelsPosition. CalLineMovePels runs the up calculation, then the
 * down one. Both place their rectangle to the left of m_FltPoint.X. How far left depends on the
 * width of the first Y-coordinate label and on the same-Y-coordinate and line-detach flags.
 */
using System.Drawing;
namespace Display
{
    public class CalLineMoveBtnPels
    {
        public SingleLineArea m_LineArea;
        public GraphAttribute m_Graph;
        public MiddleData m_MiddleData;
        public PelsPosition m_PelsPosition;
        public OriginDataCondition m_OriginData;
        public virtual void CalLineMovePels()
        {
            CalUpPels();
            CalDownPels();
        }
        protected virtual void CalUpPels()
        {
            // With no Y-coordinate label sizes, the method returns early and the previous
            // m_rtLineMoveUp is kept.
            if (m_PelsPosition.m_vecYCoordPels == null)
            {
                return;
            }
            int x = 0;
            if (m_PelsPosition.m_vecYCoordPels.Count == 0)
            {
                return;
            }
            if (m_MiddleData.m_bSameYCoord)
            {
                x = m_LineArea.m_FltPoint.X - 2 * m_PelsPosition.m_vecYCoordPels[0].Width;
            }
            else
            {
                // Each curve has its own Y axis here, so the button sits past all of them. For
                // example, a width of 30 and m_nTotalLine of 3 gives x = X - 120, then X - 124
                // after the shift below.
                x = m_LineArea.m_FltPoint.X - (m_MiddleData.m_nTotalLine + 1) * m_PelsPosition.m_vecYCoordPels[0].Width;
            }
            // Line detach overrides both branches above and uses a two-width offset.
            if (m_MiddleData.m_bLineDetach)
            {
                x = m_LineArea.m_FltPoint.X - 2 * m_PelsPosition.m_vecYCoordPels[0].Width;
            }
            int y = m_LineArea.m_FltPoint.Y + 3;
            int nOffset = m_PelsPosition.m_vecYCoordPels[0].Width;
            x = x - 4;
            // The rectangle is one label width wide and 20 pels tall, and its top is 3 pels below
            // m_FltPoint.Y.
            m_PelsPosition.m_rtLineMoveUp = new Rectangle(x, y, nOffset,20);
        }
        protected virtual void CalDownPels()
        {
            int x = 0;
            // With a height of 20, the button ends 3 pels below m_FlbPoint.Y.
            int y = m_LineArea.m_FlbPoint.Y-17;
            int nOffset = 0;
            if (m_PelsPosition.m_vecYCoordPels == null || m_PelsPosition.m_vecYCoordPels.Count == 0)
            {
                return;
            }
            nOffset = m_PelsPosition.m_vecYCoordPels[0].Width;
            if (m_MiddleData.m_bSameYCoord)
            {
                x = m_LineArea.m_FltPoint.X-2*nOffset;
            }
            else
            {
                x = m_LineArea.m_FltPoint.X - (m_MiddleData.m_nTotalLine + 1) * nOffset;
            }
            if (m_MiddleData.m_bLineDetach)
            {
                x = m_LineArea.m_FltPoint.X - 2 * m_PelsPosition.m_vecYCoordPels[0].Width;
            }
            x = x - 4;
            m_PelsPosition.m_rtLineMoveDown = new Rectangle(x, y, nOffset, 20);
        }
    }
}
