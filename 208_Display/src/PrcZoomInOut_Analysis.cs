/*
 * Zooms a sample-indexed view by changing how many samples fill the screen (ScreenDataCount) and
 * where the view starts (ScreenStartPos) in the shared m_Position. Both methods return false only
 * when no data condition is attached.
 */
using Display;
namespace Display
{
    public class PrcZoomInOut_Analysis : ProcessZoomInOut
    {
        override public bool XCoordBlowUp()
        {
            long lMiddleScreen;
            if (m_OriginDataCondition == null)
            {
                return false;
            }

            // Zooming in halves the count and leaves the start alone, so the left edge stays
            // fixed. A count of 7 becomes 3, and a count of 1 becomes 0, which the floor below
            // lifts back to 1.
            lMiddleScreen = m_OriginDataCondition.m_Position.ScreenDataCount / 2;

            if ( lMiddleScreen < 1 )
            {
                lMiddleScreen = 1;
            }

            m_OriginDataCondition.m_Position.ScreenDataCount = lMiddleScreen;
            return true;
        }
        override public bool XCoordCompress()
        {
            long lScreenSize;
            long lMiddleScreen;
            long lMaxPosition;
            long lMinPosition;
            long lRightPosition;

            if (m_OriginDataCondition == null)
            {
                return false;
            }

            lMiddleScreen = m_OriginDataCondition.m_Position.ScreenDataCount / 2;

            lMinPosition = m_OriginDataCondition.m_Position.ScreenStartPos;
            // Moves the start left by half the current count, stopping at 0. The new start is
            // stored first because the right edge below is computed from it.
            if (lMinPosition < lMiddleScreen)
            {
                lMinPosition = 0;
            }
            else
                lMinPosition = lMinPosition - lMiddleScreen;
            m_OriginDataCondition.m_Position.ScreenStartPos = lMinPosition;

            lScreenSize = m_OriginDataCondition.m_Position.ScreenDataCount * 2;
            lRightPosition = m_OriginDataCondition.m_Position.ScreenStartPos + lScreenSize;
            lMaxPosition = m_OriginDataCondition.m_Position.BlockMaxShowSize;
            // Doubling can run past the block end. For example, start 100 and count 40 give start
            // 80, size 80 and a right edge of 160; with a maximum of 150 the count becomes 70.
            if (lRightPosition >= lMaxPosition)
            {
                lScreenSize = lMaxPosition - m_OriginDataCondition.m_Position.ScreenStartPos;
            }
            m_OriginDataCondition.m_Position.ScreenDataCount = lScreenSize;
            return true;
        }
    }
}
